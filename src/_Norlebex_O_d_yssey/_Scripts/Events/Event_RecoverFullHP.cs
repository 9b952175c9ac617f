/*
 * Sets all three characters' hp to their hpMax in StatsGameObject, whether or not they are in the
 * party, then ends the event.
 */
using UnityEngine;

public class Event_RecoverFullHP : EventSO 
{

	public override void Execute ()
	{
		StatsGameObject.current.galinaStats.hp = StatsGameObject.current.galinaStats.hpMax;
		StatsGameObject.current.stalosStats.hp = StatsGameObject.current.stalosStats.hpMax;
		StatsGameObject.current.beraniStats.hp = StatsGameObject.current.beraniStats.hpMax;

		NodeEventController.eventController.EndOfEventExecution(true);

	}

}
