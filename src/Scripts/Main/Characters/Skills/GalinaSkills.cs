/*
 * Runs one character's skill set on the battle board. ExecuteSkill sends index 3 to a heal on a
 * Quivaluin or GardenHeart target. It stores the sync level and sends indices 0 to 2 to three
 * Recreation methods, and each of those branches on the token equipped in its own slot of
 * StatsGameObject.current.galinaStats.equipedTokens. Costs are paid in whole concentration bars
 * through ConsumeEnergy, and the concentration coroutines refill bars over time up to a cap based
 * on level. Longer effects such as traps, thrones, teleports and timed buffs run as coroutines
 * started on the actor, so they run on that actor's MonoBehaviour. PassiveTriggered rolls the
 * chance-based passives, which repeat a heal or a hit once more.
 */
using UnityEngine;
using System.Collections;
using System;

public class GalinaSkills : Skill
{
    //BUFF VARIABLES
    int secondChanceUsed;
    /// <summary>
    /// Changed only through Concentrate and StopConcentrating in this class, and cleared by
    /// ResetCombat.
    /// </summary>
    public bool isConcentrating;
    Coroutine concentration;
    Coroutine galinaPassive;
    /// <summary>
    /// Copied from ExecuteSkill's argument just before the Recreation switch; the Recreation
    /// methods read it to pick amounts and durations, and values outside 1 to 4 match none of their
    /// sync cases.
    /// </summary>
    int syncLevel;
    /// <summary>
    /// While true, PassiveTriggered(2) returns false whatever the roll.
    /// </summary>
    public bool secondChanceAlreadyUsed;
    /// <summary>
    /// Set by the first Peon SelfRecreation cast and cleared by the second; it decides whether a
    /// cast memorizes a tile or jumps back to it.
    /// </summary>
    public bool TileMemorized;
    /// <summary>
    /// Signal from the second Peon cast to the waiting TileMemorization coroutine, which consumes
    /// it and resets it.
    /// </summary>
    protected bool activateMemorization;
    protected CharacterStats galinaStats;
    /// <summary>
    /// Percent chances, compared in PassiveTriggered against a roll from 0 to 99.
    /// </summary>
    float passive0Chance = 30f;
    float passive1Chance = 30f;
    float passive2Chance = 30f;
    /// <summary>
    /// SelfRecreation starts EquivalentExchange only while this handle is null.
    /// </summary>
    protected Coroutine equivalentExchangeCoroutine;
    //----------------------------

    public enum GalinaSkillSet
    {
        /// <summary>
        /// Underlying values 0, 1 and 2 match the skill indices ExecuteSkill casts, and the token
        /// slot each Recreation method reads.
        /// </summary>
        RecreationPlus,
        RecreationMinus,
        SelfRecreation
    }

    /// <summary>
    /// Stores board and actor, then fills skillCosts. The GaliBoor variant gets costs derived from
    /// a Galina-tagged ally; every other actor goes through SetSkillCosts.
    /// </summary>
    public GalinaSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        if (actor != null)
            galinaStats = actor.stats;

        isPerformingSkill = false;

