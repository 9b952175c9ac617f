/*
 * Serializable data for one side of a grid node: its edge type, events with parallel executed
 * flags, and a closed flag set when one-way nodes seal a passage.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NodeEdge
{
    public enum EdgeType { empty, path, sameRoom, edgeEvent, ladderUp, ladderDown, stairUp, stairDown }
    public EdgeType edgeType;

    public List<EventSO> edgeEvents = new List<EventSO>();
    public List<bool> executedEvents = new List<bool>();
    public bool visual;
    public int listIndex;
    public bool closed;

    public bool beraniEdge;

    public NodeEdge() 
    {
        

    }
    
    /// <summary>
    /// Returns the neighbour's edge facing back at node, e.g. Left (1) reads neighbour slot 1 and
    /// its edge 3 (Right); it returns null when there is no neighbour.
    /// </summary>
    public NodeEdge GetOpposite(WorldNode node, NodeDirection direction)
    {
        if (node.nearWorldNodes[(int)direction] != null){
        return node.nearWorldNodes[(int)direction].nodeEdges[(int)direction.GetOpposite()];
        }
        return null;
    }

}
