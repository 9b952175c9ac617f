/*
 * Rest menu state. On entry it fills five helper slots on screen 3 with input prompts, based on
 * whether the merchant and flashback travel are available, then shows the screen and spawns a
 * floating rest message above the player's node. Each update, unless a zone change is pending, one
 * of four actions runs: world action opens Commerce with data from a merchant chosen by narrative
 * turn; world skill returns to NodeWorld; world map, when travelToShinn is set, stores a return
 * point and the party and starts a zone change into a flashback scene; game menu opens SaveLoad in
 * save mode. On exit the screen is hidden and the helper prompts are removed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MenuStateRest : GameState
{
    

    GameObject menuScreen;
    public Sprite[] buttons;

    Image helperImage0;
    Image helperImage1;
    Image helperImage2;
    Image helperImage3;
    Image helperImage4;

    Text helperText0;
    Text helperText1;
    Text helperText2;
    Text helperText3;
    Text helperText4;

    Animator fade;
    bool faiding;

    //Viaje a flashback
    public bool travelToShinn;
    public GameObject battleEffectMessage;
    public TMP_ColorGradient gradient;
    public float messageOffset;
    /// <summary>
    /// Movement component of the player character; its current node is where the rest message is
    /// anchored.
    /// </summary>
    Movement mov;
    /// <summary>
    /// Created once, at the current node, the first time the merchant is opened; it is not cleared
    /// on exit, so later visits reuse it.
    /// </summary>
    public GameObject PROMQCom;
    /// <summary>
    /// Processes entering this state.
    /// </summary>
    public override void OnStateEnter()
    {
        // Requires an object named PlayingCharacterISO with a Movement component in the scene.
        mov = GameObject.Find("PlayingCharacterISO").GetComponent<Movement>();

        menuScreen = FSM.currentState.screen[3];

        helperText0 = menuScreen.transform.Find("Helpers").Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = menuScreen.transform.Find("Helpers").Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = menuScreen.transform.Find("Helpers").Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = menuScreen.transform.Find("Helpers").Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = menuScreen.transform.Find("Helpers").Find("Image (4)").Find("Text").GetComponent<Text>();

        helperImage0 = menuScreen.transform.Find("Helpers").Find("Image (0)").GetComponent<Image>();
        helperImage1 = menuScreen.transform.Find("Helpers").Find("Image (1)").GetComponent<Image>();
        helperImage2 = menuScreen.transform.Find("Helpers").Find("Image (2)").GetComponent<Image>();
        helperImage3 = menuScreen.transform.Find("Helpers").Find("Image (3)").GetComponent<Image>();
        helperImage4 = menuScreen.transform.Find("Helpers").Find("Image (4)").GetComponent<Image>();

        // Clears helper prompts registered earlier, so the slots are empty before they are rebound
        // below.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");

        // The talk prompt depends only on merchant availability, but pressing the button in the
        // update also needs narrative turn above 2.
        if (GameInfo.current.promaquinaAvailiable)
        {
            helperImage0.color = new Color(0,0,0,0);
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);
            helperText0.text = LocalizedText.LocalizeCode("CTX_TALK");
        }
        else
        {
            helperImage0.color = new Color(0, 0, 0, 0);
            helperText0.text = string.Empty;
        }

        if (travelToShinn)
        {
            // The flashback index is worked out from executed events only while it is still 0.
            if(GameInfo.current.currentShinnIndex == 0)
            {
                SetShinnTime();
            }

            helperImage1.color = new Color(0, 0, 0, 0);
            InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldMap, false, true);
            helperText1.text = LocalizedText.LocalizeCode("MN_SHI");
        }
        else
        {
            // Without travel, the non-Text children of slot 1 are removed so no leftover prompt
            // image remains.
            for (int i = 0; i < helperImage1.transform.childCount; i++)
            {
                if (helperImage1.transform.GetChild(i).name != "Text")
                {
                    Destroy(helperImage1.transform.GetChild(i).gameObject);
                }
            }

            helperImage1.color = new Color(0, 0, 0, 0);
            helperText1.text = string.Empty;
        }
        
        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperText2.text = LocalizedText.LocalizeCode("MN_BACK");

        InputController.current.SetPopupButtonImage("HelperButton3", helperImage3.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
        helperText3.text = LocalizedText.LocalizeCode("MM_SAVEG");

        helperImage4.color = new Color(0, 0, 0, 0);
        helperText4.text = string.Empty;
        menuScreen.SetActive(true);

        fade = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        ShowRestMessage();
    }

    /// <summary>
    /// Processes state execution logic.
    /// </summary>
    public override void OnStateUpdate()
    {
        // Input is ignored while a zone change is pending, including the one started by the map
        // button below.
        if (!SceneController.scene.changeZone)
        {
            if (InputController.current.playerInput.worldAction.buttonDown && GameInfo.current.promaquinaAvailiable && GameInfo.current.currentNarrativeTurn > 2)
            {
                if (PROMQCom == null)
                {
                    PROMQCom = Instantiate(Resources.Load("Characters/PromaquinaComeCommerce"), GameInfo.current.node.transform.position, Quaternion.identity) as GameObject;
                }
                // For turn 4 this gives Promaquina_MD_Turno4; that child must exist under
                // Merchants beside the current grid, or the lookup throws.
                string myMerchantName = "Promaquina_MD_Turno" + GameInfo.current.currentNarrativeTurn;

                Debug.Log("PROMAQUINANAME: " + myMerchantName);
                GameObject myMerchant = GameInfo.current.currentGrid.transform.parent.Find("Merchants").Find(myMerchantName).gameObject;

                // The merchant data is written to the MenuStateCommerce component on the same
                // object before the switch to Commerce.
                FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantInventory = myMerchant.GetComponent<MerchantInfo>().merchantInventory;
                FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantRequeriment = myMerchant.GetComponent<MerchantInfo>().myRequeriment;
                FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchantCharacter = MerchantInfo.MerchantCharacter.Promaquina;
                FSM.currentState.gameObject.GetComponent<MenuStateCommerce>().merchanIcon = myMerchant.GetComponent<MerchantInfo>().MerchantIcon;

                FSM.currentState.ChangeState(FSM.State.Commerce);
            }

            if (InputController.current.playerInput.worldSkill.buttonDown)
            {
                menuScreen.SetActive(false);
                FSM.currentState.ChangeState(FSM.State.NodeWorld);

                NodeEvent newEvent = new NodeEvent();
                newEvent.eventType = NodeEvent.NodeEventType.rest;


                if (travelToShinn)
                {
                    newEvent.travelToShinn = true;
                
                }

            }

            // Flashback travel: the current scene, node and facing are recorded as a return point
            // before the party is swapped.
            if (InputController.current.playerInput.worldMap.buttonDown && travelToShinn)
            {
                menuScreen.SetActive(false);

                SetShinnScene();

                GameInfo.current.returnNode = new GameInfo.TemporaryReturnNode();
                GameInfo.current.returnNode.tempReturnScene = SceneController.scene.activeScene.sceneName;
                GameInfo.current.returnNode.tempNodePosition = GameInfo.current.node.positionIndex;
                GameInfo.current.returnNode.tempFacing = FSM.currentState.gameObject.GetComponent<NodeWorldState>().mov.currentDirection;

                // The first three party members are stored, so partyMembers needs at least three
                // entries; the active party becomes Galina alone.
                GameInfo.current.savedParty = new PartyController(GameInfo.current.currentParty.partyMembers[0], GameInfo.current.currentParty.partyMembers[1], GameInfo.current.currentParty.partyMembers[2]);
                GameInfo.current.currentParty = new PartyController("Galina", string.Empty, string.Empty);

                SceneController.scene.activeScene.SaveNode(GameInfo.current.node);
                // Setting changeZone after saving the node also blocks this state's input from the
                // next frame on.
                SceneController.scene.changeZone = true;
            }


            if (InputController.current.playerInput.gameMenu.buttonDown)
            {
                // The saving flag is set before the switch so SaveLoad opens for saving.
                FSM.currentState.gameObject.GetComponent<MenuStateSave>().saving = true;
                FSM.currentState.ChangeState(FSM.State.SaveLoad);
            }
        }

    }

    /// <summary>
    /// Processes exiting this state.
    /// </summary>
    public override void OnStateExit()
    {
        menuScreen.SetActive(false);
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");

        // Records the game menu as the last state.
        GameInfo.current.lastState = GameInfo.GameState.GameMenu;
    }

    /// <summary>
    /// Creates the rest message as a child of the player's node, raised by messageOffset, and turns
    /// it so its forward axis points from the camera toward it. Its text is set to the code
    /// MSG_REST with the gradient preset, and it is destroyed after 3 seconds.
    /// </summary>
    public void ShowRestMessage() {

        GameObject myMessage = Instantiate(battleEffectMessage);
        myMessage.transform.SetParent(mov.currentNode.transform);
        myMessage.transform.localPosition = Vector3.up * messageOffset;
        myMessage.transform.rotation = Quaternion.LookRotation(myMessage.transform.position - MainCameraController.mainCam.activeCam.transform.position);
        myMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = "MSG_REST";
        myMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().enableVertexGradient = true;
        myMessage.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().colorGradientPreset = gradient;

        Destroy(myMessage,3);
    }

   /// <summary>
   /// Chooses the flashback scene by currentShinnIndex; every flashback uses the same link node
   /// (2,0,15), facing right.
   /// </summary>
   public void SetShinnScene() {
        string scene = GameInfo.current.ShinnFlashbackScenes[GameInfo.current.currentShinnIndex];

        GameInfo.current.dungeonSceneName = scene;
        GameInfo.current.zoneLinkNodePosition = new IntVector3(2, 0, 15);
        GameInfo.current.zoneLinkFacing = NodeDirection.Right;
      
    }



    /// <summary>
    /// The three checks run in order and later matches overwrite earlier ones, so the index ends at
    /// the last one that passes. For example, if the Noche and Dia events ran but the DescansoVacio
    /// one did not, the index is 2.
    /// </summary>
    private void SetShinnTime() {
        if (CheckExecutedEvent("CostaPenumbra_Noche", new IntVector3(6, 0, 3), 0))
        {
            GameInfo.current.currentShinnIndex = 1;
        }

        if (CheckExecutedEvent("CostaPenumbra_Dia", new IntVector3(1, 0, 3), 1))
        {
            GameInfo.current.currentShinnIndex = 2;
        }

        if (CheckExecutedEvent("DescansoVacio", new IntVector3(12, 3, 2), 3))
        {
            GameInfo.current.currentShinnIndex = 3;
        }


    }

    /// <summary>
    /// Scans stored scenes for a matching name, then their nodes for a matching grid position.
    /// Returns true if any such node has the event at eventIndex marked executed, and false if no
    /// scene or node matches. An eventIndex past the array end throws.
    /// </summary>
    bool CheckExecutedEvent(string sceneName, IntVector3 nodeID, int eventIndex) {
        bool result = false;
        if (SceneController.scene.scenes.Count > 0)
        {
            for (int i = 0; i < SceneController.scene.scenes.Count; i++)
            {
                if (SceneController.scene.scenes[i].sceneName == sceneName)

                {
                    for (int j = 0; j < SceneController.scene.scenes[i].myNodes.nodes.Count; j++) {
                        if (SceneController.scene.scenes[i].myNodes.nodes[j].gridPosition == nodeID)
                        {
                            if (SceneController.scene.scenes[i].myNodes.nodes[j].executedEvents[eventIndex])
                            {
                                result = true;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }
}
