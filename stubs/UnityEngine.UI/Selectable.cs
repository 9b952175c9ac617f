// Stand-in for UnityEngine.UI.Selectable (Unity UI): base of Slider, Scrollbar and Toggle; navigation is not modelled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
    }
}
