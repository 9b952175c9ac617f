/*
 * Ties a scene object to a combat event on a grid node. At Start it finds the node by its
 * coordinates; edgeIndex -1 selects the node's own event list, and any other value selects the
 * events of that edge. If the chosen event is an Event_Combat that has already run, the object is
 * destroyed. Otherwise the object is added to the event's linkedGameObjects.
 */
using UnityEngine;

public class LinkToCombat : MonoBehaviour
{
    public IntVector3 nodeID;
    public int edgeIndex;
    public int eventIndex;
  
    void Start ()
    {
        Transform grid = GameObject.FindGameObjectWithTag("Grid").transform;
        WorldNode node = grid.Find("GridLayer" + nodeID.y).Find("Node_" + nodeID.x + "_" + nodeID.z).GetComponent<WorldNode>();

        if (edgeIndex == -1)
        {
            if(node != null)
            {
                if (node.myEvents[eventIndex].GetType() == typeof(Event_Combat))
                {
                    if (node.myExecutedEvents[eventIndex])
                    {
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        node.myEvents[eventIndex].linkedGameObjects.Add(this.gameObject);
                    }         
                }
                else
                {
                   
                    // Only the node-event path logs a mismatched type along with the node's name;
                    // the edge path does nothing in that case.
                    Debug.Log("NO ES DE TIPO COMBAT. WHAAAATT???? + "+ node.myEvents[eventIndex].GetType());
                    Debug.Log("NODO: Node_" + nodeID.x + "_" + nodeID.z + "  - LAYER:GridLayer" + nodeID.y);
                }
            }
            else
            {
                Debug.Log("NODE ES NULL");
            }
            
        }
        else
        {
            if(node != null)
            {
                if (node.nodeEdges[edgeIndex].edgeEvents[eventIndex].GetType() == typeof(Event_Combat))
                {
                    if (node.nodeEdges[edgeIndex].executedEvents[eventIndex])
                    {
                        Destroy(this.gameObject);
                    }
                    else
                    {
                        node.nodeEdges[edgeIndex].edgeEvents[eventIndex].linkedGameObjects.Add(this.gameObject);
                    }
                }

            }
            
        }




    }

}
