/*
 * Boss enemy AI that moves through a battle phase, a timed wounded phase and a finished state,
 * tracked in qMode. Update waits for combat to start and for the board's sync mode to be Off,
 * handles hp reaching zero, and otherwise runs aiHandle every 0.8 of RoundCDT while in Battle
 * mode. aiHandle either runs a plain melee loop (tutorialAttackMode) or picks one skill by
 * priority, storing it in skillToUse and setting the animator's Skill integer. ExecuteSkill,
 * ExecuteSync, ExecuteAttack and SyncAbilityVFX then act on that stored choice, and the
 * QuivaLuinSkills instance holds the sync target, the memorized tiles and which skills are usable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuivaluinController : CharacterController
{
    public enum QuivaluinMode { Battle, Wounded, Finished };

    /// <summary>
    /// Built in Start from the board and this controller; it holds the sync target, the
    /// memorized-tile state and the usableSkill flags that aiHandle reads.
    /// </summary>
    private QuivaLuinSkills skillSet;
    private CharacterController syncedTarget;

    /// <summary>
    /// Skill chosen but not yet performed; -1 means none is pending, and ExecuteSkill resets it to
    /// -1 after running it.
    /// </summary>
    private int skillToUse = -1;
    public QuivaluinMode qMode;
    /// <summary>
    /// Non-null while a wounded phase is running, so Update starts only one PhaseTimeCounter at a
    /// time; the coroutine clears it when it ends.
    /// </summary>
    protected Coroutine phaseCoroutine;
    /// <summary>
    /// Limits Expulsión to once per battle phase; PhaseTimeCounter sets it back to false when the
    /// character revives.
    /// </summary>
    protected bool expulsionUsed;

    /// <summary>
    /// Switches aiHandle to a simple chase-and-hit loop and makes ExecuteAttack deal no damage; in
    /// tutorial mode it also decides whether the AI runs at all.
    /// </summary>
    public bool tutorialAttackMode;

    // Start is called before the first frame update
    void Start()
    {
        // The character starts in Battle mode, the only mode in which Update calls aiHandle.
        qMode = QuivaluinMode.Battle;
        initCharacter();
        searchPosition();
        // Created after initCharacter and searchPosition, and passed the board and this
        // controller.
        skillSet = new QuivaLuinSkills(board, this);
        maxCombo = 2;
        controlledByAI = true;
        initUI();
    }

    protected virtual void Update()
    {
        // Nothing runs until a board exists and its start-of-combat countdown has reached zero.
        if (board != null && board.startCombatCDT <= 0)
        {
            if (stats.hp > stats.hpMax)
            {
                stats.hp = stats.hpMax;
            }
            // The first frame at zero hp only sets the death flag; the phase handling below runs
            // from the next frame on.
            if (stats.hp <= 0 && !moving.death)
            {
                moving.death = true;
            }
            else
            {

                // Cooldowns, the ally death checks, phase changes and the AI are all skipped while
                // the board's sync mode is anything other than Off.
                if (board.boardMode == BoardController.syncMode.Off)
                {

                    cdts.cooldowns();
                    for (int i = 0; i < board.activeAllies.Count; i++)
                    {
                        if (board.activeAllies[i] != null && board.activeAllies[i].moving.death)
                        {
                            // Each dead ally's tag is passed to the VFX component on every frame
                            // that ally is still dead.
                            gameObject.transform.GetComponent<QuivaluinSkillsVFX>().CheckDeathSyncs(board.activeAllies[i].gameObject.tag);
                        }
                    }

                    if (stats.hp <= 0 && moving.death)
                    {
                        // In Finished mode, the character is removed once the 1.5 RoundCDT set on
                        // death has run out.
                        if (qMode == QuivaluinMode.Finished)
                        {
                            if (cdts.RoundCDT <= 0)
                            {

                                EnemyDissapear();
                            }
                        }
                        else
                        {
                            // A non-positive hpMax ends the fight for good; a positive hpMax
                            // instead starts a wounded phase, after which hp is refilled.
                            if (stats.hpMax <= 0)
                            {
                                qMode = QuivaluinMode.Finished;
                                Death();
                                cdts.RoundCDT = 1.5f;

                            }
                            else
                            {

                                if (phaseCoroutine == null)
                                {
                                    // The guard on phaseCoroutine keeps this from restarting the
                                    // 10-second count on every frame the character stays at zero
                                    // hp.
                                    animador.SetBool("Dead", true);
                                    qMode = QuivaluinMode.Wounded;
                                    phaseCoroutine = StartCoroutine(PhaseTimeCounter(10f));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (board.GCP.gameBattle && !board.GCP.gamePaused)
                        {
                            // The character counts as busy whenever layer 0 of the animator is in
                            // any state other than IdleState.
                            moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");

                            if (!moving.isPerformingAction)
                            {

                                // Once idle, pending attack input flags are cleared and the sprite
                                // is turned to its current facing.
                                if (attackDown || attackUp)
                                {
                                    attackDown = false;
                                    attackUp = false;

                                    if (moving.facingRight)
                                    {
                                        FlipCharacter(InputController.InputDirection.Right);
                                    }
                                    else
                                    {
                                        FlipCharacter(InputController.InputDirection.Left);
                                    }
                                }
                            }

                            if (board.tutorialMode)
                            {
                                // In tutorial mode hp is refilled every frame, so the character
                                // cannot be worn down.
                                stats.hp = stats.hpMax;
                            }
                            // The AI runs outside test mode, either in normal play or in a
                            // tutorial that has tutorialAttackMode on; otherwise the character is
                            // left to other control.
                            if ((!board.testMode) && ((board.tutorialMode && tutorialAttackMode) || (!board.tutorialMode)))
                            {
                                controlledByAI = true;
                                if (cdts.RoundCDT <= 0)
                                {
                                    // Decisions are made at most once every 0.8 of RoundCDT and
                                    // only in Battle mode, so a wounded character takes no action.
                                    if (qMode == QuivaluinMode.Battle)
                                    {
                                        aiHandle();
                                        cdts.RoundCDT = 0.8f;
                                    }
                                }
                            }
                            else
                            {
                                controlledByAI = false;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the next action for this decision tick, based on the current target, the guard state
    /// and the cooldowns.
    /// </summary>
    public void aiHandle()
    {
        // Tutorial loop: pick a target, face it, guard after being hit, then either walk toward it
        // or hit it.
        if (tutorialAttackMode)
        {
            if (moving.target == null)
            {
                GetAggroTarget();
            }
            else
            {
                if (moving.target.moving != null)
                {
                    if (moving.target.moving.death)
                    {
                        GetAggroTarget();
                    }
                    else
                    {
                        searchTarget();

                        //Direccion
                        if ((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
                        {
                            flipCharacter();
                        }

                        // Guard starts only if damage was taken in the last 3 seconds, GuardCDT
                        // has run out, the character is not already covering, and a damage record
                        // exists.
                        if (lastTimeDamaged > Time.time - 3 && cdts.GuardCDT <= 0 && !moving.covering && (myLastDamageReceived != null && myLastDamageReceived.Count > 0))
                        {
                            stats.guardCounter = 0;
                            cdts.GuardCDT = 13;
                            moving.covering = true;
                            animador.SetBool("Guard", true);
                        }
                        else
                        {
                            if (moving.covering)
                            {
                                // GuardCDT is set to 13 and covering ends once it is 10 or less,
                                // so the guard is held while the cooldown drops by 3.
                                if (cdts.GuardCDT <= 10)
                                {
                                    moving.covering = false;
                                    stats.guardCounter = 0;
                                    animador.SetBool("Guard", false);
                                }
                            }
                            else
                            {
                                Vector2 direccion = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

                                // The direction is vertical when the target shares the column: Up
                                // if it is higher, Down otherwise, including the same tile.
                                // Example: self (2,1), target (2,3) gives Up; target (4,1) gives
                                // Right.
                                if (direccion.x == moving.posX)
                                {
                                    if (direccion.y > moving.posY)
                                    {
                                        attackDirection = InputController.InputDirection.Up;
                                    }
                                    else
                                    {
                                        attackDirection = InputController.InputDirection.Down;
                                    }

                                }
                                else
                                {
                                    if (direccion.x > moving.posX)
                                    {
                                        attackDirection = InputController.InputDirection.Right;
                                    }
                                    else
                                    {
                                        attackDirection = InputController.InputDirection.Left;
                                    }

                                }

                                // isNear(false) returning 0 means the target is not in reach, so
                                // the character walks toward it instead of attacking.
                                if (isNear(false) == 0)
                                {
                                    moving.AICharacterMove(true, false);
                                }
                                else
                                {
                                    if (cdts.AttackCDT <= 0)
                                    {
                                        FlipCharacter(attackDirection);
                                        animador.SetTrigger("Attack");
                                        // A basic attack blocks further attacks until AttackCDT,
                                        // set to 1.5, runs out.
                                        cdts.AttackCDT = 1.5f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Outside the tutorial, a new decision is made only when no animation is playing, or
            // while guarding so the guard can be dropped.
            if (!moving.isPerformingAction || moving.covering)
            {
                if (moving.target == null)
                {
                    GetAggroTarget();
                }
                else
                {

                    if (moving.target.moving != null)
                    {
                        if (skillSet.IsSynced())
                        {
                            // A sync link is broken when its target is held, dead or under
                            // expulsion, so the checks below fall back to re-syncing.
                            if (skillSet.syncTarget.holdByQuivaluin || skillSet.syncTarget.moving.death || skillSet.syncTarget.quivaluinExpulsionActive)
                            {
                                skillSet.syncTarget.quivaluinSynced = false;
                                skillSet.syncTarget = null;
                            }
                        }
                        // The same three conditions make the main target invalid, and a new aggro
                        // target is picked.
                        if (moving.target.moving.death || moving.target.holdByQuivaluin || moving.target.quivaluinExpulsionActive)
                        {
                            GetAggroTarget();
                        }
                        else
                        {
                            searchTarget();

                            //Direccion
                            if ((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
                            {
                                flipCharacter();
                            }

                            if (lastTimeDamaged > Time.time - 3 && cdts.GuardCDT <= 0 && !moving.covering && (myLastDamageReceived != null && myLastDamageReceived.Count > 0))
                            {
                                stats.guardCounter = 0;
                                cdts.GuardCDT = 13;
                                moving.covering = true;
                                animador.SetBool("Guard", true);
                            }
                            else
                            {
                                if (moving.covering)
                                {
                                    if (cdts.GuardCDT <= 10)
                                    {
                                        moving.covering = false;
                                        stats.guardCounter = 0;
                                        animador.SetBool("Guard", false);
                                    }
                                }
                                else
                                {
                                    List<CharacterController> activeAlliesAlive = new List<CharacterController>();
                                    bool isNextToPlayer = false;
                                    int playersInArea = 0;
                                    //Check de los personajes del area de Quivaluin
                                    List<Pair<int, int>> checkedTiles = skillSet.EffectSquare(1);


                                    //Destino sólo se activa si el jugador esta a un lado suyo.
                                    if (moving.facingRight)
                                    {
                                        // Destino needs the target on the same row, exactly one
                                        // tile ahead in the facing direction. Example: facing
                                        // right at (2,1), a target at (3,1) qualifies but one at
                                        // (1,1) does not.
                                        isNextToPlayer = moving.target.moving.posX == moving.posX + 1 && moving.target.moving.posY == moving.posY;
                                    }
                                    else
                                    {
                                        isNextToPlayer = moving.target.moving.posX == moving.posX - 1 && moving.target.moving.posY == moving.posY;
                                    }



                                    // Counts living characters of type "P" inside the square
                                    // returned by EffectSquare(1); three or more let the memorized
                                    // tiles be released.
                                    for (int i = 0; i < checkedTiles.Count; i++)
                                    {
                                        GameObject characterCheck = board.GetCharacterInTile(checkedTiles[i].First, checkedTiles[i].Second);
                                        if (characterCheck != null && characterCheck.GetComponent<CharacterController>() != null)
                                        {
                                            if (characterCheck.GetComponent<CharacterController>().typeCharacter == "P" && !characterCheck.GetComponent<CharacterController>().moving.death)
                                            {
                                                playersInArea++;
                                            }
                                        }
                                    }


                                    // Allies with hp above zero; Expulsión and Jaula del tiempo
                                    // need more than one of them alive.
                                    for (int i = 0; i < board.activeAllies.Count; i++)
                                    {
                                        if (board.activeAllies[i].stats.hp > 0)
                                        {
                                            activeAlliesAlive.Add(board.activeAllies[i]);
                                        }
                                    }

                                    Vector2 direccion = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

                                    if (direccion.x == moving.posX)
                                    {
                                        if (direccion.y > moving.posY)
                                        {
                                            attackDirection = InputController.InputDirection.Up;
                                        }
                                        else
                                        {
                                            attackDirection = InputController.InputDirection.Down;
                                        }

                                    }
                                    else
                                    {
                                        if (direccion.x > moving.posX)
                                        {
                                            attackDirection = InputController.InputDirection.Right;
                                        }
                                        else
                                        {
                                            attackDirection = InputController.InputDirection.Left;
                                        }

                                    }

                                    // Skills are tried in a fixed order, and every skill branch
                                    // needs ThinkCDT at zero or below. Because the unsynced branch
                                    // catches any tick where no sync exists, the later branches
                                    // only run while a sync target is set.
                                    if (!skillSet.TileMemorized && skillSet.usableSkill[6] && cdts.ThinkCDT <= 0) // Memoriza las 9 casillas
                                    {
                                        skillToUse = 6;
                                        animador.SetInteger("Skill", 1);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (skillSet.TileMemorized && skillSet.CanTeleportToMemorizedTile() && playersInArea >= 3 && skillSet.usableSkill[6] && cdts.ThinkCDT <= 0) //Libera las 9 casillas
                                    {
                                        skillToUse = 6;
                                        ExecuteSkill();
                                        cdts.ThinkCDT = 5;
                                        QuivSelloDesapareceSFX();
                                    }
                                    else if (!skillSet.IsSynced() && cdts.ThinkCDT <= 0)
                                    {
                                        animador.SetTrigger("Attack2");
                                        cdts.ThinkCDT = 1.5f;
                                    }
                                    else if (isNextToPlayer && skillSet.IsSynced() && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0) //Skill 0: Destino
                                    {
                                        skillToUse = 0;
                                        animador.SetInteger("Skill", 0);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (!expulsionUsed && activeAlliesAlive.Count > 1 && skillSet.IsSynced() && skillSet.usableSkill[3] && cdts.ThinkCDT <= 0) //Skill 3: Expulsión
                                    {
                                        skillToUse = 3;
                                        expulsionUsed = true;
                                        animador.SetInteger("Skill", 3);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (activeAlliesAlive.Count > 1 && skillSet.IsSynced() && skillSet.usableSkill[2] && cdts.ThinkCDT <= 0) //Skill 2: Jaula del tiempo.
                                    {
                                        skillToUse = 2;
                                        // Jaula del tiempo, Décima puerta and Encadenamiento all
                                        // use the same Skill animator value, 3, as Expulsión.
                                        animador.SetInteger("Skill", 3);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (skillSet.usableSkill[1] && cdts.ThinkCDT <= 0) //Skill 1: Décima puerta
                                    {
                                        skillToUse = 1;
                                        animador.SetInteger("Skill", 3);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (skillSet.usableSkill[5] && cdts.ThinkCDT <= 0) //Skill 5: Caida.
                                    {
                                        skillToUse = 5;
                                        animador.SetInteger("Skill", 2);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (skillSet.IsSynced() && skillSet.usableSkill[4] && cdts.ThinkCDT <= 0) //Skill 4: Encadenamiento
                                    {
                                        skillToUse = 4;
                                        animador.SetInteger("Skill", 3);
                                        cdts.ThinkCDT = 5;
                                    }
                                    else if (isNear(false) == 0)
                                    {
                                        moving.AICharacterMove(true, false);
                                    }
                                    else
                                    {
                                        if (cdts.AttackCDT <= 0)
                                        {
                                            FlipCharacter(attackDirection);
                                            animador.SetTrigger("Attack");
                                            cdts.AttackCDT = 1.5f;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //Damages and marks the tile next to the character in the attack direction
    public void ExecuteAttack()
    {
        // In tutorial attack mode the hit animation plays but no tile is damaged or marked.
        if (!tutorialAttackMode)
        {
            switch (attackDirection)
            {
                case InputController.InputDirection.Up:
                    board.tileDamage(moving.posX, moving.posY + 1, this, false);
                    board.signArea(moving.posX, moving.posY + 1, 1.2f, 1);

                    break;

                case InputController.InputDirection.Down:
                    board.tileDamage(moving.posX, moving.posY - 1, this, false);
                    board.signArea(moving.posX, moving.posY - 1, 1.2f, 1);
                    break;

                case InputController.InputDirection.Left:
                    board.tileDamage(moving.posX - 1, moving.posY, this, false);
                    board.signArea(moving.posX - 1, moving.posY, 1.2f, 1);

                    break;

                // Right and any other direction share this case. Example: at (3,2) with
                // attackDirection Left, tile (2,2) is damaged and marked with 1.2f and 1.
                default:
                    board.tileDamage(moving.posX + 1, moving.posY, this, false);
                    board.signArea(moving.posX + 1, moving.posY, 1.2f, 1);
                    break;
            }
        }
    }

    /// <summary>
    /// Performs the pending skill and clears the animator's Skill value to -1, so the same skill
    /// animation is not entered again.
    /// </summary>
    public void ExecuteSkill()
    {
        animador.SetInteger("Skill", -1);
        // Guarded by -1, so a second call for the same skill does nothing until a new skill is
        // chosen.
        if (skillToUse != -1)
        {
            switch (skillToUse)
            {
                case 2:
                    QuivJaulaGeneraSFX();
                    break;
                case 3:
                    QuivExpulsionSFX();
                    break;
                case 4:
                    QuivEncadenamientoSFX();
                    break;
            }

            // Every skill is run on the current main target with 0 as the second argument; only
            // skills 2, 3 and 4 play a sound first.
            skillSet.ExecuteSkill(skillToUse, 0, moving.target);
            skillToUse = -1;
        }
    }

    /// <summary>
    /// Links the current main target as the sync target, shows the Séptima puerta effect on it, and
    /// clears the Skill animator value.
    /// </summary>
    public void ExecuteSync()
    {
        skillSet.Synch(moving.target);
        gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SeptimaPuertaEffect(moving.target.transform);
        animador.SetInteger("Skill", -1);
    }

    /// <summary>
    /// Runs the wounded phase for timeToCount seconds of frame time, then refills hp and returns to
    /// Battle mode if the refilled hp is positive.
    /// </summary>
    IEnumerator PhaseTimeCounter(float timeToCount)
    {
        float timeCounter = 0;
        while (timeCounter < timeToCount)
        {
            // Once the wounded loop animation is reached, the Dead flag is cleared.
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("QuivaluinBattle_Wounded_Loop"))
            {
                animador.SetBool("Dead", false);
            }
            timeCounter += Time.deltaTime;
            yield return null;
        }

        //Restore life when phase has ended.
        stats.hp = stats.hpMax;
        expulsionUsed = false;
        if (stats.hp > 0)
        {
            animador.SetBool("Dead", false);
            animador.SetTrigger("SecondChance");
            qMode = QuivaluinMode.Battle;
            // Clearing death and phaseCoroutine lets a later drop to zero hp start a new wounded
            // phase.
            moving.death = false;
        }
        phaseCoroutine = null;
    }

    /// <summary>
    /// Plays the effect for the pending skill: skills 0, 2, 3 and 4 are placed on the sync target's
    /// transform and need one to be set, skill 5 is placed on this character, and skills 1 and 6
    /// show nothing.
    /// </summary>
    public void SyncAbilityVFX()
    {
        switch (skillToUse)
        {
            case 0:
                Debug.Log("QUIVALUIN LAUNCH DESTINY!!!");
                gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SincronyAbility(QuivaluinSkillsVFX.QuivaluinSyncAbilities.Destiny, skillSet.syncTarget.gameObject.transform);
                break;
            case 2:
                gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SincronyAbility(QuivaluinSkillsVFX.QuivaluinSyncAbilities.JaulaDelTiempo, skillSet.syncTarget.gameObject.transform);
                break;
            case 3:
                gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SincronyAbility(QuivaluinSkillsVFX.QuivaluinSyncAbilities.Expulsion, skillSet.syncTarget.gameObject.transform);
                break;
            case 4:
                gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SincronyAbility(QuivaluinSkillsVFX.QuivaluinSyncAbilities.Encadenamiento, skillSet.syncTarget.gameObject.transform);
                break;
            case 5:
                gameObject.transform.GetComponent<QuivaluinSkillsVFX>().SincronyAbility(QuivaluinSkillsVFX.QuivaluinSyncAbilities.TronoDeMaestria, transform);
                break;
        }
    }

    /// <summary>
    /// Lets other code order a skill: it marks the skill usable, stores it as pending and picks the
    /// animation, with 6 using Skill 1, 5 using Skill 2 and every other id using Skill 3.
    /// </summary>
    public override void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        skillSet.usableSkill[skillId] = true;
        skillToUse = skillId;
        if (skillId == 6)
        {
            animador.SetInteger("Skill", 1);
        }
        else
        {
            if (skillId == 5)
            {
                animador.SetInteger("Skill", 2);
            }
            else
            {
                animador.SetInteger("Skill", 3);
            }
        }
    }

    /// <summary>
    /// Each of these sound methods plays its clip through AudioController only when that clip is
    /// assigned on AudioBattle.baudio.
    /// </summary>
    public void QuivSeptimaPuertaSFX()
    {
        if (AudioBattle.baudio.quiv_septima_puerta)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_septima_puerta, true);
        }
    }
    public void QuivDestinoSFX()
    {
        if (AudioBattle.baudio.quiv_destino)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_destino, true);
        }
    }
    public void QuivJaulaGeneraSFX()
    {
        if (AudioBattle.baudio.quiv_jaula_genera)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_jaula_genera, true);
        }
    }
    public void QuivExpulsionSFX()
    {
        if (AudioBattle.baudio.quiv_expulsion)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_expulsion, true);
        }
    }
    public void QuivEncadenamientoSFX()
    {
        if (AudioBattle.baudio.quiv_encadenamiento)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_encadenamiento, true);
        }

    }
    public void QuivSelloGeneraSFX()
    {
        if (AudioBattle.baudio.quiv_sello_genera)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_sello_genera, true);
        }
    }
    public void QuivSelloDesapareceSFX()
    {
        if (AudioBattle.baudio.quiv_sello_desaparece)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_sello_desaparece, true);
        }
    }
    public void QuivComboSFX()
    {
        if (AudioBattle.baudio.quiv_combo)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_combo, true);
        }
    }
}
