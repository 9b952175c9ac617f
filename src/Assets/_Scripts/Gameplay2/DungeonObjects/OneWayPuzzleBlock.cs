/*
 * Holds one edge of its parent WorldNode closed. Start turns the block to face that edge. Whenever
 * something has opened the edge, for example Door.IsOpen, Update closes it again, together with
 * the edge that GetOpposite returns from the neighbour in that direction.
 */
using UnityEngine;

public class OneWayPuzzleBlock : MonoBehaviour {

    
    WorldNode node;
 
    public NodeDirection edge;
    // Use this for initialization
    void Start () {
        node = this.transform.parent.GetComponent<WorldNode>();
        // Rotation per direction in local Y: Forward 0, Right 90, Back 180, Left -90 degrees.
        switch(edge)
        {
            case NodeDirection.Forward:
                this.transform.localRotation = Quaternion.Euler(0,0,0);
                break;
            case NodeDirection.Left:
                this.transform.localRotation = Quaternion.Euler(0, -90, 0);
                break;
            case NodeDirection.Back:
                this.transform.localRotation = Quaternion.Euler(0, 180, 0);
                break;
            case NodeDirection.Right:
                this.transform.localRotation = Quaternion.Euler(0, 90, 0);
                break;
        }

	}

	// Update is called once per frame
	void Update () {
		// Checked every frame, so any opening is undone on the next Update.
		if(!node.nodeEdges[(int)edge].closed)
        {
            node.nodeEdges[(int)edge].closed = true;
            WorldNode nextNode = node.nearWorldNodes[(int)edge];
            nextNode.nodeEdges[(int)edge].GetOpposite(node, edge).closed = true;
        }
	}
}
