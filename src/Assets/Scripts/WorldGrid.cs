/*
 * Holds the node grid for a scene and builds nodes from a prefab. Start publishes this instance as
 * currentGrid and passes each level to CreateLevel. CreateNodes lays out a nodesX by nodesZ grid
 * for one plane.
 */
using System;
using UnityEngine;

public class WorldGrid : MonoBehaviour
{
    public GameObject cellNode;
    public GameObject cellTile;

    public static WorldGrid currentGrid;
    public WorldNode[,] node;

    public level[] levels;

    /// <summary>
    /// Loop counters kept as fields and shared by Start and CreateNodes.
    /// </summary>
    private int i, j, k;

    public int udX;
    public int udZ;

    GameObject tileTemp;

    void Start()
    {
        currentGrid = this;
        for (i = 0; i < levels.Length; i++)
        {
            CreateLevel(levels[i]);
        }
    }

    void CreateLevel(level thisLevel)
    {
    }

    public void CreateNodes(int plane, int nodesX, int nodesZ, int planeDistance)
    {
        int idLeft = 1;
        tileTemp = null;
        // Each call replaces node, so it holds only the last plane built.
        node = new WorldNode[nodesX, nodesZ];
        for (i = 0; i < nodesX; i++)
        {
            for (k = 0; k < nodesZ; k++)
            {
                // Node (i, k) on a plane sits at (udX·i, plane·planeDistance, udZ·k).
                tileTemp = Instantiate(cellNode, new Vector3((float)(udX * i), (float)(plane * planeDistance), (float)(udZ * k)), Quaternion.identity);
                tileTemp.name = "plane_" + plane + "_node_" + i + "_" + k;
                tileTemp.transform.parent = this.transform;
                WorldNode currentNode = tileTemp.GetComponent<WorldNode>();
                // The y component is 0 whatever the plane.
                currentNode.positionIndex = new IntVector3(i, 0, k);
                // IDs count from 1 in i-major order; on plane 2 with nodesZ 5, node (1, 3) gets
                // the ID 2009. IDs stay distinct across planes while a plane has fewer than 1000
                // nodes.
                currentNode.nodeID = plane * 1000 + idLeft;
                currentNode.reference = tileTemp;
                node[i, k] = currentNode;
                idLeft++;
            }
        }
    }

    [System.Serializable]
    public struct level
    {
        public int plane;
        public int tilesX;
        public int tilesZ;
        public int nodesX;
        public int nodesZ;
        public int planeDistance;
    }
}
