/*
 * Switches the state machine to the Bestiary state.
 */
using UnityEngine;

public class Event_Bestiary : EventSO {
	public override void Execute(){
		FSM.currentState.ChangeState(FSM.State.Bestiary);
	}
}
