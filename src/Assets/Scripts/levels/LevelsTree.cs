/*
 * Tracks which level nodes a character has taken and applies each node's stat gains and unlocks to
 * that character's CharacterStats. The constructor sizes obtainedNodes from the character's node
 * list, assigns stats from node 0 outright and marks node 0 as obtained. AddLevel then adds a
 * later node's values on top, at most once per node. Both call RefreshTempData after changing
 * stats. Owner is the character's tag; resource stats and every unlock flag are applied only for
 * the three named tags. The query methods read the skill, passive, combo, sync and ultimate state
 * built up this way.
 */
using UnityEngine;

[System.Serializable]

public class LevelsTree
{
    private CharacterStats characterGamestats;
    private string owner;
    public bool[] obtainedNodes;
    public SkillBranches unlockedSkills;
    public bool worldSkillUnlocked;
    private bool ultimateAvailable;
    /// <summary>
    /// -1 until node 0 has been applied. AddLevel refuses to run while it is -1, so a character
    /// with a null or empty node list never levels up. After that it counts added nodes and is not
    /// the index of the last node.
    /// </summary>
    private int currentLevel = -1;

    /// <summary>
    /// Three passive slots; passiveToUnlock values outside 0 to 2 are ignored.
    /// </summary>
    private bool[] unlockedPassives = new bool[3];

    /// <summary>
    /// Combos start at 2 and sync levels at 1, and each node flag adds one; for example, two nodes
    /// with unlockNextCombo raise the combo count to 4.
    /// </summary>
    private int maxComboCount = 2;
    private int maxSyncLevelCount = 1;

    public LevelsTree(CharacterStats character)
    {
        this.characterGamestats = character;

        // A null node list gives a zero-length array.
        this.obtainedNodes = new bool[character.myNodesList != null ? character.myNodesList.myNodes.Count : 0];

        this.owner = character.tag;

        for (int i = 0; i < this.obtainedNodes.Length; i++)
        {
            this.obtainedNodes[i] = false;
        }

        // Five slots per branch, indexed by casting a SkillToken to int; a token value above 4
        // would go out of range.
        this.unlockedSkills.branch0 = new bool[5];
        this.unlockedSkills.branch1 = new bool[5];
        this.unlockedSkills.branch2 = new bool[5];

        for (int i = 0; i < 5; i++)
        {
            this.unlockedSkills.branch0[i] = false;
            this.unlockedSkills.branch1[i] = false;
            this.unlockedSkills.branch2[i] = false;
        }

        // In a new object currentLevel is still -1, so this runs whenever the node list has at
        // least one node.
        if (this.currentLevel == -1 && this.characterGamestats.myNodesList != null && this.characterGamestats.myNodesList.myNodes.Count > 0)
        {
            LevelNode.Node baseNode = this.characterGamestats.myNodesList.myNodes[0];

            // Node 0 values are assigned rather than added, and hp is filled to the new hpMax.
            this.characterGamestats.hpMax = baseNode.hpMax;
            this.characterGamestats.hp = baseNode.hpMax;
            this.characterGamestats.attack = baseNode.attack;
            this.characterGamestats.defense = baseNode.defense;
            this.characterGamestats.technique = baseNode.technique;
            this.characterGamestats.speed = baseNode.speed;
            this.characterGamestats.critical = baseNode.critical;

            // Other tags get only the base stats: no resource stats, passives, skills, combos or
            // ultimate.
            if (this.owner == "Galina" || this.owner == "Berani" || this.owner == "Stalos")
            {
                switch (this.owner)
                {
                    case "Galina":
                        this.characterGamestats.RT_concentration = baseNode.RT_concentration;
                        break;
                    case "Stalos":
                        // Stalos's echo is set to a fixed 100 of 100 rather than read from the
                        // node.
                        this.characterGamestats.echo = 100;
                        this.characterGamestats.echoMax = 100;
                        this.characterGamestats.RT_echo = baseNode.RT_echo;
                        break;
                    case "Berani":
                        this.characterGamestats.energyMax = baseNode.berani_Energy_Max;
                        this.characterGamestats.energy = baseNode.berani_Energy;
                        this.characterGamestats.RT_energy = baseNode.RT_energy;
                        break;
                    default:
                        break;
                }

                if (baseNode.unlockPassive && baseNode.passiveToUnlock >= 0 && baseNode.passiveToUnlock < 3)
                {
                    this.unlockedPassives[baseNode.passiveToUnlock] = true;
                }
                if (baseNode.unlockWorldSkill)
                {
                    this.worldSkillUnlocked = true;
                }

                // A branch unlock sets all five slots of that branch; a skillBranchToUnlock
                // outside 0 to 2 unlocks nothing.
                if (baseNode.unlockSkillBranch)
                {
                    switch (baseNode.skillBranchToUnlock)
                    {
                        case 0:
                            for (int k = 0; k < this.unlockedSkills.branch0.Length; k++)
                            {
                                this.unlockedSkills.branch0[k] = true;
                            }
                            break;

                        case 1:
                            for (int k = 0; k < this.unlockedSkills.branch1.Length; k++)
                            {
                                this.unlockedSkills.branch1[k] = true;
                            }
                            break;

                        case 2:
                            for (int k = 0; k < this.unlockedSkills.branch2.Length; k++)
                            {
                                this.unlockedSkills.branch2[k] = true;
                            }
                            break;
                    }
                }

                // A single-skill unlock marks only the slot given by the node's token within its
                // branch.
                if (baseNode.unlockSkill && baseNode.skillBranch >= 0 && baseNode.skillBranch < 3)
                {
                    switch (baseNode.skillBranch)
                    {
                        case 0:
                            this.unlockedSkills.branch0[(int)baseNode.token] = true;
                            break;

                        case 1:
                            this.unlockedSkills.branch1[(int)baseNode.token] = true;
                            break;

                        case 2:
                            this.unlockedSkills.branch2[(int)baseNode.token] = true;
                            break;

                        default:
                            break;
                    }
                }
                if (baseNode.unlockNextCombo)
                {
                    this.maxComboCount++;
                }
                if (baseNode.unlockNextLevel)
                {
                    this.maxSyncLevelCount++;
                }
                if (baseNode.unlockUltimate)
                {
                    this.ultimateAvailable = true;
                }
            }
            // Marking node 0 as obtained makes a later AddLevel(0) a no-op.
            this.obtainedNodes[0] = true;
            this.currentLevel = 0;
            this.characterGamestats.RefreshTempData();
        }
    }

