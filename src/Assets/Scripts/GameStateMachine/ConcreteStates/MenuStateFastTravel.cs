/*
 * Shows a fast-travel map, lets the player pick a well with up/down input, and then either
 * teleports the party to that well's destination node or returns to the node world. OnStateEnter
 * creates the map, collects its "Well" children into the wells array, caches the player and the
 * helper UI, and highlights the first entry. OnStateUpdate polls input every frame and waits out a
 * cooldown between moves. Both ways out first reset the fast-travel events on the current node,
 * and OnStateExit destroys the map and ends the node event.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MenuStateFastTravel : GameState
{
    /// <summary>
    /// Filled in place and never resized, so the array must have at least as many slots as the map
    /// has "Well" children; any extra slots keep what they held and are still walked by
    /// ShowSelected and SelectDown.
    /// </summary>
    public Transform[] wells;
    public GameObject fastTravelMap;

    GameObject mapInstance;

    int selected;

    public PCController player;
    Movement mov;

    /// <summary>
    /// Seconds between accepted up/down moves; _cooldown holds the time left and counts down in
    /// OnStateUpdate.
    /// </summary>
    public float cooldown;
    float _cooldown;

    WorldNode calledFromNode;

    Image helperImage0;
    Image helperImage1;
    Image helperImage2;
    Image helperImage3;
    Image helpersBackground;

    Text helperText0;
    Text helperText1;
    Text helperText2;
    Text helperText3;


    public override void OnStateEnter()
    {

        selected = 0;
        mapInstance = GameObject.Instantiate(fastTravelMap);

        int encounteredWells = 0;
        // Only direct children whose names contain "Well" are counted, in hierarchy order, and
        // that order is the order up/down moves through.
        for (int i=0; i<mapInstance.transform.childCount; i++) {

            if (mapInstance.transform.GetChild(i).name.Contains("Well")) {
                wells[encounteredWells] = mapInstance.transform.GetChild(i);
                Debug.Log("Well " + encounteredWells + ": " + wells[encounteredWells].name);
                encounteredWells++;
            }
        }


        player = GameObject.Find("PlayingCharacterISO").GetComponent<PCController>();
        mov = player.GetComponent<Movement>();

        calledFromNode = GameInfo.current.node;

        // Clears earlier HelperMapButton prompts before this map adds its own.
        InputController.current.RemoveAllButtonImagesContaining("HelperMapButton");

        helperText0 = mapInstance.transform.Find("Helpers").Find("Image (0)").Find("Text").GetComponent<Text>();
        helperImage0 = mapInstance.transform.Find("Helpers").Find("Image (0)").GetComponent<Image>();

        helperText1 = mapInstance.transform.Find("Helpers").Find("Image (1)").Find("Text").GetComponent<Text>();
        helperImage1 = mapInstance.transform.Find("Helpers").Find("Image (1)").GetComponent<Image>();

        helperText2 = mapInstance.transform.Find("Helpers").Find("Image (2)").Find("Text").GetComponent<Text>();
        helperImage2 = mapInstance.transform.Find("Helpers").Find("Image (2)").GetComponent<Image>();

        helperText3 = mapInstance.transform.Find("Helpers").Find("Image (3)").Find("Text").GetComponent<Text>();
        helperImage3 = mapInstance.transform.Find("Helpers").Find("Image (3)").GetComponent<Image>();

        // The helper images and their background are made fully transparent; only helper 0 gets a
        // button prompt, and the other helpers' texts are emptied.
        helperImage0.color = new Color(0, 0, 0, 0);
        helperImage1.color = new Color(0, 0, 0, 0);
        helperImage2.color = new Color(0, 0, 0, 0);
        helperImage3.color = new Color(0, 0, 0, 0);

        helpersBackground = mapInstance.transform.Find("Helpers").Find("BackgroundHelpers").GetComponent<Image>();
        helpersBackground.color = new Color(0, 0, 0, 0);

        InputController.current.SetPopupButtonImage("HelperMapButton0", helperImage0.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperText0.text = LocalizedText.LocalizeCode("MAP_CLOSE");
        // Resets the rotation and position of helper 0's second child so it sits at the helper's
        // origin.
        helperImage0.transform.GetChild(1).localEulerAngles = Vector3.zero;
        helperImage0.transform.GetChild(1).localPosition = Vector3.zero;

        helperText3.text = helperText2.text = helperText1.text = string.Empty;


        ShowSelected();
    }

    public override void OnStateUpdate()
    {
        // While the cooldown runs, movement input is ignored but confirm and cancel are still
        // checked; with cooldown 0.2, holding Up moves about one entry every 0.2 seconds.
        if (_cooldown > 0f) {
            _cooldown -= Time.deltaTime;
        } else {
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up) {
                SelectUp();
            } else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down) {
                SelectDown();
            }
        }

        // worldAction travels to the selected well's destination, and worldSkill closes the map;
        // both first reset fast-travel events on the node the player is standing on.
        if (InputController.current.playerInput.worldAction.buttonDown) {
            calledFromNode = GameInfo.current.node;
            Regenerate(calledFromNode);
            FastTravelTo(wells[selected].GetComponent<FastTravelWell>()._destinationNode);
        } else if (InputController.current.playerInput.worldSkill.buttonDown) {
            calledFromNode = GameInfo.current.node;
            Regenerate(calledFromNode);
            FSM.currentState.ChangeState(FSM.State.NodeWorld);
        }
    }

    public override void OnStateExit()
    {
        Destroy(mapInstance);
        NodeEventController.eventController.EndOfEventExecution(true);
    }

    public void SelectUp()
    {
        // Clamps at the top without wrapping, so Up on entry 0 stays on 0.
        selected--;
        if (selected < 0) {
            selected = 0;
        }

        _cooldown = cooldown;

        ShowSelected();
    }

    public void SelectDown()
    {
        selected++;
        // Clamps at the bottom: with 3 wells, Down from 2 gives 3, which is clamped back to 2.
        if (selected > wells.Length - 1) {
            selected = wells.Length - 1;
        }
        _cooldown = cooldown;

        ShowSelected();
    }

    void ShowSelected()
    {

        // Every entry is painted white first, so only the selected one ends up red.
        for (int i=0; i<wells.Length; i++) {
            wells[i].Find("Name").GetComponent<Text>().color = Color.white;
            wells[i].Find("Point").GetComponent<Image>().color = Color.white;
        }

        wells[selected].Find("Name").GetComponent<Text>().color = Color.red;
        wells[selected].Find("Point").GetComponent<Image>().color = Color.red;
    }

    void FastTravelTo(WorldNode node)
    {
        WorldNode n = node;
        Debug.Log("FAST TRAVEL TO " + n.name + "--------------------PCC is: " + player);
        // Moves the characters, then sets Movement's current node; the logs compare the target
        // with GameInfo.current.node after each step.
        player.TeletransportCharactersAtNode(n);
        Debug.Log("Character teleported to: " + n.name + " Current Node: " + GameInfo.current.node.name);
        mov.SetCurrentNode(n);
        Debug.Log("CurrentNode set to: " + n.name + " Current Node: " + GameInfo.current.node.name);

        StartCoroutine(WaitAndFade());
    }

    /// <summary>
    /// Waits half a second, then checks camIsMoving once per frame and returns to NodeWorld only
    /// when it is false.
    /// </summary>
    IEnumerator WaitAndFade()
    {
        yield return new WaitForSeconds(0.5f);
        bool camOK = false;

        while (camOK == false) {
            if (GameInfo.current.camIsMoving == false) {
                camOK = true;
            }
            yield return null;
        }

        FSM.currentState.ChangeState(FSM.State.NodeWorld);
    }

    /// <summary>
    /// For every edge of type edgeEvent, sets executedEvents to false at each index whose event is
    /// exactly Event_FastTravel, treating executedEvents as parallel to edgeEvents; subclasses are
    /// not matched.
    /// </summary>
    void Regenerate(WorldNode node)
    {
        for (int i = 0; i < node.nodeEdges.Length; i++) {
            if (node.nodeEdges[i].edgeType == NodeEdge.EdgeType.edgeEvent) {
                for (int j = 0; j < node.nodeEdges[i].edgeEvents.Count; j++) {

                    if (node.nodeEdges[i].edgeEvents[j].GetType() == typeof(Event_FastTravel)) {
                        node.nodeEdges[i].executedEvents[j] = false;
                    }
                }
            }
        }
    }
}
