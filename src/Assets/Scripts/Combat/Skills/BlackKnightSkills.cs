/*
 * Runs the Black Knight enemy's two skills. The constructor marks both skills usable, then starts
 * a coroutine on the actor that counts down the cooldown of each skill marked unusable and
 * re-enables it once its cooldown drops below zero. ExecuteSkill turns the int it receives into a
 * skill and calls it. Each skill checks its own usable flag, acts, clears the flag and sets a
 * 30-second cooldown. The cooldown array is allocated inside that coroutine, so StartCombat must
 * run before any skill writes a cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BlackKnightSkills : Skill
{
    /// <summary>
    /// Positional indexing for the skills in the battle of Black Knight
    /// </summary>
    public enum BlackKnightSkillset
    {
        /// <summary>
        /// The values 0 and 1 are also the indexes into usableSkill and currentSkillCooldown.
        /// </summary>
        ElementalCharge,
        Rush
    }

    int doubleRailCount = 0;


    //Pasive routine that controls de skill's cooldown
    Coroutine blackKnightPasiveSkill;

    int skillModifier;

    //The ammount of skills in this character set
    int skillsCount = 2;


    #region "Contstructors"
    public BlackKnightSkills(BoardController board, CharacterController actor)
    {
        this.board = board;
        this.actor = actor;
        //cast the amount of skills that this enemy needs
        this.SetEnemySkillPower(skillsCount);
        this.usableSkill = new bool[skillsCount];

        for (int i = 0; i < this.usableSkill.Length; i++)
        {
            this.usableSkill[i] = true;
        }

        this.isPerformingSkill = false;
        // Unity runs a started coroutine up to its first yield right away, so currentSkillCooldown
        // already exists when the constructor returns.
        this.StartCombat();
    }
    #endregion

    #region "Logic"
    //This is overriden because nobody uses mana
    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }


    //Method with every skill executed in this character controller
    public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
        // The cast is not range-checked: any int other than 0 or 1 matches no case, and the method
        // still returns true when board and actor are set.
        BlackKnightSkillset mySkill = (BlackKnightSkillset)skill;
        this.skillModifier = skillModifier;
        if (this.board != null && this.actor != null)
        {
            switch (mySkill)
            {
                case BlackKnightSkillset.ElementalCharge:
                    ElementalCharge();
                    break;

                case BlackKnightSkillset.Rush:
                    Rush();
                    break;
            }
        }
        else
        {
            return false;
        }
        // True only means the skill was dispatched; a skill still on cooldown silently does
        // nothing and still reports true.
        return true;
    }

    //Stops the pasive skill on this character's death
    public override void ResetCombat()
    {
        // After this, cooldowns stop ticking, so any skill left unusable stays unusable.
        this.actor.StopCoroutine(blackKnightPasiveSkill);
    }

    public override void StartCombat()
    {
        blackKnightPasiveSkill = this.actor.StartCoroutine(BlackKnightPasive());
    }


    //Pasive coroutine for the control of skills
    IEnumerator BlackKnightPasive()
    {
        this.currentSkillCooldown = new float[this.skillsCount];

        for (int i = 0; i < this.currentSkillCooldown.Length; i++)
        {
            this.currentSkillCooldown[i] = 0.0f;
        }

        while (true)
        {
            for (int i = 0; i < this.usableSkill.Length; i++)
            {
                if (!this.usableSkill[i])
                {
                    // For example, a 30-second cooldown loses Time.deltaTime each frame and turns
                    // the skill back on in the first frame it falls below 0.
                    this.currentSkillCooldown[i] -= Time.deltaTime;
                    if (this.currentSkillCooldown[i] < 0.0f) this.usableSkill[i] = true;
                }
            }
            yield return null;
        }
    }

    #endregion




    #region "Skills"

    void ElementalCharge()
    {
        if (usableSkill[0])
        {
            // TypeB switches to Fire mode and TypeC to Water mode, each with a 20-second mode
            // cooldown. Any other type leaves the mode alone, but ChangeElement is still called.
            // Every cast requires the actor to be a BlackKnightController.
            switch (actor.enemyType)
            {
                case CharacterController.EnemyType.TypeB:
                    ((BlackKnightController)actor).currentModeCD = 20.0f;
                    ((BlackKnightController)actor).currentMode = BlackKnightController.BlackKnightMode.Fire;
                    break;
                case CharacterController.EnemyType.TypeC:
                    ((BlackKnightController)actor).currentModeCD = 20.0f;
                    ((BlackKnightController)actor).currentMode = BlackKnightController.BlackKnightMode.Water;
                    break;
            }

            ((BlackKnightController)actor).ChangeElement();

            this.usableSkill[0] = false;
            this.currentSkillCooldown[0] = 30.0f;
        }
    }

    void Rush()
    {
        if (usableSkill[1])
        {
            // The flag is cleared as the rush starts, so the 30-second cooldown runs at the same
            // time as the 0.4-second movement.
            actor.StartCoroutine(RushCoroutine());
            
            this.usableSkill[1] = false;
            this.currentSkillCooldown[1] = 30.0f;
        }
    }

    IEnumerator RushCoroutine()
    {
        float timeToReachTarget = 0.4f;
        // The three tile hits are about 0.133 s apart. Because counter starts at 0, the first hit
        // lands on the first frame.
        float tick = timeToReachTarget / 3.0f;

        float counter = 0.0f;
        float currentDeltaTime = 0.0f;
        int currentBoardTile = actor.moving.posX + 1;

        float timeMoving = 0.0f;
        // The actor is immune for the whole dash. Its starting tile is emptied so the board no
        // longer records it there.
        actor.inmune = true;
        board.tiles[actor.moving.posX, actor.moving.posY].content = string.Empty;
        board.tiles[actor.moving.posX, actor.moving.posY].refGaOb = null;
        board.tiles[actor.moving.posX, actor.moving.posY].typeContent = string.Empty;

        Vector3 destination;
        if (actor.moving.facingRight)
        {
            // The destination is four tiles ahead in world units: x is udW times the tile column
            // and z is udH times the row.
            destination = new Vector3(board.udW * (actor.moving.posX + 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
            while (timeToReachTarget >= 0.0f)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;
                // timeToReachTarget shrinks every frame, so each step adds more to timeMoving.
                // Lerp clamps t at 1, so the actor lands on the destination once timeMoving
                // reaches 1.
                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);
                // posX is not updated until the loop ends, so the hits cover posX+1 to posX+3. For
                // example, from column 2 the hits land on columns 3, 4 and 5, and column 6, where
                // the actor stops, is not hit.
                if (counter <= 0.0f && currentBoardTile <= actor.moving.posX+3)
                {
                    // Immunity is lifted only around the tileDamage call and set again right after
                    // it.
                    actor.inmune = false;
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile++;
                    counter = tick;
                    actor.inmune = true;
                }
                yield return null;
            }
            // The board column changes only after the movement; the row stays the same.
            actor.moving.posX = actor.moving.posX + 4;
        }
        else
        {
            // Facing left, the hits run from posX-1 down to posX-3 and the actor stops at posX-4.
            currentBoardTile = actor.moving.posX - 1;
            destination = new Vector3(board.udW * (actor.moving.posX - 4), Constantes.VALOR_EJE_Y, board.udH * actor.moving.posY);
            
            while (timeToReachTarget >= 0.0f)
            {
                currentDeltaTime = Time.deltaTime;
                counter -= currentDeltaTime;
                timeToReachTarget -= currentDeltaTime;
                timeMoving += Time.deltaTime / timeToReachTarget;
                actor.gameObject.transform.position = Vector3.Lerp(actor.gameObject.transform.position, destination, timeMoving);
                if (counter <= 0.0f && currentBoardTile >= actor.moving.posX-3)
                {
                    actor.inmune = false;
                    board.tileDamage(currentBoardTile, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.blunt, true);
                    board.signArea(currentBoardTile, actor.moving.posY, 1.5f, 1);
                    currentBoardTile--;
                    counter = tick;
                    actor.inmune = true;
                }
                yield return null;
            }
            actor.moving.posX = actor.moving.posX - 4;
        }
        // The animator's Skill value goes back to -1 and immunity ends on both paths.
        actor.animador.SetInteger("Skill", -1);
        actor.inmune = false;
    }
    #endregion
}
