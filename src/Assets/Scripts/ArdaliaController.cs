/*
 * Runs a boss character on a tile board, and can also run it on the player's side. While it acts
 * as an enemy it places two gong objects on the board. Each frame it counts down its timers, and a
 * decision pass runs every 0.8 s of round cooldown. That pass chooses a retreat, a song skill, a
 * move onto the target's row, or a normal or charged shot. The `skill` field carries the chosen
 * skill from aiHandle to Sing, AriaLoop and ExecuteSkill, which are invoked from outside this
 * class. Striking a gong that is not already on cooldown calls CancelSync, which interrupts the
 * song and puts both gongs on cooldown.
 */
using UnityEngine;
using System.Collections;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Boss-side controller layered on the shared CharacterController, which supplies board, moving,
/// stats, cdts, animador and the flip and death helpers used here.
/// </summary>
public class ArdaliaController : CharacterController
{
    /// <summary>
    /// Built in Start from board and this controller. It supplies the usableSkill flags, the
    /// syncedTargets list that decides whether a song is active, and the ExecuteSkill and
    /// CancelSync calls.
    /// </summary>
    private ArdaliaSkills skillSet;
    public GameObject gongPrefab;
    public GameObject ArrowPrefab; //OBSOLETO Seran usados los vfx para las "flechas".
    public GameObject projectilePrefab; //Prefab para los disparos que se hace Ardalia.
    public GameObject projectileSpawnPoint; //GO en el cual aparecen los disparos de Ardalia.

    /// <summary>
    /// Both gong references start null and are filled by the spawning block in Update, only while
    /// imEnemy is true. CancelSync tests each for null before refreshing its cooldown.
    /// </summary>
    protected GameObject gong1Instance;
    protected GameObject gong2Instance;
    /// <summary>
    /// Becomes true only once both gong instances exist, which shuts off the spawning block in
    /// Update for good.
    /// </summary>
    protected bool gongsLoaded;
    /// <summary>
    /// Seconds left until a charged shot is allowed. It counts down in Update and is reset to 15
    /// after each charged shot.
    /// </summary>
    protected float powerfulShotCD;

    /// <summary>
    /// Cooldown applied after a successful retreat. A failed retreat uses a fixed 3 s instead.
    /// </summary>
    public float retreatCooldown;
    protected float retreatCDCounter;

    /// <summary>
    /// Value of the chosen skill, stored as the ArdaliaSkills.ArdaliaSkillset value cast to int.
    /// ExecuteSkill sets it to -1, which AriaLoop's switch sends to the default case.
    /// </summary>
    protected int skill; //Skill actual de Ardalia.

    /// <summary>
    /// Keeps the hidden achievement from being unlocked more than once per instance.
    /// </summary>
    private bool shadowAchievementGiven;

    /// <summary>
    /// Cleared in Start when typeCharacter is "P". While false, no gongs spawn, the enemy-only
    /// skills are skipped and hp is refilled every battle frame.
    /// </summary>
    public bool imEnemy = true;

    // Use this for initialization
    private void Start()
    {
        // initCharacter and searchPosition run before the skill set is built, so ArdaliaSkills
        // receives the board reference as those calls leave it.
        initCharacter();
        searchPosition();
        skillSet = new ArdaliaSkills(board, this);
        maxCombo = 2;
        controlledByAI = true;

        initUI();
        if (typeCharacter == "P")
        {
            imEnemy = false;
        }

        // Both arguments are int literals, so the integer overload of Random.Range is used and the
        // result is a whole number from 0 to 4. The first charged shot therefore becomes available
        // after 0 to 4 seconds.
        powerfulShotCD = Random.Range(0, 5);

        // Stored through the base field and cast back to ArdaliaSkillsVFX in AriaLoop, so this
        // component must be on the same object.
        skillVFX = GetComponent<ArdaliaSkillsVFX>();
    }

