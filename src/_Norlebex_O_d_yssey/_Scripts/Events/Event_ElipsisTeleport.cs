/*
 * Teleports the party to the node at destination and ends the event before updating the player's
 * Movement node.
 */
using UnityEngine;

public class Event_ElipsisTeleport : EventSO 
{
	public IntVector3 destination;
	PCController player;


	public override void Execute()
	{
		// Two specific destinations set or clear GameInfo.current.turnoffMusic; any other
		// destination leaves it unchanged.
		if (destination == new IntVector3(24,1,28))
			GameInfo.current.turnoffMusic = true;
		else if (destination == new IntVector3(22,1,21))
			GameInfo.current.turnoffMusic = false;

		WorldNode destinationNode = GameInfo.current.node.FindNode (destination);
		player = GameInfo.current.currentGrid.transform.parent.Find ("PlayingCharacterISO").GetComponent<PCController>();
		player.TeletransportCharactersAtNode (destinationNode);
		
		NodeEventController.eventController.EndOfEventExecution(true);
		player.gameObject.GetComponent<Movement> ().SetCurrentNode (destinationNode);
	}
}
