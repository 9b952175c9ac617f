/*
 * Moves a platform between vertical layers of the grid and carries the party with it. GoUp and
 * GoDown check the layer bounds, attach each party member's world object to the platform with its
 * NavMeshAgent switched off, and set the next node. Update then calls MoveTo each frame until the
 * platform is within offset of the target node's height. On arrival the party goes back under the
 * grid's parent, the agents are re-enabled, and the new current node is handed to GameInfo and
 * Movement.
 */
using UnityEngine;

public class Elevator : MonoBehaviour {
    
    private Transform destinationNode;
    private Transform platform;
    public IntVector3 currentNode;
    public IntVector3 nextNode;
    public float speed;
    private bool move;
    public float offset;
    GridInfo gridInfo;
    Transform grid;
    Movement mov;
    /// <summary>
    /// Indexed in step with partyMembers; slots for empty member names are left untouched.
    /// </summary>
    public Transform[] players = new Transform[3];
    // Use this for initialization
    void Start() {
        platform = transform.Find("Platform");
        grid = GameObject.FindGameObjectWithTag("Grid").transform;
        gridInfo = grid.GetComponent<GridInfo>();
        mov = grid.parent.Find("PlayingCharacterISO").GetComponent<Movement>();
    }

    // Update is called once per frame
    void Update() {
        if (move)
        {
            MoveTo(FindNode(nextNode));
        }
    }

    public void GoUp()
    {
        // Layers run from 0 to gridDimensions.y - 1, so on a grid 3 layers high the elevator rises
        // only from layers 0 and 1.
        if (currentNode.y < gridInfo.gridDimensions.y - 1)
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                if (GameInfo.current.currentParty.partyMembers[i]!=string.Empty)
                {

                    players[i] = grid.parent.Find(GameInfo.current.currentParty.partyMembers[i] + "World(Clone)");
                    // Agents stay off while their characters are parented to the platform, and are
                    // switched back on at arrival.
                    players[i].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    players[i].SetParent(platform);
                }
            }
            
            nextNode = new IntVector3(currentNode.x, currentNode.y + 1, currentNode.z);
            move = true;
        }
    }

    public void GoDown()
    {
        if (currentNode.y > 0)
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                if (GameInfo.current.currentParty.partyMembers[i] != string.Empty)
                {

                    players[i] = grid.parent.Find(GameInfo.current.currentParty.partyMembers[i] + "World(Clone)");
                    players[i].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
                    players[i].SetParent(platform);
                }
            }

            nextNode = new IntVector3(currentNode.x, currentNode.y - 1, currentNode.z);
            move = true;
        }
    }

    void MoveTo(Transform destination)
    {

        // offset is a dead band around the target height: the platform moves at speed units per
        // second until it is within offset on either side. With target y 6 and offset 0.1, it
        // stops anywhere from 5.9 to 6.1.
        if (platform.position.y < destination.position.y-offset)
        {
            platform.Translate(0, Time.deltaTime * speed, 0);
        }
        else if(platform.position.y > destination.position.y+offset)
        {
            platform.Translate(0, Time.deltaTime * speed*-1, 0);
        }
        else
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                if (GameInfo.current.currentParty.partyMembers[i] != string.Empty)
                {

                    // Members are looked up under the platform, where GoUp or GoDown parented
                    // them.
                    players[i] = platform.Find(GameInfo.current.currentParty.partyMembers[i] + "World(Clone)");
                    players[i].GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = true;
                    players[i].SetParent(grid.parent);
                }
            }
            move = false;
            currentNode = nextNode;
            GameInfo.current.node = FindNode(currentNode).GetComponent<WorldNode>();
            mov.SetCurrentNode(GameInfo.current.node);
        }
    }

    Transform FindNode(IntVector3 nodeIndex)
    {

        Transform nodeToReturn;
        // Nodes are found by name, so index (2,1,3) resolves to GridLayer1/Node_2_3 under the
        // grid.
        nodeToReturn = grid.Find("GridLayer" + nodeIndex.y).Find("Node_" + nodeIndex.x + "_" + nodeIndex.z);
        
        return nodeToReturn;
    }



}