    // Update is called once per frame
    private void Update()
    {
        //Se crean los gongs.
        if (imEnemy && !gongsLoaded && board != null && gongPrefab != null)
        {
            // The first gong goes in column 0, one row above the middle. With tilesY = 6, the row
            // is 6 / 2 + 1 = 4.
            if (gong1Instance == null)
            {
                gong1Instance = Instantiate(gongPrefab);
                gong1Instance.transform.SetParent(board.transform);
                int gongOneSide = 0;
                int gongOneHeight = (board.tilesY / 2) + 1;

                gong1Instance.GetComponent<ArdaliaGongController>().board = board;
                gong1Instance.GetComponent<ArdaliaGongController>().positionX = gongOneSide;
                gong1Instance.GetComponent<ArdaliaGongController>().positionY = gongOneHeight;
                gong1Instance.GetComponent<ArdaliaGongController>().ardalia = this;
                // Local position maps tile indices to board units: x = udW * column, z = udH *
                // row, with a fixed height of 102.13.
                gong1Instance.transform.localPosition = new Vector3(board.udW * gongOneSide, 102.13f, board.udH * gongOneHeight);
                // The gongs are mirrored, turned -70 degrees on the left and +70 degrees on the
                // right.
                gong1Instance.transform.localRotation = Quaternion.Euler(new Vector3(0, -70, 0));

                // Registers the gong as the occupant of its tile, with typeContent "M", so board
                // lookups by tile find this GameObject.
                board.tiles[gongOneSide, gongOneHeight].content = "ArdaliaGong";
                board.tiles[gongOneSide, gongOneHeight].refGaOb = gong1Instance;
                board.tiles[gongOneSide, gongOneHeight].typeContent = "M";
            }

            if (gong2Instance == null)
            {
                gong2Instance = Instantiate(gongPrefab);
                gong2Instance.transform.SetParent(board.transform);
                // The second gong mirrors the first on the last column, tilesX - 1, in the same
                // row.
                int gongTwoSide = board.tilesX - 1;
                int gongTwoHeight = (board.tilesY / 2) + 1;

                gong2Instance.GetComponent<ArdaliaGongController>().board = board;
                gong2Instance.GetComponent<ArdaliaGongController>().positionX = gongTwoSide;
                gong2Instance.GetComponent<ArdaliaGongController>().positionY = gongTwoHeight;
                gong2Instance.GetComponent<ArdaliaGongController>().ardalia = this;
                gong2Instance.transform.localPosition = new Vector3(board.udW * gongTwoSide, 102.13f, board.udH * gongTwoHeight);
                gong2Instance.transform.localRotation = Quaternion.Euler(new Vector3(0, 70, 0));

                board.tiles[gongTwoSide, gongTwoHeight].content = "ArdaliaGong";
                board.tiles[gongTwoSide, gongTwoHeight].refGaOb = gong2Instance;
                board.tiles[gongTwoSide, gongTwoHeight].typeContent = "M";
            }

            gongsLoaded = (gong1Instance != null && gong2Instance != null);
        }

        // No logic of any kind runs until the board's start-of-combat countdown reaches zero.
        if (board != null && board.startCombatCDT <= 0f)
        {
            //Muerte de Skuld?
            if (stats.hp <= 0 && !moving.death)
            {
                // This branch runs only while hp is at or below zero and the death flag is not yet
                // set. The vignette is stopped so an interrupted final song does not leave the
                // screen effect on.
                Death();
                GetComponent<ArdaliaVignetteUltimate>().StopVignetting();

                //Reduce el CD de la ronda para que Ardalia desaparezca mas rapido del tablero.
                cdts.RoundCDT = 1.5f;
            }
            else if (board.boardMode == BoardController.syncMode.Off)
            {
                // Skill and attack timers tick only while the board's sync mode is Off.
                cdts.cooldowns(); //Reduce todos los cooldowns que tenga Ardalia.

                // Both local timers may dip slightly below zero by one frame's delta; every check
                // against them uses <= 0 or > 0.
                if (powerfulShotCD > 0)
                {
                    powerfulShotCD -= Time.deltaTime;
                }
                if (retreatCDCounter > 0)
                { retreatCDCounter -= Time.deltaTime; }

                // After death, the character is removed only when RoundCDT runs out. The death
                // branch set RoundCDT to 1.5, so removal happens after that short delay instead of
                // a full round wait.
                if (stats.hp <= 0 && moving.death)
                {
                    if (cdts.RoundCDT <= 0)
                    {
                        EnemyDissapear();
                    }

                    // The shadow variant unlocks a hidden platform achievement on death, and only
                    // when the Steam layer reports that it is enabled.
                    if (shadowCharacter && !shadowAchievementGiven && SteamManager.IsSteamEnabled())
                    {
                        SteamManager.UnlockSteamAchievement("Hidden_ShadowArdalia");
                        shadowAchievementGiven = true;
                    }
                }
                else if (board.GCP.gameBattle && !board.GCP.gamePaused)
                {
                    // The character counts as busy whenever animator layer 0 is outside IdleState,
                    // is mid-transition, or the character is uncontrollable. aiHandle skips its
                    // decision pass while this is true.
                    moving.isPerformingAction = !animador.GetCurrentAnimatorStateInfo(0).IsName("IdleState") || animador.IsInTransition(0) || moving.uncontrollableCharacter();

                    // The hexagon shield is shown only while guarding and while the animator is
                    // actually in GuardState; every other frame it is told to disappear.
                    if (moving.covering && shieldInstance != null && animador.GetCurrentAnimatorStateInfo(0).IsName("GuardState"))
                    {
                        shieldInstance.GetComponent<HexagonShield>().AppearShield();
                    }
                    else if (shieldInstance != null)
                    {
                        shieldInstance.GetComponent<HexagonShield>().DisappearShield();
                    }

                    if (!moving.isPerformingAction)
                    {
                        // Pending up or down attack flags are consumed once idle. The character is
                        // flipped back to its current facing, so it keeps only a left or right
                        // orientation.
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

                    // A player-side instance cannot be worn down, because its hp is restored to
                    // maximum every battle frame.
                    if (!imEnemy)
                    {
                        stats.hp = stats.hpMax;
                    }

                    // This throttles the AI. When RoundCDT reaches zero, one decision pass runs
                    // and the timer is set back to 0.8, so decisions happen about every 0.8 s
                    // rather than every frame.
                    if (cdts.RoundCDT <= 0)
                    {
                        aiHandle();
                        cdts.RoundCDT = 0.8f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// One decision pass. Without a target it only looks for one. When idle with a living target,
    /// it either flips to face the target or picks exactly one action from an ordered chain. When
    /// busy and guarding, it decides whether to drop the guard.
    /// </summary>
    public void aiHandle()
    {
        if (moving.target == null)
        {
            GetAggroTarget(); //Ardalia buscara a un target si es que no tiene uno.
        }
        else if (!moving.isPerformingAction)
        {
            // A target with no movement component leaves the pass doing nothing.
            if (moving.target.moving != null)
            {
                if (moving.target.moving.death)
                {
                    GetAggroTarget(); //Ardalia buscara un nuevo target.
                }
                else
                {
                    // searchTarget runs before the facing check, so the position comparisons below
                    // use the state it leaves.
                    searchTarget();

                    //Flip de Ardalia infinito si el target esta en la misma fila?
                    if ((moving.target.moving.posX > moving.posX && !moving.facingRight) ||
                        (moving.target.moving.posX < moving.posX) && moving.facingRight)
                    {
                        // Facing the wrong way uses up the whole pass; skills and attacks wait for
                        // the next pass about 0.8 s later. If the target is in the same column,
                        // neither side test is true and no flip happens.
                        flipCharacter();
                    }
                    else
                    {
                        // A song counts as active whenever the skill set holds at least one synced
                        // target. This flag splits the chain between Synchrony and the follow-up
                        // songs.
                        bool wasSongSynced = skillSet.syncedTargets != null && skillSet.syncedTargets.Count > 0;
                        //Getion de la regla del sincronico Aria de Seduccion de no usar skills de oscuridad si se esta en sincro con un jugador seducido.
                        //Verifica si el sincro actual de las Arias es con algun aliado "seducido"
                        bool notSeducedSong = true;

                        if (wasSongSynced)
                        {
                            // Stays true only if every active ally is neither seduced nor dead.
                            // For example, allies [seduced, healthy] give false, which blocks the
                            // Seduction song further down.
                            for (int i = 0; i < board.activeAllies.Count; i++)
                            {
                                //Doble negacion:
                                //Si es que al algun personaje seducido esta activo este booleano se invalidara y llevara a la skill de miedo para los personajes seducidos.
                                notSeducedSong = notSeducedSong && !(board.activeAllies[i].seducedByArdalia || board.activeAllies[i].moving.death);
                            }
                        }

                        bool needRetreat = false;
                        // The pair (-1, -1) marks that no free retreat tile was found.
                        Pair<int, int> retreatTile = new Pair<int, int>(-1, -1);
                        //Logica de Ardalia para hacer retreat en caso que este encarada con el target y este en la casilla contigua;

                        if (retreatCDCounter <= 0)
                        {
                            // A retreat is wanted only when the tile directly ahead in the facing
                            // direction holds a character whose type is "P".
                            bool isTargetNearToAttack = false;
                            if (moving.facingRight)
                            {
                                GameObject aheadTarget = board.GetCharacterInTile(moving.posX + 1, moving.posY);
                                if (aheadTarget != null &&
                            aheadTarget.GetComponent<CharacterController>() != null &&
                                    aheadTarget.GetComponent<CharacterController>().typeCharacter == "P")
                                {
                                    isTargetNearToAttack = true;
                                }
                            }
                            else
                            {
                                GameObject aheadTarget = board.GetCharacterInTile(moving.posX - 1, moving.posY);
                                if (aheadTarget != null &&
                           aheadTarget.GetComponent<CharacterController>() != null &&
                                    aheadTarget.GetComponent<CharacterController>().typeCharacter == "P")
                                {
                                    isTargetNearToAttack = true;
                                }
                            }
                            // Searches behind the character from 4 tiles away down to 1 and keeps
                            // the farthest free tile. At x = 5 facing right, it checks x = 1, 2, 3
                            // and 4 in that order and stops at the first free one.
                            for (int i = 4; i > 0; i--)
                            {
                                if (moving.facingRight)
                                {
                                    if (board.freeTile(moving.posX - i, moving.posY))
                                    {
                                        retreatTile = new Pair<int, int>(moving.posX - i, moving.posY);
                                        break;
                                    }
                                }
                                else
                                {
                                    if (board.freeTile(moving.posX + i, moving.posY))
                                    {
                                        retreatTile = new Pair<int, int>(moving.posX + i, moving.posY);
                                        break;
                                    }
                                }
                            }
                            // A retreat needs both an adjacent player ahead and a free tile
                            // behind. It is only evaluated while the retreat cooldown has run out.
                            needRetreat = isTargetNearToAttack && retreatTile.First != -1 && retreatTile.Second != -1;
                        }

                        // The attack direction comes from the target's tile. In the same column, a
                        // higher row means Up and a lower row means Down; otherwise it is Right or
                        // Left. For example, target (3, 2) and self (3, 5) give Down. The shot
                        // methods later use this stored value.
                        Vector2 targetMovTilePos = new Vector2(moving.target.moving.posX, moving.target.moving.posY);
                        //Guardado de la posicion del objetivo. Con esta se averiguara hacia que direccion atacar.
                        if (targetMovTilePos.x == moving.posX)
                        {
                            if (targetMovTilePos.y > moving.posY)
                            {
                                attackDirection = InputController.InputDirection.Up;
                            }
                            else
                            {
                                attackDirection = InputController.InputDirection.Down;
                            }
                        }
                        else if (targetMovTilePos.x > moving.posX)
                        {
                            attackDirection = InputController.InputDirection.Right;
                        }
                        else
                        {
                            attackDirection = InputController.InputDirection.Left;
                        }

                        // Retreating has the highest priority in the chain, but it also needs the
                        // attack cooldown to be ready.
                        if (needRetreat && cdts.AttackCDT <= 0)
                        {
                            // The current tile's contents are copied and passed to GetTile
                            // together with the destination. Its bool result decides whether the
                            // retreat goes ahead.
                            MyData md;
                            md.content = board.tiles[moving.posX, moving.posY].content;
                            md.refGaOb = board.tiles[moving.posX, moving.posY].refGaOb;
                            md.typeContent = board.tiles[moving.posX, moving.posY].typeContent;

                            bool moveRetreat = board.GetTile(retreatTile.First, retreatTile.Second, md);
                            if (moveRetreat)
                            {
                                // The Retreat coroutine clears the old tile and slides the
                                // character over, while Attack3 plays.
                                StartCoroutine(Retreat(retreatTile));
                                animador.SetTrigger("Attack3");
                                cdts.AttackCDT = 1.0f;
                                retreatCDCounter = retreatCooldown;
                            }
                            else
                            {
                                // A refused move still uses up the attack cooldown but retries
                                // after only 3 s instead of retreatCooldown.
                                cdts.AttackCDT = 1.0f;
                                retreatCDCounter = 3f;
                            }
                        }
                        else if (!wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Synchrony] && cdts.ThinkCDT <= 0)
                        {
                            // Synchrony opens a song and is chosen only when no song is active.
                            // Setting inmune here lasts until ExecuteSkill or CancelSync clears
                            // it.
                            inmune = true;

                            // Lower health means a shorter think cooldown. For example, hp 60 of
                            // 100 fails the 0.9 and 0.7 thresholds but passes 0.5, giving 3.0 s.
                            if (stats.hp > stats.hpMax * 0.9f)
                            {
                                cdts.ThinkCDT = 6.5f;
                            }
                            else if (stats.hp > stats.hpMax * 0.7f)
                            {
                                cdts.ThinkCDT = 5.0f;
                            }
                            else if (stats.hp > stats.hpMax * 0.5f)
                            {
                                cdts.ThinkCDT = 3.0f;
                            }
                            else
                            {
                                cdts.ThinkCDT = 1.5f;
                            }

                            // The stored skill is read later by Sing, AriaLoop, ExecuteSkill and
                            // CancelSync. The animator parameter starts the matching animation.
                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Synchrony;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Synchrony);
                        }
                        else if (imEnemy && wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.BlueWind] && cdts.ThinkCDT <= 0)
                        {
                            // The BlueWind skill is only available to an enemy instance during an
                            // active song, and it sets a longer 5 s think cooldown.
                            inmune = true;
                            cdts.ThinkCDT = 5;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.BlueWind;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.BlueWind);
                        }
                        else if (skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.ArrowRain] && cdts.AttackCDT <= 0)
                        {
                            // ArrowRain is tried whether or not a song is active and uses the
                            // attack cooldown rather than the think cooldown.
                            inmune = true;
                            cdts.AttackCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.ArrowRain;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.ArrowRain);
                        }
                        else if (wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Anguish] && cdts.ThinkCDT <= 0)
                        {
                            // The remaining song skills are tried in this fixed order, so when
                            // several are usable the earliest one wins. Each of them sets the
                            // think cooldown to 0.5 s.
                            inmune = true;
                            cdts.ThinkCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Anguish;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Anguish);
                        }
                        else if (imEnemy && wasSongSynced && notSeducedSong && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Seduction] && cdts.ThinkCDT <= 0)
                        {
                            // Seduction is additionally blocked while any active ally is already
                            // seduced or dead, as computed in notSeducedSong.
                            inmune = true;
                            cdts.ThinkCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Seduction;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Seduction);
                        }
                        else if (imEnemy && wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Pacification] && cdts.ThinkCDT <= 0)
                        {
                            inmune = true;
                            cdts.ThinkCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Pacification;
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Pacification);
                        }
                        else if (wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Nana] && cdts.ThinkCDT <= 0)
                        {
                            inmune = true;
                            cdts.ThinkCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Nana;
                            Debug.Log("----------------------- START EXECUTING SKILL " + skill + "---------------");
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Nana);
                        }
                        else if (wasSongSynced && skillSet.usableSkill[(int)ArdaliaSkills.ArdaliaSkillset.Pain] && cdts.ThinkCDT <= 0)
                        {
                            inmune = true;
                            cdts.ThinkCDT = 0.5f;

                            skill = (int)ArdaliaSkills.ArdaliaSkillset.Pain;
                            Debug.Log("----------------------- START EXECUTING SKILL " + skill + "---------------");
                            animador.SetInteger("Skill", (int)ArdaliaSkills.ArdaliaSkillset.Pain);
                        }
                        else if (moving.posX != moving.target.moving.posX && moving.posY != moving.target.moving.posY)
                        {
                            // The character repositions only when it shares neither the row nor
                            // the column with the target; sharing either one lets it shoot.
                            moving.AICharacterMoveToSameRow();
                        }
                        else if (cdts.AttackCDT <= 0)
                        {
                            // A charged shot replaces a normal one whenever its 15 s timer has run
                            // out. Both kinds set the attack cooldown to 0.5 s.
                            if (powerfulShotCD <= 0)
                            {
                                FlipCharacter(attackDirection);
                                animador.SetTrigger("Attack2");
                                powerfulShotCD = 15;
                                cdts.AttackCDT = 0.5f;
                            }
                            else
                            {
                                FlipCharacter(attackDirection);
                                animador.SetTrigger("Attack");
                                cdts.AttackCDT = 0.5f;
                            }
                        }
                    }
                }
            }
        }
        else if (moving.covering) //Retira la guardia en caso de que la rompan.
        {
            // This branch is reached only when a target exists and the character is busy. A broken
            // guard (guardCounter at or above guardMax) drops the guard and caps GuardCDT at 10,
            // which also triggers the other branch on later passes.
            if (stats.guardCounter >= stats.guardMax)
            {
                moving.covering = false;
                animador.SetBool("Guard", false);
                cdts.GuardCDT = Math.Min(cdts.GuardCDT, 10f);
            }
            else if (cdts.GuardCDT <= 10f)
            {
                // A guard that is not broken is dropped once GuardCDT is 10 or less; for example,
                // 14 keeps the guard up.
                moving.covering = false;
                animador.SetBool("Guard", false);
            }
        }
    }

    /// <summary>
    /// Applies the stored skill to the current target through the skill set, then clears the
    /// animator's Skill value, the inmune flag and the stored skill. SynchSuccess is set to true
    /// even when no skill was stored.
    /// </summary>
    public void ExecuteSkill()
    {
        if (skill >= 0)
        {
            Debug.Log("Executing Skill: " + skill);
            skillSet.ExecuteSkill(skill, 0, moving.target);
            animador.SetInteger("Skill", -1);
            inmune = false;
            skill = -1;
        }

        animador.SetBool("SynchSuccess", true);
    }

    public void ExecuteBasicAttack()
    {
        // The projectile spawns at the spawn point, is parented to the board and travels in the
        // attackDirection stored by the most recent decision pass.
        GameObject projectileIns = Instantiate(projectilePrefab, projectileSpawnPoint.transform.position, Quaternion.identity);
        projectileIns.transform.SetParent(board.gameObject.transform);
        projectileIns.GetComponent<ArdaliaProjectile>().board = board;
        projectileIns.GetComponent<ArdaliaProjectile>().attacker = this;
        projectileIns.GetComponent<ArdaliaProjectile>().ArdaliaPowerfulShot = false;
        projectileIns.GetComponent<ArdaliaProjectile>().projectileDirection = attackDirection;
    }

    /// <summary>
    /// Same as ExecuteBasicAttack, except that the projectile is flagged as a charged shot.
    /// </summary>
    public void ExecutePowerfulShot()
    {
        GameObject projectileIns = Instantiate(projectilePrefab, projectileSpawnPoint.transform.position, Quaternion.identity);
        projectileIns.transform.SetParent(board.gameObject.transform);
        projectileIns.GetComponent<ArdaliaProjectile>().board = board;
        projectileIns.GetComponent<ArdaliaProjectile>().attacker = this;
        projectileIns.GetComponent<ArdaliaProjectile>().ArdaliaPowerfulShot = true;
        projectileIns.GetComponent<ArdaliaProjectile>().projectileDirection = attackDirection;
    }

    /// <summary>
    /// Starts the music and sound for the stored skill, then always starts AriaLoop. ArrowRain
    /// plays nothing here.
    /// </summary>
    public void Sing()
    {
        switch (skill)
        {
            case (int)ArdaliaSkills.ArdaliaSkillset.Synchrony:
                {
                    aria_sincroniaM();
                    aria_sincroniaSFX();
                    SelloMoradoSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.Pain:
                {
                    aria_dolorM();
                    aria_dolorSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.Nana:
                {
                    aria_nanaM();
                    aria_nanaSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.Pacification:
                {
                    aria_pacificacionM();
                    aria_pacificacionSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.Seduction:
                {
                    aria_seduccionM();
                    aria_seduccionSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.Anguish:
                {
                    aria_angustiaM();
                    aria_angustiaSFX();
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.ArrowRain:
                {
                    //ex-flecha
                    break;
                }
            case (int)ArdaliaSkills.ArdaliaSkillset.BlueWind:
                {
                    ar_ultimaM();
                    ar_ultimaSFX();
                    break;
                }
        }

        // AriaLoop reads skill when it starts, so the stored value must still be set at this
        // point.
        StartCoroutine(AriaLoop(this));
    }

    /// <summary>
    /// Waits a time chosen by the numeric skill value, then fires ContinueAria on the given
    /// controller's animator. The wait uses scaled frame time, so pausing time scale stretches it.
    /// </summary>
    private IEnumerator AriaLoop(CharacterController ardalia)
    {
        float timeToWait = 0f;
        float timeCounter = 0f;

        switch (skill)
        {
            case 0:
                timeToWait = 0.5f;
                break;
            case 1:
                timeToWait = 4f;
                break;
            case 2:
                timeToWait = 4f;
                break;
            case 3:
                timeToWait = 3f;
                break;
            case 4:
                timeToWait = 4.5f;
                break;
            case 5:
                timeToWait = 2.5f;
                break;
            case 6:
                timeToWait = 5.5f;
                break;
            case 7:
                timeToWait = 5.5f;
                GetComponent<ArdaliaVignetteUltimate>().StartVignetting();
                break;
            default:
                timeToWait = 0.5f;
                break;
        }

        // For values 0 to 5, the aria visual lasts one second longer than the wait; value 3 gives
        // a 3 s wait and a 4 s visual. Value 7 uses visual slot 6 for 6.5 s, and value 6 changes
        // no visual.
        if (skill < 6 && skill >= 0)
        {
            ((ArdaliaSkillsVFX)skillVFX).ChangeAria(skill, timeToWait + 1f);
        }
        else if (skill == 7)
        {
            ((ArdaliaSkillsVFX)skillVFX).ChangeAria(6, 6.5f);
        }

        while (timeCounter < timeToWait)
        {
            timeCounter += Time.deltaTime;
            yield return null;
        }

        // The trigger is set through the parameter rather than this instance's own animator.
        ardalia.animador.SetTrigger("ContinueAria");
    }

    /// <summary>
    /// Called from ArdaliaGongController.UseMachine when a gong that is not activated is struck. It
    /// interrupts the current song and puts both gongs on cooldown.
    /// </summary>
    public void CancelSync(CharacterController attacker)
    {
        inmune = false;

        if (skill == 7)
        {
            // Interrupting skill value 7 stuns this character's own tile for 5 s through
            // tileEffect, credited to the gong's attacker, and ends the ultimate's animation and
            // vignette.
            board.tileEffect(moving.posX, moving.posY, attacker, CharacterConds.enumsStatus.stunned, 0f, 0f, 5f);
            animador.SetBool("SynchSuccess", false);
            animador.SetInteger("Skill", -1);
            GetComponent<ArdaliaVignetteUltimate>().StopVignetting();
        }
        else if (skillSet.syncedTargets != null && skillSet.syncedTargets.Count > 0)
        {
            // Any other interruption during an active song only plays the damaged reaction.
            animador.SetTrigger("Damaged");
        }

        // Song audio fades out over 0.25 s rather than stopping abruptly.
        AriasAudioOFF();

        // Both gongs are refreshed, not only the one that was struck. Each gong's RefreshCD sets
        // activated and counts usabilityCD down, and while activated a strike shows the disabled
        // message instead of cancelling again.
        if (gong1Instance != null)
        {
            gong1Instance.GetComponent<ArdaliaGongController>().RefreshCD();
        }

        if (gong2Instance != null)
        {
            gong2Instance.GetComponent<ArdaliaGongController>().RefreshCD();
        }

        // The skill set drops its own sync state last, after the animator, audio and gongs have
        // been updated.
        skillSet.CancelSync();
    }

    /// <summary>
    /// Moves the character along its row to the chosen column over about 0.5 s.
    /// </summary>
    private IEnumerator Retreat(Pair<int, int> targetTile)
    {
        float timeToReachTarget = 0.5f;

        // The old tile is cleared before moving.
        board.tiles[moving.posX, moving.posY].content = string.Empty;
        board.tiles[moving.posX, moving.posY].refGaOb = null;
        board.tiles[moving.posX, moving.posY].typeContent = string.Empty;

        float timeMoving = 0f;
        GameObject objectToMove = this.gameObject;
        // posX changes immediately, so board logic sees the new column before the slide finishes.
        moving.posX = targetTile.First;
        Vector3 destination = new Vector3(board.udW * targetTile.First, Constantes.VALOR_EJE_Y, board.udH * moving.posY);

        while (objectToMove.transform.position != destination)
        {
            // The Lerp factor grows by deltaTime / 0.5 each frame. Once it reaches 1, Lerp returns
            // the destination exactly and the loop ends, so the slide lasts about 0.5 s.
            timeMoving += Time.deltaTime / timeToReachTarget;
            objectToMove.transform.position = Vector3.Lerp(objectToMove.transform.position, destination, timeMoving);

            yield return null;
        }
    }

    // ---------------------------- SoundFX -------------------------------

    public void DisparoTripleSFX()
    {
        // Each sound method checks that its audio source reference is non-null and not destroyed,
        // using Unity's object truth test, before handing it to audioPSW.
        if (AudioBattle.baudio.ar_disparo_triple)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_disparo_triple, true);
        }
    }

    public void DisparoPoderosoSFX()
    {
        if (AudioBattle.baudio.ar_disparo_poderoso)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_disparo_poderoso, true);
        }
    }

    public void aria_sincroniaSFX()
    {
        if (AudioBattle.baudio.aria_sincronia)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_sincronia, true);
        }
    }

    public void aria_dolorSFX()
    {
        if (AudioBattle.baudio.aria_dolor)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_dolor, true);
        }
    }

    public void aria_nanaSFX()
    {
        if (AudioBattle.baudio.aria_nana)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_nana, true);
        }
    }

    public void aria_pacificacionSFX()
    {
        if (AudioBattle.baudio.aria_pacificacion)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_pacificacion, true);
        }
    }

    public void aria_seduccionSFX()
    {

    }

    public void aria_angustiaSFX()
    {
        if (AudioBattle.baudio.aria_angustia)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_angustia, true);
        }
    }

    public void ar_ultimaSFX()
    {
        if (AudioBattle.baudio.ar_ultima)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_ultima, true);
        }
    }


    //---------------------------MUSIC
    public void aria_sincroniaM()
    {
        // Music tracks follow the same pattern as the sound effects: each plays only if its source
        // reference is valid.
        if (AudioBattle.baudio.aria_sincroniaM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_sincroniaM, true);
        }
    }
    public void aria_dolorM()
    {
        if (AudioBattle.baudio.aria_dolorM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_dolorM, true);
        }
    }

    public void aria_nanaM()
    {
        if (AudioBattle.baudio.aria_nanaM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_nanaM, true);
        }

    }
    public void aria_pacificacionM()
    {
        if (AudioBattle.baudio.aria_pacificacionM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_pacificacionM, true);
        }

    }

    public void aria_seduccionM()
    {
        if (AudioBattle.baudio.aria_seduccionM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_seduccionM, true);
        }
    }

    public void aria_angustiaM()
    {
        if (AudioBattle.baudio.aria_angustiaM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.aria_angustiaM, true);
        }

    }

    public void ar_ultimaM()
    {
        if (AudioBattle.baudio.ar_ultimaM)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_ultimaM, true);
        }

    }

    //----------------------------

    public void LluviaFlecha1SFX()
    {
        if (AudioBattle.baudio.ar_lluvia_flecha1)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_lluvia_flecha1, true);
        }

    }

    public void LluviaFlecha2SFX()
    {
        if (AudioBattle.baudio.ar_lluvia_flecha2)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_lluvia_flecha2, true);
        }

    }

    public void LluviaFlecha3SFX()
    {
        if (AudioBattle.baudio.ar_lluvia_flecha3)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_lluvia_flecha3, true);
        }
    }

    public void LluviaFlechaCompletasSFX()
    {
        if (AudioBattle.baudio.ar_lluvia_flecha_completas)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_lluvia_flecha_completas, true);
        }

    }

    public void SelloMoradoSFX()
    {
        if (AudioBattle.baudio.ar_sello_morado)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.ar_sello_morado, true);
        }
    }

    /// <summary>
    /// Only sources that are currently playing get a fade. Each fade runs as a coroutine on this
    /// component, so it stops if this object is disabled or destroyed.
    /// </summary>
    public void AriasAudioOFF()
    {
        if (AudioBattle.baudio.aria_dolor && AudioBattle.baudio.aria_dolor.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_dolor, 0.25f));
        }

        if (AudioBattle.baudio.aria_dolorM && AudioBattle.baudio.aria_dolorM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_dolorM, 0.25f));
        }

        if (AudioBattle.baudio.aria_angustia && AudioBattle.baudio.aria_angustia.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_angustia, 0.25f));
        }

        if (AudioBattle.baudio.aria_angustiaM && AudioBattle.baudio.aria_angustiaM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_angustiaM, 0.25f));
        }

        if (AudioBattle.baudio.aria_nana && AudioBattle.baudio.aria_nana.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_nana, 0.25f));
        }

        if (AudioBattle.baudio.aria_nanaM && AudioBattle.baudio.aria_nanaM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_nanaM, 0.25f));
        }

        if (AudioBattle.baudio.aria_pacificacion && AudioBattle.baudio.aria_pacificacion.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_pacificacion, 0.25f));
        }

        if (AudioBattle.baudio.aria_pacificacionM && AudioBattle.baudio.aria_pacificacionM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_pacificacionM, 0.25f));
        }

        if (AudioBattle.baudio.aria_seduccion && AudioBattle.baudio.aria_seduccion.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_seduccion, 0.25f));
        }

        if (AudioBattle.baudio.aria_seduccionM && AudioBattle.baudio.aria_seduccionM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.aria_seduccionM, 0.25f));
        }

        if (AudioBattle.baudio.ar_ultima && AudioBattle.baudio.ar_ultima.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.ar_ultima, 0.25f));
        }

        if (AudioBattle.baudio.ar_ultimaM && AudioBattle.baudio.ar_ultimaM.isPlaying)
        {
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.ar_ultimaM, 0.25f));
        }
    }
}
