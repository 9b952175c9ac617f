/*
 * Reads the closed flag of one edge of the grid node at nodeID. It returns true when that flag
 * matches the requested Open or Closed state.
 */
using UnityEngine;

public class Condition_EdgeClosed : EventSO_Condition {
	public enum OpenessState{Open, Closed}
	private NodeEdge checkedEdge;
	//Getting the Edge of the Node
	public IntVector3 nodeID;
	public NodeDirection edge;

	public OpenessState state;

	public override bool Check(){
		Transform grid = GameObject.FindGameObjectWithTag("Grid").transform;
		// The NodeDirection value, cast to int, is used as the index into nodeEdges, so the enum's
		// order must match the node's edge array.
		checkedEdge = grid.Find("GridLayer"+nodeID.y).Find("Node_"+nodeID.x+"_"+nodeID.z).GetComponent<WorldNode>().nodeEdges[(int)edge];

		bool result = false;
		switch(state){
		case OpenessState.Open:
			if(!checkedEdge.closed){
				result=true;
			}
			break;
			
		case OpenessState.Closed:
			if(checkedEdge.closed){
				result=true;
			}
			break;
		} 
		return result;
	}
}
