// Nodo del sobremundo: una casilla GridLayer{y}/Node_{x}_{z} del Grid, con sus aristas, vecinos y eventos.
using System.Collections.Generic;
using UnityEngine;

public class WorldNode : MonoBehaviour
{
    public int nodeID;
    public GameObject reference;
    /// <summary>
    /// Filled in Awake from the object's name and its parent's name; FindNode uses it to locate
    /// neighbours.
    /// </summary>
    public IntVector3 positionIndex;

    // Aristas y vecinos, indexados por NodeDirection (Forward, Left, Back, Right)
    public NodeEdge[] nodeEdges = { new NodeEdge(), new NodeEdge(), new NodeEdge(), new NodeEdge() };
    /// <summary>
    /// Neighbours set in the inspector are kept; Awake fills only the null entries.
    /// </summary>
    public WorldNode[] nearWorldNodes = new WorldNode[NodeDirections.Count];

    // Eventos del nodo, ejecutados al llegar por NodeEventController
    public List<EventSO> myEvents = new List<EventSO>();
    /// <summary>
    /// One flag per entry of myEvents, at the same index; Awake pads it with false.
    /// </summary>
    public List<bool> myExecutedEvents = new List<bool>();

    // Enemigo del sobremundo parado en el nodo
    public Event_Combat enemyEvent;
    public GameObject enemyGO;

    public bool active = true;
    public bool showOnMap;
    public bool isPathNode;
    public bool isRestNode;
    public bool oneWayNode;
    public bool stalosOnSite;
    public int musicZone;

    public Inducer.inducers alteredStateInducer;
    public GameObject inducerInstance;

    public Light[] NodeLights;
    /// <summary>
    /// Each light's intensity as Awake found it, at the same index as in NodeLights.
    /// </summary>
    public float[] DefaultIntensity;

    /// <summary>
    /// onMap is set by the first ShowOnMap and cleared by ReturnFromMap; myDefaultLayer holds the
    /// layer to restore.
    /// </summary>
    private bool onMap;
    private int myDefaultLayer;

    /// <summary>
    /// For example "Node_3_7" under "GridLayer2" gives (3, 2, 7); a name of another form leaves
    /// positionIndex as it was serialized.
    /// </summary>
    void Awake()
    {
        // Posición a partir de la jerarquía del Grid: GridLayer{y}/Node_{x}_{z}
        string[] parts = name.Split('_');
        int x, z, y;
        if (parts.Length == 3 && parts[0] == "Node" && int.TryParse(parts[1], out x) && int.TryParse(parts[2], out z)
            && transform.parent != null && int.TryParse(transform.parent.name.Replace("GridLayer", ""), out y))
        {
            positionIndex = new IntVector3(x, y, z);
        }

        // For each direction, looks up the neighbour at positionIndex plus that direction's
        // vector, and pads the edge's executed flags with false so they line up with its events.
        for (int i = 0; i < NodeDirections.Count; i++)
        {
            if (nearWorldNodes[i] == null)
            {
                nearWorldNodes[i] = FindNode(positionIndex + NodeDirections.vectors[i]);
            }
            while (nodeEdges[i].executedEvents.Count < nodeEdges[i].edgeEvents.Count)
            {
                nodeEdges[i].executedEvents.Add(false);
            }
        }

        while (myExecutedEvents.Count < myEvents.Count)
        {
            myExecutedEvents.Add(false);
        }

        // Lights are gathered from the children only when none were assigned, and their
        // intensities are recorded as they were then.
        if (NodeLights == null || NodeLights.Length == 0)
        {
            NodeLights = GetComponentsInChildren<Light>();
            DefaultIntensity = new float[NodeLights.Length];
            for (int i = 0; i < NodeLights.Length; i++)
            {
                DefaultIntensity[i] = NodeLights[i].intensity;
            }
        }
    }

    public WorldNode GetNode(NodeDirection direction)
    {
        return nearWorldNodes[(int)direction];
    }

    public NodeEdge GetEdge(NodeDirection direction)
    {
        return nodeEdges[(int)direction];
    }

    // Dirección en la que está el nodo "to" visto desde el nodo "from"
    public NodeDirection GetDirection(WorldNode from, WorldNode to)
    {
        for (int i = 0; i < from.nearWorldNodes.Length; i++)
        {
            if (from.nearWorldNodes[i] == to)
            {
                return (NodeDirection)i;
            }
        }
        return NodeDirection.Forward;
    }

    // Busca un nodo del mismo Grid por su índice
    public WorldNode FindNode(IntVector3 index)
    {
        // The Grid root is the parent of this node's layer; null comes back if the root, the layer
        // or the node object is missing.
        if (transform.parent == null || transform.parent.parent == null)
        {
            return null;
        }
        Transform layer = transform.parent.parent.Find("GridLayer" + index.y);
        if (layer == null)
        {
            return null;
        }
        Transform node = layer.Find("Node_" + index.x + "_" + index.z);
        if (node == null)
        {
            return null;
        }
        return node.GetComponent<WorldNode>();
    }

    public void ExecuteEvents()
    {
        NodeEventController.eventController.ExecuteEventList(this);
    }

    public EventIcon3D GetEventIcon()
    {
        return GetComponentInChildren<EventIcon3D>();
    }

    // Copia del estado del nodo para SceneInfo, con aristas propias (su único llamador pide la copia deep)
    public SavedNode Copy(bool deep)
    {
        // Each edge gets a fresh executed-flags list, so later changes to this node's flags leave
        // the copy as it was, while the edgeEvents list is the same object in both.
        NodeEdge[] edges = new NodeEdge[nodeEdges.Length];
        for (int i = 0; i < nodeEdges.Length; i++)
        {
            edges[i] = new NodeEdge();
            edges[i].edgeType = nodeEdges[i].edgeType;
            edges[i].edgeEvents = nodeEdges[i].edgeEvents;
            edges[i].executedEvents = new List<bool>(nodeEdges[i].executedEvents);
            edges[i].visual = nodeEdges[i].visual;
            edges[i].listIndex = nodeEdges[i].listIndex;
            edges[i].closed = nodeEdges[i].closed;
            edges[i].beraniEdge = nodeEdges[i].beraniEdge;
        }
        return new SavedNode(GameInfo.current.dungeonSceneName, positionIndex, myExecutedEvents, edges);
    }

    // Mueve el nodo al layer del mapa (igual que MapFloor)
    public void ShowOnMap(bool show)
    {
        // Only the first call records the current layer; a call with show false still sets onMap
        // but keeps the layer.
        if (!onMap)
        {
            onMap = true;
            myDefaultLayer = gameObject.layer;
            if (show)
            {
                MoveToLayer(transform, 9);//_MapFloors
            }
        }
    }

    public void ReturnFromMap()
    {
        if (onMap)
        {
            // Layers are restored only when the node was actually moved to the map layer.
            if (gameObject.layer != myDefaultLayer)
            {
                MoveToLayer(transform, myDefaultLayer);
            }
            onMap = false;
        }
    }

    /// <summary>
    /// Sets the layer on root and on every descendant, depth first.
    /// </summary>
    void MoveToLayer(Transform root, int layer)
    {
        root.gameObject.layer = layer;
        foreach (Transform t in root)
        {
            MoveToLayer(t, layer);
        }
    }
}
