/*
 * Switches to the Trap state and spawns the trap interface from Resources, copying this event's
 * mini-game settings onto its TrapController; the event is not ended here.
 */
using UnityEngine;
using System.Collections.Generic;

public class Event_Trap : EventSO 
{
	public List<CharacterConds.enumsStatus> effects;
	public List<float> effectDamage;
	public float miniGameTime;
	public int numMaxMistakes;
	public int sequenceLength;
	public float reactionTime;
	public TrapController.trapDifficulty difficulty;

	public TrapController.trapEffect[] alteredEffectList;

	public bool doesRawDamage;

	public override void Execute ()
	{
		FSM.currentState.ChangeState (FSM.State.Trap);

		GameObject trapCanvas = Instantiate (Resources.Load ("Interface/TrapInterface")) as GameObject;
		// The names differ: miniGameTime becomes globalTimeInSeconds, numMaxMistakes
		// numberOfChances, sequenceLength numberOfSquares and reactionTime timeInSecondsPerSquare.
		trapCanvas.GetComponent<TrapController>().globalTimeInSeconds = miniGameTime;
		trapCanvas.GetComponent<TrapController>().numberOfChances = numMaxMistakes;
		trapCanvas.GetComponent<TrapController>().numberOfSquares = sequenceLength;
		trapCanvas.GetComponent<TrapController>().timeInSecondsPerSquare = reactionTime;
		trapCanvas.GetComponent<TrapController>().difficulty = difficulty;
		trapCanvas.GetComponent<TrapController>().alteredEffectList = alteredEffectList;
		trapCanvas.GetComponent<TrapController>().doesRawDamage = doesRawDamage;

	}
}
