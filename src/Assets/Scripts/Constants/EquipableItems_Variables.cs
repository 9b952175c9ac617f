/*
 * Inspector-set equipment references: an empty sprite, one weapons object for each character and
 * one object for each accessory kind.
 */
using UnityEngine;

public class EquipableItems_Variables : MonoBehaviour
{
    public Sprite emptySprite;

    [Header("Weapons")]
    public GameObject galinaWeapons;
    public GameObject stalosWeapons;
    public GameObject beraniWeapons;

    [Header("Accesories")]
    public GameObject belts;
    public GameObject breastplates;
    public GameObject ecoras;
    public GameObject rings;
    public GameObject shoulders;
    public GameObject vests;
}