    /// <summary>
    /// Applies a node only if the tree was initialised, the index is below the node count and the
    /// node is not yet obtained. A negative index is not filtered and makes the obtainedNodes
    /// lookup throw.
    /// </summary>
    public void AddLevel(int index)
    {
        if (this.currentLevel != -1 && this.characterGamestats.myNodesList != null && this.characterGamestats.myNodesList.myNodes.Count > index && !this.obtainedNodes[index])
        {
            LevelNode.Node newNode = this.characterGamestats.myNodesList.myNodes[index];

            // Gains are added, and hp is refilled to the new maximum; for example, hpMax 100 with
            // a node hpMax of 15 gives hpMax 115 and hp 115.
            this.characterGamestats.hpMax += newNode.hpMax;
            this.characterGamestats.hp = this.characterGamestats.hpMax;
            Debug.Log("HP ---------------------------- " + this.characterGamestats.hp);
            this.characterGamestats.attack += newNode.attack;
            this.characterGamestats.defense += newNode.defense;
            this.characterGamestats.technique += newNode.technique;
            this.characterGamestats.speed += newNode.speed;
            this.characterGamestats.critical += newNode.critical;

            if (this.owner == "Galina" || this.owner == "Berani" || this.owner == "Stalos") {
                switch (this.owner)
                {
                    case "Galina":
                        this.characterGamestats.RT_concentration += newNode.RT_concentration;
                        break;
                    case "Stalos":
                        // Unlike the constructor, this leaves echo and echoMax untouched and
                        // changes only RT_echo.
                        this.characterGamestats.RT_echo += newNode.RT_echo;
                        break;
                    case "Berani":
                        this.characterGamestats.energyMax += newNode.berani_Energy_Max;
                        this.characterGamestats.energy += newNode.berani_Energy;
                        this.characterGamestats.RT_energy += newNode.RT_energy;
                        break;
                    default:
                        break;
                }

                if (newNode.unlockPassive && newNode.passiveToUnlock >= 0 && newNode.passiveToUnlock < 3)
                {
                    this.unlockedPassives[newNode.passiveToUnlock] = true;
                }
                if (newNode.unlockWorldSkill)
                {
                    this.worldSkillUnlocked = true;
                }

                if (newNode.unlockSkillBranch)
                {
                    switch (newNode.skillBranchToUnlock)
                    {
                        case 0:
                            for (int i = 0; i < this.unlockedSkills.branch0.Length; i++)
                            {
                                this.unlockedSkills.branch0[i] = true;
                            }
                            break;

                        case 1:
                            for (int i = 0; i < this.unlockedSkills.branch1.Length; i++)
                            {
                                this.unlockedSkills.branch1[i] = true;
                            }
                            break;

                        case 2:
                            for (int i = 0; i < this.unlockedSkills.branch2.Length; i++)
                            {
                                this.unlockedSkills.branch2[i] = true;
                            }
                            break;
                    }
                }

                if (newNode.unlockSkill && newNode.skillBranch >= 0 && newNode.skillBranch < 3)
                {
                    switch (newNode.skillBranch)
                    {
                        case 0:
                            this.unlockedSkills.branch0[(int)newNode.token] = true;
                            break;

                        case 1:
                            this.unlockedSkills.branch1[(int)newNode.token] = true;
                            break;

                        case 2:
                            this.unlockedSkills.branch2[(int)newNode.token] = true;
                            break;

                        default:
                            break;
                    }
                }
                if (newNode.unlockNextCombo)
                {
                    this.maxComboCount++;
                }
                if (newNode.unlockNextLevel)
                {
                    this.maxSyncLevelCount++;
                }
                if (newNode.unlockUltimate)
                {
                    this.ultimateAvailable = true;
                }
            }            
            // currentLevel goes up by one whatever the index, so after adding nodes 5 and 2 it is
            // 2, not 5.
            this.obtainedNodes[index] = true;
            this.currentLevel++;
            this.characterGamestats.RefreshTempData();
        }
    }

