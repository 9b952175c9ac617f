/*
 * Runs the radial main-menu state. On entry it looks up the menu screen's UI elements, hides the
 * submenu panels, sets helper hints, switches to the wheel camera, and then either resets and
 * zooms in or slides the wheel back from the left. Each frame, directional input steps menuIndex
 * through eight slots, and a coroutine spins the gear 45 degrees per step. Its transition flag
 * blocks further input until the spin ends. The action button maps menuIndex to the next FSM
 * state, while back fades the UI out and sets hideMenu. OnStateExit reads hideMenu to choose
 * between closing the menu and parking the wheel on the left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuStateSubMenu : GameState
{
    /// <summary>
    /// Taken from screen[1] of the current FSM state on every entry; all UI lookups in this class
    /// start from it.
    /// </summary>
    private GameObject menuScreen;
    public GameObject preSelectedSubMenu;
    public GameObject selectedSubMenu;
    private PCController playerController;

    /// <summary>
    /// True when leaving should close the menu entirely (back button or Quit); OnStateExit reads it
    /// to choose between hiding the screen and moving the wheel left for a submenu state.
    /// </summary>
    public bool hideMenu;

    /// <summary>
    /// Set by MoveToLeft when a submenu state takes over; on the next OnStateEnter it makes the
    /// wheel slide back with ReturnToCenter instead of resetting to slot 0 and zooming in.
    /// </summary>
    private bool onLeft;
    public int preSelectedIndex;

    private RectTransform wheelTransform;
    private RectTransform subMenuTransform;
    private Text submenuName;
    private WheelMenuCam cam;
    private Transform cameraTarget;

    /// <summary>
    /// Mirrors whether cooldown_ is still running; directional selections are ignored while it is
    /// true.
    /// </summary>
    public bool moved;
    /// <summary>
    /// Seconds copied into cooldown_ after every wheel step.
    /// </summary>
    public float cooldown;
    /// <summary>
    /// Remaining pause, counted with unscaled time so it also runs while Time.timeScale is 0.
    /// ChangeCharacter sets it to 1.5, which also blocks wheel steps for that long.
    /// </summary>
    private float cooldown_;

    /// <summary>
    /// Current wheel slot, always kept in 0 to 7 by the rotate methods; SetMenu and SetMenuName map
    /// it to a state and a label.
    /// </summary>
    public int menuIndex;

    /// <summary>
    /// True while a gear rotation coroutine runs; it blocks both menu input and the start of
    /// another rotation.
    /// </summary>
    public bool transition;

    /// <summary>
    /// Must be assigned before the wheel turns; gearTransform is found under Menu as Wheel on each
    /// entry.
    /// </summary>
    public Transform gearTransform, gear;
    /// <summary>
    /// Evaluated from time 0 upward, and a rotation ends only once it returns 1 or more, so the
    /// curve must reach 1.
    /// </summary>
    public AnimationCurve curvaGiro;
    /// <summary>
    /// Scales how fast curve time advances; at 2, curve time 1 is reached after half a second of
    /// scaled time.
    /// </summary>
    public float rotationSpeed;

    private float currentRotSpeed;


    public AnimationCurve curvaCam;
    public Text text;
    public float distanceCam;
    private bool movingCam;
    /// <summary>
    /// Set to stateEnterCooldown on entry and when closing, then counted down each frame with
    /// unscaled time.
    /// </summary>
    private float _cd;

    Image upArrow;
    Image downArrow;
    Image upDownArrowOff;

    Image selector;
    /// <summary>
    /// Direction of the last step; during a transition it picks which of the two arrows is lit.
    /// </summary>
    bool up;
    public float fadeDuration;
    /// <summary>
    /// True while the selector's alpha is rising; OnStateUpdate flips it at 0.7 and 0.999 so the
    /// selector pulses.
    /// </summary>
    bool selectorGlow;
    public float selectorGlowSpeed;


    //Inventory
    public Image inventoryMenu;
    //Status
    public Image statusMenu;
    //Skills
    public Image skillsMenu;
    //Equipment
    public Image equipmentMenu;
    //Diary
    public Image diaryMenu;
    //Options
    public Image optionsMenu;

    //Helper images
    Image helperImage0, helperImage1, helperImage2, helperImage3, helperImage4;
    Text helperText0, helperText1, helperText2, helperText3, helperText4;

    public Sprite[] buttons;

    /// <summary>
    /// Written by SetMenuName for the slot it names; ShowForbidden shows forbiddenImage only while
    /// it is true.
    /// </summary>
    bool forbidden;
    public Image forbiddenImage;

    /// <summary>
    /// Degrees from the target within which RotateActor stops turning and snaps to the target.
    /// </summary>
    private float rotationMargin = 5.0f;
    /// <summary>
    /// Character turn speed in degrees per second, before the multiplier.
    /// </summary>
    private float charRotationSpeed = 150.0f;

    private float stateEnterCooldown = 1.0f;


    /// <summary>
    /// Looked up by name the first time if not assigned; disabled while the menu is open and
    /// enabled again when the menu closes.
    /// </summary>
    public GameObject reverb;

    public override void OnStateEnter()
    {
        _cd = stateEnterCooldown;

        // Captured before clearing hideMenu so the fade-in below runs only when the menu was
        // closed, not when returning from a submenu state.
        bool wasHidden = hideMenu;
        hideMenu = false;
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
        // The menu UI is the second screen entry of the state that is current when this runs.
        menuScreen = FSM.currentState.screen[1];

        //Getting the images
        //Inventory menu
        inventoryMenu = menuScreen.transform.Find("Inventory").GetComponent<Image>();
        // The six submenu panels are all deactivated so only the wheel shows on entry.
        inventoryMenu.gameObject.SetActive(false);

        //Status menu
        statusMenu = menuScreen.transform.Find("Stats").GetComponent<Image>();
        statusMenu.gameObject.SetActive(false);

        //Skills menu
        skillsMenu = menuScreen.transform.Find("Skills").GetComponent<Image>();
        skillsMenu.gameObject.SetActive(false);

        //Equipment menu
        equipmentMenu = menuScreen.transform.Find("Equipment").GetComponent<Image>();
        equipmentMenu.gameObject.SetActive(false);

        //Diary menu
        diaryMenu = menuScreen.transform.Find("Diary").GetComponent<Image>();
        diaryMenu.gameObject.SetActive(false);

        //Options menu
        optionsMenu = menuScreen.transform.Find("Options").GetComponent<Image>();
        optionsMenu.gameObject.SetActive(false);

        selector = menuScreen.transform.Find("Menu").Find("Selector").GetComponent<Image>();

        upArrow = menuScreen.transform.Find("Menu").Find("ArrowUp").GetComponent<Image>();
        downArrow = menuScreen.transform.Find("Menu").Find("ArrowDown").GetComponent<Image>();

        upDownArrowOff = menuScreen.transform.Find("Menu").Find("Up-DownArrowsOff").GetComponent<Image>();
        upDownArrowOff.enabled = true;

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

        //HelperButtonXX are not buttons bound to actions, even though they are called button. 
        //They are simple hints for the player
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");

        // Each helper image is made fully transparent before a hint is attached to it under a
        // HelperButton key; the removal above clears earlier HelperButton entries before these are
        // set again.
        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperImage3.color = new Color(0, 0, 0, 0);
        // Destroy is deferred to the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int q = 0; q < helperImage3.transform.childCount; q++) if (helperImage3.transform.GetChild(q).name != "Text") Destroy(helperImage3.transform.GetChild(q).gameObject); //If it's not a 'Text' tagged, it is a button. Destroy these.
        helperImage4.color = new Color(0, 0, 0, 0);
        for (int q = 0; q < helperImage4.transform.childCount; q++) if (helperImage4.transform.GetChild(q).name != "Text") Destroy(helperImage4.transform.GetChild(q).gameObject); //Destroy all children of helper button image except text child

        helperText0.text = LocalizedText.LocalizeCode("OI_G7L5"); //Change character
        helperText1.text = LocalizedText.LocalizeCode("MN_SEL"); //Select
        helperText2.text = LocalizedText.LocalizeCode("MN_BACK"); //Back
        // Helper slots 3 and 4 carry no hint text on this screen.
        helperText3.text = string.Empty;
        helperText4.text = string.Empty;

        wheelTransform = menuScreen.transform.Find("Menu").GetComponent<RectTransform>();

        gearTransform = menuScreen.transform.Find("Menu").Find("Wheel");
        forbiddenImage = menuScreen.transform.Find("Menu").Find("Forbidden").GetComponent<Image>();
        submenuName = menuScreen.transform.Find("Menu").Find("SubmenuName").GetComponent<Text>();
        // SetMenuName also updates forbidden for the starting slot.
        submenuName.text = LocalizedText.LocalizeCode(SetMenuName(menuIndex)); //Print initial submenu text 
        subMenuTransform = (RectTransform)submenuName.GetComponent<RectTransform>();

        // Keeps the reverb zone off while the menu is shown; OnStateExit turns it back on only
        // when the menu closes.
        TurnOffReverb();

        //This is important if we exit the substate
        if (!menuScreen.activeSelf)
        {
            menuScreen.SetActive(true);
        }

        // Changes camera only when the active one is not already a WheelMenuCam, so returning from
        // a submenu state does not restart the camera change.
        if (MainCameraController.mainCam.currentCamera.GetType() != typeof(WheelMenuCam))       
            MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<WheelMenuCam>());
        
        // OnStateUpdate reads cam.onTransition every frame, so this must be set before the first
        // update.
        cam = MainCameraController.mainCam.GetComponent<WheelMenuCam>();

        // Returning from a submenu slides back and keeps menuIndex; a fresh open resets the gear
        // to slot 0 and zooms the camera in.
        if (onLeft)
            ReturnToCenter();
        else
        {
            ResetGearWheel();
            ZoomInCam();
        }

        if (wasHidden)
        {
            hideMenu = false;

            Transform transitionMenu = menuScreen.transform.Find("Menu");
            Transform transitionHelper = menuScreen.transform.Find("Helpers");

            FadeIn(transitionMenu);
            FadeIn(transitionHelper);
        }
        // Turns the party leader toward the screen each time the state is entered.
        FaceScreen();
    }

    /// <summary>
    /// Runs every frame; cooldowns first, then input when nothing is animating, and finally the
    /// character change, which is checked outside the animation gate.
    /// </summary>
    public override void OnStateUpdate()
    {
        if (_cd > 0)
            _cd -= Time.unscaledDeltaTime;

        // While cooldown_ runs, moved stays true, so a held direction steps once per cooldown;
        // with cooldown 0.25, holding Down steps at most four times a second.
        if (cooldown_ > 0)
        {
            cooldown_ -= Time.unscaledDeltaTime;

            moved = true;
        }
        else
        {
            moved = false;
        }

        // Input is read only when neither the gear nor the camera is moving; otherwise the else
        // branch hides the selector and lights the direction arrow.
        if (!transition && !cam.onTransition)
        {
            // Alpha 0 means the selector was hidden during a transition, so it is restored to
            // full; after that the alpha falls until below 0.7, rises until above 0.999, and
            // repeats.
            if (selector.canvasRenderer.GetAlpha() == 0)
            {
                selector.canvasRenderer.SetAlpha(1);
                forbiddenImage.canvasRenderer.SetAlpha(1);
            }
            else if (selector.canvasRenderer.GetAlpha() < 0.7f)
                selectorGlow = true;
            else if (selector.canvasRenderer.GetAlpha() > 0.999f)
                selectorGlow = false;

            if (selectorGlow)
                selector.canvasRenderer.SetAlpha(selector.canvasRenderer.GetAlpha() + Time.deltaTime * selectorGlowSpeed);
            else
                selector.canvasRenderer.SetAlpha(selector.canvasRenderer.GetAlpha() - Time.deltaTime * selectorGlowSpeed);

            upArrow.enabled = false;
            downArrow.enabled = false;
            upDownArrowOff.enabled = true;

            // When myInput is non-zero, item buttons A, C, B and D also act as down, up, right and
            // left.
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown))
            {
                if (!moved) SelectDown();
            }

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown))
            {
                if (!moved) SelectUp();
            }

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown))
            {
                if (!moved) SelectRight();
            }

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left
                || (InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown))
            {
                if (!moved) SelectLeft();
            }

            // Confirms only if the back button is not pressed in the same frame; the back branch
            // below likewise ignores back while action is down, so a simultaneous press does
            // neither.
            if (InputController.current.playerInput.worldAction.buttonDown && !InputController.current.playerInput.worldSkill.buttonDown)
            {

                selectedSubMenu = preSelectedSubMenu;
                // An index outside 0 to 7 yields FSM.State.SubMenu, which no case handles, so the
                // state stays put while the title copy and sound below still run.
                FSM.currentState.nextState = SetMenu(menuIndex);

                switch (FSM.currentState.nextState)
                {
                    case FSM.State.Status:
                        FSM.currentState.ChangeState(FSM.State.Status);
                        break;
                    case FSM.State.Skills:
                        FSM.currentState.ChangeState(FSM.State.Skills);
                        break;
                    case FSM.State.Equipment:
                        FSM.currentState.ChangeState(FSM.State.Equipment);
                        break;
                    case FSM.State.Inventory:
                        FSM.currentState.ChangeState(FSM.State.Inventory);
                        break;
                    case FSM.State.SaveLoad:
                        // The save component's saving flag is cleared before the SaveLoad state
                        // starts.
                        FSM.currentState.gameObject.GetComponent<MenuStateSave>().saving = false;
                        FSM.currentState.ChangeState(FSM.State.SaveLoad);
                        break;
                    case FSM.State.Diary:
                        FSM.currentState.ChangeState(FSM.State.Diary);
                        break;
                    case FSM.State.Options:
                        FSM.currentState.ChangeState(FSM.State.Options);
                        break;
                    case FSM.State.Quit:
                        // Set before changing state so OnStateExit closes the menu instead of
                        // parking the wheel on the left.
                        hideMenu = true;
                        FSM.currentState.ChangeState(FSM.State.Quit);
                        break;
                }
                // Copies the wheel label into a text object found by name, except when the state
                // just entered is Options.
                if (GameObject.Find("InfoTitleMenu") && submenuName && FSM.currentState.current != FSM.State.Options)
                    GameObject.Find("InfoTitleMenu").GetComponent<Text>().text = submenuName.text;
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[0]);
            }

            if (InputController.current.playerInput.worldSkill.buttonDown || InputController.current.playerInput.gameMenu.buttonDown)
            {
                if (!InputController.current.playerInput.worldAction.buttonDown)
                {
                    // Back does not change state here; it restarts _cd, fades the wheel and
                    // helpers, zooms out and drops the three helper hints.
                    _cd = stateEnterCooldown;
                    hideMenu = true;

                    Transform transitionMenu = menuScreen.transform.Find("Menu");
                    Transform transitionHelper = menuScreen.transform.Find("Helpers");

                    FadeOut(transitionMenu);
                    FadeOut(transitionHelper);

                    ZoomOutCam();
                    InputController.current.RemoveButtonImage("HelperButton0");
                    InputController.current.RemoveButtonImage("HelperButton1");
                    InputController.current.RemoveButtonImage("HelperButton2");
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[6]);
                }
            }
        }
        else
        {        
            // The selector and forbidden image are cleared only when the camera is not moving,
            // which leaves the gear spin as the case that hides them.
            if(!cam.onTransition)
            {
                selector.canvasRenderer.SetAlpha(0);
                forbiddenImage.canvasRenderer.SetAlpha(0);
            }

            // Lights the arrow matching the last step's direction and hides the idle arrow pair.
            if (up)
            {
                upArrow.enabled = true;
                downArrow.enabled = false;
            }
            else
            {
                upArrow.enabled = false;
                downArrow.enabled = true;
            }

            upDownArrowOff.enabled = false;            
        }

        // Needs cooldown_ at zero or below, the same gate ChangeCharacter checks before acting.
        if (InputController.current.playerInput.changeCharacter.buttonDown && cooldown_ <= 0)
        {
            ChangeCharacter();          
        }
    }

    /// <summary>
    /// Chooses by hideMenu: false means a submenu state takes over, so the wheel moves left and the
    /// screen stays active; true restores the world camera, hides the screen and re-enables reverb.
    /// </summary>
    public override void OnStateExit()
    {
        // Helper hints are dropped on every exit; OnStateEnter sets them again.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");


        //This is important if we exit the substate
        if (!hideMenu)
        {
            //Move to left the wheel and helper's texts
            MoveToLeft();          
        }
        else
        {
            MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<NodeWorldCam>());
            menuScreen.SetActive(false);
            TurnOnReverb();
        }
    }

    /// <summary>
    /// Sets onLeft so the next entry calls ReturnToCenter. Positions are local offsets in the menu
    /// canvas: wheel at x -450, label at x -2100.
    /// </summary>
    private void MoveToLeft()
    {        
        onLeft = true;
        cam.MoveToLeft();
        wheelTransform.localPosition = new Vector3(-450, 60, 0);
        subMenuTransform.localPosition = new Vector3(-2100, +0, 0);        
    }

    /// <summary>
    /// Undoes MoveToLeft: wheel back to x 0 and label to x 650, both keeping the y used by
    /// MoveToLeft.
    /// </summary>
    private void ReturnToCenter()
    {
        onLeft = false;
        cam.ReturnToCenter();
        wheelTransform.localPosition = new Vector3(0, 60, 0);
        subMenuTransform.localPosition = new Vector3(650, 0, 0);
    }

    /// <summary>
    /// Tints the child named Frame of the given object red.
    /// </summary>
    private void Select(GameObject selectedObject)
    {
        selectedObject.transform.Find("Frame").GetComponent<Image>().color = Color.red;
    }

    private void UnSelect()
    {
    }

    private void StartCompleted()
    {
        UnSelect();
    }    

    /// <summary>
    /// Maps a wheel slot to the state it opens. The slot order must match SetMenuName so the shown
    /// label and the opened state agree.
    /// </summary>
    private FSM.State SetMenu(int submenu)
    {
        switch (submenu)
        {
            case 0:
                return FSM.State.Status;
            case 1:
                return FSM.State.Skills;
            case 2:
                return FSM.State.SaveLoad;
            case 3:
                return FSM.State.Diary;
            case 4:
                return FSM.State.Options;
            case 5:
                return FSM.State.Quit;
            case 6:
                return FSM.State.Inventory;
            case 7:
                return FSM.State.Equipment;
        }

        // Any index outside 0 to 7 falls through to SubMenu.
        return FSM.State.SubMenu;
    }

    /// <summary>
    /// Sets up before rotating so the up arrow lights during the spin. The rotate call changes
    /// menuIndex before the label is rebuilt; during a transition the index is unchanged, yet the
    /// cooldown and sound still run.
    /// </summary>
    private void SelectUp()
    {
        up = true;
        RotateClockWise();

        submenuName.text = LocalizedText.LocalizeCode(SetMenuName(menuIndex));

        cooldown_ = cooldown;

        ShowForbidden();
        AudioController.current.audioPSWV(AudioController.current.interfaceAudio[2], true, 1.0f);
    }

    /// <summary>
    /// Mirror of SelectUp: counter-clockwise spin, index plus one, down arrow.
    /// </summary>
    private void SelectDown()
    {
        up = false;
        RotateCounterClockWise();

        submenuName.text = LocalizedText.LocalizeCode(SetMenuName(menuIndex));

        cooldown_ = cooldown;
        ShowForbidden();
        AudioController.current.audioPSWV(AudioController.current.interfaceAudio[2], true, 1.0f);
    }

    /// <summary>
    /// Opaque white shows the forbidden mark; fully transparent hides it without disabling the
    /// image.
    /// </summary>
    private void ShowForbidden()
    {
        if (forbidden)
            forbiddenImage.color = new Color(1, 1, 1, 1);
        else
            forbiddenImage.color = new Color(0, 0, 0, 0);
    }

    private void SelectRight()
    {
    }

    private void SelectLeft()
    {
    }
    

    /// <summary>
    /// Advances the slot with wraparound, 7 becoming 8 then 0, and starts the spin only if none is
    /// running, so index and gear angle change together.
    /// </summary>
    private void RotateCounterClockWise()
    {
        if (!transition)
        {
            menuIndex++;
            if (menuIndex > 7)
                menuIndex = 0;

            StartCoroutine(_GirarSentidoAntihorario());
        }
        return;
    }

    /// <summary>
    /// Steps the slot back with wraparound, 0 becoming -1 then 7, guarded by the same transition
    /// check.
    /// </summary>
    private void RotateClockWise()
    {
        if (!transition)
        {
            menuIndex--;
            if (menuIndex < 0)
                menuIndex = 7;

            StartCoroutine(_GirarSentidoHorario());
        }
        return;
    }

    /// <summary>
    /// Returns the localization code for a slot and, as a side effect, sets forbidden; each of
    /// slots 0 to 7 sets it to false.
    /// </summary>
    private string SetMenuName(int index)
    {
        switch (index)
        {
            case 0:         
                forbidden = false;
                return "MN_STAT"; //status           
            case 1:              
                forbidden = false;
                return "MN_SKI"; //skills
            case 2:
                forbidden = false;
                return "MM_LOADG"; //save/load
            case 3:
                forbidden = false;
                return "MN_DIARY"; //diary
            case 4:
                forbidden = false;
                return "MN_OPTI"; //options
            case 5:
                forbidden = false;
                return "MN_QUIT"; //quit
            case 6:               
                forbidden = false;
                return "MN_ITEM"; //inventory
            case 7:
                forbidden = false;
                return "MN_EQUI"; //equipment
        }
        // For other indices, forbidden keeps its previous value.
        return string.Empty;
    }

    /// <summary>
    /// The coroutine runs on this component, so it stops if this object is disabled or destroyed.
    /// </summary>
    void ZoomInCam()
    {
        if (cam != null)
        {
            StartCoroutine(cam._ZoomInCam());
        }            
    }

    void ZoomOutCam()
    {
        if (cam != null)
            StartCoroutine(cam._ZoomOutCam());
        
    }

    /// <summary>
    /// Adds 45 times the curve value to the starting z angle each frame, so the gear ends 45
    /// degrees further once the curve reaches 1; from 90 it ends at 135. Pace uses scaled
    /// Time.deltaTime, so it follows Time.timeScale.
    /// </summary>
    IEnumerator _GirarSentidoAntihorario()
    {
        transition = true;
        float oldAngle = gearTransform.transform.rotation.eulerAngles.z;
        Vector3 oldRotation = new Vector3(gearTransform.transform.rotation.eulerAngles.x, gearTransform.transform.rotation.eulerAngles.y, gearTransform.transform.rotation.eulerAngles.z);

        float curveTime = 0;
        float curveAmount = curvaGiro.Evaluate(curveTime);

        // The curve is evaluated once before the loop, so a curve already at 1 at time 0 ends with
        // no rotation.
        while (curveAmount < 1)
        {
            curveTime += Time.deltaTime * rotationSpeed;
            curveAmount = curvaGiro.Evaluate(curveTime);

            float currentAngle =  45 * curveAmount + oldAngle;

            gearTransform.transform.position = gearTransform.transform.position;
            // Keeps the current world x and y euler angles and replaces only z, written as a local
            // rotation.
            gearTransform.transform.localRotation = Quaternion.Euler(gearTransform.rotation.eulerAngles.x, gearTransform.rotation.eulerAngles.y, currentAngle);

            yield return null;

        }

        // Clearing the flag lets OnStateUpdate read input and allows the next rotation.
        transition = false;
        yield break;
    }
    /// <summary>
    /// Same as the counter-clockwise spin but subtracts: from 90 the gear ends at 45.
    /// </summary>
    IEnumerator _GirarSentidoHorario()
    {
        transition = true;
        float oldAngle = gearTransform.transform.rotation.eulerAngles.z;
        Vector3 oldRotation = new Vector3(gearTransform.transform.rotation.eulerAngles.x, gearTransform.transform.rotation.eulerAngles.y, gearTransform.transform.rotation.eulerAngles.z);

        float curveTime = 0;
        float curveAmount = curvaGiro.Evaluate(curveTime);

        while (curveAmount < 1)
        {
            curveTime += Time.deltaTime * rotationSpeed;
            curveAmount = curvaGiro.Evaluate(curveTime);

            float currentAngle = 45 * -curveAmount + oldAngle;

            gearTransform.transform.position = gearTransform.transform.position;
            gearTransform.transform.localRotation = Quaternion.Euler(gearTransform.rotation.eulerAngles.x, gearTransform.rotation.eulerAngles.y, currentAngle);

            yield return null;

        }

        transition = false;
        yield break;
    }

    /// <summary>
    /// Walks children up to three levels below the given transform. For each Image (or Text when
    /// there is no Image), alpha is set to 0 and then cross-faded to 1 over fadeDuration, ignoring
    /// time scale. Deeper descendants and the transform itself are untouched; with no children it
    /// returns at once.
    /// </summary>
    void FadeIn(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image img = child.GetComponent<Image>();

                    img.canvasRenderer.SetAlpha(0f);
                    img.CrossFadeAlpha(1f, fadeDuration, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text txt = child.GetComponent<Text>();

                    txt.canvasRenderer.SetAlpha(0f);
                    txt.CrossFadeAlpha(1f, fadeDuration, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image img = child2.GetComponent<Image>();

                            img.canvasRenderer.SetAlpha(0f);
                            img.CrossFadeAlpha(1f, fadeDuration, true);
                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text txt = child2.GetComponent<Text>();

                            txt.canvasRenderer.SetAlpha(0f);
                            txt.CrossFadeAlpha(1f, fadeDuration, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image img = child3.GetComponent<Image>();

                                    img.canvasRenderer.SetAlpha(0f);
                                    img.CrossFadeAlpha(1f, fadeDuration, true);
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text txt = child3.GetComponent<Text>();

                                    txt.canvasRenderer.SetAlpha(0f);
                                    txt.CrossFadeAlpha(1f, fadeDuration, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// Reverse of FadeIn over the same three levels: each Image or Text goes from alpha 1 to 0 in a
    /// fixed 0.2 seconds, ignoring time scale. Only renderer alpha changes; the objects stay
    /// active.
    /// </summary>
    void FadeOut(Transform objectToFade)
    {

        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image img = child.GetComponent<Image>();

                    img.canvasRenderer.SetAlpha(1f);
                    img.CrossFadeAlpha(0f, 0.2f, true);                  
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text txt = child.GetComponent<Text>();

                    txt.canvasRenderer.SetAlpha(1f);
                    txt.CrossFadeAlpha(0f, 0.2f, true);                   
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image img = child2.GetComponent<Image>();

                            img.canvasRenderer.SetAlpha(1f);
                            img.CrossFadeAlpha(0f, 0.2f, true);

                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text txt = child2.GetComponent<Text>();

                            txt.canvasRenderer.SetAlpha(1f);
                            txt.CrossFadeAlpha(0f, 0.2f, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image img = child3.GetComponent<Image>();

                                    if (img.canvasRenderer != null)
                                    {
                                        img.canvasRenderer.SetAlpha(1f);
                                        img.CrossFadeAlpha(0f, 0.2f, true);
                                    }
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text txt = child3.GetComponent<Text>();

                                    txt.canvasRenderer.SetAlpha(1f);
                                    txt.CrossFadeAlpha(0f, 0.2f, true);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            return;
        }
    }
    /// <summary>
    /// Counts party entries equal to one of the three character names the controller knows; each
    /// matching entry counts, duplicates included, and any other entry is ignored.
    /// </summary>
    int CountParty()
    {
        int x = 0;
        for (int q = 0; q < GameInfo.current.currentParty.partyMembers.Length; q++)
        {
            if (GameInfo.current.currentParty.partyMembers[q] == "Galina")
                x++;
            else if (GameInfo.current.currentParty.partyMembers[q] == "Berani")
                x++;
            else if (GameInfo.current.currentParty.partyMembers[q] == "Stalos")
                x++;
        }

        return x;
    }

    /// <summary>
    /// Swaps the party leader only when at least two recognised members exist. The 1.5 second
    /// cooldown_ also keeps moved true, so wheel steps pause for that time.
    /// </summary>
    void ChangeCharacter()
    {                    
        int x = CountParty();

        if(x > 1 && cooldown_ <= 0)
        { 
            playerController.ChangePartyLeader();
            cooldown_ = 1.5f;
        }                          
    }

    /// <summary>
    /// Looks up the player again on each call, picks the character whose name is first in the
    /// party, and turns it to yaw -125 unless it already faces that way; any other first name
    /// leaves currentChar null and nothing turns.
    /// </summary>
    public void FaceScreen()
    {
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
        Transform currentChar;

        if (GameInfo.current.currentParty.partyMembers[0] == "Galina")
            currentChar = playerController.galina.transform;
        else if (GameInfo.current.currentParty.partyMembers[0] == "Berani")
            currentChar = playerController.berani.transform;
        else if (GameInfo.current.currentParty.partyMembers[0] == "Stalos")
            currentChar = playerController.stalos.transform;
        else currentChar = null;                                          


        if (currentChar != null)
        {

            // localEulerAngles reports y in 0 to 360, so 235 is the same heading as the -125
            // target.
            if (currentChar.localEulerAngles.y != 235)
            {
                if (currentChar.localEulerAngles.y != -125)
                {
                    StartCoroutine(RotateActor(currentChar, Quaternion.Euler(0.0f, -125, 0.0f), 1.0f));
                }
            }
        }
    }

    /// <summary>
    /// Turns the actor at a fixed rate with the Walk animation on, stopping once within
    /// rotationMargin of the target, then snaps exactly to it and turns Walk off.
    /// </summary>
    private IEnumerator RotateActor(Transform actor, Quaternion rotation, float multiplier)
    {
        actor.GetComponentInChildren<Animator>().SetBool("Walk", true);
        bool      isRotating = true;
        Vector3   forwardA   = actor.localRotation * Vector3.forward;
        Vector3   forwardB   = rotation * Vector3.forward;
        float     angleA     = Mathf.Atan2(forwardA.x, forwardA.z);
        float     angleB     = Mathf.Atan2(forwardB.x, forwardB.z);

        angleA *= Mathf.Rad2Deg;
        angleB *= Mathf.Rad2Deg;
        // The sign of the shortest signed angle picks the turn direction; from 0 to -125 the delta
        // is -125, so speed is -150 degrees per second and the turn takes about 0.83 seconds at
        // multiplier 1.
        float tempROT = Mathf.DeltaAngle(angleA, angleB);
        if (tempROT < 0.0f)
            currentRotSpeed = charRotationSpeed * -1f;
        else
            currentRotSpeed = charRotationSpeed;

        while (isRotating)
        {
            actor.Rotate(0.0f, currentRotSpeed * Time.deltaTime * multiplier, 0.0f);
            yield return null;
            // Checked after the yield, so at least one frame of rotation happens even if the actor
            // starts within the margin.
            if (Quaternion.Angle(actor.localRotation, rotation) < rotationMargin)
            {
                isRotating = false;
            }
        }
        
        actor.localRotation = rotation;
        actor.GetComponentInChildren<Animator>().SetBool("Walk", false);
        yield break;
    }

    /// <summary>
    /// Puts the wheel on slot 0 and the gear at z 90; each step then moves it 45 degrees, so two
    /// down steps from here show slot 2 at 180.
    /// </summary>
    public void ResetGearWheel()
    {
        menuIndex = 0;
        gearTransform.localRotation = Quaternion.Euler(0f, 0f, 90f);
        submenuName.text = LocalizedText.LocalizeCode(SetMenuName(menuIndex));
        ShowForbidden();
    }

    /// <summary>
    /// Finds the reverb zone by name only when no reference is held, then disables it if found.
    /// </summary>
    private void TurnOffReverb()
    {
        if (reverb == null)
            reverb = GameObject.Find("ReverbZoneSFX");
        if (reverb != null)
            reverb.SetActive(false);
    }

    /// <summary>
    /// Re-enables only the reverb object found or assigned earlier; with none, nothing happens.
    /// </summary>
    private void TurnOnReverb()
    {
        if (reverb != null)
            reverb.SetActive(true);
    }
}
