/*
 * Runs a character's three skill slots. Each slot picks its behaviour from the token equipped in
 * that slot and, for some tokens, from the skillModifier passed with the call. ExecuteSkill casts
 * the integer slot to StalosSkillSet and dispatches to SkillRelampago, SkillViento or SkillTierra;
 * each one checks UnlockedSkill and then switches on actor.stats.equipedTokens for its slot. Timed
 * effects run as coroutines on the actor or its stats component, and their Coroutine handles sit
 * in fields that are cleared when they finish, so a repeat cast while one runs is ignored. The
 * constructor starts a looping coroutine that refills ammo and regenerates echo, and ResetCombat
 * stops it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Per-combat state shared between the skill dispatchers and the coroutines they start: ammo,
/// charge levels, tornado tick counts and running-coroutine handles.
/// </summary>
public class StalosSkills : Skill
{
    /// <summary>
    /// The numeric order matters because ExecuteSkill casts the incoming int to this enum: 0 is
    /// Lighting, 1 is Wind and 2 is Stone. The same index selects equipedTokens and UnlockedSkill.
    /// </summary>
    public enum StalosSkillSet
    {
        Lighting,
        Wind,
        Stone
    };

    /// <summary>
    /// Seconds after lastShoot before StalosReloads refills currentAmmo to 3. lastShoot is compared
    /// against Time.time and is only set to 0 in this class.
    /// </summary>
    public float reloadTime = 3.5f;
    public float lastShoot;

    /// <summary>
    /// Passive 0 can only trigger while this is above 0, and the reload loop restores it to 3 in
    /// one step.
    /// </summary>
    public int currentAmmo = 3;

    /// <summary>
    /// Compared against an integer roll from 0 to 99, so 100 always succeeds once the passive is
    /// unlocked, and 30 succeeds on 30 of the 100 possible rolls.
    /// </summary>
    private float passive0Chance = 100f;
    private float passive1Chance = 100f;
    private float passive2Chance = 30f;

    /// <summary>
    /// Handle to the StalosReloads loop, kept so StopStalosPasive can stop that exact coroutine.
    /// </summary>
    private Coroutine stalosPasive;

    public Skill.SkillInfo[] skills = new Skill.SkillInfo[3];

    public GameObject LightingSpearEffectPrefab;
    public GameObject LightingSpearEffectInstance;

    /// <summary>
    /// Each handle is null while its effect is idle and is set when the effect starts, so the
    /// matching skill branch skips a second start.
    /// </summary>
    private Coroutine imantationCoroutine;
    private Coroutine estelaQuebradizaCoroutine;
    private Coroutine defensiveStremCoroutine;
    private Coroutine highTensionCoroutine;
    private Coroutine voidStabCoroutine;

    /// <summary>
    /// Charge level from 0 to 4, raised by the Wind Caballo modifier-0 call and read by VoidStab to
    /// pick the hit count. VoidStab resets it to 0.
    /// </summary>
    public int voidStabLevel;

    /// <summary>
    /// Stored by ExecuteSkill before dispatch, so every branch and coroutine started in that call
    /// reads the modifier of the latest cast.
    /// </summary>
    private int skillModifier;

    /// <summary>
    /// Counts tornado ticks (Wind Reina calls with a non-zero modifier): damage lands on every
    /// fourth tick, and the sixteenth tick ends the tornado.
    /// </summary>
    protected int tornadoCounter;
    /// <summary>
    /// Read every frame by all running TornadoFly coroutines, so setting it once makes every lifted
    /// target descend or fly off.
    /// </summary>
    private bool timeToEndTornado;

    /// <summary>
    /// actor must be non-null here, because StartCombat calls actor.StartCoroutine. SetSkillCosts
    /// runs first so the costs exist before combat starts.
    /// </summary>
    public StalosSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        this.isPerformingSkill = false;

        this.lastShoot = 0;

        SetSkillCosts();
        StartCombat();
    }

    /// <summary>
    /// Clears the animator's Skill integer to -1 before dispatching, and forwards the stored
    /// skillTarget as the target.
    /// </summary>
    public bool ExecuteSkill(int skill, int skillModifier)
    {
        this.actor.animador.SetInteger("Skill", -1);
        return ExecuteSkill(skill, skillModifier, this.skillTarget);
    }

    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        // A value outside 0 to 2 matches no case, yet the method still returns true whenever board
        // and actor are set; false only signals a missing board or actor.
        StalosSkillSet skillSel = (StalosSkillSet)skill;
        this.skillModifier = skillModifier;
        if (this.board != null && this.actor != null)
        {
            switch (skillSel)
            {
                case StalosSkillSet.Lighting:
                    this.SkillRelampago();

                    break;
                case StalosSkillSet.Wind:
                    this.SkillViento();
                    break;
                case StalosSkillSet.Stone:
                    this.SkillTierra();
                    break;
            }

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Charges echo only when every check passes: the index is inside skillCosts, actor exists,
    /// echo covers the cost and the slot is unlocked. For example, echo 40 with cost 25 leaves 15
    /// and returns true, while echo 20 returns false and leaves echo unchanged.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {
        if (skill >= 0 && skill < skillCosts.Length && this.actor != null && this.actor.stats.echo >= skillCosts[skill] && this.UnlockedSkill(skill))
        {
            this.actor.stats.echo -= skillCosts[skill];
            return true;
        }
        else
        {
            return false;
        }
    }

    public override void StartCombat()
    {
        this.StartStalosPasive();
    }

    /// <summary>
    /// Clears the in-progress flag and stops the reload/regeneration loop. The timed skill
    /// coroutines keep running.
    /// </summary>
    public override void ResetCombat()
    {
        this.isPerformingSkill = false;
        this.StopStalosPasive();
    }

    public void StartStalosPasive()
    {
        this.stalosPasive = this.actor.StartCoroutine(StalosReloads());
    }

    public void StopStalosPasive()
    {
        this.actor.StopCoroutine(this.stalosPasive);
    }

    /// <summary>
    /// Rolls only when the stats, the talent tree and the passive unlock are all present; any index
    /// other than 0, 1 or 2 falls through to false.
    /// </summary>
    public bool PassiveTriggered(int index)
    {
        if (this.actor != null && this.actor.stats != null && this.actor.stats.tree != null)
        {
            if (this.actor.stats.tree.UnlockedPassive(index))
            {
                // With integer arguments Range excludes the upper bound, so the roll is 0 to 99.
                // With passive2Chance 30, rolls 0 to 29 trigger.
                float passiveChance = UnityEngine.Random.Range(0, 100);
                switch (index)
                {
                    case 0:
                        return passiveChance < this.passive0Chance && this.currentAmmo > 0;

                    case 1:
                        return passiveChance < this.passive1Chance;

                    case 2:
                        return passiveChance < this.passive2Chance;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Endless per-frame loop. currentTime is refreshed at the end of each iteration, so the checks
    /// use the time from the previous frame.
    /// </summary>
    IEnumerator StalosReloads()
    {
        var currentTime = Time.time;
        var recoveryTime = Time.time;
        while (true)
        {
            // The refill is all or nothing. With lastShoot 10.0 and reloadTime 3.5, currentAmmo
            // stays below 3 until currentTime reaches 13.5, then becomes 3 at once.
            if (this.currentAmmo < 3)
            {
                if (currentTime >= this.lastShoot + reloadTime)
                {
                    this.currentAmmo = 3;
                }
            }

            // Echo ticks are gated by the RT_echo interval and by living, unpaused, non-victory
            // play. recoveryTime resets whenever the interval passes, even if no echo was added,
            // so ticks missed at full echo or outside idle are not banked. With RT_echo 0.5 an
            // idle actor gains 2 echo per second.
            if (currentTime - recoveryTime >= this.actor.stats.tempStats.RT_echo && this.actor.stats.hp > 0f && !this.actor.board.GCP.gamePaused && !this.actor.board.GCP.victory)
            {
                if (this.actor.stats.echo < this.actor.stats.tempStats.echoMax)
                {
                    // Regeneration happens only while animator layer 0 is in the state named
                    // IdleState, so echo does not refill during attacks or movement.
                    if (this.actor.animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
                    {
                        // Math.Min keeps echo at or below the current temporary maximum even if
                        // that maximum shrank.
                        this.actor.stats.echo = Math.Min(this.actor.stats.echo + 1, this.actor.stats.tempStats.echoMax);
                    }
                }
                recoveryTime = Time.time;
            }

          

            currentTime = Time.time;
            yield return null;
        }
    }

    /// <summary>
    /// Slot 0 skill. The equipped token picks a lane strike, an orb, a three-phase dash or a timed
    /// attack buff.
    /// </summary>
    private void SkillRelampago()
    {
        if (this.UnlockedSkill(0))
        {
            switch (this.actor.stats.equipedTokens[0])
            {
                case Skill.SkillToken.Peon:
                    // EffectLane returns tile pairs or null. A null result skips the whole strike.
                    var effectLane = this.EffectLane(3, 0, false);

                    if (effectLane != null)
                    {
                        // Each tile is stunned at once, but its damage and ray wait 0.15 × (i + 1)
                        // seconds, so with three tiles the hits land at 0.15, 0.30 and 0.45 s as a
                        // travelling sequence.
                        Coroutine[] coroutines = new Coroutine[effectLane.Count];
                        for (int i = 0; i < effectLane.Count; i++)
                        {
                            this.board.tileEffect(effectLane[i].First, effectLane[i].Second, this.actor, CharacterConds.enumsStatus.still, 0, 0, 1f); //Stun
                            coroutines[i] = this.actor.StartCoroutine(LanzaRelampago(effectLane[i], 0.15f * (i + 1))); // Daño + prefab
                        }
                    }
                    break;

                case Skill.SkillToken.Alfil:
                    // The orb spawns only when a tile exists ahead. With tilesX 8, a right-facing
                    // actor at posX 7 has none, so nothing spawns.
                    bool canSpawn = false;
                    if (this.actor.moving.facingRight)
                    {
                        canSpawn = this.actor.moving.posX < this.board.tilesX - 1;
                    }
                    else
                    {
                        canSpawn = this.actor.moving.posX > 0;
                    }

                    if (canSpawn)
                    {
                        ((StalosSkillsVFX)this.actor.skillVFX).OrbeEstaticoEffect(this.board, this.actor);
                    }
                    break;

                case Skill.SkillToken.Caballo:
                    // Three phases chosen by the modifier. Phase 0 hides the model and makes the
                    // actor immune while the effect plays, phase 1 damages a zigzag, and phase 2
                    // restores the model and immunity and damages the same zigzag.
                    if (this.skillModifier == 0)
                    {
                        StalosSkillsVFX vfx = (StalosSkillsVFX)this.actor.skillVFX;
                        vfx.EstampidaElectricaEffect((StalosController)this.actor);
                        this.actor.inmune = true;
                        // Requires a direct child named Model. Transform.Find returns null
                        // otherwise, and this line would throw.
                        this.actor.gameObject.transform.Find("Model").gameObject.SetActive(false);
                    }
                    else if (this.skillModifier == 1)
                    {
                        // effectLane was declared in the Peon section; switch sections share one
                        // scope, so it is reassigned here. The seven tiles step 0 to 6 columns
                        // forward while y cycles +1, 0, -1, 0 facing right and -1, 0, +1, 0 facing
                        // left.
                        effectLane = new List<Pair<int, int>>();
                        if (this.actor.moving.facingRight)
                        {
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 1, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 2, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 3, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 4, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 5, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 6, this.actor.moving.posY - 1));
                        }
                        else
                        {
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 1, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 2, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 3, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 4, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 5, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 6, this.actor.moving.posY + 1));
                        }

                        for (int i = 0; i < effectLane.Count; i++)
                        {
                            this.board.tileDamage(effectLane[i].First, effectLane[i].Second, this.actor, 0, true, CharacterStats.DamageTypes.none, false, false);
                            this.board.signArea(effectLane[i].First, effectLane[i].Second, 1.5f, 0);
                        }
                    }
                    else if (this.skillModifier == 2)
                    {
                        Debug.Log("Reapear Stalos");
                        this.actor.gameObject.transform.Find("Model").gameObject.SetActive(true);
                        this.actor.inmune = false;
                        // The explosion prefab is loaded from Resources on each cast, spawned at
                        // the actor's position and destroyed after 5 seconds.
                        GameObject bola = GameObject.Instantiate(Resources.Load<GameObject>("fx/EstampidaElectrica/BallExplode"), this.actor.gameObject.transform.position, Quaternion.identity);
                        GameObject.Destroy(bola, 5);

                        // Same zigzag as phase 1, rebuilt from the actor's position at the moment
                        // of reappearing.
                        effectLane = new List<Pair<int, int>>();
                        if (this.actor.moving.facingRight)
                        {
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 1, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 2, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 3, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 4, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 5, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX + 6, this.actor.moving.posY - 1));
                        }
                        else
                        {
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 1, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 2, this.actor.moving.posY + 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 3, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 4, this.actor.moving.posY - 1));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 5, this.actor.moving.posY));
                            effectLane.Add(new Pair<int, int>(this.actor.moving.posX - 6, this.actor.moving.posY + 1));
                        }

                        for (int i = 0; i < effectLane.Count; i++)
                        {
                            this.board.tileDamage(effectLane[i].First, effectLane[i].Second, this.actor, 0, true, CharacterStats.DamageTypes.none, false, false);
                            this.board.signArea(effectLane[i].First, effectLane[i].Second, 1.5f, 0);
                        }
                    }

                    break;

                case Skill.SkillToken.Reina:
                    // Runs on the stats component rather than the actor. The handle guard means a
                    // second cast during the 20 s is ignored.
                    if (this.highTensionCoroutine == null)
                    {
                        this.highTensionCoroutine = this.actor.stats.StartCoroutine(HighTension());
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Adds technique to the temporary attack for 20 seconds of scaled time and then subtracts
    /// technique again. The attack returns to its old value only if technique is unchanged over
    /// that span. While timeScale is 0, deltaTime is 0 and the countdown holds.
    /// </summary>
    IEnumerator HighTension()
    {
        float timeCounter = 0;
        float end = 20;
        if (this.actor != null)
        {
            ((StalosController)this.actor).highTensionActive = true;
            CharacterStats myStats = (CharacterStats)this.actor.stats;
            myStats.tempStats.attack += myStats.technique;

            ((StalosController)this.actor).AltaTensionEstadoONSFX();

            while (timeCounter < end)
            {
                timeCounter += Time.deltaTime;
                yield return null;
            }

            ((StalosController)this.actor).AltaTensionEstadoOFFSFX();

            myStats.tempStats.attack -= myStats.technique;
            if (this.actor != null)
            {
                ((StalosController)this.actor).highTensionActive = false;
                // The handle is cleared only while the actor still exists, which lets the Reina
                // branch start the buff again.
                this.highTensionCoroutine = null;
            }
        }
    }

    /// <summary>
    /// Slot 1 skill. The equipped token picks a lane hit, a chargeable stab, a defensive toggle or
    /// a multi-call tornado.
    /// </summary>
    private void SkillViento()
    {
        if (this.UnlockedSkill(1))
        {
            switch (this.actor.stats.equipedTokens[1])
            {
                case Skill.SkillToken.Peon:
                    // Null from EffectLane skips the attack. Each tile gets blunt damage and an
                    // area marker.
                    var effectLane = this.EffectLane(2, 1, true);

                    if (effectLane != null)
                    {
                        for (int i = 0; i < effectLane.Count; i++)
                        {
                            this.board.tileDamage(effectLane[i].First, effectLane[i].Second, this.actor, 1, true, CharacterStats.DamageTypes.blunt, false, false);
                            this.board.signArea(effectLane[i].First, effectLane[i].Second, 1.5f, 0);
                        }
                    }
                    break;

                case Skill.SkillToken.Caballo:
                    // Modifier 0 only charges. For example, level 3 with echo 30 becomes level 4
                    // with echo 5, and a further charge keeps level 4 and floors echo at 0. Any
                    // other modifier releases the charge through VoidStab unless a stab is already
                    // running.
                    if (this.skillModifier == 0)
                    {
                        Debug.Log("WIND SKILL CABALLO MOD 0");
                        this.voidStabLevel = Mathf.Min(this.voidStabLevel + 1, 4);
                        this.actor.stats.echo = Mathf.Max(0, this.actor.stats.echo - 25);
                    }
                    else if (this.voidStabCoroutine == null)
                    {
                        Debug.Log("WIND SKILL CABALLO MOD 1");
                        this.voidStabCoroutine = this.actor.StartCoroutine(VoidStab());
                    }

                    break;

                // The flag must be true before the coroutine starts. StartCoroutine runs the body
                // up to its first yield, and a false flag there would undo the bonus immediately.
                // Clearing the flag is the only way this effect ends.
                case Skill.SkillToken.Torre:
                    if (this.defensiveStremCoroutine == null)
                    {
                        ((StalosController)this.actor).defensiveStreamActive = true;
                        this.defensiveStremCoroutine = this.actor.stats.StartCoroutine(DefensiveStream());
                    }
                    break;

                // Modifier 0 opens the tornado: the end flag is cleared and the actor becomes
                // immune. Every other modifier is one tick that lifts new targets, may deal damage
                // and may end the tornado.
                case Skill.SkillToken.Reina:
                    if (this.skillModifier == 0)
                    {
                        this.timeToEndTornado = false;
                        this.actor.inmune = true;
                    }
                    else
                    {
                        var listTornado = this.EffectSquare(2);
                        for (int i = 0; i < listTornado.Count; i++)
                        {
                            GameObject characterInTile = board.GetCharacterInTile(listTornado[i].First, listTornado[i].Second);
                            // Only controllers whose typeCharacter is "E", that are not already
                            // flying, are not bosses and are not tagged Germaspora get lifted.
                            // tornadoFlyActive stops a second lift on the same target across
                            // ticks.
                            if (characterInTile != null && characterInTile.GetComponent<CharacterController>() != null && characterInTile.GetComponent<CharacterController>().typeCharacter == "E" && !characterInTile.GetComponent<CharacterController>().tornadoFlyActive && !characterInTile.GetComponent<CharacterController>().boss && characterInTile.GetComponent<CharacterController>().tag != "Germaspora")
                            {
                                // The flight runs on the target's own controller, so it follows
                                // that object's lifetime rather than the caster's.
                                characterInTile.GetComponent<CharacterController>().StartCoroutine(TornadoFly(characterInTile.GetComponent<CharacterController>()));
                            }
                        }

                        this.tornadoCounter++;
                        // Damage pulses land on ticks 4, 8, 12 and 16, and hit only tiles holding
                        // an "E" controller at that moment.
                        if (this.tornadoCounter % 4 == 0)
                        {
                            for (int i = 0; i < listTornado.Count; i++)
                            {
                                GameObject characterInTile = board.GetCharacterInTile(listTornado[i].First, listTornado[i].Second);
                                if (characterInTile != null)
                                {
                                    if (characterInTile.GetComponent<CharacterController>() != null && characterInTile.GetComponent<CharacterController>().typeCharacter == "E")
                                    {
                                        this.board.tileDamage(listTornado[i].First, listTornado[i].Second, this.actor, 1, false, CharacterStats.DamageTypes.cutting, false, false);
                                        this.board.signArea(listTornado[i].First, listTornado[i].Second, 1.5f, 0);
                                    }
                                }
                            }
                        }

                        // On tick 16 the counter resets and the animator integers are cleared.
                        // timeToEndTornado makes every lifted target descend or fly off, and
                        // immunity drops.
                        if (this.tornadoCounter >= 16)
                        {
                            this.actor.animador.SetInteger("Skill", -1);
                            this.actor.animador.SetInteger("Token", -1);
                            this.tornadoCounter = 0;
                            this.timeToEndTornado = true;
                            this.actor.inmune = false;
                        }
                    }

                    break;
            }
        }
    }

    /// <summary>
    /// Repeatedly hits the tile one step ahead and may slide the actor two tiles. The hit count
    /// comes from voidStabLevel: 1, 2, 3 and 4 give 2, 4, 8 and 12 hits, and any other level gives
    /// 0, so the loop is skipped.
    /// </summary>
    private IEnumerator VoidStab()
    {
        int numHits = 0;
        int posX = -1;
        int posY = this.actor.moving.posY;
        bool canMove = false;
        // A copy of the actor's current tile contents is passed to GetTile for the tile two ahead;
        // canMove is its result and decides whether the slide happens.
        var myData = new CharacterController.MyData() { content = this.board.tiles[this.actor.moving.posX, this.actor.moving.posY].content, refGaOb = this.board.tiles[this.actor.moving.posX, this.actor.moving.posY].refGaOb, typeContent = this.board.tiles[this.actor.moving.posX, this.actor.moving.posY].typeContent };
        int offset = 0;
        if (this.actor.moving.facingRight)
        {
            posX = this.actor.moving.posX + 1;
            offset = 2;
            canMove = this.board.GetTile(this.actor.moving.posX + 2, this.actor.moving.posY, myData);
        }
        else
        {
            posX = this.actor.moving.posX - 1;
            offset = -2;
            canMove = this.board.GetTile(this.actor.moving.posX - 2, this.actor.moving.posY, myData);
        }

        switch (this.voidStabLevel)
        {
            case 1:
                numHits = 2;
                break;

            case 2:
                numHits = 4;
                break;

            case 3:
                numHits = 8;
                break;

            case 4:
                numHits = 12;
                break;
        }


        ((StalosSkillsVFX)this.actor.skillVFX).VoidStabEffect(numHits);
        // posX and posY are fixed at the start, so every hit strikes the same tile even while the
        // actor slides.
        this.board.signArea(posX, posY, 1.5f, 0);
        float waitTime = 0;
        if (canMove)
        {
            // The world target keeps the current height and puts x at udW times the destination
            // column and z at udH times the row.
            this.actor.StartCoroutine(VoidMovement(new Vector3(this.board.udW * (this.actor.moving.posX + offset), this.actor.transform.position.y, this.board.udH * this.actor.moving.posY), offset));
        }
        // Hits are paced with at least 0.05 s between them, counted down with deltaTime, and the
        // first hit lands on the starting frame. For example, 4 hits take about 0.15 s plus frame
        // rounding.
        while (numHits > 0)
        {
            if (waitTime <= 0)
            {
                this.board.tileDamage(posX, posY, this.actor, 1, true, CharacterStats.DamageTypes.cutting, false, false);
                GameObject go = GameObject.Instantiate(((StalosController)this.actor).choqueVacioPrefab, this.actor.transform.position, Quaternion.identity);
                GameObject.Destroy(go, 5f);
                numHits--;
                waitTime = 0.05f;
            }
            else
            {
                waitTime -= Time.deltaTime;
            }
            yield return null;
        }
        // Spending the charge resets the level, so the next stab needs new modifier-0 charges, and
        // clearing the handle allows the next release.
        this.voidStabLevel = 0;
        this.voidStabCoroutine = null;
    }

    /// <summary>
    /// The interpolation fraction grows by deltaTime / 0.25 each frame. Once it reaches 1, Lerp
    /// returns the destination exactly and the loop ends, so the slide takes at most about 0.25 s.
    /// </summary>
    private IEnumerator VoidMovement(Vector3 destination, int offset)
    {
        float timeMoving = 0;
        float timeToReachTarget = 0.25f;
        while (this.actor.transform.position != destination)
        {
            timeMoving += Time.deltaTime / timeToReachTarget;
            this.actor.transform.position = Vector3.Lerp(this.actor.transform.position, destination, timeMoving);
            yield return null;
        }

        // The old tile is released and posX shifted only after the model arrives, so the grid
        // still shows the actor at its start during the slide.
        this.board.LoseTile(this.actor.moving.posX, this.actor.moving.posY, this.actor.gameObject, this.actor.typeCharacter);
        this.actor.moving.posX += offset;
    }

    /// <summary>
    /// The bonuses come from base stats and are truncated. Defense 47 gives +4 temporary defense,
    /// and echoMax 100 takes 25 off the temporary maximum, so an echo of 90 is clamped to 75. Both
    /// are reversed once defensiveStreamActive is cleared.
    /// </summary>
    private IEnumerator DefensiveStream()
    {
        CharacterStats myStats = this.actor.stats;
        int defenseToAdd = (int)(myStats.defense * 0.1f);
        int echoToTake = (int)(myStats.echoMax * 0.25f);
        myStats.tempStats.defense += defenseToAdd;
        myStats.tempStats.echoMax -= echoToTake;
        if (myStats.echo > myStats.tempStats.echoMax)
        {
            myStats.echo = myStats.tempStats.echoMax;
        }
        ((StalosController)this.actor).DefensiveStreamSFX();
        ((StalosController)this.actor).DefensiveStreamLoopSFX();
        // Waits with no timeout until the flag is cleared or the actor reference becomes null.
        while (this.actor != null && ((StalosController)this.actor).defensiveStreamActive)
        {
            yield return null;
        }
        myStats.tempStats.defense -= defenseToAdd;
        myStats.tempStats.echoMax += echoToTake;

        if (this.actor != null)
        {
            this.defensiveStremCoroutine = null;
        }
    }

    /// <summary>
    /// The target orbits a centre fixed at the caster's position when the flight starts. The radius
    /// is the starting distance and the angle, in degrees, comes from Atan2 of the z and x
    /// differences.
    /// </summary>
    private IEnumerator TornadoFly(CharacterController target)
    {
        Vector3 targetCurrentPosition = target.gameObject.transform.position;
        float flyAltitude = 0;
        float flyAltitudeMax = 3f;
        bool flyFinished = false;
        float chanceToFlyAway = 5f;
        // The roll is 0 to 99, so values 0 to 4 give a 5% chance that the target is flung away and
        // killed rather than set down.
        bool willFlyAway = UnityEngine.Random.Range(0, 100) < chanceToFlyAway;

        float radius = Vector3.Distance(this.actor.transform.position, targetCurrentPosition);
        float centerX = this.actor.transform.position.x;
        float centerZ = this.actor.transform.position.z;
        float currentAngle = Mathf.Atan2(targetCurrentPosition.z - this.actor.transform.position.z, targetCurrentPosition.x - this.actor.transform.position.x) * 180 / Mathf.PI;

        target.tornadoFlyActive = true;
        target.conds.addAlteredState(CharacterConds.enumsStatus.levitation, 0, 0, 25, false);
        while (!flyFinished)
        {
            // Victory mode ends every tornado by setting the shared flag, which stays set for the
            // later tornado ticks.
            if (this.board.GCP.victoryMode)
            {
                this.timeToEndTornado = true;
            }

            // Altitude rises 0.5 per frame to 3, which takes six frames, and falls by 1 per frame
            // once ending, never below 0.
            if (timeToEndTornado)
            {
                if (flyAltitude > 0)
                {
                    flyAltitude--;
                }
            }
            else if (flyAltitude < flyAltitudeMax)
            {
                flyAltitude += 0.5f;
            }

            // A target flung away widens its radius by 3 and turns 3 degrees per frame. Otherwise
            // it turns 20 degrees per frame, one full circle every 18 frames. Past 360 the angle
            // wraps, so 350 plus 20 gives 10.
            if (timeToEndTornado && willFlyAway)
            {
                radius += 3f;
                if (currentAngle + 3 <= 360)
                {
                    currentAngle += 3;
                }
                else
                {
                    currentAngle = currentAngle + 3 - 360;
                }
            }
            else
            {
                if (currentAngle + 20 <= 360)
                {
                    currentAngle += 20;
                }
                else
                {
                    currentAngle = currentAngle + 20 - 360;
                }
            }
            Vector3 destination = new Vector3(centerX + (radius * Mathf.Cos((currentAngle * Mathf.PI) / 180)), targetCurrentPosition.y + flyAltitude, centerZ + (radius * Mathf.Sin((currentAngle * Mathf.PI) / 180)));
            // With a fraction of 1, Lerp returns the destination, so the target snaps to the
            // computed orbit point each frame.
            target.transform.position = Vector3.Lerp(target.transform.position, destination, 1f);

            // A flung target finishes once the radius passes 20; a starting radius of 2 passes it
            // after 7 frames. Otherwise the flight ends when the target is back at its start
            // point, which needs altitude 0 and the angle back at its start; Unity's Vector3
            // equality compares approximately.
            if (timeToEndTornado)
            {
                if (willFlyAway)
                {
                    if (radius > 20f)
                    {
                        flyFinished = true;
                    }
                }
                else
                {
                    if (target.transform.position == targetCurrentPosition)
                    {
                        flyFinished = true;
                    }
                }
            }

            yield return null;
        }
        // Clears the lift guard so a later tornado can lift this target again. hp is set to 0 only
        // for a target that was flung away.
        target.tornadoFlyActive = false;
        if (willFlyAway)
        {
            target.stats.hp = 0;
        }
        target.conds.stopEffect(CharacterConds.enumsStatus.levitation);

    }

    /// <summary>
    /// Slot 2 skill. The equipped token picks a spike pattern, a trail flag, an imantation flag or
    /// a single sharp star.
    /// </summary>
    private void SkillTierra()
    {
        if (this.UnlockedSkill(2))
        {
            switch (this.actor.stats.equipedTokens[2])
            {
                case Skill.SkillToken.Peon:
                    // Spike pattern by modifier: 0 hits one tile ahead. 1 hits (1,±1), (2,0) and
                    // (2,±1) relative to the actor, forward-signed. Any other value hits (1,±2),
                    // (3,0) and (3,±2).
                    if (this.skillModifier == 0)
                    {
                        ((StalosSkillsVFX)this.actor.skillVFX).CreateEspinas();

                        if (this.actor.moving.facingRight)
                        {
                            this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY, this.actor, false);
                            this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY, 1.5f, 0);
                        }
                        else
                        {
                            this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY, this.actor, false);
                            this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY, 1.5f, 0);
                        }
                    }
                    else if (this.skillModifier == 1)
                    {
                        ((StalosSkillsVFX)this.actor.skillVFX).CreateEspinas();

                        if (this.actor.moving.facingRight)
                        {
                            this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY + 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY - 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 2, this.actor.moving.posY, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 2, this.actor.moving.posY + 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 2, this.actor.moving.posY - 1, this.actor, false);

                            this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY + 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY - 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 2, this.actor.moving.posY, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 2, this.actor.moving.posY + 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 2, this.actor.moving.posY - 1, 1.5f, 0);
                        }
                        else
                        {
                            this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY + 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY - 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 2, this.actor.moving.posY, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 2, this.actor.moving.posY + 1, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 2, this.actor.moving.posY - 1, this.actor, false);

                            this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY + 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY - 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 2, this.actor.moving.posY, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 2, this.actor.moving.posY + 1, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 2, this.actor.moving.posY - 1, 1.5f, 0);
                        }

                    }
                    else
                    {
                        ((StalosSkillsVFX)this.actor.skillVFX).CreateEspinas();

                        if (this.actor.moving.facingRight)
                        {
                            this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY + 2, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY - 2, this.actor, false);

                            this.board.tileDamage(this.actor.moving.posX + 3, this.actor.moving.posY, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 3, this.actor.moving.posY + 2, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX + 3, this.actor.moving.posY - 2, this.actor, false);

                            this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY + 2, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY - 2, 1.5f, 0);

                            this.board.signArea(this.actor.moving.posX + 3, this.actor.moving.posY, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 3, this.actor.moving.posY + 2, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX + 3, this.actor.moving.posY - 2, 1.5f, 0);
                        }
                        else
                        {
                            this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY + 2, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY - 2, this.actor, false);

                            this.board.tileDamage(this.actor.moving.posX - 3, this.actor.moving.posY, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 3, this.actor.moving.posY + 2, this.actor, false);
                            this.board.tileDamage(this.actor.moving.posX - 3, this.actor.moving.posY - 2, this.actor, false);

                            this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY + 2, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY - 2, 1.5f, 0);

                            this.board.signArea(this.actor.moving.posX - 3, this.actor.moving.posY, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 3, this.actor.moving.posY + 2, 1.5f, 0);
                            this.board.signArea(this.actor.moving.posX - 3, this.actor.moving.posY - 2, 1.5f, 0);
                        }
                    }
                    break;

                // Sets estelaQuebradizaActive for 5 seconds; recasting while it is active does
                // nothing.
                case Skill.SkillToken.Alfil:
                    if (this.estelaQuebradizaCoroutine == null)
                    {
                        this.estelaQuebradizaCoroutine = this.actor.StartCoroutine(EstelaQuebradiza());
                    }
                    break;

                // Sets imantationActive for 30 seconds; recasting while it is active does nothing.
                case Skill.SkillToken.Torre:
                    if (this.imantationCoroutine == null)
                    {
                        this.imantationCoroutine = this.actor.StartCoroutine(Imantacion());
                    }
                    break;

                case Skill.SkillToken.Reina:
                    // Only one star may exist. The controller's sharpStarInstance reference blocks
                    // a new one until it is null again.
                    if (((StalosController)this.actor).sharpStarInstance == null)
                    {
                        GameObject instance = this.actor.GetComponent<StalosSkillsVFX>().InstantiateEffect(this.actor.transform, this.actor.GetComponent<StalosSkillsVFX>().skillsVFX[4], false, Vector3.zero);
                        instance.transform.rotation = this.actor.transform.rotation;

                        EstrellaAfiladaController estrellaAfiladaController = instance.GetComponentInChildren<EstrellaAfiladaController>();
                        // The flight axis is the actor's forward at cast time, so turning
                        // afterward does not steer the star.
                        estrellaAfiladaController.forwardAxis = this.actor.transform.forward;
                        estrellaAfiladaController.stalos = this.actor;
                        estrellaAfiladaController.board = this.board;

                        ((StalosController)this.actor).sharpStarInstance = instance;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Keeps the controller's imantationActive flag true for 30 seconds of scaled time, then clears
    /// it and the handle so the Torre branch can start it again.
    /// </summary>
    IEnumerator Imantacion()
    {
        float timeCounter = 0;
        ((StalosController)this.actor).imantationActive = true;
        while (timeCounter < 30)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }
        ((StalosController)this.actor).imantationActive = false;
        this.imantationCoroutine = null;
    }

    /// <summary>
    /// Same pattern for estelaQuebradizaActive with a 5 second window.
    /// </summary>
    IEnumerator EstelaQuebradiza()
    {
        float timeCounter = 0;
        ((StalosController)this.actor).estelaQuebradizaActive = true;
        while (timeCounter < 5)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }
        ((StalosController)this.actor).estelaQuebradizaActive = false;
        this.estelaQuebradizaCoroutine = null;
    }

    /// <summary>
    /// Waits timeOffset seconds by adding deltaTime to a counter that starts at Time.time, then
    /// strikes the tile only if it lies on the board, so lane tiles outside the grid are skipped
    /// silently.
    /// </summary>
    public IEnumerator LanzaRelampago(Pair<int, int> spawnTile, float timeOffset)
    {
        float currentTime = Time.time;
        float end = Time.time + timeOffset;

        while (currentTime < end)
        {
            currentTime += Time.deltaTime;
            yield return null;
        }

        if (spawnTile.First >= 0 && spawnTile.First < this.board.tilesX && spawnTile.Second >= 0 && spawnTile.Second < this.board.tilesY)
        {
            this.board.tileDamage(spawnTile.First, spawnTile.Second, this.actor, 0, true, CharacterStats.DamageTypes.none, false, false);

            Vector3 infoActor = new Vector3(spawnTile.First * this.board.udH, this.actor.transform.position.y, spawnTile.Second * this.board.udW);

            // Empezamos creacion y destruccion del prefab
            GameObject empty = new GameObject("LanzaRelampagoGeneratedGO");
            // Depends on the scene layout: the board's parent must hold Scenario/Grid with a child
            // named tile_X_Y, or the lookup throws. The temporary anchor is turned 90 degrees
            // about y and destroyed after 2 s.
            empty.transform.position = this.board.transform.parent.Find("Scenario").Find("Grid").Find("tile_" + spawnTile.First + "_" + spawnTile.Second).transform.position;
            empty.transform.rotation = Quaternion.Euler(0, 90, 0);
            ((StalosSkillsVFX)this.actor.skillVFX).CreateRay(empty.transform);
            GameObject.Destroy(empty, 2f);
        }
    }

    /// <summary>
    /// Checks the slot 1 unlock, then deals blunt damage to the tile one step ahead. The rock
    /// effect appears only when that tile's typeContent is "E".
    /// </summary>
    private void StoneFist()
    {
        if (this.UnlockedSkill(1))
        {
            GameObject effectPrefab = Resources.Load<GameObject>("fx/Stalos_StoneFist/RocksPS");
            // The collision plane is set on the loaded prefab asset before instantiation, so each
            // spawned copy collides with the board's transform.
            effectPrefab.GetComponentInChildren<ParticleSystem>().collision.SetPlane(0, this.board.transform);

            if (this.actor.moving.facingRight)
            {
                if (this.board.tiles[this.actor.moving.posX + 1, this.actor.moving.posY].typeContent == "E")
                {
                    GameObject instanceFx = GameObject.Instantiate(effectPrefab, this.board.tiles[this.actor.moving.posX + 1, this.actor.moving.posY].refGaOb.transform.position, effectPrefab.transform.rotation);
                    // The rocks are tilted -25 degrees and turned +90 or -90 degrees about y to
                    // match the facing direction.
                    instanceFx.transform.Find("Rocks").gameObject.transform.localRotation = Quaternion.Euler(new Vector3(-25, 90, 0));
                    GameObject.Destroy(instanceFx, 2.5f);
                }
                this.board.tileDamage(this.actor.moving.posX + 1, this.actor.moving.posY, this.actor, 1, true, CharacterStats.DamageTypes.blunt, false, false);
                this.board.signArea(this.actor.moving.posX + 1, this.actor.moving.posY, 1.5f, 0);
            }
            else
            {
                if (this.board.tiles[this.actor.moving.posX - 1, this.actor.moving.posY].typeContent == "E")
                {
                    GameObject instanceFx = GameObject.Instantiate(effectPrefab, this.board.tiles[this.actor.moving.posX - 1, this.actor.moving.posY].refGaOb.transform.position, effectPrefab.transform.rotation);
                    instanceFx.transform.Find("Rocks").gameObject.transform.localRotation = Quaternion.Euler(new Vector3(-25, -90, 0));
                    GameObject.Destroy(instanceFx, 2.5f);
                }
                this.board.tileDamage(this.actor.moving.posX - 1, this.actor.moving.posY, this.actor, 1, true, CharacterStats.DamageTypes.blunt, false, false);
                this.board.signArea(this.actor.moving.posX - 1, this.actor.moving.posY, 1.5f, 0);
            }
        }
    }

    /// <summary>
    /// Checks the slot 2 unlock, then takes the EffectSquare(1) tiles and consumes the list from
    /// the front, dealing cutting damage and marking each tile until the list is empty.
    /// </summary>
    private void GaleSabre()
    {
        if (this.UnlockedSkill(2))
        {
            List<Pair<int, int>> effectTiles = this.EffectSquare(1);

            while (effectTiles.Count > 0)
            {
                this.board.tileDamage(effectTiles[0].First, effectTiles[0].Second, this.actor, 2, true, CharacterStats.DamageTypes.cutting, false, false);
                this.board.signArea(effectTiles[0].First, effectTiles[0].Second, 1.5f, 0);
                effectTiles.RemoveAt(0);
            }
        }
    }

}
