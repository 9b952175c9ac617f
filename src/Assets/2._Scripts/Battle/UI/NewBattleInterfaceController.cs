/*
 * Drives the battle HUD in a keyboard or gamepad layout, chosen by InputController.myInput, where
 * 0 means keyboard. Start resolves shared objects, picks the layout, loads portraits and sets up
 * the boss health bars, the ultimate bar and the battle item icons. While a board exists and its
 * GCP has not reported victory, Update swaps layouts when the input changes and repaints bars and
 * slots every frame through RefreshKeyboardUI or RefreshGamepadUI. Those call the Show methods,
 * which pick sprites by the first party member and write basicActionGlow; the next frame's refresh
 * reads that value to light one glow. Button prompts are registered with InputController under
 * string keys and removed by key on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most public fields are scene references or sprites set in the inspector. The protected and
/// private fields are filled at runtime by Start, LoadCharacterPortraits and the refresh and Show
/// methods.
/// </summary>
public class NewBattleInterfaceController : MonoBehaviour
{
    /// <summary>
    /// Portrait prefabs are indexed by character: 0 Galina, 1 Stalos, 2 Berani, matching
    /// charactersToLoad. Spawn points are filled left to right in that order, skipping absent
    /// characters.
    /// </summary>
    [Header("General variables")]
    public GameObject[] characterPortraits;
    public Canvas BattleInterfaceCanvas;
    /// <summary>
    /// Indexed by character, not by spawn point, so entry 1 is always the Stalos portrait wherever
    /// it was placed. Start allocates three entries before the first LoadCharacterPortraits call.
    /// </summary>
    protected GameObject[] portraitInstances;
    public GameObject[] portraitSpawnPoints;
    /// <summary>
    /// Can be set in the inspector. Otherwise Start looks for a sibling object named "Board" under
    /// this object's parent. Most of the refresh work is skipped while it is null.
    /// </summary>
    public BoardController board;
    public GameObject gamePadUI;
    public GameObject keyboardUI;
    /// <summary>
    /// Cached from InputController.current in Start; the layout choice reads its myInput every
    /// frame.
    /// </summary>
    protected InputController inputController;
    /// <summary>
    /// The last input mode applied to the layout. Update compares it with myInput so the two UI
    /// roots are toggled only when the mode actually changes.
    /// </summary>
    protected int currentInput;
    /// <summary>
    /// Each of these three is assigned only when that character's portrait is loaded. sController
    /// supplies trap counts, trap selection and trap icons, and bController supplies the aura used
    /// for the glow.
    /// </summary>
    protected GalinaController gController;
    protected StalosController sController;
    protected BeraniController bController;
    /// <summary>
    /// Retry and cancel prompts shown on defeat through ShowRetryButton and cleared by
    /// HideRetryButton.
    /// </summary>
    public GameObject retryBattleButton;
    public GameObject cancelBattleButton;
    /// <summary>
    /// One bar per boss, up to three. Bar n shows bossesToControl[n].
    /// </summary>
    public GameObject bossHealthBar1;
    public GameObject bossHealthBar2;
    public GameObject bossHealthBar3;
    /// <summary>
    /// Built only in Start, and only when the board is a boss fight. It holds the active enemies
    /// flagged as boss, in activeEnemies order.
    /// </summary>
    protected List<CharacterController> bossesToControl;

    [Header("Ultimate Bar")]
    public Image ultimateBar;
    /// <summary>
    /// Read from the ArtisticVariablesController object. When it is null, the ultimate bar stays
    /// hidden and is never filled.
    /// </summary>
    protected Ultimates_Variables ultiVars;
    /// <summary>
    /// The player's battle item inventory under StatsGameObject's PJStats/PlayerBattleItems. It
    /// supplies both the icons and the per-frame counters.
    /// </summary>
    private Inventory battleItems;

    /// <summary>
    /// The gamepad layout uses these four images for the skill row and for the basic-action row.
    /// Which row they show depends on board.showSkillsUI.
    /// </summary>
    public Image skillSlot_A;
    public Image skillSlot_B;
    public Image skillSlot_X;
    public Image skillSlot_Y;

    [Header("Gamepad skills buttons Spawn Points")]
    public GameObject skillsCentralButton;
    public GameObject skillAButton;
    public GameObject skillBButton;
    public GameObject skillXButton;
    public GameObject skillYButton;

    /// <summary>
    /// False until RefreshGamepadUI has registered the gamepad prompts once.
    /// </summary>
    private bool buttonsInit = false;
    /// <summary>
    /// The showSkillsUI value the gamepad prompts were last registered for. A mismatch with the
    /// board triggers re-registration.
    /// </summary>
    private bool lastShowSkills = false; 

    [Header("Gamepad basic actions buttons")]
    public Image slot_A_Glow;
    public Image slot_B_Glow;
    public Image slot_X_Glow;

    /// <summary>
    /// Gamepad counters show Stalos's trap counts. The other characters and the skill row clear
    /// them.
    /// </summary>
    public Text counter_A;
    public Text counter_B;
    public Text counter_X;

    /// <summary>
    /// Keyboard skill row: A, B and X show skills 0, 1 and 2 for Galina and Stalos, and Y shows the
    /// ultimate.
    /// </summary>
    public Image kbSkillSlot_A;
    public Image kbSkillSlot_B;
    public Image kbSkillSlot_X;
    public Image kbSkillSlot_Y;

    [Header("Keyboard basic actions buttons")]
    public Image kbBasicAction_A;
    public Image kbBasicAction_B;
    public Image kbBasicAction_X;
    public Image kbBasicAction_Y;

    /// <summary>
    /// Keyboard glow order: basicActionGlow 0 lights A, 1 lights B and 2 lights X.
    /// </summary>
    public Image kbSlot_A_Glow;
    public Image kbSlot_B_Glow;
    public Image kbSlot_X_Glow;

    /// <summary>
    /// Keyboard counters, filled from trapsCounter indices 0, 1 and 2 for Stalos and cleared
    /// otherwise.
    /// </summary>
    public Text kbCounter_A;
    public Text kbCounter_B;
    public Text kbCounter_X;

    [Header("Gamepad skills buttons Spawn Points")]
    public GameObject kbSkillAButton;
    public GameObject kbSkillBButton;
    public GameObject kbSkillXButton;
    public GameObject kbSkillYButton;

    public GameObject kbBasicActionAButton;
    public GameObject kbBasicActionBButton;
    public GameObject kbBasicActionXButton;
    public GameObject kbBasicActionYButton;
    public GameObject kbBattleItem0Button;
    public GameObject kbBattleItem1Button;
    public GameObject kbBattleItem2Button;
    public GameObject kbBattleItem3Button;

    /// <summary>
    /// Set on the first keyboard refresh that has a board. Keyboard prompts do not depend on
    /// showSkillsUI, so they are registered only once.
    /// </summary>
    protected bool keyboardButtonsSet = false;

    [Header("Basic actions sprites")]
    [Header("General")]
    public Sprite buttonRT;
    public Sprite buttonRTPressed;
    public Sprite guard;
    /// <summary>
    /// Shown in any slot whose action or skill is unavailable, and returned by StalosTrapIcon when
    /// the chosen trap has no ammount left.
    /// </summary>
    public Sprite emptySlot;
    [Header("Galina")]
    public Sprite galinaBasicAction_A;
    public Sprite galinaBasicAction_B;
    public Sprite galinaBasicAction_C;
    public Sprite galinaUltimate;
    /// <summary>
    /// Replaces all three of Galina's basic-action slots while the first active enemy is a wounded
    /// Quivaluin.
    /// </summary>
    public Sprite galinaSyncWithQuivaluin;

    [Header("Stalos")]
    public Sprite stalosBasicAction_A;
    public Sprite stalosBasicAction_B;
    public Sprite stalosBasicAction_C;
    /// <summary>
    /// Trap icons picked by StalosTrapIcon from the weapon's trap type, one per
    /// WeaponItemData.TrapType value it handles.
    /// </summary>
    public Sprite stalosLightningTrapIcon;
    public Sprite stalosWindTrapIcon;
    public Sprite stalosRockTrapIcon;
    public Sprite stalosToxicTrapIcon;
    public Sprite stalosLightTrapIcon;
    public Sprite stalosIceTrapIcon;
    public Sprite stalosFireTrapIcon;
    public Sprite stalosUltimate;

    [Header("Berani")]
    public Sprite beraniBasicAction_A;
    public Sprite beraniBasicAction_B;
    public Sprite beraniBasicAction_C;
    public Sprite beraniUltimate;

    [Header("Tutorial variables")]
    public Text tutorialObjectives;
    public Text tutorialTimer;
    /// <summary>
    /// Track whether the text objects are already active, so the refresh methods call SetActive
    /// only on the first refresh after a hide.
    /// </summary>
    protected bool timerActive;
    protected bool objectivesActive;

    /// <summary>
    /// Which characters take part in the battle, indexed 0 Galina, 1 Stalos, 2 Berani.
    /// LoadCharacterPortraits fills it, and Galina's basic-action slots also read it.
    /// </summary>
    protected bool[] charactersToLoad = new bool[3];
    /// <summary>
    /// Alpha 0 hides an empty battle item slot without disabling it. The opaque white
    /// nonTransparent restores the icon's own colors.
    /// </summary>
    protected Color transparent = new Color(0, 0, 0, 0);
    protected Color nonTransparent = new Color(1,1,1,1);

    [Header("Gamepad UI")]
    public Image[] battleItemsDisplay = new Image[4];
    /// <summary>
    /// Written by the Show methods and read at the start of the next refresh, so the glow lags the
    /// data by one frame. -1, the start value, and any value outside 0..2 hide every glow.
    /// </summary>
    private int basicActionGlow = -1;

    [Header("Keyboard UI")]
    public Image[] kbBattleItemsDisplay = new Image[4];

    /// <summary>
    /// The scene object "BackgroundHelpers", active only while the retry prompt is shown.
    /// </summary>
    private GameObject bhelpersRef;

    /// <summary>
    /// The order matters. portraitInstances must exist before LoadCharacterPortraits, bhelpersRef
    /// must be found before HideRetryButton, and battleItems must be resolved before the item icons
    /// are set.
    /// </summary>
    void Start()
    {
        // Allocated here because LoadCharacterPortraits indexes all three entries and destroys any
        // instance it finds.
        portraitInstances = new GameObject[3];
        inputController = InputController.current;
        currentInput = inputController.myInput;
        // The UI canvas renders through the "Camera_UI" child of the main camera's world object.
        BattleInterfaceCanvas.worldCamera = MainCameraController.mainCam.cam_World.Find("Camera_UI").GetComponent<Camera>();
        battleItems = StatsGameObject.current.gameObject.transform.gameObject.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();

        // Input mode 0 shows the keyboard root and hides the gamepad root. Any other value does
        // the reverse. Update repeats the same rule whenever the mode changes.
        if (inputController.myInput == 0)
        {
            gamePadUI.SetActive(false);
            keyboardUI.SetActive(true);
        }
        else
        {
            gamePadUI.SetActive(true);
            keyboardUI.SetActive(false);
        }

        // Looked up here because HideRetryButton, called next, deactivates it.
        bhelpersRef = GameObject.Find("BackgroundHelpers");
        // The battle starts with the defeat prompts hidden and their texts cleared.
        HideRetryButton();
        // Falls back to a sibling named "Board" when none was assigned. Portraits load only if a
        // board is then available.
        if (board == null && this.transform.parent.Find("Board") != null)
        {
            this.board = this.transform.parent.Find("Board").GetComponent<BoardController>();
        }
        if (board != null)
        {
            LoadCharacterPortraits();
        }
        // The ultimate bar is visible only with ultimate variables, a board, and
        // board.canUseUltimate set to true. Any other combination hides it.
        ultiVars = ArtisticVariablesController.current.GetComponent<Ultimates_Variables>();

        if (ultiVars == null || board == null || board != null && board.canUseUltimate != true)
        {
            ultimateBar.gameObject.SetActive(false);
        }
        else
        {
            ultimateBar.gameObject.SetActive(true);
        }

        // Boss bars are configured only for boss boards; on other boards their inspector state is
        // left as it is.
        if (board != null && board.boss == true)
        {
            // Counts boss enemies and keeps them in order. With two bosses, bars 1 and 2 are shown
            // and bar 3 is hidden. With none, all three are hidden.
            int bossCount = 0;
            this.bossesToControl = new List<CharacterController>();
            for (int i = 0; i < board.activeEnemies.Count; i++)
            {
                if (board.activeEnemies[i].boss == true)
                {
                    bossCount++;

                    this.bossesToControl.Add( board.activeEnemies[i]);

                }
            }
            if (bossCount > 0)
            {
                this.bossHealthBar1.SetActive(true);
            }
            else
            {
                this.bossHealthBar1.SetActive(false);
            }

            if (bossCount > 1)
            {
                this.bossHealthBar2.SetActive(true);
            }
            else
            {
                this.bossHealthBar2.SetActive(false);
            }

            if (bossCount > 2)
            {
                this.bossHealthBar3.SetActive(true);
            }
            else
            {
                this.bossHealthBar3.SetActive(false);
            }
        }

        // Item icons are set once here for both layouts, since only one of them is visible at a
        // time. The counters are refreshed every frame by the refresh methods.
        SetGamepadBattleItems();
        SetKeyboardBattleItems();
    }

    /// <summary>
    /// Nothing is refreshed without a board or after GCP reports victory, so the HUD freezes in its
    /// last state.
    /// </summary>
    void Update()
    {
        if (board != null && board.GCP.victory != true)
        {         
            // Toggles the two layout roots only on a change of mode. The refresh below then
            // targets the newly active layout.
            if (inputController.myInput != currentInput)
            {
                currentInput = inputController.myInput;
                if (inputController.myInput == 0)
                {                   
                    gamePadUI.SetActive(false);
                    keyboardUI.SetActive(true);
                }
                else
                {                   
                    gamePadUI.SetActive(true);
                    keyboardUI.SetActive(false);
                }
            }

            //Boss Health Bar
            if (board.boss && this.bossesToControl != null)
            {
                // Each bar is updated only when a boss exists at its index. Bars beyond the boss
                // count were hidden in Start.
                if (this.bossesToControl.Count > 0)
                {
                    // The bar's "HpBar" child image fills by hp over hpMax, and barColor on
                    // BattleInterface_Variables picks its tint from the same pair.
                    this.bossHealthBar1.transform.Find("HpBar").GetComponent<Image>().fillAmount = this.bossesToControl[0].stats.hp / this.bossesToControl[0].stats.hpMax;
                    this.bossHealthBar1.transform.Find("HpBar").GetComponent<Image>().color = ArtisticVariablesController.current.GetComponent<BattleInterface_Variables>().barColor(this.bossesToControl[0].stats.hp, this.bossesToControl[0].stats.hpMax);
                }
                if (this.bossesToControl.Count > 1)
                {
                    this.bossHealthBar2.transform.Find("HpBar").GetComponent<Image>().fillAmount = this.bossesToControl[1].stats.hp / this.bossesToControl[1].stats.hpMax;
                    this.bossHealthBar2.transform.Find("HpBar").GetComponent<Image>().color = ArtisticVariablesController.current.GetComponent<BattleInterface_Variables>().barColor(this.bossesToControl[1].stats.hp, this.bossesToControl[1].stats.hpMax);

                }
                if (this.bossesToControl.Count > 2)
                {
                    this.bossHealthBar3.transform.Find("HpBar").GetComponent<Image>().fillAmount = this.bossesToControl[2].stats.hp / this.bossesToControl[2].stats.hpMax;
                    this.bossHealthBar3.transform.Find("HpBar").GetComponent<Image>().color = ArtisticVariablesController.current.GetComponent<BattleInterface_Variables>().barColor(this.bossesToControl[2].stats.hp, this.bossesToControl[2].stats.hpMax);
                }
            }


            // Uses the same conditions as the Start check that made the bar visible.
            if (ultiVars != null && board != null && board.canUseUltimate == true)
            { 
                // UltimateBarFillAmmount is on a 0 to 100 scale. For example, 45 becomes a
                // fillAmount of 0.45.
                ultimateBar.fillAmount = ultiVars.UltimateBarFillAmmount / 100f;

            }

            // Only the active layout is repainted: mode 0 refreshes keyboard, and anything else
            // refreshes gamepad.
            if (currentInput == 0)
            {
                RefreshKeyboardUI();
            }
            else
            {
                RefreshGamepadUI();
            }
        }
    }

    /// <summary>
    /// Shows the timer text on its first call after a hide, then only replaces the text. It does
    /// nothing when no timer text is assigned.
    /// </summary>
    public void RefreshTutorialTimer(string time)
    {
        if(tutorialTimer != null)
        {
            if(timerActive == false)
            {
                tutorialTimer.gameObject.SetActive(true);
                timerActive = true;
            }
            tutorialTimer.text = time;
        }
    }

    /// <summary>
    /// Clearing timerActive makes the next RefreshTutorialTimer call activate the text again.
    /// </summary>
    public void HideTutorialTimer()
    {
        if (tutorialTimer != null)
        {
            tutorialTimer.gameObject.SetActive(false);
            timerActive = false;
        }
    }

    /// <summary>
    /// Works like the timer: the objectives text is activated on first use, then only its text
    /// changes.
    /// </summary>
    public void RefreshTutorialObjectives(string objectives)
    {
        if (tutorialObjectives != null)
        {
            if (objectivesActive == false)
            {
                tutorialObjectives.gameObject.SetActive(true);
                objectivesActive = true;
            }
            tutorialObjectives.text = objectives;
        }
    }

    /// <summary>
    /// Resets objectivesActive so a later refresh shows the objectives again.
    /// </summary>
    public void HideTutorialObjectives()
    {
        if (tutorialObjectives != null)
        {
            tutorialObjectives.gameObject.SetActive(false);
            objectivesActive = false;
        }
    }

    /// <summary>
    /// Per-frame keyboard repaint. It registers prompts once, sets the glow from last frame's
    /// basicActionGlow, fills both rows and updates the item counters.
    /// </summary>
    private void RefreshKeyboardUI()
    {
        InputController.PlayerInput input = InputController.current.playerInput;

        if (board != null)
        {
            // These registrations happen once per controller lifetime and are removed by
            // RemoveButtons on destroy.
            if (this.keyboardButtonsSet == false)
            {
                this.keyboardButtonsSet = true;
                // Keyboard skill prompts in row order: A Skill_A, B Skill_B, X Skill_C, Y
                // Ultimate.
                InputController.current.SetButtonImage("kbSkillAButton", kbSkillAButton, InputController.InputButtonType.Skill_A, true, true);
                InputController.current.SetButtonImage("kbSkillBButton", kbSkillBButton, InputController.InputButtonType.Skill_B, true, true);
                InputController.current.SetButtonImage("kbSkillXButton", kbSkillXButton, InputController.InputButtonType.Skill_C, true, true);
                InputController.current.SetButtonImage("kbSkillYButton", kbSkillYButton, InputController.InputButtonType.Ultimate, true, true);

                // Basic-action prompts follow the same order, with Guard on Y.
                InputController.current.SetButtonImage("kbBasicActionAButton", kbBasicActionAButton, InputController.InputButtonType.BasicAction_A, true, false);
                InputController.current.SetButtonImage("kbBasicActionBButton", kbBasicActionBButton, InputController.InputButtonType.BasicAction_B, true, false);
                InputController.current.SetButtonImage("kbBasicActionXButton", kbBasicActionXButton, InputController.InputButtonType.BasicAction_C, true, false);
                InputController.current.SetButtonImage("kbBasicActionYButton", kbBasicActionYButton, InputController.InputButtonType.Guard, true, false);

                // Each of the four item prompts is bound to its own BattleItems input, index for
                // index with kbBattleItemsDisplay.
                InputController.current.SetButtonImage("kbBattleItem0Button", kbBattleItem0Button, InputController.InputButtonType.BattleItems_0, true, false);
                InputController.current.SetButtonImage("kbBattleItem1Button", kbBattleItem1Button, InputController.InputButtonType.BattleItems_1, true, false);
                InputController.current.SetButtonImage("kbBattleItem2Button", kbBattleItem2Button, InputController.InputButtonType.BattleItems_2, true, false);
                InputController.current.SetButtonImage("kbBattleItem3Button", kbBattleItem3Button, InputController.InputButtonType.BattleItems_3, true, false);

            }

            
            // This reads the value written by the Show methods on the previous frame. 0, 1 and 2
            // light A, B and X. The default case cannot be reached because of the range check.
            if (basicActionGlow >= 0 && basicActionGlow < 3)
            {
                switch (basicActionGlow)
                {
                    case 0:
                        this.kbSlot_X_Glow.gameObject.SetActive(false);
                        this.kbSlot_A_Glow.gameObject.SetActive(true);
                        this.kbSlot_B_Glow.gameObject.SetActive(false);
                        break;
                    case 1:
                        this.kbSlot_X_Glow.gameObject.SetActive(false);
                        this.kbSlot_A_Glow.gameObject.SetActive(false);
                        this.kbSlot_B_Glow.gameObject.SetActive(true);
                        break;
                    case 2:
                        this.kbSlot_X_Glow.gameObject.SetActive(true);
                        this.kbSlot_A_Glow.gameObject.SetActive(false);
                        this.kbSlot_B_Glow.gameObject.SetActive(false);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Used for -1 and for any value outside 0..2, such as a Berani aura above 2 on
                // gamepad.
                this.kbSlot_X_Glow.gameObject.SetActive(false);
                this.kbSlot_A_Glow.gameObject.SetActive(false);
                this.kbSlot_B_Glow.gameObject.SetActive(false);
            }

            // The keyboard layout shows both rows at once. The default row runs second, so its
            // glow value overrides the -1 written by the skill row.
            this.ShowKeyboardSkills();
            this.ShowKeyboardDefault();

            // Display index i shows the count of inventory slot i, written to the "Counter" text
            // beside the icon.
            for (int i = 0; i < battleItems.slots.Count; i++)
            {
                this.kbBattleItemsDisplay[i].transform.parent.Find("Counter").GetComponent<Text>().text = battleItems.slots[i].currentAmount.ToString();
            }
        }
        else if(this.transform.parent.Find("Board") != null)
        {
            // Keeps trying the sibling "Board" lookup until a board is found.
            this.board = this.transform.parent.Find("Board").GetComponent<BoardController>();
        }
    }
    /// <summary>
    /// Rebuilds the portrait row from scratch. It expects board to be set because it reads
    /// board.tutorialMode. It is public, so it can be called again to reload portraits.
    /// </summary>
    public void LoadCharacterPortraits()
    {

        // Clears all three flags and destroys old portraits so characters not in the new lineup
        // leave no stale portrait.
        for (int i = 0; i < 3; i++)
        {
            charactersToLoad[i] = false;
            if (portraitInstances[i] != null)
            {
                Destroy(portraitInstances[i]);
            }
            portraitInstances[i] = null;

        }
        // Outside tutorials, the lineup comes from the party's member names. In tutorials it comes
        // from the tags of the board's active allies, skipping null entries.
        if (!board.tutorialMode)
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
                {
                    this.charactersToLoad[0] = true;
                }
                else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
                {
                    this.charactersToLoad[1] = true;
                }
                else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
                {
                    this.charactersToLoad[2] = true;
                }
            }
            // auxIndex packs the portraits into consecutive spawn points. With Stalos and Berani
            // only, Stalos goes to point 0 and Berani to point 1.
            int auxIndex = 0;
            for (int i = 0; i < 3; i++)
            {
                if (this.charactersToLoad[i] == true)
                {
                    // Each portrait is parented to its spawn point and given the board, so its own
                    // controller can read battle state.
                    this.portraitInstances[i] = Instantiate(characterPortraits[i], portraitSpawnPoints[auxIndex].transform);
                    this.portraitInstances[i].GetComponent<PortraitController>().board = board;
                    auxIndex++;

                    // The matching controller is taken from the board child named after the
                    // character, so that child must exist for any character that is present.
                    if (i == 0)
                    {
                        this.gController = this.board.gameObject.transform.Find("Galina").GetComponent<GalinaController>();
                    }
                    else if (i == 1)
                    {
                        this.sController = this.board.gameObject.transform.Find("Stalos").GetComponent<StalosController>();
                    }
                    else if (i == 2)
                    {
                        this.bController = this.board.gameObject.transform.Find("Berani").GetComponent<BeraniController>();
                    }
                }
            }
        }
        else
        {
            // Same selection as above, but driven by ally tags, so tutorial boards can field
            // characters outside the saved party.
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i] != null && board.activeAllies[i].tag == "Galina")
                {
                    this.charactersToLoad[0] = true;
                }
                else if (board.activeAllies[i] != null && board.activeAllies[i].tag == "Stalos")
                {
                    this.charactersToLoad[1] = true;
                }
                else if (board.activeAllies[i] != null && board.activeAllies[i].tag == "Berani")
                {
                    this.charactersToLoad[2] = true;
                }
            }
            // Placement and controller lookup are the same as in the non-tutorial branch.
            int auxIndex = 0; for (int i = 0; i < 3; i++)
            {
                if (this.charactersToLoad[i] == true)
                {
                    this.portraitInstances[i] = Instantiate(characterPortraits[i], portraitSpawnPoints[auxIndex].transform);
                    this.portraitInstances[i].GetComponent<PortraitController>().board = board;
                    auxIndex++;

                    if (i == 0)
                    {
                        this.gController = this.board.gameObject.transform.Find("Galina").GetComponent<GalinaController>();
                    }
                    else if (i == 1)
                    {
                        this.sController = this.board.gameObject.transform.Find("Stalos").GetComponent<StalosController>();
                    }
                    else if (i == 2)
                    {
                        this.bController = this.board.gameObject.transform.Find("Berani").GetComponent<BeraniController>();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-frame gamepad repaint. The same four slots show either skills or basic actions, chosen
    /// by board.showSkillsUI, and prompts are re-registered when that choice changes.
    /// </summary>
    private void RefreshGamepadUI()
    {
        InputController.PlayerInput input = InputController.current.playerInput;

        if (board != null)
        {
            // For example, when showSkillsUI turns from false to true, lastShowSkills no longer
            // matches, so the prompts switch to the skill set and lastShowSkills becomes true.
            // Later frames then skip this block until the next toggle.
            if (this.buttonsInit == false || lastShowSkills != board.showSkillsUI)
            {
                this.buttonsInit = true;
                this.lastShowSkills = board.showSkillsUI;
                if (board.showSkillsUI == true)
                {
                    // The central SkillMode prompt stays the same in both modes. It is
                    // re-registered together with the others.
                    InputController.current.SetButtonImage("skillsCentralButton", skillsCentralButton, InputController.InputButtonType.SkillMode, false, false);

                    // The slots map as X to Skill_A, A to Skill_B, B to Skill_C and Y to Ultimate.
                    // This matches ShowGamepadSkills, which puts skill 0 on X.
                    InputController.current.SetButtonImage("skillAButton", skillAButton, InputController.InputButtonType.Skill_B, true, false);
                    InputController.current.SetButtonImage("skillBButton", skillBButton, InputController.InputButtonType.Skill_C, true, false);
                    InputController.current.SetButtonImage("skillXButton", skillXButton, InputController.InputButtonType.Skill_A, true, false);
                    InputController.current.SetButtonImage("skillYButton", skillYButton, InputController.InputButtonType.Ultimate, true, false);

                }
                else
                {
                    InputController.current.SetButtonImage("skillsCentralButton", skillsCentralButton, InputController.InputButtonType.SkillMode, false, false);

                    // In default mode the slots map as X to BasicAction_A, A to BasicAction_B, B
                    // to BasicAction_C and Y to Guard. This matches the glow order 0 X, 1 A, 2 B.
                    InputController.current.SetButtonImage("skillAButton", skillAButton, InputController.InputButtonType.BasicAction_B, true, false);
                    InputController.current.SetButtonImage("skillBButton", skillBButton, InputController.InputButtonType.BasicAction_C, true, false);
                    InputController.current.SetButtonImage("skillXButton", skillXButton, InputController.InputButtonType.BasicAction_A, true, false);
                    InputController.current.SetButtonImage("skillYButton", skillYButton, InputController.InputButtonType.Guard, true, false);

                }
            }

            // This uses the previous frame's basicActionGlow with the gamepad order: 0 lights X, 1
            // lights A and 2 lights B.
            if (basicActionGlow >= 0 && basicActionGlow < 3)
            {
                switch (basicActionGlow)
                {
                    case 0:
                        this.slot_X_Glow.gameObject.SetActive(true);
                        this.slot_A_Glow.gameObject.SetActive(false);
                        this.slot_B_Glow.gameObject.SetActive(false);
                        break;
                    case 1:
                        this.slot_X_Glow.gameObject.SetActive(false);
                        this.slot_A_Glow.gameObject.SetActive(true);
                        this.slot_B_Glow.gameObject.SetActive(false);
                        break;
                    case 2:
                        this.slot_X_Glow.gameObject.SetActive(false);
                        this.slot_A_Glow.gameObject.SetActive(false);
                        this.slot_B_Glow.gameObject.SetActive(true);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                this.slot_X_Glow.gameObject.SetActive(false);
                this.slot_A_Glow.gameObject.SetActive(false);
                this.slot_B_Glow.gameObject.SetActive(false);
            }

            // Only one row is filled per frame, and whichever Show method runs decides the next
            // glow value.
            if (board.showSkillsUI == true)
            {
                this.ShowGamepadSkills();
            }
            else
            {
                this.ShowGamepadDefault();
            }

            // Counters are updated every frame, index for index with the inventory slots.
            for (int i = 0; i < battleItems.slots.Count; i++)
            {
                this.battleItemsDisplay[i].transform.parent.Find("Counter").GetComponent<Text>().text = battleItems.slots[i].currentAmount.ToString();
            }
        }
        else if (this.transform.parent.Find("Board") != null)
        {
            this.board = this.transform.parent.Find("Board").GetComponent<BoardController>();
        }
    }

    /// <summary>
    /// Sets each keyboard item icon and its "Color" child to the slot's item icon at full opacity.
    /// Empty slots turn both images fully transparent and keep the old sprite.
    /// </summary>
    public void SetKeyboardBattleItems()
    {
        for (int i = 0; i < this.kbBattleItemsDisplay.Length; i++)
        {
            // When the inventory has no slots at all, every display is hidden. Otherwise display i
            // reads slot i.
            if (this.battleItems.slots.Count > 0 && this.battleItems.slots[i].data != null)
            {
                this.kbBattleItemsDisplay[i].sprite = this.battleItems.slots[i].data.icon;
                this.kbBattleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().sprite = this.battleItems.slots[i].data.icon;
                this.kbBattleItemsDisplay[i].color = nonTransparent;
                this.kbBattleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().color = nonTransparent;
            }
            else
            {
                this.kbBattleItemsDisplay[i].color = transparent;
                this.kbBattleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().color = transparent;
            }
        }
    }

    /// <summary>
    /// Gamepad twin of SetKeyboardBattleItems, with the same transparency rule for empty slots.
    /// </summary>
    public void SetGamepadBattleItems()
    {
        for (int i = 0; i < this.battleItemsDisplay.Length; i++)
        {
            if(this.battleItems.slots.Count > 0 && this.battleItems.slots[i].data != null)
            {
                this.battleItemsDisplay[i].sprite = this.battleItems.slots[i].data.icon;
                this.battleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().sprite = this.battleItems.slots[i].data.icon;
                this.battleItemsDisplay[i].color = nonTransparent;
                this.battleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().color = nonTransparent;
            }
            else
            {
                this.battleItemsDisplay[i].color = transparent;
                this.battleItemsDisplay[i].transform.Find("Color").GetComponent<Image>().color = transparent;
            }
        }
    }

    /// <summary>
    /// Fills the gamepad basic-action row for whichever character is first in the party. The slots
    /// are X, A and B for actions A to C, plus guard on Y.
    /// </summary>
    private void ShowGamepadDefault()
    {

        // Only the three known names change anything. Any other first member leaves the slots and
        // the glow as they were.
        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":

                //Check for Quivaluin's Additional Skils.-------------------
                if (board.boss && board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0] != null && board.activeEnemies[0].tag == "Quivaluin" &&
                    ((QuivaluinController)board.activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Wounded)
                {
                    // This runs in a boss fight when the first active enemy is tagged "Quivaluin"
                    // and in Wounded mode. The cast depends on that tag, and all three basic slots
                    // show the sync sprite.
                    this.skillSlot_X.sprite = this.galinaSyncWithQuivaluin;
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;
                    this.skillSlot_A.sprite = this.galinaSyncWithQuivaluin;
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;

                    this.skillSlot_B.sprite = this.galinaSyncWithQuivaluin;
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;
                }
                else // Normal Behaviour------------------------------------
                {
                    // Each of Galina's actions is shown only when the matching character is in the
                    // battle: index 0 drives X, 1 drives A and 2 drives B. With Galina and Berani,
                    // X shows action A, A is empty and B shows action C.
                    if (charactersToLoad != null && charactersToLoad[0] == true)
                    {
                        this.skillSlot_X.sprite = this.galinaBasicAction_A;
                        this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_A;
                    }
                    else
                    {
                        this.skillSlot_X.sprite = this.emptySlot;
                        this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (charactersToLoad != null && charactersToLoad[1] == true)
                    {
                        this.skillSlot_A.sprite = this.galinaBasicAction_B;
                        this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_B;
                    }
                    else
                    {
                        this.skillSlot_A.sprite = this.emptySlot;
                        this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (charactersToLoad != null && charactersToLoad[2] == true)
                    {
                        this.skillSlot_B.sprite = this.galinaBasicAction_C;
                        this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_C;
                    }
                    else
                    {
                        this.skillSlot_B.sprite = this.emptySlot;
                        this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                }
                // Guard is always on Y. Galina has no counters or glow, so these are cleared.
                this.skillSlot_Y.sprite = this.guard;
                this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;
                this.counter_A.text = "";
                this.counter_B.text = "";
                this.counter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Stalos":
                // Trap slot 0 goes on X, slot 1 on A and slot 2 on B, so trapSelection can be used
                // directly as the gamepad glow index.
                this.skillSlot_A.sprite = this.StalosTrapIcon(1);
                this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(1);
                this.skillSlot_B.sprite = this.StalosTrapIcon(2);
                this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(2);
                this.skillSlot_X.sprite = this.StalosTrapIcon(0);
                this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(0);
                this.skillSlot_Y.sprite = this.guard;
                this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;

                // Counters and glow update only when sController exists and has trap counts.
                // Otherwise the previous texts and glow remain.
                if (sController != null && sController.trapsCounter != null && sController.trapsCounter.Length > 0)
                {
                    this.counter_A.text = sController.trapsCounter[1].ToString();
                    this.counter_B.text = sController.trapsCounter[2].ToString();
                    this.counter_X.text = sController.trapsCounter[0].ToString();
                    this.basicActionGlow = sController.trapSelection;
                }

                break;
            case "Berani":
                // Berani's actions A, B and C go on X, A and B, in the same order as Galina's.
                this.skillSlot_A.sprite = this.beraniBasicAction_B;
                this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_B;
                this.skillSlot_B.sprite = this.beraniBasicAction_C;
                this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_C;
                this.skillSlot_X.sprite = this.beraniBasicAction_A;
                this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_A;
                this.skillSlot_Y.sprite = this.guard;
                this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;
                this.counter_A.text = "";
                this.counter_B.text = "";
                this.counter_X.text = "";
                // currentAura is used as the glow index. Values above 2 make the refresh hide
                // every glow.
                if (bController != null)
                {
                    this.basicActionGlow = (int)bController.currentAura;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Keyboard counterpart of ShowGamepadDefault: actions A to C sit on A, B and X, and guard is
    /// on Y.
    /// </summary>
    private void ShowKeyboardDefault()
    {

        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":
                //Check for Quivaluin's Additional Skils.-------------------
                if (board.boss && board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0] != null && board.activeEnemies[0].tag == "Quivaluin" &&
                    ((QuivaluinController)board.activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Wounded)
                {
                    // The same wounded Quivaluin test as the gamepad version, here covering the
                    // keyboard A, B and X slots.
                    this.kbBasicAction_X.sprite = this.galinaSyncWithQuivaluin;
                    this.kbBasicAction_X.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;
                    this.kbBasicAction_A.sprite = this.galinaSyncWithQuivaluin;
                    this.kbBasicAction_A.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;

                    this.kbBasicAction_B.sprite = this.galinaSyncWithQuivaluin;
                    this.kbBasicAction_B.transform.Find("Color").GetComponent<Image>().sprite = this.galinaSyncWithQuivaluin;
                }
                else // Normal Behaviour------------------------------------
                {
                    // The slot-to-character mapping is rearranged for the keyboard order: X checks
                    // index 2, A index 0 and B index 1. Each still pairs action n with character
                    // n.
                    if (charactersToLoad != null && charactersToLoad[2] == true)
                    {
                        this.kbBasicAction_X.sprite = this.galinaBasicAction_C;
                        this.kbBasicAction_X.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_C;
                    }
                    else
                    {
                        this.kbBasicAction_X.sprite = this.emptySlot;
                        this.kbBasicAction_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (charactersToLoad != null && charactersToLoad[0] == true)
                    {
                        this.kbBasicAction_A.sprite = this.galinaBasicAction_A;
                        this.kbBasicAction_A.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_A;
                    }
                    else
                    {
                        this.kbBasicAction_A.sprite = this.emptySlot;
                        this.kbBasicAction_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (charactersToLoad != null && charactersToLoad[1] == true)
                    {
                        this.kbBasicAction_B.sprite = this.galinaBasicAction_B;
                        this.kbBasicAction_B.transform.Find("Color").GetComponent<Image>().sprite = this.galinaBasicAction_B;
                    }
                    else
                    {
                        this.kbBasicAction_B.sprite = this.emptySlot;
                        this.kbBasicAction_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                }
                this.kbBasicAction_Y.sprite = this.guard;
                this.kbBasicAction_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;
                this.kbCounter_A.text = "";
                this.kbCounter_B.text = "";
                this.kbCounter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Stalos":
                // Trap slots 0, 1 and 2 go on A, B and X, matching the keyboard glow order.
                this.kbBasicAction_A.sprite = this.StalosTrapIcon(0);
                this.kbBasicAction_A.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(0);
                this.kbBasicAction_B.sprite = this.StalosTrapIcon(1);
                this.kbBasicAction_B.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(1);
                this.kbBasicAction_X.sprite = this.StalosTrapIcon(2);
                this.kbBasicAction_X.transform.Find("Color").GetComponent<Image>().sprite = this.StalosTrapIcon(2);
                this.kbBasicAction_Y.sprite = this.guard;
                this.kbBasicAction_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;
                if (sController != null && sController.trapsCounter != null && sController.trapsCounter.Length > 0)
                {
                    // Counters read indices 0 to 2 in the same order as the icons above. The glow
                    // follows trapSelection.
                    this.kbCounter_A.text = sController.trapsCounter[0].ToString();
                    this.kbCounter_B.text = sController.trapsCounter[1].ToString();
                    this.kbCounter_X.text = sController.trapsCounter[2].ToString();
                    this.basicActionGlow = sController.trapSelection;
                }

                break;
            case "Berani":
                // Berani's actions A, B and C go on keyboard A, B and X.
                this.kbBasicAction_A.sprite = this.beraniBasicAction_A;
                this.kbBasicAction_A.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_A;
                this.kbBasicAction_B.sprite = this.beraniBasicAction_B;
                this.kbBasicAction_B.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_B;
                this.kbBasicAction_X.sprite = this.beraniBasicAction_C;
                this.kbBasicAction_X.transform.Find("Color").GetComponent<Image>().sprite = this.beraniBasicAction_C;
                this.kbBasicAction_Y.sprite = this.guard;
                this.kbBasicAction_Y.transform.Find("Color").GetComponent<Image>().sprite = this.guard;
                this.kbCounter_A.text = "";
                this.kbCounter_B.text = "";
                this.kbCounter_X.text = "";
                if (bController != null)
                {
                    // Unlike the gamepad version, aura values above 2 are turned into -1 here.
                    // Both versions end with no glow lit.
                    int basicActionIndex = (int)bController.currentAura;
                    if (basicActionIndex > 2)
                    {
                        this.basicActionGlow = -1;
                    }
                    else
                    {
                        this.basicActionGlow = basicActionIndex;

                    }
                }
                break;
            default:
                break;
        }
    }
    
    /// <summary>
    /// Fills the gamepad skill row for the first party member. For each of three skills it finds
    /// the tier of the equipped token, then shows that tier's icon if the tree has it unlocked. Y
    /// shows the ultimate.
    /// </summary>
    private void ShowGamepadSkills()
    {

        // The tier stays 0 for any skill whose equipped token is not found among its possible
        // tokens.
        int[] skillTierIndex = { 0, 0, 0 };

        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":

                //Check for Quivaluin's Additional Skils.-------------------
                if (board.boss && board.activeEnemies != null && board.activeEnemies.Count > 0 && board.activeEnemies[0] != null && board.activeEnemies[0].tag == "Quivaluin" && 
                    ((QuivaluinController)board.activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Wounded)
                {
                    // While the first enemy is a wounded Quivaluin, all four slots, the ultimate
                    // slot included, show icon 0 of Galina's first skill description.
                    Sprite syncIcon = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[0];

                    this.skillSlot_X.sprite = syncIcon;
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                    this.skillSlot_A.sprite = syncIcon;
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;

                    this.skillSlot_B.sprite = syncIcon;
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;

                    this.skillSlot_Y.sprite = syncIcon;
                    this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                }
                else // Normal Behaviour------------------------------------
                {
                    //get each skill's level
                    for (int i = 0; i < 3; i++)
                    {
                        // Scans each skill's possible tokens for the one equipped in that skill's
                        // slot, and a later match overwrites an earlier one. If tokens t0, t1, t2
                        // are listed and t2 is equipped, the tier is 2.
                        for (int j = 0; j < StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                        {
                            if (StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.galinaStats.equipedTokens[i])
                            {
                                skillTierIndex[i] = j;
                            }
                        }
                    }

                    // branch0, branch1 and branch2 hold the unlocks for skills 0, 1 and 2, indexed
                    // by tier. A locked tier shows the empty slot sprite even when a token is
                    // equipped.
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                    {
                        this.skillSlot_X.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                        this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    }
                    else
                    {
                        this.skillSlot_X.sprite = this.emptySlot;
                        this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                    {
                        this.skillSlot_A.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                        this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    }
                    else
                    {
                        this.skillSlot_A.sprite = this.emptySlot;
                        this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                    {
                        this.skillSlot_B.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                        this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    }
                    else
                    {
                        this.skillSlot_B.sprite = this.emptySlot;
                        this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    // The ultimate slot uses the character's own ultimate sprite once the tree
                    // reports it unlocked, and the empty slot otherwise.
                    if (StatsGameObject.current.galinaStats.tree.UltimateUnlocked() == true)
                    {
                        this.skillSlot_Y.sprite = this.galinaUltimate;
                        this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.galinaUltimate;
                    }
                    else
                    {
                        this.skillSlot_Y.sprite = this.emptySlot;
                        this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                }
                // The skill row has no counters or glow.
                this.counter_A.text = "";
                this.counter_B.text = "";
                this.counter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Stalos":


                //get each skill's level
                for (int i = 0; i < 3; i++)
                {
                    // Same tier lookup as Galina's, using the stalosStats data.
                    for (int j = 0; j < StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                    {
                        if (StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.stalosStats.equipedTokens[i])
                        {
                            skillTierIndex[i] = j;
                        }
                    }
                }

                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                {
                    this.skillSlot_X.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                }
                else
                {
                    this.skillSlot_X.sprite = this.emptySlot;
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                {
                    this.skillSlot_A.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                }
                else
                {
                    this.skillSlot_A.sprite = this.emptySlot;
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                {
                    this.skillSlot_B.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                }
                else
                {
                    this.skillSlot_B.sprite = this.emptySlot;
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.UltimateUnlocked() == true)
                {
                    this.skillSlot_Y.sprite = this.stalosUltimate;
                    this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.stalosUltimate;
                }
                else
                {
                    this.skillSlot_Y.sprite = this.emptySlot;
                    this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }

                this.counter_A.text = "";
                this.counter_B.text = "";
                this.counter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Berani":
                //get each skill's level
                for (int i = 0; i < 3; i++)
                {
                    // Same tier lookup, using the beraniStats data.
                    for (int j = 0; j < StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                    {
                        if (StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.beraniStats.equipedTokens[i])
                        {
                            skillTierIndex[i] = j;
                        }
                    }
                }

                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                {
                    this.skillSlot_X.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                }
                else
                {
                    this.skillSlot_X.sprite = this.emptySlot;
                    this.skillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                // For Berani, slot A shows skill 2 and slot B shows skill 1. This is the reverse
                // of Galina and Stalos, and each slot is paired with its own branch.
                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                {
                    this.skillSlot_A.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                }
                else
                {
                    this.skillSlot_A.sprite = this.emptySlot;
                    this.skillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                {
                    this.skillSlot_B.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                }
                else
                {
                    this.skillSlot_B.sprite = this.emptySlot;
                    this.skillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.beraniStats.tree.UltimateUnlocked() == true)
                {
                    this.skillSlot_Y.sprite = this.beraniUltimate;
                    this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.beraniUltimate;
                }
                else
                {
                    this.skillSlot_Y.sprite = this.emptySlot;
                    this.skillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                this.counter_A.text = "";
                this.counter_B.text = "";
                this.counter_X.text = "";
                this.basicActionGlow = -1;

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Keyboard counterpart of ShowGamepadSkills, with skills on A, B and X and the ultimate on Y.
    /// It runs every keyboard frame alongside ShowKeyboardDefault.
    /// </summary>
    private void ShowKeyboardSkills()
    {

        int[] skillTierIndex = { 0, 0, 0 };

        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":
                //Check for Quivaluin's Additional Skils.-------------------
                if (board.boss && board.activeEnemies !=null&&  board.activeEnemies.Count > 0 && board.activeEnemies[0] != null && board.activeEnemies[0].tag == "Quivaluin" &&
                    ((QuivaluinController)board.activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Wounded)
                {
                    // While the first enemy is a wounded Quivaluin, all four keyboard skill slots
                    // show icon 0 of Galina's first skill description.
                    Sprite syncIcon = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[0];

                    this.kbSkillSlot_A.sprite = syncIcon;
                    this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                    this.kbSkillSlot_B.sprite = syncIcon;
                    this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                    this.kbSkillSlot_X.sprite = syncIcon;
                    this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                    this.kbSkillSlot_Y.sprite = syncIcon;
                    this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = syncIcon;
                }
                else // Normal Behaviour------------------------------------
                {
                    //get each skill's level
                    for (int i = 0; i < 3; i++)
                    {
                        // Tier lookup as in the gamepad version; a skill with no matching token
                        // keeps tier 0.
                        for (int j = 0; j < StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                        {
                            if (StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.galinaStats.equipedTokens[i])
                            {
                                skillTierIndex[i] = j;
                            }
                        }
                    }

                    // Keyboard A, B and X take skills 0, 1 and 2, each gated by its own branch at
                    // the found tier.
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                    {
                        this.kbSkillSlot_A.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                        this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    }
                    else
                    {
                        this.kbSkillSlot_A.sprite = this.emptySlot;
                        this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                    {
                        this.kbSkillSlot_B.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                        this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    }
                    else
                    {
                        this.kbSkillSlot_B.sprite = this.emptySlot;
                        this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (StatsGameObject.current.galinaStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                    {
                        this.kbSkillSlot_X.sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                        this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.galinaStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    }
                    else
                    {
                        this.kbSkillSlot_X.sprite = this.emptySlot;
                        this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                    if (StatsGameObject.current.galinaStats.tree.UltimateUnlocked() == true)
                    {
                        this.kbSkillSlot_Y.sprite = this.galinaUltimate;
                        this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.galinaUltimate;
                    }
                    else
                    {
                        this.kbSkillSlot_Y.sprite = this.emptySlot;
                        this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                    }
                }
                this.kbCounter_A.text = "";
                this.kbCounter_B.text = "";
                this.kbCounter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Stalos":
                //get each skill's level
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                    {
                        if (StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.stalosStats.equipedTokens[i])
                        {
                            skillTierIndex[i] = j;
                        }
                    }
                }

                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                {
                    this.kbSkillSlot_A.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                }
                else
                {
                    this.kbSkillSlot_A.sprite = this.emptySlot;
                    this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                {
                    this.kbSkillSlot_B.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                }
                else
                {
                    this.kbSkillSlot_B.sprite = this.emptySlot;
                    this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                {
                    this.kbSkillSlot_X.sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.stalosStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                }
                else
                {
                    this.kbSkillSlot_X.sprite = this.emptySlot;
                    this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.stalosStats.tree.UltimateUnlocked() == true)
                {
                    this.kbSkillSlot_Y.sprite = this.stalosUltimate;
                    this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.stalosUltimate;
                }
                else
                {
                    this.kbSkillSlot_Y.sprite = this.emptySlot;
                    this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                this.kbCounter_A.text = "";
                this.kbCounter_B.text = "";
                this.kbCounter_X.text = "";
                this.basicActionGlow = -1;

                break;
            case "Berani":
                //get each skill's level
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[i].possibleTokens.Length; j++)
                    {
                        if (StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[i].possibleTokens[j] == StatsGameObject.current.beraniStats.equipedTokens[i])
                        {
                            skillTierIndex[i] = j;
                        }
                    }
                }

                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch0[skillTierIndex[0]] == true)
                {
                    this.kbSkillSlot_A.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                    this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[0].icon[skillTierIndex[0]];
                }
                else
                {
                    this.kbSkillSlot_A.sprite = this.emptySlot;
                    this.kbSkillSlot_A.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                // For Berani, keyboard B shows skill 2 and X shows skill 1, mirroring the gamepad
                // swap.
                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch2[skillTierIndex[2]] == true)
                {
                    this.kbSkillSlot_B.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                    this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[2].icon[skillTierIndex[2]];
                }
                else
                {
                    this.kbSkillSlot_B.sprite = this.emptySlot;
                    this.kbSkillSlot_B.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.beraniStats.tree.unlockedSkills.branch1[skillTierIndex[1]] == true)
                {
                    this.kbSkillSlot_X.sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                    this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = StatsGameObject.current.beraniStats.characterSkillData.skillsDescriptions[1].icon[skillTierIndex[1]];
                }
                else
                {
                    this.kbSkillSlot_X.sprite = this.emptySlot;
                    this.kbSkillSlot_X.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                if (StatsGameObject.current.beraniStats.tree.UltimateUnlocked() == true)
                {
                    this.kbSkillSlot_Y.sprite = this.beraniUltimate;
                    this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.beraniUltimate;
                }
                else
                {
                    this.kbSkillSlot_Y.sprite = this.emptySlot;
                    this.kbSkillSlot_Y.transform.Find("Color").GetComponent<Image>().sprite = this.emptySlot;
                }
                this.kbCounter_A.text = "";
                this.kbCounter_B.text = "";
                this.kbCounter_X.text = "";
                this.basicActionGlow = -1;

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Maps basic action 0, 1 or 2 to the equipped weapon's trap 1, 2 or 3 and returns that trap
    /// type's icon. It returns emptySlot when that trap has no ammount left or the action number is
    /// out of range.
    /// </summary>
    private Sprite StalosTrapIcon(int basicAction)
    {
        // A placeholder only. The type is read just when a trap is selected.
        WeaponItemData.TrapType spriteType = WeaponItemData.TrapType.Lightning;
        bool selected = false;
        Sprite auxSprite = null;

        // Without a Stalos controller, its stats or an equipped weapon, the method returns null
        // rather than emptySlot.
        if (sController != null && sController.stats != null && sController.stats.equipedWeapon != null)
        {
            // For example, basicAction 1 with trap2Ammount 3 and trap2Type Ice returns
            // stalosIceTrapIcon. If trap2Ammount is 0, it returns emptySlot.
            switch (basicAction)
            {
                case 0:
                    if (sController.stats.equipedWeapon.trap1Ammount > 0)
                    {
                        spriteType = sController.stats.equipedWeapon.trap1Type;
                        selected = true;
                    }
                    break;
                case 1:
                    if (sController.stats.equipedWeapon.trap2Ammount > 0)
                    {
                        spriteType = sController.stats.equipedWeapon.trap2Type;
                        selected = true;
                    }
                    break;
                case 2:
                    if (sController.stats.equipedWeapon.trap3Ammount > 0)
                    {
                        spriteType = sController.stats.equipedWeapon.trap3Type;
                        selected = true;
                    }
                    break;

            }

            if (selected)
            {
                switch (spriteType)
                {
                    case WeaponItemData.TrapType.Lightning:
                        auxSprite = stalosLightningTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Wind:
                        auxSprite = stalosWindTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Rock:
                        auxSprite = stalosRockTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Toxic:
                        auxSprite = stalosToxicTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Light:
                        auxSprite = stalosLightTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Ice:
                        auxSprite = stalosIceTrapIcon;
                        break;
                    case WeaponItemData.TrapType.Fire:
                        auxSprite = stalosFireTrapIcon;
                        break;
                    // A trap type not listed here leaves the result null.
                    default:
                        break;
                }
            }
            else
            {
                auxSprite = this.emptySlot;
            }
        }
        return auxSprite;
    }

    /// <summary>
    /// Shows the defeat prompts with localized labels, activates the background helpers and
    /// registers the retry and cancel button images.
    /// </summary>
    public void ShowRetryButton()
    {
        // These English labels are used when InterfaceInfo has no entry for the code.
        string retryText = "RETRY";
        string cancelText = "CANCEL";
        // codeArray and textArray are parallel lists. Text i belongs to code i, and a later
        // duplicate code overwrites an earlier one.
        for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++)
        {
            if ("BTL_BTN_RETRY".Equals(InterfaceInfo.current.codeArray[i]))
            {
                retryText = InterfaceInfo.current.textArray[i];
            }
            else if ("BTL_BTN_CANCEL".Equals(InterfaceInfo.current.codeArray[i]))
            {
                cancelText = InterfaceInfo.current.textArray[i];
            }
        }
        bhelpersRef.SetActive(true);
        // Retry is bound to WorldAction and cancel to WorldSkill, each under its own key, which
        // HideRetryButton later removes.
        InputController.current.SetButtonImage("BattleDefeatRetryButton", this.retryBattleButton, InputController.InputButtonType.WorldAction, false, true);
        this.retryBattleButton.transform.Find("Text").GetComponent<Text>().text = retryText;
        InputController.current.SetButtonImage("BattleDefeatCancelButton", this.cancelBattleButton, InputController.InputButtonType.WorldSkill, false, true);
        this.cancelBattleButton.transform.Find("Text").GetComponent<Text>().text = cancelText;
    }

    /// <summary>
    /// Reverses ShowRetryButton: it hides the helpers, removes both registrations and clears the
    /// labels. Start calls it, so bhelpersRef must already be found.
    /// </summary>
    public void HideRetryButton()
    {
        bhelpersRef.SetActive(false);
        InputController.current.RemoveButtonImage("BattleDefeatRetryButton");
        this.retryBattleButton.transform.Find("Text").GetComponent<Text>().text = "";
        InputController.current.RemoveButtonImage("BattleDefeatCancelButton");
        this.cancelBattleButton.transform.Find("Text").GetComponent<Text>().text = "";
    }

    /// <summary>
    /// Removes every registration this controller makes during battle, by the names used in the two
    /// refresh methods. The retry and cancel keys are removed by HideRetryButton instead.
    /// </summary>
    protected void RemoveButtons()
    {

        InputController.current.RemoveAllButtonImagesContaining("skillsCentralButton");
        InputController.current.RemoveAllButtonImagesContaining("skillAButton");
        InputController.current.RemoveAllButtonImagesContaining("skillBButton");
        InputController.current.RemoveAllButtonImagesContaining("skillXButton");
        InputController.current.RemoveAllButtonImagesContaining("skillYButton");

        InputController.current.RemoveAllButtonImagesContaining("kbSkillAButton");
        InputController.current.RemoveAllButtonImagesContaining("kbSkillBButton");
        InputController.current.RemoveAllButtonImagesContaining("kbSkillXButton");
        InputController.current.RemoveAllButtonImagesContaining("kbSkillYButton");

        InputController.current.RemoveAllButtonImagesContaining("kbBattleItem0Button");
        InputController.current.RemoveAllButtonImagesContaining("kbBattleItem1Button");
        InputController.current.RemoveAllButtonImagesContaining("kbBattleItem2Button");
        InputController.current.RemoveAllButtonImagesContaining("kbBattleItem3Button");

        InputController.current.RemoveAllButtonImagesContaining("kbBasicActionAButton");
        InputController.current.RemoveAllButtonImagesContaining("kbBasicActionBButton");
        InputController.current.RemoveAllButtonImagesContaining("kbBasicActionXButton");
        InputController.current.RemoveAllButtonImagesContaining("kbBasicActionYButton");
    }

    /// <summary>
    /// Runs when the HUD is destroyed, so InputController drops the prompt images registered under
    /// this controller's names.
    /// </summary>
    public void OnDestroy()
    {
        RemoveButtons();
    }
}
