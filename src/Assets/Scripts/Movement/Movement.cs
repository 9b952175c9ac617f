/*
 * Tracks which grid node the player party stands on and reacts when the party arrives at a node.
 * Moves start through NavMeshMove, which picks a target node, asks PCController to move the
 * characters there and advances the game turn. Move can also step the object by hand and calls
 * Stop on arrival, which ends in SetCurrentNode. SetCurrentNode syncs the node into
 * GameInfo.current and control.node and re-arms repeatable events on the node just left. It then
 * runs the new node's events, keeps walking through path nodes, seals one-way edges behind the
 * player and applies inducer states.
 */
using UnityEngine;

public class Movement : MonoBehaviour {

    public PCController control;
    public float speed;
    /// <summary>
    /// Target of the move in progress; Stop clears it.
    /// </summary>
    public WorldNode destinationNode;
    public WorldNode currentNode;
    public WorldNode lastNode;
    /// <summary>
    /// Set by the rotate methods; SetCurrentNode reads it to keep walking through path nodes and to
    /// choose which edge a one-way node seals.
    /// </summary>
    public NodeDirection destDirection;
    public NodeDirection currentDirection;
    public float distance;
    public bool movementMoving;

    public bool targetReached;

    /// <summary>
    /// Must be assigned before the player reaches a one-way node, since SetCurrentNode adds nodes
    /// to it without a null check.
    /// </summary>
    [HideInInspector]
    public OneWayPuzzleControl oneWayControl;

    // Update is called once per frame
    void Update () {

        if (movementMoving)
        {
        }
        // During a zone change the flow reverses: the facing stored for the zone link overrides
        // the local direction instead of being overwritten by it.
        if (!SceneController.scene.changeZone)
        {
            GameInfo.current.facing = currentDirection;
        } else
        {
            currentDirection = GameInfo.current.zoneLinkFacing;
        }
        


    }

    /// <summary>
    /// Actually moves the character in a given direction until it reaches its node
    /// </summary>
    /// <param name="direction">Direction in which move</param>
    public void Move(NodeDirection direction)
    {
        
        // The neighbour is resolved from control.node, not currentNode, and is dereferenced
        // without a check, so the direction must have a neighbour.
        WorldNode destNode = control.node.GetNode(direction);
        gameObject.transform.position = Vector3.MoveTowards(gameObject.transform.position, destNode.gameObject.transform.position, speed * Time.deltaTime);
        // Each call moves at most speed * deltaTime, so arrival is declared once the object is
        // within 0.1 units of the node.
        if (Vector3.Distance(gameObject.transform.position, destNode.gameObject.transform.position) < 0.1f)
        {
            Stop(destNode);
        }
        gameObject.transform.localRotation = direction.ToRotation();
    }

    /// <summary>
    /// Moving state is cleared before SetCurrentNode, so a follow-up NavMeshMove started there on a
    /// path node sets it again instead of being cancelled.
    /// </summary>
    public void Stop(WorldNode stopNode)
    {
        movementMoving = false;
        destinationNode = null;
        SetCurrentNode(stopNode);
    }

    public void RotateLeft()
    {
        // Steps one index up the enum order Forward→Left→Back→Right→Forward, e.g. Back becomes
        // Right.
        destDirection = currentDirection.GetNextClockwise();
        currentDirection = currentDirection.GetNextClockwise();
        control.LookAt(destDirection);
    }

    public void RotateRight()
    {
        // Steps one index down the enum order with wrap-around, e.g. Forward becomes Right.
        destDirection = currentDirection.GetNextCounterClockwise();
        currentDirection = currentDirection.GetNextCounterClockwise();
        control.LookAt(destDirection);
    }

    public WorldNode GetNode(IntVector3 nodeIndex)
    {
        WorldNode node = null;
        Transform g_grid = GameObject.FindGameObjectWithTag("Grid").transform;
        // Index (3, 1, 5) looks up child "GridLayer1" of the Grid-tagged object, then its child
        // "Node_3_5"; y selects the layer and x, z the node.
        node = g_grid.Find("GridLayer"+nodeIndex.y).Find("Node_"+nodeIndex.x+"_"+nodeIndex.z).GetComponent<WorldNode>();
        return node;
    }

