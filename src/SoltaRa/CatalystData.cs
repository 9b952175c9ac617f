/*
 * Catalyst consumables, where a type picks the effect and a power tier picks its strength.
 * DoTheThing works on bare CharacterStats and applies only instant effects. useItem works on a
 * battle CharacterController and starts coroutines on the user that add timed boosts to tempStats
 * and later remove them. Each timed effect stores its Coroutine handle in a per-type field on the
 * controller; CanUseCatalyst reads that field to block stacking, and the coroutine clears it when
 * it ends. Timers wait while timeScale is 0 and freeze while the board's sync mode is not Off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class CatalystData : ConsumableItemData {

	/// <summary>
	/// Duration in seconds for the timed effects that useItem starts: Vitality, Radiance and the
	/// six stat types.
	/// </summary>
	public float timeInSeconds;
	public CatalystType type;
	public CatalystPower power;

	/// <summary>
	/// Handle of the running tile search. ShootArrowRain polls it, and GetArrowRainTiles sets it to
	/// null when done, so it also works as a completion flag.
	/// </summary>
	protected Coroutine arrowRainFindTiles;
	/// <summary>
	/// These fields live on the item asset, not on the user, so every character using the same
	/// asset shares them. The ArdaliaBow cooldown stops a second rain from starting while one is in
	/// progress.
	/// </summary>
	protected List<Pair<int, int>> arrowRainTiles;

	/// <summary>
	/// Every spawned arrow needs an ArdaliaArrowRainController component, which ShootArrowRain
	/// fills in.
	/// </summary>
	public GameObject arrowPrefab;

	public enum CatalystType{
		Vitality,
		Radiance,
		Warrior,
		Scholar,
		Knight,
		Archer,
		Thief,
		Barbarian,
		Clarity,
		Isolation,
		Restitution,
		Help,
		Definitive,
		Lazarus,
		ArdaliaBow
	}

	/// <summary>
	/// Tier selector: Vitality heals 30, 40 or 50 percent of max HP, and the stat types add 10, 15
	/// or 20 percent. Radiance ignores it.
	/// </summary>
	public enum CatalystPower{
		Power0,
		Power1,
		Power2,

	}

	/// <summary>
	/// Works without coroutines, so only instant effects run: Vitality heals at once and the cure
	/// types clear their status groups. Radiance, the stat types, Lazarus and ArdaliaBow apply
	/// nothing of their own here.
	/// </summary>
	public override void DoTheThing(CharacterStats character)
	{
		AudioController.current.audioPSW(AudioController.current.effectsAudio[0], true);

        base.DoTheThing(character);
		switch (type)
		{
		case CatalystType.Vitality:
                float healAmmount = 0;

                switch (power) {
				case CatalystPower.Power0:
					healAmmount = character.hpMax * 0.3f;
					break;
				case CatalystPower.Power1:
					healAmmount = character.hpMax * 0.4f;
					break;
				case CatalystPower.Power2:
					healAmmount = character.hpMax * 0.5f;
					break;
				default:
					healAmmount = character.hpMax * 0.3f;
					break;
			}

            // The heal is floored before adding and the result is capped at hpMax. For example,
            // hpMax 200 at Power1 heals 80, so hp 150 becomes 230 and is clamped to 200.
            if (healAmmount > character.hpMax) {
                character.hp = character.hpMax;
			} else {
                character.hp += Mathf.FloorToInt(healAmmount);
			}

			if (character.hp > character.hpMax) {
				character.hp = character.hpMax;
			}

			break;
		case CatalystType.Radiance:
			break;
		case CatalystType.Warrior:

			break;
		case CatalystType.Scholar:
			break;
		case CatalystType.Knight:
			break;
		case CatalystType.Archer:
			break;
		case CatalystType.Thief:
			break;
		case CatalystType.Barbarian:
			break;
		case CatalystType.Clarity:
			ClarityAntidote(character);
			break;
		case CatalystType.Isolation:
				AudioController.current.audioPSW(AudioController.current.effectsAudio[0], true);
				IsolationAntidote(character);
			    
			break;
		case CatalystType.Lazarus:

			break;
		case CatalystType.Restitution:
			RestitutionAntidote(character);
			break;
		case CatalystType.Help:
			HelpAntidote(character);
			break;
		case CatalystType.Definitive:
			DefinitiveAntidote(character);
			break;
		}
	}

	/// <summary>
	/// Timed types start coroutines on the user's MonoBehaviour so they outlive this call. Each
	/// handle goes into the matching *InUse field that CanUseCatalyst checks.
	/// </summary>
	public override void useItem (CharacterController user)
	{
		AudioBattle.baudio.audioPSW(AudioBattle.baudio.catalyst_sfx);
        switch (type) {

		case CatalystType.Vitality:
				// Declared inside the Vitality section but scoped to the whole switch, so the
				// later sections reuse this variable after assigning it.
				float healAmmount = 0;

				switch (power) {
				case CatalystPower.Power0:
					healAmmount = user.stats.hpMax * 0.3f;
					break;
				case CatalystPower.Power1:
					healAmmount = user.stats.hpMax * 0.4f;
					break;
				case CatalystPower.Power2:
					healAmmount = user.stats.hpMax * 0.5f;
					break;
				default:
					healAmmount = user.stats.hpMax * 0.3f;
					break;
				}
                
			user.vitalityInUse = user.StartCoroutine(ModifyHPOverTime(user, healAmmount, timeInSeconds));
			break;
		case CatalystType.Radiance:

				// The Radiance amount depends only on the user's tag: 1 for Berani and 15 for
				// everyone else, at every tier. ModifyRecoveryTime treats it as a flat value for
				// Berani and as a percentage for Galina and Stalos.
				switch (power)
				{
				case CatalystPower.Power0:

                    if (user.tag == "Berani") {
                        healAmmount = 1;
					}else {
                        healAmmount = 15;
					}

					break;
				case CatalystPower.Power1:
                    if (user.tag == "Berani") {
						healAmmount = 1;
					} else {
						healAmmount = 15;
					}
					break;
				case CatalystPower.Power2:
					if (user.tag == "Berani")
					{
						healAmmount = 1;
					}
					else
					{
						healAmmount = 15;
					}
					break;
				default:
					if (user.tag == "Berani")
					{
						healAmmount = 1;
					}
					else
					{
						healAmmount = 15;
					}
					break;
				}

			user.radianceInUse = user.StartCoroutine(ModifyRecoveryTime(user, healAmmount, timeInSeconds));

			break;
		case CatalystType.Warrior:
				// Percentage boost passed to ModifyStat. An unknown tier yields 0, which still
				// starts the coroutine and blocks reuse for its duration.
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.warriorInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Warrior));
			break;
		case CatalystType.Scholar:
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.scholarInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Scholar));
			break;
		case CatalystType.Knight:
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.knightInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Knight));
			break;
		case CatalystType.Archer:
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.archerInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Archer));
			break;
		case CatalystType.Thief:
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.thiefInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Thief));
			break;
		case CatalystType.Barbarian:
				switch (power)
				{
				case CatalystPower.Power0:
					healAmmount = 10;
					break;
				case CatalystPower.Power1:
					healAmmount = 15;
					break;
				case CatalystPower.Power2:
					healAmmount = 20;
					break;
				default:
					healAmmount = 0;
					break;
				}

			user.barbarianInUse = user.StartCoroutine(ModifyStat(user, (int)healAmmount, timeInSeconds, CatalystType.Barbarian));
			break;
		case CatalystType.Clarity:
			ClarityAntidote(user);
			break;
		case CatalystType.Isolation:
			IsolationAntidote(user);
			break;
		// Lazarus has an effect only on this controller path, because Resurrect needs the user's
		// board position.
		case CatalystType.Lazarus:
			Resurrect(user);
			break;
		case CatalystType.Restitution:
			RestitutionAntidote(user);
			break;
		case CatalystType.Help:
			HelpAntidote(user);
			break;
		case CatalystType.Definitive:
			DefinitiveAntidote(user);
			break;

        case CatalystType.ArdaliaBow: {
            // Fires only once the shared cooldown in GameInfo has run out. It is set to 20 before
            // the rain starts and counts down only after every arrow has spawned, so the bow can't
            // retrigger mid-rain. While it is still cooling down, nothing happens.
            if (GameInfo.current.ardaliaItemCD <= 0) {
                    GameInfo.current.ardaliaItemCD = 20;
                    user.StartCoroutine(ShootArrowRain(user));
			}
			break;
			}

		}
	}

	/// <summary>
	/// Spreads the heal across timeInSeconds by adding effect*deltaTime/timeInSeconds each frame.
	/// For example, 60 HP over 10 s at 0.02 s per frame adds 0.12 per frame. It stops early when
	/// the user dies or reaches full HP, and the rest of the heal is lost.
	/// </summary>
	private IEnumerator ModifyHPOverTime(CharacterController user, float effect, float timeInSeconds){
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		float nextModification = 0;
		float alreadyModified = 0;
		float nextModificationRest = 0;

		// Skips the starting frame, then waits out any pause with timeScale 0 before the visual
		// effect appears.
		yield return null;

		while (Time.timeScale == 0){
			yield return null;
		}

		// Loaded by path from Resources. The effect is parented to the user so it follows them.
		GameObject healEffectPrefab = Resources.Load<GameObject>("fx/Healing_OverTime/HealingOverTime");
		GameObject healEffect = Instantiate(healEffectPrefab, user.gameObject.transform.position, healEffectPrefab.transform.rotation);
		healEffect.transform.parent = user.gameObject.transform;
		healEffect.GetComponent<ParticleSystem>().Play();

		while (currentTime < end && !user.moving.death) {

			if (user.board.boardMode == BoardController.syncMode.Off)
			{


				if (user.stats.hp < user.stats.hpMax)
				{

					nextModification = effect * Time.deltaTime / timeInSeconds;

					// When less than one step remains, the remainder is added instead, hp is
					// rounded to a whole number and the loop exits. For example, with 0.05 left
					// and a 0.12 step, 0.05 is added.
					if (effect - alreadyModified < nextModification)
					{
						float finalHP = Math.Min(user.stats.hpMax, user.stats.hp + (effect - alreadyModified));
						user.stats.hp = Mathf.RoundToInt(finalHP);
						break;
					}
					else
					{
						user.stats.hp = Math.Min(user.stats.hpMax, user.stats.hp + nextModification);
					}


					alreadyModified += nextModification;


					currentTime = Time.time;

					yield return null;

				}
				else
				{
					break;
				}

			}
			else{
				
				// While the board is synchronizing, the remaining time carries forward unchanged,
				// so the heal pauses instead of expiring. For example, 4 s left stays 4 s left.
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}

		}

		// Clears the handle so CanUseCatalyst allows another Vitality, even when the loop ended
		// early.
		user.vitalityInUse = null;

		Destroy(healEffect);

    }

	/// <summary>
	/// Raises the user's recovery-rate stat in tempStats for timeInSeconds, then subtracts exactly
	/// the amount added, so other changes made to the same stat in the meantime survive.
	/// </summary>
	private IEnumerator ModifyRecoveryTime(CharacterController user, float effect, float timeInSeconds){

		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		float valueAdded = -1;

		while (Time.timeScale == 0)
		{
			yield return null;
		}

		switch (user.tag){

		case "Galina":

			// Galina and Stalos get a percentage of their base rate, and Berani gets the flat
			// effect. For example, RT_concentration 40 with effect 15 adds 6.
			valueAdded = (user.stats.RT_concentration * effect) / 100;
			user.stats.tempStats.RT_concentration += valueAdded;
			break;

		case "Berani":

			valueAdded = effect;
			user.stats.tempStats.RT_energy += valueAdded;
			break;

		case "Stalos":
			valueAdded = (user.stats.RT_echo * effect) / 100;
			user.stats.tempStats.RT_echo += valueAdded;

			break;
		default:
			// Any other tag ends the coroutine before any stat is changed.
			yield break;
		}

		while (currentTime < end) {
			if (user.GetComponent<CharacterController> ().board.boardMode == BoardController.syncMode.Off) {

				currentTime = Time.time;
				yield return null;


			} else {
				// Same pause-while-synchronizing rule as ModifyHPOverTime: the remaining time is
				// carried forward.
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}

		}

		switch (user.tag){

		case "Galina":

			user.stats.tempStats.RT_concentration -= valueAdded;
			break;

		case "Berani":

			user.stats.tempStats.RT_energy -= valueAdded;
			break;

		case "Stalos":

			user.stats.tempStats.RT_echo -= valueAdded;

			break;
		default:
			yield break;
		}

		user.radianceInUse = null;



	}

	/// <summary>
	/// Adds a percentage of one base stat to tempStats, chosen by type. It holds the boost for
	/// timeInSeconds, then removes it and clears that type's handle.
	/// </summary>
	private IEnumerator ModifyStat(CharacterController user, int effect, float timeInSeconds, CatalystType type){
		float currentTime = Time.time;
		float end = currentTime + timeInSeconds;
		int valueAddedA = -1;
		int valueAddedB = -1;

		while (Time.timeScale == 0)
		{
			yield return null;
		}

		switch (type){

			case CatalystType.Warrior:
				// Integer division truncates: attack 37 with effect 15 gives 555/100 = 5.
				valueAddedA = (user.stats.attack * effect) / 100;
                user.stats.tempStats.attack += valueAddedA;

                break;
			case CatalystType.Scholar:
				valueAddedA = (user.stats.technique * effect) / 100;
				user.stats.tempStats.technique += valueAddedA;
                
                break;
			case CatalystType.Knight:
				valueAddedA = (user.stats.defense * effect) / 100;
				user.stats.tempStats.defense += valueAddedA;

                break;
			case CatalystType.Archer:
				valueAddedA = (user.stats.aim * effect) / 100;
                user.stats.tempStats.aim += valueAddedA;

                break;
			case CatalystType.Thief:
				valueAddedA = (user.stats.speed * effect) / 100;

				// Caps the temporary speed at 15. For example, base speed 30 with effect 20 gives
				// 6, but if tempStats.speed is already 12 only 3 is added. The capped amount is
				// what gets stored and later removed.
				if (user.stats.tempStats.speed + valueAddedA > 15)
				{

					valueAddedA = 15 - user.stats.tempStats.speed;
				}

				user.stats.tempStats.speed += valueAddedA;


				break;
			case CatalystType.Barbarian:
				valueAddedA = (user.stats.critical * effect) / 100;
                user.stats.tempStats.critical += valueAddedA;

                break;
		default:
			yield break;
		}

		while (currentTime < end)
		{

			// The timer freezes while the board is synchronizing by carrying the remaining time
			// forward.
			if (user.board.boardMode == BoardController.syncMode.Off)
			{
				currentTime = Time.time;
				yield return null;
			}
			else
			{
				end = Time.time + (end - currentTime);
				currentTime = Time.time;
				yield return null;
			}
		}

		switch (type)
		{

			case CatalystType.Warrior:
				user.stats.tempStats.attack -= valueAddedA;

                user.warriorInUse = null;
				break;
			case CatalystType.Scholar:
				user.stats.tempStats.technique -= valueAddedA;

                user.scholarInUse = null;
				break;
			case CatalystType.Knight:
				user.stats.tempStats.defense -= valueAddedA;

                user.knightInUse = null;
				break;
			case CatalystType.Archer:
                user.stats.tempStats.aim -= valueAddedA;

                user.archerInUse = null;
				break;
			case CatalystType.Thief:
				user.stats.tempStats.speed -= valueAddedA;
				user.thiefInUse = null;
				break;
			case CatalystType.Barbarian:
                user.stats.tempStats.critical -= valueAddedA;

                user.barbarianInUse = null;
				break;
			default:
				yield break;
		}
	}

	/// <summary>
	/// Clears poisoned, blind, nullified and slowed through user.conds and sets Clarity immunity to
	/// 5. The CharacterStats overload below does the same through the CharacterConds component on
	/// the same object.
	/// </summary>
	private void ClarityAntidote(CharacterController user){
		user.conds.stopEffect(CharacterConds.enumsStatus.poisoned);
		user.conds.stopEffect(CharacterConds.enumsStatus.blind);
		user.conds.stopEffect(CharacterConds.enumsStatus.nullified);
		user.conds.stopEffect(CharacterConds.enumsStatus.slowed);
		user.conds.SetClarityInmunity(5);
	}

	private void ClarityAntidote(CharacterStats user){
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.poisoned);
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.blind);
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.nullified);
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.slowed);
		user.GetComponent<CharacterConds>().SetClarityInmunity(5);
	}

	/// <summary>
	/// Clears burned, frozen and discharge and sets Isolation immunity to 5.
	/// </summary>
	private void IsolationAntidote(CharacterController user){
		user.conds.stopEffect(CharacterConds.enumsStatus.burned);
		user.conds.stopEffect(CharacterConds.enumsStatus.frozen);
		user.conds.stopEffect(CharacterConds.enumsStatus.discharge);
		user.conds.SetIsolationInmunity(5);
	}

	private void IsolationAntidote(CharacterStats user){
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.burned);
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.frozen);
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.discharge);
		user.GetComponent<CharacterConds>().SetIsolationInmunity(5);
	}

	/// <summary>
	/// Clears weakness, exhaustion and sickness and sets Restitution immunity to 5.
	/// </summary>
	private void RestitutionAntidote(CharacterController user){
		user.conds.stopEffect(CharacterConds.enumsStatus.weakness);     
		user.conds.stopEffect(CharacterConds.enumsStatus.exhaustion); 
		user.conds.stopEffect(CharacterConds.enumsStatus.sickness);   
		user.conds.SetRestitutionInmunity(5); 
	}

	private void RestitutionAntidote(CharacterStats user){
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.weakness);     
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.exhaustion); 
		user.GetComponent<CharacterConds>().stopEffect(CharacterConds.enumsStatus.sickness);   
		user.GetComponent<CharacterConds>().SetRestitutionInmunity(5); 
	}

	/// <summary>
	/// Runs all three cures, each of which clears its status group and sets its immunity.
	/// </summary>
	private void HelpAntidote(CharacterController user){
		ClarityAntidote(user);
		IsolationAntidote(user); 
		RestitutionAntidote(user); 
		user.conds.SetClarityInmunity(5);
		user.conds.SetIsolationInmunity(5);
		user.conds.SetRestitutionInmunity(5);
	}

	private void HelpAntidote(CharacterStats user){
		ClarityAntidote(user);
		IsolationAntidote(user); 
		RestitutionAntidote(user); 
		user.GetComponent<CharacterConds>().SetClarityInmunity(5);
		user.GetComponent<CharacterConds>().SetIsolationInmunity(5);
		user.GetComponent<CharacterConds>().SetRestitutionInmunity(5);
	}

	/// <summary>
	/// Heals up to hpMax over 0.1 s and clears all three status groups. It then sets each immunity
	/// to 20 after the cures have set 5, so 20 is the last value written. The 20 s recovery boost
	/// of 7 at the end is not stored in radianceInUse, so it does not block a Radiance catalyst.
	/// </summary>
	private void DefinitiveAntidote(CharacterController user){
		user.StartCoroutine(ModifyHPOverTime(user, user.stats.hpMax, .1f));
		ClarityAntidote(user);
		IsolationAntidote(user); 
		RestitutionAntidote(user); 
		user.conds.SetClarityInmunity(20);
		user.conds.SetIsolationInmunity(20);
		user.conds.SetRestitutionInmunity(20);
		user.StartCoroutine(ModifyRecoveryTime(user, 7f, 20f));
	}

	/// <summary>
	/// Sets hp to hpMax at once and starts no recovery boost.
	/// </summary>
	private void DefinitiveAntidote(CharacterStats user){
		user.hp = user.hpMax;
		ClarityAntidote(user);
		IsolationAntidote(user); 
		RestitutionAntidote(user); 
		user.GetComponent<CharacterConds>().SetClarityInmunity(20);
		user.GetComponent<CharacterConds>().SetIsolationInmunity(20);
		user.GetComponent<CharacterConds>().SetRestitutionInmunity(20);
	}

	/// <summary>
	/// Checks only the one tile the user faces, one column to the right or left. A dead character
	/// there ("P" content) is revived with 25 percent of its hpMax; for example, 200 gives 50.
	/// </summary>
	private void Resurrect(CharacterController user){
		
        if (user.FallenComradeNear()) {

            if (user.moving.facingRight) {
				BoardController.tile rightSide = user.board.tiles[user.moving.posX +1, user.moving.posY];
                if (rightSide.typeContent == "P" && rightSide.refGaOb != null && rightSide.refGaOb.GetComponent<CharacterController>().moving.death){
					rightSide.refGaOb.GetComponent<CharacterController>().Resurrect( rightSide.refGaOb.GetComponent<CharacterController>().stats.hpMax * 25 / 100);
				}
			} else {
				BoardController.tile leftSide = user.board.tiles[user.moving.posX -1, user.moving.posY];
                if (leftSide.typeContent == "P" && leftSide.refGaOb != null && leftSide.refGaOb.GetComponent<CharacterController>().moving.death){
					leftSide.refGaOb.GetComponent<CharacterController>().Resurrect( leftSide.refGaOb.GetComponent<CharacterController>().stats.hpMax * 25 / 100);
				}
			}
		}

	}

	/// <summary>
	/// Only Vitality, Radiance and the six stat types can be blocked, and only while their
	/// coroutine handle is set. Every other type returns true, including ArdaliaBow, whose cooldown
	/// is checked in useItem.
	/// </summary>
	public bool CanUseCatalyst(CharacterController user){
		switch (type)
		{
		case CatalystType.Vitality:
			return user.vitalityInUse == null;
		case CatalystType.Radiance:
			return user.radianceInUse == null;
		case CatalystType.Warrior:
			return user.warriorInUse == null;
		case CatalystType.Scholar:
			return user.scholarInUse == null;
		case CatalystType.Knight:
			return user.knightInUse == null;
		case CatalystType.Archer:
			return user.archerInUse == null;
		case CatalystType.Thief:
			return user.thiefInUse == null;
		case CatalystType.Barbarian:
			return user.barbarianInUse == null;
		}

		return true;

	}

    /// <summary>
    /// Counts the shared ArdaliaBow cooldown down by frame time until it reaches zero or below.
    /// </summary>
    private IEnumerator CooldownCounter(CharacterStats userStats) {
        while (GameInfo.current.ardaliaItemCD > 0f) {
            GameInfo.current.ardaliaItemCD -= Time.deltaTime;
            yield return null;
		}
		
	}

	/// <summary>
	/// Waits for the tile search, then spawns one arrow per chosen tile, one per frame, each with a
	/// random start delay of 0 to 1.2 s. Tile column and row map to world x and z through the
	/// board's udH and udW, at a fixed height.
	/// </summary>
	private IEnumerator ShootArrowRain(CharacterController user) {

        arrowRainFindTiles = user.StartCoroutine(GetArrowRainTiles(42, user));


        while (arrowRainFindTiles != null) {
            yield return null;
        }

        for (int x = 0; x < arrowRainTiles.Count; x++) {

            float rnd = UnityEngine.Random.Range(0f, 1.2f);

            Vector3 spawnPosition = new Vector3(arrowRainTiles[x].First * user.board.udH, Constantes.VALOR_EJE_Y, arrowRainTiles[x].Second * user.board.udW);
            GameObject arrow = Instantiate(arrowPrefab, spawnPosition, Quaternion.identity);
            arrow.GetComponent<ArdaliaArrowRainController>().posX = arrowRainTiles[x].First;
            arrow.GetComponent<ArdaliaArrowRainController>().posY = arrowRainTiles[x].Second;
            arrow.GetComponent<ArdaliaArrowRainController>().ardalia = user;
			arrow.GetComponent<ArdaliaArrowRainController>().board = user.board;
            arrow.GetComponent<ArdaliaArrowRainController>().waitTime = rnd;
            yield return null;
        }

        // The list is reset, and only then does the cooldown start counting down, running on the
        // stats component.
        arrowRainTiles = new List<Pair<int, int>>();
        user.stats.StartCoroutine(CooldownCounter(user.stats));
    }

    /// <summary>
    /// Picks count distinct random tiles, one attempt per frame. A repeated pick is dropped but
    /// still costs a frame, so the board must have at least count tiles for the loop to end.
    /// </summary>
    private IEnumerator GetArrowRainTiles(int count, CharacterController user) {
		
        arrowRainTiles = new List<Pair<int, int>>();
        bool tileFound = false;

        while (arrowRainTiles.Count < count) {

            int posX = UnityEngine.Random.Range(0, user.board.tilesX);
            int posY = UnityEngine.Random.Range(0, user.board.tilesY);

            for (int a = 0; a < arrowRainTiles.Count; a++) {
                if (arrowRainTiles[a].First == posX && arrowRainTiles[a].Second == posY) {
                    tileFound = true;
                }
            }

            if (!tileFound) {
                arrowRainTiles.Add(new Pair<int, int>(posX, posY));

            } else {
                tileFound = false;
            }
            yield return null;
        }

        // Nulling the handle releases the wait loop in ShootArrowRain.
        arrowRainFindTiles = null;
		
    }
        
    
}
