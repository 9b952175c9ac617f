/*
 * Runs the four Gorien enemy skills with the same cooldown scheme as the other enemy skill
 * classes. Each skill gets a random start cooldown of 0–9 seconds, a countdown coroutine on the
 * actor ticks every frame, and each skill's ready flag is cleared and rearmed on use. Tackle and
 * Sandstone hit the tile in front of the actor. CallForThePack spawns one extra Gorien on a random
 * free tile through a second coroutine, and StrengthOfThePack buffs every active Gorien.
 * SandAttack only places a particle effect and is not reached through ExecuteSkill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GorienSkills : Skill {

	Coroutine gorienPasiveSkill;
	/// <summary>
	/// Holds a value while SpawnGoriens runs. CallForThePack checks it, so only one spawn coroutine
	/// exists at a time.
	/// </summary>
	Coroutine spawnGoriensCoroutine;

	public enum gorienSkillSet
    {
        Tackle = 0,
        Sandstone = 1,
        CallForThePack = 2,
        StrengthOfThePack = 3
    };

    int skillsCount = 4;
    
    public GorienSkills(BoardController board, CharacterController actor)
    {
		this.board = board;
		this.actor = actor;

        // Reassigns the value from the field initializer before the arrays are sized from it.
        skillsCount = 4;

        SetEnemySkillPower(skillsCount);

        currentSkillCooldown = new float[skillsCount];



        for (int i = 0; i < currentSkillCooldown.Length; ++i)
        {
            // Int Random.Range gives 0 to 9, so a skill is usable at once only on a roll of 0.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }
        
        usableSkill = new bool[skillsCount];

        for (int i = 0; i < usableSkill.Length; ++i)
        {
            usableSkill[i] = currentSkillCooldown[i] <= 0f;
        }

        isPerformingSkill = false;

		StartCombat ();
    }

    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

	/// <summary>
	/// Returns true whenever board and actor are set, whether or not the chosen skill was ready and
	/// fired. An index outside 0–3 does nothing.
	/// </summary>
	public override bool ExecuteSkill(int skill, int multiplier, CharacterController target)
	{
        gorienSkillSet gorienSkill = (gorienSkillSet)skill;

        if (board != null && actor != null)
        {
            switch (gorienSkill)
            {
                case gorienSkillSet.Tackle:
                    Tackle();
                    break;
                case gorienSkillSet.Sandstone:
                    Sandstone();
                    break;
                case gorienSkillSet.CallForThePack:
                    CallForThePack();
                    break;
                case gorienSkillSet.StrengthOfThePack:
                    StrengthOfThePack();
                    break;
            }
            return true;
        }
        return false;
    }

	public override void ResetCombat()
	{
        actor.StopCoroutine(gorienPasiveSkill);
    }

	public override void StartCombat()
	{
		gorienPasiveSkill = actor.StartCoroutine(GorienPasive());
	}

	IEnumerator GorienPasive()
	{
		while (true) {

			for (int i = 0; i < usableSkill.Length; ++i)
			{
				if (!usableSkill[i]) {
					currentSkillCooldown[i] -= Time.deltaTime;

					// Below zero rather than at zero, so a 15-second cooldown frees the skill on
					// the first frame past 15 seconds.
					if (currentSkillCooldown[i] < 0f)
					{
                        usableSkill[i] = true;
                    }
                }
            }

            yield return null;
		}
	}

    void Tackle()
	{
		if (usableSkill [0]) {
			
			if (actor != null && actor.moving != null) {
				// Hits the single tile next to the actor on its facing side. It deals blunt
				// damage, passing skill index 0 as tileDamage's fourth argument, then applies a
				// 5-second stun. Both land whether or not anyone stands there.
				if (actor.moving.facingRight) {

					board.tileDamage (actor.moving.posX + 1, actor.moving.posY, actor, 0, true, CharacterStats.DamageTypes.blunt, false, false);
					board.tileEffect(
						actor.moving.posX + 1, actor.moving.posY,
						actor,
						CharacterConds.enumsStatus.stunned,
						0f, 0f, 5f
					);
					board.signArea (actor.moving.posX + 1, actor.moving.posY, 1.2f, 1);

				} else {

					board.tileDamage (actor.moving.posX - 1, actor.moving.posY, actor, 0, true, CharacterStats.DamageTypes.blunt, false, false);
					board.tileEffect(
						actor.moving.posX - 1, actor.moving.posY,
						actor,
						CharacterConds.enumsStatus.stunned,
						0f, 0f, 5f
					);
					board.signArea(actor.moving.posX - 1, actor.moving.posY, 1.2f, 1);

				}

			}

			// The cooldown is rearmed even when the actor or its movement component was missing
			// and nothing was hit.
			usableSkill[0] = false;
			currentSkillCooldown[0] = 15f;

		}

	}

	void Sandstone()
	{
		if (usableSkill [1]) {
			
			if (actor != null && actor.moving != null) {

				// Takes half the aim of actor.moving.target, so a target must be set; aim 40 gives
				// 20. That value becomes the blind strength for 10 seconds on the front tile,
				// after damage with skill index 1.
				float carac = (actor.moving.target.stats.aim * 50 / 100);
				if (actor.moving.facingRight) {

					board.tileDamage (actor.moving.posX + 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.none, false, false);

					board.tileEffect(
						actor.moving.posX + 1, actor.moving.posY,
						actor,
						CharacterConds.enumsStatus.blind,
						carac, 0f, 10f
					);
					board.signArea(actor.moving.posX + 1, actor.moving.posY, 1.2f, 1);

				} else {

					board.tileDamage (actor.moving.posX - 1, actor.moving.posY, actor, 1, true, CharacterStats.DamageTypes.none, false, false);

					board.tileEffect(
						actor.moving.posX - 1, actor.moving.posY,
						actor,
						CharacterConds.enumsStatus.blind,
						carac, 0f, 10f
					);
					board.signArea(actor.moving.posX - 1, actor.moving.posY, 1.2f, 1);

				}

			}

			usableSkill[1] = false;
			currentSkillCooldown[1] = 15f;
		}
	}

	public void SandAttack()
	{
		if (actor != null && actor.moving != null) {
			// Loads and instantiates the sand particle prefab one unit toward the facing side. The
			// particle copies the actor's rotation and is destroyed after 4 seconds.
			GameObject particleSandAttack = Object.Instantiate (Resources.Load ("fx/Gorien_SandAttack/Gorien_SandAttackPS")) as GameObject;

			if (actor.moving.facingRight) {
				particleSandAttack.transform.position = actor.transform.position + Vector3.right;
			} else {
				particleSandAttack.transform.position = actor.transform.position - Vector3.right;
			}

			particleSandAttack.transform.rotation = actor.transform.rotation;

			Object.Destroy (particleSandAttack, 4f);
		}
	}

	void CallForThePack()
	{
		if (usableSkill[2])
		{
			GameObject prefabGorien = null;
			// Uses the last Gorien entry in the board's enemy list as the spawn template.
			for (int i = 0; i < board.enemyCharacters.Length; ++i)
			{
				if (board.enemyCharacters[i] != null && board.enemyCharacters[i].GetComponent<CharacterController>() != null && board.enemyCharacters[i].GetComponent<CharacterController>().idCharacter == "Gorien") {
					prefabGorien = board.enemyCharacters[i];
				}
			}

			// A second call while the spawn coroutine is running only spends the cooldown.
			if (prefabGorien != null && spawnGoriensCoroutine == null) {
				spawnGoriensCoroutine = actor.StartCoroutine (SpawnGoriens (prefabGorien));
			}

			usableSkill[2] = false;
			currentSkillCooldown[2] = 30f;

		}
	}

	IEnumerator SpawnGoriens(GameObject gorienPrefab)
	{
		int numberToSpawn = 1;

		int posX = -1;
		int posY = -1;

		// Rolls one random tile per frame until it finds a free one, so a full board keeps the
		// loop retrying every frame. With int arguments the rolls stay within 0 to tilesX-1 and 0
		// to tilesY-1.
		while (numberToSpawn > 0) {
			posX = Random.Range (0, board.tilesX);
			posY = Random.Range (0, board.tilesY);

			if (board.freeTile(posX, posY))
			{
				// The cast below assumes the spawned object's CharacterController is a
				// GorienController. The spawn gets canCallOtherGoriens cleared.
				GameObject gorien = board.SpawnEnemy (gorienPrefab, posX, posY);

				//Gorien has no aditional power.
				((GorienController)gorien.GetComponent<CharacterController>()).canCallOtherGoriens = false;

				numberToSpawn--;
			}


			yield return null;
		}

		// Cleared on completion so the next CallForThePack can start a new spawn.
		spawnGoriensCoroutine = null;
	}

	void StrengthOfThePack()
	{
		if (usableSkill [3]) {

			// Every active enemy with id "Gorien" is flagged strenghtened and gets vigour (10, 0,
			// 30) on its own tile through RawTileEffect. This includes the caster if it is in
			// activeEnemies.
			for (int i = 0; i < board.activeEnemies.Count; ++i) {

				if (board.activeEnemies [i].idCharacter == "Gorien") {
					((GorienController)board.activeEnemies [i]).strenghtened = true;
					board.RawTileEffect(board.activeEnemies [i].moving.posX,
						board.activeEnemies [i].moving.posY,
                        CharacterConds.enumsStatus.vigour,
						10f, 0f, 30f, false);
				}

            }

			usableSkill [3] = false;
			currentSkillCooldown [3] = 30f;
		}
	}
}
