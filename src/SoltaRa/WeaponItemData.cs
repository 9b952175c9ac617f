/*
 * Weapon equipment data: damage range, aim, weapon kind, damage type and model, plus three trap
 * slots, each pairing an amount with a TrapType.
 */
using UnityEngine;

public class WeaponItemData : EquipableData{

	[Header("Weapon data")]
	public int damageMin;
	public int damageMax;
    public int aim;
	public enum WeaponType{Spear, Sickle, Ecora}
    public WeaponType type;
    public CharacterStats.DamageTypes damageType;
    public GameObject model;

    [Header("Stalos traps")]
    public int trap1Ammount;
    public int trap2Ammount;
    public int trap3Ammount;
	/// <summary>
	/// This is a separate enum from ThrowableData.TrapType, and the two are not interchangeable
	/// without a cast.
	/// </summary>
	public enum TrapType
    {
        Lightning,
        Wind,
        Rock,
        Light,
        Ice,
        Toxic,
        Fire
    }
    public TrapType trap1Type;
    public TrapType trap2Type;
    public TrapType trap3Type;

}
