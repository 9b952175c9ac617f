/*
 * Runs an AI-controlled board boss that fights on a tile grid. Start sets up the character and
 * skill set. Update places two linked machine objects on the top row once, then gates everything
 * on the board's combat countdown, death and pause state. While the board is unsynced, aiHandle
 * runs every 0.8 seconds and picks one action per tick from a fixed priority chain; in berserk
 * mode that chain switches to a different set of skills. The public Execute*, PerformX and *SFX
 * methods apply the actual tile damage, skills and sounds. An eruption sub-mode suspends the AI
 * while a coroutine relocates the character to an edge column.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ProgurosController : CharacterController {
    /// <summary>
    /// Built in Start from board and this controller; every skill cast, area query and skill
    /// cooldown lookup goes through it.
    /// </summary>
    ProgurosSkills skillSet;
    /// <summary>
    /// Toggled only by BerserkMode(). It switches aiHandle to the berserk skill set, keeps attack
    /// combos chained and gates some VFX and SFX.
    /// </summary>
    bool berserkMode;

    /// <summary>
    /// Prefab cloned twice in Update. It must carry a ProgurosMachineController, because its fields
    /// are set straight after instantiation.
    /// </summary>
    public GameObject progurosMachine;
    /// <summary>
    /// Set once both machine clones exist and are linked, so Update stops trying to place them.
    /// </summary>
    bool machineLoaded;
    /// <summary>
    /// While true, Update counts eruptionCD down instead of calling aiHandle, so the AI is paused
    /// for the eruption.
    /// </summary>
    public bool EruptionMode;
    /// <summary>
    /// Seconds left in eruption mode; set to 15 when eruption starts and to 0 if no landing tile is
    /// found.
    /// </summary>
    float eruptionCD;

    /// <summary>
    /// Copied each active frame from skill slot 5's current cooldown and from the first machine's
    /// useCD; nothing in this class reads either value back.
    /// </summary>
    public float eruptionInCD;
    public float machineCD;

    GameObject machine;
    GameObject machine2;
    /// <summary>
    /// Starts at 5 and is only decreased, by the frame delta, on aiHandle ticks that reach the
    /// attack-choice branch; Attack2 is allowed once it reaches zero.
    /// </summary>
    float chargedFistsCD = 5;

    // Use this for initialization
    void Start()
    {
        // initCharacter and searchPosition run before the skill set is built, so board and
        // position are ready when ProgurosSkills receives them.
        initCharacter();
        searchPosition();
        skillSet = new ProgurosSkills(board, this);

        // Caps the basic attack chain at two hits.
        maxCombo = 2;

        controlledByAI = true;

        // Keeps a coroutine in conds.stun that yields every frame until this character dies.
        conds.stun = StartCoroutine(EffectAvoid(this));
        initUI();

        // When the board requires this fight to be won, a per-frame healing coroutine is started
        // for the whole life of the character.
        if (board != null && board.loruncMustWin)
        {
            StartCoroutine(ProgurosCheating(this));
        }
    }

    void Update()
    {
        // Retries every frame until both machines exist. Each one goes on the top row (tilesY -
        // 1), one column either side of centre; with tilesX = 8 they land on columns 3 and 5.
        if (!machineLoaded && board != null && progurosMachine != null)
        {

            if (machine == null)
            {
                machine = Instantiate(progurosMachine);
                machine.transform.SetParent(board.transform);
                int pX = board.tilesX / 2 - 1;
                machine.GetComponent<ProgurosMachineController>().board = board;
                machine.GetComponent<ProgurosMachineController>().positionX = pX;
                machine.GetComponent<ProgurosMachineController>().positionY = board.tilesY - 1;
                machine.transform.position = new Vector3(board.udW * pX, Constantes.VALOR_EJE_Y, board.udH * (board.tilesY - 1));
                // The tile is registered with content, object reference and type "M" so board
                // queries see the machine as an occupant.
                board.tiles[pX, board.tilesY - 1].content = "ProgurosMachine";
                board.tiles[pX, board.tilesY - 1].refGaOb = machine;
                board.tiles[pX, board.tilesY - 1].typeContent = "M";

            }

            if (machine2 == null)
            {
                machine2 = Instantiate(progurosMachine);
                machine2.transform.SetParent(board.transform);
                int pX = board.tilesX / 2 + 1;
                machine2.GetComponent<ProgurosMachineController>().board = board;
                machine2.GetComponent<ProgurosMachineController>().positionX = pX;
                machine2.GetComponent<ProgurosMachineController>().positionY = board.tilesY - 1;
                machine2.transform.position = new Vector3(board.udW * pX, Constantes.VALOR_EJE_Y, board.udH * (board.tilesY - 1));
                board.tiles[pX, board.tilesY - 1].content = "ProgurosMachine";
                board.tiles[pX, board.tilesY - 1].refGaOb = machine2;
                board.tiles[pX, board.tilesY - 1].typeContent = "M";

            }

            // Each machine gets a reference to the other; machineLoaded is set only after this
            // link exists.
            if (machine != null && machine2 != null)
            {

                machine.GetComponent<ProgurosMachineController>().theOtherMachine = machine2.GetComponent<ProgurosMachineController>();
                machine2.GetComponent<ProgurosMachineController>().theOtherMachine = machine.GetComponent<ProgurosMachineController>();
                machineLoaded = true;
            }
        }


        // Nothing below runs until the board's start-of-combat countdown reaches zero.
        if (board != null && board.startCombatCDT <= 0)
        {
            // Death is skipped when loruncMustWin is set, so hp at or below zero does not kill the
            // character in that case. RoundCDT is reused as the delay before the body disappears.
            if (stats.hp <= 0 && !moving.death && board != null && !board.loruncMustWin)
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }

            else if (board.boardMode == BoardController.syncMode.Off)
            {
                // Cooldowns are ticked only when the board's sync mode is Off.
                cdts.cooldowns();

                if (stats.hp <= 0 && moving.death)
                {
                    // The dead body stays until the 1.5 seconds set at Death run out, then
                    // EnemyDissapear is called.
                    if (cdts.RoundCDT <= 0)
                    {
                        EnemyDissapear();
                    }
                }

                else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                {
                    // The character counts as busy unless the animator is sitting in IdleState
                    // with no transition and the character is not uncontrollable.
                    moving.isPerformingAction = (!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.uncontrollableCharacter());

                    if (!moving.isPerformingAction)
                    {
                        // When idle, pending attack input flags are cleared and the sprite is
                        // re-flipped to match facingRight, so stale input does not leave it turned
                        // the wrong way.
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

                    eruptionInCD = skillSet.currentSkillCooldown[5];
					machineCD = machine.GetComponent<ProgurosMachineController>().useCD;
					
					// During eruption the AI is not consulted; once eruptionCD runs out the mode
					// ends and aiHandle resumes on the next RoundCDT tick.
					if (EruptionMode)
					{
						if (eruptionCD > 0)
                        {
                            eruptionCD -= Time.deltaTime;
                        }
						
						else
                        {
                            EruptionMode = false;
                        }
					}

                    else if (cdts.RoundCDT <= 0)
                    {
                        // RoundCDT doubles as the AI think interval: one decision every 0.8
                        // seconds.
                        aiHandle();
                        cdts.RoundCDT = 0.8f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses one action per call. Missing or dead targets trigger GetAggroTarget; a target on the
    /// wrong side only flips the character. Otherwise board data is gathered and the first matching
    /// branch of the if/else chain below fires, so branch order is the priority order.
    /// </summary>
    public void aiHandle()
    {
        if (moving.target == null)
        {
            GetAggroTarget();
        }

        else if (!moving.isPerformingAction && moving.target.moving != null)
        {

            if (moving.target.moving.death)
            {
                GetAggroTarget();
            }

            else
            {
                searchTarget();

                // Turning uses up the whole tick; the character attacks on a later tick once it
                // faces the target.
                if ((moving.target.moving.posX > moving.posX && !moving.facingRight) || (moving.target.moving.posX < moving.posX && moving.facingRight))
                {
                    // GIRAR
                    flipCharacter();
                }
                else
                {
                    if (chargedFistsCD > 0)
                    {
                        chargedFistsCD -= Time.deltaTime;
                    }
                    List<CharacterController> lineTargetsInFront = new List<CharacterController>();
                    List<CharacterController> lineTargetsInFrontBehind = new List<CharacterController>();
                    CharacterController targetAllyInFront = null;
                    CharacterController targetAllyInSide = null;
                    int allyHit = -1;
                    bool towardsFront = false;
                    // Despite its name, this checks this character's own hp: true in [70%, 90%) or
                    // below 50% of hpMax. With hpMax 100, hp 80 or 40 gives true, while 60 or 95
                    // gives false.
                    bool enemiesWithMediumHPLeft = ((stats.hp < stats.hpMax * 0.9 && stats.hp >= stats.hpMax * 0.7) || stats.hp < stats.hpMax * 0.5);
					
					// Picks the board.activeAllies entry whose 1-tile square (from EffectSquare)
					// holds the most "P" tiles. allyHit starts at -1, so the first ally is always
					// taken when the list is not empty, and ties keep the earlier one.
					for (int x = 0; x < board.activeAllies.Count; x++)
					{
						List<Pair<int, int>> effectSquare = skillSet.EffectSquare(new Pair<int, int>(board.activeAllies[x].moving.posX, board.activeAllies[x].moving.posY), 1);
						int aHit = 0;
						
						for (int i = 0; i < effectSquare.Count; i++)
                        {
							if (board.ValidTile(effectSquare[i].First, effectSquare[i].Second) && board.tiles[effectSquare[i].First, effectSquare[i].Second].typeContent == "P")
							{
								aHit++;
							}
						}
						
						if (aHit > allyHit)
						{
							targetAllyInFront = board.activeAllies[x];
							allyHit = aHit;
						}
					}
					
                    // Neighbours on the +X side ("front") and the -X side ("back"), regardless of
                    // facing.
                    GameObject characterInFront = board.GetCharacterInTile(moving.posX + 1, moving.posY);
                    GameObject characterInBack = board.GetCharacterInTile(moving.posX - 1, moving.posY);

                    if (moving.facingRight)
                    {
                        // Collects live "P" characters up to three tiles ahead in the same row; at
                        // posX 2 facing right, x = 3, 4 and 5 are checked.
                        for (int x = moving.posX + 1; x < moving.posX + 4; x++)
                        {
                            if (board.ValidTile(x, moving.posY) && board.tiles[x, moving.posY].refGaOb != null && board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
                            {
                                lineTargetsInFront.Add(board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>());
                            }
                        }

                        // Collects live "P" characters in the tiles EffectLane returns for this
                        // side; this list drives skill 3.
                        List<Pair<int, int>> laneEffect = skillSet.EffectLane(board.tilesX - moving.posX + 1, 0, false);
                        for (int i = 0; i < laneEffect.Count; i++)
                        {
                            if (board.ValidTile(laneEffect[i].First, laneEffect[i].Second) && board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb != null && board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>().moving.death)
                            {
                                lineTargetsInFrontBehind.Add(board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>());
                            }
                        }

                        // An adjacent "P" character is preferred on the side being faced.
                        // towardsFront is true only when the chosen neighbour is on +X.
                        if (characterInFront != null && characterInFront.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            targetAllyInSide = characterInFront.GetComponent<CharacterController>();
                            towardsFront = true;
                        }
                        else if (characterInBack != null && characterInBack.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            targetAllyInSide = characterInBack.GetComponent<CharacterController>();
                            towardsFront = false;
                        }
                    }
                    else
                    {
                        for (int x = moving.posX - 1; x > moving.posX - 4; x--)
                        {
                            if (board.ValidTile(x, moving.posY) && board.tiles[x, moving.posY].refGaOb != null && board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
                            {
                                lineTargetsInFront.Add(board.tiles[x, moving.posY].refGaOb.GetComponent<CharacterController>());
                            }
                        }

                        List<Pair<int, int>> laneEffect = skillSet.EffectLane(moving.posX, 0, false);
                        for (int i = 0; i < laneEffect.Count; i++)
                        {
                            if (board.ValidTile(laneEffect[i].First, laneEffect[i].Second) && board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb != null && board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>().typeCharacter == "P" && !board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>().moving.death)
                            {
                                lineTargetsInFrontBehind.Add(board.tiles[laneEffect[i].First, laneEffect[i].Second].refGaOb.GetComponent<CharacterController>());
                            }
                        }

                        if (characterInBack != null && characterInBack.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            targetAllyInSide = characterInBack.GetComponent<CharacterController>();
                            towardsFront = false;
                        }
                        else if (characterInFront != null && characterInFront.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            targetAllyInSide = characterInFront.GetComponent<CharacterController>();
                            towardsFront = true;
                        }
                    }
                    
					// attackDirection comes from the target's position: the same column gives Up
					// or Down (Down when the rows are equal too); otherwise Right or Left by X.
					Vector2 tPos = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

                    if (tPos.x == moving.posX)
                    {
                        if (tPos.y > moving.posY)
                        {
                            attackDirection = InputController.InputDirection.Up;
                        }
                        else
                        {
                            attackDirection = InputController.InputDirection.Down;
                        }
                    }
                    else if (tPos.x > moving.posX)
                    {
                        attackDirection = InputController.InputDirection.Right;
                    }
                    else
                    {
                        attackDirection = InputController.InputDirection.Left;
                    }

                    // Eruption: makes the character immune, blocks other skills for 10 seconds
                    // through ThinkCDT, pauses the AI for 15 seconds and starts the tile search
                    // coroutine.
                    if (berserkMode && skillSet.usableSkill[5] && cdts.ThinkCDT <= 0)
                    {
                        inmune = true;
                        cdts.ThinkCDT = 10;
                        EruptionMode = true;
                        eruptionCD = 15;
                        StartCoroutine(EruptionModeChooseTile());
                    }
                    else if (enemiesWithMediumHPLeft && !berserkMode)
                    {
                        // ATAQUE ESPECIAL
                        animador.SetInteger("Skill", 6);
                    }
                    else if (berserkMode && skillSet.usableSkill[4] && cdts.ThinkCDT <= 0)
                    {
                        cdts.ThinkCDT = 5;
                        animador.SetInteger("Skill", 4);
                    }
                    else if (lineTargetsInFront.Count > 0 && !berserkMode && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0)
                    {
                        cdts.ThinkCDT = 5;
                        animador.SetInteger("Skill", 0);
                    }
                    else if (lineTargetsInFront.Count > 0 && berserkMode && skillSet.usableSkill[2] && cdts.ThinkCDT <= 0)
                    {
                        // Skill 2 also makes the character immune; this class clears inmune only
                        // when the eruption search fails.
                        inmune = true;
                        cdts.ThinkCDT = 5;
                        animador.SetInteger("Skill", 2);
                    }
                    else if (berserkMode && targetAllyInFront != null && skillSet.usableSkill[1] && cdts.ThinkCDT <= 0)
                    {
                        cdts.ThinkCDT = 5;
                        animador.SetInteger("Skill", 1);
                    }
                    else if (berserkMode && lineTargetsInFrontBehind.Count > 0 && skillSet.usableSkill[3] && cdts.ThinkCDT <= 0)
                    {
                        cdts.ThinkCDT = 5;
                        animador.SetInteger("Skill", 3);
                    }

                    else if (isNear(false) == 0)
                    {
                        moving.AICharacterMove(true, false);
                    }

                    else if (cdts.AttackCDT <= 0)
                    {
                        // Berserk keeps the combo flag on so the animator can chain hits;
                        // otherwise each attack ends after one hit.
                        if (berserkMode)
                        {
                            animador.SetBool("KeepCombo", true);
                        }
                        else
                        {
                            animador.SetBool("KeepCombo", false);
                        }

                        // Charged fists turn toward the adjacent "P" character found above (+X
                        // means Right) and use the Attack2 trigger; otherwise a normal attack goes
                        // in attackDirection. Both set a 1.5 second attack cooldown.
                        if (chargedFistsCD <= 0 && targetAllyInSide != null)
                        {
                            if (towardsFront)
                            {
                                FlipCharacter(InputController.InputDirection.Right);
                            }
                            else
                            {
                                FlipCharacter(InputController.InputDirection.Left);
                            }

                            animador.SetTrigger("Attack2");
                            cdts.AttackCDT = 1.5f;
                        }
                        else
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

    /// <summary>
    /// Hits and marks the single tile next to the character in attackDirection; berserk adds a fire
    /// impact effect first.
    /// </summary>
    public void ExecuteBasicAttack()
    {
        if (berserkMode)
        {
            ((ProgurosSkillsVFX)skillVFX).FireHitImpact();
        }

        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.signArea(moving.posX, moving.posY + 1, 1, 1);
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.signArea(moving.posX, moving.posY - 1, 1, 1);
        }
        else if (attackDirection == InputController.InputDirection.Right)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1, 1);
        }
        else
        {
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1, 1);
        }
    }

    /// <summary>
    /// Same as the basic attack but reaches two tiles in a line, then clears KeepCombo so the
    /// animator does not chain past the uppercut.
    /// </summary>
    public void ExecuteUppercut()
    {
        if (berserkMode)
        {
            ((ProgurosSkillsVFX)skillVFX).FireHitImpact();
        }

        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.signArea(moving.posX, moving.posY + 1, 1, 1);
            board.tileDamage(moving.posX, moving.posY + 2, this, false);
            board.signArea(moving.posX, moving.posY + 2, 1, 1);
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.signArea(moving.posX, moving.posY - 1, 1, 1);
            board.tileDamage(moving.posX, moving.posY - 2, this, false);
            board.signArea(moving.posX, moving.posY - 2, 1, 1);
        }
        else if (attackDirection == InputController.InputDirection.Right)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1, 1);
            board.tileDamage(moving.posX + 2, moving.posY, this, false);
            board.signArea(moving.posX + 2, moving.posY, 1, 1);
        }
        else
        {
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1, 1);
            board.tileDamage(moving.posX - 2, moving.posY, this, false);
            board.signArea(moving.posX - 2, moving.posY, 1, 1);
        }

        animador.SetBool("KeepCombo", false);
    }

    /// <summary>
    /// Uses facingRight rather than attackDirection, so it hits only the tile to the side being
    /// faced.
    /// </summary>
    public void ExecuteChargedFists()
    {
        GameObject characterInFront = null;
        if (moving.facingRight)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1, 1);
            characterInFront = board.GetCharacterInTile(moving.posX + 1, moving.posY);
        }
        else
        {
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1, 1);
            characterInFront = board.GetCharacterInTile(moving.posX - 1, moving.posY);
        }

        // skillTarget must be set before RepulseEffect, which acts on skillTarget; the fire VFX
        // follows the hit character's transform.
        if (characterInFront != null)
        {
            skillSet.skillTarget = characterInFront.GetComponent<CharacterController>();
            skillSet.RepulseEffect();
            ((ProgurosSkillsVFX)skillVFX).ChargedFistFire(characterInFront.transform);
        }
    }

    /// <summary>
    /// Builds the area from the full lane plus the front column spanning tilesY rows. Every tile in
    /// it is damaged, marked with a 1.5 sign size and given a stunned status effect.
    /// </summary>
    public void ExecuteChargedFistsEnding()
    {
        List<Pair<int, int>> effect = skillSet.EffectAllLane(0, false);
        effect.AddRange(skillSet.EffectFrontColumn(board.tilesY, moving.facingRight));

        animador.SetBool("KeepCombo", false);

        for (int x = 0; x < effect.Count; x++)
        {
            board.tileDamage(effect[x].First, effect[x].Second, this, false);
            board.signArea(effect[x].First, effect[x].Second, 1.5f, 1);
            board.tileEffect(effect[x].First, effect[x].Second, this, CharacterConds.enumsStatus.stunned, 0.0f, 0.0f, 5);

        }
    }

    /// <summary>
    /// Flips berserk on or off with the matching VFX. Skill is reset to -1 in both cases so the
    /// animator does not re-enter the berserk skill state.
    /// </summary>
    public void BerserkMode()
    {
        if (berserkMode)
        {
            ((ProgurosSkillsVFX)skillVFX).DeactivateBerserkerMode(0);
            berserkMode = false;
            animador.SetInteger("Skill", -1);
        }
        else
        {
            ((ProgurosSkillsVFX)skillVFX).ActivateBerserkerMode(0);
            berserkMode = true;
            animador.SetInteger("Skill", -1);
        }

    }

    /// <summary>
    /// Skill is reset to -1 before casting so the animator does not start the same skill again; the
    /// cast goes at the current AI target.
    /// </summary>
    public void ExecuteSkill(int skill)
    {
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skill, 0, moving.target);
    }

    /// <summary>
    /// Fire ball is skill slot 1; the modifier is passed straight to the skill set.
    /// </summary>
    public void ExecuteFireBall(int skillModifier)
    {
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(1, skillModifier, moving.target);
    }

    /// <summary>
    /// Dash is skill slot 2. Unlike the other Execute methods it leaves the animator's Skill
    /// parameter unchanged.
    /// </summary>
    public void ExecuteFireDash(int skillModifier)
    {
        skillSet.ExecuteSkill(2, skillModifier, moving.target);
    }

    public void ExecuteKamehameha(int skillModifier)
    {
        skillSet.ExecuteSkill(3, skillModifier, moving.target);
        animador.SetInteger("Skill", -1);
    }

    /// <summary>
    /// Damage is dropped entirely while dead or immune. Otherwise hp is reduced with no floor, the
    /// attacker, amount and time are recorded, and a hit prefab is spawned 1.5 units above and
    /// destroyed after one second.
    /// </summary>
    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        if (!moving.death && !inmune)
        {
            stats.hp -= damageTemp;
            AddAttacker(attacker);
            AddDamageReceived(damageTemp);
            lastTimeDamaged = Time.time;

            if (hitTypePrefab != null)
            {
                GameObject ob = Instantiate(hitTypePrefab, transform.position + Vector3.up * 1.5f, Quaternion.identity);
                Destroy(ob, 1f);
            }

            // While an active fire shield still allows fireballs, every accepted hit also calls
            // FireShieldHit on the skill set.
            if (((ProgurosSkillsVFX)skillVFX).fireShield != null && !((ProgurosSkillsVFX)skillVFX).fireShield.GetComponent<ProgurosFireShieldPS>().noMoreFireBalls)
            {
                skillSet.FireShieldHit();
            }
        }
    }

    /// <summary>
    /// Picks an edge column on the side with fewer or equal active allies (ties pick the left,
    /// column 0) and probes rows outward from the middle, one probe per frame. With tilesY = 5 the
    /// rows tried are 2, 3, 1, 4 and 0.
    /// </summary>
    IEnumerator EruptionModeChooseTile()
    {
        int leftSide = 0;
        int rightSide = 0;
        bool found = false;
        Pair<int, int> targetTile = new Pair<int, int>();
        int possibleX = 0;
        int possibleY = board.tilesY / 2;
        int index = 1;
        int loop = 0;

        for (int x = 0; x < board.activeAllies.Count; x++)
        {
            if (board.activeAllies[x].moving.posX < board.tilesX / 2)
            {
                leftSide++;
            }
            else
            {
                rightSide++;
            }
        }

        // leftSide <= rightSide is checked again after the search to choose the facing, so both
        // steps agree on the side.
        if (leftSide <= rightSide)
        {
            possibleX = 0;
        }
        else
        {
            possibleX = board.tilesX - 1;
        }

        while (!found)
        {
            if (board.ValidTile(possibleX, possibleY))
            {
                if (board.freeTile(possibleX, possibleY))
                {
                    targetTile = new Pair<int, int>(possibleX, possibleY);
                    found = true;
                }
                else
                {
                    // Alternates up and down with a growing step: +1, -2, +3, -4, and so on from
                    // the middle row.
                    if (loop == 0)
                    {
                        possibleY += index;
                        loop = 1;
                    }
                    else
                    {
                        possibleY -= index;
                        loop = 0;
                    }

                    index++;
                }
            }
            else
            {
                // When the probe falls off the board, the column moves one step toward the centre;
                // on the left side the search gives up once the column passes 1.
                if (leftSide <= rightSide)
                {
                    possibleX += 1;
                    if (possibleX > 1)
                    {
                        break;
                    }
                }
                else
                {
                    possibleX -= 1;
                    if (possibleX < board.tilesY - 2)
                    {
                        break;
                    }
                }
            }

            // Yielding after each probe spreads the search over frames rather than blocking one
            // Update.
            yield return null;
        }

        if (found)
        {
            // Teleports the character: the old tile's content is handed to board.GetTile for the
            // new tile and the old tile is cleared before the position fields change, since
            // moving.posX and posY are used to index the old tile.
            gameObject.transform.position = new Vector3(board.udW * targetTile.First, Constantes.VALOR_EJE_Y, board.udH * targetTile.Second);

            CharacterController.MyData data;
            data.content = board.tiles[moving.posX, moving.posY].content;
            data.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
            data.typeContent = board.tiles[moving.posX, moving.posY].typeContent;
            board.GetTile(targetTile.First, targetTile.Second, data);
            board.tiles[moving.posX, moving.posY].content = string.Empty;
            board.tiles[moving.posX, moving.posY].refGaOb = null;
            board.tiles[moving.posX, moving.posY].typeContent = string.Empty;
            moving.posX = targetTile.First;
            moving.posY = targetTile.Second;

            // Faces inward from the edge column it landed on, then starts skill 5.
            if (leftSide <= rightSide)
            {
                moving.facingRight = true;
                FlipCharacter(InputController.InputDirection.Right);
            }
            else
            {
                moving.facingRight = false;
                FlipCharacter(InputController.InputDirection.Left);
            }

            animador.SetInteger("Skill", 5);
        }
        else
        {
            // With no free tile, eruption mode, its timer and immunity are all cleared so the AI
            // resumes on the next tick.
            EruptionMode = false;
            eruptionCD = 0;
            inmune = false;
        }
    }

    /// <summary>
    /// Doubles technique once, then every frame while actor exists heals 15 hp when below 25% of
    /// hpMax and 5 hp otherwise, as long as hp is under hpMax.
    /// </summary>
    IEnumerator ProgurosCheating(CharacterController actor)
    {
        float timeCounter = 0;
        stats.technique *= 2;
        stats.RefreshTempData();

        while (actor != null)
        {
            if (actor.stats.hp < actor.stats.hpMax)
            {
                if (actor.stats.hp < actor.stats.hpMax * 0.25)
                {
                    actor.stats.hp += 15;
                }
                else if (actor.stats.hp < actor.stats.hpMax * 0.25)
                {
                    actor.stats.hp += 10;
                }
                else
                {
                    actor.stats.hp += 5;
                }
            }

            timeCounter += Time.deltaTime;

            yield return null;
        }
    }

    /// <summary>
    /// Only clears the animator's Dead flag.
    /// </summary>
    public void HurtState()
    {
        animador.SetBool("Dead", false);
    }

    /// <summary>
    /// Finishes only when the actor is marked dead, checking once per frame.
    /// </summary>
    IEnumerator EffectAvoid(CharacterController actor)
    {
        while (!actor.moving.death)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Does nothing while moving or outside IdleState. Direction follows facing. id 0 fires
    /// "Attack", and any higher id fires "Attack" + (id + 1), so 1 gives "Attack2" and 2 gives
    /// "Attack3".
    /// </summary>
    public override void PerformAttack(int id)
    {
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (moving.facingRight)
                {
                    attackDirection = InputController.InputDirection.Right;
                }
                else
                {
                    attackDirection = InputController.InputDirection.Left;
                }

                if (berserkMode)
                {
                    animador.SetBool("KeepCombo", true);
                }
                else
                {
                    animador.SetBool("KeepCombo", false);
                }

                if (id > 0)
                {
                    animador.SetTrigger("Attack" + (id + 1));
                }
                else
                {
                    animador.SetTrigger("Attack");
                }
            }
        }
    }

    /// <summary>
    /// Requests skill 6 with no idle or movement check.
    /// </summary>
    public override void PerformSpecialMove()
    {
        animador.SetInteger("Skill", 6);
    }

    /// <summary>
    /// Skill 1 needs a target, so the first active ally becomes moving.target; if there is none the
    /// request is ignored. Other ids are passed to the animator unchanged.
    /// </summary>
    public override void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (skillId == 1)
                {
                    if (board.activeAllies != null && board.activeAllies.Count > 0 && board.activeAllies[0] != null)
                    {
                        moving.target = board.activeAllies[0];
                        animador.SetInteger("Skill", skillId);
                    }
                    else
                    {
                        // No podemos realizar esta habilidad, que se busque otra.
                    }
                }
                else
                {
                    animador.SetInteger("Skill", skillId);
                }
            }
        }
    }

    /// <summary>
    /// Each SFX method plays its clip only when the clip is set; this one also plays only outside
    /// berserk.
    /// </summary>
    public void PunosCargadosSFX()
    {
        if (!berserkMode && AudioBattle.baudio.punos_cargados)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.punos_cargados, true);
        }
    }

    public void DashSFX()
    {
        if (AudioBattle.baudio.dash)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.dash, true);
        }
    }

    public void ModoBerserkSFX()
    {
        if (AudioBattle.baudio.modo_berserk)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.modo_berserk, true);
        }
    }

    /// <summary>
    /// Combo 2 and 3 sounds play only in berserk mode.
    /// </summary>
    public void Combo2SFX()
    {
        if (berserkMode && AudioBattle.baudio.combo2)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.combo2, true);
        }
    }

    /// <summary>
    /// Same berserk and clip check as Combo2SFX, for the third hit.
    /// </summary>
    public void Combo3SFX()
    {
        if (berserkMode && AudioBattle.baudio.combo3)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.combo3, true);
        }
    }

    /// <summary>
    /// Plays the fire ball sound when that clip is set.
    /// </summary>
    public void BolaFuegoSFX()
    {
        if (AudioBattle.baudio.bola_fuego)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.bola_fuego, true);
        }
    }

    public void DashFuegoSFX()
    {
        if (AudioBattle.baudio.dash_fuego)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.dash_fuego, true);
        }
    }

    /// <summary>
    /// Plays the onda_vital clip when it is set.
    /// </summary>
    public void OndaVitalSFX()
    {
        if (AudioBattle.baudio.onda_vital)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.onda_vital, true);
        }
    }

    /// <summary>
    /// The fire shield has separate start, loop and hit clips, each played only when set.
    /// </summary>
    public void EscudoFuegoInicioSFX()
    {
        if (AudioBattle.baudio.escudo_fuego_inicio)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.escudo_fuego_inicio, true);
        }
    }

    public void EscudoFuegoLoopSFX()
    {
        if (AudioBattle.baudio.escudo_fuego_loop)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.escudo_fuego_loop, true);
        }
    }

    public void EscudoFuegoGolpeSFX()
    {
        if (AudioBattle.baudio.escudo_fuego_golpe)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.escudo_fuego_golpe, true);
        }
    }

    /// <summary>
    /// Plays the eruption clip when it is set.
    /// </summary>
    public void ErupcionSFX()
    {
        if (AudioBattle.baudio.erupcion)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.erupcion, true);
        }
    }

    /// <summary>
    /// Plays the grito clip when it is set.
    /// </summary>
    public void GritoSFX()
    {
        if (AudioBattle.baudio.grito)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.grito, true);
        }
    }
}
