/*
 * Reports whether a node or edge event has been executed. An empty sceneName checks the loaded
 * grid; otherwise the stored records of the named scene are checked. In the grid case, edge -1
 * selects the node's own myExecutedEvents and any other value selects that edge's executedEvents.
 * In the scene case it scans SceneController's scenes for a matching name and node gridPosition.
 * The answer is negated for NOTExecuted.
 */
using UnityEngine;


public class Condition_ExecutedEvent : EventSO_Condition {
	public enum ExecutionState{executed, NOTExecuted}
	public string sceneName;
	public IntVector3 nodeID;
	public int edge;
	public int eventIndex;

	bool executed;

	public ExecutionState isExecuted;

	public override bool Check(){
		bool result = false;
		// CHECKING NODE EVENT
		if(sceneName == string.Empty){
			// Without an event controller the grid is not checked, and result is false in both
			// modes.
			if(NodeEventController.eventController != null){
				Transform grid = GameObject.FindGameObjectWithTag("Grid").transform;
				WorldNode node = grid.Find("GridLayer"+nodeID.y).Find("Node_"+nodeID.x+"_"+nodeID.z).GetComponent<WorldNode>();
				
				//CHECKING NODE EVENT
				if(edge == -1){
                    if (node.myExecutedEvents[eventIndex] == true)
                    {
                        executed = true;
                        Debug.Log("Node:" + nodeID.x + "," + nodeID.y + "," + nodeID.z + "Evento " + eventIndex + ": " + node.myExecutedEvents[eventIndex]);
                    }
                    else
                    {
                        executed = false;
                        Debug.Log("Node:" + nodeID.x + "," + nodeID.y + "," + nodeID.z + "Evento " + eventIndex + ": " + node.myExecutedEvents[eventIndex]);
                    }
				}else{
					//CHECKING EDGE EVENT
                    Debug.Log("NODE: " + node.positionIndex.x + "," + node.positionIndex.y + "," + node.positionIndex.z + " Edge: " + edge);
                    if (node.nodeEdges[edge].executedEvents[eventIndex] == true)
                    {
                        executed = true;
                    }
                    else
                    {
                        executed = false;
                    }
				}
				
				if(isExecuted == ExecutionState.executed){
					if(executed){
						result = true;
					}else{
						result = false;
					}
				}else{
					if(isExecuted == ExecutionState.NOTExecuted){
						if (executed){
							result = false;
						}else{
							result = true;
						}
					}
				}
			}else{
				result = false;
			}
			return result;
		}
		// CHECKING SCENE EVENT
		result = false;
		// With no stored scenes the negation is skipped, so both modes return false.
		if(SceneController.scene.scenes.Count > 0){
			for(int i = 0; i< SceneController.scene.scenes.Count; i++){
				if(SceneController.scene.scenes[i].sceneName == sceneName){
					// Matches across scenes and nodes are only OR'd into result; once result is
					// true, it is never reset to false.
					for (int j = 0; j < SceneController.scene.scenes[i].myNodes.nodes.Count; j++) { // foreach node in the list we check if its the node we want 
                        if (SceneController.scene.scenes[i].myNodes.nodes[j].gridPosition == nodeID) {
                            if (SceneController.scene.scenes[i].myNodes.nodes[j].executedEvents[eventIndex] == true) {
                                result = true;
                            }
                        }
                    }
				}
			}
			// The negation runs once, after every matching record has been checked.
			if(isExecuted == ExecutionState.NOTExecuted){
				result = !result;
			}
		}
		Debug.Log("Result: " + result);
		return result;
	}
}
