//  Este script recoge la información de los nodos guardados
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SavedNode
{
    public string zoneName;
    public IntVector3 gridPosition;
    public List<bool> executedEvents = new List<bool>();
    public NodeEdge[] nodeEdges = new NodeEdge[4];

    /// <summary>
    /// Copies the events into its own list and the edges into the fixed four-slot array; more than
    /// four edges would run past that array.
    /// </summary>
    public SavedNode(string zone, IntVector3 position, List<bool> eventsExecuted, NodeEdge[] edges)
    {
        zoneName = zone;
        gridPosition = position;
        foreach (bool b in eventsExecuted)
        {
            executedEvents.Add(b);
        }
        for (int i = 0; i < edges.Length; i++)
        {
            nodeEdges[i] = edges[i];
        }
    }

    /// <summary>
    /// Leaves executedEvents empty and all four edge slots at their default.
    /// </summary>
    public SavedNode(string zone, IntVector3 position)
    {
        zoneName = zone;
        gridPosition = position;
    }

    /// <summary>
    /// Empty zone name at the grid origin.
    /// </summary>
    public SavedNode()
    {
        zoneName = "";
        gridPosition = new IntVector3(0, 0, 0);
    }
    

}
