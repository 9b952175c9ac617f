/*
 * Finds the Door under the first child of the grid node at nodeID and compares its alreadyOpen
 * flag with the requested Open or Closed state.
 */
using UnityEngine;

public class Condition_Door : EventSO_Condition {
	public enum DoorState{Open, Closed}
	private Door door;
	public IntVector3 nodeID;
	public DoorState state;

	public override bool Check(){
		Transform grid = GameObject.FindGameObjectWithTag("Grid").transform;
		// Uses the same GridLayer-y, Node_x_z lookup as the other grid conditions, then searches
		// the node's first child and its descendants for a Door.
		door = grid.Find("GridLayer"+nodeID.y).Find("Node_"+nodeID.x+"_"+nodeID.z).GetChild(0).GetComponentInChildren<Door>();

		bool result = false;
		switch(state){
		case DoorState.Open:
			if(door.alreadyOpen){
				result=true;
			}
			break;
		
		case DoorState.Closed:
			if(!door.alreadyOpen){
				result=true;
			}
			break;
		} 
		return result;
	}
}
