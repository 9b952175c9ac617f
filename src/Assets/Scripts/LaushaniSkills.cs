/*
 * Drives the four skills of a Laushani enemy: ExecuteSkill maps an index to one of the skill
 * methods, which act on board tiles through BoardController and then put that skill on cooldown.
 * Two parallel arrays hold the state, usableSkill and currentSkillCooldown, indexed in
 * LaushaniSkillset order. The constructor rolls starting cooldowns and calls StartCombat, whose
 * per-frame coroutine counts cooldowns down and re-enables skills; ResetCombat stops that
 * coroutine. The skill methods read the modifier that ExecuteSkill stores just before calling
 * them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaushaniSkills : Skill
{

    /// <summary>
    /// skills en orden: 1>Drival Breath, 2>Burning Heart, 3>Burning Ground, 4>Empowerment
    /// </summary>
    Coroutine laushaniPasiveSkill;
    /// <summary>
    /// Sizes both per-skill arrays; index i is the skill whose LaushaniSkillset value is i.
    /// </summary>
    int skillsCount = 4;

    /// <summary>
    /// Set by each ExecuteSkill call before dispatch, so the skill methods see the modifier of the
    /// current call.
    /// </summary>
    int skillModifier;
    int doubleRailCount;
    public LaushaniSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // The int overload of Random.Range excludes 10, so each skill starts with a
            // whole-second wait of 0 to 9.
            currentSkillCooldown[i] = Random.Range(0, 10); ;
        }
        SetEnemySkillPower(skillsCount);
        usableSkill = new bool[skillsCount];
        for (int i = 0; i < usableSkill.Length; i++)
        {
            // Only a skill that rolled 0 is usable at once; the rest wait for the passive
            // coroutine to count them down.
            usableSkill[i] = currentSkillCooldown[i] <= 0; ;
        }
        isPerformingSkill = false;
        // Cooldowns start ticking from construction, so actor must already be set when this runs.
        StartCombat();
    }
    public override bool ConsumeEnergy(int skill)
    {
        // Returns false for every skill index.
        return false;

    }

    /// <summary>
    /// Returns true whenever board and actor exist, even when the chosen skill is on cooldown and
    /// does nothing; indexes outside the enum fall to the default branch.
    /// </summary>
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target = null)
    {
        LaushaniSkillset selectedSkill = (LaushaniSkillset)skill;
        this.skillModifier = skillModifier;
        if (board != null && actor != null)
        {
            switch (selectedSkill)
            {
                case LaushaniSkillset.DrivalBreath:
                    DrivalBreath();
                    break;
                case LaushaniSkillset.BurningHeart:
                    BurningHeart();
                    break;
                case LaushaniSkillset.BurningGround:
                    BurningGround();
                    break;
                case LaushaniSkillset.Empowerment:
                    Empowerment();
                    break;

                default:
                    break;

            }
            return true;
        }
        return false;
    }

    public override void ResetCombat()
    {
        actor.StopCoroutine(laushaniPasiveSkill);
    }

    public override void StartCombat()
    {
        // The handle is kept so that ResetCombat can stop this exact coroutine.
        laushaniPasiveSkill = actor.StartCoroutine(LaushaniPasive());
    }

    /// <summary>
    /// Runs once per frame and subtracts Time.deltaTime from each unusable skill. A skill becomes
    /// usable once its timer drops below zero, so a cooldown of 30 lasts just over 30 seconds.
    /// </summary>
    IEnumerator LaushaniPasive()
    {
        while (true)
        {
            for (int i = 0; i < usableSkill.Length; i++)
            {
                if (!usableSkill[i])
                {
                    currentSkillCooldown[i] -= Time.deltaTime;
                    if (currentSkillCooldown[i] < 0)
                    {
                        usableSkill[i] = true;
                    }
                }
            }
            yield return null;
        }
    }

    void DrivalBreath()
    {
        if (usableSkill[0])
        {
            List<Pair<int, int>> cone = EffectCone(3);
            for (int i = 0; i < cone.Count; i++)
            {
                board.tileDamage(cone[i].First, cone[i].Second, actor, 0, false);
                board.signArea(cone[i].First, cone[i].Second, 1.5f, 1);
                if (board.ValidTile(cone[i].First, cone[i].Second))
                {
                    // Assigned from the int overload, so the value is 0 to 99. The check below
                    // passes for 90 to 99, a 10% chance per occupied tile.
                    float random = Random.Range(0, 100);
                    GameObject other = board.tiles[cone[i].First, cone[i].Second].refGaOb;
                    // Burn goes only to occupants whose typeCharacter is "P"; the damage above is
                    // applied to every cone tile regardless.
                    if (random >= 90 && other != null && other.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        board.tileEffect(cone[i].First, cone[i].Second, actor, CharacterConds.enumsStatus.burned, 50f, 2, 16);
                    }

                }
            }
            // Only modifier 1 starts the 30 s cooldown; any other modifier leaves the breath
            // usable for the next call.
            if (skillModifier == 1)
            {
                usableSkill[0] = false;
                currentSkillCooldown[0] = 30;
            }
        }
    }

    void BurningHeart()
    {
        if (usableSkill[1])
        {
            // Modifier 0 hits only the tile in front of the actor with piercing damage. Any other
            // modifier sweeps a lane and burns every "P" occupant in it, with no chance roll.
            if (skillModifier == 0)
            {
                if (actor.moving.facingRight)
                {
                    board.tileDamage(actor.moving.posX + 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.piercing);
                    board.signArea(actor.moving.posX + 1, actor.moving.posY, 1.5f, 1);
                }
                else
                {
                    board.tileDamage(actor.moving.posX - 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.piercing);
                    board.signArea(actor.moving.posX - 1, actor.moving.posY, 1.5f, 1);
                }
            }
            else
            {
                List<Pair<int, int>> lane = EffectLane(3, 0, false);
                for (int i = 0; i < lane.Count; i++)
                {
                    board.tileDamage(lane[i].First, lane[i].Second, actor, 0, true);
                    board.signArea(lane[i].First, lane[i].Second, 1.5f, 1);
                    if (board.ValidTile(lane[i].First, lane[i].Second))
                    {
                        {
                            GameObject other = board.tiles[lane[i].First, lane[i].Second].refGaOb;
                            if (other != null && other.GetComponent<CharacterController>().typeCharacter == "P")
                            {
                                board.tileEffect(lane[i].First, lane[i].Second, actor, CharacterConds.enumsStatus.burned, 50f, 2, 16);

                            }
                        }

                    }
                }
                // Modifier 1 sweeps without starting the cooldown; only values above 1 start it.
                if (skillModifier > 1)
                {
                    usableSkill[1] = false;
                    currentSkillCooldown[1] = 30;
                }
            }
           
        }
    }
    void BurningGround()
    {
        if (usableSkill[2])
        {
            // Requires actor to be a LaushaniController, whose laushaniTrap prefab is what gets
            // spawned.
            GameObject laushaniTrap = ((LaushaniController)actor).laushaniTrap;
            if (laushaniTrap != null)
            {
                GameObject trap = null;
                Pair<int, int> trapPosition = new Pair<int, int>(-1, -1);
                // The trap goes one tile ahead in the facing direction, and only if that tile is
                // valid; otherwise trap stays null and nothing spawns.
                if (actor.moving.facingRight && board.ValidTile(actor.moving.posX + 1, actor.moving.posY))
                {
                    trap = GameObject.Instantiate(laushaniTrap,new Vector3(actor.transform.position.x + board.udH, actor.transform.position.y, actor.transform.position.z), ((LaushaniController)actor).transform.rotation);
                    trapPosition = new Pair<int, int>(actor.moving.posX + 1, actor.moving.posY);
                }
                else if (!actor.moving.facingRight && board.ValidTile(actor.moving.posX - 1, actor.moving.posY))
                {
                    trap = GameObject.Instantiate(laushaniTrap, new Vector3(actor.transform.position.x - board.udH, actor.transform.position.y, actor.transform.position.z), ((LaushaniController)actor).transform.rotation);
                    trapPosition = new Pair<int, int>(actor.moving.posX - 1, actor.moving.posY);
                }
                if (trap != null)
                {
                    // The trap is given its owner, the board and its tile. Parenting it to the
                    // board keeps it under the board's transform.
                    trap.GetComponent<LaushaniTrap>().laushani = (LaushaniController)actor;
                    trap.GetComponent<LaushaniTrap>().board = board;
                    trap.GetComponent<LaushaniTrap>().myPosition = trapPosition;
                    trap.transform.SetParent(board.transform);
                }
               
            }
            // The cooldown starts even when no trap was spawned.
            usableSkill[2] = false;
            currentSkillCooldown[2] = 30;

        }
    }
    void Empowerment()
    {
        if (usableSkill[3])
        {
            // Overwrites the temp stats rather than adding to them, so repeated uses don't stack.
            // The int cast truncates: attack 40 gives 46, and 35 gives 40.
            actor.stats.tempStats.attack = (int)(actor.stats.attack * 1.15f);
            actor.stats.tempStats.critical = (int)(actor.stats.critical * 1.15f);
            actor.inmune = false;
            usableSkill[3] = false;
            currentSkillCooldown[3] = 30;
        }
    }

    /// <summary>
    /// Values 0 to 3 are the array indexes that each skill method checks.
    /// </summary>
    public enum LaushaniSkillset { DrivalBreath, BurningHeart, BurningGround, Empowerment };
}