        //GALIBOOR correction
        if (((GalinaController)actor).isGaliBoor)
        {
            // If several active allies carry the tag, the last one found wins.
            CharacterController galina = null;
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i].tag == "Galina")
                    galina = board.activeAllies[i];
            }

            skillCosts = new int[3];
            if (galina != null)
            {
                for (int i = 0; i < 3; i++)
                {
                    // Integer division halves each cost, rounding down: a cost of 75 becomes 37.
                    skillCosts[i] = ((GalinaController)galina).skillSet.skillCosts[i]/2;
                }
            }
            else
            {
                for (int i = 0; i < 3; i++)
                {
                    // Fallback costs when no Galina-tagged ally is active on the board.
                    skillCosts[i] = 50;
                }
            }
            // Returning here skips SetSkillCosts, so the derived costs are kept.
            return;
        }
        //----------------------------
        SetSkillCosts();
    }

    //custom methods
    public void Concentrate()
    {
        if (!isConcentrating && actor != null) 
        {
            isConcentrating = true;
        }
    }

    public void StopConcentrating()
    {
        if (isConcentrating && actor != null)
        {
            isConcentrating = false;
        }
    }

    /// <summary>
    /// Bar cap is level / 2 + 1, limited to 4: levels 0 and 1 give 1, level 4 gives 3, level 6 and
    /// above give 4.
    /// </summary>
    public int GetConcentrationMaxBars()
    {
        int tempLevel = actor.stats.level / 2;
        tempLevel += 1;
        tempLevel = Math.Min(tempLevel, 4);
        return tempLevel;
    }

    public int NumCombos()
    {
        return actor.stats.tree.GetMaxComboCount();
    }

    /// <summary>
    /// Checks the index range, the actor and the unlock, then pays skillCosts[skill] in whole bars;
    /// if any check fails or bars are short, nothing is deducted and false is returned.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {

        if (skill >= 0 && skill < skillCosts.Length && actor != null && UnlockedSkill(skill))
        {
            return ConsumeConcentrationBars(skillCosts[skill]);
        }
        return false;

    }

    /// <summary>
    /// Index 3 is handled before the enum cast and picks the heal by the target's tag; other tags
    /// return false. For other indices the result is true whenever board and actor exist, even if
    /// the chosen Recreation then does nothing because the skill is locked or no token case
    /// matches.
    /// </summary>
    public override bool ExecuteSkill(int skill, int syncLevel, CharacterController target)
    {
            if (skill == 3)
            {
                if (target.tag == "Quivaluin")
                {
                    HealQuivaluin((QuivaluinController)target);
                    return true;
                }
                else if (target.tag == "GardenHeart")
                {
                    HealGardenHeart((GardenHeartController)target);
                    return true;
                }
                return false;
            }
            

            // Indices above 3 cast to values with no case, so nothing runs but true is still
            // returned.
            GalinaSkillSet Gskill = (GalinaSkillSet)skill;
            this.syncLevel = syncLevel;
            if (board != null && actor != null)
            {
                switch (Gskill)
                {
                    case GalinaSkillSet.RecreationPlus:
                        RecreationPlus(target);
                        break;
                    case GalinaSkillSet.RecreationMinus:
                        RecreationMinus(target);
                        break;
                    case GalinaSkillSet.SelfRecreation:
                        SelfRecreation(target);
                        break;
                }
                return true;
            }
            return false;
    }

    public override void StartCombat()
    {
    }

    /// <summary>
    /// Clears the resurrection count and the concentration flag; stored bars and
    /// secondChanceAlreadyUsed are left as they are.
    /// </summary>
    public override void ResetCombat()
    {
        secondChanceUsed = 0;
        isConcentrating = false;
    }

    //private methods
    bool ConsumeConcentrationBars(int amount)
    {
        // All or nothing: bars are subtracted only when the full amount is there, so 2 bars
        // against an amount of 3 leaves 2 bars and returns false.
        if (actor != null)
        {
            if (actor.stats.concentrationBars >= amount)
            {
                actor.stats.concentrationBars -= amount;
                return true;
            }
            return false;
        }
        return false;
    }

    bool ConsumeConcentration(int amount)
    {
        // Amount is in concentration points, one bar being 100, and is limited to 400. The partial
        // meter pays alone when it is enough. Otherwise it checks bars * 100 + meter against
        // amount, then takes amount / 100 bars and the rest from the meter. Example: amount 250, 3
        // bars, meter 60 gives 360 >= 250, so bars become 1 and the meter 10.
        if (amount <= 400 && actor != null)
        {
            if (actor.stats.concentration >= amount)
            {

                actor.stats.concentration -= amount;

                return true;
            }
            else
            {
                if (actor.stats.concentrationBars * 100 + actor.stats.concentration >= amount)
                {

                    int tempBars = amount / 100;
                    int tempConc = amount - tempBars * 100;

                    actor.stats.concentrationBars -= tempBars;
                    actor.stats.concentration -= tempConc;
                    return true;
                }
                return false;
            }
        }
        return false;
    }

    public bool PassiveTriggered(int index)
    {

        // Rolls only when the passive index is unlocked in the stat tree; each missing object or
        // lock returns false.
        if (actor != null && actor.stats != null)
        {
            if (actor.stats.tree != null)
            {
                if (actor.stats.tree.UnlockedPassive(index))
                {
                    // The integer overload excludes the upper bound and yields 0 to 99, so a 30
                    // chance passes on 0 to 29, 30 outcomes of 100.
                    float temp = UnityEngine.Random.Range(0, 100);
                    switch (index)
                    {
                        case 0:

                            return temp < passive0Chance;

                        case 1:

                            return temp < passive1Chance;

                        case 2:

                            // Index 2 also needs secondChanceAlreadyUsed to be false; any index
                            // other than 0 to 2 never triggers.
                            return temp < passive2Chance && !secondChanceAlreadyUsed;
                        default:
                            return false;
                    }
                }
                return false;
            }
            return false;
        }
        return false;
    }

    //CORUTINES
    IEnumerator GalinaPassive()
    {
        // Endless regeneration loop. Each frame it checks whether RT_concentration seconds have
        // passed since the last tick. If so, it clamps bars at the cap, or adds one point, or
        // turns a full meter of 100 into a bar. The cap is read again every frame, so level
        // changes apply at once.
        float start = Time.time;
        int maxBars = GetConcentrationMaxBars();
        if (actor != null)
        {
            while (true)
            {
                maxBars = GetConcentrationMaxBars();
                if (Time.time - start > actor.stats.tempStats.RT_concentration)
                {
                    if (actor.stats.concentrationBars >= maxBars)
                    {
                        actor.stats.concentrationBars = maxBars;
                    }
                    else
                    {
                        // From an empty meter, 100 ticks fill it and the 101st turns it into a
                        // bar, so each bar takes 101 intervals of RT_concentration.
                        if (actor.stats.concentration >= 100)
                        {
                            actor.stats.concentrationBars++;
                            actor.stats.concentration = 0;
                        }
                        else
                        {
                            actor.stats.concentration++;
                        }
                    }
                    start = Time.time;
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same ticking as GalinaPassive, but only while animator layer 0 is in the state named
    /// ConcentrationState. The cap is read once at start. The timer is not reset outside that
    /// state, so the first check after entering it may tick at once.
    /// </summary>
    IEnumerator Concentration()
    {
        float start = Time.time;
        int maxBars = GetConcentrationMaxBars();
        if (actor != null)
        {
            while (true)
            {
                if (actor.animador.GetCurrentAnimatorStateInfo(0).IsName("ConcentrationState"))
                {
                    if (Time.time - start > actor.stats.tempStats.RT_concentration)
                    {
                        if (actor.stats.concentrationBars >= maxBars)
                        {
                            actor.stats.concentrationBars = maxBars;
                            // Leaving the loop ends the coroutine once the cap is reached;
                            // concentrating again needs a new start.
                            break;
                        }
                        else
                        {
                            if (actor.stats.concentration >= 100)
                            {
                                actor.stats.concentrationBars++;
                                actor.stats.concentration = 0;
                            }
                            else
                            {
                                actor.stats.concentration++;
                            }
                        }
                        start = Time.time;
                    }
                }

                yield return null;
            }
        }
    }

    //----------------------------

    //NEW BUFFS
    void HealQuivaluin(QuivaluinController quivaluin)
    {
        // Calls the board's Quivaluin routine at the target's tile, repeats it once when passive 0
        // triggers, then plays the Cauterizacion effect on the target.
        board.WoundedQuivaluinDamage(quivaluin.moving.posX, quivaluin.moving.posY, actor);

        if (PassiveTriggered(0))
        {
            board.WoundedQuivaluinDamage(quivaluin.moving.posX, quivaluin.moving.posY, actor);
        }

        ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cauterizacion, quivaluin.gameObject.transform, 0);

    }

    void HealGardenHeart(GardenHeartController gardenHeart)
    {
        // Same pattern as HealQuivaluin, using the board's GardenHeart routine with 0 as its third
        // argument.
        board.GardenHeartDamage(gardenHeart.moving.posX, gardenHeart.moving.posY, 0, actor);

        if (PassiveTriggered(0))
        {
            board.GardenHeartDamage(gardenHeart.moving.posX, gardenHeart.moving.posY, 0, actor);
        }

        ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cauterizacion, gardenHeart.gameObject.transform, 0);
    }
    void RecreationPlus(CharacterController target)
    {

        // Each guard object must exist and skill 0 must be unlocked; the token in slot 0 chooses
        // the variant, and a token with no case does nothing.
        if (UnlockedSkill(0) && target != null && board != null && StatsGameObject.current != null && StatsGameObject.current.galinaStats != null && StatsGameObject.current.galinaStats.equipedTokens != null)
        {
            Transform myCompareTransf = null;
            switch (StatsGameObject.current.galinaStats.equipedTokens[0])
            {
                case (Skill.SkillToken.Peon):

                    float healQuantity = 0;

                    // Peon heal amount by sync: 1 is 0.75, 2 is 1, 3 is 1.5, 4 is 2; any other
                    // sync level keeps 0.
                    switch (syncLevel)
                    {
                        case 1: healQuantity = 0.75f; break;
                        case 2: healQuantity = 1f; break;
                        case 3: healQuantity = 1.5f; break;
                        case 4: healQuantity = 2f; break;
                    }

                    board.tileHeal(target.moving.posX, target.moving.posY, healQuantity, actor);


                    // A passive 0 proc repeats the heal with the same amount, so sync 4 with a
                    // proc heals 2 twice.
                    if (PassiveTriggered(0))
                    {
                        board.tileHeal(target.moving.posX, target.moving.posY, healQuantity, actor);
                    }

                    ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cauterizacion, target.gameObject.transform, 0);

                    break;

                case (Skill.SkillToken.Caballo):

                    board.tileHeal(target.moving.posX, target.moving.posY, 1f, actor);

                    if (PassiveTriggered(0))
                    {
                        board.tileHeal(target.moving.posX, target.moving.posY, 1f, actor);
                    }

                    // The Fortuna effect is anchored on the tile's object, not on the character.
                    myCompareTransf = board.tiles[target.moving.posX, target.moving.posY].refGaOb.transform;

                    ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Fortuna, myCompareTransf, 0);



                    // Each sync level gives a different altered state worth 10% of Galina's own
                    // matching stat, so attack 50 at sync 2 gives vigour 5; sync 4 passes 10
                    // instead of 5 as the last argument.
                    switch (syncLevel)
                    {
                        case 1:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.shield, actor.stats.defense * 0.1f, 0, 5);
                            break;
                        case 2:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.vigour, actor.stats.attack * 0.1f, 0, 5);
                            break;
                        case 3:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.talent, actor.stats.technique * 0.1f, 0, 5);
                            break;
                        case 4:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.lethal, actor.stats.critical * 0.1f, 0, 10);
                            break;
                    }
                    break;
                case (Skill.SkillToken.Torre):

                    //adding the prefab
                    if (((GalinaController)actor).galinaTrapPrefab != null)
                    {
                        // Only one trap per target: any earlier instance is destroyed before the
                        // new one is made.
                        if (target.galinaTrapInstance != null)
                            GameObject.Destroy(target.galinaTrapInstance);

                        GameObject instance = null;
                        Pair<int, int> finalPosition = new Pair<int, int>(-1, -1);

                        myCompareTransf = board.tiles[target.moving.posX, target.moving.posY].refGaOb.transform;
                        // Placed at the tile's position and parented to the board, so the trap
                        // stays put when the target moves.
                        instance = GameObject.Instantiate(((GalinaController)actor).galinaTrapPrefab, myCompareTransf.position, Quaternion.identity);
                        instance.transform.SetParent(board.gameObject.transform);

                        finalPosition = new Pair<int, int>(target.moving.posX, target.moving.posY);

                        if (instance != null)
                        {
                            // The trap gets the caster, board, sync level and the tile position
                            // recorded at cast time.
                            instance.GetComponent<GalinaTrapController>().galina = (GalinaController)actor;
                            instance.GetComponent<GalinaTrapController>().board = board;
                            instance.GetComponent<GalinaTrapController>().SynchLevel = syncLevel;
                            instance.GetComponent<GalinaTrapController>().myPosition = finalPosition;

                            target.galinaTrapInstance = instance;
                        }
                    }
                    break;
                case (Skill.SkillToken.Reina):

                    // Counts the filled ally sync slots and finds the target's own sync level; a
                    // target not in the slots keeps level 0.
                    int syncCount = 0;
                    int syncTargetLevel = 0;

                    for (int i = 0; i < ((GalinaController)actor).allySyncTargets.Length; i++)
                    {
                        if (((GalinaController)actor).allySyncTargets[i] != null)
                        {
                            syncCount++;

                            if (target == ((GalinaController)actor).allySyncTargets[i])
                            {
                                syncTargetLevel = ((GalinaController)actor).allySyncLevel[i];
                            }
                        }

                    }



                    if (((GalinaController)actor).galinaThronePlusPrefab != null)
                    {
                        // A throne appears only with 1 to 3 synced allies, and it shrinks as the
                        // count grows: 1 gives Big with data 2, 2 gives Medium with 1, 3 gives
                        // Small with 0.
                        if (syncCount > 0 && syncCount <= 3)
                        {
                            GameObject instance = null;

                            instance = GameObject.Instantiate(((GalinaController)actor).galinaThronePlusPrefab, target.transform.position, target.transform.rotation);
                            // Parented to the target so the throne follows it.
                            instance.transform.SetParent(target.gameObject.transform);

                            if (instance != null)
                            {
                                instance.GetComponent<GalinaSkill_ThroneController>().galina = (GalinaController)actor;
                                instance.GetComponent<GalinaSkill_ThroneController>().board = board;
                                switch (syncCount)
                                {
                                    case 1:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Big;
                                        instance.GetComponent<GalinaThrones>().InitializeData(2, syncTargetLevel);
                                        break;
                                    case 2:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Medium;
                                        instance.GetComponent<GalinaThrones>().InitializeData(1, syncTargetLevel);
                                        break;
                                    case 3:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Small;
                                        instance.GetComponent<GalinaThrones>().InitializeData(0, syncTargetLevel);
                                        break;
                                }
                                instance.GetComponent<GalinaSkill_ThroneController>().type = GalinaSkill_ThroneController.GalinaThroneType.Positive;
                                instance.GetComponent<GalinaSkill_ThroneController>().myTarget = target;
                                instance.GetComponent<GalinaSkill_ThroneController>().mySynch = syncTargetLevel;

                                ((GalinaController)actor).positiveThrones.Add(instance);
                            }
                        }
                    }

                    break;
            }
        }

    }

    void RecreationMinus(CharacterController target)
    {
        // Mirrors RecreationPlus for skill 1 and token slot 1. Peon, Alfil and Torre all deal the
        // same single blunt hit, mark the area and repeat the hit on a passive 1 proc; they differ
        // only in visual effect and status.
        if (UnlockedSkill(1) && target != null && board != null && StatsGameObject.current != null && StatsGameObject.current.galinaStats != null && StatsGameObject.current.galinaStats.equipedTokens != null)
        {
            Transform myCompareTransf = null;
            switch (StatsGameObject.current.galinaStats.equipedTokens[1])
            {
                case (Skill.SkillToken.Peon):

                    board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);

                    board.signArea(target.moving.posX, target.moving.posY, 1.5f, 0);
                    if (PassiveTriggered(1))
                    {
                        board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);
                    }

                    myCompareTransf = target.transform;

                    ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Cronopia, myCompareTransf, 0);

                    // The slow is always 25% of the target's speed; sync level only raises the
                    // last argument, 2, 4, 6 or 8.
                    switch (syncLevel)
                    {
                        case 1:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.slowed, target.stats.speed * 0.25f, 0, 2);
                            break;
                        case 2:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.slowed, target.stats.speed * 0.25f, 0, 4);
                            break;
                        case 3:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.slowed, target.stats.speed * 0.25f, 0, 6);
                            break;
                        case 4:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.slowed, target.stats.speed * 0.25f, 0, 8);
                            break;
                    }
                    break;
                case (Skill.SkillToken.Alfil):

                    board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);

                    board.signArea(target.moving.posX, target.moving.posY, 1.5f, 0);
                    if (PassiveTriggered(1))
                    {
                        board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);
                    }

                    myCompareTransf = target.transform;

                    ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Infortunio, myCompareTransf, 0);

                    // Sync level picks the debuff: stun carries a value of 0, and the others are
                    // 20% of the target's matching stat.
                    switch (syncLevel)
                    {
                        case 1:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.stunned, 0, 0, 5);
                            break;
                        case 2:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.exhaustion, target.stats.technique * 0.2f, 0, 5);
                            break;
                        case 3:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.weakness, target.stats.defense * 0.2f, 0, 5);
                            break;
                        case 4:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.sickness, target.stats.attack * 0.2f, 0, 5);
                            break;
                    }
                    break;
                case (Skill.SkillToken.Torre):

                    board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);

                    board.signArea(target.moving.posX, target.moving.posY, 1.5f, 0);
                    if (PassiveTriggered(1))
                    {
                        board.tileDamage(target.moving.posX, target.moving.posY, actor, 1, false, CharacterStats.DamageTypes.blunt, false, false);
                    }

                    myCompareTransf = target.transform;

                    ((GalinaSkillsVFX)actor.skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Distorsion, myCompareTransf, 0);

                    // Weakness grows by 10% of the target's defense per sync level: defense 100 at
                    // sync 3 gives 30.
                    switch (syncLevel) 
                    {
                        case 1:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.weakness, target.stats.defense * 0.1f, 0, 5);
                            break;
                        case 2:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.weakness, target.stats.defense * 0.2f, 0, 5);
                            break;
                        case 3:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.weakness, target.stats.defense * 0.3f, 0, 5);
                            break;
                        case 4:
                            target.conds.addAlteredState(CharacterConds.enumsStatus.weakness, target.stats.defense * 0.4f, 0, 5);
                            break;

                    }
                    break;
                case (Skill.SkillToken.Reina):

                    int syncCount = 0;
                    int syncTargetLevel = 0;

                    // Enemy sync targets are a list, not an array, but are scanned the same way as
                    // the ally slots.
                    for (int i = 0; i < ((GalinaController)actor).enemySyncTargets.Count; i++)
                    {
                        if (((GalinaController)actor).enemySyncTargets[i] != null)
                        {
                            syncCount++;

                            if (target == ((GalinaController)actor).enemySyncTargets[i])
                            {
                                syncTargetLevel = ((GalinaController)actor).enemySyncLevel[i];
                            }
                        }
                        
                    }


                    if (((GalinaController)actor).galinaThroneMinusPrefab != null)
                    {
                        // Unlike the ally version there is no upper bound: 3 or more synced
                        // enemies fall to the default case and give a Small throne.
                        if (syncCount > 0)
                        {
                            GameObject instance = null;

                            instance = GameObject.Instantiate(((GalinaController)actor).galinaThroneMinusPrefab, target.transform.position, target.transform.rotation);
                            instance.transform.SetParent(target.gameObject.transform);

                            if (instance != null)
                            {
                                instance.GetComponent<GalinaSkill_ThroneController>().galina = (GalinaController)actor;
                                instance.GetComponent<GalinaSkill_ThroneController>().board = board;
                                switch (syncCount)
                                {
                                    case 1:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Big;
                                        instance.GetComponent<GalinaThrones>().InitializeData(2, syncTargetLevel);
                                        break;
                                    case 2:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Medium;
                                        instance.GetComponent<GalinaThrones>().InitializeData(1, syncTargetLevel);
                                        break;
                                    default:
                                        instance.GetComponent<GalinaSkill_ThroneController>().size = GalinaSkill_ThroneController.GalinaThroneSize.Small;
                                        instance.GetComponent<GalinaThrones>().InitializeData(0, syncTargetLevel);
                                        break;
                                }
                                instance.GetComponent<GalinaSkill_ThroneController>().type = GalinaSkill_ThroneController.GalinaThroneType.Negative;
                         
                                instance.GetComponent<GalinaSkill_ThroneController>().myTarget = target;
                                instance.GetComponent<GalinaSkill_ThroneController>().mySynch = syncTargetLevel;

                                ((GalinaController)actor).negativeThrones.Add(instance);
                            }
                        }
                    }

                    break;
            }


        }
    }

    void SelfRecreation(CharacterController target)
    {
        // Needs skill 2 unlocked and reads token slot 2. Peon toggles tile memorization, Caballo
        // starts the timed exchange once, and Reina summons the complete recreation unless one is
        // already tracked. Other tokens do nothing.
        if (UnlockedSkill(2) && target != null && board != null && StatsGameObject.current != null && StatsGameObject.current.galinaStats != null && StatsGameObject.current.galinaStats.equipedTokens != null)
        {
            Transform myCompareTransf = null;
            switch (StatsGameObject.current.galinaStats.equipedTokens[2])
            {
                case (Skill.SkillToken.Peon):
                    // Second cast: tells the running TileMemorization coroutine to move Galina
                    // back, and removes the glyph.
                    if (TileMemorized)
                    {
                        activateMemorization = true;
                        TileMemorized = false;
                        ((GalinaSkillsVFX)((GalinaController)actor).skillVFX).DeactivateMemorizacionGlyph();
                    }
                    else
                    {
                        TileMemorized = true;
                        // First cast: the coroutine captures Galina's current tile as the return
                        // point.
                        actor.StartCoroutine(TileMemorization(actor.moving.posX, actor.moving.posY));
                        ((GalinaSkillsVFX)((GalinaController)actor).skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.Memorizacion, ((GalinaController)actor).transform, 0);
                    }
                    break;

                case (Skill.SkillToken.Caballo):
                    if (equivalentExchangeCoroutine == null)
                    {
                        equivalentExchangeCoroutine = actor.StartCoroutine(EquivalentExchange());
                    }

                
                    break;
                case (Skill.SkillToken.Reina):
                    //adding galiboor
                    if (((GalinaController)actor).galinaCompleteRecInstance == null)
                    {
                        actor.StartCoroutine(CompleteRecreationController());
                    }
                    break;
            }
        }
    }

    IEnumerator TileMemorization(int posX, int posY)
    {

        // Phase one polls board.GetTile every frame with a placeholder record until it returns
        // true. Phase two waits for the second Peon cast. It then empties Galina's current tile,
        // writes her into the memorized one and moves her transform there.
        bool firstStep = false;

        while (!firstStep)
        {
            if (board.GetTile(posX, posY, new CharacterController.MyData { typeContent = actor.idCharacter, refGaOb = null, content = "O" }))
            {
                firstStep = true;
            }
            yield return null;
        }

        while (!activateMemorization)
        {
            yield return null;
        }
        // Reset so a later memorization waits for its own second cast.
        activateMemorization = false;
        board.tiles[actor.moving.posX, actor.moving.posY].content = string.Empty;
        board.tiles[actor.moving.posX, actor.moving.posY].refGaOb = null;
        board.tiles[actor.moving.posX, actor.moving.posY].typeContent = string.Empty;
        board.tiles[posX, posY].content = actor.idCharacter;
        board.tiles[posX, posY].refGaOb = actor.gameObject;
        board.tiles[posX, posY].typeContent = "P";
        actor.moving.posX = posX;
        actor.moving.posY = posY;
        // World position is grid index times cell size, with height kept: posX 3 with udW 2 gives
        // x 6.
        actor.gameObject.transform.position = new Vector3(board.udW * actor.moving.posX, actor.gameObject.transform.position.y, board.udH * actor.moving.posY);
    }

    IEnumerator EquivalentExchange()
    {
        // Duration comes from the first ally sync slot: level 2 gives 6 s, 3 gives 8 s, 4 gives 10
        // s. Any other level keeps 0, so the flag is set and cleared without yielding a frame.
        float timeCounter = 0;
        float timeLimit = 0;


        switch (((GalinaController)actor).allySyncLevel[0])
        {
            case 2: timeLimit = 6; break;
            case 3: timeLimit = 8; break;
            case 4: timeLimit = 10; break;
        }

        actor.equivalentExchangeActive = true;

        while (timeLimit > timeCounter)
        {
            // Adds Time.deltaTime, so the duration follows the game's time scale.
            timeCounter += Time.deltaTime;
            yield return null;
        }

        actor.equivalentExchangeActive = false;
    }

    IEnumerator CompleteRecreationController()
    {
        // Spawns the effect at Galina's position and records it, which stops SelfRecreation from
        // starting another. After the effect's activation delay it waits until the starting tile
        // is empty, spawns GaliBoor there, keeps it for effectTime seconds and then removes it.
        bool start = false;
        int initialPositionX = actor.moving.posX;
        int initialPositionY = actor.moving.posY;

        float effectTime = 20;
        float effectCounter = 0;

        GameObject target = null;
        GameObject recInstance = GameObject.Instantiate(((GalinaController)actor).galinaCompleteRecPrefab, actor.transform.position, actor.transform.rotation);
        recInstance.transform.SetParent(board.transform);

        ((GalinaController)actor).galinaCompleteRecInstance = recInstance;

        //WAIT 
        float totalTimeToWait = recInstance.GetComponent<RecreacionCompletaEffect>().timeToActivateGaliboor;

        while (totalTimeToWait > 0)
        {
            totalTimeToWait -= Time.deltaTime;
            yield return null;
        }

        // Polled each frame until GetCharacterInTile returns null for the starting tile.
        target = board.GetCharacterInTile(initialPositionX, initialPositionY);
        while (target != null)
        {
            target = board.GetCharacterInTile(initialPositionX, initialPositionY);
            yield return null;
        }

        //when the target is removed form that tile begin the effect
        recInstance.GetComponent<RecreacionCompletaEffect>().StopEffect();

        GameObject galinaBoor = board.SpawnGaliBoor(initialPositionX, initialPositionY);
        galinaBoor.GetComponent<CharacterController>().animador.SetBool("GaliBoorStart", true);
        ((GalinaController)actor).galinaCompleteRecInstance = galinaBoor;
        //WAIT
        while (effectCounter < effectTime)
        {
            effectCounter += Time.deltaTime;
            yield return null;
        }

        // Position is read before Destroy so that the tile GaliBoor last stood on can be emptied.
        int galiXPosition = galinaBoor.GetComponent<CharacterController>().moving.posX;
        int galiYPosition = galinaBoor.GetComponent<CharacterController>().moving.posY;

        GameObject.Destroy(galinaBoor);


        ((GalinaController)actor).galinaCompleteRecInstance = null;

        //Ensure the correctness of the tilemap
        board.tiles[galiXPosition, galiYPosition].content = string.Empty;
        board.tiles[galiXPosition, galiYPosition].refGaOb = null;
        board.tiles[galiXPosition, galiYPosition].typeContent = string.Empty;
    }

    bool SecondChance()
    {
        // Needs skill 4 unlocked, a GameInfo concentration of at least 1 and one bar to spend; it
        // revives at 25% of max HP, so hpMax 200 gives 50.
        if (UnlockedSkill(4) && actor != null && GameInfo.current.galina.concentration >= 1)
        {
            if (ConsumeConcentrationBars(1))
            {
                actor.Resurrect(actor.stats.hpMax * 25.0f / 100.0f);
                secondChanceUsed++;
                return true;
            }
            return false;
        }
        return false;
    }
    void RadialRecreation()
    {
        // Costs 2 bars and hits each non-null enemy at its tile with damage 5 of type none.
        if (UnlockedSkill(5) && board != null)
        {
            if (ConsumeConcentrationBars(2))
            {
                for (int i = 0; i < board.enemyCharacters.Length; i++)
                {
                    if (board.enemyCharacters[i] != null)
                    {
                        CharacterController enemy = board.enemyCharacters[i].GetComponent<CharacterController>();
                        board.tileDamage(enemy.moving.posX, enemy.moving.posY, actor, 5, false, CharacterStats.DamageTypes.none, false, false);
                    }
                }

            }
        }
    }

    void ExchangeSkill()
    {
        // Costs 3 bars and starts the Exchange coroutine on the actor.
        if (UnlockedSkill(7) && actor != null)
        {
            if (ConsumeConcentrationBars(3))
            {
                actor.StartCoroutine(Exchange());
            }
        }
    }

    IEnumerator Exchange()
    {
        // start is overwritten with Time.time each frame while end stays fixed, so the loop runs
        // for 10 seconds after launch.
        float start = Time.time;
        float durationInSeconds = 10;
        float end = start + durationInSeconds;
        if (board != null && actor != null)
        {
            while (end > start)
            {
                if (actor.myLastAttackers != null)
                {
                    for (int i = 0; i < actor.myLastAttackers.Count; i++)
                    {
                        // Entries are taken from the front, pairing attackers with received
                        // amounts by position in the two lists.
                        CharacterController attack = actor.myLastAttackers[0];
                        // Returns 10% of the recorded damage as raw damage at the attacker's tile:
                        // 40 received gives 4.
                        board.tileRawDamage(attack.moving.posX, attack.moving.posY, actor, actor.myLastDamageReceived[0] * 10f / 100f, false);
                        actor.myLastAttackers.RemoveAt(0);
                        actor.myLastDamageReceived.RemoveAt(0);
                    }
                }

                if (actor.myLastDamageDone != null)
                {
                    for (int i = 0; i < actor.myLastDamageDone.Count; i++)
                    {
                        // Heals 10% of each recorded damage done: 30 dealt heals 3.
                        actor.getHealing(actor.myLastDamageDone[0] * 10f / 100f);
                        actor.myLastDamageDone.RemoveAt(0);
                    }

                }
                start = Time.time;

                yield return null;
            }
        }

    }

    void Ending()
    {
        // Resets the ending stat and heals each player character by half its max HP: hpMax 120
        // heals 60.
        if (UnlockedSkill(3) && board != null && actor != null)
        {
            actor.stats.ending = 0;
            for (int i = 0; i < board.playerCharacters.Length; i++)
            {
                CharacterController target = board.playerCharacters[i].GetComponent<CharacterController>();
                target.getHealing(target.stats.hpMax * 50f / 100f);
            }
        }
    }

    void AlternativeEnding(CharacterController target)
    {

        // The hit count doubles with each bar held: 1 bar gives 8 hits, 4 bars give 64, each
        // dealing 8 at the target's tile. All current bars are spent; with 0 bars or more than 4
        // nothing happens and nothing is spent.
        if (UnlockedSkill(8) && target != null && actor != null && board != null)
        {
            int moveDamage;
            switch (actor.stats.concentrationBars)
            {
                case 1: moveDamage = 8; break;
                case 2: moveDamage = 16; break;
                case 3: moveDamage = 32; break;
                case 4: moveDamage = 64; break;
                default: moveDamage = 0; break;
            }

            if (moveDamage > 0)
            {
                if (ConsumeConcentrationBars(actor.stats.concentrationBars))
                {
                    actor.stats.ending = 0;
                    for (int i = 0; i < moveDamage; i++)
                    {
                        board.tileDamage(target.moving.posX, target.moving.posY, actor, 8, true, CharacterStats.DamageTypes.none, false, false);
                    }
                }

            }
        }
    }
    //----------------------------
}
