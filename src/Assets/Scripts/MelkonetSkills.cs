/*
 * Handles a Melkonet enemy's two skills with per-skill usableSkill and currentSkillCooldown
 * arrays. The constructor rolls starting cooldowns and starts a per-frame coroutine that counts
 * them down, and ResetCombat stops it. ExecuteSkill checks usability itself and returns whether
 * the skill ran; its multiplier and target arguments are not read. ChargedSting strikes the tile
 * in the attack direction and applies status effects chosen by the boss flag or by enemy type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MelkonetSkills : Skill
{

    public enum MelkonetSkillSet { ChargedSting, ConstrictorStrand };

    Coroutine MelkonetPasiveSkill;

    public Transform constrictorStrandSpawn;
    int skillsCount = 2;

    public MelkonetSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;

        currentSkillCooldown = new float[skillsCount];
        for (int i = 0; i < currentSkillCooldown.Length; i++)
        {
            // Whole seconds 0 to 9; only a roll of 0 leaves the skill usable at once.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }
        SetEnemySkillPower(skillsCount);
        usableSkill = new bool[skillsCount]; 
        for (int i = 0; i < usableSkill.Length; i++)
        {
            usableSkill[i] = currentSkillCooldown[i] <= 0;
        }
        isPerformingSkill = false;
        StartCombat();
    }

    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

    /// <summary>
    /// Returns false when the chosen skill is on cooldown or the index is unknown, and true only
    /// when a skill method ran.
    /// </summary>
    public override bool ExecuteSkill(int skill, int multiplier, CharacterController target = null)
    {
        MelkonetSkillSet selectedSkill = (MelkonetSkillSet)skill;
        if (board != null && actor != null)
        {
            switch (selectedSkill)
            {
                case MelkonetSkillSet.ChargedSting:
                    if (usableSkill[0])
                    {
                        ChargedSting();
                        return true;
                    }
                    return false;
                case MelkonetSkillSet.ConstrictorStrand:
                    if (usableSkill[1])
                    {
                        ConstrictorStrand();
                        return true;
                    }
                    return false;

                default:
                    return false;
            }
        }
        return false;
    }

    public override void ResetCombat()
    {
        actor.StopCoroutine(MelkonetPasiveSkill);
    }

    public override void StartCombat()
    {
        // The handle is kept so ResetCombat can stop this coroutine.
        MelkonetPasiveSkill = actor.StartCoroutine(MelkonetPasive());
    }

    /// <summary>
    /// Each frame subtracts frame time from every unusable skill and re-enables a skill once its
    /// timer is below zero.
    /// </summary>
    IEnumerator MelkonetPasive()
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

    void ChargedSting()
    {
        // The cooldown starts before the strike, so it is spent even if the target tile is empty.
        usableSkill[0] = false;
        currentSkillCooldown[0] = 10;
        int finalPosX = 0;
        int finalPosY = 0;

        // Right is the fallback for any direction other than Up, Down or Left.
        if (actor.attackDirection == InputController.InputDirection.Up)
        {
            finalPosX = actor.moving.posX;
            finalPosY = actor.moving.posY + 1;
        }
        else if (actor.attackDirection == InputController.InputDirection.Down)
        {
            finalPosX = actor.moving.posX;
            finalPosY = actor.moving.posY - 1;
        }
        else if (actor.attackDirection == InputController.InputDirection.Left)
        {
            finalPosX = actor.moving.posX - 1;
            finalPosY = actor.moving.posY;
        }
        else
        {
            finalPosX = actor.moving.posX + 1;
            finalPosY = actor.moving.posY;
        }
        // Damage is dealt to the tile whether or not anyone stands on it; the effects below need
        // an occupant.
        board.tileDamage(finalPosX, finalPosY, actor, 0, true, CharacterStats.DamageTypes.piercing);
        GameObject enemy = board.GetCharacterInTile(finalPosX, finalPosY);
        if (enemy != null)
        {
            CharacterController oponent = enemy.GetComponent<CharacterController>();
            // A boss applies all three effects. Others apply one effect chosen by enemyType, and
            // any other type applies none. Weakness and sickness strength is 20% of the opponent's
            // defense or attack; for example, defense 50 gives 10.
            if (actor.boss)
            {
                board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.poisoned, 80, 4, 20);
                board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.weakness, oponent.stats.defense * .2f, 4, 20);
                board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.sickness, oponent.stats.attack * .2f, 4, 20);
            }
            else
            {
                switch (actor.enemyType)
                {
                    case CharacterController.EnemyType.TypeA:
                        board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.poisoned, 80, 4, 20);
                        break;
                    case CharacterController.EnemyType.TypeB:
                        board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.weakness, oponent.stats.defense * .2f, 4, 20);
                        break;
                    case CharacterController.EnemyType.TypeC:
                        board.tileEffect(finalPosX, finalPosY, actor, CharacterConds.enumsStatus.sickness, oponent.stats.attack * .2f, 4, 20);
                        break;

                    default:
                        break;
                }
            }
        }
            //celda con dot (4 seg) + modificador (es1)/(op1)
            // mods: inflige veneno / cada turno pierde attack/defense
        board.signArea(finalPosX, finalPosY, 1.2f, 1);
    }

    void ConstrictorStrand()
    {
        // Only marks the skill unusable for 10 s.
        usableSkill[1] = false;
        currentSkillCooldown[1] = 10;
    }


}
