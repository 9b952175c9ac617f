/*
 * Opens a closed wall edge on the world grid when triggered, plays its open animation and saves
 * the change. RemoveWall picks the target node and, if that node's edge is closed, calls OpenEdge,
 * which opens the edge from both sides and records it. OnEnable and SetOpened restore the open
 * pose for walls that were already opened.
 */
using UnityEngine;

public class BeraniWall : MonoBehaviour {
	public Animator animatedObject;
    public bool distantNode;
    public IntVector3 nodePosition;
    WorldNode node;
    public NodeDirection edgeToOpen;
    public bool opened;

    public void RemoveWall() {
        if (distantNode) {
            // A distant wall's node is found by name under the Grid: first the layer GridLayer
            // plus y, then the node Node_x_z.
            node = GameObject.FindGameObjectWithTag("Grid").transform.Find("GridLayer" + nodePosition.y).Find("Node_" + nodePosition.x + "_" + nodePosition.z).GetComponent<WorldNode>();
        }
        else {
            node = GameInfo.current.node;
        }

        if(node.nodeEdges[(int)edgeToOpen].closed) {
            if(distantNode) {
                // For a distant wall, the edge the party faces from its own node is opened as
                // well.
                OpenEdge(GameInfo.current.node, GameInfo.current.facing);
            }
            OpenEdge(node, edgeToOpen);
        }
    }

    void OpenEdge(WorldNode thisNode, NodeDirection thisDirection) {            
        animatedObject.SetTrigger("OpenEdge");
        thisNode.nodeEdges[(int)thisDirection].closed = false;
        thisNode.nodeEdges[(int)thisDirection].beraniEdge = false;
        NodeDirection thisOpposite = NodeDirections.GetOpposite(thisDirection);
        // The matching edge on the neighbouring node is opened too, so the passage works in both
        // directions; beraniEdge is cleared only on this side.
        thisNode.nearWorldNodes[(int)thisDirection].nodeEdges[(int)thisOpposite].closed = false;

        EventIcon3D icon;
        icon = thisNode.GetEventIcon();
        if (icon != null)
        {
            icon.DeactivateIcon();
        }

        if(distantNode) {
            icon = GameInfo.current.node.GetEventIcon();
            if (icon != null) {
                icon.DeactivateIcon();
            }
        }

        opened = true;

		SceneController.scene.activeScene.SaveBeraniWall(thisNode, (int)thisDirection);
    }

    private void OnEnable() {
        if(opened) {
            animatedObject.SetBool("AlreadyOpen", true);
        }
    }

    /// <summary>
    /// Marks the wall open and shows it open, without saving or changing any edges.
    /// </summary>
    public void SetOpened() {
        opened = true;
        animatedObject.SetBool("AlreadyOpen", true);
    }
}
