/*
 * Runs the dialogue game state. On entry it records where play came from, switches audio and the
 * camera to the world grid camera, and rebuilds the five helper slots of the current screen's
 * Helpers panel. Only slot 0 gets content, a skip prompt, and only for skippable conversations.
 * Each frame it clears a lingering black fade and can run a delayed camera zoom and offset once
 * fadeCAM_cooldown runs out. Only while no fade is playing does it pass player input to the
 * DialogueManager, to move and confirm among options or to skip, finish the typed line or
 * continue. FadeIn and FadeOut cross-fade the Image and Text elements up to three levels below a
 * transform.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateDialogue : GameState
{
    /// <summary>
    /// In seconds; while a direction is held, option changes repeat at about this interval (see
    /// OnStateUpdate), and both OnStateEnter and the delayed camera change set cooldownTime back to
    /// it.
    /// </summary>
    private float movedCooldown = 0.4f; //Cooldown en el tiempo que teindremos un botón pulsado para actualizar.

    private GameObject thisBubble; //Burbuja en la que aparece el texto del diálogo.
    private DialogueManager manager; //El manager que controla la acción del diálogo.
    /// <summary>
    /// Set after one option step and cleared when cooldownTime runs out or the input returns to
    /// None; while set, further Up/Down input is ignored.
    /// </summary>
    private bool moved; //Si nos hemos movido o no.
    private float cooldownTime; //El cooldown del movimiento para que no vaya a toda mecha.

    /// <summary>
    /// While true, OnStateUpdate counts fadeCAM_cooldown down and reads no dialogue input; when the
    /// count reaches zero it applies camSize and camOffset once and clears this flag.
    /// </summary>
    public bool fadeCAM_active; //Activa el fade de la cámara durante el diálogo.

    /// <summary>
    /// Delay in seconds before the camera change; it is decremented in place and this class never
    /// resets it.
    /// </summary>
    public float fadeCAM_cooldown;

    private Animator anim;

    private NodeWorldCam nodeCam;
    /// <summary>
    /// Grid camera size and vertical offset, captured on entry when startGameIsOver is set and
    /// again just before the delayed camera change replaces offsetY.
    /// </summary>
    private float camOffsetYOLD;
    public float camIsoSizeOLD;

    /// <summary>
    /// Offset and zoom size applied to the grid camera when the delayed camera change fires.
    /// </summary>
    public float camOffset;
    public float camSize;

    public bool startGameIsOver;

    /// <summary>
    /// Animator of the world camera's FadeImage, cached at the end of OnStateEnter; OnStateUpdate
    /// reads it every frame.
    /// </summary>
    private Animator fade;

    private bool faiding;

    /// <summary>
    /// Five helper slots under the Helpers panel, each an Image named "Image (n)" with a child
    /// Text; OnStateEnter fills them.
    /// </summary>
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
    /// <summary>
    /// First screen of the state FSM.currentState holds on entry; the Helpers panel is looked up
    /// under it.
    /// </summary>
    GameObject menuScreen;
    //Helpers en la caja de diálogo.

    public float hudFadeDuration;

    // Use this for initialization
    public override void OnStateEnter()
    {
        // Coming from the World state, the battle mixer is stopped and the world one started; from
        // any other state the audio is left as it is.
        if (GameInfo.current.lastState == GameInfo.GameState.World)
        {
                AudioController.current.BattleMixerStop();
                AudioController.current.WorldMixerPlay();
        }
        GameInfo.current.gameState = GameInfo.GameState.Dialogue;
        manager = GameInfo.current.dm; //Le pasamos el conversation manager.
        // Without a Player-tagged object anim stays unassigned.
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            anim = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<Animator>(); //El animator del player.
        }
        // OnStateExit sets this back to false.
        GameInfo.current.narrativeMusic = true;
        cooldownTime = movedCooldown; //Cooldown del botón de movimiento.

        if (MainCameraController.mainCam.currentCamera != MainCameraController.mainCam.GetComponent<NodeWorldCam>())
        {
            MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<NodeWorldCam>()); //Nos aseguramos que sea la camara del grid.
        }

        nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();

        // Only when startGameIsOver is set are the camera's size and offset captured here;
        // otherwise the fields keep their earlier values.
        if(startGameIsOver)
        {
            camIsoSizeOLD = nodeCam.isometricSize;
            camOffsetYOLD = nodeCam.offsetY;                    //NO ME JODAS ESTO

        }

        menuScreen = FSM.currentState.screen[0];

        // The check below always sees Helpers inactive right after this call, so both calls always
        // run and the panel ends up active, its components getting OnDisable then OnEnable.
        menuScreen.transform.Find("Helpers").gameObject.SetActive(false);

        if (menuScreen.transform.Find("Helpers").gameObject.activeSelf == false)               //NO ME JODAS ESTO
        {
            menuScreen.transform.Find("Helpers").gameObject.SetActive(true);                    //NO ME JODAS ESTO
        }
        // Helpers fades in only for skippable conversations; otherwise its elements keep whatever
        // alpha they had.
        if (GameInfo.current.dm.conversation.skippable == true)                                 //NO ME JODAS ESTO
        {
            this.FadeIn(menuScreen.transform.Find("Helpers"));
        }
        
        // Each slot is found by the exact names Helpers/Image (n)/Text; if a node is renamed, Find
        // returns null and the next call throws.
        helperText0 = menuScreen.transform.Find("Helpers").                     //NO ME JODAS ESTO
            Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = menuScreen.transform.Find("Helpers").
            Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = menuScreen.transform.Find("Helpers").
            Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = menuScreen.transform.Find("Helpers").
            Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = menuScreen.transform.Find("Helpers").
            Find("Image (4)").Find("Text").GetComponent<Text>();

        helperImage0 = menuScreen.transform.Find("Helpers").
            Find("Image (0)").GetComponent<Image>();
        helperImage1 = menuScreen.transform.Find("Helpers").
            Find("Image (1)").GetComponent<Image>();
        helperImage2 = menuScreen.transform.Find("Helpers").
            Find("Image (2)").GetComponent<Image>();
        helperImage3 = menuScreen.transform.Find("Helpers").
            Find("Image (3)").GetComponent<Image>();
        helperImage4 = menuScreen.transform.Find("Helpers").
            Find("Image (4)").GetComponent<Image>();
        // Removes every child of the slot not named Text. Destroy only takes effect at the end of
        // the frame, so destroying inside this index loop does not shift the indices being read.
        for (int i = 0; i<helperImage0.transform.childCount; i++)
        {
            if(helperImage0.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage0.transform.GetChild(i).gameObject);
            }
        }
        helperImage0.color = new Color(0, 0, 0, 0);
        // Slot 0 alone gets content: the menu button prompt and the localized MN_SKIP text when
        // the conversation is skippable, empty text otherwise.
        if (manager.conversation.skippable == true)
        {
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, 
                InputController.InputButtonType.WorlGameMenu, false, true);
            helperText0.text = (LocalizedText.LocalizeCode("MN_SKIP"));
        }
        else
        {
            helperText0.text = string.Empty;
        }
        // Slots 1 to 4 get the same cleanup as slot 0 and are left transparent and empty.
        for (int i = 0; i < helperImage1.transform.childCount; i++)
        {
            if (helperImage1.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage1.transform.GetChild(i).gameObject);
            }
        }
        helperImage1.color = new Color(0, 0, 0, 0);
        helperText1.text = string.Empty;
        for (int i = 0; i < helperImage2.transform.childCount; i++)
        {
            if (helperImage2.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage2.transform.GetChild(i).gameObject);
            }
        }
        helperImage2.color = new Color(0, 0, 0, 0);
        helperText2.text = string.Empty;
        for (int i = 0; i < helperImage3.transform.childCount; i++)
        {
            if (helperImage3.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage3.transform.GetChild(i).gameObject);
            }
        }
        helperImage3.color = new Color(0, 0, 0, 0);
        helperText3.text = string.Empty;
        for (int i = 0; i < helperImage4.transform.childCount; i++)
        {
            if (helperImage4.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage4.transform.GetChild(i).gameObject);
            }
        }
        helperImage4.color = new Color(0, 0, 0, 0);
        helperText4.text = string.Empty;

        // Cached last; OnStateUpdate uses it from its first frame.
        fade = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
    }

    // Update is called once per frame
    public override void OnStateUpdate()
    {
        // Unless a zone change is in progress, a fade in the cameraBlack state is sent
        // fundidoDNegro, and this repeats every frame until the animator leaves that state.
        if (!SceneController.scene.changeZone)
        {
            if (fade.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
            {
                fade.SetTrigger("fundidoDNegro");
            }
        }

        // Fires on the first frame fadeCAM_cooldown is at or below zero, then clears
        // fadeCAM_active so it runs once per activation; for example a cooldown of 0.5 at 60 fps
        // takes about 30 frames of counting before this branch runs.
        if (fadeCAM_active == true && fadeCAM_cooldown <= 0) //Hacemos un fade de la camara y de paso negro.
        {
            cooldownTime = movedCooldown; //Cooldown del botón de movimiento.

            MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>().SetTrigger("fundidoDNegro");

            if (MainCameraController.mainCam.currentCamera != MainCameraController.mainCam.GetComponent<NodeWorldCam>())
            {
                MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<NodeWorldCam>()); //Nos aseguramos que sea la camara del grid.

            }

            nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();

            nodeCam.ZoomTo(camSize, 1);

            // Captured after the ZoomTo call and before offsetY is replaced, so camOffsetYOLD
            // holds the offset in use before camOffset.
            camIsoSizeOLD = nodeCam.isometricSize;
            camOffsetYOLD = nodeCam.offsetY;

            nodeCam.offsetY = camOffset;

            fadeCAM_active = false;
        }
        else if (fadeCAM_active == true && fadeCAM_cooldown > 0) {
            fadeCAM_cooldown -= Time.deltaTime;
        }

        // No dialogue input is read while the delayed camera change is pending, nor while the
        // Fundidos animator is in any state other than nofade.
        if (!fadeCAM_active) {

            if (GameObject.FindWithTag("Fundidos").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("nofade"))
            {
                // In option mode Up/Down step the selection and the action button confirms;
                // otherwise the menu button requests a skip and the action button advances.
                if (manager.chooseOption == true)
                {
                    // Holding Up: the first frame calls OptionUp and sets moved, then cooldownTime
                    // drops by deltaTime each frame; after 0.4 s moved clears and the next frame
                    // steps again. Releasing to None clears moved at once, so each quick tap
                    // steps.
                    if (moved == false)
                    {
                        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up)
                        {
                            manager.OptionUp();
                            moved = true;
                        }
                        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down)
                        {
                            manager.OptionDown();
                            moved = true;
                        }

                    }
                    else if (moved == true)
                    {
                        cooldownTime -= Time.deltaTime;
                        if (cooldownTime <= 0 || InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
                        {
                            cooldownTime = movedCooldown;
                            moved = false;
                        }

                    }
                    // The confirm press is read whether or not moved is set; SetOptions gets the
                    // current optionIndex before Continue advances.
                    if (InputController.current.playerInput.worldAction.buttonDown)
                    {
                        manager.SetOptions(manager.optionIndex);
                        manager.Continue();
                    }
                }

                else
                {
                    // The skip is only flagged here, and a press during a non-skippable
                    // conversation does nothing.
                    if (InputController.current.playerInput.gameMenu.buttonDown)
                    {
                        if (manager.conversation.skippable == true)
                        {
                            manager.skipDialogue = true;
                        }
                    }
                    // Advancing is blocked while GameInfo.current.onAction is set or the manager
                    // is not readyForInput.
                    if (!GameInfo.current.onAction)
                    {
                        if (InputController.current.playerInput.worldAction.buttonDown && manager.readyForInput)
                        {
                            // A press while the line is still typing only sets fullText and does
                            // not call Continue, so one press cannot both finish and skip a line;
                            // only a press after typing plays the sound and continues.
                            if (!manager.typing)
                            {
                                AudioController.current.audioPS(AudioController.current.interfaceAudio[14], true);
                                manager.Continue();
                            }
                            else
                            {
                                manager.fullText = true;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the camera override flag, records Dialogue as the last state and turns narrativeMusic
    /// off again.
    /// </summary>
    public override void OnStateExit()
    {
        if(GameInfo.current.isCameraOverridden == true)
        {
            GameInfo.current.isCameraOverridden = false;
        }
        GameInfo.current.lastState = GameInfo.GameState.Dialogue;
        GameInfo.current.narrativeMusic = false;

    }

    /// <summary>
    /// Fades in the Image and Text elements of the children, grandchildren and great-grandchildren
    /// of objectToFade, but not objectToFade itself or anything deeper. Each element is set to
    /// alpha 0 and cross-faded to 1 over hudFadeDuration, ignoring Time.timeScale. A node with both
    /// components is handled as an Image only, and a transform with no children is left untouched.
    /// </summary>
    private void FadeIn(Transform objectToFade)
    {
        if(objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image myText = child.GetComponent<Image>();
                    myText.canvasRenderer.SetAlpha(0f);
                    myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text myText = child.GetComponent<Text>();


                    myText.canvasRenderer.SetAlpha(0f);
                    myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                }
                if (child.childCount > 0)
                {
                    foreach (Transform child_child in child)
                    {
                        if (child_child.GetComponent<Image>() != null)
                        {
                            Image myText = child_child.GetComponent<Image>();


                            myText.canvasRenderer.SetAlpha(0f);
                            myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                        }
                        else if (child_child.GetComponent<Text>() != null)
                        {
                            Text myText = child_child.GetComponent<Text>();


                            myText.canvasRenderer.SetAlpha(0f);
                            myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                        }
                        if (child_child.childCount > 0)
                        {
                            foreach (Transform child_child_child in child_child)
                            {
                                if (child_child_child.GetComponent<Image>() != null)
                                {
                                    Image myText = child_child_child.GetComponent<Image>();


                                    myText.canvasRenderer.SetAlpha(0f);
                                    myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                                }
                                else if (child_child_child.GetComponent<Text>() != null)
                                {
                                    Text myText = child_child_child.GetComponent<Text>();


                                    myText.canvasRenderer.SetAlpha(0f);
                                    myText.CrossFadeAlpha(1f, hudFadeDuration, true);
                                    }
                            }
                        }

                    }
                }
            }
        }

        else
        {
        }
    }
    /// <summary>
    /// Walks the same three levels as FadeIn. Each Image or Text whose current alpha is not 0 is
    /// set to 1 and cross-faded to 0 over a fixed 0.2 s, ignoring Time.timeScale. Elements already
    /// at 0 are skipped so they do not flash back to full before fading.
    /// </summary>
    private void FadeOut(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image myText = child.GetComponent<Image>();
                    if (myText.canvasRenderer.GetAlpha() != 0)
                    {
                        myText.canvasRenderer.SetAlpha(1f);
                        myText.CrossFadeAlpha(0f, 0.2f, true);
                    }
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text myText = child.GetComponent<Text>();

                    if (myText.canvasRenderer.GetAlpha() != 0)
                    {
                        myText.canvasRenderer.SetAlpha(1f);
                        myText.CrossFadeAlpha(0f, 0.2f, true);
                    }
                }
                if (child.childCount > 0)
                {
                    foreach (Transform child_child in child)
                    {
                        if (child_child.GetComponent<Image>() != null)
                        {
                            Image myText = child_child.GetComponent<Image>();

                            if (myText.canvasRenderer.GetAlpha() != 0)
                            {
                                myText.canvasRenderer.SetAlpha(1f);
                                myText.CrossFadeAlpha(0f, 0.2f, true);
                            }

                        }
                        else if (child_child.GetComponent<Text>() != null)
                        {
                            Text myText = child_child.GetComponent<Text>();

                            if (myText.canvasRenderer.GetAlpha() != 0)
                            {
                                myText.canvasRenderer.SetAlpha(1f);
                                myText.CrossFadeAlpha(0f, 0.2f, true);
                            }
                        }
                        if (child_child.childCount > 0)
                        {
                            foreach (Transform child_child_child in child_child)
                            {
                                if (child_child_child.GetComponent<Image>() != null)
                                {
                                    Image myText = child_child_child.GetComponent<Image>();

                                    if (myText.canvasRenderer != null && myText.canvasRenderer.GetAlpha() != 0)
                                    {
                                        myText.canvasRenderer.SetAlpha(1f);
                                        myText.CrossFadeAlpha(0f, 0.2f, true);
                                    }
                                }
                                else if (child_child_child.GetComponent<Text>() != null)
                                {
                                    Text myText = child_child_child.GetComponent<Text>();

                                    if (myText.canvasRenderer.GetAlpha() != 0)
                                    {
                                        myText.canvasRenderer.SetAlpha(1f);
                                        myText.CrossFadeAlpha(0f, 0.2f, true);
                                    }
                                }
                            }
                        }

                    }
                }
            }
        }

        else
        {
        }
    }

}
