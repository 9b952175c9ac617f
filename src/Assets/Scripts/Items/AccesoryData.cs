using UnityEngine;

/// <summary>
/// Equipable accessory data: five integer stat modifiers, plus three defense strength values, each
/// paired with its own bool flag.
/// </summary>
public class AccesoryData : EquipableData
{
    public enum AccesoryType { Belt, Ring, ShoulderPad, Breastplate, Vest, Ecora }         //Don't change the order of the enum. It helps to identify stat change in an accesory depending on type.
    

    [Header("Accesory data")]
    public AccesoryType type;

    [Header("Stats modifiers")]
    public int attackModifier;
    public int defenseModifier;
    public int speedModifier;
    public int techniqueModifier;
    public int criticalModifier;

    [Header("Defense strengths modifiers")]
    public bool bluntModifierActive;
    public CharacterStats.DamageStrengths bluntModifier;

    public bool cuttingModifierActive;
    public CharacterStats.DamageStrengths cuttingModifier;

    public bool piercingModifierActive;
    public CharacterStats.DamageStrengths piercingModifier;



}
