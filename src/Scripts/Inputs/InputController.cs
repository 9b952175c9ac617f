/*
 * Turns raw Unity input into the shared playerInput record each frame and keeps one instance alive
 * across scene loads. Update scans the joystick names and picks a PS4, Xbox or saved custom layout
 * by name. It fills playerInput from that pad, then reads the keyboard as well: with a pad the
 * keyboard is mixed into the pad values, and without one the keyboard is read on its own. Reading
 * stops and the data is reset while the app lacks focus or is paused, while the camera reports a
 * transition, or while configModeON is set. The pad readers map the same actions to different
 * button and axis names per platform and device, and several actions share one physical input.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

//
//  This is THE INPUT CONTROLLER. It controlls the program inputs.
//
public partial class InputController : MonoBehaviour
{
    /// <summary>
    /// Chooses how skill_A, skill_B, skill_C and ultimate are read on all three pad readers. True
    /// passes a direction (Left, Down, Right, Up) together with the skill-mode input. False passes
    /// a face button together with it.
    /// </summary>
    public bool inputSkillsWithRS = true;

    /// <summary>
    /// Set by the first instance to run Awake; any later instance destroys its own GameObject.
    /// </summary>
    public static InputController current = null;

    /// <summary>
    /// Recomputed on every frame that reads input: it becomes 1 whenever the scan matches a PS4,
    /// Xbox or saved pad.
    /// </summary>
    public int myInput = 0; // 0: Keyboard / 1: Gamepad

    int codeCounter = 0;
    int codePoint = -1;
    bool zalvazoModeActive = false;
    /// <summary>
    /// While zalvazoModeActive is true, Update subtracts Time.deltaTime from this each frame and
    /// calls GetZalvazoCodeInput on each frame once it is no longer positive. For example, 0.5 at
    /// 60 fps waits about 30 frames.
    /// </summary>
    float zalvazoModeCD = 0f;
    string zalvazoCode = "imooetsnres";
    bool btModeActive = false;
    float btModeCD = 0f;
    string btModeCode = "muymilikikm";

    /// <summary>
    /// Driven by OnApplicationFocus and OnApplicationPause. When it is false, Update calls
    /// ResetInputData instead of reading devices.
    /// </summary>
    private bool getInput = true;
    /// <summary>
    /// Recomputed at the start of every Update from cam.onTransition, and false while a room
    /// transition runs. When cam is null it stays true.
    /// </summary>
    private bool cameraAllowsToGetInput = true;

    /// <summary>
    /// This field and ps4_Controller are set to 1 or 0 by the joystick scan in Update, so they act
    /// as flags rather than counts.
    /// </summary>
    public int xbox_One_Controller = 0;
    public int ps4_Controller = 0;

    /// <summary>
    /// Index into savedControllers of the matched custom pad, or -1 when no saved pad matched this
    /// frame.
    /// </summary>
    public int customController = -1;

    public PlayerInputConfig defaultKeyboardConfig;
    /// <summary>
    /// Supplies the keys that GetInputFromKeyboard reads. It must be assigned before any frame with
    /// a pad attached, or that method throws.
    /// </summary>
    public PlayerInputConfig playerKeyboardConfig;

    [Header("Button prefabs")]
    public GameObject keyboardKey;
    public GameObject keyboardKeyReduced;
    public GameObject largeKBKey;
    public GameObject largeKBKeyReduced;
    public GameObject keyboard4Keys;
    public GameObject keyboard4KeysPlusKey;
    public GameObject popupKeyComposed;
    public GameObject popupConsoleComposed;

    public GameObject consoleButton;
    public GameObject consoleButtonReduced;
    public GameObject consoleButtonComposed;
    public GameObject consoleButtonComposedReduced;


    //Images for the xbox buttons

    [Header("Xbox buttons")]
    public Sprite buttonA;
    public Sprite buttonB;
    public Sprite buttonX;
    public Sprite buttonY;
    public Sprite leftStick;
    public Sprite rightStick;
    public Sprite dPad;
    public Sprite buttonStart;
    public Sprite buttonBack;
    public Sprite buttonLB;
    public Sprite buttonRB;
    public Sprite buttonLT;
    public Sprite buttonRT;

    //Images for the PS4 buttons

    [Header("PS4 Buttons")]
    public Sprite buttonPS4_X;
    public Sprite buttonPS4_Circle;
    public Sprite buttonPS4_Square;
    public Sprite buttonPS4_Triangle;
    public Sprite buttonPS4_Options;
    public Sprite buttonPS4_Touchpad;
    public Sprite buttonPS4_L1;
    public Sprite buttonPS4_R1;
    public Sprite buttonPS4_L2;
    public Sprite buttonPS4_R2;

    // Stick Directions images

    [Header("Stick Directions Images")]
    public Sprite leftStick_UP;
    public Sprite leftStick_DOWN;
    public Sprite leftStick_LEFT;
    public Sprite leftStick_RIGHT;
    public Sprite rightStick_UP;
    public Sprite rightStick_DOWN;
    public Sprite rightStick_LEFT;
    public Sprite rightStick_RIGHT;

    // Keyboard keys images

    [Header("Keyboard keys")]
    public Sprite normalKey;
    public Sprite largeKey;
    public Sprite enterKey;
    public Sprite backKey;
    public Sprite functionKey;


    // Variable to inform that the player is in the config menu
    public bool configModeON = false;

    // Gamepad in custom configuration
    public PlayerInput playerInput = new PlayerInput();
    public string newGamepadName = string.Empty;
    public string[] newGamepadButtons = new string[18];
    // Saved camera axis to return to the default after using L2R2 in an empty gamepad
    List<Pair<string, float> > customGamepadInitialAxis = new List<Pair<string, float> >();
    List<Pair<string, bool> > customGamepadInitialButtons = new List<Pair<string, bool> >();
    /// <summary>
    /// Each inner list describes one saved pad. Entry 0 is compared with the joystick name, and
    /// GetInputFromCustomController reads entries 1 to 14 as input names, so each list needs at
    /// least 15 entries.
    /// </summary>
    public List<List<string> > savedControllers = new List<List<string> >();

    // References
    private CamSystem cam;

    public List<GameObject> instancesStorage = new List<GameObject>();
    public List<string> instancesTag = new List<string>();

    /// <summary>
    /// Set true when focus returns or the app resumes. The Xbox branch of Update clears it and
    /// skips reading the pad for that one frame.
    /// </summary>
    private bool focusRecovered = false;

    /// <summary>
    /// Keeps the first instance alive across scene loads and removes any later one, so every caller
    /// reaches the same object through current.
    /// </summary>
    void Awake()
    {
        // Singleton config
        if(InputController.current == null)
        {
            InputController.current = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if(InputController.current != this)
        {
            Destroy(this.gameObject); // There can only be one
        }

        // Runs for every instance, including a duplicate just passed to Destroy, because Unity
        // defers Destroy until the end of the frame.
        LoadPlayerPrefs();

    }

    void Start()
    {

    }

    /// <summary>
    /// Each frame follows a fixed order. It first checks the gates (focus, camera transition,
    /// config mode), then identifies the pad by name. It then reads the pad, then the keyboard,
    /// then code sequences. When a gate is closed, input data is reset so nothing appears held.
    /// </summary>
    void Update()
    {
        // Names are fetched every frame, so plugging in or removing a pad changes the layout on
        // the next frame.
        string[] temp = Input.GetJoystickNames();

        // Check if the camera is moving (Room transition). If so, block the controls.
        if(cam != null && cam.onTransition)
            cameraAllowsToGetInput = false;
        else
            cameraAllowsToGetInput = true;

        //Get the inputs
        if(getInput && cameraAllowsToGetInput && !configModeON) // If the player is not in the config menu
        {
            // Cleared before the scan so a pad that is no longer listed stops being used.
            ps4_Controller = 0;
            xbox_One_Controller = 0;
            customController = -1;
            // Later names override earlier ones: with ["Wireless Controller", "Xbox Bluetooth
            // Gamepad"], the Xbox layout wins. A name that matches nothing leaves the earlier
            // choice as it was, so with ["Xbox Bluetooth Gamepad", "Other"] Xbox is still chosen.
            for(int i = 0; i < temp.Length; i++)
            {
                // PS4 controller
                if(temp[i] == "Wireless Controller")
                {
                    ps4_Controller = 1;
                    xbox_One_Controller = 0;
                    customController = -1;
                }
                // Xbox controller
                else if(temp[i] == "Xbox Bluetooth Gamepad" || temp[i] == "Controller (XBOX 360 For Windows)")
                {
                    ps4_Controller = 0;
                    xbox_One_Controller = 1;
                    customController = -1;
                }
                // Custom Controller
                else
                {
                    // The loop does not stop at a match, so if two saved controllers share a name,
                    // the higher index wins.
                    for(int j = 0; j < savedControllers.Count; j++)
                    {
                        List<string> controller = savedControllers[j];
                        if(temp[i] == controller[0])
                        {
                            ps4_Controller = 0;
                            xbox_One_Controller = 0;
                            customController = j;
                        }
                    }
                }
            }

            // The controller selected corresponds to the last accepted input
            if(xbox_One_Controller == 1)
            {
                // The scan leaves at most one of the three pad types selected, so the order of
                // these checks decides nothing when both kinds are plugged in.
                myInput = 1;
                // Within Update this frame skip applies to the Xbox branch alone. PS4 and custom
                // pads are read on the first frame back.
                if(focusRecovered) // Takes a frame to readatach the gamepad after app goes in focus
                    focusRecovered = false;
                else
                    GetInputFromXboxController();
            }
            else if(ps4_Controller == 1)
            {
                myInput = 1;
                GetInputFromPS4Controller();
            }
            else if(customController != -1)
            {
                myInput = 1;
                GetInputFromCustomController(customController);
            }
            else
            {
                myInput = 0; // No gamepad detected, the keyboard is used
            }

            // The pad readers must run before GetInputFromKeyboard, because that method merges
            // keyboard values into what they already wrote. With no pad, GetInputONLYFromKeyboard
            // is used instead.
            if(myInput == 0)
                GetInputONLYFromKeyboard();
            else
                GetInputFromKeyboard();


            // Usual inputs
            GetInputForCodes();

            // The countdown and the code read happen only inside the gated block, so the timer
            // pauses while input is blocked.
            if(zalvazoModeActive == true)
            {
                if(zalvazoModeCD > 0)
                {
                    zalvazoModeCD -= Time.deltaTime;
                }
                else
                {
                    GetZalvazoCodeInput();
                }
            }


        }
        // If the game can't receive input it returns the values to 0
        else
        {
            ResetInputData();
        }

    }

    /// <summary>
    /// Losing focus stops device reading from the next Update. Regaining focus raises
    /// focusRecovered so the Xbox pad is skipped for one frame.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        getInput = hasFocus;
        focusRecovered = getInput;
    }

    /// <summary>
    /// Mirrors OnApplicationFocus: paused means no input, and resuming raises focusRecovered.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        getInput = !pauseStatus;
        focusRecovered = getInput;
    }

    // Xbox controller input
    protected void GetInputFromXboxController()
    {
        // The first stick drives characterMovement and the second drives characterAttack. Both
        // pass through GetDirectionFromVector, so playerInput holds directions rather than raw
        // vectors.
        Vector2 tempStickValues = GetStickInput();
        Vector2 tempStickValues2 = GetStick2Input();

        playerInput.characterMovement = GetDirectionFromVector(tempStickValues);
        playerInput.characterAttack = GetDirectionFromVector(tempStickValues2);

        // Windows (player and editor) and Linux share one button and axis numbering, and the macOS
        // player uses another. On any other platform, the macOS editor included, none of the
        // branches runs and playerInput keeps its earlier values.
        if(Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            playerInput.basicAction_A = GetButtonInput("Button2");
            playerInput.basicAction_B = GetButtonInput("Button0");
            playerInput.basicAction_C = GetButtonInput("Button1");
            // skillMode and all four skill reads use Axis10NoInv, which is also the axis trap_RT
            // reads below (marked RT).
            playerInput.skillMode = GetAxisInput(playerInput.skillMode, "Axis10NoInv", 0.5f);
            
            if(inputSkillsWithRS)
            {
				// Each call passes the skill's current value back in. Left, Down, Right and Up
				// feed skill_A, skill_B, skill_C and ultimate.
				playerInput.skill_A = GetAttackAndAxisInput(playerInput.skill_A, InputDirection.Left,   "Axis10NoInv", 0.5f);
				playerInput.skill_B = GetAttackAndAxisInput(playerInput.skill_B, InputDirection.Down,   "Axis10NoInv", 0.5f);
				playerInput.skill_C = GetAttackAndAxisInput(playerInput.skill_C, InputDirection.Right,  "Axis10NoInv", 0.5f);
				playerInput.ultimate = GetAttackAndAxisInput(playerInput.ultimate, InputDirection.Up,   "Axis10NoInv", 0.5f);
            }
            else
            {
				// Skills pair the basicAction buttons (Button2, Button0, Button1) and Button3 with
				// the skill-mode axis. Button3 is also guard and gameMenu.
				playerInput.skill_A = GetButtonAndAxisInput("Button2", "Axis10NoInv", 0.5f);
				playerInput.skill_B = GetButtonAndAxisInput("Button0", "Axis10NoInv", 0.5f);
				playerInput.skill_C = GetButtonAndAxisInput("Button1", "Axis10NoInv", 0.5f);
				playerInput.ultimate = GetButtonAndAxisInput("Button3", "Axis10NoInv", 0.5f);
            }
            
            // The four items share two axes with opposite signs: Axis7NoInv with -0.5 for item_A
            // and +0.5 for item_C, and Axis6NoInv with +0.5 for item_B and -0.5 for item_D.
            playerInput.item_A = GetAxisInput(playerInput.item_A, "Axis7NoInv", -0.5f);
            playerInput.item_B = GetAxisInput(playerInput.item_B, "Axis6NoInv",  0.5f);
            playerInput.item_C = GetAxisInput(playerInput.item_C, "Axis7NoInv",  0.5f);
            playerInput.item_D = GetAxisInput(playerInput.item_D, "Axis6NoInv", -0.5f);
            playerInput.battlePause = GetButtonInput("Button7");
            playerInput.battleExit = GetButtonInput("Button6");
            playerInput.dodge = GetButtonInput("Button4");
            // guard and gameMenu both read Button3, and dodge and trap_LB both read Button4, so
            // one press sets several fields at once.
            playerInput.guard = GetButtonInput("Button3");
            playerInput.changeCharacter = GetAxisInput(playerInput.changeCharacter, "Axis9NoInv", 0.5f);
            playerInput.flipCharacter = GetButtonInput("Button5");
            playerInput.worldSkill = GetButtonInput("Button1");
            playerInput.worldAction = GetButtonInput("Button0");
            playerInput.worldMap = GetButtonInput("Button2");
            playerInput.gameMenu = GetButtonInput("Button3");
            // The menu buttons copy the world fields set just above. These four lines must stay
            // after those assignments, or they would copy last frame's values.
            playerInput.gameMenuButton_0 = playerInput.worldAction;
            playerInput.gameMenuButton_1 = playerInput.worldSkill;
            playerInput.gameMenuButton_2 = playerInput.gameMenu;
            playerInput.gameMenuButton_3 = playerInput.worldMap;
            
            // Trap fields read by pad position. A, B, X and Y are Button0 to Button3, and the
            // trigger fields reuse the changeCharacter axis (Axis9NoInv) and the skillMode axis
            // (Axis10NoInv).
            playerInput.trap_A = GetButtonInput("Button0"); // A
            playerInput.trap_B = GetButtonInput("Button1"); // B
            playerInput.trap_X = GetButtonInput("Button2"); // X
            playerInput.trap_Y = GetButtonInput("Button3"); // Y
            playerInput.trap_LT = GetAxisInput(playerInput.trap_LT, "Axis9NoInv", 0.5f); // LT
            playerInput.trap_RT = GetAxisInput(playerInput.trap_RT, "Axis10NoInv", 0.5f); // RT
            playerInput.trap_LB = GetButtonInput("Button4"); // LB
            playerInput.trap_RB = GetButtonInput("Button5"); // RB
            
            playerInput.anyKey = GetAnyKey();
        }
        else if(Application.platform == RuntimePlatform.OSXPlayer)
        {
            // On macOS the face buttons are Button16 to Button19, and the triggers are Axis5NoInv
            // and Axis6NoInv instead of Axis9NoInv and Axis10NoInv.
            playerInput.basicAction_A = GetButtonInput("Button18");
            playerInput.basicAction_B = GetButtonInput("Button16");
            playerInput.basicAction_C = GetButtonInput("Button17");
            playerInput.skillMode = GetAxisInput(playerInput.skillMode, "Axis6NoInv", 0.5f);
            
			if(inputSkillsWithRS)
			{
				playerInput.skill_A = GetAttackAndAxisInput(playerInput.skill_A, InputDirection.Left,   "Axis6NoInv", 0.5f);
				playerInput.skill_B = GetAttackAndAxisInput(playerInput.skill_B, InputDirection.Down,   "Axis6NoInv", 0.5f);
				playerInput.skill_C = GetAttackAndAxisInput(playerInput.skill_C, InputDirection.Right,  "Axis6NoInv", 0.5f);
				playerInput.ultimate = GetAttackAndAxisInput(playerInput.ultimate, InputDirection.Up,   "Axis6NoInv", 0.5f);
			}
			else
			{
				playerInput.skill_A = GetButtonAndAxisInput("Button18", "Axis6NoInv", 0.5f);
				playerInput.skill_B = GetButtonAndAxisInput("Button16", "Axis6NoInv", 0.5f);
				playerInput.skill_C = GetButtonAndAxisInput("Button17", "Axis6NoInv", 0.5f);
				playerInput.ultimate = GetButtonAndAxisInput("Button19", "Axis6NoInv", 0.5f);
			}
			
            // On macOS the items read one button each rather than signed halves of two axes.
            playerInput.item_A = GetButtonInput("Button6");
            playerInput.item_B = GetButtonInput("Button8");
            playerInput.item_C = GetButtonInput("Button5");
            playerInput.item_D = GetButtonInput("Button7");
            playerInput.battlePause = GetButtonInput("Button9");
            playerInput.battleExit = GetButtonInput("Button10");
            playerInput.dodge = GetButtonInput("Button13");
            playerInput.guard = GetButtonInput("Button19");
            playerInput.changeCharacter = GetAxisInput(playerInput.changeCharacter, "Axis5NoInv", 0.5f);
            playerInput.flipCharacter = GetButtonInput("Button14");
            playerInput.worldSkill = GetButtonInput("Button17");
            playerInput.worldAction = GetButtonInput("Button16");
            playerInput.worldMap = GetButtonInput("Button18");
            playerInput.gameMenu = GetButtonInput("Button19");
            playerInput.gameMenuButton_0 = playerInput.worldAction;
            playerInput.gameMenuButton_1 = playerInput.worldSkill;
            playerInput.gameMenuButton_2 = playerInput.gameMenu;
            playerInput.gameMenuButton_3 = playerInput.worldMap;
            
            playerInput.trap_A = GetButtonInput("Button16"); // A
            playerInput.trap_B = GetButtonInput("Button17"); // B
            playerInput.trap_X = GetButtonInput("Button18"); // X
            playerInput.trap_Y = GetButtonInput("Button19"); // Y
            playerInput.trap_LT = GetAxisInput(playerInput.trap_LT, "Axis5NoInv", 0.5f); // LT
            playerInput.trap_RT = GetAxisInput(playerInput.trap_RT, "Axis6NoInv", 0.5f); // RT
            playerInput.trap_LB = GetButtonInput("Button13"); // LB
            playerInput.trap_RB = GetButtonInput("Button14"); // RB
            
            playerInput.anyKey = GetAnyKey();
        }
        else if(Application.platform == RuntimePlatform.LinuxPlayer){
            // Linux repeats the Windows layout line for line, including the item axes and trigger
            // axes.
            playerInput.basicAction_A = GetButtonInput("Button2");
            playerInput.basicAction_B = GetButtonInput("Button0");
            playerInput.basicAction_C = GetButtonInput("Button1");
            playerInput.skillMode = GetAxisInput(playerInput.skillMode, "Axis10NoInv", 0.5f);
            
			if(inputSkillsWithRS)
			{
				playerInput.skill_A = GetAttackAndAxisInput(playerInput.skill_A, InputDirection.Left,   "Axis10NoInv", 0.5f);
				playerInput.skill_B = GetAttackAndAxisInput(playerInput.skill_B, InputDirection.Down,   "Axis10NoInv", 0.5f);
				playerInput.skill_C = GetAttackAndAxisInput(playerInput.skill_C, InputDirection.Right,  "Axis10NoInv", 0.5f);
				playerInput.ultimate = GetAttackAndAxisInput(playerInput.ultimate, InputDirection.Up,   "Axis10NoInv", 0.5f);
			}
			else
			{
				playerInput.skill_A = GetButtonAndAxisInput("Button2", "Axis10NoInv", 0.5f);
				playerInput.skill_B = GetButtonAndAxisInput("Button0", "Axis10NoInv", 0.5f);
				playerInput.skill_C = GetButtonAndAxisInput("Button1", "Axis10NoInv", 0.5f);
				playerInput.ultimate = GetButtonAndAxisInput("Button3", "Axis10NoInv", 0.5f);
			}
			
            playerInput.item_A = GetAxisInput(playerInput.item_A, "Axis7NoInv", -0.5f);
            playerInput.item_B = GetAxisInput(playerInput.item_B, "Axis6NoInv",  0.5f);
            playerInput.item_C = GetAxisInput(playerInput.item_C, "Axis7NoInv",  0.5f);
            playerInput.item_D = GetAxisInput(playerInput.item_D, "Axis6NoInv", -0.5f);
            playerInput.battlePause = GetButtonInput("Button7");
            playerInput.battleExit = GetButtonInput("Button6");
            playerInput.dodge = GetButtonInput("Button4");
            playerInput.guard = GetButtonInput("Button3");
            playerInput.changeCharacter = GetAxisInput(playerInput.changeCharacter, "Axis9NoInv", 0.5f);
            playerInput.flipCharacter = GetButtonInput("Button5");
            playerInput.worldSkill = GetButtonInput("Button1");
            playerInput.worldAction = GetButtonInput("Button0");
            playerInput.worldMap = GetButtonInput("Button2");
            playerInput.gameMenu = GetButtonInput("Button3");
            playerInput.gameMenuButton_0 = playerInput.worldAction;
            playerInput.gameMenuButton_1 = playerInput.worldSkill;
            playerInput.gameMenuButton_2 = playerInput.gameMenu;
            playerInput.gameMenuButton_3 = playerInput.worldMap;
            
            playerInput.trap_A = GetButtonInput("Button0"); // A
            playerInput.trap_B = GetButtonInput("Button1"); // B
            playerInput.trap_X = GetButtonInput("Button2"); // X
            playerInput.trap_Y = GetButtonInput("Button3"); // Y
            playerInput.trap_LT = GetAxisInput(playerInput.trap_LT, "Axis9NoInv", 0.5f); // LT
            playerInput.trap_RT = GetAxisInput(playerInput.trap_RT, "Axis10NoInv", 0.5f); // RT
            playerInput.trap_LB = GetButtonInput("Button4"); // LB
            playerInput.trap_RB = GetButtonInput("Button5"); // RB
            
            playerInput.anyKey = GetAnyKey();
        }
    }

    // PS4 Controller input
    protected void GetInputFromPS4Controller()
    {
        Vector2 tempStickValues = GetStickInput();
        // The left stick reuses GetStickInput, while the second stick goes through the
        // PS4-specific reader.
        Vector2 tempStickValues2 = GetStick2InputPS4();

        playerInput.characterMovement = GetDirectionFromVector(tempStickValues);
        playerInput.characterAttack = GetDirectionFromVector(tempStickValues2);

        playerInput.basicAction_A = GetButtonInput("Button0");
        playerInput.basicAction_B = GetButtonInput("Button1");
        playerInput.basicAction_C = GetButtonInput("Button2");
        // On PS4, skillMode is Button7, the same input trap_RT reads (marked R2). Every skill read
        // below pairs with Button7, so the trigger is read as a button here, not as an axis.
        playerInput.skillMode = GetButtonInput("Button7");
        
        if(inputSkillsWithRS)
        {
            // Same direction-to-skill mapping as the Xbox reader, but no previous value is passed
            // in.
            playerInput.skill_A = GetAttackAndbuttonInput(InputDirection.Left, "Button7");
            playerInput.skill_B = GetAttackAndbuttonInput(InputDirection.Down, "Button7");
            playerInput.skill_C = GetAttackAndbuttonInput(InputDirection.Right, "Button7");
            playerInput.ultimate = GetAttackAndbuttonInput(InputDirection.Up, "Button7");
        }
        else
        {
			// The face buttons Button0 to Button3 are each combined with Button7.
			playerInput.skill_A = Get2ButtonsInput("Button0", "Button7");
			playerInput.skill_B = Get2ButtonsInput("Button1", "Button7");
			playerInput.skill_C = Get2ButtonsInput("Button2", "Button7");
			playerInput.ultimate = Get2ButtonsInput("Button3", "Button7");
        }
        
        
        // Items use Axis8NoInv and Axis7NoInv, each one number higher than the Windows Xbox axes,
        // with the same sign pattern.
        playerInput.item_A = GetAxisInput(playerInput.item_A, "Axis8NoInv", -0.5f);
        playerInput.item_B = GetAxisInput(playerInput.item_B, "Axis7NoInv",  0.5f);
        playerInput.item_C = GetAxisInput(playerInput.item_C, "Axis8NoInv",  0.5f);
        playerInput.item_D = GetAxisInput(playerInput.item_D, "Axis7NoInv", -0.5f);
        playerInput.battlePause = GetButtonInput("Button9");
        playerInput.battleExit = GetButtonInput("Button13");
        playerInput.dodge = GetButtonInput("Button4");
        playerInput.guard = GetButtonInput("Button3");
        // changeCharacter reads Button6, which trap_LT also reads (marked L2).
        playerInput.changeCharacter = GetButtonInput("Button6");
        playerInput.flipCharacter = GetButtonInput("Button5");
        // World buttons do not follow the basic-action order on PS4. worldMap reads Button0, which
        // is basicAction_A's button, and worldAction reads Button1.
        playerInput.worldSkill = GetButtonInput("Button2");
        playerInput.worldAction = GetButtonInput("Button1");
        playerInput.worldMap = GetButtonInput("Button0");
        playerInput.gameMenu = GetButtonInput("Button3");
        playerInput.gameMenuButton_0 = playerInput.worldAction;
        playerInput.gameMenuButton_1 = playerInput.worldSkill;
        playerInput.gameMenuButton_2 = playerInput.gameMenu;
        playerInput.gameMenuButton_3 = playerInput.worldMap;
        
        playerInput.trap_A = GetButtonInput("Button1"); // X
        playerInput.trap_B = GetButtonInput("Button2"); // O
        playerInput.trap_X = GetButtonInput("Button0"); // |_|
        playerInput.trap_Y = GetButtonInput("Button3"); // /\
        playerInput.trap_LT = GetButtonInput("Button6"); // L2
        playerInput.trap_RT = GetButtonInput("Button7"); // R2
        playerInput.trap_LB = GetButtonInput("Button4"); // L1
        playerInput.trap_RB = GetButtonInput("Button5"); // R1
        
        playerInput.anyKey = GetAnyKey();

    }

    // Custom Controller input
    protected void GetInputFromCustomController(int controllerIndex)
    {
        // Entries map as the trap lines below show: 1 A, 2 B, 3 X, 4 Y, 5 RB, 6 LB, 13 RT, 14 LT.
        // Entries 7 and 8 are pause and exit, and 9 to 12 are the items.
        List<string> controller = savedControllers[controllerIndex];

        // Both sticks are resolved from the saved controller's index rather than from fixed axis
        // names.
        Vector2 tempStickValues = GetCustomStickInput(controllerIndex);
        Vector2 tempStickValues2 = GetCustomStick2Input(controllerIndex);

        playerInput.characterMovement = GetDirectionFromVector(tempStickValues);
        playerInput.characterAttack = GetDirectionFromVector(tempStickValues2);

        // Each custom read passes the field's current value, the saved input name and a ±0.5
        // value.
        playerInput.basicAction_A = GetCustomInput(playerInput.basicAction_A, controller[3], 0.5f);
        playerInput.basicAction_B = GetCustomInput(playerInput.basicAction_B, controller[1], 0.5f);
        playerInput.basicAction_C = GetCustomInput(playerInput.basicAction_C, controller[2], 0.5f);
        // Entry 13 (RT) is the skill-mode input and is paired with every skill read below, in both
        // modes.
        playerInput.skillMode     = GetCustomInput(playerInput.skillMode,     controller[13], 0.5f);
        
        if(inputSkillsWithRS)
        {
			playerInput.skill_A = GetAttackAndCustomInput(InputDirection.Left, playerInput.skill_A,  controller[13], 0.5f);
			playerInput.skill_B = GetAttackAndCustomInput(InputDirection.Down, playerInput.skill_B,  controller[13], 0.5f);
			playerInput.skill_C = GetAttackAndCustomInput(InputDirection.Right, playerInput.skill_C, controller[13], 0.5f);
			playerInput.ultimate = GetAttackAndCustomInput(InputDirection.Up, playerInput.ultimate,  controller[13], 0.5f);
        }
        else
        {
			// The skills follow basicAction's entry order (3, 1, 2 for A, B, C), with ultimate on
			// entry 4.
			playerInput.skill_A = Get2CustomInputs(playerInput.skill_A, controller[3], 0.5f, controller[13], 0.5f);
			playerInput.skill_B = Get2CustomInputs(playerInput.skill_B, controller[1], 0.5f, controller[13], 0.5f);
			playerInput.skill_C = Get2CustomInputs(playerInput.skill_C, controller[2], 0.5f, controller[13], 0.5f);
			playerInput.ultimate = Get2CustomInputs(playerInput.ultimate, controller[4], 0.5f, controller[13], 0.5f);
        }
        
        // item_A and item_D get the negative value and item_B and item_C the positive one. Each
        // item has its own entry from 9 to 12.
        playerInput.item_A        = GetCustomInput(playerInput.item_A,        controller[10], -0.5f);
        playerInput.item_B        = GetCustomInput(playerInput.item_B,        controller[11],  0.5f);
        playerInput.item_C        = GetCustomInput(playerInput.item_C,         controller[9],  0.5f);
        playerInput.item_D        = GetCustomInput(playerInput.item_D,        controller[12], -0.5f);
        playerInput.battlePause   = GetCustomInput(playerInput.battlePause,    controller[7],  0.5f);
        playerInput.battleExit    = GetCustomInput(playerInput.battleExit,     controller[8],  0.5f);
        playerInput.dodge         = GetCustomInput(playerInput.dodge,          controller[6],  0.5f);
        // Entry 4 (Y) feeds guard, gameMenu and trap_Y, and in button mode it also feeds ultimate.
        playerInput.guard         = GetCustomInput(playerInput.guard,          controller[4],  0.5f);
        playerInput.changeCharacter = GetCustomInput(playerInput.changeCharacter, controller[14], 0.5f);
        playerInput.flipCharacter = GetCustomInput(playerInput.flipCharacter,    controller[5],  0.5f);
        playerInput.worldSkill    = GetCustomInput(playerInput.worldSkill,       controller[2],  0.5f);
        playerInput.worldAction   = GetCustomInput(playerInput.worldAction,      controller[1],  0.5f);
        playerInput.worldMap      = GetCustomInput(playerInput.worldMap,         controller[3],  0.5f);
        playerInput.gameMenu      = GetCustomInput(playerInput.gameMenu,         controller[4],  0.5f);
        playerInput.gameMenuButton_0 = playerInput.worldAction;
        playerInput.gameMenuButton_1 = playerInput.worldSkill;
        playerInput.gameMenuButton_2 = playerInput.gameMenu;
        playerInput.gameMenuButton_3 = playerInput.worldMap;
        
        playerInput.trap_A        = GetCustomInput(playerInput.trap_A,           controller[1],  0.5f); // A
        playerInput.trap_B        = GetCustomInput(playerInput.trap_B,           controller[2],  0.5f); // B
        playerInput.trap_X        = GetCustomInput(playerInput.trap_X,           controller[3],  0.5f); // X
        playerInput.trap_Y        = GetCustomInput(playerInput.trap_Y,           controller[4],  0.5f); // Y
        playerInput.trap_LT       = GetCustomInput(playerInput.trap_LT,          controller[14],  0.5f); // LT
        playerInput.trap_RT       = GetCustomInput(playerInput.trap_RT,          controller[13],  0.5f); // RT
        playerInput.trap_LB       = GetCustomInput(playerInput.trap_LB,          controller[6],  0.5f); // LB
        playerInput.trap_RB       = GetCustomInput(playerInput.trap_RB,          controller[5],  0.5f); // RB
        
        playerInput.anyKey        = GetAnyKey();
    }

    // Keyboard Input
    protected void GetInputFromKeyboard()
    {
        // With no config, the exception leaves Update before GetInputForCodes and the zalvazo
        // countdown run for that frame.
        if(playerKeyboardConfig != null)
        {
            // Keyboard values go into a fresh record rather than straight into playerInput. Fields
            // not listed below keep PlayerInput's defaults.
            PlayerInput tempInput = new PlayerInput();

            // Movement and attack directions come from two key groups chosen by
            // KeyboardDirectionType.
            tempInput.characterMovement = GetDirectionFromKeyboard(KeyboardDirectionType.Movement);
            tempInput.characterAttack = GetDirectionFromKeyboard(KeyboardDirectionType.Attack);

            tempInput.basicAction_A = GetKeyboardInput(playerKeyboardConfig.basicAction_A);
            tempInput.basicAction_B = GetKeyboardInput(playerKeyboardConfig.basicAction_B);
            tempInput.basicAction_C = GetKeyboardInput(playerKeyboardConfig.basicAction_C);
            tempInput.skillMode = GetKeyboardInput(playerKeyboardConfig.skillMode);
            tempInput.skill_A = GetKeyboardInput(playerKeyboardConfig.skill_A);
            tempInput.skill_B = GetKeyboardInput(playerKeyboardConfig.skill_B);
            tempInput.skill_C = GetKeyboardInput(playerKeyboardConfig.skill_C);
            tempInput.ultimate = GetKeyboardInput(playerKeyboardConfig.ultimate);
            tempInput.item_A = GetKeyboardInput(playerKeyboardConfig.item_A);
            tempInput.item_B = GetKeyboardInput(playerKeyboardConfig.item_B);
            tempInput.item_C = GetKeyboardInput(playerKeyboardConfig.item_C);
            tempInput.item_D = GetKeyboardInput(playerKeyboardConfig.item_D);
            tempInput.battlePause = GetKeyboardInput(playerKeyboardConfig.battlePause);
            tempInput.battleExit = GetKeyboardInput(playerKeyboardConfig.battleExit);
            tempInput.dodge = GetKeyboardInput(playerKeyboardConfig.dodge);
            tempInput.flipCharacter = GetKeyboardInput(playerKeyboardConfig.flipCharacter);
            tempInput.guard = GetKeyboardInput(playerKeyboardConfig.guard);
            tempInput.changeCharacter = GetKeyboardInput(playerKeyboardConfig.changeCharacter);
            tempInput.worldSkill = GetKeyboardInput(playerKeyboardConfig.worldSkill);
            tempInput.worldAction = GetKeyboardInput(playerKeyboardConfig.worldAction);
            tempInput.worldMap = GetKeyboardInput(playerKeyboardConfig.worldMap);
            tempInput.gameMenu = GetKeyboardInput(playerKeyboardConfig.gameMenu);
            // As in the pad readers, these copies must follow the world reads just above.
            tempInput.gameMenuButton_0 = tempInput.worldAction;
            tempInput.gameMenuButton_1 = tempInput.worldSkill;
            tempInput.gameMenuButton_2 = tempInput.gameMenu;
            tempInput.gameMenuButton_3 = tempInput.worldMap;
            
            tempInput.trap_A = GetKeyboardInput(playerKeyboardConfig.trap_A);
            tempInput.trap_B = GetKeyboardInput(playerKeyboardConfig.trap_B);
            tempInput.trap_X = GetKeyboardInput(playerKeyboardConfig.trap_X);
            tempInput.trap_Y = GetKeyboardInput(playerKeyboardConfig.trap_Y);
            tempInput.trap_LT = GetKeyboardInput(playerKeyboardConfig.trap_LT);
            tempInput.trap_RT = GetKeyboardInput(playerKeyboardConfig.trap_RT);
            tempInput.trap_LB = GetKeyboardInput(playerKeyboardConfig.trap_LB);
            tempInput.trap_RB = GetKeyboardInput(playerKeyboardConfig.trap_RB);
            tempInput.anyKey = GetAnyKey();

            // Called last, so tempInput is complete before it is combined with the pad values
            // already in playerInput.
            MixPlayerInputWith(tempInput);
        }
        else
        {
            throw new System.Exception("No player keyboard config object found in InputController.");
        }
    }
}
