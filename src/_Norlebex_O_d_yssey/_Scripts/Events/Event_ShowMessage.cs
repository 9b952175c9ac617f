/*
 * Shows a system message for the given input button and text, then ends the event at once.
 */
using UnityEngine;

public class Event_ShowMessage : EventSO
{
	public InputController.InputButtonType button;
	public string message;

	public override void Execute()
	{
		SystemMessage.Show (button, message);
		NodeEventController.eventController.EndOfEventExecution (true);
	}
}
