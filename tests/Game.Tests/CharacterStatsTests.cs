using UnityEngine;
using Xunit;

// CharacterStats: a party member's stats from its level tree and equipment with the damage-strength rule (the save/load
// chain is MenuTests' SaveToASlotAndLoadItBack).
public class CharacterStatsTests : TestWorld
{
    static WeaponItemData Spear() => Asset<WeaponItemData>(w =>
    {
        w.name = "LanzaDeHueso";
        w.damageMin = 4; w.damageMax = 9; w.aim = 15;
        w.damageType = CharacterStats.DamageTypes.piercing;
    });

    static AccesoryData Gear(string name, int attack, int defense, bool strongToBlunt) => Asset<AccesoryData>(g =>
    {
        g.name = name;
        g.attackModifier = attack; g.defenseModifier = defense;
        g.bluntModifierActive = strongToBlunt; g.bluntModifier = CharacterStats.DamageStrengths.Strong;
    });

    // A party member of the shipped GameStats (its Awake inits the stats) starts with the first level's stats of her tree;
    // weapon, armour and accessory add to the current values, the armour changes the resistance it names and gives the own
    // one back when it is replaced; a new level adds under the equipment. An attack meets the resistance to its damage
    // type; an attack of no type is neutral.
    [Fact]
    public void PartyMemberStatsComeFromLevelAndEquipment()
    {
        var galina = Prefab("GameStats").GetComponent<StatsGameObject>().galinaStats;
        Assert.Equal((100f, 100f, 10, 8, 2f), (galina.hp, galina.hpMax, galina.tempStats.attack, galina.tempStats.defense, galina.tempStats.RT_concentration));

        galina.EquipWeapon(Spear());
        galina.EquipGear(Gear("Coraza", 0, 5, true), 1);
        galina.EquipGear(Gear("Anillo", 3, 0, false), 2);
        // galina.aim keeps the base value; the spear's 15 goes to the current aim only.
        Assert.Equal((4f, 9f, galina.aim + 15, CharacterStats.DamageTypes.piercing), (galina.weaponMin, galina.weaponMax, galina.tempStats.aim, galina.attackType));
        // The ring adds 3 attack (10 + 3) and the armour adds 5 defence (8 + 5).
        Assert.Equal((13, 13), (galina.tempStats.attack, galina.tempStats.defense));
        // Armour whose blunt modifier is active makes blunt strong.
        Assert.Equal(CharacterStats.DamageStrengths.Strong, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.blunt));
        galina.defendType.cutting = CharacterStats.DamageStrengths.Weak;
        galina.defendType.piercing = CharacterStats.DamageStrengths.Strong;
        Assert.Equal(CharacterStats.DamageStrengths.Weak, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.cutting));
        Assert.Equal(CharacterStats.DamageStrengths.Strong, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.piercing));
        Assert.Equal(CharacterStats.DamageStrengths.Neutral, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.none));

        galina.EquipGear(Gear("Chaleco", 0, 2, false), 1);
        // Replacing the armour in slot 1 takes its 5 back before adding 2: 8 + 2 = 10, and blunt
        // is neutral again.
        Assert.Equal(10, galina.tempStats.defense);
        Assert.Equal(CharacterStats.DamageStrengths.Neutral, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.blunt));

        galina.tree.AddLevel(2);
        // Level 2 raises HP itself to 110 and the base attack and defence to 11 and 10, with the
        // equipment still added on top: 11 + 3 = 14 and 10 + 2 = 12.
        Assert.Equal((110f, 14, 12), (galina.hp, galina.tempStats.attack, galina.tempStats.defense));
        Assert.True(galina.tree.UltimateUnlocked());
    }
}
