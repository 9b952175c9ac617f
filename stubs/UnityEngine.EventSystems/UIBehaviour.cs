// Stand-in for UnityEngine.EventSystems.UIBehaviour (Unity UI): the common base of the UI components (Graphic, Selectable).
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }
    }
}
