/*
 * Resolves the destination node at Start from grid coordinates. For (4,0,2) it looks up
 * SceneContainer/<current grid name>/GridLayer0/Node_4_2 and keeps that node's WorldNode.
 */
using UnityEngine;

public class FastTravelWell : MonoBehaviour {
    
    public IntVector3 destinationNode;
    string gridName;
    public WorldNode _destinationNode;

    // Use this for initialization
    void Start () {
        gridName = GameInfo.current.currentGrid.name;
        Transform sceneContainer = GameObject.Find("SceneContainer").transform;

        _destinationNode = sceneContainer.Find(gridName).Find("GridLayer" + destinationNode.y).Find("Node_" + destinationNode.x + "_" + destinationNode.z).GetComponent<WorldNode>();
    }
}