    //No casting or anything, just set the target node as the current node
    public void SetCurrentNode(WorldNode cNode)
    {
        // Written first so GameInfo.current changes even when cNode is null; the recursive call in
        // the null branch then overwrites it.
        GameInfo.current.node = cNode;
        if(control == null)
        {
            control = GetComponent<PCController>();
        }
        // lastNode must be captured before currentNode is replaced, because ReloadEvents reads it
        // on the next line.
        lastNode = currentNode;
        ReloadEvents();
        control.node = cNode;
        currentNode = cNode;
     
 
        // A null node is resolved from the stored zone link position, and the whole routine runs
        // again with that node.
        if (cNode == null)
        {
            cNode = GetNode(GameInfo.current.zoneLinkNodePosition);
            SetCurrentNode(cNode);
        } else
        {
            // Ordinary nodes fire their events; path nodes are pass-through, are shown on the map
            // and immediately continue in destDirection.
            if (!cNode.isPathNode)
            {
                cNode.ExecuteEvents();
            } else
            {
                cNode.showOnMap = true;
                NavMeshMove(destDirection);                
            }
            
           
            // The teleporter is armed only when it has a target.
            if (cNode.gameObject.GetComponent<TeletransportDevice>() != null && cNode.gameObject.GetComponent<TeletransportDevice>().teletransportTarget != null)
            {
                cNode.gameObject.GetComponent<TeletransportDevice>().goActive = true;
            }
            // The edge pointing back the way the player came is closed, each case using the
            // opposite index (a Forward move closes edge 2, Back). If the neighbour on that side
            // is also one-way, its edge facing this node closes too. A wall prefab rotated toward
            // that side is parented to the node and animated up, and the node is recorded in
            // oneWayControl.
            if(cNode.oneWayNode)
            {
                switch (destDirection)
                {
                    case NodeDirection.Forward:
                        cNode.nodeEdges[2].closed = true;
                       
                        GameObject wall = (GameObject) GameObject.Instantiate(Resources.Load("Nodes/OneWayWall"), cNode.transform.position, Quaternion.Euler(0, 180, 0));
                        wall.transform.SetParent(cNode.transform);
                        if (cNode.nearWorldNodes[2].oneWayNode)
                        {
                            cNode.nearWorldNodes[2].nodeEdges[0].closed = true;
                        }
                        wall.transform.GetChild(0).GetComponent<Animator>().SetTrigger("GoUp");
                        oneWayControl.nodes.Add(cNode);
                        break;
                    case NodeDirection.Left:
                        cNode.nodeEdges[3].closed = true;
                        wall = (GameObject)GameObject.Instantiate(Resources.Load("Nodes/OneWayWall"), cNode.transform.position, Quaternion.Euler(0, 90, 0));
                        wall.transform.SetParent(cNode.transform);
                        if (cNode.nearWorldNodes[3].oneWayNode)
                        {
                            cNode.nearWorldNodes[3].nodeEdges[1].closed = true;
                        }
                        wall.transform.GetChild(0).GetComponent<Animator>().SetTrigger("GoUp");
                        oneWayControl.nodes.Add(cNode);
                        break;
                    case NodeDirection.Back:
                        cNode.nodeEdges[0].closed = true;
                        wall = (GameObject)GameObject.Instantiate(Resources.Load("Nodes/OneWayWall"), cNode.transform.position, Quaternion.Euler(0, 0, 0));
                        wall.transform.SetParent(cNode.transform);
                        if (cNode.nearWorldNodes[0].oneWayNode)
                        {                           
                            cNode.nearWorldNodes[0].nodeEdges[2].closed = true;
                            
                        }
                        wall.transform.GetChild(0).GetComponent<Animator>().SetTrigger("GoUp");
                        oneWayControl.nodes.Add(cNode);
                        break;
                    case NodeDirection.Right:
                        cNode.nodeEdges[1].closed = true;
                        wall = (GameObject)GameObject.Instantiate(Resources.Load("Nodes/OneWayWall"), cNode.transform.position, Quaternion.Euler(0, -90, 0));
                        wall.transform.SetParent(cNode.transform);
                        if (cNode.nearWorldNodes[1].oneWayNode)
                        {                         
                            cNode.nearWorldNodes[1].nodeEdges[3].closed = true;

                        }
                        wall.transform.GetChild(0).GetComponent<Animator>().SetTrigger("GoUp");
                        oneWayControl.nodes.Add(cNode);
                        break;
                }

                // The player is stuck when every path or sameRoom edge is closed; empty edges and
                // all other edge types leave the check true. Example: path closed, empty, path
                // closed, ladderUp gives true.
                bool oneWayCheck = true;

                for (int i = 0; i<cNode.nodeEdges.Length; i++)
                {
                    bool edgeCheck = true;
                    if (cNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.path || cNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.sameRoom)
                    {
                        edgeCheck = cNode.nodeEdges[i].closed;
                    } else if (cNode.nodeEdges[i].edgeType == NodeEdge.EdgeType.empty)
                    {
                        edgeCheck = true;
                    }

                    oneWayCheck = oneWayCheck && edgeCheck;

                }

                if(oneWayCheck)
                {
                    // While an event runs, the reset is deferred by flagging the event controller;
                    // otherwise the scene's OneWayPuzzleControl resets the puzzle at once.
                    if (NodeEventController.eventController.executingEvent)
                    {
                        NodeEventController.eventController.reset = true;
                    } else
                    {
                        OneWayPuzzleControl oneWayController = FindObjectOfType<OneWayPuzzleControl>();
                        oneWayController.Reset();
                        oneWayCheck = false;
                    }
                }
            }
            if (cNode.alteredStateInducer != Inducer.inducers.none)
            {
                cNode.inducerInstance.GetComponentInChildren<ParticleSystem>().Play();
                // The inducer's enum value minus one is passed as the CharacterConds status index,
                // so the two enums are offset by one.
                int state = (int) cNode.alteredStateInducer;
                ApplyAlteredStateToParty(state - 1);               
            }
        }
        // After the null branch's recursive call, cNode holds the node that was looked up, so this
        // marks the node actually settled on.
        cNode.showOnMap = true;
        
    }

