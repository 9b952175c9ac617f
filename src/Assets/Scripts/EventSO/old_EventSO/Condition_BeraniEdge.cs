/*
 * Finds the grid node at nodeID and reports whether any of its edges has beraniEdge set. The
 * answer is inverted when state is NOTactive.
 */
using UnityEngine;

public class Condition_BeraniEdge : EventSO_Condition {
	public enum BeraniEdgeState{active, NOTactive}
	bool breaniEdge;
	WorldNode node;

	public BeraniEdgeState state;
	public IntVector3 nodeID;

	public override bool Check(){
		Transform grid = GameObject.FindGameObjectWithTag("Grid").transform;
		// The node is found by name: GridLayer plus y, then Node_x_z. So nodeID (2,1,3) resolves
		// to GridLayer1 and then Node_2_3.
		node = grid.Find("GridLayer"+nodeID.y).Find("Node_"+nodeID.x+"_"+nodeID.z).GetComponent<WorldNode>();
		bool result = CheckEdges(node);

		switch(state){
		case BeraniEdgeState.active:
			break;
		case BeraniEdgeState.NOTactive:
			result = !result;
			break;
		}
		return result;
	}

	/// <summary>
	/// Gives true if at least one edge is flagged, and false for a node with no edges.
	/// </summary>
	bool CheckEdges(WorldNode node)
	{
		bool result = false;
		for (int i = 0; i< node.nodeEdges.Length; i++)
		{
			if (node.nodeEdges[i].beraniEdge)
			{
				result = true;
			}
		}
		return result;
	}
}
