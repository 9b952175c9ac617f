/*
 * Switches zones through a dedicated teleport after saving the scene. The outbound direction
 * stores the current scene, node and a Back facing in shinnReturnNode and sends the player to a
 * fixed scene at node (1,0,5) facing Left; the return direction reads those stored values back.
 */
using UnityEngine;

/* Script that is used only to use the teleport from Shinn to Bakers
	 */
public class Event_ZoneLinkBakers : EventSO
{
    public bool fromShinnToBakers;
    public Event_ZoneLinkBakers()
    {

    }

    public override void Execute()
    {
        SceneController.scene.SaveScene();
        if (fromShinnToBakers)
        {
            GameInfo.current.shinnReturnNode.tempReturnScene = SceneController.scene.activeScene.sceneName;
            GameInfo.current.shinnReturnNode.tempNodePosition = GameInfo.current.node.positionIndex;
            GameInfo.current.shinnReturnNode.tempFacing = NodeDirection.Back;
            GameInfo.current.dungeonSceneName = "SalonDeLosBakers";
            GameInfo.current.zoneLinkNodePosition = new IntVector3(1,0,5);
            GameInfo.current.zoneLinkFacing = NodeDirection.Left;
            
        }
        else
        {
            GameInfo.current.dungeonSceneName = GameInfo.current.shinnReturnNode.tempReturnScene;
            GameInfo.current.zoneLinkNodePosition = GameInfo.current.shinnReturnNode.tempNodePosition;
            GameInfo.current.zoneLinkFacing = GameInfo.current.shinnReturnNode.tempFacing;
        }

        // changeZone is set only after the destination fields are filled.
        SceneController.scene.changeZone = true;

        NodeEventController.eventController.EndOfEventExecution(true);
    }
}
