/*
 * Drives one grid-board fighter every frame, for both player input and the built-in AI, with a
 * throwable trap system and skills started through the animator. Update first checks the combat
 * state and then refreshes shared state: death, shield display, the resurrect prompt and picking
 * up traps the character stands on. It then hands control to playerHandle when moving.active is
 * set, or to aiHandle at most every 0.2 seconds. Both handlers act by setting animator parameters
 * and cooldowns, and trap placement is split into steps: SelectTrap picks one of three slots,
 * UseTrap fires the ThrowTrap trigger, and ThrowTrap spawns the trap and records its tile. Trap
 * counts and the three position arrays are shared state that RegisterTrapPosition and
 * UnregisterTrapPosition keep in step, with (-1, -1) marking an empty entry, and the trailing
 * methods wrap sound playback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds on CharacterController, whose board, moving, stats, animador, cdts, myInput and
/// attackDirection members this class reads and writes throughout. Positions are integer tile
/// indices into board.tiles: posX is checked against tilesX and posY against tilesY, and neighbours
/// are always reached by adding or subtracting one on a single axis.
/// </summary>
public class StalosController: CharacterController

{
    public float[] tiemposAnimacion;
    public int colaCombosIndice;
    public int iterador;
    public int islot;
    private Vector3 posInitValred;


    public GameObject catTemp;
    public GameObject cloneTemp;
    public GameObject myClone;
    public GameObject myDarnip;

    protected float startAttackTime = 0;
    protected float delayToStartCharge = 1f;
    protected float maxTimeCharging = 5f;
    /// <summary>
    /// Gate for StalosAKeyUp: the charged release fires only while this is true, and that release
    /// clears it again together with isCharging.
    /// </summary>
    protected bool initAttack = false;
    /// <summary>
    /// Cleared whenever control passes between player and AI and when ResetByDamage runs, so a
    /// press held across either change is dropped rather than carried over.
    /// </summary>
    protected bool Apressed = false;
    protected bool isCharging = false;
    /// <summary>
    /// Weapon snapshot taken in Start. Update compares it by reference with stats.equipedWeapon
    /// each frame and, when they differ, rebuilds the trap counters and the three position arrays
    /// for the new weapon.
    /// </summary>
    private WeaponItemData currentWeaponEquiped;

    //Trap system
    public int[] trapsCounter;
    /// <summary>
    /// Selected trap slot: -1 for none, otherwise 0, 1 or 2, indexing trapsCounter and the matching
    /// position array. SelectTrap toggles it, ThrowTrap clears it when the slot runs out or under
    /// AI control, and while it is not -1 the next attack input throws a trap instead of attacking.
    /// </summary>
    public int trapSelection;
    private float chargedEffectCD = 1f;
    /// <summary>
    /// Created in Start with this board and character. It holds skill costs, unlock state, ammo,
    /// passive triggers and voidStabLevel, and it runs the actual skill effects when the Execute
    /// methods below call it.
    /// </summary>
    public StalosSkills skillSet;
    public Transform arma;
    public Transform manoIzquieda;
    /// <summary>
    /// Its child particle system is played by ChargedAttackEffect at most once, because
    /// chargedEffectUsed latches after the first play and, being private, is set back by nothing in
    /// this class.
    /// </summary>
    public GameObject chargedAttackEffect;
    private bool chargedEffectUsed = false;
    protected bool aiShooting = false;
    protected bool aiWantToStopShooting = false;

    /// <summary>
    /// Tiles of placed traps, one array per slot, each sized to that slot's trap amount on the
    /// weapon. Empty entries hold (-1, -1) instead of the default (0, 0), which is a real tile.
    /// Occupied entries stay packed at the front because UnregisterTrapPosition shifts later
    /// entries down after a removal.
    /// </summary>
    public Vector2[] firstTrapPosition;
    public Vector2[] secondTrapPosition;
    public Vector2[] thirdTrapPosition;

    public GameObject staticOrbPrefab;
    /// <summary>
    /// While this is set, the AI does not offer the token-0 Alfil skill; its first-skill check
    /// passes only when this is null.
    /// </summary>
    public GameObject staticOrbInstance;
    public GameObject estelaQuebradizaPrefab;
    public GameObject sharpStarPrefab;
    /// <summary>
    /// A non-null instance stops the AI from choosing the token-2 Reina skill, in addition to that
    /// skill's target check.
    /// </summary>
    public GameObject sharpStarInstance;
    /// <summary>
    /// These flags let the AI avoid recasting an effect that is still running: highTensionActive
    /// blocks the token-0 Reina skill, defensiveStreamActive the token-1 Torre skill,
    /// imantationActive the token-2 Torre skill and estelaQuebradizaActive the token-2 Alfil skill.
    /// </summary>
    public bool highTensionActive;
    /// <summary>
    /// Also cleared on a real death, right after the wind shield VFX is destroyed.
    /// </summary>
    public bool defensiveStreamActive;
    public int defensiveStreamCounter;
    public bool imantationActive;
    /// <summary>
    /// While true, the player path and several AI paths instantiate estelaQuebradizaPrefab on the
    /// current tile whenever that tile has no stalosTrap, before moving on. Update's trap pickup
    /// skips those objects because they carry a StalosEstelaQuebradiza component.
    /// </summary>
    public bool estelaQuebradizaActive;
    public GameObject choqueVacioPrefab;
    





    /// <summary>
    /// Unity start-up. It prepares the base character, the skill set and the trap bookkeeping
    /// before the first Update, which relies on skillSet and the three position arrays already
    /// existing.
    /// </summary>
    protected void Start()
    {
        initCharacter();
        // Stored in the base field as a StalosSkillsVFX; Update casts it back to that type to
        // reach DestroyWindShield on death.
        skillVFX = GetComponent<StalosSkillsVFX>();
        colaCombosIndice = 0;
        initUI();
        // Must exist before Update runs, since Update writes skillSet.voidStabLevel on every frame
        // spent idle, damaged or stunned.
        skillSet = new StalosSkills(board, this);

        startAttackTime = 0f;

        initAttack = false;
        Apressed = false;
        isCharging = false;

        //Traps
        trapsCounter = new int[3];
        // Starting counts come from the equipped weapon, one count per slot.
        trapsCounter[0] = stats.equipedWeapon.trap1Ammount;
        trapsCounter[1] = stats.equipedWeapon.trap2Ammount;
        trapsCounter[2] = stats.equipedWeapon.trap3Ammount;
        // Taken after the counts are read, so the first Update sees the same weapon and does not
        // rebuild the traps.
        currentWeaponEquiped = stats.equipedWeapon;

        // Each array gets exactly as many entries as its slot has traps. RegisterTrapPosition
        // decrements a count only when it fills an empty entry, and UnregisterTrapPosition
        // increments it only when it clears one, so count plus occupied entries stays equal to the
        // length: with trap1Ammount 3, placing two traps leaves trapsCounter[0] at 1 and two
        // occupied entries.
        firstTrapPosition = new Vector2[trapsCounter[0]];
        secondTrapPosition = new Vector2[trapsCounter[1]];
        thirdTrapPosition = new Vector2[trapsCounter[2]];
        // The weapon model, when there is one, is parented to weaponSpawnPoint with zero local
        // position and identity rotation, so it sits exactly on that point and follows it as the
        // character animates.
        GameObject weaponModel = this.stats.GetWeaponModel();
        if (weaponModel != null)
        {
            GameObject weapon = GameObject.Instantiate(weaponModel);
            weapon.transform.SetParent(this.weaponSpawnPoint.transform);
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;
        }
        // Mark every entry empty. An unset Vector2 would be (0, 0), a valid corner tile, which
        // GetNearestUsedTrap and UnregisterTrapPosition would then treat as a placed trap.
        for (int i = 0; i < firstTrapPosition.Length; i++)
        {
            firstTrapPosition[i] = new Vector2(-1, -1);
        }
        for (int i = 0; i < secondTrapPosition.Length; i++)
        {
            secondTrapPosition[i] = new Vector2(-1, -1);
        }
        for (int i = 0; i < thirdTrapPosition.Length; i++)
        {
            thirdTrapPosition[i] = new Vector2(-1, -1);
        }
        // No slot selected, so the first attack input is an ordinary attack.
        trapSelection = -1;
       

        // Starts flagged as player-controlled, so the first aiHandle call runs its reset of
        // animator inputs and guard before acting.
        controlledByAI = false;
        // In a boss fight whose first active enemy is a boss tagged Germaspora, aggro is pointed
        // at that boss from the start, provided the aggro counter exists.
        if (board.boss && board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0].boss && board.activeEnemies[0].tag == "Germaspora" && this.aggroCounter != null)
        {
            this.SetAggroTarget(board.activeEnemies[0]);
        }
                
    }

    /// <summary>
    /// Per-frame driver. Outside combat it only handles the victory pose. In combat it refreshes
    /// shared state in a fixed order (weapon swap, hp clamp, death, busy flag, shield, resurrect
    /// prompt, trap pickup) and only then dispatches to playerHandle or aiHandle and ticks the
    /// cooldowns, so both handlers always see this frame's flags.
    /// </summary>
    protected virtual void Update()
    {
        // Combat continues while enemies remain, or while a mirror machine was instantiated and
        // its puzzle is still incomplete; in every other case only the victory branch at the end
        // runs.
        if (board.numEnemy > 0 || (board.instantiateMachine && !board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted))
        {





            // Reaching the damage, stun-loop or idle state hides the sword VFX and drops
            // voidStabLevel to 0, so an interrupted void-stab channel starts again from zero the
            // next time.
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("DamageState") ||
                animador.GetCurrentAnimatorStateInfo(0).IsName("StunState_Loop") ||
                animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                gameObject.GetComponent<StalosSkillsVFX>().DisappearSword();
                skillSet.voidStabLevel = 0;
            }

            // A weapon change outside a game reset reloads the three counts from the new weapon
            // and passes each still-recorded trap tile to UnregisterTrapPosition. The arrays are
            // then recreated at the new sizes and filled with (-1, -1).
            if (currentWeaponEquiped != null && currentWeaponEquiped != stats.equipedWeapon && !board.GCP.gameReseting)
            {
                currentWeaponEquiped = stats.equipedWeapon;
                trapsCounter[0] = stats.equipedWeapon.trap1Ammount;
                trapsCounter[1] = stats.equipedWeapon.trap2Ammount;
                trapsCounter[2] = stats.equipedWeapon.trap3Ammount;
                for (int i = 0; i < firstTrapPosition.Length; i++)
                {
                    // An entry counts as placed only when neither coordinate is -1.
                    if (firstTrapPosition[i].x != -1 && firstTrapPosition[i].y != -1)
                    {
                        UnregisterTrapPosition(new Vector2(firstTrapPosition[i].x, firstTrapPosition[i].y), 0);
                    }
                }
                for (int i = 0; i < secondTrapPosition.Length; i++)
                {
                    if (secondTrapPosition[i].x != -1 && secondTrapPosition[i].y != -1)
                    {
                        UnregisterTrapPosition(new Vector2(secondTrapPosition[i].x, secondTrapPosition[i].y), 0);
                    }
                }
                for (int i = 0; i < thirdTrapPosition.Length; i++)
                {
                    if (thirdTrapPosition[i].x != -1 && thirdTrapPosition[i].y != -1)
                    {
                        UnregisterTrapPosition(new Vector2(thirdTrapPosition[i].x, thirdTrapPosition[i].y), 0);
                    }
                }
                // The new sizes are the counts just reloaded from the new weapon.
                firstTrapPosition = new Vector2[trapsCounter[0]];
                secondTrapPosition = new Vector2[trapsCounter[1]];
                thirdTrapPosition = new Vector2[trapsCounter[2]];
                for (int i = 0; i < firstTrapPosition.Length; i++)
                {
                    firstTrapPosition[i] = new Vector2(-1, -1);
                }
                for (int i = 0; i < secondTrapPosition.Length; i++)
                {
                    secondTrapPosition[i] = new Vector2(-1, -1);
                }
                for (int i = 0; i < thirdTrapPosition.Length; i++)
                {
                    thirdTrapPosition[i] = new Vector2(-1, -1);
                }
            }
            // Negative hp is clamped to 0 so the death check below and any display see exactly
            // zero.
            if (stats.hp < 0)
                stats.hp = 0;

            // Nothing past this point runs until the board's start-of-combat countdown has reached
            // zero.
            if (board.startCombatCDT <= 0)
            {
                // The !moving.death condition keeps this block from running again once the
                // character is marked dead, even though hp stays at 0.
                if (stats.hp <= 0 && !moving.death)
                {
                    // A guarding character drops its guard first, so the Guard animator flag is
                    // not left on.
                    if (moving.covering)
                    {
                        moving.covering = false;
                        animador.SetBool("Guard", false);
                    }
                    // In the tutorial, reaching zero hp refills hp to hpMax and shows a dialogue
                    // instead of killing the character.
                    if (board != null && board.tutorialMode)
                    {
                        stats.hp = stats.hpMax;
                        board.ShowDialogue("PJ_STA", "TUT_BER_00", true);
                    }
                    else
                    {
                        // On a real death the wind shield VFX and the defensive stream are ended,
                        // and the active hold is released. Only one hold is released here, and
                        // Quivaluin's is checked first.
                        Death();
                        ((StalosSkillsVFX)skillVFX).DestroyWindShield();
                        defensiveStreamActive = false;
                        if (holdByQuivaluin)
                        {
                            // Hold effects are located by their instantiated clone names among
                            // this character's children; the hold handling further down repeats
                            // the same lookups.
                            gameObject.transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
                            holdByQuivaluin = false;
                        }
                        else if (holdByIvanquil)
                        {
                            gameObject.transform.Find("CadenasDisruptivasPS(Clone)").GetComponent<CadenasDisruptivasEffect>().EndChains();
                            holdByIvanquil = false;
                        }
                    }
                }

                // While quivaluinExpulsionActive is set the character neither acts nor ticks
                // cooldowns.
                if (!quivaluinExpulsionActive)
                {
                    //Check if animator commands that the character is performing an action, or if the character is already performing an action
                    if (board.boardMode == BoardController.syncMode.Off)
                    {
                        // Input, AI and cooldowns run only when the board's sync mode is Off. Busy
                        // means not in IdleState, in a transition, or walking, and a
                        // non-controllable character is never busy by this rule. Both handlers
                        // refuse new actions while the flag is true.
                        moving.isPerformingAction = ((!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0)) || moving.isMoving) && moving.controllableCharacter;

                        // The hexagon shield follows the animator as well as the guard flag. It
                        // shows only while covering and actually in GuardState, so it stays hidden
                        // during the transitions into and out of guard and whenever the character
                        // is not covering.
                        if (moving.covering && shieldInstance != null)
                        {
                            if (animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState"))
                            {
                                shieldInstance.GetComponent<HexagonShield>().AppearShield();
                            }
                            else
                            {
                                shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                            }
                        }
                        else if (shieldInstance != null)
                        {
                            shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                        }
                        //decide which input should use the player my calling a function containing the playerHandle
                        //if the player is in control of this character
                        //Added 'AudioController.current.musicAudio[16].isPlaying' check to arena.
                        if (board.GCP.gameBattle && !board.GCP.gamePaused && !AudioController.current.musicAudio[4].isPlaying && !AudioController.current.musicAudio[16].isPlaying)
                        {
                            // Reached only while the battle runs, the game is not paused and
                            // neither music track 4 nor track 16 is playing. Because the cooldown
                            // tick is inside this block, cooldowns freeze too while either track
                            // plays. UseMachineMode runs on every frame that gets here, dead or
                            // alive.
                            UseMachineMode();

                            // While dead and not held by Ivanquil, the resurrect prompt is
                            // removed. This tile's content, refGaOb and typeContent are then
                            // copied into the neighbouring tile in attackDirection if that tile is
                            // free, and the current tile keeps its own values.
                            if (moving.death)
                            {
                                if (!holdByIvanquil)
                                {
                                    //Destroy the resurrect user interface
                                    if (resUIInstance != null)
                                    {
                                        GameObject.Destroy(resUIInstance);
                                    }
                                    // Each of the four directions first checks that the neighbour
                                    // is free; a None direction copies nothing.
                                    if (attackDirection == InputController.InputDirection.Right)
                                    {
                                        if (board.freeTile((moving.posX + 1), moving.posY))
                                        {
                                            board.tiles[(moving.posX + 1), moving.posY].content = board.tiles[moving.posX, moving.posY].content;
                                            board.tiles[(moving.posX + 1), moving.posY].refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                                            board.tiles[(moving.posX + 1), moving.posY].typeContent = board.tiles[moving.posX, moving.posY].typeContent;
                                        }
                                    }
                                    else if (attackDirection == InputController.InputDirection.Left)
                                    {
                                        if (board.freeTile((moving.posX - 1), moving.posY))
                                        {
                                            board.tiles[(moving.posX - 1), moving.posY].content = board.tiles[moving.posX, moving.posY].content;
                                            board.tiles[(moving.posX - 1), moving.posY].refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                                            board.tiles[(moving.posX - 1), moving.posY].typeContent = board.tiles[moving.posX, moving.posY].typeContent;
                                        }
                                    }
                                    else if (attackDirection == InputController.InputDirection.Up)
                                    {
                                        if (board.freeTile(moving.posX, (moving.posY + 1)))
                                        {
                                            board.tiles[moving.posX, (moving.posY + 1)].content = board.tiles[moving.posX, moving.posY].content;
                                            board.tiles[moving.posX, (moving.posY + 1)].refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                                            board.tiles[moving.posX, (moving.posY + 1)].typeContent = board.tiles[moving.posX, moving.posY].typeContent;
                                        }
                                    }
                                    else if (attackDirection == InputController.InputDirection.Down)
                                    {
                                        if (board.freeTile(moving.posX, (moving.posY - 1)))
                                        {
                                            board.tiles[moving.posX, (moving.posY - 1)].content = board.tiles[moving.posX, moving.posY].content;
                                            board.tiles[moving.posX, (moving.posY - 1)].refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                                            board.tiles[moving.posX, (moving.posY - 1)].typeContent = board.tiles[moving.posX, moving.posY].typeContent;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                //Prevent the negative values of the echo
                                if (stats.energy <= 0)
                                    stats.energy = 0;

                                //Prevent stats from exceed the values specified in their limits
                                if (stats.hp > stats.hpMax) stats.hp = stats.hpMax;

                                // The resurrect prompt appears 3 units above the character,
                                // parented to the board, only for a player-controlled character
                                // standing still next to a fallen comrade. It is removed once no
                                // comrade is near or the AI takes over, and a moving character
                                // keeps a prompt that already exists.
                                if (FallenComradeNear() && resUIInstance == null && !controlledByAI && !moving.isMoving)
                                {
                                    if (resUIInstance == null && resUIPrefab != null)
                                    {
                                        resUIInstance = GameObject.Instantiate(resUIPrefab, transform.localPosition, Quaternion.identity);
                                        resUIInstance.transform.position = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 3f, gameObject.transform.position.z);
                                        resUIInstance.transform.SetParent(this.board.transform);
                                    }
                                }
                                else
                                {
                                    if (resUIInstance != null)
                                    {
                                        if (!FallenComradeNear() || controlledByAI)
                                        {
                                            Destroy(resUIInstance);
                                        }
                                    }
                                }
                                // Skills are blocked while the character is nullified or frozen.
                                // The flag is recomputed every frame and read by both handlers.
                                canUseSkills = !HasAlteredState(CharacterConds.enumsStatus.nullified) && !HasAlteredState(CharacterConds.enumsStatus.frozen);
                                // Standing on a tile with a thrown trap picks it up. If the tile's
                                // trap type is a slot index from 0 to 2, the count and position
                                // array are restored; then the object is destroyed and the tile
                                // cleared. Estela objects, which the character drops on its own
                                // tile, are excluded from this pickup.
                                if (board.tiles[moving.posX, moving.posY].stalosTrap != null && board.tiles[moving.posX, moving.posY].stalosTrap.GetComponent<StalosEstelaQuebradiza>() == null)
                                {
                                    if (board.tiles[moving.posX, moving.posY].stalosTrapType >= 0 && board.tiles[moving.posX, moving.posY].stalosTrapType < 3)
                                    {
                                        UnregisterTrapPosition(new Vector2(moving.posX, moving.posY), board.tiles[moving.posX, moving.posY].stalosTrapType);
                                    }
                                    // Clearing the tile stops this block from running again on the
                                    // next frame.
                                    Destroy(board.tiles[moving.posX, moving.posY].stalosTrap);
                                    board.tiles[moving.posX, moving.posY].stalosTrap = null;
                                    board.tiles[moving.posX, moving.posY].stalosTrapType = -1;
                                }


                                //Check if the player is able to flip th character
                                if (!moving.isPerformingAction)
                                {
                                    // Pending attackDown or attackUp flags are cleared whenever
                                    // the character is idle, and it is re-faced to the horizontal
                                    // side it already faces.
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

                                
                                //if player can act and is not in a test scene
                                if (!board.testMode)
                                {
                                    // In tutorial mode nothing is dispatched while the tutorial is
                                    // paused.
                                    if (!board.tutorialMode || (board.tutorialMode && !board.tutorialPause))
                                    {
                                        // A held character gets no input and no AI turn.
                                        // Quivaluin's cage ends when the target is dead. Either
                                        // hold ends once ivanquilChainsHealth is 0 or less, which
                                        // also clears the FreezedDamage animator flag.
                                        if (holdByIvanquil || holdByQuivaluin)
                                        {
                                            if (holdByQuivaluin && moving.target.moving.death)
                                            {
                                                gameObject.transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
                                                holdByQuivaluin = false;
                                            }
                                            if (ivanquilChainsHealth <= 0)
                                            {
                                                if (holdByIvanquil)
                                                {
                                                    gameObject.transform.Find("CadenasDisruptivasPS(Clone)").GetComponent<CadenasDisruptivasEffect>().EndChains();
                                                }
                                                else
                                                {
                                                    gameObject.transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().StopEffect();
                                                }
                                                holdByIvanquil = false;
                                                holdByQuivaluin = false;
                                                animador.SetBool("FreezedDamage", false);
                                            }
                                        }
                                        else if (moving.active)
                                        {
                                            // An active character is driven by the player. An
                                            // inactive one is driven by the AI, except while its
                                            // target is a Lorunc in shadow mode, when it does
                                            // nothing.
                                            playerHandle();
                                        }
                                        else if (!(moving.target != null && moving.target.tag == "Lorunc" && moving.target.GetComponent<LoruncController>().inShadowMode))
                                        {
                                            // The AI runs only after RoundCDT has expired, and
                                            // RoundCDT is then forced to 0.2, replacing any value
                                            // aiHandle set. The AI therefore decides at most about
                                            // five times per second.
                                            if (cdts.RoundCDT <= 0)
                                            {
                                                aiHandle();
                                                cdts.RoundCDT = 0.2f;
                                            }
                                        }
                                    }
                                }
                                

                                // Cooldown timers tick only for a living character on frames that
                                // reach this point.
                                cdts.cooldowns();
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Outside combat, the busy flag is recomputed without the controllable check. The
            // first idle frame in victory mode for a living character triggers the Victory
            // animation once, guarded by victoryPose, and hides the shield and the sword.
            moving.isPerformingAction = (!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0)) || moving.isMoving;
            if (!moving.isPerformingAction && board.GCP.victoryMode && !moving.death && !victoryPose)
            {
                victoryPose = true;
                animador.SetTrigger("Victory");
                shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                gameObject.GetComponent<StalosSkillsVFX>().DisappearSword();
                
            }
        }
    }

    /// <summary>
    /// One AI decision. It first makes sure there is a usable target, then checks which skills have
    /// worthwhile targets and which enemies are near, and decides whether to flee. Finally it picks
    /// one action in priority order: escape, skill 0, skill 1, skill 2, trap throw, trap choice,
    /// walking to a placed trap, then movement or attack on the round timer.
    /// </summary>
    public void aiHandle()
    {
        // On the first call after player control, the animator inputs, the A-press flag and the
        // guard are cleared, so nothing the player started carries into AI control.
        if (!controlledByAI)
        {
            animador.ResetTrigger("Attack");
            animador.SetInteger("Skill", -1);
            animador.SetBool("Aim", false);
            animador.SetBool("Charged", false);
            Apressed = false;

            if (moving.covering)
            {
                moving.covering = false;
                animador.SetBool("Guard", false);
            }
            controlledByAI = true;
        }
        
        // A missing, dead or tornado-flying target, or an Odritum with its bulwark up, is replaced
        // by a new aggro target, and nothing else happens on this call.
        if (moving.target == null || (moving.target != null && (moving.target.moving.death || moving.target.tornadoFlyActive || (moving.target.tag == "Odritum" && moving.target.GetComponent<OdritumController>().bulwarkActive))) )
        {
            GetAggroTarget();
        }
        else if (moving.target != null && moving.target.tag == "Proguros" && moving.target.GetComponent<ProgurosController>().EruptionMode)
        {
            // Against a Proguros in eruption mode the AI moves to row 3 at the edge away from it.
            // With tilesX 8, a target at column 5 (more than 4) sends it to (0, 3), and a target
            // at column 4 sends it to (7, 3).
            if (moving.target.moving.posX > (board.tilesX / 2))
            {
                moving.AICharacterMoveToPosition(new Vector2(0, 3));
            }else
            {
                moving.AICharacterMoveToPosition(new Vector2(board.tilesX - 1, 3));
            }
                
        }
        else
        {
            // Normal turn: refresh the target, then gather the state the decision needs.
            searchTarget();
            List<CharacterController> nearbyTargets = new List<CharacterController>();
            // True when any slot still has at least one trap in hand.
            bool traps_available = trapsCounter[0] > 0 || trapsCounter[1] > 0 || trapsCounter[2] > 0;
            List<CharacterController> nearbyTargetsToGermia = new List<CharacterController>();
            List<CharacterController> nearbyTeam = new List<CharacterController>();
            aiWantToStopShooting = false;
            bool canUseFirstSkill = false;
            bool canUseSecondSkill = false;
            bool canUseThirdSkill = false;

            // Called before the flee logic below, which reads galinaTrapAvailable and
            // nearGalinaTrapX/Y.
            GetNearestGalinaTrap();

            //INICIO Comprobaciones de si los objetivos de las habilidades son validos
            List<Pair<int, int>> firstEffectSkill = new List<Pair<int, int>>();
            // The skill-0 check depends on the equipped token. Area tokens count the tiles whose
            // typeContent is E inside the skill's pattern and need more than one, so a single
            // enemy in range is not enough. A token with no branch here leaves the skill
            // unavailable.
            if (stats.equipedTokens[0] == Skill.SkillToken.Peon)
            {
                firstEffectSkill = this.skillSet.EffectLane(3, 0, false);
                int targets = 0;
                for (int i = 0; i < firstEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(firstEffectSkill[i].First, firstEffectSkill[i].Second) && this.board.tiles[firstEffectSkill[i].First, firstEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseFirstSkill = targets > 1;
            }
            else if (stats.equipedTokens[0] == Skill.SkillToken.Alfil)
            {
                // Only one static orb at a time: the skill is offered only while no orb instance
                // exists.
                if (this.staticOrbInstance == null)
                {
                    canUseFirstSkill = true;
                }
                else
                {
                    canUseFirstSkill = false;
                }
            }
            else if (stats.equipedTokens[0] == Skill.SkillToken.Caballo)
            {
                // A fixed seven-tile zigzag ahead of the character, mirrored on X by facing. Its
                // first tile, directly above the character, is the same on both sides. Facing
                // right from (2, 2) it checks (2,3), (3,2), (4,1), (5,2), (6,3), (7,2) and (8,1),
                // and ValidTile drops any tile past the board edge.
                if (this.moving.facingRight)
                {
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 0, moving.posY + 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 1, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 2, moving.posY - 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 3, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 4, moving.posY + 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 5, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 6, moving.posY - 1));
                }
                else
                {
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX + 0, moving.posY + 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 1, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 2, moving.posY - 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 3, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 4, moving.posY + 1));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 5, moving.posY + 0));
                    firstEffectSkill.Add(new Pair<int, int>(moving.posX - 6, moving.posY - 1));
                }
                int targets = 0;
                for (int i = 0; i < firstEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(firstEffectSkill[i].First, firstEffectSkill[i].Second) && this.board.tiles[firstEffectSkill[i].First, firstEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseFirstSkill = targets > 1;
            }
            else if (stats.equipedTokens[0] == Skill.SkillToken.Reina)
            {
                // Offered only while highTensionActive is off.
                canUseFirstSkill = !this.highTensionActive;
            }

            List<Pair<int, int>> secondEffectSkill = new List<Pair<int, int>>();
            // Skill 1 follows the same rule: a token without a branch, or a pattern with fewer
            // than two enemy tiles, leaves it unavailable.
            if (stats.equipedTokens[1] == Skill.SkillToken.Peon)
            {
                secondEffectSkill = this.skillSet.EffectLane(2, 1, true);
                int targets = 0;
                for (int i = 0; i < secondEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(secondEffectSkill[i].First, secondEffectSkill[i].Second) && this.board.tiles[secondEffectSkill[i].First, secondEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseSecondSkill = targets > 1;
            }
            else if (stats.equipedTokens[1] == Skill.SkillToken.Caballo)
            {
                // The Caballo variant needs one living enemy character in the tile directly in
                // front, found through GetCharacterInTile rather than through typeContent.
                int direction = 0;
                if (moving.facingRight)
                {
                    direction = 1;
                }
                else
                {
                    direction = -1;
                }
                GameObject goEnemy = board.GetCharacterInTile(moving.posX + direction, moving.posY);
                if (goEnemy != null && goEnemy.GetComponent<CharacterController>() != null && goEnemy.GetComponent<CharacterController>().typeCharacter == "E" && !goEnemy.GetComponent<CharacterController>().moving.death)
                {
                    canUseSecondSkill = true;
                }
            }
            else if (stats.equipedTokens[1] == Skill.SkillToken.Torre)
            {
                // Offered only while the defensive stream is not running.
                canUseSecondSkill = !this.defensiveStreamActive;
            }
            else if (stats.equipedTokens[1] == Skill.SkillToken.Reina)
            {
                // A radius-1 square from EffectSquare, again needing at least two enemy tiles.
                secondEffectSkill = this.skillSet.EffectSquare(1);
                int targets = 0;
                for (int i = 0; i < secondEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(secondEffectSkill[i].First, secondEffectSkill[i].Second) && this.board.tiles[secondEffectSkill[i].First, secondEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseSecondSkill = targets > 1;
            }

            List<Pair<int, int>> thirdEffectSkill = new List<Pair<int, int>>();
            // The Peon variant checks the front column from EffectFrontColumn plus the column two
            // steps ahead, rows posY - 1 to posY + 1. Like the others it needs more than one enemy
            // tile.
            if (stats.equipedTokens[2] == Skill.SkillToken.Peon)
            {
                thirdEffectSkill = this.skillSet.EffectFrontColumn(1, this.moving.facingRight);
                if (this.moving.facingRight)
                {
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX + 2, moving.posY));
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX + 2, moving.posY + 1));
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX + 2, moving.posY - 1));
                }
                else
                {
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX - 2, moving.posY));
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX - 2, moving.posY + 1));
                    thirdEffectSkill.Add(new Pair<int, int>(moving.posX - 2, moving.posY - 1));
                }
                int targets = 0;
                for (int i = 0; i < thirdEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(thirdEffectSkill[i].First, thirdEffectSkill[i].Second) && this.board.tiles[thirdEffectSkill[i].First, thirdEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseThirdSkill = targets > 1;
            }
            else if (stats.equipedTokens[2] == Skill.SkillToken.Alfil)
            {
                // Offered only while no estela is active.
                canUseThirdSkill = !this.estelaQuebradizaActive;
            }
            else if (stats.equipedTokens[2] == Skill.SkillToken.Torre)
            {
                // Offered only while imantation is off.
                canUseThirdSkill = !this.imantationActive;
            }
            else if (stats.equipedTokens[2] == Skill.SkillToken.Reina)
            {
                // Needs two or more enemy tiles from EffectAllLane and no sharp star already out.
                thirdEffectSkill = this.skillSet.EffectAllLane(1, true);
                int targets = 0;
                for (int i = 0; i < thirdEffectSkill.Count; i++)
                {
                    if (this.board.ValidTile(thirdEffectSkill[i].First, thirdEffectSkill[i].Second) && this.board.tiles[thirdEffectSkill[i].First, thirdEffectSkill[i].Second].typeContent == "E")
                    {
                        targets++;
                    }
                }
                canUseThirdSkill = targets > 1 && this.sharpStarInstance == null;
            }
            // Every skill must also be unlocked in the skill set, whatever its targets.
            canUseFirstSkill = canUseFirstSkill && this.skillSet.UnlockedSkill(0);
            canUseSecondSkill = canUseSecondSkill && this.skillSet.UnlockedSkill(1);
            canUseThirdSkill = canUseThirdSkill && this.skillSet.UnlockedSkill(2);
            //FIN Comprobaciones de si los objetivos de las habilidades son validos

            Vector2 nearTrapPosition = GetNearestUsedTrap();
            // Scans active enemies whose typeCharacter differs from this one. Those within
            // distance 1 go into nearbyTargets, which allows the trap choice. Those at distance 1
            // whose column and row both differ by exactly one from this character go into
            // nearbyTeam, which drives the flee logic.
            for (int it = 0; it < board.activeEnemies.Count; it++)
            {
                if (board.activeEnemies[it].typeCharacter != typeCharacter)
                {
                    if (board.activeEnemies[it].moving != null && board.activeEnemies[it].moving.target == this &&
                    board.activeEnemies[it].tag != "Germaspora")
                    {
                        nearbyTargetsToGermia.Add(board.activeEnemies[it]);
                    }
                    // This is the base class's distance to a character; the trap search uses
                    // moving.CalculateDistance on tile positions instead.
                    int distance = CalculateDistance(board.activeEnemies[it]);
                    if (distance <= 1)
                    {
                        nearbyTargets.Add(board.activeEnemies[it]);
                        if (distance == 1)
                        {
                            if (board.activeEnemies[it].moving.posX == moving.posX - 1 || board.activeEnemies[it].moving.posX == moving.posX + 1)
                            {
                                if (board.activeEnemies[it].moving.posY == moving.posY - 1 || board.activeEnemies[it].moving.posY == moving.posY + 1)
                                {
                                    nearbyTeam.Add(board.activeEnemies[it]);
                                }
                            }
                        }
                    }
                }
            }

            // Counts the nearbyTeam members that are currently targeting this character.
            int nearbyTargetsToGermiaCount = 0;
            for (int it = 0; it < nearbyTeam.Count; it++)
            {
                if (nearbyTeam[it].moving.target == this)
                {
                    nearbyTargetsToGermiaCount++;
                }
            }

            //Decide whether to run away or not
            if (moving.aiNeedToRunAway)
            { // If the AI is running away, it must check the skills and the leftover enemies
                // Fleeing stops once at most one nearbyTeam enemy remains, unless hp is under a
                // quarter of hpMax and galinaTrapAvailable is set. Stopping also clears foundWay
                // and picks a new aggro target.
                if (nearbyTeam.Count <= 1)
                {
                    if (!(stats.hp < stats.hpMax * 0.25f && galinaTrapAvailable))
                    {
                        moving.aiNeedToRunAway = false;
                        moving.foundWay = false;
                        GetAggroTarget();
                    }
                }
            }
            else
            { // If the AI is not running away, it must decide if it has to run away
                // Flight starts only when CanRunAway allows it and either two or more nearbyTeam
                // enemies target this character, or hp is below 25% with a nearbyTeam enemy
                // present or galinaTrapAvailable set. With hpMax 200, hp 45 is under the 50
                // threshold.
                moving.aiNeedToRunAway = CanRunAway() && (
                        (nearbyTargetsToGermiaCount > 1) ||
                        (stats.hp < stats.hpMax * 0.25f && nearbyTeam.Count > 0) ||
                        (stats.hp < stats.hpMax * 0.25f && galinaTrapAvailable)
                );
            }



            // An escape already in progress comes before everything else; it takes another step
            // whenever RoundCDT allows.
            if (moving.aiEscaping)
            {
                if (cdts.RoundCDT <= 0)
                {
                    moving.AICharacterEscape();
                    cdts.RoundCDT = moving.timeToReachTarget;
                }
            }
            else if (canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0f && canUseFirstSkill && skillSet.skillCosts[0] < stats.echo && !moving.aiNeedToRunAway)
            {
                // Skills are tried in slot order 0, 1, 2. Each needs skills allowed, the character
                // idle, ThinkCDT expired, its check above passed, no flight, and a cost strictly
                // below echo, so cost 30 with echo 30 is refused. The think delay is set only when
                // ConsumeEnergy succeeds: 5 s after skill 0 or 2 and 1.5 s after skill 1.
                if (skillSet.ConsumeEnergy(0))
                {
                    cdts.ThinkCDT = 5.0f;
                    // The animator picks the skill animation from Skill together with Token; the
                    // Execute methods reset these values when the effect fires.
                    animador.SetInteger("Skill", 0);
                    animador.SetInteger("Token", (int)stats.equipedTokens[0]);
                }
            }
            else if (canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0f && canUseSecondSkill && skillSet.skillCosts[1] < stats.echo && !moving.aiNeedToRunAway)
            {
                if (skillSet.ConsumeEnergy(1))
                {
                    cdts.ThinkCDT = 1.5f;
                    animador.SetInteger("Skill", 1);
                    animador.SetInteger("Token", (int)stats.equipedTokens[1]);
                }
            }
            else if (canUseSkills && !moving.isPerformingAction && cdts.ThinkCDT <= 0f && canUseThirdSkill && skillSet.skillCosts[2] < stats.echo && !moving.aiNeedToRunAway)
            {
                if (skillSet.ConsumeEnergy(2))
                {
                    cdts.ThinkCDT = 5.0f;
                    animador.SetInteger("Skill", 2);
                    animador.SetInteger("Token", (int)stats.equipedTokens[2]);
                }
            }
            else if (!moving.isPerformingAction)
            {

                // With a trap already selected and a direction chosen, the next idle moment with
                // AttackCDT ready faces that way and throws it, followed by a 0.5 s wait.
                if (trapSelection != -1 && attackDirection != InputController.InputDirection.None && cdts.AttackCDT <= 0)
                {
                    this.FlipCharacter(this.attackDirection);
                    this.UseTrap();
                    cdts.AttackCDT = 0.5f;
                }
                else if (trapSelection == -1 && nearbyTargets.Count > 0 && traps_available && cdts.ComboCDT <= 0)
                {
                    // With no trap selected, an enemy within distance 1 and a trap in hand,
                    // AIChooseTrap may select a slot and direction. ComboCDT limits these attempts
                    // to one per second.
                    cdts.ComboCDT = 1f;
                    AIChooseTrap();
                }
                else if (nearTrapPosition.x != -1f && nearTrapPosition.y != -1f)
                {
                    // Otherwise the AI walks to the nearest placed trap it can reach, and Update's
                    // pickup recovers the trap when the character arrives. The estela drop here
                    // and in the branches below matches the player's: one object on the current
                    // tile before moving, if the tile has none.
                    if (this.estelaQuebradizaActive && board.tiles[moving.posX, moving.posY].stalosTrap == null)
                    {
                        GameObject trap = null;
                        // The instance sits slightly below the character, is parented to the board
                        // and stored in the tile's stalosTrap, and receives back-references to
                        // this character, the board and its own tile.
                        trap = board.tiles[moving.posX, moving.posY].stalosTrap = GameObject.Instantiate(this.estelaQuebradizaPrefab, this.gameObject.transform.position + (Vector3.down * 0.09f), Quaternion.identity, this.board.transform);
                        trap.GetComponent<StalosEstelaQuebradiza>().stalos = this;
                        trap.GetComponent<StalosEstelaQuebradiza>().board = this.board;
                        trap.GetComponent<StalosEstelaQuebradiza>().myPosition = new Pair<int, int>(moving.posX, moving.posY);
                    }
                    moving.AICharacterMoveToPosition(nearTrapPosition);
                }
                else if (cdts.RoundCDT <= 0)
                {
                    // Round-timed movement and attack. If the character stands on its planned tile
                    // but is not at distance 0 from the target, foundWay is cleared so that a new
                    // path is searched.
                    if (CalculateDistance(moving.target) > 0.0f && new Vector2(moving.posX, moving.posY) == moving.targetLocation && moving.foundWay)
                    {
                        moving.foundWay = false;
                    }

                    //Check if the character is facing to the target
                    if ((moving.target.moving.posX > moving.posX && !moving.facingRight)
                    || (moving.target.moving.posX < moving.posX && moving.facingRight))
                    {
                        // Turning toward the target uses up the round; moving or attacking waits
                        // for the next one.
                        flipCharacter();
                    }
                    else if (moving.aiNeedToRunAway)
                    {
                        // While fleeing, it heads for the nearest Galina trap when
                        // galinaTrapAvailable is set, and escapes otherwise.
                        if (this.estelaQuebradizaActive && board.tiles[moving.posX, moving.posY].stalosTrap == null)
                        {
                            GameObject trap = null;
                            trap = board.tiles[moving.posX, moving.posY].stalosTrap = GameObject.Instantiate(this.estelaQuebradizaPrefab, this.gameObject.transform.position + (Vector3.down * 0.09f), Quaternion.identity, this.board.transform);
                            trap.GetComponent<StalosEstelaQuebradiza>().stalos = this;
                            trap.GetComponent<StalosEstelaQuebradiza>().board = this.board;
                            trap.GetComponent<StalosEstelaQuebradiza>().myPosition = new Pair<int, int>(moving.posX, moving.posY);
                        }
                        if (galinaTrapAvailable)
                        {
                            moving.AICharacterMoveToPosition(new Vector2(nearGalinaTrapX, nearGalinaTrapY));
                        }
                        else
                        {
                            moving.AICharacterEscape();
                        }
                    }
                    else if (cdts.AttackCDT <= 0.0f && skillSet.PassiveTriggered(0) && CalculateDistance(moving.target) > 0 && skillSet.currentAmmo > 0)
                    {
                        // The ranged passive is used when the target is not at distance 0 and ammo
                        // remains. If passive 0 is not unlocked, this branch still ends the round
                        // without an action.
                        if (stats.tree.UnlockedPassive(0))
                        {
                            // Direction follows the grid axes only. A target in the same column
                            // gives Up or Down by row, and any other target gives Left or Right by
                            // column: from (2, 2), a target at (5, 4) gives Right and one at (2,
                            // 0) gives Down.
                            Vector2 targetPosition = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                            if (targetPosition.x == moving.posX)
                            {
                                if (targetPosition.y > moving.posY)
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
                                if (targetPosition.x > moving.posX)
                                {
                                    attackDirection = InputController.InputDirection.Right;
                                }
                                else
                                {
                                    attackDirection = InputController.InputDirection.Left;
                                }
                            }

                            FlipCharacter(attackDirection);
                            // Attack2 is the ranged trigger; ammo is spent only in
                            // ThrowProjectile.
                            animador.SetTrigger("Attack2");
                            cdts.AttackCDT = 0.4f;
                        }
                    }
                    else if (new Vector2(moving.posX, moving.posY) != moving.targetLocation || !moving.foundWay)
                    {
                        // Not yet at the planned tile, or without a path: choose a route based on
                        // the target.
                        if (this.estelaQuebradizaActive && board.tiles[moving.posX, moving.posY].stalosTrap == null)
                        {
                            GameObject trap = null;
                            trap = board.tiles[moving.posX, moving.posY].stalosTrap = GameObject.Instantiate(this.estelaQuebradizaPrefab, this.gameObject.transform.position + (Vector3.down * 0.09f), Quaternion.identity, this.board.transform);
                            trap.GetComponent<StalosEstelaQuebradiza>().stalos = this;
                            trap.GetComponent<StalosEstelaQuebradiza>().board = this.board;
                            trap.GetComponent<StalosEstelaQuebradiza>().myPosition = new Pair<int, int>(moving.posX, moving.posY);
                        }
                        // Against bosses with these four tags the AI uses the boss-position
                        // movement.
                        if (moving.target.boss && (moving.target.tag == "Germaspora" || moving.target.tag == "Odritum" || moving.target.tag == "Sphrinx" || moving.target.tag == "Obbemex"))
                        {
                            moving.AICharacterMoveToBossPosition(false);
                        }
                        else if (moving.target.boss && moving.target.tag == "Ivanquil")
                        {
                            // Against Ivanquil it walks to the tile of the portal chosen by
                            // GetIvanquilPortalPosition when that tile is free. An index of -1 or
                            // an occupied tile falls back to ordinary movement.
                            int tentacleIndex = moving.GetIvanquilPortalPosition();
                            Vector2 tPos = new Vector2();
                            if (tentacleIndex > -1)
                            {
                                tPos = ((IvanquilController)moving.target).portalsCurrentPosition[tentacleIndex];
                            }
                            if (tentacleIndex > -1 && board.freeTile((int)tPos.x, (int)tPos.y))
                            {
                                moving.AICharacterMoveToPosition(tPos);
                            }
                            else
                            {
                                moving.AICharacterMove(false, true);
                            }
                            
                        }
                        else
                        {
                            moving.AICharacterMove(false, true);
                        }
                    }
                    else if (cdts.AttackCDT <= 0)
                    {
                        // In place with AttackCDT ready: face the target again, then attack only
                        // at distance 0, using the same axis rule as the ranged attack and a 0.4 s
                        // cooldown.
                        if ((moving.target.moving.posX > moving.posX && !moving.facingRight)
                           || (moving.target.moving.posX < moving.posX && moving.facingRight))
                        {
                            flipCharacter();
                        }

                        if (CalculateDistance(moving.target) == 0)
                        {
                            Vector2 targetPosition = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                            if (targetPosition.x == moving.posX)
                            {
                                if (targetPosition.y > moving.posY)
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
                                if (targetPosition.x > moving.posX)
                                {
                                    attackDirection = InputController.InputDirection.Right;
                                }
                                else
                                {
                                    attackDirection = InputController.InputDirection.Left;
                                }
                            }

                            FlipCharacter(attackDirection);
                            animador.SetTrigger("Attack");
                            cdts.AttackCDT = 0.4f;
                        }
                    }
                    // Sets the next round from the time the movement needs. Any caller that resets
                    // RoundCDT afterwards, as Update does, replaces this value.
                    cdts.RoundCDT = moving.timeToReachTarget;
                }
            }
        }
    }

    /// <summary>
    /// Player turn. It reads InputController.current.playerInput and turns at most one button into
    /// an action per frame, in the else-if order skill B, skill C, skill A, ultimate, attack
    /// direction, basic actions A, B and C, guard, flip, and finally movement.
    /// </summary>
    protected void playerHandle()
    {
        myInput = InputController.current.playerInput;
        // Coming from AI control, every pending attack, skill, token, aim and charge input is
        // cleared and the guard dropped, so AI actions do not continue under the player.
        if (controlledByAI)
        {
            //Use this condition to avoid perform any action when the character is performing an action
            animador.ResetTrigger("Attack");
            animador.ResetTrigger("Attack2");
            animador.SetInteger("Skill", -1);
            animador.SetInteger("Token", -1);
            animador.SetBool("Aim", false);
            animador.SetBool("Charged", false);
            Apressed = false;

            if (moving.covering)
            {
                moving.covering = false;
                animador.SetBool("Guard", false);
            }
            controlledByAI = false;
        }

        // Nothing is read while the character is inactive or uncontrollable.
        if (moving.active && !moving.uncontrollableCharacter())
        {
            if (!moving.covering)
            {
                // Resurrect progress decays by 1 every 0.3 s while it is above 0, and Math.Max
                // keeps it from going negative. Left alone, a fill of 30 drains in about 9 s.
                if (this.currentFill > 0 && this.partnerFillCD <= 0)
                {
                    this.currentFill = Math.Max(0, this.currentFill - 1);
                    this.partnerFillCD = 0.3f;
                }
                else if (this.partnerFillCD > 0)
                {
                    this.partnerFillCD -= Time.deltaTime;
                }

                if (this.resUIInstance != null)
                {
                    // The prompt's button image shows the fill as a fraction of 100, so a fill of
                    // 45 gives 0.45.
                    this.resUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = (float)this.currentFill / 100;
                }

                if (machineUIInstance != null)
                {
                    // Integer division 0 / 100 gives 0, so the machine prompt's fill is always set
                    // to empty here.
                    machineUIInstance.transform.Find("AButton").gameObject.GetComponent<Image>().fillAmount = 0 / 100;
                }

                //Check if the player presses the skill mode button
                if (myInput.skillMode.buttonPressed)
                {
                    // The skills UI is shown only while the skill mode button is held.
                    board.showSkillsUI = true;
                }
                else
                {
                    board.showSkillsUI = false;
                }

                //Check if the player is able to make any action
                if (!moving.isPerformingAction)
                {
                    // Each skill needs skills allowed, the skill unlocked and its cost strictly
                    // below echo; energy is taken here, before the animation plays.
                    if (myInput.skill_B.buttonDown)
                    {
                        if (canUseSkills && skillSet.skillCosts[1] < stats.echo
                        && skillSet.UnlockedSkill(1))
                        {
                            skillSet.ConsumeEnergy(1);
                            animador.SetInteger("Token", (int)stats.equipedTokens[1]);
                            animador.SetInteger("Skill", 1);
                        }
                    }
                    else if (myInput.skill_C.buttonDown)
                    {
                        if (canUseSkills && skillSet.skillCosts[2] < stats.echo
                        && skillSet.UnlockedSkill(2))
                        {
                            skillSet.ConsumeEnergy(2);
                            animador.SetInteger("Token", (int)stats.equipedTokens[2]);
                            animador.SetInteger("Skill", 2);
                        }
                    }
                    else if (myInput.skill_A.buttonDown)
                    {
                        if (canUseSkills && skillSet.skillCosts[0] < stats.echo
                        && skillSet.UnlockedSkill(0))
                        {
                            skillSet.ConsumeEnergy(0);
                            animador.SetInteger("Token", (int)stats.equipedTokens[0]);
                            animador.SetInteger("Skill", 0);
                        }
                    }
                    else if (myInput.ultimate.buttonDown)
                    {
                        // The ultimate needs the board to allow it, the shared ultimate bar at 100
                        // or more, and at least one active enemy.
                        if (canUseSkills && board.canUseUltimate && ArtisticVariablesController.current.GetComponent<Ultimates_Variables>().UltimateBarFillAmmount >= 100f && board.activeEnemies.Count > 0)
                        {
                            PerformUltimate();
                        }
                    }
                    else if (myInput.characterAttack != InputController.InputDirection.None && cdts.AttackCDT <= 0)
                    {
                        // A direction press with AttackCDT ready faces that way, then throws the
                        // selected trap, fires the ranged attack if passive 0 triggers, or starts
                        // the melee attack. Every choice costs the same 0.4 s cooldown.
                        attackDirection = myInput.characterAttack;
                        FlipCharacter(this.attackDirection);
                        if (trapSelection != -1)
                        {
                            this.UseTrap();
                        }
                        else if (skillSet.PassiveTriggered(0))
                        {
                            animador.SetTrigger("Attack2");
                        }
                        else
                        {
                            animador.SetTrigger("Attack");
                        }
                        cdts.AttackCDT = 0.4f;

                    }
                    else if (myInput.basicAction_A.buttonDown)
                    {
                        // Basic A toggles trap slot 0; the strings passed to SelectTrap are its
                        // own keys and not the physical button names.
                        SelectTrap("X");
                    }
                    else if (myInput.basicAction_B.buttonDown)
                    {
                        //Determine if you are on a resurrecting state, if it's true revive the comrade, otherwise select the trap
                        if (FallenComradeNear())
                        {
                            // Basic B serves revival first. Each press adds 6, so ignoring decay
                            // it takes 17 presses from 0 (102) to pass 100 and resurrect the
                            // comrade in the facing tile with 50, after which the fill resets.
                            helpingComrade = true;
                            currentFill += 6;
                            if (currentFill >= 100)
                            {
                                if (moving.facingRight)
                                {
                                    board.tiles[(moving.posX + 1), moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50f);
                                }
                                else
                                {
                                    board.tiles[(moving.posX - 1), moving.posY].refGaOb.GetComponent<CharacterController>().Resurrect(50f);
                                }
                                this.currentFill = 0;
                            }
                        }
                        else
                        {
                            // Without a fallen comrade it uses a machine in the facing tile. Only
                            // when there is none does it clear revival progress and toggle trap
                            // slot 1.
                            if (UsableMachineNear())
                            {
                                if (moving.facingRight)
                                {
                                    board.tiles[(moving.posX + 1), moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
                                }
                                else
                                {
                                    board.tiles[(moving.posX - 1), moving.posY].refGaOb.GetComponent<ProgurosMachineController>().UseMachine();
                                }
                            }
                            else
                            {
                                this.helpingComrade = false;
                                this.currentFill = 0;
                                SelectTrap("A");
                            }
                        }

                    }
                    else if (myInput.basicAction_C.buttonDown)
                    {
                        // Basic C toggles trap slot 2.
                        SelectTrap("B");
                    }
                    else if (myInput.guard.buttonDown)
                    {
                        if (!moving.isPerformingAction)
                        {
                            // Guarding sets both the flag and the Guard animator bool. While
                            // covering, only the guard release below is processed.
                            moving.covering = true;
                            animador.SetBool("Guard", true);
                        }
                    }
                    else if (myInput.flipCharacter.buttonDown)
                    {
                        if (!moving.isPerformingAction)
                        {
                            flipCharacter();
                        }
                    }
                    else
                    {
                        // With no button pressed, an active estela leaves an object on the current
                        // tile before the movement step, as in the AI paths.
                        if (this.estelaQuebradizaActive && board.tiles[moving.posX, moving.posY].stalosTrap == null)
                        {
                            GameObject trap = null;
                            trap = board.tiles[moving.posX, moving.posY].stalosTrap = GameObject.Instantiate(this.estelaQuebradizaPrefab, this.gameObject.transform.position + (Vector3.down * 0.09f), Quaternion.identity, this.board.transform);
                            trap.GetComponent<StalosEstelaQuebradiza>().stalos = this;
                            trap.GetComponent<StalosEstelaQuebradiza>().board = this.board;
                            trap.GetComponent<StalosEstelaQuebradiza>().myPosition = new Pair<int, int>(moving.posX, moving.posY);
                        }
                        moving.playerMove();
                    }
                }//stalos skill listeners
                else if (animador.GetCurrentAnimatorStateInfo(0).IsName("VoidStabState_Loop"))
                {
                    // While the character is busy in the void-stab loop, the channel ends once
                    // skill B is released, voidStabLevel reaches 4 or echo drops below 25. Ending
                    // it means clearing Skill and Token.
                    if (!myInput.skill_B.buttonPressed || skillSet.voidStabLevel >= 4 || stats.echo < 25)
                    {
                        animador.SetInteger("Skill", -1);
                        animador.SetInteger("Token", -1);
                    }
                }


            }
            else
            {
                // While covering, every other input is ignored until guard is released.
                if (myInput.guard.buttonUp)
                {
                    animador.SetBool("Guard", false);
                    moving.covering = false;
                }
            }
        }

    }

    /// <summary>
    /// Plays the charged-attack particles once per character; later calls do nothing.
    /// </summary>
    public void ChargedAttackEffect()
    {
        if (this.chargedAttackEffect != null && !this.chargedEffectUsed)
        {
            this.chargedAttackEffect.GetComponentInChildren<ParticleSystem>().Play();
            this.chargedEffectUsed = true;
        }
    }

    /// <summary>
    /// Releases a charge. Only when initAttack is set does it clear Charged, fire Attack and clear
    /// both charge flags; otherwise it does nothing.
    /// </summary>
    protected void StalosAKeyUp()
    {
        if (initAttack)
        {
            animador.SetBool("Charged", false);
            animador.SetTrigger("Attack");

            initAttack = false;
            isCharging = false;
        }
    }

    /// <summary>
    /// Hits the tile next to the character in attackDirection. Up, Down and Left are matched
    /// explicitly, and every other value, None included, is handled as Right.
    /// </summary>
    protected void BasicAttack()
    {
        Pair<int, int> position = new Pair<int, int>();
        bool targetValid = false;
        if (attackDirection == InputController.InputDirection.Up)
        {
            // Each bounds check skips the hit when the neighbour is off the board, for example Up
            // on the top row or Left at column 0.
            if (moving.posY + 1 < board.tilesY)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY + 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            if (moving.posY > 0)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY - 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Left)
        {
            if (moving.posX > 0)
            {
                position.First = moving.posX - 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        //Right
        else
        {
            if (moving.posX + 1 < board.tilesX)
            {
                position.First = moving.posX + 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        if (targetValid)
        {
            // Damage comes first, then signArea with 1.2 and 0 on the same tile, and a 5 s stun
            // there if passive 2 triggers.
            board.tileDamage(position.First, position.Second, this, false);
            board.signArea(position.First, position.Second, 1.2f, 0);
            if (skillSet.PassiveTriggered(2))
            {
                board.tileEffect(position.First, position.Second, this, CharacterConds.enumsStatus.stunned, 0, 0, 5.0f);
            }
        }
    }

    /// <summary>
    /// Spawns the dagger effect from skillsVFX[5] half a unit forward, matches the character's
    /// rotation and gives the StalosDagger child its character and board. It then plays the throw
    /// sound, stamps skillSet.lastShoot with Time.time and spends one ammo.
    /// </summary>
    public void ThrowProjectile()
    {
        GameObject visualEffect = GetComponent<StalosSkillsVFX>().InstantiateEffect(this.transform, GetComponent<StalosSkillsVFX>().skillsVFX[5], false, Vector3.forward * 0.5f);
        visualEffect.transform.rotation = this.transform.rotation;
        visualEffect.transform.Find("StalosDagger").GetComponent<StalosDaggerAttack>().stalos = this;
        visualEffect.transform.Find("StalosDagger").GetComponent<StalosDaggerAttack>().board = this.board;

        ThrowingBlade();
        this.skillSet.lastShoot = Time.time;
        skillSet.currentAmmo--;
    }

    /// <summary>
    /// Sets the animator's ContinueCombo bool. Under AI control the combo continues when a living
    /// enemy character stands in any of the four orthogonal neighbours. Under player control it
    /// continues only while the held attack direction matches the combo's attackDirection.
    /// </summary>
    public void CheckContinueCombo()
    {
        if (controlledByAI)
        {
            List<Pair<int, int>> neightborhoodTiles = new List<Pair<int, int>> { new Pair<int, int>(moving.posX + 1, moving.posY),
                                                                                 new Pair<int, int>(moving.posX - 1, moving.posY),
                                                                                 new Pair<int, int>(moving.posX, moving.posY + 1),
                                                                                 new Pair<int, int>(moving.posX, moving.posY - 1) };
            bool enemyAvailable = false;
            for (int i = 0; i < neightborhoodTiles.Count; i++)
            {
                GameObject enemy = this.board.GetCharacterInTile(neightborhoodTiles[i].First, neightborhoodTiles[i].Second);
                if (enemy != null && enemy.GetComponent<CharacterController>().typeCharacter == "E" && !enemy.GetComponent<CharacterController>().moving.death)
                {
                    enemyAvailable = true;
                }
            }
            if (enemyAvailable)
            {
                animador.SetBool("ContinueCombo", true);
            }
            else
            {
                animador.SetBool("ContinueCombo", false);
            }
            
        }
        else
        {
            if (myInput.characterAttack == this.attackDirection)
            {
                animador.SetBool("ContinueCombo", true);
            }
            else
            {
                animador.SetBool("ContinueCombo", false);
            }
        }
    }

    /// <summary>
    /// Toggles a trap slot by key: X is slot 0, A slot 1, B slot 2. The key of the selected slot
    /// deselects it, and another slot is selected only if it still has traps; otherwise the
    /// previous selection stays. With slot 0 selected and trapsCounter[1] at 0, key A leaves slot 0
    /// selected. Unknown keys do nothing, and the tutorial is told about each successful selection.
    /// </summary>
    protected void SelectTrap(string buttonPressed)
    {
        switch (buttonPressed)
        {
            case "X":
                if (trapSelection == 0)
                {
                    trapSelection = -1;
                }
                else
                {
                    if(trapsCounter[0] > 0)
                    {
                        trapSelection = 0;
                        if (board.tutorialMode)
                        {
                            board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_A);
                        }
                    }
                }
                break;
            case "A":
                if (trapSelection == 1)
                {
                    trapSelection = -1;
                }
                else
                {
                    if (trapsCounter[1] > 0)
                    {
                        trapSelection = 1;
                        if (board.tutorialMode)
                        {
                            board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_B);
                        }
                    }
                }
                break;
            case "B":
                if (trapSelection == 2)
                {
                    trapSelection = -1;
                }
                else
                {
                    if (trapsCounter[2] > 0)
                    {
                        trapSelection = 2;
                        if (board.tutorialMode)
                        {
                            board.BasicActionPressed(this, BoardController.TutorialObjective.basicAction_C);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Uses the same neighbour rule as BasicAttack and fires the ThrowTrap trigger only when that
    /// tile is on the board and holds no trap. Counts are checked later in ThrowTrap, not here.
    /// </summary>
    protected void UseTrap()
    {
        Pair<int, int> position = new Pair<int, int>();
        bool targetValid = false;
        if (attackDirection == InputController.InputDirection.Up)
        {
            if (moving.posY + 1 < board.tilesY)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY + 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            if (moving.posY > 0)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY - 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Left)
        {
            if (moving.posX > 0)
            {
                position.First = moving.posX - 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        else
        {
            if (moving.posX + 1 < board.tilesX)
            {
                position.First = moving.posX + 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        // A tile that already holds a trap or an estela object blocks the throw.
        if (targetValid && board.tiles[position.First, position.Second].stalosTrap == null)
        {
            animador.SetTrigger("ThrowTrap");
        }
    }

    /// <summary>
    /// Places the selected trap. The target tile is recomputed from attackDirection at this point,
    /// and the throw sound plays before any check. The trap model and its type-specific effect are
    /// placed at the tile's world position, recorded on the tile, and the slot's count is
    /// decremented through RegisterTrapPosition.
    /// </summary>
    protected void ThrowTrap()
    {
        AudioController.current.audioPSWV(AudioBattle.baudio.stalos_throwTrap, true, 1.0f);
        Stalos_Traps_Variables stalosTrapVar;
        Pair<int, int> position = new Pair<int, int>();
        bool targetValid = false;
        if (attackDirection == InputController.InputDirection.Up)
        {
            if (moving.posY + 1 < board.tilesY)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY + 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            if (moving.posY > 0)
            {
                position.First = moving.posX + 0;
                position.Second = moving.posY - 1;
                targetValid = true;
            }
        }
        else if (attackDirection == InputController.InputDirection.Left)
        {
            if (moving.posX > 0)
            {
                position.First = moving.posX - 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        else
        {
            if (moving.posX + 1 < board.tilesX)
            {
                position.First = moving.posX + 1;
                position.Second = moving.posY + 0;
                targetValid = true;
            }
        }
        // Placement needs a valid tile, a selected slot and a positive count for that slot.
        if (targetValid && trapSelection != -1 && this.trapsCounter[trapSelection] > 0)
        {
            if ((stalosTrapVar = ArtisticVariablesController.current.GetComponent<Stalos_Traps_Variables>()) != null)
            {
                if (stalosTrapVar.trapModel != null)
                {
                    // World X is column times udW and world Z is row times udH at the fixed height
                    // Constantes.VALOR_EJE_Y; with udW and udH of 2, tile (3, 1) lands at x 6, z
                    // 2.
                    GameObject trapInstance = GameObject.Instantiate(stalosTrapVar.trapModel, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                    trapInstance.transform.parent = this.board.gameObject.transform;
                    board.tiles[position.First, position.Second].stalosTrap = trapInstance;
                    board.tiles[position.First, position.Second].stalosTrapType = this.trapSelection;
                    // Registration also decrements the slot's count, so a count of 1 becomes 0 and
                    // the selection is cleared further down.
                    this.RegisterTrapPosition(new Vector2(position.First, position.Second), trapSelection);

                    //Create the effect of the trap
                    GameObject trapEffect = null;
                    // The initial Lightning value is replaced for every slot from 0 to 2, the only
                    // values that pass the check above.
                    WeaponItemData.TrapType trapType = WeaponItemData.TrapType.Lightning;
                    switch (trapSelection)
                    {
                        case 0:
                            trapType = this.stats.equipedWeapon.trap1Type;
                            break;
                        case 1:
                            trapType = this.stats.equipedWeapon.trap2Type;
                            break;
                        case 2:
                            trapType = this.stats.equipedWeapon.trap3Type;
                            break;
                    }
                    // Each type spawns its effect prefab as a child of the trap. If a material is
                    // configured, its main texture is copied onto both materials of the trap mesh.
                    // A missing effect prefab throws.
                    switch (trapType)
                    {
                        case WeaponItemData.TrapType.Lightning:
                            if (stalosTrapVar.lightningTrapPrefab != null)
                            {

                                trapEffect = GameObject.Instantiate(stalosTrapVar.lightningTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if(stalosTrapVar.lightningTrapMaterial != null)
                                {
                                   trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.lightningTrapMaterial.mainTexture);
                                   trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.lightningTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Lightning trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Wind:
                            if (stalosTrapVar.windTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.windTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.windTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.windTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.windTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Wind trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Rock:
                            if (stalosTrapVar.rockTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.rockTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.rockTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.rockTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.rockTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Rock trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Toxic:
                            if (stalosTrapVar.toxicTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.toxicTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.toxicTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.toxicTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.toxicTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Toxic trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Light:
                            if (stalosTrapVar.lightTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.lightTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.lightTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.lightTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.lightTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Ice:
                            if (stalosTrapVar.iceTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.iceTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.iceTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.iceTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.iceTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                        case WeaponItemData.TrapType.Fire:
                            if (stalosTrapVar.fireTrapPrefab != null)
                            {
                                trapEffect = GameObject.Instantiate(stalosTrapVar.fireTrapPrefab, new Vector3((position.First) * board.udW, Constantes.VALOR_EJE_Y, (position.Second) * board.udH), Quaternion.identity);
                                trapEffect.transform.parent = trapInstance.gameObject.transform;
                                if (stalosTrapVar.fireTrapMaterial != null)
                                {
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[0].SetTexture("_MainTex", stalosTrapVar.fireTrapMaterial.mainTexture);
                                    trapInstance.transform.Find("GFX").Find("Trampa_Stalos2").Find("Cylinder001").GetComponent<MeshRenderer>().materials[1].SetTexture("_MainTex", stalosTrapVar.fireTrapMaterial.mainTexture);
                                }
                            }
                            else
                            {
                                throw new Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                            }
                            break;
                    }

                    // The effect's controller receives the board, its tile and this character.
                    if (trapEffect != null)
                    {
                        trapEffect.GetComponent<StalosSkill_TrapController>().board = board;
                        trapEffect.GetComponent<StalosSkill_TrapController>().myPosition = position;
                        trapEffect.GetComponent<StalosSkill_TrapController>().stalos = this;
                    }
                    // An emptied slot is deselected, and under AI control the selection is always
                    // cleared so that AIChooseTrap chooses again.
                    if (trapsCounter[trapSelection] <= 0)
                    {
                        trapsCounter[trapSelection] = 0;
                        trapSelection = -1;
                    }

                    if (controlledByAI)
                    {
                        trapSelection = -1;
                    }
                }
                else
                {
                    throw new Exception("Trap model not set in GeneralVariables prefab.");
                }
            }
            else
            {
                throw new Exception("Can't find component Stalos_Traps_Variables in GeneralVariables prefab");
            }
        }
    }

    /// <summary>
    /// Returns the closest recorded trap tile that is free and whose trap object has at most one
    /// child transform, measured with moving.CalculateDistance, or (-1, -1) when there is none.
    /// Slots are scanned 0, 1, 2, and a later trap replaces the current pick only when strictly
    /// closer, so ties go to the earlier one.
    /// </summary>
    protected Vector2 GetNearestUsedTrap()
    {
        Vector2 myPosition = new Vector2(moving.posX, moving.posY);
        Vector2 targetPosition = new Vector2(-1, -1);
        for (int it = 0; it < firstTrapPosition.Length; it++)
        {
            // Skips empty entries before looking the tile up.
            if (firstTrapPosition[it].x != -1 && firstTrapPosition[it].y != -1 &&
                    board.freeTile((int)firstTrapPosition[it].x, (int)firstTrapPosition[it].y) &&
                    board.tiles[(int)firstTrapPosition[it].x, (int)firstTrapPosition[it].y].stalosTrap.transform.childCount <= 1)
            {
                if (targetPosition.x != -1f && targetPosition.y != -1f)
                {
                    if (moving.CalculateDistance(firstTrapPosition[it]) < moving.CalculateDistance(targetPosition))
                    {
                        targetPosition = firstTrapPosition[it];
                    }
                }
                else
                {
                    targetPosition = firstTrapPosition[it];
                }
            }
        }
        for (int it = 0; it < secondTrapPosition.Length; it++)
        {
            if (secondTrapPosition[it].x != -1 && secondTrapPosition[it].y != -1 &&
                    board.freeTile((int)secondTrapPosition[it].x, (int)secondTrapPosition[it].y) &&
                    board.tiles[(int)secondTrapPosition[it].x, (int)secondTrapPosition[it].y].stalosTrap.transform.childCount <= 1)
            {
                if (targetPosition.x != -1f && targetPosition.y != -1f)
                {
                    if (moving.CalculateDistance(secondTrapPosition[it]) < moving.CalculateDistance(targetPosition))
                    {
                        targetPosition = secondTrapPosition[it];
                    }
                }
                else
                {
                    targetPosition = secondTrapPosition[it];
                }
            }
        }
        for (int it = 0; it < thirdTrapPosition.Length; it++)
        {
            if (thirdTrapPosition[it].x != -1 && thirdTrapPosition[it].y != -1 &&
                    board.freeTile((int)thirdTrapPosition[it].x, (int)thirdTrapPosition[it].y) &&
                    board.tiles[(int)thirdTrapPosition[it].x, (int)thirdTrapPosition[it].y].stalosTrap.transform.childCount <= 1)
            {
                if (targetPosition.x != -1f && targetPosition.y != -1f)
                {
                    if (moving.CalculateDistance(thirdTrapPosition[it]) < moving.CalculateDistance(targetPosition))
                    {
                        targetPosition = thirdTrapPosition[it];
                    }
                }
                else
                {
                    targetPosition = thirdTrapPosition[it];
                }
            }
        }
        return targetPosition;
    }

    /// <summary>
    /// Records a placed trap in the first empty entry of the slot's array and decrements that
    /// slot's count once. With no empty entry, or a trapType outside 0 to 2, nothing changes.
    /// </summary>
    protected void RegisterTrapPosition(Vector2 position, int trapType)
    {
        switch(trapType)
        {
            case 0:
            if (this.firstTrapPosition != null)
            {
                bool trapRegistered = false;
                for (int it = 0; it < this.firstTrapPosition.Length; it++)
                {
                    // trapRegistered stops later empty entries from receiving the same position in
                    // the same call.
                    if (!trapRegistered && this.firstTrapPosition[it].x == -1 && this.firstTrapPosition[it].y == -1)
                    {
                        this.firstTrapPosition[it] = position;
                        trapRegistered = true;
                        trapsCounter[trapType] -= 1;
                    }
                }
            }
            break;
            case 1:
            if (this.secondTrapPosition != null)
            {
                bool trapRegistered = false;
                for (int it = 0; it < this.secondTrapPosition.Length; it++)
                {
                    if (!trapRegistered && this.secondTrapPosition[it].x == -1 && this.secondTrapPosition[it].y == -1)
                    {
                        this.secondTrapPosition[it] = position;
                        trapRegistered = true;
                        trapsCounter[trapType] -= 1;
                    }
                }
            }
            break;
            case 2:
            if (this.thirdTrapPosition != null)
            {
                bool trapRegistered = false;
                for (int it = 0; it < this.thirdTrapPosition.Length; it++)
                {
                    if (!trapRegistered && this.thirdTrapPosition[it].x == -1 && this.thirdTrapPosition[it].y == -1)
                    {
                        this.thirdTrapPosition[it] = position;
                        trapRegistered = true;
                        trapsCounter[trapType] -= 1;
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// Removes the first entry equal to position, adds one back to the slot's count, plays the
    /// pickup sound and tells the tutorial. Later entries then shift one place left, so removing A
    /// from [A, B, C] gives [B, C, (-1, -1)]. A position that is not in the array changes nothing.
    /// </summary>
    protected void UnregisterTrapPosition(Vector2 position, int trapType)
    {
        switch (trapType)
        {
            case 0:
            if (this.firstTrapPosition != null)
            {
                bool trapRecovered = false;
                for (int it = 0; it < this.firstTrapPosition.Length; it++)
                {
                    // After the match, each later entry moves one place left and its old place is
                    // cleared, which keeps the occupied entries packed at the front.
                    if (trapRecovered)
                    {
                        if (it > 0)
                        {
                            this.firstTrapPosition[it - 1] = this.firstTrapPosition[it];
                            this.firstTrapPosition[it] = new Vector2(-1, -1);
                        }
                    }
                    else
                    {
                        if (this.firstTrapPosition[it].x == position.x && this.firstTrapPosition[it].y == position.y)
                        {
                            this.firstTrapPosition[it] = new Vector2(-1, -1);
                            trapRecovered = true;
                            trapsCounter[trapType] += 1;
                            AudioController.current.audioPSWV(AudioBattle.baudio.stalos_pickupTrap, true, 1.0f);
                            if (board.tutorialMode)
                            {
                                board.TrapRecovered(this);
                            }
                        }
                    }
                    
                }
            }
            break;
            case 1:
            if (this.secondTrapPosition != null)
            {
                bool trapRecovered = false;
                for (int it = 0; it < this.secondTrapPosition.Length; it++)
                {
                    if (trapRecovered)
                    {
                        if (it > 0)
                        {
                            this.secondTrapPosition[it - 1] = this.secondTrapPosition[it];
                            this.secondTrapPosition[it] = new Vector2(-1, -1);
                        }
                    }
                    else
                    {
                        if (this.secondTrapPosition[it].x == position.x && this.secondTrapPosition[it].y == position.y)
                        {
                            this.secondTrapPosition[it] = new Vector2(-1, -1);
                            trapRecovered = true;
                            trapsCounter[trapType] += 1;
                            AudioController.current.audioPSWV(AudioBattle.baudio.stalos_pickupTrap, true, 1.0f);
                            if (board.tutorialMode)
                            {
                                board.TrapRecovered(this);
                            }
                        }
                    }
                }
            }
            break;
            case 2:
            if (this.thirdTrapPosition != null)
            {
                bool trapRecovered = false;
                for (int it = 0; it < this.thirdTrapPosition.Length; it++)
                {
                    if (trapRecovered)
                    {
                        if (it > 0)
                        {
                            this.thirdTrapPosition[it - 1] = this.thirdTrapPosition[it];
                            this.thirdTrapPosition[it] = new Vector2(-1, -1);
                        }
                    }
                    else
                    {
                        if (this.thirdTrapPosition[it].x == position.x && this.thirdTrapPosition[it].y == position.y)
                        {
                            this.thirdTrapPosition[it] = new Vector2(-1, -1);
                            trapRecovered = true;
                            trapsCounter[trapType] += 1;
                            AudioController.current.audioPSWV(AudioBattle.baudio.stalos_pickupTrap, true, 1.0f);
                            if (board.tutorialMode)
                            {
                                board.TrapRecovered(this);
                            }
                        }
                    }
                }
            }
            break;
        }
    }

    /// <summary>
    /// Lets other objects remove a trap from a tile. It restores the count when the tile's trap
    /// type is a slot index, destroys the object and clears the tile; a tile without a trap is
    /// ignored.
    /// </summary>
    public void UnregisterTrap(int positionX, int positionY)
    {
        if (board.tiles[positionX, positionY].stalosTrap != null)
        {
            if (board.tiles[positionX, positionY].stalosTrapType >= 0 && board.tiles[positionX, positionY].stalosTrapType < 3)
            {
                UnregisterTrapPosition(new Vector2(positionX, positionY), board.tiles[positionX, positionY].stalosTrapType);
            }
            Destroy(board.tiles[positionX, positionY].stalosTrap);
            board.tiles[positionX, positionY].stalosTrap = null;
            board.tiles[positionX, positionY].stalosTrapType = -1;
        }
    }

    /// <summary>
    /// Chooses the slot and direction that would hit the most enemies. If slot 0 scores 1 and slot
    /// 2 scores 3, slot 2 is selected through key B and attackDirection set to its best direction.
    /// If every score is 0, nothing is selected and attackDirection is left unchanged.
    /// </summary>
    protected void AIChooseTrap()
    {
        WeaponItemData.TrapType[] trapTypes = new WeaponItemData.TrapType[3] { stats.equipedWeapon.trap1Type, stats.equipedWeapon.trap2Type, stats.equipedWeapon.trap3Type };
        List<Pair<int, InputController.InputDirection>> potencialCastChoice = new List<Pair<int, InputController.InputDirection>>();
        int bestChoice = -1;
        for (int trapIndex = 0; trapIndex < 3; trapIndex++)
        {
            bool trapAvailable = trapsCounter[trapIndex] > 0;
            if (trapAvailable)
            {
                int[] targetsPerDirection = new int[4];
                int bestDirection = 0;
                for (int direction = 0; direction < 4; direction++)
                {
                    targetsPerDirection[direction] = GetTrapMaxTargets(trapTypes[trapIndex], (InputController.InputDirection)direction);
                    // For each slot that has traps, the directions cast from 0 to 3 are scored,
                    // and a later direction wins only with a strictly higher score.
                    if (direction > 0 && targetsPerDirection[direction] > targetsPerDirection[bestDirection])
                    {
                        bestDirection = direction;
                    }
                }
                potencialCastChoice.Add(new Pair<int, InputController.InputDirection>(targetsPerDirection[bestDirection], (InputController.InputDirection)bestDirection));
            }
            else
            {
                potencialCastChoice.Add(new Pair<int, InputController.InputDirection>(0, InputController.InputDirection.None));
            }
        }
        // The slot with the highest positive score wins, with ties going to the lower slot.
        for (int trapIndex = 0; trapIndex < 3; trapIndex++)
        {
            if (potencialCastChoice[trapIndex].First > 0)
            {
                if (bestChoice == -1)
                {
                    bestChoice = trapIndex;
                }
                else if (potencialCastChoice[trapIndex].First > potencialCastChoice[bestChoice].First)
                {
                    bestChoice = trapIndex;
                }
            }
        }

        // SelectTrap toggles, so this call selects rather than deselects only because aiHandle
        // calls AIChooseTrap while no slot is selected.
        if (bestChoice > -1)
        {
            switch(bestChoice)
            {
                case 0:
                this.SelectTrap("X");
                break;
                case 1:
                this.SelectTrap("A");
                break;
                case 2:
                this.SelectTrap("B");
                break;
            }
            this.attackDirection = potencialCastChoice[bestChoice].Second;
        }
    }

    /// <summary>
    /// Scores one throw. The target is the neighbouring tile in direction, which must be on the
    /// board, hold no trap and be marked E; any other direction leaves the target at (0, 0). Fire
    /// and Rock traps count every living enemy character in the 3 by 3 square centred on the
    /// target, and the other types count 1 for a living enemy on the target tile.
    /// </summary>
    protected int GetTrapMaxTargets(WeaponItemData.TrapType trapType, InputController.InputDirection direction)
    {
        int numberOfTargets = 0;
        int attackX = 0;
        int attackY = 0;
        switch (direction) {
            case InputController.InputDirection.Down:
                attackX = moving.posX;
                attackY = moving.posY - 1;
                break;
            case InputController.InputDirection.Up:
                attackX = moving.posX;
                attackY = moving.posY + 1;
                break;
            case InputController.InputDirection.Left:
                attackX = moving.posX - 1;
                attackY = moving.posY;
                break;
            case InputController.InputDirection.Right:
                attackX = moving.posX + 1;
                attackY = moving.posY;
                break;
        }
        if (trapType == WeaponItemData.TrapType.Fire || trapType == WeaponItemData.TrapType.Rock)
        {
            List<Pair<int, int>> effectTiles = new List<Pair<int, int>>();
            if (board.ValidTile(attackX, attackY) && board.tiles[attackX, attackY].stalosTrap == null && board.tiles[attackX, attackY].typeContent == "E")
            {
                // The centre is included, so the enemy on the target tile itself is counted too.
                effectTiles = TrapRadialEffect(attackX, attackY, 1, true);
                for (int it = 0; it < effectTiles.Count; it++)
                {
                    GameObject enemy = board.GetCharacterInTile(effectTiles[it].First, effectTiles[it].Second);
                    if (enemy != null)
                    {
                        CharacterController enemyController = enemy.GetComponent<CharacterController>();
                        if (enemyController != null && enemyController.typeCharacter == "E" && !enemyController.moving.death)
                        {
                            numberOfTargets += 1;
                        }
                    }
                }
            }
        }
        else
        {
            if (board.ValidTile(attackX, attackY) && board.tiles[attackX, attackY].stalosTrap == null && board.tiles[attackX, attackY].typeContent == "E")
            {
                GameObject enemy = board.GetCharacterInTile(attackX, attackY);
                if (enemy != null)
                {
                    CharacterController enemyController = enemy.GetComponent<CharacterController>();
                    if (enemyController != null && enemyController.typeCharacter == "E" && !enemyController.moving.death)
                    {
                        numberOfTargets += 1;
                    }
                }
            }
        }
        return numberOfTargets;
    }

    /// <summary>
    /// Returns every tile of the square of side 2 × effectLength + 1 around the position,
    /// optionally without the centre: effectLength 1 gives 9 tiles, or 8 without the centre. Tiles
    /// are not bounds-checked here.
    /// </summary>
    protected List<Pair<int, int>> TrapRadialEffect(int positionX, int positionY, int effectLength, bool centerIncluded)
    {
        List<Pair<int, int>> effect = new List<Pair<int, int>>();
        for (int i = effectLength * -1; i <= effectLength; i++)
        {
            for (int j = effectLength * -1; j <= effectLength; j++)
            {
                if (centerIncluded)
                {
                    effect.Add(new Pair<int, int>(positionX + i, positionY + j));
                }
                else
                {
                    if (i != 0 || j != 0)
                    {
                        effect.Add(new Pair<int, int>(positionX + i, positionY + j));
                    }
                }
            }
        }
        return effect;
    }

    public void ResetAnimatorSkills()
    {
        animador.SetInteger("Skill", -1);
        animador.SetInteger("Token", -1);
    }

    /// <summary>
    /// Skill 0 effect: clears Skill and Token first, then runs the skill with the given modifier on
    /// skillSet.skillTarget.
    /// </summary>
    public void ExecuteLightningSkill(int skillModifier) {
        animador.SetInteger("Skill", -1);
        animador.SetInteger("Token", -1);
        skillSet.ExecuteSkill(0, skillModifier, skillSet.skillTarget);
    }

    /// <summary>
    /// Skill 1 effect. Skill and Token stay set for a Caballo token, and for a Reina token while
    /// echo is at least 25; in every other case they are cleared before the skill runs.
    /// </summary>
    public void ExecuteWindSkill(int skillModifier) {
        

        if (stats.equipedTokens[1] != Skill.SkillToken.Caballo && stats.equipedTokens[1] != Skill.SkillToken.Reina)
        {
            animador.SetInteger("Skill", -1);
            animador.SetInteger("Token", -1);
        }

        if (stats.equipedTokens[1] != Skill.SkillToken.Caballo && stats.echo < 25)
        {
            animador.SetInteger("Skill", -1);
            animador.SetInteger("Token", -1);
        }

        skillSet.ExecuteSkill(1, skillModifier, skillSet.skillTarget);
    }

    /// <summary>
    /// Skill 2 effect, in the same order as the skill 0 one.
    /// </summary>
    public void ExecuteRockSkill(int skillModifier) {
        animador.SetInteger("Skill", -1);
        animador.SetInteger("Token", -1);
        skillSet.ExecuteSkill(2, skillModifier, skillSet.skillTarget);
    }

    /// <summary>
    /// Generic entry with modifier 0; only Skill is cleared, and Token keeps its value.
    /// </summary>
    public void ExecuteSkill(int skill)
    {
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skill, 0, skillSet.skillTarget);
    }

    /// <summary>
    /// Damages the tile in front by facing; this method does no bounds check of its own.
    /// </summary>
    public void comboHit()
    {
        if (moving.facingRight) { board.tileDamage(moving.posX + 1, moving.posY, this, false); }
        else { board.tileDamage(moving.posX - 1, moving.posY, this, false); }
    }

    /// <summary>
    /// Like comboHit, and also breaks the guard on the same tile.
    /// </summary>
    public void breakHit()
    {
        if (moving.facingRight) { 
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.breakGuard(moving.posX + 1, moving.posY);
        
        }
        else { 
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.breakGuard(moving.posX - 1, moving.posY);
        }
    }

    #region Skill zone

    protected void specialSkills()
    {
    }

    #endregion

    /// <summary>
    /// Stops the loop sounds, clears attack, skill, aim and charge inputs, and turns off the battle
    /// camera's zoom.
    /// </summary>
    public void ResetByDamage()
    {
        recieveDamageSFX();
        animador.ResetTrigger("Attack");
        animador.SetInteger("Skill", -1);
        animador.SetBool("Aim", false);
        animador.SetBool("Charged", false);
        Apressed = false;
        (MainCameraController.mainCam).GetComponent<BattleCam>().zoomIn = false;
    }

    /// <summary>
    /// Refreshes the position, then marks the front tile only for skill 1; other skill numbers mark
    /// nothing.
    /// </summary>
    protected void showArea(int numSkill)
    {
        searchPosition();

        int posx = moving.posX;
        int posy = moving.posY;
        int maxx = moving.maxX;
        int maxy = moving.maxY;

        if(numSkill == 1)
        {
            if (moving.facingRight)
            {
                board.signArea(posx + 1, posy, 1.0f, 1);
            }
            else
            {
                board.signArea(posx - 1, posy, 1.0f, 1);
            }
        }
    }

    /// <summary>
    /// On destruction the loop sounds are stopped and the skill set's combat state is reset.
    /// </summary>
    protected void OnDestroy()
    {
        recieveDamageSFX();
        skillSet.ResetCombat();
    }

    #region SFX_Methods

    /// <summary>
    /// The damage sound handling consists only of stopping the loops.
    /// </summary>
    public void recieveDamageSFX()
    {
        StopLoopsSFX();
    }

    /// <summary>
    /// Stops every loop sound. EstampidaElectricaOUTSFX passes true to audioPSW, as the methods
    /// that start sounds do.
    /// </summary>
    public void StopLoopsSFX()
    {
        OrbeEstaticoLoopOFFSFX();
        AltaTensionEstadoOFFSFX();
        EstampidaElectricaOUTSFX();
        DefensiveStreamLoopOFFSFX();
        EstrellaAfiladaLoopOFFSFX();
    }

    /// <summary>
    /// Every SFX method checks that its AudioBattle source exists before calling AudioController;
    /// Unity's object check also fails for a destroyed source.
    /// </summary>
    public void EstoqueRalampagoSFX()
    {
        if (AudioBattle.baudio.estoque_relampago)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estoque_relampago, true);
        }
    }

    public void EstoqueRalampagoRayoSFX()
    {
        if (AudioBattle.baudio.estoque_relampago_rayo)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estoque_relampago_rayo, true);
        }
    }

    public void OrbeEstaticoSFX()
    {
        if (AudioBattle.baudio.orbe_estatico)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico, true);
        }
    }

    public void OrbeEstaticoLoopSFX()
    {
        if (AudioBattle.baudio.orbe_estatico_loop)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico_loop, true);
        }
    }
    
    /// <summary>
    /// Same source as the loop method, with false as the flag.
    /// </summary>
    public void OrbeEstaticoLoopOFFSFX()
    {
        if (AudioBattle.baudio.orbe_estatico_loop)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico_loop, false);
        }
    }

    /// <summary>
    /// Uses audioPS rather than audioPSW.
    /// </summary>
    public void OrbeEstaticoExplodeSFX()
    {
        if (AudioBattle.baudio.orbe_estatico_exp)
        {
            AudioController.current.audioPS(AudioBattle.baudio.orbe_estatico_exp, true);
        }
    }

    public void EstampidaElectricaINSFX()
    {
        if (AudioBattle.baudio.estampida_electrica_in)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estampida_electrica_in, true);
        }
    }

    public void EstampidaElectricaOUTSFX()
    {
        if (AudioBattle.baudio.estampida_electrica_out)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estampida_electrica_out, true);
        }
    }

    public void AltaTensionSFX()
    {
        if (AudioBattle.baudio.alta_tension)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension, true);
        }
    }

    public void AltaTensionEstadoONSFX()
    {
        if (AudioBattle.baudio.alta_tension_estado)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension_estado, true);
        }
    }

    public void AltaTensionEstadoOFFSFX()
    {
        if (AudioBattle.baudio.alta_tension_estado)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension_estado, false);
        }
    }

    public void HojaVendabalSFX()
    {
        if (AudioBattle.baudio.hoja_vendabal)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.hoja_vendabal, true);
        }
    }

    /// <summary>
    /// Also goes through audioPS.
    /// </summary>
    public void DefensiveStreamSFX()
    {
        if (AudioBattle.baudio.defensive_stream_in)
        {
            AudioController.current.audioPS(AudioBattle.baudio.defensive_stream_in, true);
        }
    }

    /// <summary>
    /// Started with audioPS and later stopped by a fade rather than by a call with false.
    /// </summary>
    public void DefensiveStreamLoopSFX()
    {
        if (AudioBattle.baudio.defensive_stream_loop)
        {
            AudioController.current.audioPS(AudioBattle.baudio.defensive_stream_loop, true);
        }
    }

    /// <summary>
    /// Fades out over 0.5 s, and only while the loop is actually playing; the fade coroutine runs
    /// on this component.
    /// </summary>
    public void DefensiveStreamLoopOFFSFX()
    {
        if (AudioBattle.baudio.defensive_stream_loop && AudioBattle.baudio.defensive_stream_loop.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.defensive_stream_loop, 0.5f));
        }
    }

    public void EyeOfTheHurricaneSFX()
    {
        if (AudioBattle.baudio.eye_of_the_hurricane)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.eye_of_the_hurricane, true);
        }
    }

    public void EspinasPetreasSFX()
    {
        if (AudioBattle.baudio.espinas_petreas_estoque)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.espinas_petreas_estoque, true);
        }
    }

    public void EspinasPetreasRocasSFX()
    {
        if (AudioBattle.baudio.espinas_petreas)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.espinas_petreas, true);
        }
    }

    public void EstelaQuebradizaGolpeSFX()
    {
        if (AudioBattle.baudio.estela_quebradiza_golpe)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_golpe, true);
        }
    }

    public void EstelaQuebradizaGrietaSFX()
    {
        if (AudioBattle.baudio.estela_quebradiza_grieta)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_grieta, true);
        }
    }

    public void EstelaQuebradizaRompeSueloSFX()
    {
        if (AudioBattle.baudio.estela_quebradiza_rompe_suelo)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_rompe_suelo, true);
        }
    }

    public void ImantacionColocarSFX()
    {
        if (AudioBattle.baudio.imantación_colocar)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.imantación_colocar, true);
        }
    }

    public void ImantacionObjetoSFX()
    {
        if (AudioBattle.baudio.imantacion_objeto)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.imantacion_objeto, true);
        }
    }

    public void EstrellaAfiladaDisparoSFX()
    {
        if (AudioBattle.baudio.estrella_afilada_disparo)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estrella_afilada_disparo, true);
        }
    }

    public void EstrellaAfiladaLoopSFX()
    {
        if (AudioBattle.baudio.estrella_afilada_loop)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.estrella_afilada_loop, true);
        }
    }

    /// <summary>
    /// Same as the defensive stream stop, with a 0.75 s fade.
    /// </summary>
    public void EstrellaAfiladaLoopOFFSFX()
    {
        if (AudioBattle.baudio.estrella_afilada_loop && AudioBattle.baudio.estrella_afilada_loop.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.estrella_afilada_loop, 0.75f));
        }
    }

    /// <summary>
    /// Throw sound, called from ThrowProjectile.
    /// </summary>
    public void ThrowingBlade()
    {
        if (AudioBattle.baudio.stalos_ThrowBlade)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.stalos_ThrowBlade, true);
        }
    }

    public void BasicAttackSFX()
    {
        if (AudioBattle.baudio.stalos_Attack)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.stalos_Attack, true);
        }
    }

    #endregion
}