    private void ApplyAlteredStateToParty(int state)
    {
        // Empty party slots are skipped, each occupied slot is matched by name to its character
        // object, and unmatched names are ignored.
        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] != string.Empty)
            {
                switch (GameInfo.current.currentParty.partyMembers[i])
                {
                    case "Galina":
                        GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().addAlteredState((CharacterConds.enumsStatus)state, 5, 5, 5, false);
                        break;
                    case "Stalos":
                        GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().addAlteredState((CharacterConds.enumsStatus)state, 5, 5, 5, false);
                        break;
                    case "Berani":
                        GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().addAlteredState((CharacterConds.enumsStatus)state, 5, 5, 5, false);
                        break;
                }
            }
        }
    }
    //Returns the next direction needed to reach the target node
    private NodeDirection GetNextDirection(IntVector3 currentID, IntVector3 lastID)
    {
        NodeDirection returnD = NodeDirection.Back;
        // x is compared before z, so a diagonal difference resolves to Left or Right; y is ignored
        // and equal positions fall through to Back.
        if(currentID.x > lastID.x)
        {
            returnD = NodeDirection.Right;
        } else if (currentID.x < lastID.x)
        {
            returnD = NodeDirection.Left;
        } else if (currentID.z > lastID.z)
        {
            returnD = NodeDirection.Forward;
        } else if (currentID.z < lastID.z)
        {
            returnD = NodeDirection.Back;
        } else
        {
            Debug.Log("Este mensaje no debería aparecer nunca");
        }
        return returnD;        
    }

    //MOVEMENT - NavMesh Implementation
    public void NavMeshMove(WorldNode node, NodeDirection direction)
    {
        // Each overload sets destinationNode, flags movement, hands the node to PCController and
        // advances exactly one turn.
        destinationNode = node;
        movementMoving = true;
        control.MoveCharactersToNode(destinationNode);
        GameInfo.current.AdvanceTurn();
    }

    public void NavMeshMove(WorldNode node)
    {
        destinationNode = node;
        movementMoving = true;
        control.MoveCharactersToNode(destinationNode);
        GameInfo.current.AdvanceTurn();
    }

    public void NavMeshMove(WorldNode node, Vector3 position)
    {
        destinationNode = node;
        movementMoving = true;
        control.MoveCharactersToNode(destinationNode);
        GameInfo.current.AdvanceTurn();
    }

    public void NavMeshMove(NodeDirection direction)
    {
        // Resolves the neighbour from control.node in the given direction.
        destinationNode = control.node.GetNode(direction);
        movementMoving = true;
        control.MoveCharactersToNode(destinationNode);
        GameInfo.current.AdvanceTurn();
    }

    public void NavMeshStop(WorldNode stopNode)
    {
    }

    public void ReloadEvents()
    {
        // Clears the executed flags of rest and clock events on the node just left so they can
        // fire again on return; other event types stay executed. myExecutedEvents is indexed in
        // parallel with myEvents.
        if (lastNode != null)
        {
            for (int i = 0; i < lastNode.myEvents.Count; i++)
            {
                if (lastNode.myEvents[i] != null)
                {
                    if (lastNode.myEvents[i].GetType() == typeof(Event_Rest))
                    {
                        lastNode.myExecutedEvents[i] = false;
                    }
                    if (lastNode.myEvents[i].GetType() == typeof(Event_Clock))
                    {
                        lastNode.myExecutedEvents[i] = false;
                    }
                }
            }
        }
    }

    public bool CheckCrossing(NodeDirection direction)
    {
        // Returns true only when the neighbour in that direction has an enemy event and a spawned
        // "EnemyNode(Clone)" child whose next node is currentNode, so player and enemy would pass
        // each other. Any missing link yields false.
        if (currentNode.GetNode(direction) != null)
        {
            if (currentNode.GetNode(direction).enemyEvent != null)
            {
                if (currentNode.GetNode(direction).transform.Find("EnemyNode(Clone)") != null)
                {
                    if (currentNode.GetNode(direction).transform.Find("EnemyNode(Clone)").GetComponent<EnemyInfo>().myNode.nextNode == currentNode)
                    {                        
                        return true;
                    }
                    return false;
                } else
                {
                    return false;
                }
            } else
            {
                return false;
            }
        } else
        {
            return false;
        }
    }
}
