/*
 * Activates the WaterfallController on the WaterfallControl object, then ends the event passing
 * false.
 */
using UnityEngine;

public class Event_Crank : EventSO 
{

	public override void Execute ()
	{
		WaterfallController DamController = GameObject.Find ("WaterfallControl").GetComponent<WaterfallController> ();
		DamController.goActive = true;

		NodeEventController.eventController.EndOfEventExecution (false);

	}
}