    /// <summary>
    /// Applies indexes in the order given; repeated or already-owned indexes are skipped by
    /// AddLevel, and a null or empty array does nothing.
    /// </summary>
    public void AddLevelList(int[] indexes)
    {
        if (indexes != null && indexes.Length > 0) {
            for (int i = 0; i < indexes.Length; i++) {
                Debug.Log("Adding Level ---------------------------- " + indexes[i]);
                AddLevel(indexes[i]);
            }
        }
        
    }

    /// <summary>
    /// A character tagged GaliboorDummie has branches 0 and 1 available for any token. For others,
    /// the result is the branch's slot for the token, and any branch outside 0 to 2 gives false.
    /// </summary>
    public bool SkillAvailable(int branch, Skill.SkillToken token)
    {
        if (this.characterGamestats.tag == "GaliboorDummie")
        {
            return branch == 0 || branch == 1;
        }

        switch (branch)
        {
            case 0:
                return this.unlockedSkills.branch0[(int)token];

            case 1:
                return this.unlockedSkills.branch1[(int)token];

            case 2:
                return this.unlockedSkills.branch2[(int)token];

            default:
                return false;
        }
    }

    public int GetMaxComboCount()
    {
        return this.maxComboCount;
    }

    public int GetMaxSyncLevel()
    {
        return this.maxSyncLevelCount;
    }

    public bool UltimateUnlocked()
    {
        return this.ultimateAvailable;
    }

    /// <summary>
    /// The GaliboorDummie tag gets passives 0 and 1 regardless of unlocks; otherwise an
    /// out-of-range index returns false instead of throwing.
    /// </summary>
    public bool UnlockedPassive(int index)
    {
        if (this.characterGamestats.tag == "GaliboorDummie")
        {
            return index == 0 || index == 1;
        }

        if (index >= 0 && index < 3)
        {
            return this.unlockedPassives[index];
        }

        return false;
    }

    /// <summary>
    /// Unlocks only the skill slots; passives, the ultimate, the world skill and the combo and sync
    /// counts stay as they were.
    /// </summary>
    public void UnlockEverything()
    {
        for (int i = 0; i < 5; i++)
        {
            this.unlockedSkills.branch0[i] = true;
            this.unlockedSkills.branch1[i] = true;
            this.unlockedSkills.branch2[i] = true;
        }
    }

    /// <summary>
    /// A struct of three array references, so a copy of it still points at the same bool arrays.
    /// </summary>
    public struct SkillBranches
    {
        public bool[] branch0;
        public bool[] branch1;
        public bool[] branch2;
    }
}
