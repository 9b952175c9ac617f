/*
 * Kills the heart at SceneContainer/Corazones/Corazon{index} (index 2 finds Corazon2), records it
 * in GameInfo.current.deadHearts, then ends the event.
 */
using UnityEngine;

public class Event_HeartDeath : EventSO 
{
	public int index;

	public override void Execute ()
	{
		Transform sceneCointainer = GameObject.Find ("SceneContainer").transform;
		Transform heart = sceneCointainer.Find ("Corazones").Find ("Corazon"+index);
		CorazonController_JardinDelDescenso controller = heart.GetComponentInChildren<CorazonController_JardinDelDescenso> ();
		controller.KillHeart ();

		// index must lie within deadHearts.
		GameInfo.current.deadHearts [index] = true;

		NodeEventController.eventController.EndOfEventExecution (true);
	}
}
