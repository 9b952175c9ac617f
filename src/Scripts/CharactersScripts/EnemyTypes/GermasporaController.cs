/*
 * Drives a Germáspora enemy on the tile board, either as a regular enemy or as a boss. Update
 * first checks the combat start timer and the board state. It then calls aiHandle once per 1.2 s
 * of RoundCDT, which chooses between guarding, burrowing, a skill or the basic attack. A burrow
 * works like this: StartMovement empties the current tile into myData, animation events set
 * isMoving, movementDown and movementUp, Update sinks or raises the model, and the
 * FindNewPlacement coroutine puts myData on a new tile through board.GetTile and then calls
 * EndMovement. The boss instead jumps to the board centre on its first frame, keeps three minions
 * alive through SpawnMinion coroutines, and runs BossPoisonEffect until it dies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

/// <summary>
/// Position, health, timers and animation come from inherited members (board, moving, stats, cdts,
/// animador, boss, spawnAnimation). This class adds the burrowing movement, minion spawning and the
/// boss poison area.
/// </summary>
public class GermasporaController : CharacterController
{
    /// <summary>
    /// Spawn point for the particle object created by throwGermasporas.
    /// </summary>
    public Transform throwZone;
    public float danioTemp1;
    public float danioTemp2;
    /// <summary>
    /// Prefab instantiated by throwGermasporas at throwZone; each copy is destroyed 3 s after it
    /// appears.
    /// </summary>
    public GameObject germaticulas;
    /// <summary>
    /// Holds only the latest instance from throwGermasporas; earlier copies are still removed by
    /// their own Destroy timers.
    /// </summary>
    public GameObject disparoTemp;
    GameObject gridTemp;

    //Combat Logic
    protected float adX, adY, avX, avY;
    public bool naciendo;
    protected string applyPoison;
    public Material material1, material2;

    //Movement
    public bool movementActive;
    /// <summary>
    /// Set by the animation-event methods below. isMoving lets FindNewPlacement begin its search,
    /// movementDown makes Update sink the model and movementUp makes Update raise it again.
    /// </summary>
    public bool isMoving;
    public bool movementDown;
    public bool movementUp;
    /// <summary>
    /// Seconds until the next voluntary move. Update counts it down and aiHandle checks it. A
    /// failed search sets it to 1 or 5, and a finished rise sets it to 25–29.
    /// </summary>
    public float movementCD;
    int newPositionX, newPositionY;
    /// <summary>
    /// World Y of the model. Update shifts it by 0.1 per frame while burrowing, and every placement
    /// reuses it, so the model keeps its current height when it moves across the board.
    /// </summary>
    protected float myVerticalPosition = Constantes.VALOR_EJE_Y;
    public float cooldownDeath = 0.1f;
    /// <summary>
    /// Holds the tile contents taken off the board in StartMovement, so FindNewPlacement can hand
    /// them to board.GetTile at the destination.
    /// </summary>
    MyData myData;


    /// <summary>
    /// Built in Start. Its usableSkill flags gate skills 0–2 in aiHandle, and its EffectSquare
    /// lists drive the boss's area checks.
    /// </summary>
    public GermasporaSkills skillSet;
    /// <summary>
    /// Handed to skillSet in Start.
    /// </summary>
    public GameObject EsporigeneSpawn;
    /// <summary>
    /// Cleared on every minion created by SpawnMinion, so those minions never take the skill 2
    /// branch in aiHandle.
    /// </summary>
    public bool canSpawnGermaspores;
    public GameObject germasporaPrefab;
    /// <summary>
    /// Set once the boss has run GetBossPosition and its first minion spawn, so that setup happens
    /// a single time.
    /// </summary>
    protected bool positionSet;
    /// <summary>
    /// Boss regeneration timer: the 15 s wait before missing minions are replaced, counted only
    /// while spawnCDSet is true.
    /// </summary>
    protected float newGermasporesSpawnCD;
    /// <summary>
    /// Boss pause timer: after a respawn, the 30 s during which minions are not counted.
    /// </summary>
    protected float spawnedGermasporesCD;
    protected bool spawnCDSet;
    /// <summary>
    /// Handle to the running BossPoisonEffect; the coroutine sets it back to null when it ends.
    /// </summary>
    protected Coroutine poisonCoroutine;

    // Start is called before the first frame update
    protected void Start()
    {
        // Base character setup, run before the lines below that use moving, board and stats.
        initCharacter();
        LoadMyAudios("GermasporaAudio");
        moving.unmoving = true;
        searchPosition();
        
        
        // The model faces +X at 0° and is turned 180° about Y to face left; EndMovement uses the
        // same two rotations.
        if(moving.facingRight)
        {
            Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, 0, 0f));
            transform.localRotation = spawnRotation;
        }
        else
        {
            Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, 180, 0f));
            transform.localRotation = spawnRotation;
        }
        
        // A spawned minion starts at height 98.07 with movementUp already set. Update then raises
        // it by 0.1 per frame up to Constantes.VALOR_EJE_Y, and fires StartDown on the first of
        // those frames.
        if (spawnAnimation)
        {
            skillSet = new GermasporaSkills(board, this, true);
            myVerticalPosition = 98.07f;
            transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
            movementActive = true;
            movementUp = true;
        }
        else skillSet = new GermasporaSkills(board, this, false);

        skillSet.sporigeneSpawn = EsporigeneSpawn;
        controlledByAI = true;
        // Random first-move delay of 1 to 6 seconds, so Germásporas loaded together don't all
        // burrow on the same frame.
        movementCD = UnityEngine.Random.Range(1f, 6f);
        initUI();

        // Strong against blunt, weak to cutting, neutral to piercing; Update reapplies these
        // values while stats.defendTypeSet is false.
        if (stats != null)
        {
            stats.defendType.blunt = CharacterStats.DamageStrengths.Strong;
            stats.defendType.cutting = CharacterStats.DamageStrengths.Weak;
            stats.defendType.piercing = CharacterStats.DamageStrengths.Neutral;
        }
    }

    /// <summary>
    /// Per-frame state machine covering boss setup, death, minion upkeep, the shield icon, the
    /// burrow motion and AI ticks, in that order of priority.
    /// </summary>
    protected virtual void Update()
    {

        // Called at the start of some combats/event segments
        if (boss && !positionSet)
        {
            // The boss runs this on its first frame, even before startCombatCDT reaches zero.
            // Because of the else, nothing else runs on that frame.
            GetBossPosition();
            BossMinionSpawn(3); // x3 Germasporas at the start
            positionSet = true;
        }
        else if(board.startCombatCDT <= 0)
        {
            // Reapplied every frame until stats.defendTypeSet becomes true elsewhere.
            if (stats != null && !stats.defendTypeSet)
            {
                stats.defendType.blunt = CharacterStats.DamageStrengths.Strong;
                stats.defendType.cutting = CharacterStats.DamageStrengths.Weak;
                stats.defendType.piercing = CharacterStats.DamageStrengths.Neutral;
            }

            // Detect death
            if (stats.hp <= 0 && !moving.death)
            {
                // Death runs once, since moving.death blocks re-entry. RoundCDT is reused as a 1.5
                // s delay before EnemyDissapear in the branch below.
                Death();
                cdts.RoundCDT = 1.5f;
            }
            // Combat behavior
            else if (board.boardMode == BoardController.syncMode.Off)
            {
                // All cdts timers, RoundCDT included, tick only while the board is in
                // syncMode.Off.
                cdts.cooldowns();

                if (stats.hp <= 0 && moving.death)
                {
                    // dissapearingEffectActive makes EnemyDissapear fire only once.
                    if (cdts.RoundCDT <= 0 && !dissapearingEffectActive)
                    {
                        EnemyDissapear();
                        dissapearingEffectActive = true;
                    }
                }
                else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                {
                    if (boss) // Check the number of minions left
                    {
                        int spwnds = 0;
                        // While spawnedGermasporesCD is above zero, counting is skipped and the
                        // timer only counts down.
                        if (spawnedGermasporesCD <= 0)
                        {
                            for (int g = 0; g < board.activeEnemies.Count; g++)
                            {
                                if (board.activeEnemies[g].tag == "Germaspora" && !board.activeEnemies[g].boss)
                                {
                                    spwnds++;
                                }
                            }

                            // Example: with one minion left, the first frame arms a 15 s timer.
                            // When it runs out, BossMinionSpawn(2) runs and counting pauses for 30
                            // s. That pause also covers the frames the SpawnMinion coroutines
                            // spend finding tiles.
                            if (spwnds < 3) // Regenerate minions
                            {
                                if (spawnCDSet)
                                {
                                    if (newGermasporesSpawnCD <= 0) // Minions are back
                                    {
                                        BossMinionSpawn(3 - spwnds);
                                        spawnCDSet = false;
                                        spawnedGermasporesCD = 30f;
                                    }
                                    else
                                    {
                                        newGermasporesSpawnCD -= Time.deltaTime;
                                    }
                                }
                                else // Set the CD to bring back minions
                                {
                                    newGermasporesSpawnCD = 15f;
                                    spawnCDSet = true;
                                }
                            }
                        }
                        else spawnedGermasporesCD -= Time.deltaTime;
                    }

                    // Set visibility of shield icon if covering
                    moving.isPerformingAction = (!animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") ||
                  animador.IsInTransition(0)); // If the enemy is performing an animation then it will be "busy"
                    // The shield icon follows the animator: it shows only while covering and in
                    // GuardState, and is hidden otherwise, including during the transition into
                    // guard.
                    if(moving.covering && shieldInstance != null)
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

                    // Stops decreasing once it reaches 0 or below; aiHandle treats that as ready
                    // to move.
                    if (movementCD > 0) movementCD -= Time.deltaTime;

                    // While burrowing, no AI or tutorial logic runs; the model only moves
                    // vertically over its current tile coordinates.
                    if (movementActive)
                    {
                        if (movementDown)
                        {
                            // Sinks by 0.1 per frame with no lower bound; the drop ends only when
                            // an animation event clears movementDown.
                            myVerticalPosition -= 0.1f;
                            transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
                        }
                        else if (movementUp)
                        {
                            if(spawnAnimation)
                            {
                                animador.SetTrigger("StartDown");
                                spawnAnimation = false;
                            }
                            myVerticalPosition += 0.1f;
                            // At resting height the rise stops and the flags clear. The next
                            // voluntary move then waits 25 to 29 s, because the int
                            // Random.Range(0, 5) yields 0–4.
                            if (myVerticalPosition >= Constantes.VALOR_EJE_Y)
                            {
                                myVerticalPosition = Constantes.VALOR_EJE_Y;
                                movementActive = false;
                                GermasporaMovementReset();
                                movementCD = 25f + UnityEngine.Random.Range(0, 5);
                            }

                            transform.position = new Vector3(board.udW * moving.posX, myVerticalPosition, board.udH * moving.posY);
                        }
                    }
                    else if (board.tutorialMode) // Behavior for the tutorial mode
                    {
                        if (!board.tutorialPause)
                        {
                            // In the tutorial the Germáspora cannot die: its hp is refilled every
                            // frame, and it burrows away whenever a player is adjacent, with no
                            // movementCD check.
                            stats.hp = stats.hpMax;
                            somethingNear();

                            if (moving.proximity == 1) StartMovement(true);
                        }
                    }
                    else if (!board.testMode && cdts.RoundCDT <= 0) // Normal behavior
                    {
                        if (boss || (!boss && !tornadoFlyActive))
                        {
                            // Boss always acts, normal enemies only act while not carried by a tornado
                            aiHandle();
                            // aiHandle runs once per 1.2 s of RoundCDT rather than every frame.
                            cdts.RoundCDT = 1.2f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks at most one action per AI tick. Nothing happens while moving.isPerformingAction is
    /// set, except when guarding, so a guard can be dropped in the middle of its animation.
    /// </summary>
    public void aiHandle()
    {
        if(!moving.isPerformingAction || moving.covering) // Allow to performing action if guarding
        {
            // With a missing or dead target, this tick only picks a new aggro target.
            if (moving.target == null ||
               (moving.target != null && moving.target.moving.death))
            {
                GetAggroTarget();
            }
            else if (moving.target.moving != null)
            {
                searchTarget();
                if (moving.covering == true) // Disable guarding if under aggro
                {
                    // Once the shields are broken the guard ends and GuardCDT is capped at 5 s.
                    if (stats.guardCounter >= stats.guardMax) // Shields are down
                    {
                        moving.covering = false;
                        animador.SetBool("Guard", false);
                        cdts.GuardCDT = Math.Min(cdts.GuardCDT, 5f);
                    }
                    else if (cdts.GuardCDT <= 5f) // Can't be guarding right after shields recover (stop spam)
                    {
                        moving.covering = false;
                        animador.SetBool("Guard", false);
                    }
                }
                else
                {
                    // Example with hpMax 100: at 81 hp, with movement ready and the target more
                    // than 2 away, it burrows toward the target. From 80 hp down it stops
                    // approaching and fights where it stands.
                    if (!boss && stats.hp > stats.hpMax * 0.8 && movementCD <= 0 && CalculateDistance(moving.target) > 2) // Approach if you aren't in the frontmost line during the first 20% of your HP
                    {
                        StartMovement(false);
                    }
                    else if (!boss)
                    {
                        somethingNear();

                        // Below 35% of max hp (34 of 100), it burrows away only when a player is
                        // on one of the 8 surrounding tiles and movementCD is ready.
                        if (stats.hp < stats.hpMax * 0.35 && movementCD <= 0 && moving.proximity == 1) // If you're at <35%, escape
                        {
                            StartMovement(true);
                        }
                        //Nueva habilidad --Generar Germasporas--
                        else
                        {
                            // For type B and C, check if moving would be possible before doing it
                            bool canMove = true;
                            // Types B and C need the tile one column ahead, by facing, to be free
                            // before using skill 2; other types skip this check.
                            if (enemyType == EnemyType.TypeB || enemyType == EnemyType.TypeC)
                            {
                                if (moving.facingRight) canMove = board.freeTile(moving.posX + 1, moving.posY);
                                else canMove = board.freeTile(moving.posX - 1, moving.posY);
                            }

                            // Skill 2 outranks everything else here and needs no player nearby.
                            // The 5 s ThinkCDT is shared by all three skills.
                            if (skillSet.usableSkill[2] && cdts.ThinkCDT <= 0 && canSpawnGermaspores && canMove)
                            {
                                animador.SetInteger("Skill", 2);
                                cdts.ThinkCDT = 5;
                            }
                            else if (moving.proximity == 1)
                            {
                                // Skills 0 and 1 need a player in the column ahead. Otherwise the
                                // basic attack runs, once its area has been marked on the board
                                // for 1.2 s by alertDamageArea.
                                if (somethingInFront() && skillSet.usableSkill[0] && cdts.ThinkCDT <= 0)
                                {
                                    animador.SetInteger("Skill", 0);
                                    cdts.ThinkCDT = 5;
                                }
                                else if (somethingInFront() && skillSet.usableSkill[1] && cdts.ThinkCDT <= 0)
                                {
                                    animador.SetInteger("Skill", 1);
                                    cdts.ThinkCDT = 5;
                                }
                                else if (cdts.AttackCDT <= 0)
                                {
                                    cdts.AttackCDT = 1.5f;
                                    alertDamageArea();
                                    animador.SetTrigger("Attack");
                                }
                            }

                        }
                        
                    }

                    // Boss attacks the area around him every 1.5s
                    else if (EnemiesNearBoss() && cdts.AttackCDT <= 0)
                    {
                        // The boss never moves; it attacks whenever a player stands in its
                        // EffectSquare(2) area and AttackCDT is ready.
                        cdts.AttackCDT = 1.5f;
                        alertDamageArea();
                        animador.SetTrigger("Attack");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resets the Skill parameter to -1 before running the skill, so the value set in aiHandle
    /// doesn't stay on the animator. The skill is then run through skillSet against the current
    /// target.
    /// </summary>
    public void ExecuteSkill(int skill)
    {
        animador.SetInteger("Skill", -1);
        skillSet.ExecuteSkill(skill, 1,moving.target);
    }

    /// <summary>
    /// A regular Germáspora hits the 8 tiles around itself. The boss hits only the 16 tiles at
    /// distance 2, the outer ring of its 5x5 square, so the inner 8 are not hit here.
    /// </summary>
    public void ExecuteAttack()
    {
        //Ataque básico

        if (!boss)
        {
            board.tileDamage(moving.posX - 1, moving.posY - 1, this, false);
            board.tileDamage(moving.posX - 1, moving.posY, this, false);
            board.tileDamage(moving.posX - 1, moving.posY + 1, this, false);
            board.tileDamage(moving.posX, moving.posY - 1, this, false);
            board.tileDamage(moving.posX, moving.posY + 1, this, false);
            board.tileDamage(moving.posX + 1, moving.posY - 1, this, false);
            board.tileDamage(moving.posX + 1, moving.posY, this, false);
            board.tileDamage(moving.posX + 1, moving.posY + 1, this, false);
            
            
        }
        else
        {
            // Very large range of attack: the outer ring of a 5x5 square.

            board.tileDamage(moving.posX - 2, moving.posY - 2, this, false);

            board.tileDamage(moving.posX - 2, moving.posY - 1, this, false);

            board.tileDamage(moving.posX - 2, moving.posY, this, false);

            board.tileDamage(moving.posX - 2, moving.posY + 1, this, false);

            board.tileDamage(moving.posX - 2, moving.posY + 2, this, false);

            board.tileDamage(moving.posX - 1, moving.posY - 2, this, false);

            board.tileDamage(moving.posX, moving.posY - 2, this, false);

            board.tileDamage(moving.posX + 1, moving.posY - 2, this, false);

            board.tileDamage(moving.posX - 1, moving.posY + 2, this, false);

            board.tileDamage(moving.posX, moving.posY + 2, this, false);

            board.tileDamage(moving.posX + 1, moving.posY + 2, this, false);

            board.tileDamage(moving.posX + 2, moving.posY - 2, this, false);

            board.tileDamage(moving.posX + 2, moving.posY - 1, this, false);

            board.tileDamage(moving.posX + 2, moving.posY, this, false);

            board.tileDamage(moving.posX + 2, moving.posY + 1, this, false);

            board.tileDamage(moving.posX + 2, moving.posY + 2, this, false);

        }
    }

    /// <summary>
    /// Touches only animator inputs; cooldowns already spent by aiHandle stay spent.
    /// </summary>
    public void ResetByDamage()
    {
        // If an attack/skill is interrumped, triggers that were already set will be reset
        animador.ResetTrigger("Attack");
        animador.SetInteger("Skill", -1);
    }

    /// <summary>
    /// Checks the three tiles of the column directly ahead, by facing. Facing right at (5,3), that
    /// means (6,2), (6,3) and (6,4).
    /// </summary>
    public bool somethingInFront()
    {
        int target;
        if(moving.facingRight)
        {
            target = moving.posX + 1;
        }else
        {
            target = moving.posX -1;
        }

        return (board.tileNear(target, moving.posY, "P") ||
                board.tileNear(target, moving.posY+1, "P") ||
                board.tileNear(target, moving.posY-1, "P")) ;
    }

    /// <summary>
    /// Sets moving.proximity to 1 when any of the 8 surrounding tiles holds a "P" character, and to
    /// 0 otherwise. Callers read proximity right after calling this.
    /// </summary>
    public void somethingNear()
    {
        moving.proximity = 0; // If the enemy is far away
        // If the enemy is close to the players
        if(board.tileNear(moving.posX -1, moving.posY+1, "P") ||
            board.tileNear(moving.posX , moving.posY+1, "P") ||
            board.tileNear(moving.posX +1, moving.posY+1, "P") ||
            board.tileNear(moving.posX +1, moving.posY, "P") ||
            board.tileNear(moving.posX +1, moving.posY-1, "P") ||
            board.tileNear(moving.posX , moving.posY-1, "P") ||
            board.tileNear(moving.posX -1, moving.posY-1, "P") ||
            board.tileNear(moving.posX -1, moving.posY, "P"))
        {
            moving.proximity = 1;
        }
    }

    /// <summary>
    /// Marks tiles for 1.2 s: the 8 neighbours always, plus the 16 ring tiles at distance 2 for the
    /// boss, 24 tiles in all.
    /// </summary>
    public void alertDamageArea()
    {
        board.signArea(moving.posX - 1, moving.posY + 1, 1.2f, 1);
        board.signArea(moving.posX , moving.posY + 1, 1.2f, 1);
        board.signArea(moving.posX +1, moving.posY + 1, 1.2f, 1);

        board.signArea(moving.posX + 1, moving.posY, 1.2f, 1);

        board.signArea(moving.posX + 1, moving.posY - 1,1.2f, 1);
        board.signArea(moving.posX , moving.posY - 1, 1.2f, 1);
        board.signArea(moving.posX -1, moving.posY-1, 1.2f, 1);

        board.signArea(moving.posX -1, moving.posY, 1.2f, 1);
        if (boss)
        {
            board.signArea(moving.posX - 2, moving.posY - 2, 1.2f, 1);

            board.signArea(moving.posX - 2, moving.posY - 1, 1.2f, 1);

            board.signArea(moving.posX - 2, moving.posY, 1.2f, 1);

            board.signArea(moving.posX - 2, moving.posY + 1, 1.2f, 1);

            board.signArea(moving.posX - 2, moving.posY + 2, 1.2f, 1);

            board.signArea(moving.posX - 1, moving.posY - 2, 1.2f, 1);

            board.signArea(moving.posX , moving.posY - 2, 1.2f, 1);

            board.signArea(moving.posX + 1, moving.posY - 2, 1.2f, 1);

            board.signArea(moving.posX - 1, moving.posY + 2, 1.2f, 1);

            board.signArea(moving.posX , moving.posY + 2, 1.2f, 1);

            board.signArea(moving.posX + 1, moving.posY + 2, 1.2f, 1);

            board.signArea(moving.posX + 2, moving.posY - 2, 1.2f, 1);

            board.signArea(moving.posX + 2, moving.posY - 1, 1.2f, 1);

            board.signArea(moving.posX + 2, moving.posY, 1.2f, 1);

            board.signArea(moving.posX + 2, moving.posY + 1, 1.2f, 1);

            board.signArea(moving.posX + 2, moving.posY + 2, 1.2f, 1);
        }

    }


    public void throwGermasporas()
    {
        // Fixed rotation, independent of facing; the object deals no damage itself and is
        // destroyed 3 s later.
        disparoTemp = Instantiate(germaticulas, throwZone.position, Quaternion.Euler(-90, 180, 66.75f));

        Destroy(disparoTemp, 3f);
    }

    public void applyGermasporas()
    {
        print("Daño germáspora");
    }

    /// <summary>
    /// Begins a burrow. The current tile's contents move into myData and the tile is emptied, so
    /// the Germáspora holds no tile until FindNewPlacement hands myData to board.GetTile elsewhere.
    /// escape selects fleeing instead of approaching.
    /// </summary>
    public void StartMovement(bool escape)
    {
        animador.SetTrigger("Movement");
        movementActive = true;
        myData.content = board.tiles[moving.posX, moving.posY].content;
        myData.typeContent = board.tiles[moving.posX, moving.posY].typeContent;
        myData.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
        board.tiles[moving.posX, moving.posY].content = string.Empty;
        board.tiles[moving.posX, moving.posY].typeContent = string.Empty;
        board.tiles[moving.posX, moving.posY].refGaOb = null;
        StartCoroutine(FindNewPlacement(escape));
    }

    /// <summary>
    /// Waits for the animation event that sets isMoving, then waits while movementDown is set, then
    /// tries one placement per frame until one succeeds. Target coordinates are refreshed only in
    /// the outer loop, so the search uses the target's position at the moment isMoving turned true.
    /// </summary>
    IEnumerator FindNewPlacement(bool escape)
    {
        bool found = false;
        int targetPositionX = 0, targetPositionY = 0;
        while (!found)
        {
            if (moving.target != null)
            {
                targetPositionX = moving.target.moving.posX;
                targetPositionY = moving.target.moving.posY;
            }
            if (isMoving)
            {
                while (!found)
                {
                    if (!movementDown)
                    {
                        // Values that define the new position
                        if (escape) // Mode where the Germáspora will try to escape
                        {
                            // right and up are true when the Germáspora is in the low half of that
                            // axis, and it flees to the opposite half. Example on a 12x8 board at
                            // (2,6): right is true and up is false, so it picks x in 6..10 and y
                            // in 0..3.
                            bool right = board.tilesX / 2 > moving.posX;
                            bool up = board.tilesY / 2 > moving.posY;

                            // Randomly pick which quadrant it will move to
                            bool movementPossible = false;
                            // Up to 3 random picks. If none of them is free, movementCD becomes 1
                            // and the block below puts myData back on the current tile.
                            int attempts = 3; // Make up to 3 attempts on random placement... else stay put
                            int m = -1, n = -1; // Store movement in a buffer to prevent false positives
                            if (right)
                            {
                                if (up)
                                {
                                    // Move to lower right quadrant
                                    while (!movementPossible && attempts > 0)
                                    {
                                        // The int form of Random.Range excludes its upper bound,
                                        // so column tilesX - 1 and row tilesY - 1 are never picked
                                        // here.
                                        m = UnityEngine.Random.Range(board.tilesX / 2, board.tilesX - 1);
                                        n = UnityEngine.Random.Range(board.tilesY / 2, board.tilesY - 1);
                                        attempts--;
                                        if (board.freeTile(m, n))movementPossible = true; // If it found a free tile, stop looking
                                    }
                                    if (movementPossible)
                                    {
                                        // If GetTile refuses a tile that freeTile reported as
                                        // free, found stays false and a fresh random pick is made
                                        // on the next frame.
                                        if (board.GetTile(m, n, myData)) //Random number
                                        {
                                            EndMovement(m, n);
                                            found = true;
                                        }
                                    }
                                    else movementCD = 1;
                                }
                                else
                                {
                                    // Move to upper right quadrant
                                    while (!movementPossible && attempts > 0)
                                    {
                                        m = UnityEngine.Random.Range(board.tilesX / 2, board.tilesX - 1);
                                        n = UnityEngine.Random.Range(0, board.tilesY / 2);
                                        attempts--;
                                        if (board.freeTile(m, n)) movementPossible = true; // If it found a free tile, stop looking
                                    }
                                    if (movementPossible)
                                    {
                                        if (board.GetTile(m, n, myData)) //Random number
                                        {
                                            EndMovement(m, n);
                                            found = true;
                                        }
                                    }
                                    else movementCD = 1;
                                }
                            }
                            else
                            {
                                if (up)
                                {
                                    // Move to lower left quadrant
                                    while (!movementPossible && attempts > 0)
                                    {
                                        m = UnityEngine.Random.Range(0, board.tilesX / 2);
                                        n = UnityEngine.Random.Range(board.tilesY / 2, board.tilesY - 1);
                                        attempts--;
                                        if (board.freeTile(m, n)) movementPossible = true; // If it found a free tile, stop looking
                                    }
                                    if (movementPossible)
                                    {
                                        if (board.GetTile(m, n, myData)) //Random number
                                        {
                                            EndMovement(m, n);
                                            found = true;
                                        }
                                    }
                                    else movementCD = 1;
                                }
                                else
                                {
                                    // Move to upper left quadrant
                                    while (!movementPossible && attempts > 0)
                                    {
                                        m = UnityEngine.Random.Range(0, board.tilesX / 2);
                                        n = UnityEngine.Random.Range(0, board.tilesY / 2);
                                        attempts--;
                                        if (board.freeTile(m, n)) movementPossible = true; // If it found a free tile, stop looking
                                    }
                                    if (movementPossible)
                                    {
                                        if (board.GetTile(m, n, myData)) //Random number
                                        {
                                            EndMovement(m, n);
                                            found = true;
                                        }
                                    }
                                    else movementCD = 1;
                                }
                            }
                            // Stay put: myData goes back on the same tile and EndMovement still
                            // runs, so the model resurfaces where it was.
                            if (!movementPossible) // Stay put
                            {
                                board.GetTile(moving.posX, moving.posY, myData);
                                EndMovement(moving.posX, moving.posY);
                                found = true;
                            }
                        }
                        else
                        {
                            if (moving.target != null) // Mode where the Germáspora will want to reach it's target
                            {
                                // Mathf.Lerp clamps its third argument to 0..1, so a column
                                // difference of 1 or more gives 1, and 0 or less gives -1. A
                                // target in the same column therefore takes the "left" branch.
                                // Rows work the same way.
                                float horizontalTarget = UnityEngine.Mathf.Lerp(-1f, 1f, (float)(targetPositionX - moving.posX));
                                float verticalTarget = UnityEngine.Mathf.Lerp(-1f, 1f, (float)(targetPositionY - moving.posY));
                                //If target is right
                                if (horizontalTarget >= 0)
                                {
                                    if (verticalTarget >= 0)
                                    {
                                        // Tries the four tiles orthogonally next to the target,
                                        // starting on the Germáspora's side. Example: Germáspora
                                        // at (2,2) and target at (5,4) tries (4,4), then (5,3),
                                        // (6,4) and (5,5).
                                        if (board.GetTile(targetPositionX - 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX - 1, targetPositionY);
                                            found = true;

                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY - 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY - 1);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX + 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX + 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY + 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY + 1);
                                            found = true;
                                        }

                                        else movementCD = 5f;
                                    }
                                    else
                                    {
                                        // For a target above or in the same row, the tile below
                                        // the target is tried second and the one above it last.
                                        if (board.GetTile(targetPositionX - 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX - 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY + 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY + 1);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX + 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX + 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY - 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY - 1);
                                            found = true;
                                        }
                                        else movementCD = 5f;
                                    }
                                }
                                //If target is left
                                else
                                {
                                    if (verticalTarget >= 0)
                                    {
                                        // Mirror of the right-hand branch: the tile to the right
                                        // of the target is tried first and the one to its left
                                        // third.
                                        if (board.GetTile(targetPositionX + 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX + 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY - 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY - 1);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX - 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX - 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY + 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY + 1);
                                            found = true;
                                        }
                                        else movementCD = 5f;
                                    }
                                    else
                                    {
                                        if (board.GetTile(targetPositionX + 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX + 1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY + 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY + 1);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX - 1, targetPositionY, myData))
                                        {
                                            EndMovement(targetPositionX -1, targetPositionY);
                                            found = true;
                                        }
                                        else if (board.GetTile(targetPositionX, targetPositionY - 1, myData))
                                        {
                                            EndMovement(targetPositionX, targetPositionY - 1);
                                            found = true;
                                        }
                                        
                                        else movementCD = 5f;
                                    }
                                }
                            }
                            else movementCD = 5f;
                        }
                    }
                    // Yields one frame per attempt, so a search that keeps failing retries on
                    // every frame until a tile is accepted.
                    yield return null;
                }
            }
            // Outer wait: checks isMoving once per frame.
            yield return null;
        }
        
    }

    // Alternative method for the Germáspora, which exploits Board's GetTile
    protected void EndMovement(int newPosX, int newPosY)
    {
        // Updates only the logical coordinates; the tile itself was already filled by the
        // board.GetTile call that chose this position.
        moving.posX = newPosX;
        moving.posY = newPosY;

        // Flip orientation if enemy would be facing away from target
        if (moving.target != null && ((moving.facingRight && moving.target.moving.posX < moving.posX) ||
           (!moving.facingRight && moving.target.moving.posX > moving.posX)))
        {
            // Turns to face the target after landing; a target in the same column leaves the
            // facing unchanged.
            moving.facingRight = !moving.facingRight;

            if (moving.facingRight)
            {
                Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, 0, 0f));
                transform.localRotation = spawnRotation;
            }
            else
            {
                Quaternion spawnRotation = Quaternion.Euler(new Vector3(0, 180, 0f));
                transform.localRotation = spawnRotation;
            }
        }

        // Uses myVerticalPosition, so the model reappears at whatever height the burrow had
        // reached.
        transform.position = new Vector3(board.udW * newPosX, myVerticalPosition, board.udH * newPosY);
        animador.SetTrigger("EndMovement");
        // Clears the burrow flags; movementActive stays true here.
        GermasporaMovementReset();
    }

    // Alternative starting method for movement
    protected bool GermasporaStartMovement(int newPosX, int newPosY)
    {
        // Accepts a move only when both coordinates differ from the current ones. A move along a
        // single row or column returns false without calling GetTile.
        if (moving.posX != newPosX && moving.posY != newPosY)
        {
            if (board.GetTile(newPosX, newPosY, myData))
            {
                // Stored for GermasporaEndMovement, which applies them later.
                newPositionX = newPosX;
                newPositionY = newPosY;
                animador.SetTrigger("Movement");
                movementActive = true;
                return true;
            }

            return false;
        }
        else

            return false;
    }

    protected void GermasporaEndMovement()
    {
        // Must follow a successful GermasporaStartMovement, which is where newPositionX and
        // newPositionY are set.
        moving.posX = newPositionX;
        moving.posY = newPositionY;

        transform.position = new Vector3(board.udW * newPositionX, myVerticalPosition, board.udH * newPositionY);
        GermasporaMovementReset();
    }

    /* Animation Events methods */

    public void GermasporaGoDown()
    {
        // Animation event that starts the sink; FindNewPlacement waits for isMoving before
        // searching.
        isMoving = true;
        movementDown = true;
        movementUp = false;
    }

    public void GermasporaGoUp()
    {
        // Animation event that ends the sink and starts the rise; FindNewPlacement places only
        // once movementDown is false.
        isMoving = true;
        movementDown = false;
        movementUp = true;
    }

    public void GermasporaMovementReset()
    {
        // Runs on landing and when the rise finishes. Clearing isMoving makes a later
        // FindNewPlacement wait for the next GermasporaGoDown.
        isMoving = false;
        movementDown = false;
        movementUp = false;
    }

    /* Germáspora's regeneration mechanic */
    void BossMinionSpawn(int amount)
    {
        // Spawn only one Germáspora at a time for effect
        for (int g = 0; g < amount; g++) StartCoroutine(SpawnMinion());
    }

    /// <summary>
    /// Tries one random tile per frame across the whole board until freeTile accepts one. Spawning
    /// happens a frame later, so the overload checks the tile again.
    /// </summary>
    IEnumerator SpawnMinion()
    {
        int newPosX = 0;
        int newPosY = 0;
        bool found = false;

        while (!found)
        {
            newPosX = UnityEngine.Random.Range(0, board.tilesX);
            newPosY = UnityEngine.Random.Range(0, board.tilesY);

            if (board.freeTile(newPosX, newPosY))
            {
                found = true;
            }
            yield return null;
        }
        SpawnMinion(newPosX, newPosY);
    }

    void SpawnMinion(int posX, int posY)
    {
        // A minion spawns only if the prefab is set and the tile is still free.
        if(germasporaPrefab != null)
        {
            if(board.freeTile(posX,posY))
            {
                GameObject temp = board.SpawnEnemy(germasporaPrefab, posX, posY);
                // The minion rises in through spawnAnimation. The cast that follows assumes
                // germasporaPrefab carries a GermasporaController.
                temp.GetComponent<CharacterController>().spawnAnimation = true;
                ((GermasporaController)(temp.GetComponent<CharacterController>())).canSpawnGermaspores = false;
            }
        }
    }

    // Set Germáspora's position
    void GetBossPosition()
    {
        // Target will always be <6,3>, the very center of the board
        MyData data = new MyData();
        // Copies the boss's current tile contents before that tile is cleared.
        data.content = board.tiles[moving.posX, moving.posY].content;
        data.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
        data.typeContent = board.tiles[moving.posX, moving.posY].typeContent;

        // Makes you leave your original position behind
        board.tiles[moving.posX, moving.posY].content = string.Empty;
        board.tiles[moving.posX, moving.posY].refGaOb = null;
        board.tiles[moving.posX, moving.posY].typeContent = string.Empty;

        // Fixed coordinates, not derived from tilesX or tilesY.
        moving.posX = 6;
        moving.posY = 3;

        // Aux variable to take hold of tiles affected by Germáspora's CC skill
        List<Pair<int, int>> fakeEffect = skillSet.EffectSquare(1);
        // The centre is added to the list, then board.GetTile is called with the boss's data for
        // every listed tile; its results are ignored.
        fakeEffect.Add(new Pair<int, int>(moving.posX, moving.posY));


        for (int g = 0; g < fakeEffect.Count; g++)
        {
            board.GetTile(fakeEffect[g].First, fakeEffect[g].Second, data);
        }
        // Only X and Z change; the current height is kept.
        transform.position = new Vector3(board.udW * moving.posX, transform.position.y, board.udH * moving.posY);
        // Starts the poison loop, which runs independently of the AI ticks until the boss dies.
        poisonCoroutine = StartCoroutine(BossPoisonEffect());
    }

    /// <summary>
    /// Returns true at the first tile in EffectSquare(2) holding a character whose typeCharacter is
    /// "P".
    /// </summary>
    bool EnemiesNearBoss() // 5x5 square area around the Germáspora
    {
        List<Pair<int, int>> bossSquare = skillSet.EffectSquare(2);
        bool playerNear = false;

        for(int g = 0; g < bossSquare.Count; g++)
        {
            GameObject area = board.GetCharacterInTile(bossSquare[g].First, bossSquare[g].Second);

            if(area != null && area.GetComponent<CharacterController>() && area.GetComponent<CharacterController>().typeCharacter == "P")
            {
                playerNear = true;
                break;
            }

        }

        return playerNear;
    }

    /// <summary>
    /// Ticks once per second while the boss is alive, so players who enter the area later are
    /// caught on the next tick. A player at exactly 1 hp takes 1 raw damage. Any other player gets
    /// deadlyPoisoned with strength 5% of current hp, for example 0.05 × 200 = 10.
    /// </summary>
    IEnumerator BossPoisonEffect()
    {
        // Run in parallel to make sure enemies are affected by poison if they appear during battle
        float effectCD = 0;
        while (!moving.death)
        {
            if (effectCD <= 0)
            {
                // Keep track of enemies inside the 5x5 area around the Germáspora
                List<Pair<int, int>> bossSquare = skillSet.EffectSquare(2);

                for (int g = 0; g < bossSquare.Count; g++)
                {
                    GameObject area = board.GetCharacterInTile(bossSquare[g].First, bossSquare[g].Second);

                    if (area != null && area.GetComponent<CharacterController>() && area.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        if(area.GetComponent<CharacterController>().stats.hp == 1)
                        {
                            board.tileRawDamage(bossSquare[g].First, bossSquare[g].Second, this, 1, false);
                        }
                        else
                        {
                            // Apply poison status to all enemy characters inside the AoE
                            board.tileEffect(bossSquare[g].First, bossSquare[g].Second, this, CharacterConds.enumsStatus.deadlyPoisoned,
                            0.05f * area.GetComponent<CharacterController>().stats.hp, 1, 0f); //5% of target's current HP
                        }
                    }

                }

                // effectCD counts down by frame time, so each tick lands on the first frame at or
                // after the next second.
                effectCD = 1;
            }
            else effectCD -= Time.deltaTime;

            yield return null;
        }
        // Clears the handle once death ends the loop.
        poisonCoroutine = null;
    }

    #region
    /// <summary>
    /// Slots 0–4 of myAudios hold the basic attack, skill, damage taken, death and appearance
    /// sounds. Each method plays its slot through AudioController.current, and only when that slot
    /// is set.
    /// </summary>
    public void basicAttackSFX()
    {
        if (myAudios[0])
        {
            AudioController.current.audioPS(myAudios[0], true);
        }
    }

    public void habilitySFX()
    {
        if (myAudios[1])
        {
            AudioController.current.audioPS(myAudios[1], true);
        }
    }

    public void recieveDamageSFX()
    {
        if (myAudios[2])
        {
            AudioController.current.audioPS(myAudios[2], true);
        }
    }

    public void deathSFX()
    {
        if (myAudios[3])
        {
            AudioController.current.audioPS(myAudios[3], true);
        }
    }

    //Aparición
    public void GAparicionSFX()
    {
        if (myAudios[4])
        {
            AudioController.current.audioPS(myAudios[4], true);
        }
    }
    #endregion
}
