/*
 * Runs the options screen as a GameState with four tabs picked by index: 0 video, 1 audio, 2 key
 * bindings or controller picture, 3 gamepad calibration. OnStateEnter caches the widgets under
 * FSM.currentState.screen[1]. OnStateUpdate then polls InputController each frame: it moves
 * between tabs while selected is false, and hands row input to that tab's switch case once
 * selected is true. The undoconfirm, confirmVideo and leavingVideo flags put a confirmation dialog
 * ahead of both levels until it is answered. Rebinding polls every KeyCode for a steady chord, and
 * calibration feeds each CustomInputButton through the InputPressWaiter coroutine before saving.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MenuStateOptions : GameState
{
    #region SCREEN

    /// <summary>
    /// Root panel taken from FSM.currentState.screen[1] on entry. Almost every Find path in this
    /// class starts from it or from its Options child, so OnStateEnter must run before any other
    /// method here.
    /// </summary>
    private GameObject menuScreen;

    #endregion

    #region FADE

    /// <summary>
    /// Set by the first QuitToStart call, so later calls keep fading the canvas already created
    /// instead of instantiating another one.
    /// </summary>
    bool fading;
    private Animator fades;           // The animator on our Fade object (to fade in and out)
    private Image fadeToStart;        // The image on the Fade object (to put in the from_start sequence)
    private GameObject fadeCanvas;    // The totall fade screen canvas (to put in the from_start sequence)

    #endregion

    #region TABS
    /// <summary>
    /// Latch for tab navigation. ShowSelected sets it, and it clears only when the stick is back at
    /// InputDirection.None, so holding a direction moves one tab per push rather than one per
    /// frame.
    /// </summary>
    public bool moved;
    /// <summary>
    /// False while choosing a tab, true while working inside the tab chosen by index.
    /// EvalueAudioSelect also reads it to decide whether the slider arrow images show at all.
    /// </summary>
    public bool selected;
    /// <summary>
    /// index is the highlighted tab (0 video to 3 calibration); it also picks the dialog text in
    /// AskForConfirm and the reset branch in Undo. index2 picks the text and branch in
    /// VideoConfirm, ConfirmChanges and LeavingWithChanges instead, and only its case 0 touches the
    /// graphics settings.
    /// </summary>
    public int index, index2;
    /// <summary>
    /// Highest tab index that SelectUp and SelectDown reach, inclusive. With 3 the player can reach
    /// calibration; with 2, set when a recognised controller is active, the input tab wraps
    /// straight back to video.
    /// </summary>
    int numMenus = 3;

    public GameObject options, VideoTab, AudioTab, InputTab, CalibTab;
    public GameObject VideoPad, AudioPad, InputPad, CalibPad;
    /// <summary>
    /// Each gear spins at speed 30 while its tab is being edited and is stopped by
    /// ResetTabPositions; each glow marks the highlighted tab.
    /// </summary>
    RotateWheel VideoGear, AudioGear, InputGear, CalibGear;
    Image VideoGlow, AudioGlow, InputGlow, CalibGlow;
    #endregion

    // Optional. Title for the state
    Text optionSelected;

    /// <summary>
    /// Last seen InputController.myInput, where 0 means keyboard. OnStateUpdate compares it with
    /// the live value each frame to detect a device change, and several branches choose keyboard or
    /// controller behaviour from it.
    /// </summary>
    int myController;
    bool pressed;
    /// <summary>
    /// True while the reset-to-defaults dialog from AskForConfirm is open. OnStateUpdate then
    /// routes every frame to Undo and ignores tab input until the dialog is answered.
    /// </summary>
    bool undoconfirm;

    #region INPUTS
    /// <summary>
    /// Content of the key list. SetInputScrollBar writes its localPosition.y, and its x is kept at
    /// 266; OnStateUpdate treats any other x as a sign that the list must be re-paged.
    /// </summary>
    RectTransform scroll;
    Image scrollArrowUp, scrollArrowDown, scrollArrowGear;
    #endregion

    #region VIDEO
    /// <summary>
    /// Highlighted video row. Row n lights LabelCursor(n + 1) and is the option number passed to
    /// graphicsUi.CambiarValor and ChangeColor.
    /// </summary>
    int videoSelected;
    /// <summary>
    /// True while the highlighted video row is in edit mode. Left and Right then change its value,
    /// and Up, Down, backing out and apply are blocked.
    /// </summary>
    bool videoPressed;
    private GraphicsUi graphicsUi;

    /// <summary>
    /// Set when the player backs out of the video tab with unapplied changes. LeavingWithChanges
    /// then applies or discards them and closes the tab.
    /// </summary>
    bool leavingVideo;
    /// <summary>
    /// Set when the player asks to apply the video changes. ConfirmChanges handles the dialog
    /// answer on the following frames.
    /// </summary>
    bool confirmVideo;
    #endregion

    #region AUDIO
    /// <summary>
    /// Highlighted audio row, 0 to 7. Even rows are the four sliders and odd rows their mute
    /// toggles, so audioSelected / 2 gives the slider position used with cursorsSlider.
    /// </summary>
    int audioSelected;
    /// <summary>
    /// Only the Length of these two arrays is read, as the row counts for wrapping: 6 video rows
    /// and 8 audio rows.
    /// </summary>
    int[] videoArray = new int[6];
    int[] audioArray = new int[8];

    public GameObject generalSlider, sfxSlider, musicSlider, ambientSlider;
    /// <summary>
    /// Filled in OnStateEnter with the four slider objects in the order general, SFX, music,
    /// ambient, and with their Cursor children. An entry stays null if its slider was not found,
    /// which PressAudioSelected and UnpressAudioSelected check for.
    /// </summary>
    private GameObject[] buttonsSlider;
    private GameObject[] cursorsSlider;
    /// <summary>
    /// While true, the audio tab skips row navigation and calls UnpressAudioSelected every frame.
    /// HideAudioSliderCursors clears it, and so do the tab exits.
    /// </summary>
    public bool horizontalMoving;
    // Press B to leave, A to select Audio option,
    // Audio option... Up or Down to move,
    // B to exit to option selection or menu

    public bool loadingAudioPresets = true;
    #endregion

    #region INPUT
    #region BOTONES
    /// <summary>
    /// True while the keyboard tab waits for a new key chord for the row at buttonSelected; the
    /// keyboard branch then polls keys instead of navigating. The video branch checks it too and
    /// does nothing while it is set.
    /// </summary>
    public bool changeKeyMode;
    GameObject display;
    /// <summary>
    /// Maps each row of the key list to an InputButtonType. Row i uses inputArray[i] and the UI
    /// objects numbered i + 1. Its 29 entries match the 29 RedefineKeyImage objects that
    /// ShowInputImages and RemoveInputImages loop over, so adding an action means changing the
    /// array, those loops and the UI together.
    /// </summary>
    int[] inputArray = new int[]
    {
            (int)InputController.InputButtonType.Movement_Up,
            (int)InputController.InputButtonType.Movement_Down,
            (int)InputController.InputButtonType.Movement_Left,
            (int)InputController.InputButtonType.Movement_Right,

            (int)InputController.InputButtonType.BasicAction_A,
            (int)InputController.InputButtonType.BasicAction_B,
            (int)InputController.InputButtonType.BasicAction_C,
            (int)InputController.InputButtonType.Skill_A,
            (int)InputController.InputButtonType.Skill_B,
            (int)InputController.InputButtonType.Skill_C,
            (int)InputController.InputButtonType.Ultimate,

            (int)InputController.InputButtonType.ChangeCharacter,
            (int)InputController.InputButtonType.FlipCharacter,
            (int)InputController.InputButtonType.Dodge,
            (int)InputController.InputButtonType.Guard,

            (int)InputController.InputButtonType.WorldAction,
            (int)InputController.InputButtonType.WorldSkill,
            (int)InputController.InputButtonType.WorldMap,
            (int)InputController.InputButtonType.WorlGameMenu,

            (int)InputController.InputButtonType.Attack_Up,
            (int)InputController.InputButtonType.Attack_Down,
            (int)InputController.InputButtonType.Attack_Left,
            (int)InputController.InputButtonType.Attack_Right,

            (int)InputController.InputButtonType.BattleItems_0,
            (int)InputController.InputButtonType.BattleItems_1,
            (int)InputController.InputButtonType.BattleItems_2,
            (int)InputController.InputButtonType.BattleItems_3,
            (int)InputController.InputButtonType.BattlePause,
            (int)InputController.InputButtonType.BattleExit,
    };
    /// <summary>
    /// Highlighted key row, 0 to inputArray.Length - 1. SetInputScrollBar picks the page of the
    /// list from it.
    /// </summary>
    int buttonSelected;

    /// <summary>
    /// Seconds left before the next menu press is accepted. Each accepted press sets it to
    /// keyTimeToWait, 0.15 s, so a held direction repeats roughly every 0.15 s. It counts down only
    /// at the end of the video, audio and keyboard branches of OnStateUpdate; the dialog handlers
    /// read it but do not lower it.
    /// </summary>
    float keyCooldown;
    float keyTimeToWait = 0.15f;
    /// <summary>
    /// Number of keys held on the previous rebinding frame. A change in the count restarts
    /// setCooldown.
    /// </summary>
    int currentKeyPressedCount;
    /// <summary>
    /// Seconds the held key count must stay unchanged before the chord is taken. It restarts at 2
    /// when rebinding begins and at each change in the count.
    /// </summary>
    float setCooldown;
    /// <summary>
    /// Keys found held in the current rebinding frame, rebuilt from scratch every frame.
    /// </summary>
    List<KeyCode> buttonsPressed = new List<KeyCode>();

    /// <summary>
    /// Colour of Label1 in the key list, read once on entry.
    /// </summary>
    Color presetColor;

    GameObject parentImage;
    GameObject parentObj;
    GameObject wheelKeyObj;
    /// <summary>
    /// Prefab shown in place of a row's key image while that row waits for a new key. Its instance
    /// is kept in wheelKeyObj and destroyed when the chord is handled.
    /// </summary>
    public GameObject waitingforkeyObj;

    /// <summary>
    /// Vertical offset of the key list for the current page. SetInputScrollBar writes it, and
    /// ResetTabPositions reuses it when the input tab is shown again, so the list reopens on the
    /// last page.
    /// </summary>
    float pxsY;
    Text InputMsg;
    #endregion
    #region GAMEPAD
    /// <summary>
    /// Calibration step. 0 waits for Return, 1 waits for a new gamepad, 2 asks the player to
    /// confirm it, and 3 records one button after another. Any other value is sent back to 0.
    /// </summary>
    int menuState;
    /// <summary>
    /// Debounce in seconds between calibration steps, set to 0.5 on each step change and counted
    /// down only at the end of the calibration branch. InputPressWaiter also waits for it to reach
    /// 0, so the coroutine depends on that branch running each frame.
    /// </summary>
    float inputCD;
    /// <summary>
    /// True while an InputPressWaiter coroutine is waiting for the current button. This stops
    /// menuState 3 from starting another one, and the coroutine clears it when it finishes.
    /// </summary>
    bool configurationModeON;
    /// <summary>
    /// CustomInputButton currently being recorded. The coroutine advances it after each saved
    /// button, and menuState 3 finishes once it reaches the enum's member count.
    /// </summary>
    int configurationModeIndex;
    /// <summary>
    /// Handle of the running InputPressWaiter, so a new one can stop it first. The coroutine sets
    /// it back to null when it ends.
    /// </summary>
    Coroutine configCoroutine;

    Text CalibMsg1;
    Text CalibMsg2;
    GameObject CalibImage;

    /// <summary>
    /// Replaced by MenuStateSubMenu's buttons each time a helper bar is built, so that component
    /// must sit on the same GameObject.
    /// </summary>
    public Sprite[] buttons;
    Transform helpers;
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
    #endregion
    #region INPUTTAB
    /// <summary>
    /// Sprites for the input tab, indexed 0 for keyboard, 1 for Xbox or custom controller and 2 for
    /// PS4, the way OnStateUpdate uses them.
    /// </summary>
    public Sprite[] inputTabTypes;

    GameObject inputControllers;
    GameObject inputNormal;
    Image ps4Image;
    Image xboxImage;

    /// <summary>
    /// Refreshed every frame. controllerOption0 is 1 when the Xbox One flag is set or a custom
    /// controller is configured (customController not -1), and controllerOption1 mirrors the PS4
    /// flag. ShowCorrectlyInputPad picks the controller picture from them.
    /// </summary>
    public int controllerOption0;
    public int controllerOption1;
    #endregion
    #endregion

    #region TESTING
    public bool estoyEnInput;
    #endregion
    #region IMAGES
    GameObject InputMsgBack, InputPS4, InputXbox;
    #endregion

    /// <summary>
    /// Seconds calibration step 1 waits for a new gamepad before falling back to step 0. It is
    /// reset to 5 on every step change.
    /// </summary>
    float state1ReturnCD = 5;

    /// <summary>
    /// Called on entering the state. All widget lookups come first, because the setup calls at the
    /// end dereference the cached fields. Then the mode flags are cleared and the screen is built
    /// for the video tab.
    /// </summary>
    public override void OnStateEnter()
    {
        menuScreen = FSM.currentState.screen[1];
        menuScreen.transform.Find("Options").gameObject.SetActive(true);

        // Opened from the start menu: HideSubMenus hides the other sub-panels and shifts Options
        // left. OnStateExit undoes this with ResetSubMenus while the same flag is still set.
        if (MenuInfo.current.fromStartMenu)
        {
            HideSubMenus();
            
        }

        
        // GraphicsUi on the menu screen holds the pending video settings. The video tab calls its
        // HasChanged, CambiarValor, ApplyChanges and DiscardChanges methods and recolours its row
        // texts.
        graphicsUi = menuScreen.GetComponent<GraphicsUi>();

        if (!menuScreen.activeSelf)
        {
            menuScreen.SetActive(true);
        }
        // Every entry starts on the video tab.
        index = 0;

        #region V
        options = menuScreen.transform.Find("Options").gameObject;
        VideoPad = options.transform.Find("Video").gameObject;

        VideoTab = menuScreen.transform.Find("Options").Find("Frame").Find("VideoTab").gameObject;
        VideoGlow = VideoTab.transform.Find("VideoGlow").GetComponent<Image>();

        VideoGear = options.transform.Find("Frame").Find("VideoGear").GetComponent<RotateWheel>();
        #endregion

        #region A
        AudioPad = options.transform.Find("Audio").gameObject;

        AudioTab = menuScreen.transform.Find("Options").Find("Frame").Find("AudioTab").gameObject;
        AudioGlow = AudioTab.transform.Find("AudioGlow").GetComponent<Image>();

        AudioGear = options.transform.Find("Frame").Find("AudioGear").GetComponent<RotateWheel>();
        #endregion

        #region I
        InputPad = options.transform.Find("Input").gameObject;

        InputTab = menuScreen.transform.Find("Options").Find("Frame").Find("InputTab").gameObject;
        InputGlow = InputTab.transform.Find("InputGlow").GetComponent<Image>();

        InputGear = options.transform.Find("Frame").Find("InputGear").GetComponent<RotateWheel>();

        InputMsg = options.transform.Find("Input").Find("InputRedefMsg").GetComponent<Text>();
        #endregion
        #region IMGS
        InputMsgBack = options.transform.Find("Frame").Find("InputRedefMsgBackground").gameObject;

        InputPS4 = options.transform.Find("InputControllers").Find("Viewport").Find("PS4Image").gameObject;
        InputXbox = options.transform.Find("InputControllers").Find("Viewport").Find("XboxImage").gameObject;
        #endregion

        #region C
        CalibPad = options.transform.Find("InputCalibration").gameObject;
        CalibTab = menuScreen.transform.Find("Options").Find("Frame").Find("CalibrationTab").gameObject;
        CalibGlow = CalibTab.transform.Find("CalibGlow").GetComponent<Image>();
        CalibGear = options.transform.Find("Frame").Find("CalibrationGear").GetComponent<RotateWheel>();

        CalibMsg1 = options.transform.Find("InputCalibration").Find("Viewport").Find("Content").Find("CalibrationMessage").GetComponent<Text>();
        CalibMsg2 = options.transform.Find("InputCalibration").Find("Viewport").Find("Content").Find("CalibrationMessage2").GetComponent<Text>();
        CalibImage = options.transform.Find("InputCalibration").Find("Viewport").Find("Content").Find("CalibrationImage").gameObject;
        #endregion

        // Audio
        buttonsSlider = new GameObject[4];
        // GameObject.Find only returns active objects, so these lookups rely on menuScreen and
        // Options having been activated above; a slider that is inactive here stays null for the
        // whole visit.
        buttonsSlider[0] = GameObject.Find("GeneralSlider");
        buttonsSlider[1] = GameObject.Find("SFXSlider");
        buttonsSlider[2] = GameObject.Find("MusicSlider");
        buttonsSlider[3] = GameObject.Find("AmbientSlider");

        cursorsSlider = new GameObject[buttonsSlider.Length];
        for (int i = 0; i < buttonsSlider.Length; i++) {
            // Skips sliders that were not found, leaving their cursor entry null.
            if (buttonsSlider[i] != null && buttonsSlider[i].transform.Find("Cursor").gameObject != null)
                cursorsSlider[i] = buttonsSlider[i].transform.Find("Cursor").gameObject;
        }

        // Key list label colour, read from the first label in the list.
        presetColor = options.transform.Find("Input").Find("Viewport").Find("Content").Find("Label1").GetComponent<Text>().color;
        #region CONTROLLERS
        // The tab sprite follows the current device with the same indexing OnStateUpdate uses.
        // myController is seeded here, so the device-change block only reacts to later changes.
        myController = InputController.current.myInput;
        InputTab.GetComponent<Image>().sprite = inputTabTypes[myController];
        #endregion

        #region INPUTS

        scroll = options.transform.Find("Input").Find("Viewport").Find("Content").GetComponent<RectTransform>();
        // Puts the key list back on its first page: x 266 is the value SetInputScrollBar and
        // ResetTabPositions also use, and y 0 is the top page.
        scroll.GetComponent<RectTransform>().localPosition = new Vector3(266, 0f, 0f);

        // The scroll handle's children are taken by position, 0 up arrow, 1 down arrow and 2 gear,
        // so their order in the hierarchy matters.
        scrollArrowUp = options.transform.Find("Input").Find("ScrollBarV").Find("Sliding Area").Find("Handle").GetChild(0).transform.GetComponent<Image>();
        scrollArrowDown = options.transform.Find("Input").Find("ScrollBarV").Find("Sliding Area").Find("Handle").GetChild(1).transform.GetComponent<Image>();
        scrollArrowGear = options.transform.Find("Input").Find("ScrollBarV").Find("Sliding Area").Find("Handle").GetChild(2).transform.GetComponent<Image>();

        inputNormal = options.transform.Find("Input").gameObject;
        inputControllers = options.transform.Find("InputControllers").gameObject;

        ps4Image = inputControllers.transform.Find("Viewport").Find("PS4Image").GetComponent<Image>();
        xboxImage = inputControllers.transform.Find("Viewport").Find("XboxImage").GetComponent<Image>();

        // Both input panels start hidden. ShowCorrectlyInputPad shows the right one once the input
        // tab is highlighted.
        inputNormal.SetActive(false);
        inputControllers.SetActive(false);

        #endregion

        #region HELPERS

        // Five helper slots, Image (0) to Image (4), each with a Text child. The helper-bar
        // methods set slots 0 to 2, and slots 3 and 4 only ever get their text cleared.
        helpers = menuScreen.transform.Find("Helpers");

        // Clears helper and quit-dialog images left by the previous screen before new ones are
        // registered under the same names.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("QuitOkButton");
        InputController.current.RemoveButtonImage("QuitCancelButton");

        helperText0 = helpers.Find("Image (0)").Find("Text").gameObject.GetComponent<Text>();
        helperText1 = helpers.Find("Image (1)").Find("Text").gameObject.GetComponent<Text>();
        helperText2 = helpers.Find("Image (2)").Find("Text").gameObject.GetComponent<Text>();
        helperText3 = helpers.Find("Image (3)").Find("Text").gameObject.GetComponent<Text>();
        helperText4 = helpers.Find("Image (4)").Find("Text").gameObject.GetComponent<Text>();

        helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
        helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
        helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
        helperImage3 = helpers.Find("Image (3)").GetComponent<Image>();
        helperImage4 = helpers.Find("Image (4)").GetComponent<Image>();

        #endregion

        // Starts at tab selection with no rebinding and no slider held.
        changeKeyMode = false;
        horizontalMoving = false;
        selected = false;

        // UnpressAudioSelected acts only if worldAction or worldSkill is down on this frame. If
        // the press that opened the screen is still being read, it restores the slider cursors.
        UnpressAudioSelected();
        ResetTabPositions();
        ShowOptionsBaseHelpers();
        ShowInputImages();
        // Greys or restores video rows 3 to 5 for the current quality before the player sees the
        // video tab.
        HidingChangeColor();

    }

    /// <summary>
    /// Per-frame driver. Each frame it refreshes the input pad when the input tab is highlighted,
    /// then refreshes the controller flags and reacts to a device change. An open dialog then gets
    /// the whole frame; only without one does it handle tab navigation or the selected tab.
    /// </summary>
    public override void OnStateUpdate()
    {
        // Inputs

        if(index == 2)
        {
            // Keeps the key list or controller picture in step with the controller flags even
            // while the input tab is only highlighted.
            ShowCorrectlyInputPad();
        }

        // A configured custom controller counts as option 0, so it gets the same sprite, tab jump
        // and picture as an Xbox One pad.
        controllerOption0 = InputController.current.xbox_One_Controller;
        if(InputController.current.customController != -1) controllerOption0 = 1;
        controllerOption1 = InputController.current.ps4_Controller;

        // Runs once per change of InputController.myInput. A recognised controller jumps to the
        // input tab (index 2) with tab selection active and hides calibration by lowering numMenus
        // to 2; when both flags are 1 the PS4 block runs last, so its sprite wins. Going back to
        // keyboard restores sprite 0, the key images and numMenus 3, but leaves index where it is.
        if (InputController.current.myInput != myController)
        {
            myController = InputController.current.myInput;

            if (controllerOption0 == 1)
            {
                InputTab.GetComponent<Image>().sprite = inputTabTypes[1];
                index = 2;
                selected = false;
                ShowInputControlerHelpers();
                numMenus = 2;
                if (index == 3) index = 0;
                }
            if (controllerOption1 == 1)
            {
                InputTab.GetComponent<Image>().sprite = inputTabTypes[2];
                index = 2;
                selected = false;
                ShowInputControlerHelpers();
                numMenus = 2;
                if (index == 3) index = 0;
                }
            if (myController == 0)
            {
                InputTab.GetComponent<Image>().sprite = inputTabTypes[0];
                ShowInputImages();
                ShowInputKeyboardHelpers();
                numMenus = 3;
            }
            ResetTabPositions();


        }


        // Only one dialog handler runs per frame, in this order. While any of the three flags is
        // set, tab and row input is ignored, so the menu stays in that dialog until the handler
        // clears its flag.
        if (undoconfirm)
        {
            Undo();
        }
        else if (confirmVideo)
        {
            ConfirmChanges();
        }
        else if (leavingVideo)
        {
            LeavingWithChanges();
        }
        else
        {

            // Something moved the key list off x 266, so it is put back on the page for
            // buttonSelected.
            if (scroll.GetComponent<RectTransform>().localPosition.x != 266)
            {
                SetInputScrollBar();
            }

            // Select option

            if (!selected)
            {
                // Up
                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
                {
                    // Up is the stick or, on a controller (myInput not 0), item_C; Down below
                    // likewise also accepts item_A. moved blocks a second move until the stick
                    // returns to None.
                    if (!moved) SelectUp();
                }

                // Down
                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
                {
                    if (!moved) SelectDown();
                }
                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
                {
                    moved = false;
                }

                // ACCEPT
                if (InputController.current.playerInput.worldAction.buttonDown && !(index == 2 && myController != 0))
                {
                    // Entering a tab is refused on the input tab when a controller is active,
                    // since that tab only shows a controller picture. Otherwise SelectTabColor
                    // lights the tab's first row and spins its gear, and selected hands later
                    // frames to the switch below.
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                    SelectTabColor(index);
                    selected = true;
                }
                // B TO MENU
                if (InputController.current.playerInput.worldSkill.buttonDown)
                {
                    // Leaving the options screen: the key images are unregistered, then the state
                    // goes back to SubMenu, or to Start when GameInfo.comefromPS is set. That flag
                    // is cleared, so the next exit returns to SubMenu.
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                    RemoveInputImages();
                    if (!GameInfo.current.comefromPS)
                        FSM.currentState.ChangeState(FSM.State.SubMenu);
                    else
                    {
                        GameInfo.current.comefromPS = false;
                        FSM.currentState.ChangeState(FSM.State.Start);
                    }
                }
            }
            // Configure option
            else
            {
                // Each case handles one tab while selected is true; all of them return to tab
                // selection by clearing selected and calling ResetTabPositions.
                switch (index)
                {
                    case 0:
                        #region Video
                        // The whole video block, including the keyCooldown countdown at its end,
                        // is skipped while changeKeyMode is set.
                        if (!changeKeyMode)
                        {
                            // Backing out is only checked when no row is in edit mode. With no
                            // pending changes the tab closes at once through CerrarVideo. With
                            // pending changes a dialog opens and leavingVideo hands the next
                            // frames to LeavingWithChanges. The return ends this frame's video
                            // handling either way.
                            if (!horizontalMoving && !changeKeyMode && !videoPressed)
                            {
                                if (InputController.current.playerInput.worldSkill.buttonDown && !graphicsUi.HasChanged())
                                {
                                    CerrarVideo();
                                    return;
                                }

                                if (InputController.current.playerInput.worldSkill.buttonDown && graphicsUi.HasChanged())
                                {
                                    VideoConfirm();

                                    leavingVideo = true;

                                    return;
                                }
                            }

                            // Up
                            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
                            {
                                // Up wraps within the reachable rows. When temporalQuality is not
                                // 6 only rows 0 to videoArray.Length - 4, that is 0 to 2, are
                                // reachable, so Up from row 0 goes to row 2. When it is 6 all six
                                // rows are reachable and row 0 wraps to 5. The old row's cursor is
                                // cleared before the index changes and the new one lit after.
                                if (!videoPressed && keyCooldown <= 0)
                                {
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;
                                    options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + (videoSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (graphicsUi.temporalInfo.temporalQuality != 6) // NOT CUSTOM
                                    {
                                        if (videoSelected == 0)
                                        {
                                            videoSelected = videoArray.Length - 4;
                                        }
                                        else
                                        {
                                            videoSelected--;
                                        }
                                    }
                                    else  // IS CUSTOM
                                    {
                                        if (videoSelected == 0)
                                        {
                                            videoSelected = videoArray.Length - 1;
                                        }
                                        else
                                        {
                                            videoSelected--;
                                        }
                                    }
                                    options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + (videoSelected + 1)).GetComponent<Image>().color = Color.white;
                                }
                            }
                            // Down
                            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
                            {
                                // Down mirrors Up. With temporalQuality 6, row 5 wraps to 0.
                                // Otherwise any row at 2 or above wraps to 0, which also pulls the
                                // cursor back if it was left on rows 3 to 5 after the quality
                                // changed.
                                if (!videoPressed && keyCooldown <= 0)
                                {
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;

                                    options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + (videoSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (graphicsUi.temporalInfo.temporalQuality == 6)
                                    {
                                        if (videoSelected == videoArray.Length - 1)
                                        {
                                            videoSelected = 0;
                                        }
                                        else
                                        {
                                            videoSelected++;
                                        }
                                    }
                                    else
                                    {
                                        if (videoSelected >= videoArray.Length - 4)
                                        {
                                            videoSelected = 0;
                                        }
                                        else
                                        {
                                            videoSelected++;
                                        }
                                    }
                                    options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + (videoSelected + 1)).GetComponent<Image>().color = Color.white;
                                }
                            }

                            // Horizontal
                            if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0 && videoSelected >= 0)
                            {
                                // worldAction toggles edit mode for the highlighted row, and
                                // ChangeColor paints that row's text with the glow or normal
                                // colour to show it.
                                keyCooldown = keyTimeToWait;
                                videoPressed = !videoPressed;
                                ChangeColor(videoSelected, videoPressed);
                            }

                            // Side options changes
                            if (videoPressed)
                            {
                                // RIGHT
                                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right && keyCooldown <= 0)
                                {
                                    // Each step changes the value by one and refreshes the texts.
                                    // Row 2 is the row whose text is qualityText in ChangeColor;
                                    // after it changes, HidingChangeColor re-reads
                                    // temporalQuality, which also decides whether Up and Down
                                    // reach rows 3 to 5.
                                    keyCooldown = keyTimeToWait;
                                    graphicsUi.CambiarValor(videoSelected, 1);
                                    if (videoSelected == 2)
                                    {
                                        HidingChangeColor();
                                    }
                                    graphicsUi.UpdateText();

                                }
                                // LEFT
                                else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left && keyCooldown <= 0)
                                {
                                    // Left does the same with a step of -1.
                                    keyCooldown = keyTimeToWait;
                                    graphicsUi.CambiarValor(videoSelected, -1);
                                    if (videoSelected == 2)
                                    {
                                        HidingChangeColor();
                                    }
                                    graphicsUi.UpdateText();
                                }
                            }

                            // Reset Defaults
                            if (InputController.current.playerInput.worldMap.buttonDown && !pressed && keyCooldown <= 0 && !undoconfirm && graphicsUi.HasChanged())
                            {
                                // Reset to defaults is offered only while graphicsUi has pending
                                // changes; Undo case 0 discards them if the player accepts.
                                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                                AskForConfirm();
                            }

                            // Accept Options
                            if (InputController.current.playerInput.gameMenu.buttonDown && !videoPressed && keyCooldown <= 0 && !confirmVideo && graphicsUi.HasChanged())
                            {

                                // Apply is allowed only outside edit mode and with pending
                                // changes. ConfirmChanges handles the dialog's answer on the
                                // following frames.
                                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);

                                VideoConfirm();

                                confirmVideo = true;
                            }

                            if (keyCooldown > 0)
                            {
                                // Counts the repeat delay down only while the video tab is active
                                // and not rebinding.
                                keyCooldown -= Time.deltaTime;
                            }
                        }
                        #endregion

                        break;
                    case 1:

                        // Row navigation runs only while no slider is held. Otherwise
                        // UnpressAudioSelected waits for worldAction or worldSkill to release the
                        // slider.
                        if (!horizontalMoving)
                        {

                            // Up
                            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
                            {
                                // Rows wrap through 0 to audioArray.Length - 1, so Up from 0 goes
                                // to 7 and Down from 7 goes to 0.
                                if (!pressed && keyCooldown <= 0)
                                {
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;
                                    options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (audioSelected <= 0)
                                    {
                                        audioSelected = audioArray.Length - 1;
                                    }
                                    else
                                    {
                                        audioSelected--;
                                    }
                                    options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.white;
                                }
                            }
                            // Down
                            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
                            {
                                if (!pressed && keyCooldown <= 0)
                                {
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;
                                    options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (audioSelected >= audioArray.Length - 1)
                                    {
                                        audioSelected = 0;
                                    }
                                    else
                                    {
                                        audioSelected++;
                                    }
                                    options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.white;
                                }
                            }

                            // Horizontal
                            if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0)
                            {
                                // Acts on the highlighted row: even rows grab a slider, odd rows
                                // toggle a mute (see PressAudioSelected).
                                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                                keyCooldown = keyTimeToWait;
                                PressAudioSelected();
                            }

                            // Side options changes
                            if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0)
                            {
                                // Leaves the audio tab: restores the tab-level helper bar, clears
                                // the row cursor, resets the row to 0, releases every slider
                                // cursor and shows the tab list again.
                                InputController.current.RemoveAllButtonImagesContaining("HelperButton");
                                ShowOptionsBaseHelpers();
                                AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                                keyCooldown = keyTimeToWait;
                                changeKeyMode = false;
                                horizontalMoving = false;
                                selected = false;
                                options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.clear;
                                audioSelected = 0;
                                HideAudioSliderCursors();
                                ResetTabPositions();
                            }

                            // Accept Options
                            if (InputController.current.playerInput.worldMap.buttonDown && !pressed && keyCooldown <= 0 && !undoconfirm)
                            {
                                // Opens the dialog that, in Undo case 1, reloads the saved audio
                                // preferences. Unlike the video tab, there is no pending-change
                                // check here.
                                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                                AskForConfirm();
                            }

                            if (keyCooldown > 0)
                            {
                                keyCooldown -= Time.deltaTime;
                            }
                        }
                        else
                        {
                            UnpressAudioSelected();
                        }

                        break;
                    case 2:
                        // Rebinding is keyboard-only. With a controller this case only refreshes
                        // the controller picture further down.
                        if (myController == 0) // KEYBOARD
                        {
                            if (!changeKeyMode)
                            {
                                // Up
                                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up && !pressed && keyCooldown <= 0)
                                {
                                    // Up and Down here use the stick only, not item_C or item_A.
                                    // Rows wrap across all 29 entries, and each move clears the
                                    // result message and re-pages the list.
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;
                                    options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (buttonSelected == 0)
                                    {
                                        buttonSelected = inputArray.Length - 1;
                                    }
                                    else
                                    {
                                        buttonSelected--;
                                    }
                                    options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.white;
                                    InputMsg.text = string.Empty;
                                    SetInputScrollBar();
                                }
                                // Down
                                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down && !pressed && keyCooldown <= 0)
                                {
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
                                    keyCooldown = keyTimeToWait;
                                    options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    if (buttonSelected == inputArray.Length - 1)
                                    {
                                        buttonSelected = 0;
                                    }
                                    else
                                    {
                                        buttonSelected++;
                                    }
                                    options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.white;
                                    InputMsg.text = string.Empty;
                                    SetInputScrollBar();
                                }
                                // Setter
                                if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0)
                                {
                                    // Starts rebinding the highlighted row. The key count and
                                    // timer start fresh, and the waiting prefab is placed on the
                                    // row's RedefineKeyImage at half scale.
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                                    keyCooldown = keyTimeToWait;
                                    changeKeyMode = true;
                                    currentKeyPressedCount = 0;
                                    setCooldown = 2f;
                                    parentObj = options.transform.Find("Input").Find("Viewport").Find("Content").Find("RedefineKeyImage" + (buttonSelected + 1)).gameObject;
                                    wheelKeyObj = (GameObject)Instantiate(waitingforkeyObj, parentObj.transform.position, Quaternion.identity, parentObj.transform);
                                    wheelKeyObj.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                                    // Instantiate appended the wheel as the last child, so child 0
                                    // is the key image that was there before. DestroyImmediate
                                    // removes it at once, leaving only the wheel on the row.
                                    DestroyImmediate(parentObj.transform.GetChild(0).gameObject);
                                    InputMsg.text = LocalizedText.LocalizeCode("OI_MSG1");
                                }
                                // Side options changes
                                if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0)
                                {
                                    // Leaves the keyboard tab: restores the tab-level helper bar,
                                    // clears the row cursor and resets the row to 0.
                                    InputController.current.RemoveAllButtonImagesContaining("HelperButton");
                                    ShowOptionsBaseHelpers();
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                                    changeKeyMode = false;
                                    horizontalMoving = false;
                                    selected = false;
                                    options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.clear;
                                    buttonSelected = 0;
                                    ResetTabPositions();
                                }
                                // Reset Defaults
                                if (InputController.current.playerInput.worldMap.buttonDown && !pressed && keyCooldown <= 0 && !undoconfirm)
                                {
                                    // Opens the dialog that, in Undo case 2, restores the default
                                    // key bindings.
                                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                                    AskForConfirm();
                                }
                                if (keyCooldown > 0)
                                {
                                    keyCooldown -= Time.deltaTime;
                                }
                            }
                            else
                            {
                                // Each frame rebuilds the set of held keys by testing every
                                // KeyCode value, which also covers mouse and joystick buttons. The
                                // list follows Enum.GetValues order, that is ascending KeyCode
                                // value, not the order in which the keys went down.
                                buttonsPressed = new List<KeyCode>();
                                foreach (KeyCode button in Enum.GetValues(typeof(KeyCode)))
                                {
                                    if (Input.GetKey(button))
                                    {
                                        buttonsPressed.Add(button);
                                    }
                                }

                                if (buttonsPressed.Count >= 0)
                                {
                                    // A chord is taken once the held count stays the same for 2
                                    // seconds of frames. For example, pressing LeftShift then A
                                    // moves the count from 0 to 1 and from 1 to 2, and each change
                                    // restarts setCooldown at 2. Holding both for 2 more seconds
                                    // sends the pair. Releasing everything and waiting also runs
                                    // the timer out, with a count of 0.
                                    if (buttonsPressed.Count != currentKeyPressedCount)
                                    {
                                        currentKeyPressedCount = buttonsPressed.Count;
                                        setCooldown = 2f;
                                    }
                                    else
                                    {
                                        if (setCooldown <= 0)
                                        {
                                            KeyCode[] keySequence = new KeyCode[buttonsPressed.Count];
                                            for (int i = 0; i < keySequence.Length; i++)
                                            {
                                                keySequence[i] = buttonsPressed[i];
                                            }
                                            // Only chords of one or two keys are sent to
                                            // KeyboardConfigurationController.SetNewKey for this
                                            // row's action. Its return value is passed through
                                            // LocalizedText and shown as the result message. With
                                            // zero keys, or three or more, nothing is sent but the
                                            // mode still ends.
                                            if (keySequence.Length > 0 && keySequence.Length < 3)
                                            {
                                                string s;
                                                string s2;
                                                s = "Peticion de cambio enviada con secuencia: ";
                                                for (int i = 0; i < keySequence.Length; i++)
                                                {
                                                    s = s + keySequence[i].ToString() + " ";
                                                }
                                                buttonsPressed = new List<KeyCode>();
                                                s2 = options.GetComponent<KeyboardConfigurationController>().SetNewKey((InputController.InputButtonType)inputArray[buttonSelected], keySequence);
                                                InputMsg.text = LocalizedText.LocalizeCode(s2);
                                            }

                                            // Rebinding ends in every case. The wheel is destroyed
                                            // and all key images are rebuilt, which also restores
                                            // the image removed when the mode started.
                                            changeKeyMode = false;
                                            Destroy(wheelKeyObj);
                                            ShowInputImages();
                                        }
                                        else
                                        {
                                            setCooldown -= Time.deltaTime;
                                        }
                                    }
                                }
                            }

                        }


                        // Runs every frame in the input tab, for keyboard and controller alike.
                        ShowCorrectlyInputPad();

                        break;
                    case 3:

                        // Leaves calibration at once whenever a PS4 or Xbox One flag is set.
                        GetOutFromCalibration();

                        // worldSkill leaves the calibration tab and puts the step back to 0.
                        if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0)
                        {
                            InputController.current.RemoveAllButtonImagesContaining("HelperButton");
                            ShowOptionsBaseHelpers();
                            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                            menuState = 0;
                            selected = false;
                            buttonSelected = 0;
                            ResetTabPositions();
                        }

                        if (menuState == 0)
                        {
                            // Step 0: Return starts a calibration run once the debounce has
                            // passed.
                            if (inputCD <= 0)
                            {
                                if (Input.GetKeyDown(KeyCode.Return))
                                {
                                    inputCD = 0.5f;
                                    menuState = 1;
                                    state1ReturnCD = 5;
                                    configurationModeIndex = 0;
                                    // InputController.configModeON is switched on here. Escape and
                                    // the end of recording turn it off again.
                                    InputController.current.configModeON = true;
                                    CalibMsg2.text = string.Empty;

                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_GamepadConnected");
                                }
                            }
                        }
                        else if (menuState == 1)
                        {
                            // Step 1: Escape cancels, and InputController.GetNewGamepad reporting
                            // a pad moves on to confirmation. Otherwise state1ReturnCD counts down
                            // 5 seconds before dropping back to step 0. Nothing here runs while
                            // inputCD is above 0, so the timeout starts after the 0.5 s debounce.
                            if (inputCD <= 0)
                            {
                                if (Input.GetKeyDown(KeyCode.Escape))
                                {
                                    menuState = 0;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    state1ReturnCD = 5;
                                    InputController.current.configModeON = false;
                                    CalibMsg2.text = string.Empty;
                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_PressEnter");
                                }
                                else if (InputController.current.GetNewGamepad())
                                {
                                    menuState = 2;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    state1ReturnCD = 5;

                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_GamepadFound") + InputController.current.newGamepadName;
                                    CalibMsg2.text = LocalizedText.LocalizeCode("OPT_CAL_Iscorrect");
                                }
                                else if (state1ReturnCD > 0)
                                {
                                    state1ReturnCD -= Time.deltaTime;
                                }
                                else
                                {
                                    menuState = 0;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    state1ReturnCD = 5;
                                    CalibMsg2.text = string.Empty;
                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_PressEnter");
                                }
                            }
                        }
                        else if (menuState == 2)
                        {
                            // Step 2: Escape cancels the run and Return accepts the pad shown and
                            // starts recording.
                            if (inputCD <= 0)
                            {
                                if (Input.GetKeyDown(KeyCode.Escape))
                                {
                                    menuState = 0;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    InputController.current.configModeON = false;
                                    CalibMsg2.text = string.Empty;
                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_Start");
                                }
                                else if (Input.GetKeyDown(KeyCode.Return))
                                {
                                    menuState = 3;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    CalibMsg2.text = string.Empty;
                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_CalibMenu") + "\n" + LocalizedText.LocalizeCode("OPT_CAL_CalibMenu2");
                                }
                            }
                        }
                        else if (menuState == 3)
                        {
                            // Step 3 starts one InputPressWaiter per CustomInputButton, in enum
                            // order. configurationModeON keeps this block idle until that
                            // coroutine finishes and advances configurationModeIndex.
                            if (!configurationModeON)
                            {
                                if (configurationModeIndex < Enum.GetNames(typeof(InputController.CustomInputButton)).Length)
                                {
                                    // The prompt image comes from atlas_calibracion at the same
                                    // index, so that atlas needs at least as many sprites as
                                    // CustomInputButton has members.
                                    CalibImage.GetComponent<Image>().sprite = CalibImage.GetComponent<AtlasInputControllerButtons>().atlas_calibracion[configurationModeIndex];
                                    if(CalibImage.GetComponent<Image>().color.a != 1)
                                    {
                                        CalibImage.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                                    }

                                    // For Japanese the button name goes before the press prompt;
                                    // for other languages it goes after it.
                                    if (InterfaceInfo.current.languaje == InterfaceInfo.Lang.JAP)
                                        CalibMsg2.text = LocalizedText.LocalizeCode("OPT_CAL_" + ((InputController.CustomInputButton)configurationModeIndex).ToString()) + LocalizedText.LocalizeCode("OPT_CAL_Press");
                                    else
                                        CalibMsg2.text = LocalizedText.LocalizeCode("OPT_CAL_Press") + LocalizedText.LocalizeCode("OPT_CAL_" + ((InputController.CustomInputButton)configurationModeIndex).ToString());


                                    // Stops a waiter still running from an earlier step so two
                                    // coroutines never record the same button.
                                    if (configCoroutine != null)
                                    {
                                        StopCoroutine(configCoroutine);
                                    }
                                    // The coroutine reads nothing until inputCD reaches 0, which
                                    // gives half a second between one prompt and the next.
                                    inputCD = 0.5f;

                                    configCoroutine = StartCoroutine(InputPressWaiter(configurationModeIndex));

                                    configurationModeON = true;
                                }
                                else
                                {
                                    // Every button has been recorded. The image is hidden, the
                                    // finish message shown, the pad layout saved with
                                    // SaveCustomGamepadConfiguration and calibration mode switched
                                    // off before returning to step 0.
                                    string debugString;

                                    debugString = InputController.current.newGamepadName + "\n";
                                    for (int i = 0; i < InputController.current.newGamepadButtons.Length; i++)
                                    {
                                        debugString = debugString + ((InputController.CustomInputButton)i).ToString() + ": " + InputController.current.newGamepadButtons[i] + "\n";
                                    }


                                    if (CalibImage.GetComponent<Image>().color.a != 0)
                                    {
                                        CalibImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                                    }

                                    CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_FinishCalibration") + "\n" + LocalizedText.LocalizeCode("OPT_CAL_FinishCalibration2");
                                    CalibMsg2.text = string.Empty;
                                    InputController.current.SaveCustomGamepadConfiguration();
                                    InputController.current.configModeON = false;
                                    inputCD = 0.5f;
                                    configurationModeIndex = 0;
                                    menuState = 0;
                                }
                            }
                        }
                        else
                        {
                            // An unknown step is sent back to step 0.
                            menuState = 0;
                            inputCD = 0.5f;
                        }
                        // This countdown also releases InputPressWaiter, which polls the same
                        // inputCD.
                        if (inputCD > 0)
                        {
                            inputCD -= Time.deltaTime;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Moves to the next tab, wrapping past numMenus to 0; with numMenus 3, index 3 goes to 0.
    /// </summary>
    void SelectDown()
    {
        index++;
        if (index > numMenus)
            index = 0;
        ShowSelected();
    }
    /// <summary>
    /// Moves to the previous tab; from 0 it wraps to numMenus, which is 3 normally and 2 when a
    /// controller hides calibration.
    /// </summary>
    void SelectUp()
    {
        index--;
        if (index < 0)
            index = numMenus;
        ShowSelected();
    }

    /// <summary>
    /// Makes the screen match index. It stops every gear, hides every glow and pad, then shows only
    /// the highlighted tab's pad and glow and sets the title. It is called on every tab change and
    /// tab exit, so gears stop whenever the player returns to tab selection.
    /// </summary>
    void ResetTabPositions()
    {
        VideoGear.GetComponent<RotateWheel>().speed = 0;
        AudioGear.GetComponent<RotateWheel>().speed = 0;
        InputGear.GetComponent<RotateWheel>().speed = 0;
        CalibGear.GetComponent<RotateWheel>().speed = 0;

        VideoGlow.enabled = false;
        AudioGlow.enabled = false;
        InputGlow.enabled = false;
        CalibGlow.enabled = false;

        VideoPad.SetActive(false);
        AudioPad.SetActive(false);
        InputPad.SetActive(false);
        CalibPad.SetActive(false);

        switch (index)
        {
            case 0:
                options.transform.Find("Frame").Find("LineInfo").Find("InfoTitleMenu").GetComponent<Text>().text = LocalizedText.LocalizeCode("MM_GRAPH");
                VideoPad.SetActive(true);
                VideoGlow.enabled = true;
                inputNormal.SetActive(false);
                inputControllers.SetActive(false);

                break;
            case 1:
                options.transform.Find("Frame").Find("LineInfo").Find("InfoTitleMenu").GetComponent<Text>().text = LocalizedText.LocalizeCode("MM_AUD");
                AudioPad.SetActive(true);
                AudioGlow.enabled = true;

                HideAudioSliderCursors();

                inputNormal.SetActive(false);
                inputControllers.SetActive(false);
                break;
            // InputPad is the same object as inputNormal, so it is not enabled here;
            // ShowCorrectlyInputPad shows it for keyboard or the controller picture instead. The
            // list reopens at the last page offset in pxsY.
            case 2:

                scroll.localPosition = new Vector3(266, pxsY, 0f);

                options.transform.Find("Frame").Find("LineInfo").Find("InfoTitleMenu").GetComponent<Text>().text = LocalizedText.LocalizeCode("MM_KEYS");

                ShowCorrectlyInputPad();
                InputGlow.enabled = true;

                break;
            // Calibration always reopens on its start message with the prompt image hidden.
            case 3:
                options.transform.Find("Frame").Find("LineInfo").Find("InfoTitleMenu").GetComponent<Text>().text = LocalizedText.LocalizeCode("MM_CALIB");
                CalibPad.SetActive(true);
                CalibGlow.enabled = true;

                inputNormal.SetActive(false);
                inputControllers.SetActive(false);

                CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_Start");
                CalibMsg2.text = string.Empty;
                if (CalibImage.GetComponent<Image>().color.a != 0)
                {
                    CalibImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                }
                break;
        }
    }

    /// <summary>
    /// Chooses between the key list and the controller picture. Keyboard shows the list and its
    /// message background and hides both pictures. For myController 1 the list is hidden and each
    /// picture is shown by its flag; other myController values leave the panels as they are.
    /// </summary>
    void ShowCorrectlyInputPad()
    {
        if (myController == 0)
        {
            InputMsgBack.SetActive(true);
            inputNormal.SetActive(true);
            inputControllers.SetActive(false);
            xboxImage.color = new Color(0, 0, 0, 0);
            ps4Image.color = new Color(0, 0, 0, 0);
            InputXbox.SetActive(false);
            InputPS4.SetActive(false);
        }
        else if (myController == 1)
        {
            // If both flags are 1, the PS4 block runs second and clears the Xbox colour, so the
            // PS4 picture is the visible one while both objects stay active.
            InputMsgBack.SetActive(false);
            if (controllerOption0 == 0)
            {
                inputNormal.SetActive(false);
                inputControllers.SetActive(true);
                xboxImage.color = new Color(0, 0, 0, 0);
                ps4Image.color = new Color(0, 0, 0, 0);
                InputXbox.SetActive(false);
            }
            else if (controllerOption0 == 1)
            {
                inputNormal.SetActive(false);
                inputControllers.SetActive(true);
                xboxImage.color = new Color(1, 1, 1, 1);
                ps4Image.color = new Color(0, 0, 0, 0);
                InputXbox.SetActive(true);
            }

            if (controllerOption1 == 0)
            {
                inputNormal.SetActive(false);
                inputControllers.SetActive(true);
                if (controllerOption0 == 0) xboxImage.color = new Color(0, 0, 0, 0);
                ps4Image.color = new Color(0, 0, 0, 0);
                InputPS4.SetActive(false);
            }
            else if (controllerOption1 == 1)
            {
                inputNormal.SetActive(false);
                inputControllers.SetActive(true);
                xboxImage.color = new Color(0, 0, 0, 0);
                ps4Image.color = new Color(1, 1, 1, 1);
                InputPS4.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Prepares the chosen tab for editing. It lights row 1's cursor, matching the row index 0 that
    /// every tab exit resets to, and spins the tab's gear at 30. For calibration it shows the
    /// press-Enter prompt instead. It then builds that tab's helper bar.
    /// </summary>
    void SelectTabColor(int index)
    {
        switch (index)
        {
            case 0:
                options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + 1).GetComponent<Image>().color = Color.white;

                VideoGear.speed = 30f;

                break;
            case 1:
                options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + 1).GetComponent<Image>().color = Color.white;

                AudioGear.speed = 30f;
                break;
            case 2:
                options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + 1).GetComponent<Image>().color = Color.white;

                InputGear.speed = 30f;
                break;
            case 3:

                if (CalibImage.GetComponent<Image>().color.a != 0)
                {
                    CalibImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
                }
                CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_PressEnter");
                CalibMsg2.text = string.Empty;
                CalibGear.speed = 30f;
                break;
        }
        ShowOptionsHelpers();
    }

    /// <summary>
    /// Shared by SelectUp and SelectDown: latches moved, plays the move sound and redraws the tabs
    /// for the new index.
    /// </summary>
    void ShowSelected()
    {
        moved = true;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
        ResetTabPositions();
    }
    /// <summary>
    /// Shows only the slider cursor at position index, or hides every slider and cursor through
    /// HideAudioButtons when index is -1.
    /// </summary>
    void ShowAudioSelected()
    {
        if (index != -1)
        {
            for (int i = 0; i < buttonsSlider.Length; i++)
            {
                cursorsSlider[i].SetActive(false);
            }
            cursorsSlider[index].SetActive(true);
        }
        else HideAudioButtons();
    }
    /// <summary>
    /// Deactivates all four slider objects together with their cursors.
    /// </summary>
    void HideAudioButtons()
    {
        for (int i = 0; i < buttonsSlider.Length; i++)
        {
            buttonsSlider[i].gameObject.SetActive(false);
            cursorsSlider[i].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Acts only on the frame worldAction goes down. Even rows hand the slider to its cursor: the
    /// slider's own Cursor object is hidden, the CLG image shown and
    /// CursorAudioController.selectThis(true) called. Odd rows call muteMixer on the same cursor;
    /// for example, row 5 mutes through the music cursor.
    /// </summary>
    void PressAudioSelected()
    {
        if (InputController.current.playerInput.worldAction.buttonDown)
        {
            switch (audioSelected)
            {
                case 0:
                    if (cursorsSlider[0] != null)
                        cursorsSlider[0].SetActive(false);
                    GameObject.Find("GeneralCursor").transform.Find("CLG").GetComponent<Image>().enabled = true;
                    GameObject.Find("GeneralCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 1:
                    GameObject.Find("GeneralCursor").GetComponent<CursorAudioController>().muteMixer();
                    break;
                case 2:
                    if (cursorsSlider[1] != null)
                        cursorsSlider[1].SetActive(false);
                    GameObject.Find("SFXCursor").transform.Find("CLG").GetComponent<Image>().enabled = true;
                    GameObject.Find("SFXCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 3:
                    GameObject.Find("SFXCursor").GetComponent<CursorAudioController>().muteMixer();
                    break;
                case 4:
                    if (cursorsSlider[2] != null)
                        cursorsSlider[2].SetActive(false);
                    GameObject.Find("MusicCursor").transform.Find("CLG").GetComponent<Image>().enabled = true;
                    GameObject.Find("MusicCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 5:
                    GameObject.Find("MusicCursor").GetComponent<CursorAudioController>().muteMixer();
                    break;
                case 6:
                    if (cursorsSlider[3] != null)
                        cursorsSlider[3].SetActive(false);
                    GameObject.Find("AmbientCursor").transform.Find("CLG").GetComponent<Image>().enabled = true;
                    GameObject.Find("AmbientCursor").GetComponent<CursorAudioController>().selectThis(true);
                    break;
                case 7:
                    GameObject.Find("AmbientCursor").GetComponent<CursorAudioController>().muteMixer();
                    break;
            }              
        }
    }
    /// <summary>
    /// On a worldAction or worldSkill press, audioSelected / 2 picks the slider to restore; row 5
    /// gives 2, the music slider, whose Cursor object is shown again. The range check skips
    /// negative or out-of-range rows. Then all arrow images are hidden and the cursors deselected,
    /// which also clears horizontalMoving.
    /// </summary>
    public void UnpressAudioSelected()
    {
        if (InputController.current.playerInput.worldAction.buttonDown || InputController.current.playerInput.worldSkill.buttonDown)
        {
            if(audioSelected >= 0 && audioSelected/2 < cursorsSlider.Length)
                if (cursorsSlider[audioSelected/2] != null)
                    cursorsSlider[audioSelected / 2].SetActive(true);
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
            HideAudioSliderCursors();
        }
    }
    /// <summary>
    /// Turns off the CLI, CLD and CLG images of all four audio cursors and calls selectThis(false)
    /// on each. Every access goes through GameObject.Find, which returns null for an inactive or
    /// missing object, so a cursor that is hidden, for example with the audio pad closed, is just
    /// skipped.
    /// </summary>
    public void HideAudioSliderCursors()
    {
        if (GameObject.Find("GeneralCursor"))
            GameObject.Find("GeneralCursor").transform.Find("CLI").GetComponent<Image>().enabled = false;
        if (GameObject.Find("SFXCursor"))
            GameObject.Find("SFXCursor").transform.Find("CLI").GetComponent<Image>().enabled = false;
        if (GameObject.Find("MusicCursor"))
            GameObject.Find("MusicCursor").transform.Find("CLI").GetComponent<Image>().enabled = false;
        if (GameObject.Find("AmbientCursor"))
            GameObject.Find("AmbientCursor").transform.Find("CLI").GetComponent<Image>().enabled = false;
        if (GameObject.Find("GeneralCursor"))
            GameObject.Find("GeneralCursor").transform.Find("CLD").GetComponent<Image>().enabled = false;
        if (GameObject.Find("SFXCursor"))
            GameObject.Find("SFXCursor").transform.Find("CLD").GetComponent<Image>().enabled = false;
        if (GameObject.Find("MusicCursor"))
            GameObject.Find("MusicCursor").transform.Find("CLD").GetComponent<Image>().enabled = false;
        if (GameObject.Find("AmbientCursor"))
            GameObject.Find("AmbientCursor").transform.Find("CLD").GetComponent<Image>().enabled = false;
        if (GameObject.Find("GeneralCursor"))
            GameObject.Find("GeneralCursor").transform.Find("CLG").GetComponent<Image>().enabled = false;
        if (GameObject.Find("SFXCursor"))
            GameObject.Find("SFXCursor").transform.Find("CLG").GetComponent<Image>().enabled = false;
        if (GameObject.Find("MusicCursor"))
            GameObject.Find("MusicCursor").transform.Find("CLG").GetComponent<Image>().enabled = false;
        if (GameObject.Find("AmbientCursor"))
            GameObject.Find("AmbientCursor").transform.Find("CLG").GetComponent<Image>().enabled = false;
        if (GameObject.Find("GeneralCursor"))
            GameObject.Find("GeneralCursor").GetComponent<CursorAudioController>().selectThis(false);
        if (GameObject.Find("SFXCursor"))
            GameObject.Find("SFXCursor").GetComponent<CursorAudioController>().selectThis(false);
        if (GameObject.Find("MusicCursor"))
            GameObject.Find("MusicCursor").GetComponent<CursorAudioController>().selectThis(false);
        if (GameObject.Find("AmbientCursor"))
            GameObject.Find("AmbientCursor").GetComponent<CursorAudioController>().selectThis(false);

        // Clearing this lets the audio tab navigate rows again on the next frame.
        horizontalMoving = false;
    }
    /// <summary>
    /// While selected, sets the arrow images of the cursor named whatObj from its position posObj.
    /// At -35 or lower only CLD shows, at 0 or above only CLI shows, and in between both show; CLG
    /// shows in all three cases. For example, posObj -20 shows both CLD and CLI. When not selected,
    /// all three images are turned off.
    /// </summary>
    public void EvalueAudioSelect(string whatObj, float posObj)
    {
        if (selected)
        {
            GameObject.Find(whatObj).transform.Find("CLG").GetComponent<Image>().enabled = true;
            if (posObj <= -35)
            {
                GameObject.Find(whatObj).transform.Find("CLD").GetComponent<Image>().enabled = true;
                GameObject.Find(whatObj).transform.Find("CLI").GetComponent<Image>().enabled = false;
            }
            else if (posObj >= 000)
            {
                GameObject.Find(whatObj).transform.Find("CLD").GetComponent<Image>().enabled = false;
                GameObject.Find(whatObj).transform.Find("CLI").GetComponent<Image>().enabled = true;
            }
            else
            {
                GameObject.Find(whatObj).transform.Find("CLD").GetComponent<Image>().enabled = true;
                GameObject.Find(whatObj).transform.Find("CLI").GetComponent<Image>().enabled = true;
            }
        }
        else if (!selected)
        {
            GameObject.Find(whatObj).transform.Find("CLD").GetComponent<Image>().enabled = false;
            GameObject.Find(whatObj).transform.Find("CLG").GetComponent<Image>().enabled = false;
            GameObject.Find(whatObj).transform.Find("CLI").GetComponent<Image>().enabled = false;
        }
    }

    #region INPUT FUNCIONES

    /// <summary>
    /// Registers the current binding image for each of the 29 rows: RedefineKeyImage i gets the
    /// image for inputArray[i - 1]. The object's own name is the key, so RemoveInputImages can
    /// unregister it.
    /// </summary>
    void ShowInputImages()
    {
        for (int i = 1; i <= 29; i++)
        {
            parentImage = options.transform.Find("Input").Find("Viewport").Find("Content").Find("RedefineKeyImage" + i).gameObject;
            InputController.current.SetButtonImage(parentImage.name, parentImage, (InputController.InputButtonType)inputArray[i-1], true, true, Vector3.one, Vector3.one);
        }
    }
    /// <summary>
    /// Unregisters the 29 row images under the same names ShowInputImages used.
    /// </summary>
    void RemoveInputImages()
    {
        for (int i = 1; i <= 29; i++)
        {
            parentImage = options.transform.Find("Input").Find("Viewport").Find("Content").Find("RedefineKeyImage" + i).gameObject;
            InputController.current.RemoveButtonImage(parentImage.name);
        }
    }

    /// <summary>
    /// Pages the key list in four fixed steps by buttonSelected: rows 0 to 7 at y 0, 8 to 14 at
    /// 640, 15 to 22 at 1280, and 23 and up at 1930. For example, row 16 gives 1280 with both
    /// arrows on. The up arrow is hidden on the first page and the down arrow on the last.
    /// </summary>
    void SetInputScrollBar()
    {

        if (buttonSelected <= 7)
        {
            pxsY = 0;
            scrollArrowUp.enabled = false;
            scrollArrowDown.enabled = true;
        }
        else if (buttonSelected > 7 && buttonSelected <= 14)
        {
            pxsY = 640f;
            scrollArrowUp.enabled = true;
            scrollArrowDown.enabled = true;
        }
        else if (buttonSelected > 14 && buttonSelected <= 22)
        {
            pxsY = 1280f;
            scrollArrowUp.enabled = true;
            scrollArrowDown.enabled = true;
        }
        else if (buttonSelected >= 23)
        {
            pxsY = 1930;
            scrollArrowUp.enabled = true;
            scrollArrowDown.enabled = false;
        }

        scroll.localPosition = new Vector3(266, pxsY, 0f);
    }

    #endregion

    /// <summary>
    /// Called on leaving the state; both branches hide the screen and unregister the helper images
    /// so the next screen starts clean.
    /// </summary>
    public override void OnStateExit()
    {
        if (MenuInfo.current.fromStartMenu)
        {
            // Hands control back to the GameStateStartGame on the GameMaster object and restores
            // the sub-panels hidden on entry. fromStartMenu is cleared so a later entry without it
            // leaves the panels alone.
            GameObject.Find("GameMaster").GetComponent<GameStateStartGame>().comeFromSaveLoad = true;
            GameObject.Find("GameMaster").GetComponent<GameStateStartGame>().ShowHelpers();
            MenuInfo.current.fromStartMenu = false;
            ResetSubMenus();
            menuScreen.SetActive(false);
            InputController.current.RemoveAllButtonImagesContaining("HelperButton");
            InputController.current.RemoveButtonImage("HelperButton0");
            InputController.current.RemoveButtonImage("HelperButton1");
            InputController.current.RemoveButtonImage("HelperButton2");
        }
        else
        {
            menuScreen.SetActive(false);
            InputController.current.RemoveAllButtonImagesContaining("HelperButton");
            InputController.current.RemoveButtonImage("HelperButton0");
            InputController.current.RemoveButtonImage("HelperButton1");
            InputController.current.RemoveButtonImage("HelperButton2");
        }
    }

    /// <summary>
    /// Advances a fade by one frame per call. The first call loads FadeCanvas from Resources, and
    /// every call raises the fade image's alpha.
    /// </summary>
    void QuitToStart()
    {
        // If we are not already transitioning
        if (!fading)
        {
            fadeCanvas = (GameObject)Instantiate(Resources.Load("Interface/FadeCanvas"));
            fadeToStart = fadeCanvas.transform.Find("Fade").GetComponent<Image>();
            fading = true;
        }
        // Alpha grows by unscaled frame time, so from 0 it reaches 1 after about one second
        // whatever Time.timeScale is. At that point the current FSM state is reset.
        Color newColor = new Color(fadeToStart.color.r, fadeToStart.color.g, fadeToStart.color.b, fadeToStart.color.a + Time.unscaledDeltaTime);
        fadeToStart.color = newColor;
        if (fadeToStart.color.a >= 1)
        {
            FSM.currentState.Reset();
        }
        
    }

    /// <summary>
    /// Tab-level helper bar: WorldAction and WorldSkill hints in slots 0 and 1 with no hint in slot
    /// 2, and the text of slots 2 to 4 cleared.
    /// </summary>
    private void ShowOptionsBaseHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        // Takes the sprite set from the MenuStateSubMenu component on the same GameObject; the
        // same line appears in every helper-bar method.
        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.RemoveButtonImage("HelperButton2");

        helperText0.text = LocalizedText.LocalizeCode("OA_HLP1");
        helperText1.text = LocalizedText.LocalizeCode("OA_HLP2");
        helperText2.text = helperText4.text = helperText3.text = string.Empty;
    }

    /// <summary>
    /// Clears the helper images and builds the bar for the tab in index. It is called from
    /// SelectTabColor when a tab is entered.
    /// </summary>
    private void ShowOptionsHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        switch (index)
        {
            case 0:
                ShowVideoHelpers();
                break;
            case 1:
                ShowAudioHelpers();
                break;
            case 2:
                ShowInputHelpers();
                break;
            case 3:
                ShowCalibHelpers();
                break;
        }
    }
    /// <summary>
    /// Picks the keyboard or controller bar from the live device. It refreshes myController from
    /// InputController first.
    /// </summary>
    private void ShowInputHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");



        helperText0.text = helperText1.text = helperText2.text = string.Empty;

        myController = InputController.current.myInput;


        if (myController == 0)
        {
            ShowInputKeyboardHelpers();
        }
        else if (myController != 0)
        {
            ShowInputControlerHelpers();
        }
    }
    /// <summary>
    /// Audio bar: WorldAction, WorldSkill and WorldMap hints, matching the select, back and reset
    /// actions of the audio tab.
    /// </summary>
    private void ShowAudioHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);

        helperText0.text = LocalizedText.LocalizeCode("OA_HLP1");
        helperText1.text = LocalizedText.LocalizeCode("OA_HLP2");
        helperText2.text = LocalizedText.LocalizeCode("OA_HLP3");

    }
    /// <summary>
    /// Video bar: the same three buttons as audio with the video hint texts; gameMenu, which
    /// applies changes, gets no hint slot.
    /// </summary>
    private void ShowVideoHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);

        helperText0.text = LocalizedText.LocalizeCode("OV_HLP1");
        helperText1.text = LocalizedText.LocalizeCode("OV_HLP2");
        helperText2.text = LocalizedText.LocalizeCode("OV_HLP3");
    }
    /// <summary>
    /// Controller bar shows only the WorldSkill hint, because the input tab has nothing to edit
    /// with a controller.
    /// </summary>
    private void ShowInputControlerHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        helperImage2.color = new Color(0, 0, 0, 0);

        helperText0.text = LocalizedText.LocalizeCode("OI_HLP2");
        helperText1.text = helperText2.text = string.Empty;
    }
    /// <summary>
    /// Keyboard bar: WorldAction, WorldSkill and WorldMap hints for rebind, back and reset.
    /// </summary>
    private void ShowInputKeyboardHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldMap, false, true);

        helperText0.text = LocalizedText.LocalizeCode("OI_HLP1");
        helperText1.text = LocalizedText.LocalizeCode("OI_HLP2");
        helperText2.text = LocalizedText.LocalizeCode("OI_HLP3");
    }
    /// <summary>
    /// Calibration bar: WorldAction and WorldSkill hints with the audio tab's texts; slot 2 is left
    /// empty.
    /// </summary>
    private void ShowCalibHelpers()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        InputController.current.RemoveButtonImage("HelperButton0");
        InputController.current.RemoveButtonImage("HelperButton1");
        InputController.current.RemoveButtonImage("HelperButton2");

        buttons = GetComponent<MenuStateSubMenu>().buttons;

        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction, false, true);

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);

        helperText0.text = LocalizedText.LocalizeCode("OA_HLP1");
        helperText1.text = LocalizedText.LocalizeCode("OA_HLP2");
        helperText2.text = string.Empty;
    }

    /// <summary>
    /// Opens the reset-to-defaults dialog for the tab in index and sets undoconfirm so Undo handles
    /// the next frames. The calibration tab gets no text because it has no reset.
    /// </summary>
    private void AskForConfirm()
    {
        undoconfirm = true;

        InputController.current.RemoveAllButtonImagesContaining("QuitOkButton");
        InputController.current.RemoveAllButtonImagesContaining("QuitCancelButton");

        display = (GameObject)Instantiate(Resources.Load("OptionsConfirmCanvas"));
        display.transform.SetParent(options.transform);

        Image ok = display.transform.Find("OK").GetComponent<Image>();
        Image cancel = display.transform.Find("Cancel").GetComponent<Image>();
        Text txt = (display.transform.Find("ConfirmText").GetComponent<Text>());

        switch (index)
        {
            case 0:
                txt.text = LocalizedText.LocalizeCode("QT_VCONF");
                break;
            case 1:
                txt.text = LocalizedText.LocalizeCode("QT_ACONF");
                break;
            case 2:
                txt.text = LocalizedText.LocalizeCode("QT_KCONF");
                break;
            default:
                break;
        }

        ok.color = new Color (0, 0, 0, 0);
        cancel.color = new Color (0, 0, 0, 0);

        // Removes every child of OK and Cancel except Text, so the dialog keeps no leftover icons
        // before the popup images are attached. Destroy only takes effect at the end of the frame,
        // so childCount and GetChild(i) still see every child during the loop.
        for (int i = 0; i < ok.transform.childCount; i++)
        {
            if (ok.transform.GetChild(i).name != "Text")
                Destroy(ok.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < cancel.transform.childCount; i++)
        {
            if (cancel.transform.GetChild(i).name != "Text")
                Destroy(cancel.transform.GetChild(i).gameObject);
        }

        // The OK and Cancel prompts are bound to WorldAction and WorldSkill, the same buttons
        // Undo, ConfirmChanges and LeavingWithChanges read.
        InputController.current.SetPopupButtonImage("QuitOkButton", ok.gameObject, InputController.InputButtonType.WorldAction, false, true);
        InputController.current.SetPopupButtonImage("QuitCancelButton", cancel.gameObject, InputController.InputButtonType.WorldSkill, false, true);

    }

    /// <summary>
    /// Closes the video tab and returns to tab selection. It restores the tab-level bar, removes
    /// the dialog prompts, clears the row cursors of the video, audio and key lists and resets all
    /// three row indexes to 0.
    /// </summary>
    private void CerrarVideo()
    {
        ShowOptionsBaseHelpers();
        InputController.current.RemoveButtonImage("QuitOkButton");
        InputController.current.RemoveButtonImage("QuitCancelButton");

        AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
        keyCooldown = keyTimeToWait;
        options.transform.Find("Video").Find("Viewport").Find("Content").Find("LabelCursor" + (videoSelected + 1)).GetComponent<Image>().color = Color.clear;
        videoSelected = 0;
        options.transform.Find("Audio").Find("Viewport").Find("Content").Find("LabelCursor" + (audioSelected + 1)).GetComponent<Image>().color = Color.clear;
        audioSelected = 0;
        options.transform.Find("Input").Find("Viewport").Find("Content").Find("LabelCursor" + (buttonSelected + 1)).GetComponent<Image>().color = Color.clear;
        buttonSelected = 0;
        ResetTabPositions();
        changeKeyMode = false;
        horizontalMoving = false;
        selected = false;
    }

    /// <summary>
    /// Same dialog as AskForConfirm but with text chosen by index2. It does not set a flag; the
    /// caller sets confirmVideo or leavingVideo to pick the handler.
    /// </summary>
    private void VideoConfirm()
    {
        InputController.current.RemoveButtonImage("QuitOkButton");
        InputController.current.RemoveButtonImage("QuitCancelButton");

        display = (GameObject)Instantiate(Resources.Load("OptionsConfirmCanvas"));
        display.transform.SetParent(options.transform);

        Image ok = display.transform.Find("OK").GetComponent<Image>();
        Image cancel = display.transform.Find("Cancel").GetComponent<Image>();
        Text txt = (display.transform.Find("ConfirmText").GetComponent<Text>());

        switch (index2)
        {
            case 0:
                txt.text = LocalizedText.LocalizeCode("QCT_VCONF");
                break;
            case 1:
                txt.text = LocalizedText.LocalizeCode("QCT_ACONF");
                break;
            case 2:
                txt.text = LocalizedText.LocalizeCode("QCT_KCONF");
                break;
            default:
                break;
        }

        ok.color = new Color(0, 0, 0, 0);
        cancel.color = new Color(0, 0, 0, 0);

        for (int i = 0; i < ok.transform.childCount; i++)
        {
            if (ok.transform.GetChild(i).name != "Text")
                Destroy(ok.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < cancel.transform.childCount; i++)
        {
            if (cancel.transform.GetChild(i).name != "Text")
                Destroy(cancel.transform.GetChild(i).gameObject);
        }

        InputController.current.SetPopupButtonImage("QuitOkButton", ok.gameObject, InputController.InputButtonType.WorldAction, false, true);
        InputController.current.SetPopupButtonImage("QuitCancelButton", cancel.gameObject, InputController.InputButtonType.WorldSkill, false, true);
    }

    /// <summary>
    /// Answers the reset dialog. worldAction resets the current tab's settings: the pending video
    /// changes, the saved audio preferences or the default keys. worldSkill only closes the dialog.
    /// Both require keyCooldown at 0 or below.
    /// </summary>
    private void Undo()
    {
        if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0)
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
            switch (index)
            {
                case 0:
                    graphicsUi.DiscardChanges();
                    undoconfirm = false;
                    break;
                case 1:
                    AudioController.current.SetAudioPrefs();
                    AudioController.current.LoadAudioPrefs();
                    loadingAudioPresets = true;
                    undoconfirm = false;
                    break;
                case 2:
                    options.GetComponent<KeyboardConfigurationController>().SetDefault();
                    InputMsg.text = LocalizedText.LocalizeCode("OI_RESET");
                    ShowInputImages();
                    break;
            }
            keyCooldown = keyTimeToWait;
            setCooldown = 2f;
            // For the keyboard case undoconfirm is cleared only here, once the dialog object is
            // destroyed.
            if (display != null)
            {
                undoconfirm = false;
                Destroy(display);
            }
        }
        else if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0 && undoconfirm)
        {
            // Cancelling leaves the tab's settings untouched.
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
            if (display != null)
            {
                undoconfirm = false;
                Destroy(display);
            }
        }
    }

    /// <summary>
    /// Answers the apply dialog. With index2 at 0, accepting writes the pending video settings
    /// through graphicsUi.ApplyChanges. Cancelling only closes the dialog, so the changes stay
    /// pending in the tab. The HasChanged test ignores accept when nothing is pending.
    /// </summary>
    private void ConfirmChanges()
    {
        if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0 && confirmVideo && (graphicsUi.HasChanged()))
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
            switch (index2)
            {
                case 0:

                    graphicsUi.ApplyChanges();
                    confirmVideo = false;

                    break;
                case 1:
                    undoconfirm = false;
                    break;
                case 2:
                    break;
                default:
                    break;
            }
            keyCooldown = keyTimeToWait;
            setCooldown = 2f;
            if (display != null)
            {
                confirmVideo = false;
                Destroy(display);
            }
        }
        else if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0)
        {
            // Closing the dialog returns to the video tab with its rows still editable.
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
            if (display != null)
            {
                confirmVideo = false;
                Destroy(display);
            }
        }
    }

    /// <summary>
    /// Answers the dialog shown when leaving the video tab with pending changes. With index2 at 0,
    /// accepting applies them and cancelling discards them; both close the tab through CerrarVideo
    /// and destroy the dialog, which clears leavingVideo.
    /// </summary>
    private void LeavingWithChanges()
    {

        if (InputController.current.playerInput.worldAction.buttonDown && !pressed && keyCooldown <= 0 && leavingVideo && (graphicsUi.HasChanged()))
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
            switch (index2)
            {
                case 0:

                    graphicsUi.ApplyChanges();
                    CerrarVideo();

                    leavingVideo = true;

                    break;
                case 1:

                    break;
                case 2:
                    break;
                default:
                    break;
            }
            keyCooldown = keyTimeToWait;
            setCooldown = 2f;
            if (display != null)
            {
                leavingVideo = false;
                Destroy(display);
            }
        }
        else if (InputController.current.playerInput.worldSkill.buttonDown && !pressed && keyCooldown <= 0)
        {
            // Cancel here means leave without keeping the changes, not stay in the tab.
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
            switch (index2)
            {
                case 0:

                    graphicsUi.DiscardChanges();
                    CerrarVideo();
                    leavingVideo = false;

                    break;
                case 1:

                    break;
                case 2:
                    break;
                default:
                    break;
            }
            keyCooldown = keyTimeToWait;
            setCooldown = 2f;
            if (display != null)
            {
                leavingVideo = false;
                Destroy(display);
            }
        }
    }

    /// <summary>
    /// Recolours one video row's value text: the glow colour while in edit mode, the normal colour
    /// otherwise. Rows map 0 screen mode, 1 resolution, 2 quality, 3 antialiasing, 4 shadow
    /// resolution and 5 shadows.
    /// </summary>
    public void ChangeColor(int optionValue, bool colorChange)
    {
        Color colorChanged;

        if (colorChange)
        {
            colorChanged = graphicsUi.glowColor;
        }
        else
        {
            colorChanged = graphicsUi.normalColor;
        }

        switch (optionValue)
        {
            case 0:
                graphicsUi.screenModeText.color = colorChanged;
                break;
            case 1:
                graphicsUi.resolutionText.color = colorChanged;
                break;
            case 2:
                graphicsUi.qualityText.color = colorChanged;
                break;
            case 3:
                graphicsUi.antialisngText.color = colorChanged;
                break;
            case 4:
                graphicsUi.shadowsResText.color = colorChanged;
                break;
            case 5:
                graphicsUi.shadowsText.color = colorChanged;
                break;
        }
    }

    /// <summary>
    /// Rows 3 to 5 (antialiasing, shadow resolution, shadows) take the hiding colour unless
    /// temporalQuality is 6. This matches the Up and Down rule that reaches those rows only when it
    /// is 6.
    /// </summary>
    public void HidingChangeColor()
    {
        Color colorChanged;

        if (graphicsUi.temporalInfo.temporalQuality != 6)
        {
            colorChanged = graphicsUi.hidingColor;
        }
        else
        {
            colorChanged = graphicsUi.normalColor;
        }

        graphicsUi.shadowsResText.color = colorChanged;
        graphicsUi.shadowsText.color = colorChanged;
        graphicsUi.antialisngText.color = colorChanged;
    }

    /// <summary>
    /// Hides the six other sub-panels and moves Options to x -500 for a visit from the start menu.
    /// </summary>
    public void HideSubMenus()
    {
        menuScreen.transform.Find("Menu").gameObject.SetActive(false);
        menuScreen.transform.Find("Inventory").gameObject.SetActive(false);
        menuScreen.transform.Find("Stats").gameObject.SetActive(false);
        menuScreen.transform.Find("Diary").gameObject.SetActive(false);
        menuScreen.transform.Find("Skills").gameObject.SetActive(false);
        menuScreen.transform.Find("Equipment").gameObject.SetActive(false);
        menuScreen.transform.Find("Options").transform.GetComponent<RectTransform>().localPosition = new Vector2(-500, 0);
    }

    /// <summary>
    /// Reverses HideSubMenus: the sub-panels are active again and Options is back at the origin.
    /// </summary>
    public void ResetSubMenus()
    {
        menuScreen.transform.Find("Menu").gameObject.SetActive(true);
        menuScreen.transform.Find("Inventory").gameObject.SetActive(true);
        menuScreen.transform.Find("Stats").gameObject.SetActive(true);
        menuScreen.transform.Find("Diary").gameObject.SetActive(true);
        menuScreen.transform.Find("Skills").gameObject.SetActive(true);
        menuScreen.transform.Find("Equipment").gameObject.SetActive(true);
        menuScreen.transform.Find("Options").transform.GetComponent<RectTransform>().localPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Leaves the calibration tab whenever a PS4 or Xbox One flag is set. The step goes back to 0
    /// and the tab-level bar is restored.
    /// </summary>
    public void GetOutFromCalibration()
    {
        if (InputController.current.ps4_Controller == 1 || InputController.current.xbox_One_Controller == 1)
        {
            InputController.current.RemoveAllButtonImagesContaining("HelperButton");
            ShowOptionsBaseHelpers();
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
            menuState = 0;
            selected = false;
            buttonSelected = 0;
            ResetTabPositions();
        }
    }

    /// <summary>
    /// Waits for one calibration button. Each frame after inputCD reaches 0 it checks Escape first
    /// and otherwise asks InputController.GetCustomGamepadInput for a name; an empty string counts
    /// as nothing pressed yet, so the loop keeps going.
    /// </summary>
    IEnumerator InputPressWaiter(int index)
    {

        string button = string.Empty;

        while (button == string.Empty)
        {
            if (inputCD <= 0)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // A fixed marker that no button name is expected to match, used to tell Escape
                    // apart from a recorded button.
                    button = "STOP_THE_WHOLE_THING";
                }
                else
                {
                    button = InputController.current.GetCustomGamepadInput((InputController.CustomInputButton)index);
                }
            }

            yield return null;
        }

        // Escape abandons the whole run: calibration mode is switched off, the image hidden and
        // the prompt reset to press-Enter at step 0.
        if (button == "STOP_THE_WHOLE_THING")
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
            menuState = 0;
            configurationModeIndex = 0;
            InputController.current.configModeON = false;
            if (CalibImage.GetComponent<Image>().color.a != 0)
            {
                CalibImage.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            }
            CalibMsg1.text = LocalizedText.LocalizeCode("OPT_CAL_PressEnter");
            CalibMsg2.text = string.Empty;
        }
        else
        {
            // Stores the button for this CustomInputButton and moves menuState 3 on to the next
            // one.
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[14], true);
            InputController.current.SaveCustomGamepadButton((InputController.CustomInputButton)index, button);
            configurationModeIndex++;
        }

        // These resets let menuState 3 start the next waiter after the 0.5 s debounce.
        configCoroutine = null;
        inputCD = 0.5f;
        configurationModeON = false;
    }

}
