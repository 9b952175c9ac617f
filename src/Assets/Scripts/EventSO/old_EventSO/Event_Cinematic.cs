/*
 * Passes cinematicNumber to the current state's GameStateCinematic component, then switches the
 * state machine to Cinematic.
 */
using UnityEngine;

public class Event_Cinematic : EventSO {

    public int cinematicNumber;

	public override void Execute(){
        FSM.currentState.GetComponent<GameStateCinematic>().cinematicIndex = cinematicNumber;
        FSM.currentState.ChangeState(FSM.State.Cinematic);
	}
}
