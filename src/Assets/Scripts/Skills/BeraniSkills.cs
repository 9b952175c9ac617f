/*
 * Implements one character's three skill slots, an aura that reshapes its stats, and a stack of
 * counterattacks, all acting on a tile board. Callers check and pay with ConsumeEnergy, then
 * ExecuteSkill routes by skill index to SkillRush, SkillConquest or SkillProtection. Each of those
 * branches on the token equipped in its slot and hits, marks, heals or applies effects to board
 * tiles relative to the actor's position and facing. Timed effects such as the dash, the push and
 * the triple pulse run as coroutines on the actor. ChangeAura records the aura and drives visuals,
 * while the BeraniPassive coroutine started by StartCombat notices the change, rewrites the
 * temporary stats, and restores its snapshot once board becomes null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// board, actor, skillCosts, skillTarget and isPerformingSkill come from Skill; the skill methods
/// cast actor to BeraniController and fetch its BeraniSkillsVFX without checks, so the actor must
/// carry both.
/// </summary>
public class BeraniSkills : Skill
{

    /// <summary>
    /// Current aura, read by AddEnergy and polled by BeraniPassive, so a change here reaches the
    /// stats on that coroutine's next pass.
    /// </summary>
    protected BeraniAura aura;

    /// <summary>
    /// Cached stats of the actor; null when the actor was null at construction, in which case
    /// BeraniPassive retries fetching it every frame.
    /// </summary>
    protected CharacterStats beraniStats;

    /// <summary>
    /// Variant chosen by the caller for the current skill, stored by ExecuteSkill; only the Alfil
    /// Rush reads it, with 0 for the +Y staircase and 1 for the -Y one.
    /// </summary>
    private int skillModifier;

    /// <summary>
    /// Toggle for Jump(float, float): true after a rise, false again after the return.
    /// </summary>
    private bool initialHeightSet;

    /// <summary>
    /// World Y of the visual child before the rise, which the return move targets.
    /// </summary>
    private float initialHeight;

    /// <summary>
    /// Stored counterattacks from 0 to 4: SkillProtection with a Peon token adds one and
    /// CounterAttack spends one per hit.
    /// </summary>
    private int sharpEyeCounter;

    /// <summary>
    /// Charge level for the Peon Conquest, set outside this class; 1 to 4 pick a technique bonus,
    /// any other value adds none, and SkillConquest sets it back to 0 after use.
    /// </summary>
    public int ChargedJumpStep;

    /// <summary>
    /// Percent chances for the three passives; PassiveTriggered rolls an integer from 0 to 99, so
    /// 30 gives 30 winning values out of 100, a 30% chance.
    /// </summary>
    private float passive0Chance = 30;
    private float passive1Chance = 30;
    private float passive2Chance = 30;

	/// <summary>
	/// Only the stats cache is guarded against a null actor; the aura starts as None without
	/// calling ChangeAura, so no aura visuals are created here.
	/// </summary>
	public BeraniSkills (BoardController board, CharacterController actor)
	{
		this.board = board;
		this.actor = actor;
        if (actor != null)
        {
            this.beraniStats = actor.stats;
        }
		isPerformingSkill = false;
		SetSkillCosts ();
        aura = BeraniAura.None;
	}

    /// <summary>
    /// Stat changes are not made here but by the running BeraniPassive coroutine, which compares
    /// against the last aura it saw; without StartCombat having run, only the visuals change. The
    /// passive index sent to the VFX equals the aura's enum value for the three real auras and -1
    /// for None or any other value.
    /// </summary>
    public void ChangeAura(BeraniAura newAura)
    {
        aura = newAura;
        switch (aura)
        {
            case BeraniAura.Balanced:
                actor.GetComponent<BeraniSkillsVFX>().CreateAura(((BeraniController)actor).balancedAuraColor);
                actor.GetComponent<BeraniSkillsVFX>().ActivatePassive(2);
                break;

            case BeraniAura.Offensive:
                actor.GetComponent<BeraniSkillsVFX>().CreateAura(((BeraniController)actor).offensiveAuraColor);
                actor.GetComponent<BeraniSkillsVFX>().ActivatePassive(0);
                break;

            case BeraniAura.Defensive:
                actor.GetComponent<BeraniSkillsVFX>().CreateAura(((BeraniController)actor).defensiveAuraColor);
                actor.GetComponent<BeraniSkillsVFX>().ActivatePassive(1);
                break;

            default:
                actor.GetComponent<BeraniSkillsVFX>().ActivatePassive(-1);
                break;
        }
    }

    /// <summary>
    /// Returns false with no change when the index is outside skillCosts, there is no actor, energy
    /// is below the cost or the skill is locked; otherwise it pays the cost, so cost 3 with energy
    /// 5 leaves 2.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {
        if (skill >= 0 && skill < skillCosts.Length && actor != null && actor.stats.energy >= skillCosts[skill] && UnlockedSkill(skill))
        {
            // The Peon Conquest still has to pass the energy check above, but it is approved
            // without anything being deducted.
            if (skill == (int) BeraniSkillSet.Conquest 
                && actor.stats.equipedTokens[(int) BeraniSkillSet.Conquest] == SkillToken.Peon)
            {
                return true;
            }
            else
            {
                actor.stats.energy -= skillCosts[skill];
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Gain starts at 1, becomes 2 when passive 0 procs and doubles under Balanced, so it is 1, 2,
    /// 2 or 4. It is clamped to tempStats.energyMax: energy 9 of 10 with a gain of 4 ends at 10 and
    /// the message shows +1. At or above the cap nothing changes and no message appears.
    /// </summary>
    public void AddEnergy()
    {
        int addedEnergy = 1;

        if (PassiveTriggered((0)))
        {
            addedEnergy = 2;
        }

        if(aura == BeraniAura.Balanced)
        {
            addedEnergy *= 2;
        }

        if (actor.stats.energy < actor.stats.tempStats.energyMax)
        {
            // Computed before the update so the shown amount reflects the clamp rather than the
            // raw gain.
            int energyAdded = Mathf.Min(addedEnergy, actor.stats.tempStats.energyMax - actor.stats.energy);
            actor.stats.energy = Mathf.Min(actor.stats.energy + addedEnergy, actor.stats.tempStats.energyMax);
            ((BeraniController)actor).ShowBattleMessage("+" + energyAdded + " " + LocalizedText.LocalizeCode("BTS_B_COR"));
        }
    }

    /// <summary>
    /// Clears the animator's Skill parameter to -1, then runs the skill against the inherited
    /// skillTarget; no energy is spent here, so ConsumeEnergy has to be called separately.
    /// </summary>
    public bool ExecuteSkill(int skill, int skillModifier)
    {
        actor.animador.SetInteger("Skill", -1);
        return ExecuteSkill(skill, skillModifier, skillTarget);
    }

    /// <summary>
    /// Casts the raw index to BeraniSkillSet and dispatches; it reports true whenever board and
    /// actor exist, even for an index with no matching case.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        BeraniSkillSet skillSet = (BeraniSkillSet)skill;
        // Stored before dispatch because SkillRush reads the field rather than a parameter.
        this.skillModifier = skillModifier;
        if (board != null && actor != null)
        {
            switch (skillSet)
            {
                case BeraniSkillSet.Rush:
                    SkillRush();
                    break;
                case BeraniSkillSet.Conquest:
                    SkillConquest();
                    break;
                case BeraniSkillSet.Protection:
                    SkillProtection();
                    break;
            }
            return true;
        }
        return false;
    }

    public override void ResetCombat ()
	{

	}

	/// <summary>
	/// Hosts BeraniPassive on actor.stats, where it runs until board becomes null; each call starts
	/// another coroutine with its own snapshot.
	/// </summary>
	public override void StartCombat ()
	{
		actor.stats.StartCoroutine(BeraniPassive());
    }

    /// <summary>
    /// A missing actor, stats or tree, a locked passive or an index outside 0 to 2 gives false;
    /// otherwise each call rolls afresh.
    /// </summary>
    public bool PassiveTriggered(int index)
    {
        if (actor != null && actor.stats != null && actor.stats.tree != null)
        {
            if (actor.stats.tree.UnlockedPassive(index))
            {
                // The int overload of Range excludes the upper bound, so the roll is 0 to 99.
                float randomValue = UnityEngine.Random.Range(0, 100);
                switch (index)
                {
                    case 0:
                        return randomValue < passive0Chance;

                    case 1:
                        return randomValue < passive1Chance;

                    case 2:
                        return randomValue < passive2Chance;

                    default:
                        return false;
                }
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Snapshots the temporary attack, defense, aim and technique once, then applies the modifiers
    /// of each newly seen aura. Modified values come from the base stats, not the current temporary
    /// ones, so switching never compounds: base attack 57 gives (int)(57 * 1.10) = 62 under
    /// Offensive and (int)(57 * 0.9) = 51 after switching to Defensive, not a value derived from
    /// 62.
    /// </summary>
    IEnumerator BeraniPassive()
    {
        int realAtk = actor.stats.tempStats.attack;
        int realDef = actor.stats.tempStats.defense;
        int realAim = actor.stats.tempStats.aim;
        int realTec = actor.stats.tempStats.technique;
        // Starting from the current aura means only a later change triggers an update; an aura
        // already set before StartCombat is not applied by this loop.
        BeraniAura currentAura = aura;

        // The loop ends only when board becomes null, which is the only path to the restore at the
        // end.
        while (board != null)
        {
            if(beraniStats != null)
            {
                // Stats are rewritten only on a change, so other code may alter tempStats between
                // changes without being overwritten every frame.
                if (currentAura != aura)
                {
                    currentAura = aura;
                    switch (aura)
                    {
                        // Writes back the values captured when the coroutine started, which were
                        // the temporary stats at that moment.
                        case BeraniAura.None:
                            //No aura: keeps the base stats
                            //ATK: +0% DEF: +0% | SPD: +0% EVA: +0%
                            beraniStats.tempStats.attack = realAtk;
                            beraniStats.tempStats.defense = realDef;
                            beraniStats.tempStats.aim = realAim;
                            beraniStats.tempStats.technique = realTec;
                            break;

                        case BeraniAura.Offensive:
                            //The Bonfire: Offensive state raises attack by 10% but reduces defense and aim by 10%.
                            //ATK: +10% DEF: -10% | AIM: -10% TEC: +0%
                            beraniStats.tempStats.attack = (int)(actor.stats.attack * 1.10f);
                            beraniStats.tempStats.defense = (int)(actor.stats.defense * 0.9f);
                            beraniStats.tempStats.aim = (int)(actor.stats.aim * 0.9f);
                            // Stats an aura leaves alone are still reset to the snapshot, undoing
                            // what the previous aura changed.
                            beraniStats.tempStats.technique = realTec;
                            ((BeraniController)actor).ShowBattleMessage("+10% " + LocalizedText.LocalizeCode("BTS_B_ATT") + "\n-10% " + LocalizedText.LocalizeCode("BTS_B_DEF")
                                + "\n-10% " + LocalizedText.LocalizeCode("BTS_B_AIM"));
                            break;

                        case BeraniAura.Defensive:
                            //The Shield of Chivalry: Defensive state raises defense by 10% but reduces attack and technique by 10%.
                            //ATK: -10% DEF: +10% | AIM: +0% TEC: -10%
                            beraniStats.tempStats.attack = (int) (actor.stats.attack * 0.9f);
                            beraniStats.tempStats.defense = (int) (actor.stats.defense * 1.10f);
                            beraniStats.tempStats.aim = realAim;
                            beraniStats.tempStats.technique = (int) (actor.stats.technique * 0.9f);
                            ((BeraniController)actor).ShowBattleMessage("-10% " + LocalizedText.LocalizeCode("BTS_B_ATT") + "\n+10% " + LocalizedText.LocalizeCode("BTS_B_DEF")
                                + "\n-10% " + LocalizedText.LocalizeCode("BTS_B_TEC"));
                            break;

                        case BeraniAura.Balanced:
                            //The Noble Candle: Balanced state has double energy gain but reduces attack and defense by 10%.
                            //ATK: -10% DEF: -10% | AIM: +0% TEC: +0%
                            beraniStats.tempStats.attack = (int)(actor.stats.attack * 0.9f);
                            beraniStats.tempStats.defense = (int)(actor.stats.defense * 0.9f);
                            beraniStats.tempStats.aim = realAim;
                            beraniStats.tempStats.technique = realTec;
                            ((BeraniController)actor).ShowBattleMessage("-10% " + LocalizedText.LocalizeCode("BTS_B_ATT") + "\n-10% " + LocalizedText.LocalizeCode("BTS_B_DEF")
                                + "\n" + LocalizedText.LocalizeCode("BTS_B_COR") + "*2");
                            break;
                    }
                }
                yield return null;
            }
            else
            {
                // While the cache is empty, the stats lookup is retried each frame and no aura is
                // applied in that frame.
                if(actor != null)
                {
                    beraniStats = actor.stats;
                }
                yield return null;
            }
        }
        // The snapshot is written back on exit, preferring the live actor's stats and falling back
        // to the cached ones.
        if (actor != null)
        {
            actor.stats.tempStats.attack = realAtk;
            actor.stats.tempStats.defense = realDef;
            actor.stats.tempStats.aim = realAim;
            actor.stats.tempStats.technique = realTec;
        }
        else if (beraniStats != null)
        {
            beraniStats.tempStats.attack = realAtk;
            beraniStats.tempStats.defense = realDef;
            beraniStats.tempStats.aim = realAim;
            beraniStats.tempStats.technique = realTec;
        }
    }

    /// <summary>
    /// Spends one stored Sharp Eye charge to hit the enemy's tile; with no charges or a null enemy
    /// nothing happens. The charge is taken before the damage call.
    /// </summary>
    public void CounterAttack(CharacterController enemy)
    {
        if(sharpEyeCounter > 0 && enemy != null)
        {
            sharpEyeCounter--;
            board.tileDamage(enemy.moving.posX, enemy.moving.posY, actor, false);
            board.signArea(enemy.moving.posX, enemy.moving.posY, 1.5f, 0);
            ((BeraniSkillsVFX)((BeraniController)actor).skillVFX).SharpEyeCounterAttack(enemy.transform);
        }
    }

    //A C T I V E

    protected void SkillRush()
    {
        // A locked Rush does nothing; otherwise the token in the Rush slot decides the shape,
        // tokens without a case do nothing, and direction follows actor.moving.facingRight.
        if (UnlockedSkill((int) BeraniSkillSet.Rush))
        {
            switch (actor.stats.equipedTokens[(int) BeraniSkillSet.Rush])
            {
                // Peon strikes the two tiles straight ahead: facing right from (3, 3) these are
                // (4, 3) and (5, 3).
                case SkillToken.Peon:
                    if (actor.moving.facingRight)
                    {
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, true);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY);
                        board.tileDamage(actor.moving.posX + 2, actor.moving.posY, actor, true);
                        board.signArea(actor.moving.posX + 2, actor.moving.posY);
                    }
                    else
                    {
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, true);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY);
                        board.tileDamage(actor.moving.posX - 2, actor.moving.posY, actor, true);
                        board.signArea(actor.moving.posX - 2, actor.moving.posY);
                    }
                    break;
                // Alfil strikes a five-tile staircase, one step forward and then alternately one
                // sideways and one forward; modifier 0 climbs in +Y, 1 in -Y, and any other
                // modifier hits nothing. Facing right from (3, 3) with modifier 0 the tiles are
                // (4, 3), (4, 4), (5, 4), (5, 5) and (6, 5).
                case SkillToken.Alfil:
                    if (skillModifier == 0)
                    {
                        if (actor.moving.facingRight)
                        {
                            board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, true);
                            board.tileDamage(actor.moving.posX + 1, actor.moving.posY + 1, actor, true);
                            board.tileDamage(actor.moving.posX + 2, actor.moving.posY + 1, actor, true);
                            board.tileDamage(actor.moving.posX + 2, actor.moving.posY + 2, actor, true);
                            board.tileDamage(actor.moving.posX + 3, actor.moving.posY + 2, actor, true);
                            board.signArea(actor.moving.posX + 1, actor.moving.posY);
                            board.signArea(actor.moving.posX + 1, actor.moving.posY + 1);
                            board.signArea(actor.moving.posX + 2, actor.moving.posY + 1);
                            board.signArea(actor.moving.posX + 2, actor.moving.posY + 2);
                            board.signArea(actor.moving.posX + 3, actor.moving.posY + 2);
                        }
                        else
                        {
                            board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, true);
                            board.tileDamage(actor.moving.posX - 1, actor.moving.posY + 1, actor, true);
                            board.tileDamage(actor.moving.posX - 2, actor.moving.posY + 1, actor, true);
                            board.tileDamage(actor.moving.posX - 2, actor.moving.posY + 2, actor, true);
                            board.tileDamage(actor.moving.posX - 3, actor.moving.posY + 2, actor, true);
                            board.signArea(actor.moving.posX - 1, actor.moving.posY);
                            board.signArea(actor.moving.posX - 1, actor.moving.posY + 1);
                            board.signArea(actor.moving.posX - 2, actor.moving.posY + 1);
                            board.signArea(actor.moving.posX - 2, actor.moving.posY + 2);
                            board.signArea(actor.moving.posX - 3, actor.moving.posY + 2);
                        }
                    }
                    else if (skillModifier == 1)
                    {
                        if (actor.moving.facingRight)
                        {
                            board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, true);
                            board.tileDamage(actor.moving.posX + 1, actor.moving.posY - 1, actor, true);
                            board.tileDamage(actor.moving.posX + 2, actor.moving.posY - 1, actor, true);
                            board.tileDamage(actor.moving.posX + 2, actor.moving.posY - 2, actor, true);
                            board.tileDamage(actor.moving.posX + 3, actor.moving.posY - 2, actor, true);
                            board.signArea(actor.moving.posX + 1, actor.moving.posY);
                            board.signArea(actor.moving.posX + 1, actor.moving.posY - 1);
                            board.signArea(actor.moving.posX + 2, actor.moving.posY - 1);
                            board.signArea(actor.moving.posX + 2, actor.moving.posY - 2);
                            board.signArea(actor.moving.posX + 3, actor.moving.posY - 2);
                        }
                        else
                        {
                            board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, true);
                            board.tileDamage(actor.moving.posX - 1, actor.moving.posY - 1, actor, true);
                            board.tileDamage(actor.moving.posX - 2, actor.moving.posY - 1, actor, true);
                            board.tileDamage(actor.moving.posX - 2, actor.moving.posY - 2, actor, true);
                            board.tileDamage(actor.moving.posX - 3, actor.moving.posY - 2, actor, true);
                            board.signArea(actor.moving.posX - 1, actor.moving.posY);
                            board.signArea(actor.moving.posX - 1, actor.moving.posY - 1);
                            board.signArea(actor.moving.posX - 2, actor.moving.posY - 1);
                            board.signArea(actor.moving.posX - 2, actor.moving.posY - 2);
                            board.signArea(actor.moving.posX - 3, actor.moving.posY - 2);
                        }
                    }
                    break;
                // Torre launches the timed dash coroutine, so SkillRush returns before any of its
                // tiles are hit.
                case SkillToken.Torre:
                    actor.StartCoroutine(Rush());
                    break;
                // Caballo looks only at the adjacent tile in front and pushes its occupant when
                // its typeCharacter is E; otherwise the effect still plays with a null transform.
                case SkillToken.Caballo:
                    GameObject enemy = null;
                    if (actor.moving.facingRight)
                    {
                        enemy = board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
                    }
                    else
                    {
                        enemy = board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
                    }
                    if(enemy != null && enemy.GetComponent<CharacterController>().typeCharacter == "E")
                    {
                        actor.StartCoroutine(Repulse(enemy, actor.moving.facingRight));
                        ((BeraniSkillsVFX)((BeraniController)actor).skillVFX).RechazoEffect(enemy.transform);
                    }
                    else
                    {
                        ((BeraniSkillsVFX)((BeraniController)actor).skillVFX).RechazoEffect(null);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Strikes up to five tiles ahead, one per tick, over about 0.4 s while the actor is immune.
    /// The counter starts at 0, so the first tile is hit on the first frame and the next every 0.08
    /// s, five tiles covering 0 to 0.32 s. At most one tile is hit per frame, and the bound is
    /// rechecked against the current posX, so it moves with the actor. Immunity ends when the time
    /// runs out, not at the fifth hit.
    /// </summary>
    IEnumerator Rush()
    {
        float timeToReachTarget = 0.4f;
        float tick = timeToReachTarget / 5;
        float counter = 0;
        float currentDeltaTime = 0;
        // Value for facing right; the other branch replaces it with posX - 1.
        int currentBoardTile = actor.moving.posX + 1;
        actor.inmune = true;
        if (actor.moving.facingRight)
        {
            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;
                if(counter <= 0 && currentBoardTile <= actor.moving.posX + 5)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f);
                    currentBoardTile++;
                    counter = tick;
                }
                yield return null;
            }
        }
        else
        {
            currentBoardTile = actor.moving.posX - 1;
            while (timeToReachTarget >= 0)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;
                if (counter <= 0 && currentBoardTile >= actor.moving.posX - 5)
                {
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f);
                    currentBoardTile--;
                    counter = tick;
                }
                yield return null;
            }
        }
        actor.inmune = false;
    }

    /// <summary>
    /// Pushes the target up to three tiles along its row, stopping before the first tile
    /// board.freeTile reports as taken, and slides it there while it cannot be controlled. Each
    /// free tile on the path is handed the target's copied tile data through board.GetTile and
    /// recorded as reserved together with the starting tile.
    /// </summary>
    IEnumerator Repulse(GameObject target, bool facingRight)
    {
        CharacterController targetController = target.GetComponent<CharacterController>();
        targetController.moving.controllableCharacter = false;
        int counter = 0;
        float timeMoving = 0;
        float timeToReachTarget = 0.08f;
        List<Pair<int, int>> reservedTiles = new List<Pair<int, int>>();
        CharacterController.MyData enemyData;
        // Copy of the target tile's data, taken before anything moves.
        enemyData.content = board.tiles[targetController.moving.posX, targetController.moving.posY].content;
        enemyData.refGaOb = board.tiles[targetController.moving.posX, targetController.moving.posY].refGaOb;
        enemyData.typeContent = board.tiles[targetController.moving.posX, targetController.moving.posY].typeContent;
        reservedTiles.Add(new Pair<int, int>(targetController.moving.posX, targetController.moving.posY));
        Vector3 destination;
        int updatePosX = 0;
        int updatePosY = 0;
        if (facingRight)
        {
            // counter ends as the number of consecutive free tiles, 0 to 3: if x+1 and x+2 are
            // free and x+3 is not, counter is 2 and the target ends at x+2.
            for (int i = 0; i < 3; i++)
            {
                if (!board.freeTile(targetController.moving.posX + i + 1, targetController.moving.posY))
                {
                    break;
                }
                counter = i + 1;
                board.GetTile(targetController.moving.posX + counter, targetController.moving.posY, enemyData);
                reservedTiles.Add(new Pair<int, int>(targetController.moving.posX + counter, targetController.moving.posY));
            }
            destination = new Vector3(board.udW * (targetController.moving.posX + counter), Constantes.VALOR_EJE_Y, board.udH * targetController.moving.posY);
            updatePosX = counter;
            updatePosY = 0;
            // 0.08 s per pushed tile, so a full three-tile push takes about 0.24 s.
            timeToReachTarget *= counter;
        }
        else
        {
            // Mirrors the loop above: counter ends at 0, -1, -2 or -3 and the time is scaled by
            // its absolute value.
            for (int i = 0; i > -3; i--)
            {
                if (!board.freeTile(targetController.moving.posX + (i - 1), targetController.moving.posY))
                {
                    break;
                }
                counter = i - 1;
                board.GetTile(targetController.moving.posX + counter, targetController.moving.posY, enemyData);
                reservedTiles.Add(new Pair<int, int>(targetController.moving.posX + counter, targetController.moving.posY));
            }
            destination = new Vector3(board.udW * (targetController.moving.posX + counter), Constantes.VALOR_EJE_Y, board.udH * targetController.moving.posY);
            updatePosX = counter;
            updatePosY = 0;
            timeToReachTarget *= Mathf.Abs(counter);
        }
        // Lerp starts from the current position each frame; once timeMoving passes 1, after about
        // timeToReachTarget seconds, it returns destination exactly and the loop ends.
        while (target.transform.position != destination)
        {
            timeMoving += Time.deltaTime / timeToReachTarget;
            target.transform.position = Vector3.Lerp(target.transform.position, destination, timeMoving);
            yield return null;
        }
        // The grid position changes only after the slide, so during the slide posX still names the
        // starting tile.
        targetController.moving.posX += updatePosX;
        targetController.moving.posY += updatePosY;
        targetController.moving.controllableCharacter = true;
        // Clears every reserved tile except the one the target now stands on: pushed two tiles
        // from x, the list holds x, x+1 and x+2, so x and x+1 are emptied and x+2 keeps the copied
        // data.
        while (reservedTiles.Count > 0)
        {
            if(reservedTiles[0].First != targetController.moving.posX || reservedTiles[0].Second != targetController.moving.posY)
            {
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].content = string.Empty;
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].refGaOb = null;
                board.tiles[reservedTiles[0].First, reservedTiles[0].Second].typeContent = string.Empty;
            }
            reservedTiles.RemoveAt(0);
        }
        // A push cut short by a taken tile, including a push of zero tiles, stuns the target at
        // its new tile on rolls 0 to 24 of 0 to 99, a 25% chance; a full three-tile push never
        // stuns.
        if (Mathf.Abs(counter) < 3)
        {
            float randomValue = UnityEngine.Random.Range(0, 100);
            if (randomValue < 25)
            {
                board.tileEffect(targetController.moving.posX, targetController.moving.posY, actor, CharacterConds.enumsStatus.stunned, 0f, 0f, 5f);
            }
        }
    }

    //S U P P O R T I V E

    void SkillConquest()
    {
        // A locked Conquest does nothing; the token in the Conquest slot picks the effect, and
        // tokens without a case do nothing.
        if (UnlockedSkill((int)BeraniSkillSet.Conquest))
        {
            switch (actor.stats.equipedTokens[(int)BeraniSkillSet.Conquest])
            {
                // Peon adds a step-based share of the current temporary technique, hits a plus
                // shape of five tiles centred one tile ahead (the actor's own tile included), then
                // takes the same amount back. With technique 40 at step 2 the charge is 60,
                // technique reads 100 during the five hits and 40 afterwards.
                case SkillToken.Peon:
                    //Charging Jump: technique bonus grows with each step
                    int charge = 0;
                    switch (ChargedJumpStep)
                    {
                        case 1:
                            //+125% Step1
                            charge = (int)(actor.stats.tempStats.technique * 1.25f);
                            break;

                        case 2:
                            //+150% Step2
                            charge = (int)(actor.stats.tempStats.technique * 1.5f);
                            break;

                        case 3:
                            //+200% Step3
                            charge = (int)(actor.stats.tempStats.technique * 2f);
                            break;

                        case 4:
                            //+250% Step4
                            charge = (int)(actor.stats.tempStats.technique * 2.5f);
                            break;
                    }
                    actor.stats.tempStats.technique += charge;
                    if (actor.moving.facingRight)
                    {
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX + 2, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY + 1, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY - 1, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY);
                        board.signArea(actor.moving.posX + 2, actor.moving.posY);
                        board.signArea(actor.moving.posX, actor.moving.posY);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY + 1);
                        board.signArea(actor.moving.posX + 1, actor.moving.posY - 1);
                    }
                    else
                    {
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX - 2, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY + 1, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY - 1, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY);
                        board.signArea(actor.moving.posX - 2, actor.moving.posY);
                        board.signArea(actor.moving.posX, actor.moving.posY);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY + 1);
                        board.signArea(actor.moving.posX - 1, actor.moving.posY - 1);
                    }
                    // Subtracting the stored charge instead of recomputing it keeps the restore
                    // exact even though the multiplied value was truncated.
                    actor.stats.tempStats.technique -= charge;
                    // The next Peon Conquest is uncharged unless the step is set again before it.
                    ChargedJumpStep = 0;
                    actor.animador.SetBool("ChargedJump", false);
                    break;

                // Caballo hits every tile from the inherited EffectSquare(1) with blunt damage and
                // then clears actor.inmune.
                case SkillToken.Caballo:
                    List<Pair<int, int>> sq1Tiles = EffectSquare(1);
                    for (int i = 0; i < sq1Tiles.Count; i++)
                    {
                        board.tileDamage(sq1Tiles[i].First, sq1Tiles[i].Second, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        board.signArea(sq1Tiles[i].First, sq1Tiles[i].Second);
                    }
                    actor.inmune = false;
                    break;

                // Torre hits the tile in front and, if a character with CharacterStats stands
                // there, applies weakness valued at 15% of its base defense: defense 80 gives 12.
                case SkillToken.Torre:
                    if (actor.moving.facingRight)
                    {
                        board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        GameObject target = board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
                        if(target != null)
                        {
                            CharacterStats stats = target.GetComponent<CharacterStats>();
                            if(stats != null)
                            {
                                board.tileEffect(actor.moving.posX + 1, actor.moving.posY, actor, CharacterConds.enumsStatus.weakness, stats.defense * 0.15f, 0, 15f);
                            }
                        }
                    }
                    else
                    {
                        board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt);
                        GameObject target = board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
                        if (target != null)
                        {
                            CharacterStats stats = target.GetComponent<CharacterStats>();
                            if (stats != null)
                            {
                                board.tileEffect(actor.moving.posX - 1, actor.moving.posY, actor, CharacterConds.enumsStatus.weakness, stats.defense * 0.15f, 0, 15f);
                            }
                        }
                    }
                    break;

                // Reina starts the three-pulse coroutine and returns at once.
                case SkillToken.Reina:
                    actor.StartCoroutine(ShiningThrone());
                    break;
            }
        }
    }

    /// <summary>
    /// Alternates between two moves of the child found by name: a call with the flag clear records
    /// its Y and lifts it by height, and the next call brings it back to that Y and clears the
    /// flag, so the height argument of every second call is ignored. Once the target is reached,
    /// the animator's Skill parameter is reset to -1.
    /// </summary>
    IEnumerator Jump(float height, float timeToReachTarget)
    {
        GameObject self = actor.gameObject.transform.Find("BERANI_NO_ANIM").gameObject;
        Vector3 destination;
        if(!initialHeightSet)
        {
            initialHeight = self.transform.position.y;
            initialHeightSet = true;
            destination = new Vector3(self.transform.position.x, self.transform.position.y + height, self.transform.position.z);
        }
        else
        {
            destination = new Vector3(self.transform.position.x, initialHeight, self.transform.position.z);
            initialHeightSet = false;
        }
        float timeMoving = 0;
        while (self.transform.position != destination)
        {
            // Before timeMoving reaches 1, each frame covers a growing fraction of the remaining
            // distance; at 1 Lerp lands exactly on destination.
            timeMoving += Time.deltaTime / timeToReachTarget;
            self.transform.position = Vector3.Lerp(self.transform.position, destination, timeMoving);
            yield return null;
        }
        actor.animador.SetInteger("Skill", -1);
    }

    /// <summary>
    /// Moves the same child straight to a given world point with the same Lerp scheme, leaving the
    /// height toggle untouched.
    /// </summary>
    IEnumerator Jump(Vector3 destination, float timeToReachTarget)
    {
        GameObject self = actor.gameObject.transform.Find("BERANI_NO_ANIM").gameObject;
        float timeMoving = 0;
        while (self.transform.position != destination)
        {
            timeMoving += Time.deltaTime / timeToReachTarget;
            self.transform.position = Vector3.Lerp(self.transform.position, destination, timeMoving);
            yield return null;
        }
    }

    /// <summary>
    /// Hits a fixed pattern three times, at once and then one third and two thirds of a second
    /// later, breaking out right after the third hit. The pattern is the square from
    /// EffectSquare(1) plus the eight tiles two steps away along rows, columns and diagonals, all
    /// taken from the position at start, so it does not follow the actor.
    /// </summary>
    IEnumerator ShiningThrone()
    {
        //Square + 2 --> Center
        int hits = 0;
        float totalTime = 1.0f;
        float timeLeft = totalTime;
        float ticks = 0;
        List<Pair<int, int>> tilesEffect = EffectSquare(1);
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY + 2));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + 2));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY + 2));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY - 2));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - 2));
        tilesEffect.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY - 2));
        while (timeLeft >= 0)
        {
            float currentDeltaTime = Time.deltaTime;
            ticks -= currentDeltaTime;
            timeLeft -= currentDeltaTime;
            if (ticks <= 0)
            {
                for (int i = 0; i < tilesEffect.Count; i++)
                {
                    board.tileDamage(tilesEffect[i].First, tilesEffect[i].Second, actor, 1, true, CharacterStats.DamageTypes.blunt);
                    board.signArea(tilesEffect[i].First, tilesEffect[i].Second, totalTime / 3);
                }
                hits++;
                if (hits >= 3)
                {
                    break;
                }
                // ticks starts at 0 so the first hit lands on the first frame; resetting it to a
                // third of totalTime spaces the later ones.
                ticks = totalTime / 3;
            }
            yield return null;
        }
    }

    /// <summary>
    /// A locked Protection does nothing; the token in the Protection slot picks between stacking
    /// counters, healing the actor's tile, taunting and buffing allies.
    /// </summary>
    void SkillProtection()
    {
        if (UnlockedSkill((int) BeraniSkillSet.Protection))
        {
            switch (actor.stats.equipedTokens[(int)BeraniSkillSet.Protection])
            {
                case SkillToken.Peon:
                    //Sharp eyes: stacks up to 4 counter attacks
                    if(sharpEyeCounter < 4)
                    {
                        // A cast at 4 stored charges adds nothing.
                        sharpEyeCounter++;
                    }
                    break;

                case SkillToken.Alfil:
                    //Heals Center
                    board.tileHeal(actor.moving.posX, actor.moving.posY, 1, actor);
                    break;

                case SkillToken.Torre:
                    //Square +1 Aggro 
                    List<Pair<int, int>> tiles1 = EffectSquare(1);
                    // Adds 100 aggro toward the actor from each occupied tile in the square whose
                    // tile typeContent is E, read from the board's tile data rather than from the
                    // character.
                    for (int i = 0; i < tiles1.Count; i++)
                    {
                        if(!board.freeTile(tiles1[i].First, tiles1[i].Second) 
                            && board.tiles[tiles1[i].First, tiles1[i].Second].typeContent == "E")
                        {
                            board.GetCharacterInTile(tiles1[i].First, tiles1[i].Second).GetComponent<CharacterController>().AddAggro(100, actor);
                        }
                    }
                    break;

                case SkillToken.Reina:
                    // Each living ally in board.activeAllies gets vigour worth 20% of its base
                    // attack and shield worth 20% of its base defense, both applied through
                    // tileEffect on the ally's tile: attack 50 and defense 30 give 10 and 6.
                    for(int i = 0; i < board.activeAllies.Count; i++)
                    {
                        if(!board.activeAllies[i].moving.death)
                        {
                            float value = board.activeAllies[i].stats.attack * 0.2f;
                            float value2 = board.activeAllies[i].stats.defense * 0.2f;
                            board.tileEffect(board.activeAllies[i].moving.posX, board.activeAllies[i].moving.posY, actor,
                            CharacterConds.enumsStatus.vigour, value, 0, 15f);
                            board.tileEffect(board.activeAllies[i].moving.posX, board.activeAllies[i].moving.posY, actor,
                            CharacterConds.enumsStatus.shield, value2, 0, 15f);
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Values 0, 1 and 2 index skillCosts and equipedTokens, and ExecuteSkill casts raw ints to
    /// this type.
    /// </summary>
    public enum BeraniSkillSet
    {
        Rush,
        Conquest,
        Protection
    };

    /// <summary>
    /// Declaration order gives Offensive 0, Defensive 1 and Balanced 2, the same numbers ChangeAura
    /// passes to ActivatePassive; None is 3 but is sent as -1.
    /// </summary>
    public enum BeraniAura
    {
        Offensive,
        Defensive,
        Balanced,
        None
    };
    
}
