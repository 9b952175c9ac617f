/*
 * Gives the clock to the current state's MenuStateClock, switches the state machine to Clock, and
 * then ends the event.
 */
using UnityEngine;

public class Event_Clock : EventSO {
	public ClockMechanism clock;

	public override void Execute(){ 
		FSM.currentState.GetComponent<MenuStateClock>().clock = clock;
		FSM.currentState.ChangeState(FSM.State.Clock);
		NodeEventController.eventController.EndOfEventExecution(true);

	}
}
