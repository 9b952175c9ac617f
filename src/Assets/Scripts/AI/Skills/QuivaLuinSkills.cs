/*
 * Runs the seven abilities of one enemy actor on a real-time board. ExecuteSkill casts an integer
 * to a QuivaLuinSkillset member and calls the matching method. That method acts only while its
 * usableSkill slot is true, then locks the slot with a 30-second cooldown. A coroutine that
 * StartCombat starts on the actor counts each locked cooldown down every frame and reopens the
 * slot once it drops below zero. Destiny, TimeCage, Expulsion and Confinement use the target
 * marked by Synch and then clear it through UseSync, so one sync feeds at most one of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuivaLuinSkills : Skill
{
    #region Variables

    /// <summary>
    /// Handle of the cooldown coroutine started in StartCombat; ResetCombat stops it through the
    /// same actor that started it.
    /// </summary>
    Coroutine ivanquilPasiveSkill;
    /// <summary>
    /// Overwritten on every ExecuteSkill call with the modifier passed in.
    /// </summary>
    int skillModifier;

    /// <summary>
    /// Size of the cooldown and usability arrays; it matches the seven QuivaLuinSkillset members,
    /// whose ordinals are the array indexes each skill method uses.
    /// </summary>
    int skillsCount = 7;

    /// <summary>
    /// Order matters: ExecuteSkill casts the incoming int straight to this enum, so 0 is Destiny
    /// and 6 is Memorization; any other value reaches the default case and does nothing.
    /// </summary>
    public enum QuivaLuinSkillset
    {
        Destiny,
        EquivalentExchange,
        TimeCage,
        Expulsion,
        Confinement,
        MasterThrone,
        Memorization
    }

    /*EXPULSION*/
    public CharacterController syncTarget = null;

    /*MASTER THRONE*/
    public Coroutine masterThroneCoroutine = null;

    /*TIME CAGE*/
    public Coroutine timeCageEffect = null;

    /*MEMORIZATION*/
    public bool TileMemorized = false;
    /// <summary>
    /// Set by the second Memorization cast; TileMemorization polls it each frame and clears it
    /// before teleporting.
    /// </summary>
    protected bool activateMemorization = false;
    /// <summary>
    /// Tile recorded by the first Memorization cast and compared with the actor's position by
    /// CanTeleportToMemorizedTile; -1 until a tile is recorded.
    /// </summary>
    int memorizedX = -1;
    int memorizedY = -1;
    #endregion

    /// <summary>
    /// Order matters: SetEnemySkillPower reads actor stats, so board and actor are assigned first.
    /// StartCombat runs last, so the cooldown coroutine finds both arrays already built, with every
    /// skill ready and at zero cooldown.
    /// </summary>
    public QuivaLuinSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        // Reads power ranges for skill indexes 0 to 6 from level 0 of the actor's skill data, so
        // that data needs at least seven skill entries.
        this.SetEnemySkillPower(skillsCount);

        this.currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            currentSkillCooldown[i] = 0;
        }

        this.usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
        {
            usableSkill[i] = true;
        }

        this.isPerformingSkill = false;

        this.StartCombat();
    }

    /// <summary>
    /// This actor spends no energy, and the method reports false for any skill index.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        QuivaLuinSkillset newSkill = (QuivaLuinSkillset)skill;
        this.skillModifier = skillModifier;

        // Returns true whenever board and actor exist, even when the chosen skill is still on
        // cooldown or the index matches no case, so true does not mean the skill fired.
        if (this.board != null && this.actor != null)
        {
            switch (newSkill)
            {
                case QuivaLuinSkillset.Destiny:
                    Destiny();
                    break;
                case QuivaLuinSkillset.EquivalentExchange:
                    EquivalentExchange();
                    break;
                case QuivaLuinSkillset.TimeCage:
                    TimeCage();
                    break;
                case QuivaLuinSkillset.Expulsion:
                    Expulsion();
                    break;
                case QuivaLuinSkillset.Confinement:
                    Confinement();
                    break;
                case QuivaLuinSkillset.MasterThrone:
                    MasterThrone();
                    break;
                case QuivaLuinSkillset.Memorization:
                    Memorization();
                    break;
                default:
                    break;
            }
            return true;
        }
        return false;
    }

    public override void ResetCombat()
    {
        // Stops only the cooldown coroutine; effect coroutines started by skills are not touched
        // here.
        this.actor.StopCoroutine(ivanquilPasiveSkill);
    }

    public override void StartCombat()
    {
        // Started on the actor rather than on this object, so ResetCombat must stop it through
        // this.actor as well.
        this.ivanquilPasiveSkill = this.actor.StartCoroutine(IvanquilPasive());
    }

    IEnumerator IvanquilPasive()
    {
        // Each frame subtracts the frame time from every locked skill's cooldown. Example: a 30 s
        // cooldown at a steady 60 fps takes about 1800 frames, and the slot reopens on the first
        // frame the value goes below zero, not at exactly zero.
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    currentSkillCooldown[i] -= Time.deltaTime;
                    if (currentSkillCooldown[i] < 0)
                    {
                        usableSkill[i] = true;
                    }
                }
            }
            yield return null;
        }
    }

    public void Synch(CharacterController target)
    {
        // Marks the target on both sides: this object keeps the reference and the target's
        // quivaluinSynced flag is raised; UseSync lowers both together.
        this.syncTarget = target;
        this.syncTarget.quivaluinSynced = true;
    }

    public bool IsSynced()
    {
        return this.syncTarget != null;
    }

    /// <summary>
    /// Consumes the sync after a skill uses it; it does nothing when no target is synced, so skills
    /// can call it unconditionally.
    /// </summary>
    void UseSync()
    {
        if (this.syncTarget == null)
            return;

        this.syncTarget.quivaluinSynced = false;
        this.syncTarget = null;
    }

    void Destiny()
    {
        if (usableSkill[0])
        {
            // Deals raw damage equal to the synced target's current hp minus one on its tile.
            // Example: 85 hp gives 84 damage, leaving 1 hp if tileRawDamage applies the amount
            // unchanged.
            if (IsSynced())
            {
                board.tileRawDamage(syncTarget.moving.posX, syncTarget.moving.posY, this.actor, syncTarget.stats.hp - 1, false);
            }

            // Retargets the actor to the first living entry of activeAllies other than the synced
            // one. This runs with or without a sync and leaves the current target unchanged when
            // no entry qualifies.
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i] != syncTarget && !board.activeAllies[i].moving.death)
                {
                    this.actor.moving.target = board.activeAllies[i];
                    break;
                }
            }

            // The sync is consumed and the 30 s cooldown set even when no target was synced.
            UseSync();
            usableSkill[0] = false;
            currentSkillCooldown[0] = 30.0f;
        }
    }

    void EquivalentExchange()
    {
        if (usableSkill[1])
        {
            // The handle is not kept, so ResetCombat cannot stop this coroutine; the 30 s cooldown
            // outlasts its 10 s run, so casts do not overlap.
            this.actor.StartCoroutine(EquivalentExchangeCoroutine());
            usableSkill[1] = false;
            currentSkillCooldown[1] = 30.0f;
        }
    }

    IEnumerator EquivalentExchangeCoroutine()
    {
        /*10s*/
        float timeCounter = 0.0f;
        float timeLimit = 10f;

        // Raises the actor's flag for ten seconds of accumulated frame time and lowers it when the
        // loop ends.
        this.actor.equivalentExchangeActive = true;

        while (timeCounter < timeLimit)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }

        this.actor.equivalentExchangeActive = false;
    }

    void TimeCage()
    {
        if (usableSkill[2])
        {
            // A cage already running blocks a new one, but the sync is still consumed and the
            // cooldown still starts.
            if (IsSynced() && this.timeCageEffect == null)
            {
                syncTarget.holdByQuivaluin = true;
                // The handle is stored so the check above can tell that a cage is active;
                // TimeCageCoroutine sets it back to null when it ends.
                this.timeCageEffect = this.actor.StartCoroutine(TimeCageCoroutine(syncTarget));
            }

            UseSync();
            usableSkill[2] = false;
            currentSkillCooldown[2] = 30.0f;
        }
    }

    IEnumerator TimeCageCoroutine(CharacterController target)
    {
        // tick is the next time mark for damage, and each hit advances it by 0.25 s. Because
        // timeCounter starts at 0, the first 10 damage lands on the first frame, then at 0.25, 0.5
        // and 0.75 s, about 40 per second. At most one hit lands per frame, so after a long frame
        // the missed hits land on the following frames.
        float tick = 0.0f;
        float tickLimit = 0.25f;

        float timeCounter = 0.0f;

        target.ivanquilChainsHealth = 100;

        target.animador.SetBool("FreezedDamage", true);
        target.holdByQuivaluin = true;

        // The cage lasts until the target dies or its holdByQuivaluin flag turns false; this
        // coroutine never sets that flag to false itself.
        while (target.holdByQuivaluin && !target.moving.death)
        {
            if (timeCounter >= tick)
            {
                tick += tickLimit;
                board.tileRawDamage(target.moving.posX, target.moving.posY, this.actor, 10, false);
            }

            timeCounter += Time.deltaTime;
            yield return null;
        }

        // Cleanup restores the animator flag and frees timeCageEffect so TimeCage can start
        // another cage.
        target.animador.SetBool("FreezedDamage", false);
        target.ivanquilChainsHealth = 0;
        timeCageEffect = null;
    }

    void Expulsion()
    {
        if (usableSkill[3])
        {
            if (IsSynced())
            {
                // The cast through object compiles for any actor but throws InvalidCastException
                // at run time unless the actor really is a QuivaluinController.
                syncTarget.ActivateQuivaluinExpulsion((QuivaluinController)(object)this.actor);
            }

            UseSync();
            usableSkill[3] = false;
            currentSkillCooldown[3] = 30.0f;
        }
    }

    void Confinement()
    {
        if (usableSkill[4])
        {
            if (IsSynced())
            {
                // The slow value is 20% of the target's speed at cast time, so speed 50 gives 10;
                // it is computed once and not updated if speed changes later.
                float currentSlowedSpeed = syncTarget.stats.speed * 0.2f;
                board.tileEffect(syncTarget.moving.posX, syncTarget.moving.posY, this.actor,
                    CharacterConds.enumsStatus.slowed, currentSlowedSpeed, 0, 10);
                board.signArea(syncTarget.moving.posX, syncTarget.moving.posY, 1.5f, 1);
            }

            UseSync();
            usableSkill[4] = false;
            currentSkillCooldown[4] = 30.0f;
        }
    }

    void MasterThrone()
    {
        if (usableSkill[5])
        {
            // A throne still running is not restarted; the cooldown starts either way.
            if (masterThroneCoroutine == null)
                masterThroneCoroutine = this.actor.StartCoroutine(MasterThroneEffect());

            usableSkill[5] = false;
            currentSkillCooldown[5] = 30.0f;
        }
    }

    IEnumerator MasterThroneEffect()
    {
        List<Pair<int, int>> targetTiles = new List<Pair<int, int>>();
        float timeCounter = 0.0f;
        float timeToEnd = 15f;

        List<CharacterController> throneTargets = new List<CharacterController>();

        // Debuff amounts are 20% of each character's base technique from StatsGameObject.current,
        // truncated, so technique 37 gives 7. They stay fixed for the whole effect, so the amount
        // restored later equals the amount taken.
        int galinaEffect = (int)((StatsGameObject.current.galinaStats).technique * 0.2f);
        int beraniEffect = (int)((StatsGameObject.current.beraniStats).technique * 0.2f);
        int stalosEffect = (int)((StatsGameObject.current.stalosStats).technique * 0.2f);

        // The actor's own buff follows the same rule, so attack 47 gives +9. It is removed at the
        // end by subtracting these same stored values.
        int quivaluinAttackEffect = (int)(this.actor.stats.attack * 0.2f);
        int quivaluinDefenseEffect = (int)(this.actor.stats.defense * 0.2f);
        int quivaluinCriticalEffect = (int)(this.actor.stats.critical * 0.2f);

        int currentX = this.actor.moving.posX;
        int currentY = this.actor.moving.posY;

        targetTiles = EffectSquare(1);
        this.actor.stats.tempStats.attack += quivaluinAttackEffect;
        this.actor.stats.tempStats.defense += quivaluinDefenseEffect;
        this.actor.stats.tempStats.critical += quivaluinCriticalEffect;

        while (timeCounter < timeToEnd)
        {

            if (currentX != this.actor.moving.posX || currentY != this.actor.moving.posY)
            {
                currentX = this.actor.moving.posX;
                currentY = this.actor.moving.posY;
                targetTiles = EffectSquare(1);
            }

            // Each frame every entry of activeAllies is checked against the 3x3 block centred on
            // the actor, with x and y each within 1. An ally entering the block loses technique
            // once, and throneTargets keeps later frames from stacking it. An ally leaving gets it
            // back and is dropped from the list. Tags other than Galina, Stalos and Berani are
            // tracked but their stats are not changed.
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                CharacterController p = board.activeAllies[i];

                if (p.moving.posX >= this.actor.moving.posX - 1 && p.moving.posX <= this.actor.moving.posX + 1)
                {
                    if (p.moving.posY >= this.actor.moving.posY - 1 && p.moving.posY <= this.actor.moving.posY + 1)
                    {
                        if (!throneTargets.Contains(p))
                        {
                            switch (p.tag)
                            {
                                case "Galina":
                                    p.stats.tempStats.technique -= galinaEffect;
                                    break;
                                case "Stalos":
                                    p.stats.tempStats.technique -= stalosEffect;
                                    break;
                                case "Berani":
                                    p.stats.tempStats.technique -= beraniEffect;
                                    break;
                                default:
                                    break;
                            }

                            throneTargets.Add(p);
                        }
                    }
                    else
                    {
                        if(throneTargets.Contains(p))
                        {
                            switch (p.tag)
                            {
                                case "Galina":
                                    p.stats.tempStats.technique += galinaEffect;
                                    break;
                                case "Stalos":
                                    p.stats.tempStats.technique += stalosEffect;
                                    break;
                                case "Berani":
                                    p.stats.tempStats.technique += beraniEffect;
                                    break;
                                default:
                                    break;
                            }
                            throneTargets.Remove(p);
                        }

                    }
                }
                else
                {
                    if (throneTargets.Contains(p))
                    {
                        switch (p.tag)
                        {
                            case "Galina":
                                p.stats.tempStats.technique += galinaEffect;
                                break;
                            case "Stalos":
                                p.stats.tempStats.technique += stalosEffect;
                                break;
                            case "Berani":
                                p.stats.tempStats.technique += beraniEffect;
                                break;
                            default:
                                break;
                        }
                        throneTargets.Remove(p);
                    }
                }
            }

            timeCounter += Time.deltaTime;
            yield return null;
        }

        // Undoes the actor buff and returns technique to each ally still in throneTargets. Allies
        // that left were already restored and removed, so each debuff is restored exactly once.
        this.actor.stats.tempStats.attack -= quivaluinAttackEffect;
        this.actor.stats.tempStats.defense -= quivaluinDefenseEffect;
        this.actor.stats.tempStats.critical -= quivaluinCriticalEffect;

        for (int i = 0; i < throneTargets.Count; i++)
        {
            switch (throneTargets[i].tag)
            {
                case "Galina":
                    throneTargets[i].stats.tempStats.technique += galinaEffect;
                    break;
                case "Stalos":
                    throneTargets[i].stats.tempStats.technique += stalosEffect;
                    break;
                case "Berani":
                    throneTargets[i].stats.tempStats.technique += beraniEffect;
                    break;
                default:
                    break;
            }
        }

        // Clearing the handle lets the next MasterThrone cast start a new effect.
        masterThroneCoroutine = null;
    }

    void Memorization()
    {
        if (usableSkill[6])
        {
            // Two-step skill: the first cast records the actor's tile and starts TileMemorization
            // without any cooldown. The second cast signals that coroutine to teleport, and only
            // then does the 30 s cooldown start.
            if (TileMemorized)
            {
                this.activateMemorization = true;
                usableSkill[6] = false;
                currentSkillCooldown[6] = 30.0f;
            }
            else
            {
                TileMemorized = true;
                memorizedX = this.actor.moving.posX;
                memorizedY = this.actor.moving.posY;
                this.actor.StartCoroutine(TileMemorization(this.actor.moving.posX, this.actor.moving.posY));
            }
        }
    }

    public bool CanTeleportToMemorizedTile()
    {
        // False when the actor already stands on the recorded tile; before any tile is recorded
        // the -1 values never match, so it returns true.
        if (this.actor.moving.posX == memorizedX && this.actor.moving.posY == memorizedY)
            return false;
        else return true;
    }

    IEnumerator TileMemorization(int posX, int posY)
    {
        // First retries board.GetTile on the recorded tile every frame until it returns true, then
        // waits for activateMemorization, then teleports. The tile data carries the actor's
        // idCharacter as typeContent and no GameObject reference.
        bool firstStep = false;
        CharacterController.MyData data = new CharacterController.MyData();
        data.typeContent = this.actor.idCharacter;
        data.refGaOb = null;
        data.content = "O";

        while (!firstStep)
        {
            if (board.GetTile(posX, posY, data))
            {
                firstStep = true;
            }

            yield return null;
        }

        while (!this.activateMemorization)
        {
            yield return null;
        }

        // Both flags reset before the move, so a later Memorization cast starts a fresh record.
        this.activateMemorization = false;
        this.TileMemorized = false;

        // Needs a QuivaluinSkillsVFX component on the actor's GameObject, since the call goes
        // straight to the result of GetComponent.
        this.actor.gameObject.GetComponent<QuivaluinSkillsVFX>().ActivateMemorizacionEffect();

        // Order matters: the current tile's contents are copied to the recorded tile first, then
        // the current tile is cleared. When both coordinates name the same tile the clear runs
        // last and leaves it empty; CanTeleportToMemorizedTile returns false for exactly that
        // position.
        board.tiles[posX, posY].content = board.tiles[this.actor.moving.posX, this.actor.moving.posY].content;
        board.tiles[posX, posY].refGaOb = board.tiles[this.actor.moving.posX, this.actor.moving.posY].refGaOb;
        board.tiles[posX, posY].typeContent = board.tiles[this.actor.moving.posX, this.actor.moving.posY].typeContent;

        board.tiles[this.actor.moving.posX, this.actor.moving.posY].content = string.Empty;
        board.tiles[this.actor.moving.posX, this.actor.moving.posY].refGaOb = null;
        board.tiles[this.actor.moving.posX, this.actor.moving.posY].typeContent = string.Empty;

        // The grid position is updated only after the tile swap, because the swap reads the old
        // position.
        this.actor.moving.posX = posX;
        this.actor.moving.posY = posY;

        // World x is posX times board.udW and world z is posY times board.udH, with the current
        // height kept; posX 3 with udW 2 gives x 6.
        this.actor.gameObject.transform.position = new Vector3(board.udW * this.actor.moving.posX, this.actor.gameObject.transform.position.y,
                                                  board.udH * this.actor.moving.posY);
    }
}
