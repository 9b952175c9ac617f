/*
 * Runs the Valvathos enemy's five skills. ExecuteSkill turns an integer into a ValvathosSkillset
 * value and calls the matching method, which acts only if that skill's flag in usableSkill is set.
 * A skill that fires clears its flag and writes a cooldown in seconds into currentSkillCooldown.
 * The coroutine that StartCombat starts on the actor counts those values down each frame and sets
 * the flags again. Both arrays follow the enum's order, so index 0 is HyperShot and index 4 is
 * Repair. The element-dependent code casts actor to ValvathosController, so actor must be one or
 * the cast throws.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ValvathosSkills : Skill
{
    /// <summary>
    /// Size of both per-skill arrays; it must match the number of ValvathosSkillset values, because
    /// each skill method reads a fixed index.
    /// </summary>
    private int skillsCount = 5;
    public ValvathosSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so each skill starts with
            // a whole-number delay from 0 to 9 seconds.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }
        SetEnemySkillPower(skillsCount);
        usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
        {
            // Only a skill whose drawn delay is exactly 0 starts ready; a delay of 7 becomes
            // usable after about 7 seconds of passive countdown.
            usableSkill[i] = currentSkillCooldown[i] <= 0;
        }
        isPerformingSkill = false;
        // This call must come after actor is assigned, because the countdown coroutine runs on the
        // actor.
        StartCombat();
    }
    /// <summary>
    /// Returns false for every skill index and changes no state.
    /// </summary>
    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }
    /// <summary>
    /// Callers pass these values to ExecuteSkill as ints, and each skill method uses the array
    /// index equal to its position here, so the order has to stay in step with those indices.
    /// </summary>
    public enum ValvathosSkillset
    {
        HyperShot,
        ElementalGround,
        DoubleRail,
        SelfDestruction,
        Repair,
    }
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        // An integer outside 0 to 4 matches no case below, so no skill runs, yet the method still
        // returns true.
        ValvathosSkillset chosenSkill = (ValvathosSkillset)skill;
        if (board != null && actor != null)
        {
            switch (chosenSkill)
            {
                case ValvathosSkillset.HyperShot:
                    HyperShot();
                    break;
                case ValvathosSkillset.ElementalGround:
                    ElementalGround();
                    break;
                case ValvathosSkillset.DoubleRail:
                    DoubleRail();
                    break;
                case ValvathosSkillset.SelfDestruction:
                    SelfDestruction();
                    break;
                case ValvathosSkillset.Repair:
                    Repair();
                    break;
            }
            // True means only that board and actor were present; a skill still on cooldown does
            // nothing and also returns true.
            return true;
        } else
        {
            return false;
        }
    }
    /// <summary>
    /// Handle of the countdown coroutine, kept so that ResetCombat can stop what StartCombat began.
    /// </summary>
    Coroutine valvathosPasiveSkill;
    public override void ResetCombat()
    {
        actor.StopCoroutine(valvathosPasiveSkill);
    }
    public override void StartCombat()
    {
        valvathosPasiveSkill = actor.StartCoroutine(ValvathosPasive());
    }
    /// <summary>
    /// Loops once per frame with no end. Each skill whose flag is clear loses Time.deltaTime from
    /// its cooldown and becomes usable once the value drops below zero. Because Unity hosts the
    /// coroutine on the actor, it also stops when the actor's GameObject is deactivated or
    /// destroyed.
    /// </summary>
    IEnumerator ValvathosPasive()
    {
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    currentSkillCooldown[i] -= Time.deltaTime;
                    // The test is strictly below zero: a cooldown of 5 at 60 frames per second
                    // returns the flag after a little over 300 frames.
                    if (currentSkillCooldown[i] < 0)
                    {
                        usableSkill[i] = true;
                    }
                }
            }
            yield return null;
        }
    }
    void HyperShot()
    {
        if (usableSkill[0])
        {
            GameObject chargedProjectile = null;
            // Picks the charged projectile for the current element; the None element uses the
            // lightning prefab.
            switch (((ValvathosController)actor).valvathosType)
            {
                case ValvathosTrapController.ValvathosTrapType.Fire:
                    chargedProjectile = ((ValvathosController)actor).chargedFireProjectilePrefab;
                    break;
                case ValvathosTrapController.ValvathosTrapType.Ice:
                    chargedProjectile = ((ValvathosController)actor).chargedIceProjectilePrefab;
                    break;
                case ValvathosTrapController.ValvathosTrapType.Lightning:
                    chargedProjectile = ((ValvathosController)actor).chargedLightningProjectilePrefab;
                    break;
                case ValvathosTrapController.ValvathosTrapType.None:
                    chargedProjectile = ((ValvathosController)actor).chargedLightningProjectilePrefab;
                    break;
            }
            if (chargedProjectile != null)
            {
                // Quaternion.Euler reads its vector as angles in degrees, so each branch gives a
                // one-degree rotation about a single axis. The travel direction reaches the
                // projectile separately, through projectileDirection below.
                Quaternion direction;
                if (((ValvathosController)actor).attackDirection == InputController.InputDirection.Up)
                {
                    direction = Quaternion.Euler(Vector3.forward);
                }
                else if (((ValvathosController)actor).attackDirection == InputController.InputDirection.Down)
                {
                    direction = Quaternion.Euler(Vector3.back);
                }
                else if (((ValvathosController)actor).attackDirection == InputController.InputDirection.Right)
                {
                    direction = Quaternion.Euler(Vector3.right);
                }
                else
                {
                    // Any attack direction other than Up, Down or Right is treated as Left.
                    direction = Quaternion.Euler(Vector3.left);
                }
                GameObject trapInstance = MonoBehaviour.Instantiate(chargedProjectile, actor.transform.position, direction);
                // Gives the projectile its owner and board and marks it as a hyper shot;
                // Projectile decides how these fields are used.
                trapInstance.GetComponent<Projectile>().attacker = actor;
                trapInstance.GetComponent<Projectile>().board = board;
                trapInstance.GetComponent<Projectile>().projectileDirection = ((ValvathosController)actor).attackDirection;
                trapInstance.GetComponent<Projectile>().valvathosHyperShot = true;
            }
            else
            {
                Debug.LogError("Valvathos doesn't have a projectile prefab to instantiate.");
            }
            // The 5-second cooldown is spent whether or not a prefab was found.
            usableSkill[0] = false;
            currentSkillCooldown[0] = 5;
        }
    }
    void ElementalGround()
    {
        if (usableSkill[1])
        {
            // Spawns the trap on the actor's current tile and gives it its grid coordinates,
            // element, owner and board. The trap is parented to the board transform and stored on
            // the controller as elementalGroundInstance.
            if (((ValvathosController)actor).valvathosTrap != null)
            {
                GameObject trapInstance = MonoBehaviour.Instantiate(((ValvathosController)actor).valvathosTrap, actor.transform.position, Quaternion.identity);
                trapInstance.GetComponent<ValvathosTrapController>().trapPositionX = ((ValvathosController)actor).moving.posX;
                trapInstance.GetComponent<ValvathosTrapController>().trapPositionY = ((ValvathosController)actor).moving.posY;
                trapInstance.GetComponent<ValvathosTrapController>().trapType = ((ValvathosController)actor).valvathosType;
                trapInstance.GetComponent<ValvathosTrapController>().actor = actor;
                trapInstance.GetComponent<ValvathosTrapController>().board = board;
                trapInstance.transform.SetParent(board.transform);
                ((ValvathosController)actor).elementalGroundInstance = trapInstance;
                usableSkill[1] = false;
                // The 60-second cooldown is set only when a trap spawns; if the prefab is null,
                // the skill stays usable and the error is logged on every call.
                currentSkillCooldown[1] = 60;
            }
            else
            {
                Debug.LogError("Valvathos trap is null.");
            }
        }
    }
    /// <summary>
    /// Counts DoubleRail calls within one use and resets after 20, so callers must execute the
    /// skill repeatedly for it to finish.
    /// </summary>
    int doubleRailCount = 0;
    void DoubleRail()
    {
        if (usableSkill[2] && board != null && actor != null && actor.moving != null)
        {
            // Only calls 0, 4, 8, 12 and 16 of each 20 fire a volley, giving five volleys per use;
            // the other calls only advance the counter.
            if (doubleRailCount % 4 == 0)
            {
                // TypeC enemies fire on both sides; other enemies fire only toward the side they
                // face.
                if (actor.moving.facingRight || actor.enemyType == CharacterController.EnemyType.TypeC)
                {
                    // Hits the five columns ahead on the rows just above and below the actor. At
                    // posX 3 and posY 2 that is x 4 to 8 on rows 3 and 1, each tile taking 2
                    // damage and being marked for 0.75.
                    for (int i = actor.moving.posX + 1; i <= actor.moving.posX + 5; i++)
                    {
                        board.tileDamage(i, actor.moving.posY + 1, actor, 2, true, CharacterStats.DamageTypes.none, false);
                        board.signArea(i, actor.moving.posY + 1, 0.75f, 1);
                        board.tileDamage(i, actor.moving.posY - 1, actor, 2, true, CharacterStats.DamageTypes.none, false);
                        board.signArea(i, actor.moving.posY - 1, 0.75f, 1);

                        // Random.Range with ints gives 0 to 99, so each test below is a 10%
                        // chance; one roll per column is shared by the upper and lower tile.
                        float effectProbability = Random.Range(0, 100);
                        GameObject characterUp = board.GetCharacterInTile(i, actor.moving.posY + 1);
                        GameObject characterDown = board.GetCharacterInTile(i, actor.moving.posY - 1);

                        // Status effects land only on characters whose typeCharacter is "P", while
                        // the damage above hits the tiles regardless of who stands there.
                        if (characterUp != null && characterUp.GetComponent<CharacterController>() != null && characterUp.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            CharacterController character = characterUp.GetComponent<CharacterController>();
                            // Fire burns with values 20, 0.5 and 15, Ice freezes for 5, and
                            // Lightning applies discharge for 10; the None element adds no effect.
                            switch (((ValvathosController)actor).valvathosType)
                            {
                                case ValvathosTrapController.ValvathosTrapType.Fire:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.burned, 20f, 0.5f, 15f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Ice:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.frozen, 0, 0, 5f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Lightning:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.discharge, 0, 0, 10);
                                    }
                                    break;
                            }
                        }
                        if (characterDown != null && characterDown.GetComponent<CharacterController>() != null && characterDown.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            CharacterController character = characterDown.GetComponent<CharacterController>();
                            switch (((ValvathosController)actor).valvathosType)
                            {
                                case ValvathosTrapController.ValvathosTrapType.Fire:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.burned, 20f, 0.5f, 15f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Ice:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.frozen, 0, 0, 5f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Lightning:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.discharge, 0, 0, 10);
                                    }
                                    break;
                            }
                        }
                    }
                }
                if (!actor.moving.facingRight || actor.enemyType == CharacterController.EnemyType.TypeC)
                {
                    // Mirror of the right-hand side, covering the five columns from posX-5 to
                    // posX-1; at posX 3 that is x -2 to 2.
                    for (int i = actor.moving.posX - 5; i < actor.moving.posX; i++)
                    {
                        board.tileDamage(i, actor.moving.posY + 1, actor, 2, true, CharacterStats.DamageTypes.none, false);
                        board.signArea(i, actor.moving.posY + 1, 0.75f, 1);
                        board.tileDamage(i, actor.moving.posY - 1, actor, 2, true, CharacterStats.DamageTypes.none, false);
                        board.signArea(i, actor.moving.posY - 1, 0.75f, 1);

                        // Same 10% per-column roll and element effects as the right-hand side.
                        float effectProbability = Random.Range(0, 100);
                        GameObject characterUp = board.GetCharacterInTile(i, actor.moving.posY + 1);
                        GameObject characterDown = board.GetCharacterInTile(i, actor.moving.posY - 1);

                        if (characterUp != null && characterUp.GetComponent<CharacterController>() != null && characterUp.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            CharacterController character = characterUp.GetComponent<CharacterController>();
                            switch (((ValvathosController)actor).valvathosType)
                            {
                                case ValvathosTrapController.ValvathosTrapType.Fire:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.burned, 20f, 0.5f, 15f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Ice:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.frozen, 0, 0, 5f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Lightning:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY + 1, actor, CharacterConds.enumsStatus.discharge, 0, 0, 10);
                                    }
                                    break;
                            }
                        }
                        if (characterDown != null && characterDown.GetComponent<CharacterController>() != null && characterDown.GetComponent<CharacterController>().typeCharacter == "P")
                        {
                            CharacterController character = characterDown.GetComponent<CharacterController>();
                            switch (((ValvathosController)actor).valvathosType)
                            {
                                case ValvathosTrapController.ValvathosTrapType.Fire:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.burned, 20f, 0.5f, 15f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Ice:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.frozen, 0, 0, 5f);
                                    }
                                    break;
                                case ValvathosTrapController.ValvathosTrapType.Lightning:
                                    if (effectProbability < 10f)
                                    {
                                        board.tileEffect(i, actor.moving.posY - 1, actor, CharacterConds.enumsStatus.discharge, 0, 0, 10);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            doubleRailCount++;
            // After the twentieth call the counter resets, the DoubleRail_End animator trigger
            // fires and the skill locks for 15 seconds.
            if (doubleRailCount >= 20)
            {
                doubleRailCount = 0;
                actor.animador.SetTrigger("DoubleRail_End");
                usableSkill[2] = false;
                currentSkillCooldown[2] = 15f;
            }
        }
    }
    void SelfDestruction()
    {
        // The death check keeps an actor already marked dead from detonating again.
        if (usableSkill[3] && !actor.moving.death)
        {
            // Starts from the tiles EffectSquare(1) returns and adds twelve tiles two steps out.
            // These are x posX-1 to posX+1 on rows posY+2 and posY-2, and y posY-1 to posY+1 on
            // columns posX-2 and posX+2.
            List<Pair<int, int>> tilesToDetonate = EffectSquare(1);
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX - 1, actor.moving.posY + 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY + 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX + 1, actor.moving.posY + 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX - 1, actor.moving.posY - 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX, actor.moving.posY - 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX + 1, actor.moving.posY - 2));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY + 1));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX - 2, actor.moving.posY - 1));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY + 1));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY));
            tilesToDetonate.Add(new Pair<int, int>(actor.moving.posX + 2, actor.moving.posY - 1));
            // Each listed tile takes 3 blunt damage and is marked for 1.5; a tile listed twice is
            // hit twice.
            for (int i = 0; i < tilesToDetonate.Count; i++)
            {
                board.tileDamage(tilesToDetonate[i].First, tilesToDetonate[i].Second, actor, 3, true, CharacterStats.DamageTypes.blunt, true);
                board.signArea(tilesToDetonate[i].First, tilesToDetonate[i].Second, 1.5f, 1);
            }
            // The actor's hp is set to 0 directly after the blast; the skill's flag and cooldown
            // are left as they were.
            actor.stats.hp = 0;
        }
    }
    void Repair()
    {
        if (usableSkill[4])
        {
            // Heals the actor's own tile by its missing hp, capped at 20% of hpMax. With hpMax 500
            // and hp 450 it heals min(100, 50) = 50. At full hp it heals 0 but still starts the
            // 30-second cooldown.
            board.TileRawHeal(actor.moving.posX, actor.moving.posY, Mathf.Min((((ValvathosController)actor).stats.hpMax * 0.2f), (((ValvathosController)actor).stats.hpMax - ((ValvathosController)actor).stats.hp)), actor);
            usableSkill[4] = false;
            currentSkillCooldown[4] = 30;
        }
    }
}
