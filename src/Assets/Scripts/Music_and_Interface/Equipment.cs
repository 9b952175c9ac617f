// The equipment shown in the equipment menu (InterfaceInfo.displayedEquipment); nothing reads its members.
using UnityEngine;

public class Equipment : MonoBehaviour
{
}
