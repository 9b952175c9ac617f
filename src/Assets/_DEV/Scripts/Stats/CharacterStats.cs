// Stats of a party member or an enemy: level tree, current (equipment- and status-modified) values, equipment, damage types, save/load.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class CharacterStats : MonoBehaviour, GameInfo.Isaveable<SaveData>
{
    /// <summary>
    /// The "none" attack type always gets a Neutral defence from GetDefendStrength.
    /// </summary>
    public enum DamageTypes { blunt, cutting, piercing, none }
    public enum DamageStrengths { Weak, Neutral, Strong }                  //Don't change the order: Weak < Neutral < Strong is used to compare them

    [Serializable]
    public class DefendType
    {
        public DamageStrengths blunt = DamageStrengths.Neutral;
        public DamageStrengths cutting = DamageStrengths.Neutral;
        public DamageStrengths piercing = DamageStrengths.Neutral;

        public DamageStrengths GetDefendStrength(DamageTypes attackType)
        {
            switch (attackType)
            {
                case DamageTypes.blunt:
                    return blunt;
                case DamageTypes.cutting:
                    return cutting;
                case DamageTypes.piercing:
                    return piercing;
                default:
                    return DamageStrengths.Neutral;
            }
        }
    }

    // Current values used in battle: base stats plus equipment, changed for a while by altered states and skills
    [Serializable]
    public struct TempStats
    {
        public int attack;
        public int defense;
        public int technique;
        public int speed;
        public int critical;
        public int aim;
        /// <summary>
        /// Besides the six stats, TempStats carries maxima and RT values, which RefreshTempData
        /// copies unchanged.
        /// </summary>
        public int echoMax;
        public int energyMax;
        public float RT_energy;
        public float RT_concentration;
        public float RT_echo;
    }

    public delegate void allcharactersSaved(SaveDataStrings saveData, int fileIndex);
    /// <summary>
    /// Raised by the third SaveInfo call counted in GameInfo.current.characterSavedIndex.
    /// </summary>
    public static event allcharactersSaved AllCharactersSaved;
    public delegate void allcharactersLoaded(SaveDataStrings saveData);
    /// <summary>
    /// Raised by the third LoadInfo call counted in GameInfo.current.characterLoadedIndex.
    /// </summary>
    public static event allcharactersLoaded AllCharactersLoaded;

    [Header("Level")]
    public int level;
    public int trainingPoints;
    public int trainingPointsMax;
    public LevelNode myNodesList;
    /// <summary>
    /// Built once by CharacterInit, and built anew by LoadInfo, which replays the saved nodes into
    /// it.
    /// </summary>
    public LevelsTree tree;
    public bool treeAlreadyCreated;

    [Header("Health")]
    public float hp;
    public float hpMax;
    public int RT_hp;

    [Header("Stats")]
    public int attack;
    public int defense;
    public int technique;
    public int speed;
    public int critical;
    public int aim;
    /// <summary>
    /// Rebuilt from the base stats each time RefreshTempData runs.
    /// </summary>
    public TempStats tempStats;

    [Header("Damage")]
    public float weaponMin;
    public float weaponMax;
    public DamageTypes attackType;
    /// <summary>
    /// The resistances after gear. RefreshTempData resets them from ownDefendType and then applies
    /// gear.
    /// </summary>
    public DefendType defendType = new DefendType();
    public bool defendTypeSet;

    [Header("Guard")]
    public int guardCounter;
    public int guardMax;
    public int guardResistance;

    [Header("Energy, echo and concentration")]
    public int energy;
    public int energyMax;
    public float RT_energy;
    public int echo;
    public int echoMax;
    public float RT_echo;
    public int concentration;
    public int concentrationBars;
    public float RT_concentration;
    public int skillCounter;
    public int skillCounterMax;
    public int ending;

    [Header("Sync")]
    public int numHearts;
    public float[] rangeSincMin;
    public float[] rangeSincMax;

    [Header("Skills")]
    public SkillData characterSkillData;
    public Pair<int, int>[] currentSkillsPower;
    /// <summary>
    /// Three token slots, one per skill index; SaveInfo writes exactly slots 0 to 2.
    /// </summary>
    public Skill.SkillToken[] equipedTokens = new Skill.SkillToken[3];

    [Header("Equipment")]
    public WeaponItemData equipedWeapon;
    public AccesoryData equipedGear1;
    public AccesoryData equipedGear2;

    [Header("Drops")]
    public ItemData[] dropList;
    public ItemData itemToDrop;

    private DefendType ownDefendType;                                      //the character's own resistances, before the gear changes them

    /// <summary>
    /// The handlers are removed in OnDestroy, so a destroyed object is not called when saving or
    /// loading.
    /// </summary>
    void Awake()
    {
        SceneController.scenecontrollerOK += SaveInfo;
        GameInfo.GameInfoLoadedFromData += LoadInfo;
    }

    void OnDestroy()
    {
        SceneController.scenecontrollerOK -= SaveInfo;
        GameInfo.GameInfoLoadedFromData -= LoadInfo;
    }

    // Builds the level tree, which sets the stats of the first level, and the current values
    public void CharacterInit()
    {
        // The guard keeps an existing tree, and the progress in it, when CharacterInit runs again.
        if (!treeAlreadyCreated)
        {
            tree = new LevelsTree(this);
            treeAlreadyCreated = true;
        }
        RefreshTempData();
    }

    /// <summary>
    /// Starts from the base values each time, so modifiers never stack: attack 10 with gear of +3
    /// and +2 gives tempStats.attack 15 on every call.
    /// </summary>
    public void RefreshTempData()
    {
        tempStats.attack = attack;
        tempStats.defense = defense;
        tempStats.technique = technique;
        tempStats.speed = speed;
        tempStats.critical = critical;
        tempStats.aim = aim;
        tempStats.echoMax = echoMax;
        tempStats.energyMax = energyMax;
        tempStats.RT_energy = RT_energy;
        tempStats.RT_concentration = RT_concentration;
        tempStats.RT_echo = RT_echo;

        // A weapon supplies the damage range and type and adds only to aim; gear never changes
        // aim.
        if (equipedWeapon != null)
        {
            weaponMin = equipedWeapon.damageMin;
            weaponMax = equipedWeapon.damageMax;
            attackType = equipedWeapon.damageType;
            tempStats.aim += equipedWeapon.aim;
        }

        // On the first call, copies the resistances as they are then into the character's own set,
        // before any gear changes them.
        if (ownDefendType == null)
        {
            ownDefendType = new DefendType();
            ownDefendType.blunt = defendType.blunt;
            ownDefendType.cutting = defendType.cutting;
            ownDefendType.piercing = defendType.piercing;
        }
        defendType.blunt = ownDefendType.blunt;
        defendType.cutting = ownDefendType.cutting;
        defendType.piercing = ownDefendType.piercing;

        // Gear 2 goes after gear 1, so when both set the same resistance, gear 2's value stays.
        AddGear(equipedGear1);
        AddGear(equipedGear2);

        // Skill power is worked out only for objects tagged as one of the three party members that
        // have skill data.
        if (characterSkillData != null && (CompareTag("Galina") || CompareTag("Stalos") || CompareTag("Berani")))
            SetSkillsPower();
    }

    // The power range of each of the party member's three skills, from its skill data and the token equipped on it
    // (enemies get theirs from their skill set: Skill.SetEnemySkillPower)
    void SetSkillsPower()
    {
        // Only the first entry of characterLevels is read.
        Skill.SkillInfo[] skills = characterSkillData.characterLevels[0].skills;
        currentSkillsPower = new Pair<int, int>[skills.Length];
        for (int i = 0; i < skills.Length; i++)
        {
            Skill.SkillRangePower power = skills[i].peon;
            // A skill index past the three slots counts as Peon, and any token not listed keeps
            // the peon range.
            switch (i < equipedTokens.Length ? equipedTokens[i] : Skill.SkillToken.Peon)
            {
                case Skill.SkillToken.Alfil: power = skills[i].alfil; break;
                case Skill.SkillToken.Caballo: power = skills[i].caballo; break;
                case Skill.SkillToken.Torre: power = skills[i].torre; break;
                case Skill.SkillToken.Reina: power = skills[i].reina; break;
            }
            currentSkillsPower[i] = new Pair<int, int>(power.minPower, power.maxPower);
        }
    }

    void AddGear(AccesoryData gear)
    {
        if (gear == null)
            return;

        tempStats.attack += gear.attackModifier;
        tempStats.defense += gear.defenseModifier;
        tempStats.speed += gear.speedModifier;
        tempStats.technique += gear.techniqueModifier;
        tempStats.critical += gear.criticalModifier;

        // A resistance is replaced, not added to, and only when the gear's matching flag is set.
        if (gear.bluntModifierActive)
            defendType.blunt = gear.bluntModifier;
        if (gear.cuttingModifierActive)
            defendType.cutting = gear.cuttingModifier;
        if (gear.piercingModifierActive)
            defendType.piercing = gear.piercingModifier;
    }

    // Changes a current value over time (poison, healing): a negative sign takes the amount away, otherwise it is added. Stat 1 is hp.
    public void modStatus(int sign, int stat, float amount)
    {
        // For example hp 20, sign -1 and amount 30 give -10, which the clamp raises to 0; only
        // stat 1 is changed here.
        if (sign < 0)
            amount = -amount;

        if (stat == 1)
            hp = Mathf.Clamp(hp + amount, 0f, hpMax);
    }

    public void EquipWeapon(WeaponItemData weapon)
    {
        equipedWeapon = weapon;
        RefreshTempData();
    }

    /// <summary>
    /// A slot other than 1 or 2 changes no equipment, but the values are still refreshed.
    /// </summary>
    public void EquipGear(AccesoryData gear, int slot)
    {
        if (slot == 1)
            equipedGear1 = gear;
        else if (slot == 2)
            equipedGear2 = gear;
        RefreshTempData();
    }

    public GameObject GetWeaponModel()
    {
        if (equipedWeapon != null)
            return equipedWeapon.model;
        return null;
    }

    // Chooses, from its drop list, the item this enemy leaves when it dies
    public void LoadDropList()
    {
        // Random.Range with ints never returns its upper bound, so every entry can be chosen; an
        // empty or null list leaves itemToDrop as it was.
        if (dropList != null && dropList.Length > 0)
            itemToDrop = dropList[UnityEngine.Random.Range(0, dropList.Length)];
    }

    #region SaveLoad
    /// <summary>
    /// The name is found by comparing this object with the three party stats; for any other object
    /// the result is empty, and save and load skip it.
    /// </summary>
    string PartyName()
    {
        if (StatsGameObject.current.galinaStats == this)
            return "GalinaStats";
        if (StatsGameObject.current.stalosStats == this)
            return "StalosStats";
        if (StatsGameObject.current.beraniStats == this)
            return "BeraniStats";
        return string.Empty;
    }

    public void SaveInfo(SaveDataStrings data, int fileIndex)
    {
        string myName = PartyName();
        if (myName == string.Empty)
            return;

        // Floats are written and read with the invariant culture, so the decimal separator does
        // not depend on the system's locale.
        CultureInfo c = CultureInfo.InvariantCulture;
        List<SaveDataStrings.DataString> statsData = new List<SaveDataStrings.DataString>();

        List<string> nodes = new List<string>();
        // Stores the index of each obtained node from 1 upwards; index 0 is never written.
        for (int i = 1; i < tree.obtainedNodes.Length; i++)
        {
            if (tree.obtainedNodes[i])
                nodes.Add(i.ToString());
        }
        statsData.Add(data.SetData("LevelNodes", nodes));
        statsData.Add(data.SetData("Level", new List<string> { level.ToString(), trainingPoints.ToString() }));
        statsData.Add(data.SetData("Health", hp.ToString(c), hpMax.ToString(c), RT_hp.ToString()));
        statsData.Add(data.SetData("Stats", new List<string> { attack.ToString(), defense.ToString(), technique.ToString(), speed.ToString(), critical.ToString(), aim.ToString() }));
        statsData.Add(data.SetData("Energy", energy.ToString(), energyMax.ToString(), RT_energy.ToString(c)));
        statsData.Add(data.SetData("Echo", echo.ToString(), echoMax.ToString(), RT_echo.ToString(c)));
        statsData.Add(data.SetData("Concentration", concentration.ToString(), concentrationBars.ToString(), RT_concentration.ToString(c)));
        statsData.Add(data.SetData("SkillCounter", skillCounter.ToString()));
        // An empty slot is written as "None", a name that FindItem can normally match to no item.
        statsData.Add(data.SetData("Equipment", equipedWeapon != null ? equipedWeapon.name : "None", equipedGear1 != null ? equipedGear1.name : "None", equipedGear2 != null ? equipedGear2.name : "None"));
        statsData.Add(data.SetData("Tokens", equipedTokens[0].ToString(), equipedTokens[1].ToString(), equipedTokens[2].ToString()));

        data.SetPack(new SaveDataStrings.DataPack(myName, statsData));

        // Counts the party members saved so far; the third call raises AllCharactersSaved, once
        // all three packs are in data.
        GameInfo.current.characterSavedIndex++;
        if (GameInfo.current.characterSavedIndex == 3)
        {
            AllCharactersSaved(data, fileIndex);
        }
    }

    public void LoadInfo(SaveDataStrings data)
    {
        string myName = PartyName();
        if (myName == string.Empty)
            return;

        CultureInfo c = CultureInfo.InvariantCulture;
        SaveDataStrings.DataPack statsData = data.GetDataPack(myName);

        // A new tree with the saved levels added gives back the stats and unlocks of every level
        tree = new LevelsTree(this);
        treeAlreadyCreated = true;
        List<string> d = data.GetData(statsData, "LevelNodes").datalist;
        // Each list is read from index 1 on, with its values in the order SaveInfo wrote them.
        for (int i = 1; i < d.Count; i++)
        {
            tree.AddLevel(int.Parse(d[i]));
        }

        d = data.GetData(statsData, "Level").datalist;
        level = int.Parse(d[1]);
        trainingPoints = int.Parse(d[2]);

        d = data.GetData(statsData, "Health").datalist;
        hp = float.Parse(d[1], c);
        hpMax = float.Parse(d[2], c);
        RT_hp = int.Parse(d[3]);

        d = data.GetData(statsData, "Stats").datalist;
        attack = int.Parse(d[1]);
        defense = int.Parse(d[2]);
        technique = int.Parse(d[3]);
        speed = int.Parse(d[4]);
        critical = int.Parse(d[5]);
        aim = int.Parse(d[6]);

        d = data.GetData(statsData, "Energy").datalist;
        energy = int.Parse(d[1]);
        energyMax = int.Parse(d[2]);
        RT_energy = float.Parse(d[3], c);

        d = data.GetData(statsData, "Echo").datalist;
        echo = int.Parse(d[1]);
        echoMax = int.Parse(d[2]);
        RT_echo = float.Parse(d[3], c);

        d = data.GetData(statsData, "Concentration").datalist;
        concentration = int.Parse(d[1]);
        concentrationBars = int.Parse(d[2]);
        RT_concentration = float.Parse(d[3], c);

        skillCounter = int.Parse(data.GetData(statsData, "SkillCounter").datalist[1]);

        d = data.GetData(statsData, "Equipment").datalist;
        // A name that matches no item gives null, which the casts pass through as an empty slot.
        equipedWeapon = (WeaponItemData)FindItem(d[1]);
        equipedGear1 = (AccesoryData)FindItem(d[2]);
        equipedGear2 = (AccesoryData)FindItem(d[3]);

        d = data.GetData(statsData, "Tokens").datalist;
        for (int i = 0; i < equipedTokens.Length; i++)
        {
            // Parses the token names that SaveInfo wrote with ToString.
            equipedTokens[i] = (Skill.SkillToken)Enum.Parse(typeof(Skill.SkillToken), d[i + 1]);
        }

        // Runs after the equipment and tokens are restored, so tempStats, resistances and skill
        // power match the loaded data.
        RefreshTempData();

        GameInfo.current.characterLoadedIndex++;
        if (GameInfo.current.characterLoadedIndex == 3)
        {
            AllCharactersLoaded(data);
        }
    }

    // Items are found back by name among the game's items, as the inventories do
    ItemData FindItem(string itemName)
    {
        InventoryItems_Variables items = ArtisticVariablesController.current.GetComponent<InventoryItems_Variables>();

        ItemData thisData = null;
        // The loop does not stop at a match, so if several items share the name, the last one
        // wins; no match returns null.
        for (int j = 0; j < items.items.Length; j++)
        {
            if (itemName == items.items[j].name)
            {
                thisData = (ItemData)items.items[j];
            }
        }
        return thisData;
    }
    #endregion
}
