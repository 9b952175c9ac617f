/*
 * Switches the game state to FastTravel without ending the event itself.
 */
using UnityEngine;

public class Event_FastTravel : EventSO 
{

	public override void Execute () 
	{
		FSM.currentState.ChangeState(FSM.State.FastTravel);
	}

}
