/*
 * Counts character timers down by frame time and ends the timed conditions they govern. A caller
 * must invoke cooldowns, alters_cooldowns and effects_cooldowns each frame, after Start has cached
 * the CharacterController. The last two read actor without a null check. alters_cooldowns runs
 * three condition timers held in actor.conds, and clears each status flag once its timer is spent.
 */
using UnityEngine;





public class CharacterCooldowns : MonoBehaviour {

	//Counters for characters tasks

	public float SpeedCDT;

	public float GuardCDT;

	public float CoverCDT;

	public float movementCDT;

	public float ComboCDT;

	public float AttackCDT;

	public float FlankCDT;

	public float ThinkCDT;

	public float RoundCDT;

	

	public float EnergyCDT;

	public float EchoCDT;

	public float ConcentrationCDT;

	public float CatalystCDT;

	public float ManaCDT;

	public float RegenerationCDT;

	public float PoisonedCDT;



	private CharacterController actor;

	

	void Start () {

		actor = GetComponent<CharacterController>();

	}

	public void cooldowns (){

		if (actor != null) {

			// Each timer stops once it reaches zero or below, so it can end slightly negative:
			// 0.01 minus a 0.016 frame leaves -0.006.
			if (SpeedCDT  > 0) {SpeedCDT -= Time.deltaTime;}

			if (movementCDT > 0) {movementCDT -= Time.deltaTime;}

			if (FlankCDT > 0) {FlankCDT -= Time.deltaTime;}

			if (AttackCDT > 0) {AttackCDT -= Time.deltaTime;}

			if (ThinkCDT > 0) {ThinkCDT -= Time.deltaTime;}

			if (RoundCDT > 0) {RoundCDT -= Time.deltaTime;}

			if (CoverCDT  > 0) {CoverCDT  -= Time.deltaTime;}

			if (ComboCDT  > 0) {ComboCDT  -= Time.deltaTime;}

			if (GuardCDT  > 0) {GuardCDT  -= Time.deltaTime;} else {}

		}

	}

	public void alters_cooldowns(){	



		if (actor.conds.AlteredCDT[0] > 0){

			actor.conds.AlteredCDT[0] -= Time.deltaTime;

			// An hp above 1 is required, so poison never takes the last point.
			if(actor.stats.hp > 1 && actor.conds.alteredStatus[0] == true){

				// PoisonedCDT counts down from 1, then triggers one modStatus call with a fifth of
				// RT_hp, so ticks come about once a second.
				if(PoisonedCDT >= 0) {

					PoisonedCDT -= Time.deltaTime;

				}else if(actor.moving.death == false){

					actor.stats.modStatus(-1,1,actor.stats.RT_hp/5);

					PoisonedCDT = 1f;

				}

			}

		} else if(actor.conds.alteredStatus[0] == true){

				actor.conds.alteredStatus[0] = false;

		}

		if (actor.conds.AlteredCDT[1] > 0){

			actor.conds.AlteredCDT[1] -= Time.deltaTime;

		} else if (actor.conds.alteredStatus[1] == true){

			actor.conds.alteredStatus[1] = false;

		}

		

		if (actor.conds.AlteredCDT[2] > 0){

			actor.conds.AlteredCDT[2] -= Time.deltaTime;

		}	else if (actor.conds.alteredStatus[2] == true){

			actor.conds.alteredStatus[2] = false;

				

		}



	}

	

	public void effects_cooldowns(){

		// While the timer runs, modStatus is applied every frame that hp is below hpMax.
		if (CatalystCDT > 0 && actor.moving.death == false){

			CatalystCDT -= Time.deltaTime;

			if (actor.stats.hp < actor.stats.hpMax){

				actor.stats.modStatus(0,1,actor.stats.RT_hp);

			}

			

		}



	}



}
