/*
 * Implements a boss whose seven skills are each aimed at the tile under its left or right hand,
 * with the hand coordinates held in public fields set from outside. The hand-aware ExecuteSkill
 * overload stores the modifier and dispatches by IvanquilSkillset, while the base override does
 * nothing. A countdown coroutine on the actor ticks the cooldown arrays every frame, but only
 * IronJudgment and HyperTime read and rearm them. DisruptiveChains and Attack2 are limited by
 * their coroutine fields instead, and the rest fire on every call. Longer effects run as
 * coroutines on the actor that apply damage or conditions over time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IvanquilSkills : Skill {

	public enum IvanquilSkillset {
        IronJudgment = 0,
        DarkBlood = 1,
        DisruptiveChains = 2,
        HyperTime = 3,
		Attack1 = 4,
		Attack2 = 5,
		Attack3 = 6
	};
	int skillModifier;

	public Coroutine ivanquilPasiveSkill;

	/// <summary>
	/// These are the board tiles under each hand. Skills read them at call time, so they must be
	/// current before ExecuteSkill runs.
	/// </summary>
	public int lHandPosX;
	public int lHandPosY;

	public int rHandPosX;
	public int rHandPosY;

	/// <summary>
	/// Hold a value while a chain or an Attack2 combo is running, which blocks a second one of the
	/// same kind.
	/// </summary>
	protected Coroutine disruptiveChainsCoroutine;
	protected Coroutine attack2Coroutine;

	int skillsCount = 7;

	public IvanquilSkills(BoardController board, CharacterController actor)
	{
		this.board = board;
		this.actor = actor;

		SetEnemySkillPower (skillsCount);

		currentSkillCooldown = new float[skillsCount];

		for (int i = 0; i < currentSkillCooldown.Length; ++i)
		{
			// Unlike the random start cooldowns of the other enemy skills, every slot begins ready
			// except IronJudgment (25 s) and HyperTime (15 s), which are set below.
			currentSkillCooldown [i] = 0f;
		}

		usableSkill = new bool[skillsCount];

		for (int i = 0; i < usableSkill.Length; ++i)
		{
			usableSkill [i] = true;
		}

		usableSkill[0] = false;
		currentSkillCooldown[0] = 25f;

		usableSkill[3] = false;
		currentSkillCooldown[3] = 15f;

        isPerformingSkill = false;

        StartCombat();
	}

	public override bool ConsumeEnergy(int skill)
	{
		return false;
	}

	/// <summary>
	/// Ignores its arguments and returns false; skills run only through the overload that takes a
	/// hand side.
	/// </summary>
	public override bool ExecuteSkill(int skill, int skillModifier, CharacterController target)
    {
		return false;
    }

	/// <summary>
	/// Returns true whenever board and actor are set, even if the chosen skill was on cooldown or
	/// blocked. An index outside 0–6 does nothing.
	/// </summary>
	public bool ExecuteSkill(int skill, int skillModifier, IvanquilHandController.IvanquilHand side) {
		
		IvanquilSkillset sk = (IvanquilSkillset)skill;

		this.skillModifier = skillModifier;

		if (board != null && actor != null)
		{
			switch (sk)
			{
			case IvanquilSkillset.IronJudgment:
				IronJudgment(side);
				break;

				case IvanquilSkillset.DarkBlood:
					DarkBlood(side);
					break;

			case IvanquilSkillset.DisruptiveChains:
				DisruptiveChains(side);
				break;

			case IvanquilSkillset.HyperTime:
				HyperTime(side);
				break;

				case IvanquilSkillset.Attack1:
					Attack1(side);
					break;

				case IvanquilSkillset.Attack2:
					Attack2(side);
					break;

				case IvanquilSkillset.Attack3:
					Attack3(side);
					break;
			}

			return true;
		}

		return false;

	}

	public override void ResetCombat()
	{
		actor.StopCoroutine(ivanquilPasiveSkill);
	}

	public override void StartCombat()
	{
		ivanquilPasiveSkill = actor.StartCoroutine(IvanquilPasive());
	}

	/// <summary>
	/// Uses the same countdown as the other enemy skills: each unready slot loses Time.deltaTime
	/// per frame and turns ready once it falls below zero.
	/// </summary>
	IEnumerator IvanquilPasive()
	{
		while (true) {

			for (int i = 0; i < usableSkill.Length; ++i)
			{
				if (!usableSkill[i]) {
					currentSkillCooldown[i] -= Time.deltaTime;

					if (currentSkillCooldown[i] < 0f)
					{
                        usableSkill[i] = true;
                    }
                }
            }

            yield return null;
		}
	}

	void IronJudgment(IvanquilHandController.IvanquilHand side)
	{
		if (usableSkill[0])
		{
			int posX = 0;
			int posY = 0;

			// A side other than Left or Right leaves the target at tile (0, 0); the other
			// hand-aware skills share this.
			switch (side)
			{
				case IvanquilHandController.IvanquilHand.Left:
					
					posX = lHandPosX;
					posY = lHandPosY;

					break;

				case IvanquilHandController.IvanquilHand.Right:
					
					posX = rHandPosX;
					posY = rHandPosY;

					break;
			}

			GameObject target = board.GetCharacterInTile (posX, posY);

			if (target != null)
			{
				// Deals raw damage equal to half the occupant's current hp, truncated to int: hp
				// 75 deals 37.
				board.tileRawDamage(posX, posY, actor, (int)(target.GetComponent<CharacterController>().stats.hp/2f), false);
			}

			// The area is marked even when the tile is empty, and the 30-second cooldown is
			// rearmed either way.
			board.signArea (posX, posY, 1.5f, 1);

			usableSkill[0] = false;
			currentSkillCooldown[0] = 30f;
		}
	}

	/// <summary>
	/// Starts a new DarkBloodEffect on every call, without reading cooldown slot 1.
	/// </summary>
	void DarkBlood(IvanquilHandController.IvanquilHand side)
	{
			int posX = 0;
			int posY = 0;

			switch (side)
			{
				case IvanquilHandController.IvanquilHand.Left:

					posX = lHandPosX;
					posY = lHandPosY;

					break;

				case IvanquilHandController.IvanquilHand.Right:

					posX = rHandPosX;
					posY = rHandPosY;

					break;
			}

			actor.StartCoroutine(DarkBloodEffect (posX, posY));
	}

	IEnumerator DarkBloodEffect(int currentPosX, int currentPosY)
	{
		// Adds the hand tile itself to the tiles EffectSquare returns around it.
		List<Pair<int, int>> targetTiles = EffectSquare(currentPosX, currentPosY, 1);
		targetTiles.Add(new Pair<int, int>(currentPosX, currentPosY));

		float timeToEnd = 15f;
		float timeCounter = 0f;

		// tickCounter starts at 0, so the first tick fires on the first frame. After that it
		// counts down only on frames without a tick, giving about one tick every 2 seconds over
		// the 15-second run, roughly eight in all.
		float tickConstant = 2f;
		float tickCounter = 0f;

		while (timeCounter < timeToEnd)
		{
			if (tickCounter <= 0f)
			{
				tickCounter += tickConstant;

                for(int i = 0; i < targetTiles.Count; i++)
                {
                    GameObject target = board.GetCharacterInTile(targetTiles[i].First, targetTiles[i].Second);

                    if (target != null && target.GetComponent<CharacterController>() != null && target.GetComponent<CharacterController>().typeCharacter == "P")
                    {
                        // Int Random.Range gives 0 to 10. A roll of 10 maps to discharge, and 0–9
                        // are cast straight to enumsStatus, so each roll's condition depends on
                        // that enum's declared order.
                        int rand = Random.Range(0, 11);

                        CharacterConds.enumsStatus enumStatus;

                        if (rand == 10)
                        {
                            enumStatus = CharacterConds.enumsStatus.discharge;
                        }
                        else
                        {
                            enumStatus = (CharacterConds.enumsStatus)rand;
                        }                       

                        float carac = 0.0f;
                        float tick = 0.0f;
                        float time = 0.0f;

                        // Each player on an area tile rolls its own condition on every tick, and
                        // this switch sets its carac, tick and time. For example, poisoned with
                        // hpMax 200 gives carac 10 and tick 1.5. A status with no case passes all
                        // zeros.
                        switch (enumStatus)
                        {
                            case CharacterConds.enumsStatus.poisoned:
                                carac = target.GetComponent<CharacterController>().stats.hpMax * 0.05f;
                                tick = 1.5f;
                                time = 0f;
                                break;

                            case CharacterConds.enumsStatus.slowed:
                                carac = (target.GetComponent<CharacterController>().stats.speed * 0.2f);
                                tick = 0f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.stunned:
                                carac = 0f;
                                tick = 0f;
                                time = 5f;
                                break;

                            case CharacterConds.enumsStatus.nullified:
                                carac = 0f;
                                tick = 0f;
                                time = 5f;
                                break;

                            case CharacterConds.enumsStatus.burned:
                                carac = 30;
                                tick = 1f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.frozen:
                                carac = 0f;
                                tick = 0f;
                                time = 5f;
                                break;

                            case CharacterConds.enumsStatus.sickness:
                                carac = (target.GetComponent<CharacterController>().stats.attack * 0.2f);
                                tick = 0f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.weakness:
                                carac = (target.GetComponent<CharacterController>().stats.defense * 0.2f);
                                tick = 0f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.blind:
                                carac = (target.GetComponent<CharacterController>().stats.aim * 0.3f);
                                tick = 0f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.exhaustion:
                                carac = (target.GetComponent<CharacterController>().stats.critical * 0.2f);
                                tick = 0f;
                                time = 10f;
                                break;

                            case CharacterConds.enumsStatus.discharge:
                                carac = 0f;
                                tick = 0f;
                                time = 10f;
                                break;

                            default:
                                break;

                        }

                        board.tileEffect(targetTiles[i].First, targetTiles[i].Second, actor, enumStatus, carac, tick, time);
                        board.signArea(targetTiles[i].First, targetTiles[i].Second, 1.5f, 1);
                    }
                }
				

			} else
			{
				tickCounter -= Time.deltaTime;
			}

			timeCounter += Time.deltaTime;

			yield return null;
		}
	}

	void DisruptiveChains(IvanquilHandController.IvanquilHand side)
	{
		// Only one chain can be active; calls made while DisruptiveCoroutine is running do
		// nothing.
		if (disruptiveChainsCoroutine == null)
		{
			int posX = 0;
			int posY = 0;
			GameObject hand = null;

			switch (side)
			{
				case IvanquilHandController.IvanquilHand.Left:
					
					posX = lHandPosX;
					posY = lHandPosY;
					// Finds the hand's child object by name. The IvanquilSkillsVFX component on it
					// plays the chain effect toward the target.
					hand = actor.gameObject.transform.Find ("IvanquilHand_NOANIM_Izq").gameObject;

					break;

				case IvanquilHandController.IvanquilHand.Right:
					
					posX = rHandPosX;
					posY = rHandPosY;
					hand = actor.gameObject.transform.Find ("IvanquilHand_NOANIM_Der").gameObject;
					break;
			}

			GameObject target = board.GetCharacterInTile (posX, posY);

            // Chains only a character of type "P" on the hand tile; otherwise nothing starts and
            // no cooldown is touched.
            if (target != null && target.GetComponent<CharacterController>() != null && target.GetComponent<CharacterController>().typeCharacter == "P")
            {
                hand.GetComponent<IvanquilSkillsVFX>().CadenasDisruptivasEffect(target.gameObject.transform);
                disruptiveChainsCoroutine = actor.StartCoroutine(DisruptiveCoroutine(target.GetComponent<CharacterController>()));
            }
		}
	}

	IEnumerator DisruptiveCoroutine(CharacterController target)
	{
		float timeUntilDissapear = 20f;
		float timeCounter = 0f;
        
        // Marks the target as held, with chain health 100 and the FreezedDamage animation. The
        // loop below ends early if holdByIvanquil is cleared elsewhere before the 20 seconds run
        // out.
        target.ivanquilChainsHealth = 100f;
        target.animador.SetBool("FreezedDamage", true);
        target.holdByIvanquil = true;

        while (timeCounter < timeUntilDissapear && target.holdByIvanquil)
		{
			timeCounter += Time.deltaTime;
			yield return null;
		}
        // If the target is still held after 20 seconds, its tile is emptied, its object is moved 5
        // units down and its hp is set to 0.
        if (target.holdByIvanquil)
        {
            board.tiles[target.moving.posX, target.moving.posY].content = string.Empty;
            board.tiles[target.moving.posX, target.moving.posY].refGaOb = null;
            board.tiles[target.moving.posX, target.moving.posY].typeContent = string.Empty;

            target.gameObject.transform.position = new Vector3(target.gameObject.transform.position.x, target.gameObject.transform.position.y - 5.0f, target.gameObject.transform.position.z);
            target.stats.hp = 0.0f;
        }

        // Runs on both outcomes, resetting the animation flag and the single-chain guard.
        target.animador.SetBool("FreezedDamage", false);
        disruptiveChainsCoroutine = null;
	}

	/// <summary>
	/// Rearms a 30-second cooldown and starts HyperTimeEffect. The first use waits for the 15
	/// seconds set in the constructor.
	/// </summary>
	void HyperTime(IvanquilHandController.IvanquilHand side)
	{
		if (usableSkill[3])
		{
			actor.StartCoroutine(HyperTimeEffect());

			usableSkill[3] = false;
			currentSkillCooldown[3] = 30f;
		}
	}

	IEnumerator HyperTimeEffect()
	{
		float timeCounter = 0f;
		float timeToEnd = 3f;

		float tickConstant = 1f;
		float tickCounter = 0f;

		List<Pair<int, int>> targetTiles = new List<Pair<int, int>> ();

		// Targets every tile except row 3, so a 6 by 5 board yields 24 tiles.
		for (int y = 0; y < board.tilesY; ++y) {
			if (y != 3) {
				for (int x = 0; x < board.tilesX; ++x) {
					targetTiles.Add (new Pair<int, int> (x, y));
				}
			}
		}

		while (timeCounter < timeToEnd)
		{

			// Fires on the first frame and then about once per second for 3 seconds, roughly three
			// ticks in all. Each tick passes skill index 3 as tileDamage's fourth argument.
			if (tickCounter <= 0f)
			{
				for (int i = 0; i < targetTiles.Count; ++i) {
					board.tileDamage (targetTiles [i].First, targetTiles [i].Second, actor, 3, true, CharacterStats.DamageTypes.none, false, false);
					board.signArea (targetTiles [i].First, targetTiles [i].Second, 1.5f, 1);
				}
				
				tickCounter += tickConstant;
			} else
			{
				tickCounter -= Time.deltaTime;
			}

			timeCounter += Time.deltaTime;

			yield return null;
		}
	}

	void Attack1(IvanquilHandController.IvanquilHand side)
	{
		int posX = 0;
		int posY = 0;

		switch (side)
		{
			case IvanquilHandController.IvanquilHand.Left:

				posX = lHandPosX;
				posY = lHandPosY;

				break;

			case IvanquilHandController.IvanquilHand.Right:

				posX = rHandPosX;
				posY = rHandPosY;

				break;
		}

		// Hits the hand tile plus the tiles EffectSquare returns around it, each with blunt damage
		// and skill index 4. It runs on every call with no cooldown check.
		List<Pair<int, int>> tilesToAffect = EffectSquare (posX, posY, 1);
		tilesToAffect.Add (new Pair<int, int> (posX, posY));

		for (int i = 0; i < tilesToAffect.Count; ++i) {
			board.tileDamage (tilesToAffect [i].First, tilesToAffect [i].Second, actor, 4, true, CharacterStats.DamageTypes.blunt, false, false);
			board.signArea (tilesToAffect [i].First, tilesToAffect [i].Second, 1.5f, 1);
		}
	}

	void Attack2(IvanquilHandController.IvanquilHand side)
	{
		int posX = 0;
		int posY = 0;

		switch (side)
		{
			case IvanquilHandController.IvanquilHand.Left:

				posX = lHandPosX;
				posY = lHandPosY;

				break;

			case IvanquilHandController.IvanquilHand.Right:

				posX = rHandPosX;
				posY = rHandPosY;
				break;
		}

		GameObject target = board.GetCharacterInTile (posX, posY);

		// Needs an occupant on the hand tile and no combo already running. The occupant's tile
		// gets the still condition for up to 5 seconds.
		if (target != null && attack2Coroutine == null)
		{
			board.tileEffect(posX, posY, actor, CharacterConds.enumsStatus.still, 0f, 0f, 5f);
			attack2Coroutine = actor.StartCoroutine(Attack2Coroutine(posX, posY, target));
		}
	}

	IEnumerator Attack2Coroutine(int currentPosX, int currentPosY, GameObject target)
	{
		float timeToEnd = 2f;
		// A tick of 2/6 s gives hits at 0, 0.33, 0.67, 1, 1.33 and 1.67, six in all with skill
		// index 5. Only one hit lands per frame, so at low frame rates later hits slip toward the
		// 2-second end.
		float tick = timeToEnd / 6;
		float currenTick = 0f;
		float timeCounter = 0f;

		while (timeCounter < timeToEnd)
		{
			if (timeCounter >= currenTick) {
				board.tileDamage (currentPosX, currentPosY, actor, 5, true, CharacterStats.DamageTypes.blunt, false, false);
				board.signArea (currentPosX, currentPosY, 1.5f, 1);

				currenTick += tick;
			}

			timeCounter += Time.deltaTime;

			yield return null;
		}

		// Ends the still condition early, because the combo lasts 2 seconds but the condition was
		// applied for 5.
		if (target != null) {
			target.GetComponent<CharacterController> ().conds.stopEffect (CharacterConds.enumsStatus.still);
		}

		// Clears the guard so Attack2 can start again.
		attack2Coroutine = null;
	}

	void Attack3(IvanquilHandController.IvanquilHand side)
	{
		int posX = 0;
		int posY = 0;

		switch (side)
		{
			case IvanquilHandController.IvanquilHand.Left:

				posX = lHandPosX;
				posY = lHandPosY;

				break;

			case IvanquilHandController.IvanquilHand.Right:

				posX = rHandPosX;
				posY = rHandPosY;

				break;
		}

		// Builds two rows of three tiles, one and two rows below the hand in y, spanning posX-1 to
		// posX+1. A hand at (4, 5) hits x 3–5 on rows 4 and 3.
		List<Pair<int, int>> tilesToAffect = new List<Pair<int, int>> ();

		tilesToAffect.Add (new Pair<int, int> (posX - 1, posY - 1));
		tilesToAffect.Add (new Pair<int, int> (posX - 0, posY - 1));
		tilesToAffect.Add (new Pair<int, int> (posX + 1, posY - 1));

		tilesToAffect.Add (new Pair<int, int> (posX - 1, posY - 2));
		tilesToAffect.Add (new Pair<int, int> (posX - 0, posY - 2));
		tilesToAffect.Add (new Pair<int, int> (posX + 1, posY - 2));

		for (int i = 0; i < tilesToAffect.Count; ++i) {
			// Each tile takes cutting damage with skill index 6 as the fourth argument.
			board.tileDamage (tilesToAffect [i].First, tilesToAffect [i].Second, actor, 6, true, CharacterStats.DamageTypes.cutting, false, false);
			board.signArea (tilesToAffect [i].First, tilesToAffect [i].Second, 1.5f, 1);
		}
	}
}
