/*
 * Runs the five skills of the Sphrinx boss, each gated by a per-skill cooldown that a coroutine on
 * the actor counts down every frame. ExecuteSkill maps an integer to a skill, and each skill
 * either acts immediately or starts coroutines that move the actor, deal tile damage, apply
 * conditions or spawn falling rocks. Skills share the usableSkill and currentSkillCooldown arrays
 * by index, so a skill that fires sets its flag to false and its cooldown to 30 seconds. The boss
 * variant of Rest flies higher, triggers a rock rain on random tiles and jumps to a new position
 * before landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SphrinxSkills : Skill
{
    /// <summary>
    /// Member order matters: ExecuteSkill casts the incoming int to this enum, and each skill uses
    /// its ordinal as the index into usableSkill and currentSkillCooldown.
    /// </summary>
    public enum SphrinxSkillset
    {
        Rest,
        TripleTornado,
        Coleptero,
        ObligedLevitation,
        Scream
    }

    /// <summary>
    /// Handle to the running SphrinxPasive coroutine, kept so ResetCombat can stop the cooldown
    /// countdown.
    /// </summary>
    private Coroutine sphrinxPasiveSkill;
    /// <summary>
    /// Set on every ExecuteSkill call and read by ObligedLevitation to choose between marking a
    /// target and lifting it.
    /// </summary>
    private int skillModifier;

    /// <summary>
    /// Sizes both cooldown arrays and matches the five enum members.
    /// </summary>
    int skillsCount = 5;

    // Variables para skills
    List<Pair<int, int>> arrowRainTiles;

    // CoroutineRefs
    private Coroutine arrowRainFindTiles;

    public SphrinxSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        SetEnemySkillPower(skillsCount);
        currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so each skill starts with
            // a whole-second delay from 0 to 9.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }

        usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
        {
            // Only a skill whose starting delay rolled 0 is usable at once; the rest unlock
            // through SphrinxPasive.
            usableSkill[i] = currentSkillCooldown[i] <= 0;
        }

        isPerformingSkill = false;

        // Starts the countdown coroutine on the actor, so the actor must already be assigned
        // above.
        StartCombat();
    }

    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        SphrinxSkillset skillset = (SphrinxSkillset)skill;

        // Stored before the switch because ObligedLevitation reads the field, not a parameter.
        this.skillModifier = skillModifier;

        if (board != null && actor != null)
        {
            switch (skillset)
            {
                case SphrinxSkillset.Rest:
                    Rest();
                    break;

                case SphrinxSkillset.TripleTornado:
                    TripleTornado();
                    break;

                case SphrinxSkillset.Coleptero:
                    Coleptero();
                    break;

                case SphrinxSkillset.ObligedLevitation:
                    ObligedLevitation();
                    break;

                case SphrinxSkillset.Scream:
                    Scream();
                    break;

                default:
                    break;
            }

            // True only means board and actor exist, not that a skill fired; a skill on cooldown
            // or an unknown value still returns true.
            return true;
        }

        return false;
    }

    public override void ResetCombat()
    {
        actor.StopCoroutine(sphrinxPasiveSkill);
    }

    public override void StartCombat()
    {
        sphrinxPasiveSkill = actor.StartCoroutine(SphrinxPasive());
    }

    private IEnumerator SphrinxPasive()
    {
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    // A skill unlocks once its cooldown drops strictly below zero, so a 30-second
                    // cooldown frees the skill about 30 seconds later.
                    currentSkillCooldown[i] -= Time.deltaTime;
                    if (currentSkillCooldown[i] < 0)
                    {
                        usableSkill[i] = true;
                    }
                }
            }

            // Yielding null resumes next frame, which makes Time.deltaTime the real time elapsed
            // per iteration.
            yield return null;
        }
    }

    // Skills

    private void Rest()
    {
        if (usableSkill[0])
        {
            if (actor != null && board != null)
            {
                actor.inmune = true;
                actor.StartCoroutine(FlyAway(5));
                usableSkill[0] = false;
                currentSkillCooldown[0] = 30f;
            }
        }
        else
        {
            // Setting the animator's Skill integer to -1 ends the skill animation when the skill
            // could not run.
            actor.animador.SetInteger("Skill", -1);
        }
    }

    IEnumerator FlyAway(float height)
    {
        Vector3 currentPosition = actor.transform.position;
        Vector3 targetPosition = new Vector3(actor.transform.position.x, actor.transform.position.y + height, actor.transform.position.z);
        float timeToReachSky = 2;
        float timeToComeBack = 1f;
        float timeMoving = 0;

        (actor as SphrinxController).flying = true;
        while (actor.transform.position != targetPosition)
        {
            // timeMoving grows by 1 per timeToReachSky seconds, so after 2 seconds Lerp's t
            // reaches 1, returns exactly targetPosition and the loop exits.
            timeMoving += Time.deltaTime / timeToReachSky;
            actor.transform.position = Vector3.Lerp(actor.transform.position, targetPosition, timeMoving);

            yield return null;
        }

        // Immunity is lifted only around the heal call and restored before the descent.
        actor.inmune = false;
        // Heals the smaller of half max HP and the missing HP, e.g. hpMax 100 and hp 80 gives
        // min(50, 20) = 20.
        float rawHeal = Mathf.Min(actor.stats.hpMax / 2, actor.stats.hpMax - actor.stats.hp);
        board.TileRawHeal(actor.moving.posX, actor.moving.posY, rawHeal, actor);
        actor.inmune = true;

        timeMoving = 0;
        while (actor.transform.position != currentPosition)
        {
            timeMoving += Time.deltaTime / timeToComeBack;
            actor.transform.position = Vector3.Lerp(actor.transform.position, currentPosition, timeMoving);

            yield return null;
        }

        actor.animador.SetInteger("Skill", -1);
        actor.inmune = false;
        (actor as SphrinxController).flying = false;
    }

    private void TripleTornado()
    {
        if (usableSkill[1])
        {
            // Only consumes the cooldown; no other effect happens here.
            usableSkill[1] = false;
            currentSkillCooldown[1] = 30f;
        }
    }

    private void Coleptero()
    {
        if (usableSkill[2])
        {
            actor.StartCoroutine(ColepteroCoroutine());
            usableSkill[2] = false;
            currentSkillCooldown[2] = 30f;
        }
    }

    IEnumerator ColepteroCoroutine()
    {
        float timeDuration = 3f;
        float ticks = 0.5f;
        float currentDuration = 0;
        float currentTick = 0;

        while (currentDuration < timeDuration)
        {
            // The target tiles are recomputed every frame, so a tick hits whatever EffectSquare(1)
            // returns at that moment.
            List<Pair<int, int>> targetTiles = EffectSquare(1);

            // With a 0.5-second tick over a 3-second duration, damage lands about five or six
            // times. Resetting to 0 drops any overshoot past 0.5.
            if (currentTick >= ticks)
            {
                for (int i = 0; i < targetTiles.Count; i++)
                {
                    // Deals 2 damage per tile in the area, with signArea marking each tile.
                    board.tileDamage(targetTiles[i].First, targetTiles[i].Second, actor, 2, true, CharacterStats.DamageTypes.none, false, false);
                    board.signArea(targetTiles[i].First, targetTiles[i].Second, 0.5f, 1);
                }
                currentTick = 0;
            }

            currentDuration += Time.deltaTime;
            currentTick += Time.deltaTime;
            yield return null;
        }
    }

    private void ObligedLevitation()
    {
        if (usableSkill[3])
        {
            // A modifier of 0 applies a 5-duration levitation to the adjacent tile in the facing
            // direction; any other modifier runs the lift coroutine.
            if (skillModifier == 0)
            {
                GameObject target = null;
                if (actor.moving.facingRight)
                {
                    target = board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
                    board.tileEffect(actor.moving.posX + 1, actor.moving.posY, actor, CharacterConds.enumsStatus.levitation, 0, 0, 5);
                    board.signArea(actor.moving.posX + 1, actor.moving.posY, 1f, 1);
                }
                else
                {
                    target = board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
                    board.tileEffect(actor.moving.posX - 1, actor.moving.posY, actor, CharacterConds.enumsStatus.levitation, 0, 0, 5);
                    board.signArea(actor.moving.posX - 1, actor.moving.posY, 1f, 1);
                }

                // If nobody stood in the tile, the cooldown is taken now. If someone did, the
                // skill stays usable so a later call with a nonzero modifier can lift them, and
                // that branch takes the cooldown.
                if (target == null)
                {
                    actor.animador.SetInteger("Skill", -1);
                    usableSkill[3] = false;
                    currentSkillCooldown[3] = 30f;
                }
            }
            else
            {
                actor.StartCoroutine(ObligedLevitationGoUp());
                usableSkill[3] = false;
                currentSkillCooldown[3] = 30f;
            }
        }
    }

    IEnumerator ObligedLevitationGoUp()
    {
        float timeToGoUp = 1.5f;
        float timeMoving = 0;
        float timeToGoBack = 0.5f;
        float timeToReachTarget = 0.5f;
        Vector3 myInitialPosition = actor.transform.position;

        // The target is looked up again here because the coroutine starts in a later call than the
        // levitation mark.
        GameObject target = null;
        if (actor.moving.facingRight)
        {
            target = actor.board.GetCharacterInTile(actor.moving.posX + 1, actor.moving.posY);
        }
        else
        {
            target = actor.board.GetCharacterInTile(actor.moving.posX - 1, actor.moving.posY);
        }
        
        // The actor stays immune for the whole lift, including when no living target is found.
        actor.inmune = true;
        if (target != null && target.GetComponent<CharacterController>() != null && !target.GetComponent<CharacterController>().moving.death)
        {
            Vector3 targetPosition = new Vector3(target.transform.position.x, target.transform.position.y + 0.5f, target.transform.position.z);
            // The lift height is measured from the target's start, 6 units above it, not from the
            // actor.
            Vector3 finalPosition = new Vector3(target.transform.position.x, target.transform.position.y + 6f, target.transform.position.z);
            Vector3 targetInitialPosition = target.transform.position;

            while (actor.transform.position != targetPosition)
            {
                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.transform.position = Vector3.Lerp(actor.transform.position, targetPosition, timeMoving);

                yield return null;
            }

            timeMoving = 0;
            // Parenting the target to the actor carries it up during the rise without moving it
            // separately.
            target.transform.SetParent(actor.transform);
            while (actor.transform.position != finalPosition)
            {
                timeMoving += Time.deltaTime / timeToGoUp;
                actor.transform.position = Vector3.Lerp(actor.transform.position, finalPosition, timeMoving);

                yield return null;
            }

            // The target returns under the board before falling. The fall runs on the target's own
            // controller, so it proceeds while the actor flies back.
            target.transform.SetParent(board.gameObject.transform);
            target.GetComponent<CharacterController>().StartCoroutine(ObligedLevitationTargetFall(target, targetInitialPosition));
            actor.animador.SetInteger("Skill", -1);


            timeMoving = 0;
            while (actor.transform.position != myInitialPosition)
            {
                timeMoving += Time.deltaTime / timeToGoBack;
                actor.transform.position = Vector3.Lerp(actor.transform.position, myInitialPosition, timeMoving);

                yield return null;
            }
        }
        else
        {
            actor.animador.SetInteger("Skill", -1);
        }

        actor.inmune = false;
    }

    IEnumerator ObligedLevitationTargetFall(GameObject target, Vector3 finalPosition)
    {
        float timeToFall = 0.5f;
        float timeMoving = 0;
        
        while (target.transform.position != finalPosition)
        {
            timeMoving += Time.deltaTime / timeToFall;
            target.transform.position = Vector3.Lerp(target.transform.position, finalPosition, timeMoving);

            yield return null;
        }

        // Damage of 3 blunt hits the target's logical tile once it is back at its start position,
        // and the levitation condition is cleared afterwards.
        board.tileDamage(target.GetComponent<CharacterController>().moving.posX, target.GetComponent<CharacterController>().moving.posY, actor, 3, true, CharacterStats.DamageTypes.blunt, true, false);
        board.signArea(target.GetComponent<CharacterController>().moving.posX, target.GetComponent<CharacterController>().moving.posY, 1.5f, 1);
        target.GetComponent<CharacterController>().conds.stopEffect(CharacterConds.enumsStatus.levitation);
    }

    private void Scream()
    {
        if (usableSkill[4])
        {
            if (board != null)
            {
                // Living allies get weakness with power 10 for 15 seconds; null or dead entries
                // are skipped.
                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null && !board.activeAllies[i].moving.death)
                    {
                        board.tileEffect(board.activeAllies[i].moving.posX, board.activeAllies[i].moving.posY, actor, CharacterConds.enumsStatus.weakness, 10, 0, 15f);
                    }
                }
            }
            
            // The cooldown is taken even when board is null and nothing was applied.
            usableSkill[4] = false;
            currentSkillCooldown[4] = 30f;
        }
    }

    //Skills Boss

    public void BossRest()
    {
        if (usableSkill[0])
        {
            if (actor != null && board != null)
            {
                actor.inmune = true;
                Debug.Log("SPHRINX BOSS REST");
                // Same pattern as Rest but with a height of 15 and a rock rain instead of a heal.
                actor.StartCoroutine(BossFlyAway(15));
                usableSkill[0] = false;
                currentSkillCooldown[0] = 30f;
            }
        }
        else
        {
            actor.animador.SetInteger("Skill", -1);
        }
    }

    IEnumerator BossFlyAway(float height)
    {
        Vector3 targetPosition = new Vector3(actor.transform.position.x, actor.transform.position.y + height, actor.transform.position.z);
        float timeToReachSky = 2;
        float timeToComeBack = 1f;
        float timeMoving = 0;

        while (actor.transform.position != targetPosition)
        {
            timeMoving += Time.deltaTime / timeToReachSky;
            actor.transform.position = Vector3.Lerp(actor.transform.position, targetPosition, timeMoving);

            yield return null;
        }

        actor.inmune = false;

        // FallingRocks only starts a coroutine, so rocks spawn over later frames while the jump
        // below proceeds.
        FallingRocks();
        actor.inmune = true;

        actor.animador.SetInteger("Skill", -1);

        (actor as SphrinxController).BossJumpToPosition();
        // Waits for the controller's jump to finish, signalled by its jumpMovement handle becoming
        // null.
        while ((actor as SphrinxController).jumpMovement != null)
        {
            yield return null;
        }

        timeMoving = 0;
        // The landing point is computed after the jump, so the actor descends by the same height
        // above its new position.
        Vector3 finalPosition = new Vector3(actor.transform.position.x, actor.transform.position.y - height, actor.transform.position.z);
        while (actor.transform.position != finalPosition)
        {
            timeMoving += Time.deltaTime / timeToComeBack;
            actor.transform.position = Vector3.Lerp(actor.transform.position, finalPosition, timeMoving);

            yield return null;
        }

        actor.inmune = false;
    }

    private void FallingRocks()
    {
        if(board != null)
        {
            actor.StartCoroutine(RockRain());
        }
    }

    private IEnumerator RockRain()
    {
        // GetRockRainTiles always yields at least once before clearing this field (count is 42),
        // so the assignment here completes before the null it waits for.
        arrowRainFindTiles = actor.StartCoroutine(GetRockRainTiles(42));
        while (arrowRainFindTiles != null)
        {
            yield return null;
        }

        for (int i = 0; i < arrowRainTiles.Count; i++)
        {
            // Each rock gets a random delay between 0 and 0.9, and one rock spawns per frame.
            float rnd = Random.Range(0f, 0.9f);
            // Tile X is scaled by udH and tile Y by udW onto the world x and z axes, with rocks
            // spawning at a fixed height of 114.07.
            Vector3 spawnPosition = new Vector3(arrowRainTiles[i].First * board.udH, 114.07f, arrowRainTiles[i].Second * board.udW);
            GameObject rock = MonoBehaviour.Instantiate(((SphrinxController)actor).bossFallingRocksPrefab, spawnPosition, Quaternion.identity);
            rock.GetComponent<OdritumBossFallingRockController>().posX = arrowRainTiles[i].First;
            rock.GetComponent<OdritumBossFallingRockController>().posY = arrowRainTiles[i].Second;
            rock.GetComponent<OdritumBossFallingRockController>().odritumBoss = actor;
            rock.GetComponent<OdritumBossFallingRockController>().board = board;
            rock.GetComponent<OdritumBossFallingRockController>().waitTime = rnd;
            yield return null;
        }
        
        arrowRainTiles = new List<Pair<int, int>>();
    }

    private IEnumerator GetRockRainTiles(int count)
    {
        arrowRainTiles = new List<Pair<int, int>>();
        bool tileFound = false;
        // One random tile is tried per frame, and duplicates are discarded and retried. The board
        // needs at least count tiles (tilesX × tilesY ≥ 42) or the loop never finishes.
        while (arrowRainTiles.Count < count)
        {
            int posX = Random.Range(0, board.tilesX);
            int posY = Random.Range(0, board.tilesY);

            for (int i = 0; i < arrowRainTiles.Count; i++)
            {
                if (arrowRainTiles[i].First == posX && arrowRainTiles[i].Second == posY)
                {
                    tileFound = true;
                }
            }

            if (!tileFound)
            {
                arrowRainTiles.Add(new Pair<int, int>(posX, posY));
            }
            else
            {
                // Resets the flag so the next candidate is checked fresh.
                tileFound = false;
            }

            yield return null;
        }

        // Clearing the handle is the signal that RockRain polls to start spawning.
        arrowRainFindTiles = null;
    }
}
