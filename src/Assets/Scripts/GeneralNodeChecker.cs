/*
 * Runs a toggle puzzle over a set of NodesControl tiles and keeps activeNodes in step with each
 * tile's nodeActive. Each frame it checks whether the player stands on a puzzle tile and shows or
 * removes the helper UI to match. When the flip button is pressed with no cooldown and no
 * movement, it toggles the tile at the player's position and that tile's neighbours, then copies
 * their states back into activeNodes. Once every entry is true it stops polling, removes the
 * helper UI and calls Win a single time.
 */
using UnityEngine;

public class GeneralNodeChecker : MonoBehaviour
{
    /// <summary>
    /// Seconds left before another flip is accepted; it is set to 0.75 after an accepted press and
    /// counted down by frame time.
    /// </summary>
    float activeCd;

    public NodesControl[] controlNodes;
    public bool[] activeNodes;
    public bool allTrue;

    public bool uWin;

    WorldNode currentNode;
    IntVector3 newPos;

    public Door controlledDoor;

    bool isMoving;

    public GameObject helpersUI;
    GameObject helpersUIinstance;
    public bool playerInPuzzleNode;

    // Use this for initialization
    void Start()
    {
        uWin = false;
        // Indexes controlNodes by activeNodes.Length, so controlNodes must be at least as long.
        // Seeding lastActive as well means a tile sees no change on its first check, and
        // checkerSet lets it show its starting state.
        for (int i = 0; i < activeNodes.Length; i++)
        {
            controlNodes[i].nodeActive = activeNodes[i];
            controlNodes[i].lastActive = activeNodes[i];
            controlNodes[i].checkerSet = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!allTrue)
        {
            for (int i = 0; i < activeNodes.Length; i++)
            {
                // Pushes activeNodes into the tiles every frame, so any edit to the array shows up
                // as a fade through the tiles' lastActive check.
                controlNodes[i].nodeActive = activeNodes[i];
            }

            currentNode = GameInfo.current.node;
            if (currentNode != null)
            {
                newPos = currentNode.positionIndex;
            }

            InputController.PlayerInput input = InputController.current.playerInput;

            if (GameInfo.current.node != null)
            {
                currentNode = GameInfo.current.node;
            }

            if (currentNode != null)
            {
                if (currentNode.transform.Find("NODE_FLOOR_PRESET") != null)
                {
                    // A node counts as a puzzle node when it has a NODE_FLOOR_PRESET/Puzzle_ref
                    // child. If currentNode is null, the previous value is kept.
                    playerInPuzzleNode = currentNode != null && currentNode.transform.Find("NODE_FLOOR_PRESET").Find("Puzzle_ref") != null;
                }
                else
                {
                    playerInPuzzleNode = false;
                }
            }

            if (playerInPuzzleNode && FSM.currentState.current == FSM.State.NodeWorld)
            {
                if (helpersUIinstance == null && helpersUI != null)
                {
                    helpersUIinstance = Instantiate(helpersUI);
                }
            }
            else if (helpersUIinstance != null)
            {
                Destroy(helpersUIinstance);
            }

            if (activeCd > 0)
            {
                activeCd -= Time.deltaTime;
            }

            // Blocks flips while the current leader is still moving between nodes.
            isMoving = FSM.currentState.gameObject.GetComponent<NodeWorldState>().playerController.currentLeader.GetComponent<CharNodeMovement>().charNodeMoving;

            if (input.flipCharacter.buttonDown && activeCd <= 0 && playerInPuzzleNode && !isMoving && FSM.currentState.current == FSM.State.NodeWorld)
            {
                for (int i = 0; i < controlNodes.Length; i++)
                {
                    // Matches a tile to the player's node by position index. NearNodes then
                    // toggles up to four neighbours, so one press can flip up to five tiles.
                    if (newPos == controlNodes[i].myPos)
                    {
                        controlNodes[i].ActiveNodes();
                        controlNodes[i].NearNodes();
                    }

                    activeCd = 0.75f;
                }
                // Copies each tile's state back, so activeNodes reflects the toggles made by
                // ActiveNodes and NearNodes.
                for (int j = 0; j < activeNodes.Length; j++)
                {
                    if (controlNodes[j].nodeActive)
                    {
                        activeNodes[j] = true;
                    }
                    else if (!controlNodes[j].nodeActive)
                    {
                        activeNodes[j] = false;
                    }
                }
            }

            // Stops at the first false entry. With an empty activeNodes the loop doesn't run, and
            // allTrue keeps its value.
            foreach (bool b in activeNodes)
            {
                if (!b)
                {
                    allTrue = false;
                    break;
                }
                else
                {
                    allTrue = true;
                }
            }
        }
        else
        {
            // Once the puzzle is solved this branch runs every frame; uWin keeps Win from
            // repeating.
            if (helpersUIinstance != null)
            {
                Destroy(helpersUIinstance);
            }
            if (!uWin)
            {
                Win();
            }
        }
    }

    public void Win()
    {
        AudioController.current.audioPS(AudioController.current.dungeonAudio[15], true);
        uWin = true;
        controlledDoor.Activate();
    }
}
