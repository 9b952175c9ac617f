/*
 * Moves the player to another zone: saves the current scene, sets the destination scene, node and
 * facing in GameInfo, sets changeZone, then ends the event.
 */
using UnityEngine;

/* Script that manages the event when Aura enters a zone linker
	 */
public class Event_ZoneLink : EventSO {
    public string zoneLinkZone;
    public IntVector3 zoneLinkNodePosition;
    public NodeDirection zoneLinkDirection;
    public bool fromShinnToDungeon;
	public Event_ZoneLink()
    {

    }

    public override void Execute()
    {
        // The scene is saved before GameInfo's destination fields are overwritten.
        SceneController.scene.SaveScene();
        if (!fromShinnToDungeon)
        {
            GameInfo.current.dungeonSceneName = zoneLinkZone;
            GameInfo.current.zoneLinkNodePosition = zoneLinkNodePosition;
            GameInfo.current.zoneLinkFacing = zoneLinkDirection;
        }
        else
        {
            // On the return trip the destination comes from returnNode and the party is rebuilt
            // from the first three saved members.
            GameInfo.current.dungeonSceneName = GameInfo.current.returnNode.tempReturnScene;
            GameInfo.current.zoneLinkNodePosition = GameInfo.current.returnNode.tempNodePosition;
            GameInfo.current.zoneLinkFacing = GameInfo.current.returnNode.tempFacing;

            // Restore party
            GameInfo.current.currentParty = new PartyController(GameInfo.current.savedParty.partyMembers[0], GameInfo.current.savedParty.partyMembers[1],
                GameInfo.current.savedParty.partyMembers[2]);
        }

        SceneController.scene.changeZone = true;

        NodeEventController.eventController.EndOfEventExecution(true);
    }
}
