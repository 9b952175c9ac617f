/*
 * Points teleportDevice at the WorldNode on teleportTarget's object, then ends the event.
 */
using UnityEngine;

public class Event_ChangeTeletransportDevice : EventSO {
	public TeletransportDevice teleportDevice;
	public TeletransportDevice teleportTarget;
	
	public override void Execute() {
		teleportDevice.SetNewTeletransportTarget(teleportTarget.GetComponent<WorldNode>());
		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
