/*
 * Drives the three Germaspora enemy skills. Each skill has a cooldown slot in currentSkillCooldown
 * and a ready flag in usableSkill, and both arrays are sized by skillsCount. The constructor seeds
 * random start cooldowns, then starts a coroutine on the actor. That coroutine counts every
 * unready slot down each frame and sets its flag once it drops below zero. ExecuteSkill maps an
 * index to Sporigene, Acid or FastPollination. Each skill acts only when its flag is set, then
 * clears the flag and rearms its cooldown, using the board and actor fields the constructor
 * stores.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GermasporaSkills : Skill {

	Coroutine germasporaPasiveSkill;
	public GameObject sporigeneSpawn;

    public enum GermasporaSkillSet
    {
        Sporigene = 0,
        Acid = 1,
        FastPollination = 2
    };

    /// <summary>
    /// Sizes both cooldown arrays, so indices 0 to 2 must line up with GermasporaSkillSet. The
    /// constructor and FastPollination index slot 2 directly.
    /// </summary>
    public int skillsCount = 3;

    public GermasporaSkills(BoardController board, CharacterController actor, bool spawned)
    {
		this.board = board;
		this.actor = actor;

        SetEnemySkillPower(skillsCount);

        currentSkillCooldown = new float[skillsCount];

        for (int i = 0; i < currentSkillCooldown.Length; ++i)
        {
            // With int arguments Random.Range returns a whole number from 0 to 9. Each skill
            // therefore starts 0–9 seconds from ready, and only a roll of 0 is usable at once.
            currentSkillCooldown[i] = Random.Range(0, 10);
        }

        usableSkill = new bool[skillsCount];

        for (int i = 0; i < usableSkill.Length; ++i)
        {
            usableSkill[i] = currentSkillCooldown[i] <= 0f;
        }

        isPerformingSkill = false;

		// Overwrites FastPollination's slot after the loop. A spawned Germaspora waits the full 90
		// seconds; any other rolls 0–19 seconds.
		if (spawned) {
			currentSkillCooldown [2] = 90f;
			usableSkill [2] = false;
		} else {
			float initialTime = Random.Range (0, 20);

			currentSkillCooldown [2] = initialTime;
			usableSkill [2] = initialTime == 0f;
		}


		// Runs last so the cooldown arrays exist before the countdown coroutine first reads them.
		StartCombat ();
    }

    public override bool ConsumeEnergy(int skill)
    {
        return false;
    }

	/// <summary>
	/// Returns false on every path, including when the chosen skill fires. An index outside 0–2
	/// matches no case and does nothing.
	/// </summary>
	public override bool ExecuteSkill(int skill, int multiplier, CharacterController target)
	{
        GermasporaSkillSet germasporaSkill = (GermasporaSkillSet)skill;

        if (board != null && actor != null)
        {
            switch (germasporaSkill)
            {
                case GermasporaSkillSet.Sporigene:
                    Sporigene();
                    break;
                case GermasporaSkillSet.Acid:
                    Acid();
                    break;
                case GermasporaSkillSet.FastPollination:
                    FastPollination();
                    break;
            }
            return false;
        }
        return false;
    }

	public override void ResetCombat()
	{
        actor.StopCoroutine(germasporaPasiveSkill);
    }

	public override void StartCombat()
	{
		germasporaPasiveSkill = actor.StartCoroutine(GermasporaPasive());
	}

	/// <summary>
	/// Loops until the coroutine is stopped through ResetCombat. Slots that are already ready are
	/// skipped, so their values stay where they crossed zero.
	/// </summary>
	IEnumerator GermasporaPasive()
	{
		while (true) {

			for (int i = 0; i < usableSkill.Length; ++i)
			{
				if (!usableSkill[i]) {
					currentSkillCooldown[i] -= Time.deltaTime;

					// The test is strictly below zero, so a 30-second cooldown turns ready on the
					// first frame after 30 seconds have passed.
					if (currentSkillCooldown[i] < 0f)
					{
                        usableSkill[i] = true;
                    }
                }
            }

            yield return null;
		}
	}

    void Sporigene()
    {
        if (usableSkill[0])
        {
            GameObject particle;
            GameObject objParticle = Resources.Load<GameObject>("fx/DisparoEsporas/EsporasPoison");
            List<Pair<int, int>> tilesToAffect;
            // Aims at the tiles EffectFrontColumn returns on the side the actor is facing.
            if (actor.moving.facingRight) {
                tilesToAffect = EffectFrontColumn(1, true);
            }
            else {
                tilesToAffect = EffectFrontColumn(1, false);
            }
		

            if (sporigeneSpawn != null)
            {
                particle = sporigeneSpawn.transform.GetChild(0).gameObject;
                particle.GetComponent<ParticleSystem>().Play();
            }

			for (int i = 0; i < tilesToAffect.Count; ++i)
			{
				// Applies poison with carac 24, tick 4 and time 30, the argument order that
				// DarkBloodEffect in IvanquilSkills names. Every tile in the column is hit and
				// marked, occupied or not.
				board.tileEffect(tilesToAffect[i].First, tilesToAffect[i].Second, actor, CharacterConds.enumsStatus.poisoned, 24f, 4f, 30f);
				board.signArea(tilesToAffect[i].First, tilesToAffect[i].Second, 1f, 1);
			}

			usableSkill[0] = false;
			currentSkillCooldown[0] = 30f;
		}
	}

    void Acid()
    {
        if (usableSkill[1])
        {
            GameObject particle;
            List<Pair<int, int>> tilesToAffect;
            if (actor.moving.facingRight)
            {
                tilesToAffect = EffectFrontColumn(1, true);
            }
            else
            {
                tilesToAffect = EffectFrontColumn(1, false);
            }
            if(sporigeneSpawn != null)
            {
                particle = sporigeneSpawn.transform.GetChild(0).gameObject;
                particle.GetComponent<ParticleSystem>().Play();
            }
            

            for (int i = 0; i < tilesToAffect.Count; ++i)
            {
                GameObject target = board.GetCharacterInTile(tilesToAffect[i].First, tilesToAffect[i].Second);

                // Only tiles holding a character of type "P" get sickness, sized to 20% of that
                // character's attack (attack 45 gives 9). Only those tiles are marked.
                if (target != null && target.GetComponent<CharacterController>().typeCharacter == "P")
                {
                    float carac = (target.GetComponent<CharacterController>().stats.attack * 0.2f);
                    board.tileEffect(tilesToAffect[i].First, tilesToAffect[i].Second, actor, CharacterConds.enumsStatus.sickness, carac, 0f, 10f);
                    board.signArea(tilesToAffect[i].First, tilesToAffect[i].Second, 1.5f, 1);
                }
            }
            usableSkill[1] = false;
            currentSkillCooldown[1] = 30f;
        }
    }

	void FastPollination()
	{
		if (usableSkill[2])
		{
			GameObject prefabGermatiny = null;
			// Scans the board's enemy list for a Germaspora entry to use as the spawn template. If
			// several match, the last one wins.
			for (int i = 0; i < board.enemyCharacters.Length; ++i)
			{
				if (board.enemyCharacters[i] != null && board.enemyCharacters[i].GetComponent<CharacterController>() != null && board.enemyCharacters[i].GetComponent<CharacterController>().idCharacter == "Germaspora") {
					prefabGermatiny = board.enemyCharacters[i];
				}
			}

			if (prefabGermatiny != null) {
				int spawnX = 0;

				// The copy goes on the tile directly in front of the actor, on its row, and only
				// if freeTile reports that tile empty.
				if (actor.moving.facingRight) {
					spawnX = actor.moving.posX + 1;
				} else {
					spawnX = actor.moving.posX - 1;
				}

				if (board.freeTile (spawnX, actor.moving.posY)) {
					// The template is used as the copy's source, and the casts below assume the
					// copy's CharacterController is a GermasporaController.
					GameObject germatiny = board.SpawnEnemy (prefabGermatiny, spawnX, actor.moving.posY);

					//Special Spawn animation.
					germatiny.GetComponent<CharacterController> ().spawnAnimation = true;

					//Germatiny is TypeA.
					germatiny.GetComponent<CharacterController> ().enemyType = CharacterController.EnemyType.TypeA;

					//Germatiny has no aditional power.
					((GermasporaController)germatiny.GetComponent<CharacterController> ()).canSpawnGermaspores = false;
				}
			}

			// The 90-second cooldown is rearmed even when no template was found or the tile was
			// taken.
			usableSkill[2] = false;
			currentSkillCooldown[2] = 90f;
		}
	}
}
