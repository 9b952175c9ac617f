/*
 * Drives the Lorunc enemy in a fight. Update ticks cooldowns and, every 0.8 s when no shadow-mode
 * cooldown is pending, calls aiHandle. aiHandle picks one action per tick by priority, mostly by
 * setting the animator's Skill integer or Attack trigger. The useSurprise and useFireShadows flags
 * carry two-step skill sequences across ticks. modifyHealth, TrapActivated and
 * AttackedWhileInShadows react to hits: they leave shadow states or teleport Lorunc next to the
 * character involved. The public Execute*, combo and SFX methods are not called from this class;
 * they forward to the LoruncSkills instance, damage adjacent tiles or play clips.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoruncController : CharacterController
{
    /// <summary>
    /// Holds the list of active shadow objects that aiHandle polls and DestroyShadows dissolves,
    /// and returns Lorunc to normal form through TransformToNormal.
    /// </summary>
    public LoruncSkillsVFX skillsVFX;
    /// <summary>
    /// Built in Start from this board and controller; every skill execution and every usableSkill
    /// check goes through it.
    /// </summary>
    protected LoruncSkills skillSet;
    public GameObject loruncTrapPrefab;

    /// <summary>
    /// Set when the dodge skill 1 is chosen. On a later tick it makes aiHandle follow up with skill
    /// 6. While it is set, both opening branches are blocked from starting another sequence.
    /// </summary>
    protected bool useSurprise = false;
    /// <summary>
    /// Set when skill 0 is chosen, so a later tick follows up with skill 4. Like useSurprise, it
    /// blocks both opening branches while set.
    /// </summary>
    protected bool useFireShadows = false;

    public bool inShadowMode = false;
    /// <summary>
    /// While above zero, Update counts it down and skips aiHandle entirely; aiHandle also reads it
    /// to decide when to leave the treacherous shadow state.
    /// </summary>
    public float shadowModeCD;

    protected void Start()
    {
        initCharacter();
        searchPosition();

        skillSet = new LoruncSkills(board, this);

        maxCombo = 2; //decides how many combos are needed to end a combo chain

        controlledByAI = true;
        initUI();

        if (board != null)
        {
            // When the board requires Lorunc to win, two coroutines run for the fight: EffectAvoid
            // occupies conds.stun until he dies, and LoruncCheating regenerates hp every frame.
            // Update also skips Death in this mode.
            if (board.loruncMustWin)
            {
                conds.stun = StartCoroutine(EffectAvoid(this));
                StartCoroutine(LoruncCheating(this));
            }
        }
    }

    protected virtual void Update()
    {
        // Nothing below runs until the board's combat-start countdown has reached zero.
        if (board != null && board.startCombatCDT <= 0f)
        {
            // Death is guarded by !moving.death. Setting RoundCDT to 1.5 makes the dead branch
            // below wait until cdts.cooldowns has brought it back to zero before EnemyDissapear is
            // called.
            if (stats.hp <= 0 && !moving.death && board != null && !board.loruncMustWin)
            {
                Death();
                cdts.RoundCDT = 1.5f;
            }
            else if (board.boardMode == BoardController.syncMode.Off)
            {
                // Cooldowns advance only while the board's sync mode is Off.
                cdts.cooldowns();

                if (stats.hp <= 0 && moving.death) { if (cdts.RoundCDT <= 0f) { EnemyDissapear(); } }
                else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                {
                    // Lorunc counts as busy whenever layer 0 is outside IdleState, is
                    // mid-transition, or uncontrollableCharacter reports true; aiHandle reads this
                    // flag before choosing a new action.
                    moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.uncontrollableCharacter();

                    if (!moving.isPerformingAction)
                    {
                        // Once he is idle again, pending attack flags are cleared and he is
                        // re-flipped to his current facing.
                        if (attackDown || attackUp)
                        {
                            attackDown = false;
                            attackUp = false;

                            if (moving.facingRight) FlipCharacter(InputController.InputDirection.Right);
                            else FlipCharacter(InputController.InputDirection.Left);
                        }
                    }

                    // The shadow-mode cooldown replaces the AI tick: while it runs, aiHandle is
                    // never called.
                    if (shadowModeCD > 0f) shadowModeCD -= Time.deltaTime;
                    else
                    {
                        // The AI thinks at most once per 0.8 s of RoundCDT, and never in test
                        // mode.
                        if (cdts.RoundCDT <= 0f && !board.testMode)
                        {
                            aiHandle();
                            cdts.RoundCDT = 0.8f;
                        }
                    }
                }
            }
        }
    }

    // Lorunc's AI

    public void aiHandle()
    {
        // Traps are created on the first AI tick. After that, each tick follows the first matching
        // branch: acquire a target, handle the treacherous shadow state, check the fire shadows,
        // or choose an action when idle.
        if (!skillSet.trapsCreated) { skillSet.CreateTraps(); }

        if (moving.target == null) { GetAggroTarget(); }
        else if (animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_TreacherousShadow")
            || animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_TreacherousShadow_Loop"))
        {
            //While in this mode, Lorunc randomly gets out of it after a certain time
            if (shadowModeCD <= 0f)
            {
                // From Update this runs only after shadowModeCD has reached zero, so the check
                // passes there. Skill is cleared, then skill 3 runs with modifier 2 against
                // skillSet.skillTarget.
                animador.SetInteger("Skill", -1);
                skillSet.ExecuteSkill(3, 2, skillSet.skillTarget);
            }
        }
        else if (animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_FireShadow_A"))
        {
            //Check if Lorunc has been attacked while in fire mode
            if (skillsVFX.activeShadows != null && skillsVFX.activeShadows.Count > 0)
            {
                // Only the first attacked shadow is acted on; the break ensures one counterattack
                // per tick even if several shadows were hit.
                for (int i = 0; i < skillsVFX.activeShadows.Count; i++)
                {
                    if (skillsVFX.activeShadows[i] != null)
                    {
                        LoruncShadowController shadow = skillsVFX.activeShadows[i].GetComponent<CharacterController>() as LoruncShadowController;

                        if (shadow.attacked)
                        {
                            AttackedWhileInShadows(shadow.attacker);
                            break;
                        }
                    }
                }
            }
        }
        else if (!moving.isPerformingAction)
        {
            // A target without a moving component is skipped for this tick.
            if (moving.target.moving != null)
            {
                // A dead target is replaced by a new aggro target, and no action is taken this
                // tick.
                if (moving.target.moving.death) GetAggroTarget();
                else
                {
                    searchTarget();

                    // Turning to face the target uses up the whole tick; the action choice waits
                    // for the next tick, when facing is correct.
                    if ((moving.target.moving.posX > moving.posX && !moving.facingRight)
                        || (moving.target.moving.posX < moving.posX && moving.facingRight)) flipCharacter();
                    else
                    {
                        List<CharacterController> allyCharacters = new List<CharacterController>();
                        List<CharacterController> allyFrontCharacters = new List<CharacterController>();
                        GameObject enemyFront = null;

                        // allyCharacters collects every character with typeCharacter "P" on the
                        // tiles returned by EffectSquare(1); a non-empty list enables the two
                        // opening sequences.
                        List<Pair<int, int>> area = skillSet.EffectSquare(1);
                        for (int i = 0; i < area.Count; i++)
                        {
                            GameObject go = board.GetCharacterInTile(area[i].First, area[i].Second);

                            if (go != null && go.GetComponent<CharacterController>().typeCharacter == "P")
                            {
                                allyCharacters.Add(go.GetComponent<CharacterController>());
                            }
                        }

                        // Scans the three tiles ahead in his row for living "P" characters, which
                        // enable skill 5. For example, posX 4 facing right checks x = 5, 6 and 7.
                        // enemyFront is whatever stands on the adjacent tile, of any type.
                        if (moving.facingRight)
                        {
                            for (int i = moving.posX + 1; i < moving.posX + 4; i++)
                            {
                                if (board.ValidTile(i, moving.posY)
                                    && board.tiles[i, moving.posY].refGaOb != null
                                    && board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P"
                                    && !board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
                                {
                                    allyFrontCharacters.Add(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>());
                                }
                            }

                            enemyFront = board.GetCharacterInTile(moving.posX + 1, moving.posY);
                        }
                        else
                        {
                            // Mirror of the right-facing scan: posX 4 facing left checks x = 3, 2
                            // and 1.
                            for (int i = moving.posX - 1; i > moving.posX - 4; i--)
                            {
                                if (board.ValidTile(i, moving.posY)
                                    && board.tiles[i, moving.posY].refGaOb != null
                                    && board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P"
                                    && !board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death)
                                {
                                    allyFrontCharacters.Add(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>());
                                }
                            }

                            enemyFront = board.GetCharacterInTile(moving.posX - 1, moving.posY);
                        }

                        Vector2 enemyPos = new Vector2(moving.target.moving.posX, moving.target.moving.posY);

                        // Up or Down is chosen only when the target shares his column, and a
                        // target on his own tile gives Down. Otherwise x decides: a target at
                        // (6,1) seen from (4,3) gives Right.
                        if (enemyPos.x == moving.posX)
                        {
                            if (enemyPos.y > moving.posY) { base.attackDirection = InputController.InputDirection.Up; }
                            else { base.attackDirection = InputController.InputDirection.Down; }
                        }
                        else if (enemyPos.x > moving.posX) { base.attackDirection = InputController.InputDirection.Right; }
                        else { base.attackDirection = InputController.InputDirection.Left; }

                        // Branches run in priority order, and all but the last two need ThinkCDT
                        // at or below zero. Each opening branch also requires its follow-up skill
                        // to be usable (6 for surprise, 4 for fire shadows) and no sequence to be
                        // pending. They set ThinkCDT to 1.5 s, so the follow-up comes on a later
                        // idle tick at least that long after.
                        if (allyCharacters.Count > 0 && !useSurprise && !useFireShadows 
                            && skillSet.usableSkill[1] && skillSet.usableSkill[6]
                            && cdts.ThinkCDT <= 0f)
                        {
                            //If there are allies in the board, he uses his dodge MID skill (and then backstab)
                            cdts.ThinkCDT = 1.5f;
                            useSurprise = true;
                            animador.SetInteger("Skill", 1);
                        }
                        else if (allyCharacters.Count > 0 && !useSurprise && !useFireShadows && skillSet.usableSkill[0] && skillSet.usableSkill[4]
                            && cdts.ThinkCDT <= 0f)
                        {
                            //If there are allies in the board, he uses his fire shadows skill if available (and then enters shadowmode)
                            cdts.ThinkCDT = 1.5f;
                            useFireShadows = true;
                            animador.SetInteger("Skill", 0);
                        }
                        else if (useSurprise && skillSet.usableSkill[6] && cdts.ThinkCDT <= 0f)
                        {
                            //If the dodge mid skill has been used on the earlier frame, perform the backstab
                            cdts.ThinkCDT = 5f;
                            // modifyHealth and TrapActivated ignore him while inmune is set. If
                            // skill 6 stays unusable, useSurprise stays set: the opening branches
                            // remain blocked, but the lower branches can still act.
                            inmune = true;
                            useSurprise = false;
                            animador.SetInteger("Skill", 6);
                        }
                        else if (useFireShadows && skillSet.usableSkill[4] && cdts.ThinkCDT <= 0f)
                        {
                            //If the fire shadows has been used on the earlier frame, perform the shadow mode skill
                            inmune = true;
                            cdts.ThinkCDT = 5f;
                            useFireShadows = false;
                            inShadowMode = true;
                            // Remove active harmful effects
                            conds.StopAllHarmfulEffects();
                            // Harmful effects are stopped and skill 4 runs with modifier 0 right
                            // here, before the animator is told to play skill 4.
                            skillSet.ExecuteSkill(4, 0);
                            animador.SetInteger("Skill", 4);
                        }
                        else if (skillSet.usableSkill[3] && cdts.ThinkCDT <= 0f)
                        {
                            //If he can use treacherous shadow, use it, activate Shadow Mode
                            cdts.ThinkCDT = 5f;
                            // Skill 3 only starts the animation here; once in that state, the
                            // treacherous shadow branch at the top of aiHandle runs skill 3 again
                            // with modifier 2 when shadowModeCD has run out.
                            inShadowMode = true;
                            animador.SetInteger("Skill", 3);
                        }
                        else if (enemyFront != null && skillSet.usableSkill[2] && cdts.ThinkCDT <= 0f)
                        {
                            // Skill 2 needs some character, of any type, on the adjacent tile he
                            // faces.
                            cdts.ThinkCDT = 5f;
                            animador.SetInteger("Skill", 2);
                        }
                        else if (allyFrontCharacters != null && allyFrontCharacters.Count > 0 && skillSet.usableSkill[5]
                            && cdts.ThinkCDT <= 0f)
                        {
                            // Skill 5 needs a living "P" character within three tiles ahead.
                            animador.SetInteger("Skill", 5);
                            cdts.ThinkCDT = 5f;
                        }
                        else if (isNear(false) == 0) { moving.AICharacterMove(true); }
                        else
                        {
                            // When isNear(false) returns 0, he moves toward the target instead.
                            // Otherwise he turns to attackDirection and attacks at most once per
                            // 1.5 s of AttackCDT, regardless of ThinkCDT.
                            if (cdts.AttackCDT <= 0f)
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

    public void ExecuteSkill(int skill)
    {
        // Clears the Skill parameter first, then runs the skill with modifier 0 on the current
        // target.
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skill, 0, moving.target);
    }

    public void ExecuteTreacherousShadow(int skillModifier)
    {
        // Forwards skill 3 (and skill 5 in the method below) with the given modifier, without
        // touching the Skill parameter.
        skillSet.ExecuteSkill(3, skillModifier, moving.target);
    }

    public void ExecuteDoubleGuillotine(int skillModifier)
    {
        skillSet.ExecuteSkill(5, skillModifier, moving.target);
    }

    // Combos

    public void ExecuteCombo1(int index)
    {
        // The index picks the damage type: 0, 3 and 4 cut, 1, 2 and 5 pierce, and any other index
        // keeps the previous attackType. The hit lands on the tile next to him in attackDirection;
        // index 4 hits that tile twice but marks it only once.
        if (index == 0 || index == 3 || index == 4)
        {
            stats.attackType = CharacterStats.DamageTypes.cutting;
        }
        else if(index == 1 || index == 2 || index == 5)
        {
            stats.attackType = CharacterStats.DamageTypes.piercing;
        }

        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.signArea(moving.posX, moving.posY + 1, 1.0f, 1);

            if (index == 4)
            {
                board.tileDamage(moving.posX, moving.posY + 1, this, false);
            }
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.signArea(moving.posX, moving.posY - 1, 1.0f, 1);

            if (index == 4)
            {
                board.tileDamage(moving.posX, moving.posY - 1, this, false);
            }
        }
        else if (attackDirection == InputController.InputDirection.Right)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1.0f, 1);

            if (index == 4)
            {
                board.tileDamage(moving.posX + 1, moving.posY, this, false);
            }
        }
        else
        {
            // Left and any other direction fall into this branch.
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1.0f, 1);

            if (index == 4)
            {
                board.tileDamage(moving.posX - 1, moving.posY, this, false);
            }
        }
    }

    public void ExecuteCombo2()
    {
        // Two cutting hits on the adjacent tile in attackDirection, with the tile marked once.
        stats.attackType = CharacterStats.DamageTypes.cutting;

        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.signArea(moving.posX, moving.posY + 1, 1.0f, 1);
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.signArea(moving.posX, moving.posY - 1, 1.0f, 1);
        }
        else if (attackDirection == InputController.InputDirection.Right)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1.0f, 1);
        }
        else
        {
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1.0f, 1);
        }
    }

    public void ExecuteDoublePiercing()
    {
        // The same double hit as ExecuteCombo2, but piercing.
        stats.attackType = CharacterStats.DamageTypes.piercing;

        if (attackDirection == InputController.InputDirection.Up)
        {
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.signArea(moving.posX, moving.posY + 1, 1.0f, 1);
        }
        else if (attackDirection == InputController.InputDirection.Down)
        {
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.signArea(moving.posX, moving.posY - 1, 1.0f, 1);
        }
        else if (attackDirection == InputController.InputDirection.Right)
        {
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.signArea(moving.posX + 1, moving.posY, 1.0f, 1);
        }
        else
        {
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.signArea(moving.posX - 1, moving.posY, 1.0f, 1);
        }
    }

    // Traps methods

    public void TrapActivated(CharacterController target)
    {
        // Ignored for a null target, while inmune, or when Lorunc is not idle.
        if(target != null && !inmune)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                // Move the character to a free tile around the initial position
                Pair<int, int> newPos = new Pair<int, int>(-1, -1);

                // Tiles around the target are tried in the order right, left, +y, then -y, and
                // attackDirection is set to face back at the target. For example, a target at
                // (3,2) with (4,2) taken and (2,2) free puts Lorunc at (2,2) facing Right. If no
                // tile is free, newPos stays (-1,-1) and nothing happens.
                if(board.freeTile(target.moving.posX + 1, target.moving.posY))
                {
                    newPos.First = target.moving.posX + 1;
                    newPos.Second = target.moving.posY;
                    attackDirection = InputController.InputDirection.Left;
                }
                else if(board.freeTile(target.moving.posX - 1, target.moving.posY))
                {
                    newPos.First = target.moving.posX - 1;
                    newPos.Second = target.moving.posY;
                    attackDirection = InputController.InputDirection.Right;
                }
                else if (board.freeTile(target.moving.posX, target.moving.posY + 1))
                {
                    newPos.First = target.moving.posX;
                    newPos.Second = target.moving.posY + 1;
                    attackDirection = InputController.InputDirection.Down;
                }
                else if(board.freeTile(target.moving.posX, target.moving.posY - 1))
                {
                    newPos.First = target.moving.posX;
                    newPos.Second = target.moving.posY - 1;
                    attackDirection = InputController.InputDirection.Up;
                }

                if(newPos.First != -1 && newPos.Second != -1)
                {
                    this.moving.target = target;
                    // Teleport: the transform moves to the new tile's world position (udW and udH
                    // per tile), and the old tile's data is copied to the new tile through
                    // board.GetTile. Only then is the old tile cleared and posX/posY updated,
                    // because the old tile is indexed by the current position.
                    this.gameObject.transform.position = new Vector3(board.udW * newPos.First, Constantes.VALOR_EJE_Y, board.udH * newPos.Second);
                    MyData myCurrentData;
                    myCurrentData.content = board.tiles[moving.posX, moving.posY].content;
                    myCurrentData.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                    myCurrentData.typeContent = board.tiles[moving.posX, moving.posY].typeContent;
                    board.GetTile(newPos.First, newPos.Second, myCurrentData);
                    board.tiles[moving.posX, moving.posY].content = string.Empty;
                    board.tiles[moving.posX, moving.posY].typeContent = string.Empty;
                    board.tiles[moving.posX, moving.posY].refGaOb = null;
                    moving.posX = newPos.First;
                    moving.posY = newPos.Second;

                    FlipCharacter(attackDirection);
                    // He attacks straight out of the teleport; AttackCDT keeps the AI's basic
                    // attack from firing for 1.5 s.
                    animador.SetTrigger("Attack2");
                    this.cdts.AttackCDT = 1.5f;
                }
            }
        }
    }

    /// <summary>
    /// Counterattack for when aiHandle finds a shadow that was hit. It uses the same relocation
    /// next to the target as TrapActivated, but without the inmune or idle checks, and target is
    /// dereferenced at once, so it must be non-null.
    /// </summary>
    public void AttackedWhileInShadows(CharacterController target)
    {
        // Move the character to a free tile around the initial position
        Pair<int, int> newPos = new Pair<int, int>(-1, -1);

        if (board.freeTile(target.moving.posX + 1, target.moving.posY))
        {
            newPos.First = target.moving.posX + 1;
            newPos.Second = target.moving.posY;
            attackDirection = InputController.InputDirection.Left;
        }
        else if (board.freeTile(target.moving.posX - 1, target.moving.posY))
        {
            newPos.First = target.moving.posX - 1;
            newPos.Second = target.moving.posY;
            attackDirection = InputController.InputDirection.Right;
        }
        else if (board.freeTile(target.moving.posX, target.moving.posY + 1))
        {
            newPos.First = target.moving.posX;
            newPos.Second = target.moving.posY + 1;
            attackDirection = InputController.InputDirection.Down;
        }
        else if (board.freeTile(target.moving.posX, target.moving.posY - 1))
        {
            newPos.First = target.moving.posX;
            newPos.Second = target.moving.posY - 1;
            attackDirection = InputController.InputDirection.Up;
        }

        if (newPos.First != -1 && newPos.Second != -1)
        {
            this.moving.target = target;
            this.gameObject.transform.position = new Vector3(board.udW * newPos.First, Constantes.VALOR_EJE_Y, board.udH * newPos.Second);
            MyData myCurrentData;
            myCurrentData.content = board.tiles[moving.posX, moving.posY].content;
            myCurrentData.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
            myCurrentData.typeContent = board.tiles[moving.posX, moving.posY].typeContent;
            board.GetTile(newPos.First, newPos.Second, myCurrentData);
            board.tiles[moving.posX, moving.posY].content = string.Empty;
            board.tiles[moving.posX, moving.posY].typeContent = string.Empty;
            board.tiles[moving.posX, moving.posY].refGaOb = null;
            moving.posX = newPos.First;
            moving.posY = newPos.Second;

            FlipCharacter(attackDirection);

            // After teleporting he counterattacks, returns to normal form, dissolves every shadow
            // and runs skill 4 with modifier 1 on the new target.
            animador.SetTrigger("CounterAttack");
            skillsVFX.TransformToNormal();
            DestroyShadows();
            animador.SetInteger("Skill", -1);
            skillSet.ExecuteSkill(4, 1, moving.target);

            this.cdts.AttackCDT = 1.5f;
        }
    }

    public override void modifyHealth(float damageTemp, CharacterController attacker, bool interrupts, GameObject hitTypePrefab)
    {
        // Hits are ignored while dead or inmune. Otherwise damage is applied and recorded, even
        // when one of the shadow branches below then fires.
        if (!moving.death && !inmune)
        {
            stats.hp -= damageTemp;
            AddAttacker(attacker);
            AddDamageReceived(damageTemp);
            lastTimeDamaged = Time.time;

            if (interrupts)
            {
                currentCombo = 0;
                animador.SetTrigger("Damaged");
            }

            if (hitTypePrefab != null)
            {
                // The hit effect spawns 1.5 units above him and is destroyed after 1 s.
                GameObject hit = (GameObject)Instantiate(hitTypePrefab, base.transform.position + (Vector3.up * 1.5f), Quaternion.identity);
                Destroy(hit, 1f);
            }

            // A direct hit in the fire shadow state ends it: his form resets, a stunned effect is
            // applied through board.tileEffect on his own tile, skill 4 runs with modifier 1, and
            // all shadows dissolve. A hit on a shadow instead becomes a counterattack through
            // AttackedWhileInShadows.
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_FireShadow_A"))
            {
                animador.SetInteger("Skill", -1);
                skillsVFX.TransformToNormal();

                board.tileEffect(moving.posX, moving.posY, attacker, CharacterConds.enumsStatus.stunned, 0, 0, 5);
                skillSet.ExecuteSkill(4, 1, moving.target);
                DestroyShadows();
            }
            else if (animador.GetCurrentAnimatorStateInfo(0).IsName("Lorunc_TreacherousShadow_Loop"))
            {
                // A hit in the treacherous shadow loop makes him inmune and runs skill 3 with
                // modifier 1 against the attacker.
                inmune = true;
                animador.SetInteger("Skill", -1);
                skillSet.ExecuteSkill(3, 1, attacker);
            }
        }
    }

    private void DestroyShadows()
    {
        // Calls Dissolve on each shadow that is still present; the list itself is left unchanged.
        if (skillsVFX.activeShadows != null && skillsVFX.activeShadows.Count > 0)
        {
            for (int i = 0; i < skillsVFX.activeShadows.Count; i++)
            {
                if (skillsVFX.activeShadows[i] != null)
                {
                    skillsVFX.activeShadows[i].Dissolve();
                }
            }
        }
    }

    IEnumerator EffectAvoid(CharacterController actor)
    {
        // Yields every frame until the actor dies; Start keeps this coroutine in conds.stun.
        while (!actor.moving.death)
        {
            yield return null;
        }
    }

    IEnumerator LoruncCheating(CharacterController actor)
    {
        float timeCounter = 0f;

        // Runs every frame while the actor reference is non-null. While hp is under hpMax, it adds
        // 15 hp per frame below a quarter of hpMax and 5 otherwise.
        while(actor != null)
        {
            if(actor.stats.hp < actor.stats.hpMax)
            {
                if(actor.stats.hp < (actor.stats.hpMax * 0.25))
                {
                    actor.stats.hp += 15f;
                }
                else if(actor.stats.hp < (actor.stats.hpMax * 0.25))
                {
                    actor.stats.hp += 10f;
                }
                else
                {
                    actor.stats.hp += 5f;
                }
            }

            timeCounter += Time.deltaTime;
            yield return null;
        }
    }

    public override void PerformSkill(int skillId, Skill.SkillToken tokenId)
    {
        // Acts only when he is not moving and is idle. Skill 4 mirrors the AI's fire shadow
        // follow-up (skill 4 with modifier 0 and shadow mode on) but does not make him inmune or
        // stop harmful effects. Any other id only sets the Skill parameter.
        if (!moving.isMoving)
        {
            if (animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (skillId == 4)
                {
                    useFireShadows = false;
                    inShadowMode = true;
                    skillSet.ExecuteSkill(4, 0);
                    animador.SetInteger("Skill", 4);
                }
                else
                {
                    animador.SetInteger("Skill", skillId);
                }
            }
        }
    }

    //AUDIO METHODS--------------------------------------------
    public void LoruncCombo1SFX()
    {
        // Each SFX method plays its clip through AudioController only when that clip is assigned.
        if (AudioBattle.baudio.lorunc_combo1)
            AudioController.current.audioPSW(AudioBattle.baudio.lorunc_combo1, true);
    }

    public void LoruncCombo2SFX()
    {
        if (AudioBattle.baudio.lorunc_combo2)
            AudioController.current.audioPSW(AudioBattle.baudio.lorunc_combo2, true);
    }

    public void LoruncRetiradaOfensiva1SFX()
    {
        if (AudioBattle.baudio.l_retirada_ofensiva1)
            AudioController.current.audioPSW(AudioBattle.baudio.l_retirada_ofensiva1, true);
    }

    public void LoruncRetiradaOfensiva2SFX()
    {
        if (AudioBattle.baudio.l_retirada_ofensiva2)
            AudioController.current.audioPSW(AudioBattle.baudio.l_retirada_ofensiva2, true);
    }

    public void LMultiperforacionSFX()
    {
        if (AudioBattle.baudio.l_multiperforacion)
            AudioController.current.audioPSW(AudioBattle.baudio.l_multiperforacion, true);
    }

    public void LSombraTraidoraSFX()
    {
        if (AudioBattle.baudio.l_sombra_traidora)
            AudioController.current.audioPSW(AudioBattle.baudio.l_sombra_traidora, true);
    }

    public void LSombraTraidoraRisaSFX()
    {
        if (AudioBattle.baudio.l_sombra_traidora_risa)
            AudioController.current.audioPSW(AudioBattle.baudio.l_sombra_traidora_risa, true);
    }

    public void LDobleGuillotinaSFX()
    {
        if (AudioBattle.baudio.l_doble_guillotina)
            AudioController.current.audioPSW(AudioBattle.baudio.l_doble_guillotina, true);
    }

    public void LSorpresaSFX()
    {
        if (AudioBattle.baudio.l_sorpresa)
            AudioController.current.audioPSW(AudioBattle.baudio.l_sorpresa, true);
    }
    public void sombrasfuegoSFX_on()
    {
        if (AudioBattle.baudio.l_sombrafuegoON)
            AudioController.current.audioPSW(AudioBattle.baudio.l_sombrafuegoON, true);
    }

    public void sombrasfuegoSFX_loop()
    {
        // The fire shadow loop clip is faded in here and faded out by sombrasfuegoSFX_loopOFF.
        StartCoroutine(AudioController.audioFadeIn(AudioBattle.baudio.l_sombrafuegoLOOP, 8f, 1f));
    }

    public void sombrasfuegoSFX_loopOFF()
    {
        StartCoroutine(AudioController.audioFadeOutFromTimeToMin(AudioBattle.baudio.l_sombrafuegoLOOP, 1.2f, 0.5f, 0f));
    }

    public void sombrasfuegoSFX_off()
    {
        if (AudioBattle.baudio.l_sombrafuegoOFF)
            AudioController.current.audioPSW(AudioBattle.baudio.l_sombrafuegoOFF, true);
    }

    //--------------------------------------------
    //END OF AUDIO METHODS
}
