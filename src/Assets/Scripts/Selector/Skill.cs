/*
 * Abstract MonoBehaviour base for per-character ability behaviour, holding the board, the acting
 * character and per-skill arrays for cost, cooldown and availability. Subclasses implement the
 * four abstract combat hooks. This class supplies the serializable data shapes read from SkillData
 * assets, unlock checks against the actor's skill tree, and area helpers that build lists of (x,
 * y) board coordinates from the actor's position or a given origin. Only the origin overload of
 * EffectSquare and EffectDiagonal call board.ValidTile, so the other helpers can return
 * coordinates off the board. SetSkillCosts and SetEnemySkillPower copy values from level 0 of the
 * actor's skill data into runtime arrays.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class stores the information of the skills. Is an abstract class and need a behavior class derivated from it
/// to give it the specific functionality
/// </summary>
public abstract class Skill : MonoBehaviour
{
    /// <summary>
    /// Some details of the skill to can be show in the UI
    /// </summary>
    [System.Serializable]
    public struct SkillDescription
    {
        public string skillGeneralName;
        public int skillIndex;
        public Sprite skillIcon;
        public string[] name;
        public string[] description;
        public Sprite[] icon;
        public Sprite[] range;
        public SkillToken[] possibleTokens;
        public int minimumLevel;
        public string skillPassiveName;
        public Sprite skillPassiveIcon;
        public string skillPassiveDescription;
    }

    /// <summary>
    /// Power range and energy cost of one skill for each of the five token tiers; SetSkillCosts and
    /// SetEnemySkillPower pick the field matching a SkillToken.
    /// </summary>
    [System.Serializable]
    public struct SkillInfo
    {
        public string skillName;
        public SkillRangePower peon;
        public SkillRangePower alfil;
        public SkillRangePower caballo;
        public SkillRangePower torre;
        public SkillRangePower reina;
    }

    [System.Serializable]
    public struct SkillRangePower
    {
        /// <summary>
        /// SetEnemySkillPower copies minPower and maxPower into a Pair, and SetSkillCosts truncates
        /// energyCost to an int.
        /// </summary>
        public int minPower;
        public int maxPower;
        public float energyCost;
    }

    /// <summary>
    /// Element of SkillData.characterLevels; this class reads only element 0 and indexes its skills
    /// by skill number.
    /// </summary>
    [System.Serializable]
    public struct SkillDataContainer
    {
        public string name;
        public SkillInfo[] skills;
    }

    /// <summary>
    /// Order matters: UnlockedSkill casts the equipped token value to this enum, so each member
    /// must keep its position.
    /// </summary>
    public enum SkillToken
    {
        Peon,
        Alfil,
        Caballo,
        Torre,
        Reina
    }

    /// <summary>
    /// For two objectives: Stablish the area of effect of some skills and to stablish a skill to use
    /// to affect everywhere in a lane
    /// </summary>
    public enum skillAreaEffect
    {
        Single,
        Lane,
        Radial,
        Everywhere
    }


    public bool isPerformingSkill = false;
    protected BoardController board;
    protected CharacterController actor;

    /// <summary>
    /// Energy cost per basic skill slot, filled with three entries by SetSkillCosts.
    /// </summary>
    public int[] skillCosts;
    /// <summary>
    /// Parallel arrays indexed by skill number and sized by the subclass. A skill can fire while
    /// its usableSkill entry is true, and QuivaLuinSkills, for one, counts the matching cooldown
    /// down each frame.
    /// </summary>
    public float[] currentSkillCooldown;
    public bool[] usableSkill;
    public CharacterController skillTarget;

    /*Skill functionality -------------------------------------------------------------*/

    /// <summary>
    /// The functionality of the skill:
    /// Caballo
    /// Alfil
    /// Peon
    /// Reina
    /// Torre
    /// 
    /// To static characters
    /// </summary>
    /*Enemies ----------------------------------*/

    public abstract void StartCombat();
    public abstract void ResetCombat();
    /// <summary>
    /// Subclasses receive a skill index, a modifier and a target and report through the bool; in
    /// QuivaLuinSkills, true only means that board and actor were set.
    /// </summary>
    public abstract bool ExecuteSkill(int skill, int skillModifier, CharacterController target);
    public abstract bool ConsumeEnergy(int skill);
    /*------------------------------------------*/

    /// <summary>
    /// Determine if one of the three basic tokens was unlocked
    /// the idea is use this to show it or not in the UI
    /// </summary>
    /// <param name="branch"></param>
    /// <returns></returns>
    public bool UnlockedSkill(int branch)
    {
        // False for a missing tree or a branch outside 0..2; otherwise the tree decides, using the
        // token equipped in that branch slot.
        if (this.actor.stats.tree != null)
        {
            if (branch >= 0 && branch < 3)
            {
                return this.actor.stats.tree.SkillAvailable(branch, (Skill.SkillToken)this.actor.stats.equipedTokens[branch]);
            }
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// Determine if the ultimate was unlocked or not
    /// </summary>
    /// <returns></returns>
    public bool UltimateUnlocked()
    {
        // Unlike UnlockedSkill, this does not check for a null tree, so actor.stats.tree must be
        // assigned.
        return this.actor.stats.tree.UltimateUnlocked();
    }

    /*AREAS*/

    /// <summary>
    /// To select to which tile affect depending on the direction where the character is facing
    /// and if it's needed also the sides
    /// </summary>
    /// <param name="effectLength"></param>
    /// <param name="effectWide"></param>
    /// <param name="includeSides"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectLane(int effectLength, int effectWide = 0, bool includeSides = false)
    {
        // Tiles start one step ahead and go one step further per i, so the actor's own tile is
        // never included. Example facing right at (5,5), length 2, wide 1, sides on: (5,6), (5,4),
        // then (6,5), (6,6), (6,4), (7,5), (7,6), (7,4), eight tiles. Without sides there are
        // length*(1+2*wide) = 6.
        bool facingRight = actor.moving.facingRight;
        List<Pair<int, int>> laneTiles = new List<Pair<int, int>>();

        if (includeSides)
        {
            if (effectWide > 0)
            {
                for (int i = 0; i < effectWide; i++)
                {
                    laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + (i + 1)));
                    laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - (i + 1)));
                }
            }
        }

        for (int i = 0; i < effectLength; i++)
        {
            if (facingRight)
            {
                laneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY));

                if (effectWide > 0)
                {
                    for (int j = 0; j < effectWide; j++)
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY + (j + 1)));
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY - (j + 1)));
                    }
                }
            }
            else
            {
                laneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY));

                if (effectWide > 0)
                {
                    for (int j = 0; j < effectWide; j++)
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY + (j + 1)));
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY - (j + 1)));
                    }
                }
            }
        }

        return laneTiles;
    }

    /// <summary>
    /// Select all the tiles in a lane
    /// </summary>
    /// <param name="effectWide"></param>
    /// <param name="includeSides"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectAllLane(int effectWide, bool includeSides)
    {
        // Covers x from 0 to board.tilesX-1 on the actor's row and on wide rows above and below,
        // regardless of facing. With sides on and wide above 0, the two actor-column tiles added
        // first come again from the row loop, so the list holds duplicates. Example tilesX 8, wide
        // 1: 24 row tiles plus 2 side tiles.
        List<Pair<int, int>> laneTiles = new List<Pair<int, int>>();

        if (includeSides)
        {
            if (effectWide > 0)
            {
                for (int i = 0; i < effectWide; i++)
                {
                    laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + (i + 1)));
                    laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - (i + 1)));
                }
            }
        }

        for (int i = 0; i < board.tilesX; i++)
        {
            laneTiles.Add(new Pair<int, int>(i, actor.moving.posY));

            if (effectWide > 0)
            {
                for (int j = 0; j < effectWide; j++)
                {
                    laneTiles.Add(new Pair<int, int>(i, actor.moving.posY + (j + 1)));
                    laneTiles.Add(new Pair<int, int>(i, actor.moving.posY - (j + 1)));
                }
            }

        }

        return laneTiles;
    }

    /// <summary>
    /// Select all the tiles in a column
    /// </summary>
    /// <param name="effectLength"></param>
    /// <param name="effectWide"></param>
    /// <param name="includeSides"></param>
    /// <param name="upSide"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectColumn(int effectLength, int effectWide, bool includeSides, bool upSide)
    {
        // Unlike EffectLane, i starts at 0, so the actor's own tile is the first entry; length 3
        // upward gives (x,y), (x,y+1), (x,y+2). includeSides adds (x+1,y) and (x-1,y) whatever
        // effectWide is, and with wide 1 or more the first loop row adds those two tiles again.
        List<Pair<int, int>> laneTiles = new List<Pair<int, int>>();

        if (includeSides)
        {

            laneTiles.Add(new Pair<int, int>(actor.moving.posX + 1, actor.moving.posY));
            laneTiles.Add(new Pair<int, int>(actor.moving.posX - 1, actor.moving.posY));
        }

        if (upSide)
        {
            for (int i = 0; i < effectLength; i++)
            {
                laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + i));

                if (effectWide > 0)
                {
                    for (int j = 0; j < effectWide; j++)
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + (j + 1), actor.moving.posY + i));
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - (j + 1), actor.moving.posY + i));
                    }
                }
            }
        }
        else
        {
            for (int i = 0; i < effectLength; i++)
            {
                laneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - i));

                if (effectWide > 0)
                {
                    for (int j = 0; j < effectWide; j++)
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + (j + 1), actor.moving.posY - i));
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - (j + 1), actor.moving.posY - i));
                    }
                }
            }
        }

        return laneTiles;
    }

    /// <summary>
    /// Select all the tiles around a character
    /// </summary>
    /// <param name="effectLength"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectSquare(int effectLength)
    {
        // Every tile within effectLength on both axes except the centre, (2n+1)^2-1 tiles: 8 for
        // n=1 and 24 for n=2, while n=0 gives an empty list. Coordinates are not clipped, so near
        // an edge some fall outside the board.
        List<Pair<int, int>> squareTiles = new List<Pair<int, int>>();

        for (int i = effectLength * (-1); i <= effectLength; i++)
        {
            for (int j = effectLength * (-1); j <= effectLength; j++)
            {
                if (!(i == 0 && j == 0))
                {
                    squareTiles.Add(new Pair<int, int>(actor.moving.posX + i, actor.moving.posY + j));
                }
            }
        }

        return squareTiles;
    }

    /// <summary>
    /// Exactly the same of the method above but needed for some skills that affects
    /// more than one character in the same turn
    /// </summary>
    /// <param name="customX"></param>
    /// <param name="customY"></param>
    /// <param name="effectLength"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectSquare(int customX, int customY, int effectLength)
    {
        // Same counts and the same lack of clipping as the actor-centred version, but built around
        // the given coordinates.
        List<Pair<int, int>> squareTiles = new List<Pair<int, int>>();

        for (int i = effectLength * (-1); i <= effectLength; i++)
        {
            for (int j = effectLength * (-1); j <= effectLength; j++)
            {
                if (!(i == 0 && j == 0))
                {
                    squareTiles.Add(new Pair<int, int>(customX + i, customY + j));
                }
            }
        }

        return squareTiles;
    }

    /// <summary>
    /// A more strict method because needs also be checked if the tile is a valid tile
    /// </summary>
    /// <param name="origin"></param>
    /// <param name="effectLength"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectSquare(Pair<int, int> origin, int effectLength)
    {
        List<Pair<int, int>> squareTiles = new List<Pair<int, int>>();

        // Only the origin is validated: an invalid origin yields an empty list, while neighbours
        // of a valid origin are added even if they lie off the board.
        if (board.ValidTile(origin.First, origin.Second))
        {
            for (int i = effectLength * (-1); i <= effectLength; i++)
            {
                for (int j = effectLength * (-1); j <= effectLength; j++)
                {
                    if (!(i == 0 && j == 0))
                    {
                        squareTiles.Add(new Pair<int, int>(origin.First + i, origin.Second + j));
                    }
                }
            }
        }

        return squareTiles;
    }

    /// <summary>
    /// Select all the tiles in a cone in the direction where the character is facing
    /// </summary>
    /// <param name="effectLength"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectCone(int effectLength)
    {
        // The column i+1 steps ahead holds the centre tile plus i tiles on each side, so widths
        // run 1, 3, 5 and length n yields n*n tiles. Example facing right at (0,0), length 2:
        // (1,0), (2,0), (2,1), (2,-1).
        bool facingRight = actor.moving.facingRight;
        List<Pair<int, int>> coneTiles = new List<Pair<int, int>>();

        for (int i = 0; i < effectLength; i++)
        {
            if (facingRight)
            {
                coneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY));

                for (int j = 0; j < i; j++)
                {
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY + (j + 1)));
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX + (i + 1), actor.moving.posY - (j + 1)));
                }
            }
            else
            {
                coneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY));

                for (int j = 0; j < i; j++)
                {
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY + (j + 1)));
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX - (i + 1), actor.moving.posY - (j + 1)));
                }
            }

        }

        return coneTiles;
    }

    /// <summary>
    /// Select all the tiles in a cone but each cone is in the y axis (vertical)
    /// </summary>
    /// <param name="effectLength"></param>
    /// <param name="upSide"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectVerticalCone(int effectLength, bool upSide)
    {
        // Same triangle as EffectCone, turned onto the y axis: the row i+1 above or below holds
        // 2i+1 tiles centred on the actor's column, n*n in all, regardless of facing.
        List<Pair<int, int>> coneTiles = new List<Pair<int, int>>();

        for (int i = 0; i < effectLength; i++)
        {
            if (upSide)
            {
                coneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + (i + 1)));

                for (int j = 0; j < i; j++)
                {
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX + (j + 1), actor.moving.posY + (i + 1)));
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX - (j + 1), actor.moving.posY + (i + 1)));
                }
            }
            else
            {
                coneTiles.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - (i + 1)));

                for (int j = 0; j < i; j++)
                {
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX + (j + 1), actor.moving.posY - (i + 1)));
                    coneTiles.Add(new Pair<int, int>(actor.moving.posX - (j + 1), actor.moving.posY - (i + 1)));
                }
            }

        }

        return coneTiles;
    }

    /// <summary>
    /// Doesn't consider the corners
    /// </summary>
    /// <param name="effectLength"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectRadial(int effectLength)
    {
        // Keeps tiles whose |dx|+|dy| is at most effectLength, a diamond without the centre: 4
        // tiles for n=1 and 12 for n=2, that is 2n(n+1), against 8 and 24 for EffectSquare.
        List<Pair<int, int>> squareTiles = new List<Pair<int, int>>();

        for (int i = effectLength * (-1); i <= effectLength; i++)
        {
            for (int j = effectLength * (-1); j <= effectLength; j++)
            {
                if (!(i == 0 && j == 0))
                {
                    if (System.Math.Abs(i) + System.Math.Abs(j) <= effectLength)
                        squareTiles.Add(new Pair<int, int>(actor.moving.posX + i, actor.moving.posY + j));
                }

            }
        }

        return squareTiles;
    }

    /// <summary>
    /// Select all the tiles in a front column
    /// </summary>
    /// <param name="effectLength"></param>
    /// <param name="rightSide"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectFrontColumn(int effectLength, bool rightSide)
    {
        List<Pair<int, int>> laneTiles = new List<Pair<int, int>>();

        // Returns an empty list for effectLength 0 or less; otherwise one column beside the actor
        // with 2n+1 tiles. Example rightSide at (5,5), n=2: (6,5), (6,6), (6,4), (6,7), (6,3).
        if (effectLength > 0)
        {
            int posX;

            if (rightSide)
            {
                posX = actor.moving.posX + 1;
            }
            else
            {
                posX = actor.moving.posX - 1;
            }

            laneTiles.Add(new Pair<int, int>(posX, actor.moving.posY));

            for (int i = 0; i < effectLength; i++)
            {
                laneTiles.Add(new Pair<int, int>(posX, actor.moving.posY + (i + 1)));
                laneTiles.Add(new Pair<int, int>(posX, actor.moving.posY - (i + 1)));
            }
        }

        return laneTiles;
    }

    /// <summary>
    /// Select all the tiles on a diagonal positions respect to the character
    /// </summary>
    /// <param name="rightSide"></param>
    /// <param name="upperSide"></param>
    /// <returns></returns>
    public List<Pair<int, int>> EffectDiagonal(bool rightSide, bool upperSide)
    {
        List<Pair<int, int>> laneTiles = new List<Pair<int, int>>();
        // Walks one diagonal step at a time from the tile next to the actor and stops at the first
        // step board.ValidTile rejects. Tiles past that step are never returned, and an invalid
        // first step gives an empty list. The loop ends only when ValidTile returns false
        // somewhere along the diagonal.
        bool gotTheMax = false;
        int postIncreaseCounter = 0;

        while (!gotTheMax)
        {
            postIncreaseCounter++;

            if (rightSide)
            {
                if (upperSide)
                {
                    if (board.ValidTile(actor.moving.posX + postIncreaseCounter, actor.moving.posY + postIncreaseCounter))
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + postIncreaseCounter, actor.moving.posY + postIncreaseCounter));
                    }
                    else
                    {
                        gotTheMax = true;
                    }
                }
                else
                {
                    if (board.ValidTile(actor.moving.posX + postIncreaseCounter, actor.moving.posY - postIncreaseCounter))
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX + postIncreaseCounter, actor.moving.posY - postIncreaseCounter));
                    }
                    else
                    {
                        gotTheMax = true;
                    }
                }
            }
            else
            {
                if (upperSide)
                {
                    if (board.ValidTile(actor.moving.posX - postIncreaseCounter, actor.moving.posY + postIncreaseCounter))
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - postIncreaseCounter, actor.moving.posY + postIncreaseCounter));
                    }
                    else
                    {
                        gotTheMax = true;
                    }
                }
                else
                {
                    if (board.ValidTile(actor.moving.posX - postIncreaseCounter, actor.moving.posY - postIncreaseCounter))
                    {
                        laneTiles.Add(new Pair<int, int>(actor.moving.posX - postIncreaseCounter, actor.moving.posY - postIncreaseCounter));
                    }
                    else
                    {
                        gotTheMax = true;
                    }
                }
            }
        }

        return laneTiles;
    }

    /// <summary>
    /// Put into the variable 'skillCosts' the respective energy cost to use each basic skill
    /// </summary>
    public void SetSkillCosts()
    {
        // One entry per basic slot 0..2, always taken from characterLevels[0] and truncated toward
        // zero, so 12.7 becomes 12. A token value outside the five cases leaves that slot at 0.
        skillCosts = new int[3];

        for (int i = 0; i < 3; i++)
        {
            switch (actor.stats.equipedTokens[i])
            {
                case SkillToken.Peon:
                    skillCosts[i] = (int)actor.stats.characterSkillData.characterLevels[0].skills[i].peon.energyCost;
                    break;
                case SkillToken.Alfil:
                    skillCosts[i] = (int)actor.stats.characterSkillData.characterLevels[0].skills[i].alfil.energyCost;
                    break;
                case SkillToken.Torre:
                    skillCosts[i] = (int)actor.stats.characterSkillData.characterLevels[0].skills[i].torre.energyCost;
                    break;
                case SkillToken.Caballo:
                    skillCosts[i] = (int)actor.stats.characterSkillData.characterLevels[0].skills[i].caballo.energyCost;
                    break;
                case SkillToken.Reina:
                    skillCosts[i] = (int)actor.stats.characterSkillData.characterLevels[0].skills[i].reina.energyCost;
                    break;
                default:
                    break;
            }
        }

    }

    public void SetEnemySkillPower(int numberOfSkills)
    {
        // Replaces currentSkillsPower with one (minPower, maxPower) pair per skill index, always
        // from the Peon tier of level 0. QuivaLuinSkills passes 7, so level 0 needs at least seven
        // skill entries or the index throws.
        this.actor.stats.currentSkillsPower = new Pair<int, int>[numberOfSkills];

        for (int i = 0; i < numberOfSkills; i++)
        {
            this.actor.stats.currentSkillsPower[i] = new Pair<int, int>(this.actor.stats.characterSkillData.characterLevels[0].skills[i].peon.minPower, 
                                                                        this.actor.stats.characterSkillData.characterLevels[0].skills[i].peon.maxPower);
        }
    }

}
