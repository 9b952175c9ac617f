// Icons of the status screen (on the "Stats" object of the pause wheel); MenuStateStatus only looks it up.
using UnityEngine;

public class InterfaceIcons : MonoBehaviour
{
}
