/*
 * Runs an AI-controlled board fighter that targets characters whose typeCharacter is "P". It acts
 * either as a regular enemy or, when boss is set, as a boss that holds a whole edge column and
 * jumps through the centre. Update gates every decision behind the combat-start countdown and the
 * round cooldown, then calls aiHandle or aiBossHandle. Those handlers only pick an action by
 * setting animator parameters; the effects land later in the public ExecuteAttack, ExecuteSkill,
 * Guard, BossJump and SFX methods, none of which this class calls itself. The boss's position
 * lives in two places, the board tiles written by GetMyPositionOnBoard and the transform moved by
 * the JumpToPosition coroutine, and both follow currentPhase.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shares board, moving, cdts, conds, stats and animador with the CharacterController base.
/// Positions are tile indices in moving.posX/posY, with X running from 0 at the left edge to
/// board.tilesX - 1.
/// </summary>
public class ObbemexController : CharacterController {
    /// <summary>
    /// Built in Start from the board and this controller. Its usableSkill flags, indices 0 to 5,
    /// gate each AI choice, and its Effect methods supply the tile lists used for targeting.
    /// </summary>
    public ObbemexSkills skillSet;
    protected bool initAttack;

    /// <summary>
    /// Position in the skill 1 sequence: 0 means the next call opens it, and 1 to 3 count the
    /// follow-ups. See ExecuteSkill.
    /// </summary>
    protected int tailJumpCounter;

    /// <summary>
    /// The regular AI only casts skill 2 while this is null. Unity's == null also holds once the
    /// object is destroyed, so a destroyed trap lets the skill be cast again.
    /// </summary>
    public GameObject obbemexTrapInstance;

    protected InputController.InputDirection bossCurrentSide;

    /// <summary>
    /// Boss health tiers. aiBossHandle advances them one step at a time, from Phase0 to Phase3.
    /// </summary>
    protected enum BossPhase {
        Phase0, Phase1, Phase2, Phase3
    }

    /// <summary>
    /// Starts at Phase0, the enum default, because Start never sets it.
    /// </summary>
    protected BossPhase bossPhase;

    /// <summary>
    /// Where the boss stands: a whole edge column, or the 3x3 block around the middle column while
    /// OnCenter.
    /// </summary>
    public enum ObbemexBossPhase {
        OnRightEdge, OnLeftEdge, OnCenter
    }

    public ObbemexBossPhase currentPhase;

    /// <summary>
    /// Counted against the boss cap of 3 traps in aiBossHandle. Update prunes destroyed entries
    /// every frame, so the count only covers live traps.
    /// </summary>
    public List<GameObject> obbemexBossExtraTrapInstances;

    /// <summary>
    /// The AND of every tile in the new footprint being claimed during the last
    /// GetMyPositionOnBoard call. In this class it is only written and logged.
    /// </summary>
    protected bool everyTileTaken;
    /// <summary>
    /// The edge the boss moved to last. The centre logic reads it to send the boss to the opposite
    /// edge, so successive trips alternate between left and right.
    /// </summary>
    public ObbemexBossPhase lastPhase;
    /// <summary>
    /// Handle of the running JumpToPosition coroutine, which sets it back to null when the jump
    /// ends. While it is non-null, no new jump starts and the boss stays in the centre.
    /// </summary>
    protected Coroutine jumpMovement;

    /// <summary>
    /// Seconds until the boss may cast PacMan. Update counts it down; it is set to 30 in Start,
    /// whenever PacMan fires and whenever the boss leaves the centre.
    /// </summary>
    protected float bossPacManCD;

    protected void Start() {
        initCharacter();

        LoadMyAudios("ObbemexAudio");

        // searchPosition runs before the boss block because GetMyPositionOnBoard begins by reading
        // the board tile at moving.posX/posY.
        searchPosition();

        skillSet = new ObbemexSkills(board, this);
        initAttack = false;

        maxCombo = 2;

        controlledByAI = true;

        initUI();

        if(boss) {
            currentPhase = ObbemexBossPhase.OnRightEdge;
            lastPhase = ObbemexBossPhase.OnRightEdge;
            // Places the boss on the right edge column and, because initialSetup is true, snaps
            // the transform there too. Both phase fields start at OnRightEdge, so the first trip
            // out of the centre goes to the left edge.
            GetMyPositionOnBoard(InputController.InputDirection.Right, true);
            // EffectAvoid only yields each frame until death, so conds.stun holds a running
            // coroutine for the boss's whole life.
            conds.stun = StartCoroutine(EffectAvoid(this));

            // The first PacMan cast comes no sooner than 30 seconds into the fight.
            bossPacManCD = 30;
            obbemexBossExtraTrapInstances = new List<GameObject>();
        }
    }

    protected virtual void Update() {
        // Nothing runs until board.startCombatCDT reaches 0. Death is called when hp falls to 0
        // while moving.death is still false, and RoundCDT 1.5 then delays the disappearing effect.
        if(board != null && board.startCombatCDT <= 0) {
            if(stats.hp <= 0 && !moving.death) {
                Death();
                cdts.RoundCDT = 1.5f;
            } else {
                if(board.boardMode == BoardController.syncMode.Off) {
                    // Cooldowns tick every frame only while the board's sync mode is Off, which
                    // also gates all AI decisions below.
                    cdts.cooldowns();

                    if(boss) {
                        if(bossPacManCD > 0)
                            bossPacManCD -= Time.deltaTime;

                        // Removes destroyed entries in place. The index only advances past a live
                        // entry, so runs of nulls are all removed. Example: [A, null, null, B]
                        // checks index 1 three times and ends as [A, B].
                        int counter = 0;
                        bool found = false;
                        while(!found) {
                            if(counter < obbemexBossExtraTrapInstances.Count) {
                                if(obbemexBossExtraTrapInstances[counter] == null)
                                    obbemexBossExtraTrapInstances.RemoveAt(counter);
                                else {
                                    counter++;
                                }
                            } else {
                                found = true;
                            }
                        }
                    }

                    if(stats.hp <= 0 && moving.death) {

                        if(cdts.RoundCDT <= 0) {
                            // dissapearingEffectActive makes EnemyDissapear run once, even though
                            // this branch is reached on every frame after death.
                            if(!dissapearingEffectActive) {
                                EnemyDissapear();
                                dissapearingEffectActive = true;
                            }
                        }
                    } else {
                        if(board.GCP.gameBattle && !board.GCP.gamePaused) {
                            // The unit counts as busy whenever animator layer 0 is in any state
                            // other than IdleState. That blocks both AI handlers until the current
                            // animation returns to idle.
                            moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState");
                            if(cdts.RoundCDT <= 0) {
                                if(boss) {
                                    aiBossHandle();
                                } else {
                                    if(!tornadoFlyActive) {
                                        aiHandle();
                                    }
                                }
                                // After any decision pass, the AI waits another 0.8 s before
                                // deciding again.
                                cdts.RoundCDT = 0.8f;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses at most one action per call for a regular enemy. A missing or dead target only
    /// triggers GetAggroTarget, and a target on the side the unit is not facing only flips it, so
    /// those calls pick no action.
    /// </summary>
    public void aiHandle() {
        if(!moving.isPerformingAction) {
            if(moving.target == null) {
                GetAggroTarget();
            } else {
                if(moving.target.moving != null) {
                    if(moving.target.moving.death) {
                        GetAggroTarget();
                    } else {
                        searchTarget();

                        if(!moving.isPerformingAction) {
                            // After searchTarget, any pending attackDown or attackUp flag is
                            // cleared and the sprite is flipped again toward the side it already
                            // faces.
                            if(attackDown || attackUp) {
                                attackDown = false;
                                attackUp = false;

                                if(moving.facingRight) {
                                    FlipCharacter(InputController.InputDirection.Right);
                                } else {
                                    FlipCharacter(InputController.InputDirection.Left);
                                }
                            }
                        }

                        // A target behind the unit costs a tick: it turns now and acts on a later
                        // call.
                        if(moving.target.moving.posX > moving.posX && !moving.facingRight || moving.target.moving.posX < moving.posX && moving.facingRight) {
                            flipCharacter();
                        } else {
                            // These lists feed the skill choice below. diagonalTarget gets living
                            // players on the same row ahead, but only when that row's far-edge
                            // tile in the facing direction is free. squareTarget gets the players
                            // in EffectSquare(1) when a player stands on the adjacent tile ahead.
                            // crossTarget gets living players on both forward diagonals plus
                            // EffectAllLane(0, false).
                            List<CharacterController> diagonalTarget = new List<CharacterController>();
                            List<CharacterController> squareTarget = new List<CharacterController>();
                            List<CharacterController> crossTarget = new List<CharacterController>();

                            // True when any slot of GameInfo.current.battleItems has currentAmount
                            // above 0. It gates skill 4.
                            bool itemsUsables = false;
                            for(int i = 0; i < GameInfo.current.battleItems.slots.Count; i++) {
                                itemsUsables = itemsUsables || GameInfo.current.battleItems.slots[i].currentAmount > 0;
                            }

                            if(moving.facingRight) {

                                if(board.freeTile(board.tilesX - 1, moving.posY)) {
                                    for(int i = moving.posX + 1; i < board.tilesX; i++) {
                                        if(board.tiles[i, moving.posY].refGaOb != null) {
                                            if(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P") {
                                                if(!board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death) {
                                                    diagonalTarget.Add(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>());
                                                }
                                            }
                                        }
                                    }
                                }

                                GameObject target = board.GetCharacterInTile(moving.posX + 1, moving.posY);
                                if(target != null) {
                                    if(target.GetComponent<CharacterController>().typeCharacter == "P") {
                                        List<Pair<int, int>> enemiesSquare = skillSet.EffectSquare(1);
                                        for(int i = 0; i < enemiesSquare.Count; i++) {
                                            GameObject pTarget = board.GetCharacterInTile(enemiesSquare[i].First, enemiesSquare[i].Second);
                                            if(pTarget != null) {
                                                if(pTarget.GetComponent<CharacterController>().typeCharacter == "P") {
                                                    squareTarget.Add(pTarget.GetComponent<CharacterController>());
                                                }
                                            }
                                        }
                                    }
                                }

                                // The first EffectDiagonal argument follows the facing: true here,
                                // false in the left-facing branch below.
                                List<Pair<int, int>> enemiesDiagonal = skillSet.EffectDiagonal(true, true);
                                enemiesDiagonal.AddRange(skillSet.EffectDiagonal(true, false));
                                enemiesDiagonal.AddRange(skillSet.EffectAllLane(0, false));

                                for(int i = 0; i < enemiesDiagonal.Count; i++) {
                                    GameObject pTarget = board.GetCharacterInTile(enemiesDiagonal[i].First, enemiesDiagonal[i].Second);
                                    if(pTarget != null) {
                                        if(pTarget.GetComponent<CharacterController>().typeCharacter == "P") {
                                            if(!pTarget.GetComponent<CharacterController>().moving.death) {
                                                crossTarget.Add(pTarget.GetComponent<CharacterController>());
                                            }
                                        }
                                    }
                                }

                            } else {

                                if(board.freeTile(0, moving.posY)) {
                                    for(int i = moving.posX - 1; i >= 0; i--) {
                                        if(board.tiles[i, moving.posY].refGaOb != null) {
                                            if(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().typeCharacter == "P") {
                                                if(!board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>().moving.death) {
                                                    diagonalTarget.Add(board.tiles[i, moving.posY].refGaOb.GetComponent<CharacterController>());
                                                }
                                            }
                                        }
                                    }
                                }

                                GameObject target = board.GetCharacterInTile(moving.posX - 1, moving.posY);
                                if(target != null) {
                                    if(target.GetComponent<CharacterController>().typeCharacter == "P") {
                                        List<Pair<int, int>> enemiesSquare = skillSet.EffectSquare(1);
                                        for(int i = 0; i < enemiesSquare.Count; i++) {
                                            GameObject pTarget = board.GetCharacterInTile(enemiesSquare[i].First, enemiesSquare[i].Second);
                                            if(pTarget != null) {
                                                if(pTarget.GetComponent<CharacterController>().typeCharacter == "P") {
                                                    squareTarget.Add(pTarget.GetComponent<CharacterController>());
                                                }
                                            }
                                        }
                                    }
                                }

                                List<Pair<int, int>> enemiesDiagonal = skillSet.EffectDiagonal(false, true);
                                enemiesDiagonal.AddRange(skillSet.EffectDiagonal(false, false));
                                enemiesDiagonal.AddRange(skillSet.EffectAllLane(0, false));

                                for(int i = 0; i < enemiesDiagonal.Count; i++) {
                                    GameObject pTarget = board.GetCharacterInTile(enemiesDiagonal[i].First, enemiesDiagonal[i].Second);
                                    if(pTarget != null) {
                                        if(pTarget.GetComponent<CharacterController>().typeCharacter == "P") {
                                            if(!pTarget.GetComponent<CharacterController>().moving.death) {
                                                crossTarget.Add(pTarget.GetComponent<CharacterController>());
                                            }
                                        }
                                    }
                                }
                            }

                            // Same column: Up when the target's row is higher, otherwise Down,
                            // including when the rows match. Different column: Right or Left by X.
                            Vector2 targetDirection = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                            if(targetDirection.x == moving.posX) {
                                if(targetDirection.y > moving.posY) {
                                    attackDirection = InputController.InputDirection.Up;
                                } else {
                                    attackDirection = InputController.InputDirection.Down;
                                }
                            } else {
                                if(targetDirection.x > moving.posX) {
                                    attackDirection = InputController.InputDirection.Right;
                                } else {
                                    attackDirection = InputController.InputDirection.Left;
                                }
                            }

                            // The first match wins. Guard comes first with its own 40 s GuardCDT;
                            // then skills 2, 1, 0, 3 and 4, all sharing the 5 s ThinkCDT; then a
                            // plain move or attack. Skill 0 needs at least two targets (Count >
                            // 1), the others one. Example: with a trap already out, no player
                            // adjacent ahead and two living players further along the row, skills
                            // 2 and 1 are skipped and skill 0 is chosen.
                            if(skillSet.usableSkill[5] && cdts.GuardCDT <= 0) {
                                cdts.GuardCDT = 40;
                                animador.SetBool("Guard", true);
                            } else if(obbemexTrapInstance == null && skillSet.usableSkill[2] && cdts.ThinkCDT <= 0) {
                                cdts.ThinkCDT = 5;
                                animador.SetInteger("Skill", 2);
                            } else if(squareTarget != null && squareTarget.Count > 0 && skillSet.usableSkill[1] && cdts.ThinkCDT <= 0) {
                                cdts.ThinkCDT = 5;
                                animador.SetInteger("Skill", 1);
                            } else if(diagonalTarget != null && diagonalTarget.Count > 1 && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 0);
                                cdts.ThinkCDT = 5;
                            } else if(crossTarget != null && crossTarget.Count > 0 && skillSet.usableSkill[3] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 3);
                                cdts.ThinkCDT = 5;
                            } else if(itemsUsables && skillSet.usableSkill[4] && cdts.ThinkCDT <= 0) {
                                animador.SetInteger("Skill", 4);
                                cdts.ThinkCDT = 5;
                            } else {
                                // When isNear(false) returns 0, the unit walks via
                                // AICharacterMove. Any other result turns it toward
                                // attackDirection and starts the basic attack with a 1.5 s
                                // AttackCDT.
                                if(isNear(false) == 0) {
                                    moving.AICharacterMove(true, false);
                                } else {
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

    /// <summary>
    /// Runs the boss as a loop between the two edge columns and the centre. On an edge it faces
    /// inward, checks the health tiers, and otherwise picks PacMan, guard, a trap or a basic
    /// attack. In the centre it waits for the jump coroutine and levitation to end, then heads for
    /// the edge opposite lastPhase.
    /// </summary>
    public void aiBossHandle() {
        if(!moving.isPerformingAction) {
            if(currentPhase == ObbemexBossPhase.OnCenter) {
                if(!moving.isPerformingAction) {
                    if(jumpMovement == null) {
                        // BossJumpEffect adds the levitation state on landing, so the boss only
                        // leaves once conds.levitation is null again.
                        if(conds.levitation == null) {
                            // Because the cooldown resets here, the boss waits a full 30 seconds
                            // at the new edge before PacMan.
                            bossPacManCD = 30;

                            switch(lastPhase) {
                                case ObbemexBossPhase.OnLeftEdge:
                                    currentPhase = ObbemexBossPhase.OnRightEdge;
                                    lastPhase = currentPhase;
                                    // The board tiles switch to the target edge at once, before
                                    // the jump animation plays. BossJumpToPosition later reads the
                                    // new moving.posX to pick the destination.
                                    GetMyPositionOnBoard(InputController.InputDirection.Right, false);

                                    animador.SetTrigger("BossJump");
                                    break;
                                case ObbemexBossPhase.OnRightEdge:
                                    currentPhase = ObbemexBossPhase.OnLeftEdge;
                                    lastPhase = currentPhase;
                                    GetMyPositionOnBoard(InputController.InputDirection.Left, false);

                                    animador.SetTrigger("BossJump");
                                    break;
                            }
                        }
                    }
                }
            } else {
                // A boss on an edge always faces the board interior.
                if(!moving.isPerformingAction) {
                    switch(currentPhase) {
                        case ObbemexBossPhase.OnRightEdge:
                            FlipCharacter(InputController.InputDirection.Left);
                            break;
                        case ObbemexBossPhase.OnLeftEdge:
                            FlipCharacter(InputController.InputDirection.Right);
                            break;
                    }
                }

                if(moving.target == null) {
                    GetAggroTarget();
                } else {

                    if(moving.target.moving != null) {
                        if(moving.target.moving.death) {
                            GetAggroTarget();
                        } else {
                            searchTarget();

                            Vector2 targetDirection = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                            if(targetDirection.x > moving.posX) {
                                attackDirection = InputController.InputDirection.Right;
                            } else {
                                attackDirection = InputController.InputDirection.Left;
                            }

                            // Each tier fires at most once, only from the tier before it, one per
                            // call, and only while the boss is on an edge. Example with hpMax 400:
                            // Phase1 below 300, Phase2 below 200, Phase3 below 100. If one hit
                            // drops hp from 400 to 150, Phase1 fires now, and Phase2 only after
                            // the boss has gone to the centre and back to an edge.
                            if(stats.hp < stats.hpMax * 0.75f && bossPhase == BossPhase.Phase0) {
                                bossPhase = BossPhase.Phase1;
                                cdts.ThinkCDT = 5;
                                animador.SetTrigger("BossJump");
                                // Only currentPhase changes here. moving.posX stays on the edge
                                // until BossJumpEffect calls GetMyPositionOnBoard(None);
                                // BossJumpToPosition aims the transform at column tilesX / 2
                                // directly.
                                currentPhase = ObbemexBossPhase.OnCenter;
                                Debug.Log("GO TO PHASE 1");
                            } else if(stats.hp < stats.hpMax * 0.5f && bossPhase == BossPhase.Phase1) {
                                bossPhase = BossPhase.Phase2;
                                cdts.ThinkCDT = 5;
                                animador.SetTrigger("BossJump");
                                currentPhase = ObbemexBossPhase.OnCenter;
                                Debug.Log("GO TO PHASE 2");
                            } else if(stats.hp < stats.hpMax * .25f && bossPhase == BossPhase.Phase2) {
                                bossPhase = BossPhase.Phase3;
                                cdts.ThinkCDT = 5;
                                animador.SetTrigger("BossJump");
                                currentPhase = ObbemexBossPhase.OnCenter;
                                Debug.Log("GO TO PHASE 3");
                            } else {
                                // Once its cooldown is out, PacMan takes priority over guard and
                                // traps. It uses skill index 0, which ExecuteSkill routes to
                                // skillSet.PacManBoss for the boss.
                                if(bossPacManCD <= 0) {
                                    cdts.ThinkCDT = 5;
                                    bossPacManCD = 30;
                                    animador.SetInteger("Skill", 0);
                                    Debug.Log("PACMAN BOSS");
                                } else {
                                    if(skillSet.usableSkill[5] && cdts.GuardCDT <= 0) {
                                        cdts.GuardCDT = 40;
                                        animador.SetBool("Guard", true);
                                    } else if(obbemexBossExtraTrapInstances.Count < 3 && skillSet.usableSkill[2] && cdts.ThinkCDT <= 0) {
                                        cdts.ThinkCDT = 5;
                                        animador.SetInteger("Skill", 2);
                                    } else {
                                        // The basic attack only fires when a living player stands
                                        // in the column the attack would hit and AttackCDT is out.
                                        if(EnemiesNear() && cdts.AttackCDT <= 0) {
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

    /// <summary>
    /// Applies one hit of the basic attack. A regular enemy hits the single tile next to it in
    /// attackDirection; any value other than Up, Down or Left hits the tile to the right. When
    /// counter is 2, an occupied tile has a 25% chance to be poisoned. The boss hits the column
    /// next to it on the board side, or the 3x3 block around it when centred.
    /// </summary>
    public void ExecuteAttack(int counter) {
        if(!boss) {
            List<Pair<int, int>> inputRange = new List<Pair<int, int>>();
            bool match = false;
            if(attackDirection == InputController.InputDirection.Up) {
                inputRange.Add(new Pair<int, int>(moving.posX, moving.posY + 1));
                match = true;
            }
            else if(attackDirection == InputController.InputDirection.Down ) {
                inputRange.Add(new Pair<int, int>(moving.posX, moving.posY - 1));
                match = true;
            }
            else if(attackDirection == InputController.InputDirection.Left) {
                inputRange.Add(new Pair<int, int>(moving.posX - 1, moving.posY));
                match = true;
            }
            else{
                inputRange.Add(new Pair<int, int>(moving.posX + 1, moving.posY));
                match = true;
            }

            if(match) {
                for(int i = 0; i < inputRange.Count; i++) {
                    board.tileDamage(inputRange[i].First, inputRange[i].Second, this, false);
                    board.signArea(inputRange[i].First, inputRange[i].Second, 1.2f, 1);

                    if(counter == 2) {
                        // The int overload returns 0 to 99, so rnd < 25 covers 25 of 100 equal
                        // outcomes.
                        float rnd = UnityEngine.Random.Range(0, 100);

                        if(rnd < 25) {
                            GameObject opponent = board.GetCharacterInTile(inputRange[i].First, inputRange[i].Second);
                            if(opponent != null) {
                                board.tileEffect(inputRange[i].First, inputRange[i].Second, this, CharacterConds.enumsStatus.poisoned, 80, 3, 15);
                            }
                        }
                    }
                }
            }
        }
        else {
            // The offset points inward: +1 from left edge column 0, -1 from right edge column
            // tilesX - 1. OnCenter keeps 0, and there GetReacheableTiles ignores the offset and
            // returns the 3x3 block.
            int offset = 0;
            switch(currentPhase) {
                case ObbemexBossPhase.OnLeftEdge:
                    offset = 1;
                    break;
                case ObbemexBossPhase.OnRightEdge:
                    offset = -1;
                    break;
            }

            List<Pair<int, int>> inputRange = GetReacheableTiles(offset);
            for(int i = 0; i < inputRange.Count; i++) {
                board.tileDamage(inputRange[i].First, inputRange[i].Second, this, false);
                board.signArea(inputRange[i].First, inputRange[i].Second, 1.2f, 1);
            }
        }
    }

    /// <summary>
    /// Passes an animation-chosen skill to skillSet. Skill 0 goes to PacManBoss for the boss and
    /// never resets the animator Skill parameter here. Skill 1 resets it only on the opening call.
    /// Every other skill resets it to -1 before running.
    /// </summary>
    public void ExecuteSkill(int skill) {
        if(skill == 0) {
            if(!boss) {
                skillSet.ExecuteSkill(skill, 0, moving.target);
            } else {
                skillSet.PacManBoss();
            }
        } else if(skill == 1) {
            // Skill 1 runs as one variant-0 call followed by three variant-1 calls. Trace: the
            // counter goes 0 to 1 on variant 0, then 2, 3, and 4 which wraps to 0, each on variant
            // 1. The fifth call starts the sequence over.
            if(tailJumpCounter == 0) {
                skillSet.ExecuteSkill(skill, 0, moving.target);
                animador.SetInteger("Skill", -1);
                tailJumpCounter = 1;
            }
            else {
                tailJumpCounter++;
                if(tailJumpCounter >= 4) {
                    tailJumpCounter = 0;
                }
                skillSet.ExecuteSkill(skill, 1, moving.target);
            }
        } else {
            animador.SetInteger("Skill", -1);

            skillSet.ExecuteSkill(skill, 0, moving.target);
        }
    }

    /// <summary>
    /// Clears the Guard flag the AI set, then applies the guard through skillSet.
    /// </summary>
    public void Guard() {
        animador.SetBool("Guard", false);
        skillSet.Guard();
    }

    /// <summary>
    /// Moves the boss's board footprint. It snapshots the boss's own tile, clears every tile of the
    /// old footprint, sets posX to the chosen column and posY to the middle row, then claims each
    /// tile of the new footprint. Any side other than Right, Left or None changes nothing. The
    /// transform only moves here on initial setup.
    /// </summary>
    public void GetMyPositionOnBoard(InputController.InputDirection side, bool initialSetup) {
        if(side == InputController.InputDirection.Right || side == InputController.InputDirection.Left || side == InputController.InputDirection.None) {
            MyData myData = new MyData {
                content = board.tiles[moving.posX, moving.posY].content,
                refGaOb = board.tiles[moving.posX, moving.posY].refGaOb,
                typeContent = board.tiles[moving.posX, moving.posY].typeContent
            };

            Debug.Log("OBBEMEX DATA: " + myData.content + ", " + myData.refGaOb + ", " + myData.typeContent);
            everyTileTaken = true;
            int setOffset = 0;

            // The old footprint must be cleared before posX changes, because GetReacheableTiles
            // builds its list from the current position: the whole column at an edge, or the 3x3
            // block in the centre.
            List<Pair<int, int>> tileList = GetReacheableTiles(0);
            for(int i = 0; i < tileList.Count; i++) {
                board.tiles[tileList[i].First, tileList[i].Second].content = string.Empty;
                board.tiles[tileList[i].First, tileList[i].Second].refGaOb = null;
                board.tiles[tileList[i].First, tileList[i].Second].typeContent = string.Empty;
            }

            // setOffset places the model 5 world units beyond the edge column; it is only applied
            // when initialSetup is true.
            switch(side) {
                case InputController.InputDirection.Right:
                    moving.posX = board.tilesX - 1;
                    setOffset = 5;
                break;
                case InputController.InputDirection.Left:
                    moving.posX = 0;
                    setOffset = -5;
                break;
                case InputController.InputDirection.None:
                    moving.posX = board.tilesX / 2;
                    setOffset = 0;
                break;
            }
            moving.posY = board.tilesY / 2;

            // Recomputed after the move, so this list is the new footprint. Example: moving to the
            // right edge on a board with tilesX 8 sets posX to 7 and lists column 7 for every row.
            tileList = GetReacheableTiles(0);
            string debugText = string.Empty;
            for(int i = 0; i < tileList.Count; i++) {
                // board.GetTile with the boss data is tried first. If it returns false, the tile
                // is taken over only when it holds a character: a dead one is overwritten, and a
                // living one is pushed away by MoveCharacter and then overwritten. Any other
                // occupant leaves found false.
                bool found = board.GetTile(tileList[i].First, tileList[i].Second, myData);
                if(!found) {
                    GameObject target = board.tiles[tileList[i].First, tileList[i].Second].refGaOb;
                    if(target != null) {
                        if(target.GetComponent<CharacterController>() != null) {
                            if(target.GetComponent<CharacterController>().moving.death) {
                                board.tiles[tileList[i].First, tileList[i].Second].content = myData.content;
                                board.tiles[tileList[i].First, tileList[i].Second].refGaOb = myData.refGaOb;
                                board.tiles[tileList[i].First, tileList[i].Second].typeContent = myData.typeContent;
                                found = true;
                            } else {
                                // The occupant's data is copied before the overwrite so the
                                // coroutine still knows which object to move.
                                MyData data = new MyData {
                                    content = board.tiles[tileList[i].First, tileList[i].Second].content,
                                    refGaOb = board.tiles[tileList[i].First, tileList[i].Second].refGaOb,
                                    typeContent = board.tiles[tileList[i].First, tileList[i].Second].typeContent
                                };

                                StartCoroutine(MoveCharacter(data));

                                board.tiles[tileList[i].First, tileList[i].Second].content = myData.content;
                                board.tiles[tileList[i].First, tileList[i].Second].refGaOb = myData.refGaOb;
                                board.tiles[tileList[i].First, tileList[i].Second].typeContent = myData.typeContent;
                                found = true;
                            }
                        }
                    }
                }

                // Drops to false on the first unclaimed tile and stays false for the rest of the
                // loop.
                everyTileTaken = everyTileTaken && found;

                debugText += "TILE " + tileList[i].First + "," + tileList[i].Second + " taken = " + everyTileTaken + "\n";
            }
            Debug.Log(debugText + "OBBEMEX SET POSITION");

            if(initialSetup) {
                // Only the call from Start snaps the transform; later moves leave it to
                // BossJumpToPosition.
                gameObject.transform.position = new Vector3(board.udW * moving.posX + setOffset, gameObject.transform.position.y, board.udH * moving.posY);
            }
        }
    }

    /// <summary>
    /// Returns true when a living "P" character stands in the tiles the boss's basic attack would
    /// hit, using the same inward offset as ExecuteAttack.
    /// </summary>
    protected bool EnemiesNear() {
        int offset = 0;

        switch(currentPhase) {
            case ObbemexBossPhase.OnLeftEdge:
                offset = 1;
                break;
            case ObbemexBossPhase.OnRightEdge:
                offset = -1;
                break;
        }

        List<Pair<int, int>> tileList = GetReacheableTiles(offset);
        bool enemyNear = false;
        for(int i = 0; i < tileList.Count; i++) {
            GameObject target = board.GetCharacterInTile(tileList[i].First, tileList[i].Second);
            if(target != null) {
                if(target.GetComponent<CharacterController>() != null) {
                    if(target.GetComponent<CharacterController>().typeCharacter == "P") {
                        if(!target.GetComponent<CharacterController>().moving.death) {
                            enemyNear = true;
                        }
                    }
                }
            }
        }

        return enemyNear;
    }

    /// <summary>
    /// The boss's footprint or target area. At column tilesX / 2 it returns the 9 tiles of the 3x3
    /// block centred on the boss, its own tile included, and ignores offset. Anywhere else it
    /// returns every row of column posX + offset. Example: with tilesY 5, the right edge and offset
    /// -1, it gives column tilesX - 2, rows 0 to 4.
    /// </summary>
    protected List<Pair<int, int>> GetReacheableTiles(int offset) {
        List<Pair<int, int>> result = new List<Pair<int, int>>();

        if(moving.posX == board.tilesX / 2) {
            result.Add(new Pair<int, int>(moving.posX + 1, moving.posY + 1));
            result.Add(new Pair<int, int>(moving.posX + 1, moving.posY));
            result.Add(new Pair<int, int>(moving.posX + 1, moving.posY - 1));
            result.Add(new Pair<int, int>(moving.posX, moving.posY + 1));
            result.Add(new Pair<int, int>(moving.posX, moving.posY));
            result.Add(new Pair<int, int>(moving.posX, moving.posY - 1));
            result.Add(new Pair<int, int>(moving.posX - 1, moving.posY + 1));
            result.Add(new Pair<int, int>(moving.posX - 1, moving.posY));
            result.Add(new Pair<int, int>(moving.posX - 1, moving.posY - 1));
        } else {
            for(int y = 0; y < board.tilesY; y++) {
                result.Add(new Pair<int, int>(moving.posX + offset, y));
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the 9 tiles in rows 2, 3 and 4 of the three columns nearest the current edge. Any
    /// phase other than OnLeftEdge, the centre included, uses the right side. Example: tilesX 8
    /// gives columns 7, 6 and 5.
    /// </summary>
    protected List<Pair<int, int>> GetFrozenBubbleTiles() {
        List<Pair<int, int>> result = new List<Pair<int, int>>();

        if(currentPhase == ObbemexBossPhase.OnLeftEdge) {
            for(int x = 0; x < 3; x++) {
                result.Add(new Pair<int, int>(x, 2));
                result.Add(new Pair<int, int>(x, 3));
                result.Add(new Pair<int, int>(x, 4));
            }
        } else {
            for(int x = board.tilesX - 1; x > board.tilesX - 4; x--) {
                result.Add(new Pair<int, int>(x, 2));
                result.Add(new Pair<int, int>(x, 3));
                result.Add(new Pair<int, int>(x, 4));
            }
        }

        return result;
    }

    /// <summary>
    /// Yields once per frame until the actor's moving.death is set, then ends.
    /// </summary>
    IEnumerator EffectAvoid(CharacterController actor) {
        while(!actor.moving.death) {
            yield return null;
        }
    }

    /// <summary>
    /// Starts the transform move for a jump unless one is already running. For OnCenter the target
    /// is column tilesX / 2 on the current row. For an edge it is moving.posX, which aiBossHandle
    /// has already set, plus 5 world units outward, matching the initial placement. Height is kept.
    /// </summary>
    public void BossJumpToPosition() {
        if(jumpMovement == null) {
            int setOffset = 0;
            Vector3 destination;
            if(currentPhase == ObbemexBossPhase.OnCenter) {
                destination = new Vector3(board.udW * (board.tilesX / 2), gameObject.transform.position.y, board.udH * moving.posY);
            } else {
                switch(currentPhase) {
                    case ObbemexBossPhase.OnLeftEdge:
                        setOffset = -5;
                        break;
                    case ObbemexBossPhase.OnRightEdge:
                        setOffset = 5;
                        break;
                }

                destination = new Vector3(board.udW * moving.posX + setOffset, gameObject.transform.position.y, board.udH * moving.posY);
            }

            jumpMovement = StartCoroutine(JumpToPosition(destination));
        }
    }

    IEnumerator JumpToPosition(Vector3 destination) {
        float timeMoving = 0.0f;
        float timeToReachTarget = 1f;

        // The lerp factor grows by deltaTime each frame, and Vector3.Lerp clamps it to 1. After
        // about 1 s the position equals destination exactly and the loop ends; at 60 fps that
        // takes roughly 60 frames.
        while(gameObject.transform.position != destination) {
            timeMoving += Time.deltaTime / timeToReachTarget;
            transform.position = Vector3.Lerp(transform.position, destination, timeMoving);
            yield return null;
        }

        // Clearing the handle is what lets aiBossHandle leave the centre and lets
        // BossJumpToPosition start the next jump.
        jumpMovement = null;
    }

    /// <summary>
    /// Handles a landing in the centre. It claims the 3x3 block at the middle column, damages and
    /// marks the tiles of skillSet.EffectSquare(3), and adds levitation, which keeps aiBossHandle
    /// from leaving until the state clears. It does nothing while the boss is on an edge.
    /// </summary>
    public void BossJumpEffect() {
        if(currentPhase == ObbemexBossPhase.OnCenter) {
            GetMyPositionOnBoard(InputController.InputDirection.None, false);

            List<Pair<int, int>> squares = skillSet.EffectSquare(3);
            for(int i = 0; i < squares.Count; i++) {
                board.tileDamage(squares[i].First, squares[i].Second, this, true);
                board.signArea(squares[i].First, squares[i].Second, 1.5f, 1);
            }

            conds.addAlteredState(CharacterConds.enumsStatus.levitation, 0, 0, 10, false);
        }
    }

    /// <summary>
    /// Pushes a character the boss displaced to the first tile along its row that board.GetTile
    /// accepts, checking one column per frame. It then sets the character's posX and slides its
    /// transform there at 0.08 s per column. Example: a push of 3 columns sets timeToReachTarget to
    /// 0.24, so the lerp factor grows by deltaTime / 0.24 each frame.
    /// </summary>
    IEnumerator MoveCharacter(MyData data) {
        int currentX = data.refGaOb.GetComponent<CharacterController>().moving.posX;
        int currentY = data.refGaOb.GetComponent<CharacterController>().moving.posY;
        GameObject target = data.refGaOb;
        int offsetX = 0;

        bool found = false;

        float timeMoving = 0.0f;
        float timeToReachTarget = 0;

        // Outside the centre, a left-edge boss pushes to the right and any other phase pushes to
        // the left, so pushes go toward the board interior.
        if(currentPhase == ObbemexBossPhase.OnLeftEdge) {
            offsetX = 1;
        } else {
            offsetX = -1;
        }

        // In the centre, the push goes away from the middle column on the character's own side; a
        // character on that column itself goes right.
        if(moving.posX == board.tilesX / 2) {
            if(target.GetComponent<CharacterController>().moving.posX < moving.posX) {
                offsetX = -1;
            } else {
                offsetX = 1;
            }
        }

        while(board.ValidTile(currentX, currentY) && !found) {
            if(board.GetTile(currentX, currentY, data)) {
                found = true;
                // Measured before posX is overwritten, so this is how many columns the character
                // was pushed.
                int distance = Mathf.Abs(target.GetComponent<CharacterController>().moving.posX - currentX);
                timeToReachTarget = 0.08f * distance;

                target.GetComponent<CharacterController>().moving.posX = currentX;
            } else {
                currentX += offsetX;
            }
            yield return null;
        }

        // Converts tile indices to world space with the board's udW/udH tile size, keeping the
        // character's height.
        Vector3 destination = new Vector3(board.udW * currentX, target.transform.position.y, board.udH * currentY);

        Debug.Log("Mandar a " + target.tag + " a la posicion " + currentX + ", " + currentY);
        while(target.transform.position != destination) {
            timeMoving += Time.deltaTime / timeToReachTarget;
            target.transform.position = Vector3.Lerp(target.transform.position, destination, timeMoving);
            yield return null;
        }
    }

    /// <summary>
    /// Sound hooks: each one plays a single myAudios entry, loaded in Start from "ObbemexAudio", by
    /// fixed index and skips an empty entry.
    /// </summary>
    public void BurbujaHeladaPt1SFX() {
        if(myAudios[0]) {
            AudioController.current.audioPSW(myAudios[0], true);
        }
    }

    public void BurbujaHeladaPt2SFX() {
        if(myAudios[1]) {
            AudioController.current.audioPSW(myAudios[1], true);
        }
    }

    public void ObbemexComboSFX() {
        if(myAudios[2]) {
            AudioController.current.audioPSW(myAudios[2], true);
        }
    }

    public void ObbemexMuerteSFX() {
        if(myAudios[3]) {
            AudioController.current.audioPSW(myAudios[3], true);
        }
    }

    public void HidroAgujasSFX() {
        if(myAudios[4]) {
            AudioController.current.audioPSW(myAudios[4], true);
        }
    }

    public void PacmanSFX() {
        if(myAudios[5]) {
            AudioController.current.audioPSW(myAudios[5], true);
        }
    }

    /// <summary>
    /// Shares index 5 with PacmanSFX but passes false for it, then plays index 12 with true.
    /// </summary>
    public void PacmanOutroSFX() {
        if(myAudios[5]) {
            AudioController.current.audioPSW(myAudios[5], false);
        }

        if(myAudios[12]) {
            AudioController.current.audioPSW(myAudios[12], true);
        }
    }

    public void PompaProtectoraSFX() {
        if(myAudios[6]) {
            AudioController.current.audioPSW(myAudios[6], true);
        }
    }

    public void PompaProtectoraGolpeEscudoSFX() {
        if(myAudios[7]) {
            AudioController.current.audioPSW(myAudios[7], true);
        }
    }

    public void PompaProtectoraSplashSFX() {
        if(myAudios[8]) {
            AudioController.current.audioPSW(myAudios[8], true);
        }
    }

    public void RoboPart1SFX() {
        if(myAudios[9]) {
            AudioController.current.audioPSW(myAudios[9], true);
        }
    }

    public void RoboPart2SFX() {
        if(myAudios[10]) {
            AudioController.current.audioPSW(myAudios[10], true);
        }
    }

    public void SaltoletazoSFX() {
        if(myAudios[11]) {
            AudioController.current.audioPSW(myAudios[11], true);
        }
    }
}
