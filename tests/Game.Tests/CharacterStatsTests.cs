using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

// CharacterStats: a party member's stats from its level tree and equipment with the damage-strength rule, and the save/load chain.
public class CharacterStatsTests : TestWorld
{
    static LevelNode Levels() => Asset<LevelNode>(l => l.myNodes = new List<LevelNode.Node>
    {
        new LevelNode.Node { hpMax = 100, attack = 10, defense = 8, technique = 6, speed = 5, critical = 3, RT_concentration = 2, RT_echo = 1.5f },
        new LevelNode.Node { hpMax = 20, attack = 2, defense = 1, unlockUltimate = true },
    });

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

    // The persistent GameStats object: PJStats/GSGalina, GSStalos, GSBerani and the two inventories; its Awake inits the stats.
    static StatsGameObject GameStats() => Spawn<StatsGameObject>("GameStats", root =>
    {
        var pj = Child(root.transform, "PJStats").transform;
        foreach (var member in new[] { "Galina", "Stalos", "Berani" })
        {
            var go = Child(pj, "GS" + member);
            go.tag = member;
            var stats = go.AddComponent<CharacterStats>();
            stats.myNodesList = Levels();
            stats.aim = 70;
            stats.defendType.blunt = CharacterStats.DamageStrengths.Weak;
        }
        foreach (var bag in new[] { "PlayerInventory", "PlayerBattleItems" })
            Child(pj, bag, typeof(Inventory));
    });

    // A party member starts with the first level's stats; weapon, armour and accessory add to the current values, the armour
    // changes the resistance it names and gives the own one back when it is replaced; a new level adds under the equipment.
    // An attack meets the resistance to its damage type; an attack of no type is neutral.
    [Fact]
    public void PartyMemberStatsComeFromLevelAndEquipment()
    {
        var galina = GameStats().galinaStats;
        Assert.Equal((100f, 100f, 10, 8, 70, 2f), (galina.hp, galina.hpMax, galina.tempStats.attack, galina.tempStats.defense, galina.tempStats.aim, galina.tempStats.RT_concentration));

        galina.EquipWeapon(Spear());
        galina.EquipGear(Gear("Coraza", 0, 5, true), 1);
        galina.EquipGear(Gear("Anillo", 3, 0, false), 2);
        Assert.Equal((4f, 9f, 85, CharacterStats.DamageTypes.piercing), (galina.weaponMin, galina.weaponMax, galina.tempStats.aim, galina.attackType));
        Assert.Equal((13, 13), (galina.tempStats.attack, galina.tempStats.defense));
        Assert.Equal(CharacterStats.DamageStrengths.Strong, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.blunt));
        galina.defendType.cutting = CharacterStats.DamageStrengths.Weak;
        galina.defendType.piercing = CharacterStats.DamageStrengths.Strong;
        Assert.Equal(CharacterStats.DamageStrengths.Weak, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.cutting));
        Assert.Equal(CharacterStats.DamageStrengths.Strong, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.piercing));
        Assert.Equal(CharacterStats.DamageStrengths.Neutral, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.none));

        galina.EquipGear(Gear("Chaleco", 0, 2, false), 1);
        Assert.Equal(10, galina.tempStats.defense);
        Assert.Equal(CharacterStats.DamageStrengths.Weak, galina.defendType.GetDefendStrength(CharacterStats.DamageTypes.blunt));

        galina.tree.AddLevel(1);
        Assert.Equal((120f, 15, 11), (galina.hp, galina.tempStats.attack, galina.tempStats.defense));
        Assert.True(galina.tree.UltimateUnlocked());
    }

    // The persistent objects the save and load chains go through, with what they read.
    static void PersistentRoot(params ItemData[] items)
    {
        Child(null, "GeneralVariables", typeof(ArtisticVariablesController), typeof(BestdiaryController), typeof(InventoryItems_Variables))
            .GetComponent<InventoryItems_Variables>().items = items;
        var master = SaveRoot().dm.gameObject.AddComponent<FSM>();
        master.activeState = master.gameObject.AddComponent<NodeWorldState>();
        Spawn<MainCameraController>("CameraSystem", m => m.cam_World = Child(null, "cam_World", typeof(Camera)).transform);
        Spawn<AudioController>("GameAudio", a =>
        {
            var sources = new GameObject("Music");
            for (int i = 0; i < 20; i++) sources.AddComponent<AudioSource>();
            a.musicGameObject = a.sfxTrapsGameObject = a.sfxInterfaceGameObject = a.sfxEffectsGameObject = a.sfxSkillsGameObject = a.sfxDungeonGameObject = a.sfxImpactsGameObject = sources;
            a.musicBattleMixer = Group(); a.sfxBattleMixer = Group(); a.ambientBattleMixer = Group();
            a.musicWorldMixer = Group(); a.sfxWorldMixer = Group(); a.ambientWorldMixer = Group();
        });
    }

    // Mixer groups are assets of the audio prefab
    static AudioMixerGroup Group() { return (AudioMixerGroup)Activator.CreateInstance(typeof(AudioMixerGroup), true); }

    // Saving writes every party member's stats, level tree and equipment into the save file; loading that file after a
    // reset gives them back (equipment found by name among the game's items) and the load goes on to the world.
    [Fact]
    public void SavedGameGivesBackThePartyStatsAndEquipment()
    {
        var spear = Spear();
        var armour = Gear("Coraza", 0, 5, true);
        var ring = Gear("Anillo", 3, 0, false);
        PersistentRoot(spear, armour, ring);
        var gameStats = GameStats();
        var galina = gameStats.galinaStats;
        galina.tree.AddLevel(1);
        galina.EquipWeapon(spear);
        galina.EquipGear(armour, 1);
        galina.EquipGear(ring, 2);
        galina.hp = 57.5f;
        galina.equipedTokens = new[] { Skill.SkillToken.Alfil, Skill.SkillToken.Torre, Skill.SkillToken.Reina };
        gameStats.stalosStats.echo = 40;

        Directory.CreateDirectory(Application.persistentDataPath + "/Saves");  // as the save menu does
        GameInfo.current.SaveMyGame(1);
        string path = Application.persistentDataPath + "/Saves/savedGame1.dat";
        Assert.True(File.Exists(path));

        foreach (var stats in new[] { galina, gameStats.stalosStats, gameStats.beraniStats })
        {
            stats.equipedWeapon = null; stats.equipedGear1 = null; stats.equipedGear2 = null;
            stats.equipedTokens = new Skill.SkillToken[3];
            stats.treeAlreadyCreated = false;
            stats.CharacterInit();
        }
        GameInfo.Load(path);

        Assert.Equal((57.5f, 120f, 12, 15, 14), (galina.hp, galina.hpMax, galina.attack, galina.tempStats.attack, galina.tempStats.defense));
        Assert.Same(spear, galina.equipedWeapon);
        Assert.Same(armour, galina.equipedGear1);
        Assert.Same(ring, galina.equipedGear2);
        Assert.Equal((85, CharacterStats.DamageStrengths.Strong), (galina.tempStats.aim, galina.defendType.blunt));
        Assert.Equal(new[] { Skill.SkillToken.Alfil, Skill.SkillToken.Torre, Skill.SkillToken.Reina }, galina.equipedTokens);
        Assert.True(galina.tree.UltimateUnlocked());
        Assert.Equal(40, gameStats.stalosStats.echo);
        Assert.Null(gameStats.stalosStats.equipedWeapon);
        Assert.Equal(FSM.State.NodeWorld, FSM.currentState.current);
        Assert.True(SceneController.scene.changeZone);
    }
}
