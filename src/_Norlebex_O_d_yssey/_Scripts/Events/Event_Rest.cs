/*
 * Fully restores each party member in GameInfo.current, clears their conditions, triggers the rest
 * node's light effect if present, then switches to the Rest state and ends the event.
 */
using UnityEngine;

public class Event_Rest : EventSO 
{
	public bool travelToShinn;

	public override void Execute ()
	{
		// travelToShinn is handed to MenuStateRest on the current state object before the change
		// to Rest.
		FSM.currentState.gameObject.GetComponent<MenuStateRest>().travelToShinn = travelToShinn;

		// Galina
		if (GameInfo.current.currentParty.IsInParty ("Galina"))
		{
			// After HP, concentration bars follow level: below 2 gives 1, 2–3 gives 2, 4–5 gives 3
			// and 6 or more gives 4, so level 5 gets 3.
			GameInfo.current.galina.hp = GameInfo.current.galina.hpMax;

			// Stage 1 - 2
			if (GameInfo.current.galina.level < 2)
				GameInfo.current.galina.concentrationBars = 1;
			// Stage 3 - 4
			else if (GameInfo.current.galina.level < 4)
				GameInfo.current.galina.concentrationBars = 2;
			// Stage 5
			else if (GameInfo.current.galina.level < 6)
				GameInfo.current.galina.concentrationBars = 3;
			// Stage 6
			else
				GameInfo.current.galina.concentrationBars = 4;
			
			GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}

		// Stalos
		if (GameInfo.current.currentParty.IsInParty ("Stalos"))
		{
			GameInfo.current.stalos.hp = GameInfo.current.stalos.hpMax;
			// Stalos and Berani also refill their own resource and skillCounter to the maximum.
			GameInfo.current.stalos.echo = GameInfo.current.stalos.echoMax;
			GameInfo.current.stalos.skillCounter = GameInfo.current.stalos.skillCounterMax;
			
			GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}

		// Berani
		if (GameInfo.current.currentParty.IsInParty ("Berani"))
		{
			GameInfo.current.berani.hp = GameInfo.current.berani.hpMax;
			GameInfo.current.berani.energy = GameInfo.current.berani.energyMax;
			GameInfo.current.berani.skillCounter = GameInfo.current.berani.skillCounterMax;
			
			GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}
		

		// A node without NodoDescanso_FX skips the effect.
		NodoDescanso_FX FX_controller = GameInfo.current.node.transform.GetComponentInChildren<NodoDescanso_FX>();
		// Cuando parpadea la bombilla de la farola (Grass + Tree canvas)
		if (FX_controller != null)
		{
			FX_controller.changeState = true;
		}

		FSM.currentState.ChangeState (FSM.State.Rest);
		NodeEventController.eventController.EndOfEventExecution(true);
	}


}
