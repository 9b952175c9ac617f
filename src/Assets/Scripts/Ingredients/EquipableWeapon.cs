/*
 * Component that only exposes an array of weapon data entries.
 */
using UnityEngine;

public class EquipableWeapon : MonoBehaviour
{
    public WeaponItemData[] weapon;
}
