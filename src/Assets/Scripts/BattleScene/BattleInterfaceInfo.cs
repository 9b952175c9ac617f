/*
 * Keeps the battle HUD's four action slots in step with the party leader and the board's skill
 * mode. Each frame it first waits until a BoardController is found next to it. It then rebuilds
 * the controller button icons only when the input index, the skill-mode flag or the first-run flag
 * changes. Next it applies the glow index, and finally sets the slot sprites, trap counters and a
 * new glow index through ShowDefault or ShowSkills. The glow index set there is therefore applied
 * on the next frame, before the sprites are set again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleInterfaceInfo : MonoBehaviour {

    [Header("Objetos UI")]
    public Image centralButton;

    public Image skillSlot_A;
    public Image skillSlot_B;
    public Image skillSlot_X;
    public Image skillSlot_Y;

    public Image slot_A_Glow;
    public Image slot_B_Glow;
    public Image slot_X_Glow;

    public Text Counter_A;
    public Text Counter_B;
    public Text Counter_X;

    public GameObject skillsCentralButton;
    public GameObject skillAButton;
    public GameObject skillBButton;
    public GameObject skillXButton;
    public GameObject skillYButton;
    public GameObject itemsCentralButton;
    private GameObject skillsCentralObject;
    private GameObject skillAObject;
    private GameObject skillBObject;
    private GameObject skillXObject;
    private GameObject skillYObject;
    private GameObject itemsCentralObject;

    [Header("General")]
    public Sprite buttonRT;
    public Sprite buttonRTPressed;
    public Sprite guard;
    public Sprite emptySlot;


    [Header("Galina")]
    public Sprite galinaBasicAction_A;
    public Sprite galinaBasicAction_B;
    public Sprite galinaBasicAction_C;
    public Sprite galinaSkill_A_Peon;
    public Sprite galinaSkill_A_Caballo;
    public Sprite galinaSkill_B;
    public Sprite galinaSkill_X;
    public Sprite galinaUltimate;

    [Header("Stalos")]
    public Sprite stalosBasicAction_A;
    public Sprite stalosBasicAction_B;
    public Sprite stalosBasicAction_C;
    public Sprite stalosSkill_A_Peon;
    public Sprite stalosSkill_A_Caballo;
    public Sprite stalosSkill_B;
    public Sprite stalosSkill_X;
    public Sprite stalosUltimate;

    public BoardController board;

    /// <summary>
    /// Input index seen on the last refresh; it is compared each frame with
    /// InputController.current.myInput, so the icons are rebuilt only when it changes.
    /// </summary>
    private int myCurrentInput;
    /// <summary>
    /// False until the first refresh, which forces the icons to be set once even when the other two
    /// cached values already match their defaults of 0 and false.
    /// </summary>
    private bool buttonsInit;
    private bool lastShowSkills;

    private GameObject buttonTest;
    private GameObject[] buttonObjects = new GameObject[6];
    /// <summary>
    /// Which glow overlay is lit: -1 for none, 0 for slot X, 1 for slot A and 2 for slot B,
    /// matching the trap counter order used in ShowDefault.
    /// </summary>
    private int basicActionGlow = -1;

    // Update is called once per frame
    void Update() {

        InputController.PlayerInput playerInput = InputController.current.playerInput;

        if (board != null) {

            if (myCurrentInput != InputController.current.myInput || !buttonsInit || lastShowSkills != board.showSkillsUI)
            {
                myCurrentInput = InputController.current.myInput;
                buttonsInit = true;
                lastShowSkills = board.showSkillsUI;

                // The button mapping does not follow the slot letters. In skill mode, slot A shows
                // Skill_B, B shows Skill_C, X shows Skill_A and Y the ultimate. Outside skill mode
                // the same shuffle applies to the basic actions, with Guard on Y.
                if (board.showSkillsUI) {

                    InputController.current.SetButtonImage("skillsCentralButton", skillsCentralButton, InputController.InputButtonType.SkillMode, false, false);
                    InputController.current.SetButtonImage("skillAButton", skillAButton, InputController.InputButtonType.Skill_B, true, false);
                    InputController.current.SetButtonImage("skillBButton", skillBButton, InputController.InputButtonType.Skill_C, true, false);
                    InputController.current.SetButtonImage("skillXButton", skillXButton, InputController.InputButtonType.Skill_A, true, false);
                    InputController.current.SetButtonImage("skillYButton", skillYButton, InputController.InputButtonType.Ultimate, true, false);

                }
                else
                {

                    InputController.current.SetButtonImage("skillsCentralButton", skillsCentralButton, InputController.InputButtonType.SkillMode, false, false);
                    InputController.current.SetButtonImage("skillAButton", skillAButton, InputController.InputButtonType.BasicAction_B, true, false);
                    InputController.current.SetButtonImage("skillBButton", skillBButton, InputController.InputButtonType.BasicAction_C, true, false);
                    InputController.current.SetButtonImage("skillXButton", skillXButton, InputController.InputButtonType.BasicAction_A, true, false);
                    InputController.current.SetButtonImage("skillYButton", skillYButton, InputController.InputButtonType.Guard, true, false);
                }

                // The items button gets 0.4 for every component of the first Vector3 when the
                // input index is 0, and 1.0 otherwise; the second Vector3 is zero in both cases.
                if (myCurrentInput == 0)
                {
                    InputController.current.SetButtonImage("itemsCentralButton", itemsCentralButton, InputController.InputButtonType.BattleItems, false, false, new Vector3(0.4f, 0.4f, 0.4f), new Vector3(0.0f, 0.0f, 0.0f));

                }
                else
                {
                    InputController.current.SetButtonImage("itemsCentralButton", itemsCentralButton, InputController.InputButtonType.BattleItems, false, false, new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.0f, 0.0f, 0.0f));

                }
            }


            // Toggling Trampas
            if (basicActionGlow != -1) {
                // Each case copies the colour of the glow it will light and hides the other two
                // glows with that colour at alpha 0. It then shows its own glow at alpha 1, so the
                // hidden glows take on the lit one's RGB. Example: trapSelection 2 lights slot B's
                // glow and hides X and A.
                switch (basicActionGlow) {
                    case 0:
                        Color colorX = slot_X_Glow.GetComponent<Image>().color;
                        colorX.a = 0f;

                        slot_A_Glow.GetComponent<Image>().color = colorX;
                        slot_B_Glow.GetComponent<Image>().color = colorX;

                        colorX.a = 1.0f;

                        slot_X_Glow.GetComponent<Image>().color = colorX;
                        break;
                    case 1:
                        Color colorA = slot_A_Glow.GetComponent<Image>().color;
                        colorA.a = 0f;

                        slot_X_Glow.GetComponent<Image>().color = colorA;
                        slot_B_Glow.GetComponent<Image>().color = colorA;

                        colorA.a = 1.0f;

                        slot_A_Glow.GetComponent<Image>().color = colorA;
                        break;
                    case 2:
                        Color colorB = slot_B_Glow.GetComponent<Image>().color;
                        colorB.a = 0f;

                        slot_X_Glow.GetComponent<Image>().color = colorB;
                        slot_A_Glow.GetComponent<Image>().color = colorB;

                        colorB.a = 1.0f;

                        slot_B_Glow.GetComponent<Image>().color = colorB;
                        break;
                }
            }
            else {
                // With no selection, all three glows become transparent and take slot X's RGB.
                Color clearColor = slot_X_Glow.GetComponent<Image>().color;
                clearColor.a = 0f;

                slot_X_Glow.GetComponent<Image>().color = clearColor;
                slot_A_Glow.GetComponent<Image>().color = clearColor;
                slot_B_Glow.GetComponent<Image>().color = clearColor;
            }





            // Runs after the glow step, so a basicActionGlow changed here is only shown on the
            // following frame.
            if (board.showSkillsUI)
            {
                ShowSkills();

            }
            else
                ShowDefault();

        }
        else {
            // While board is null, nothing else in Update runs and Find is repeated every frame
            // until a sibling named Board exists under the same parent.
            if (transform.parent.Find("Board") != null)
                board = transform.parent.Find("Board").GetComponent<BoardController>();
        }
    }

    /// <summary>
    /// Fills the slots for the non-skill mode according to the first party member; a name matching
    /// neither case leaves the slots as they were.
    /// </summary>
    void ShowDefault()
    {
        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":
                skillSlot_A.sprite = galinaBasicAction_B;
                skillSlot_B.sprite = galinaBasicAction_C;
                skillSlot_X.sprite = emptySlot;
                skillSlot_Y.sprite = guard;
                Counter_A.text = string.Empty;
                Counter_B.text = string.Empty;
                Counter_X.text = string.Empty;
                basicActionGlow = -1;
                break;
            // Stalos's slots mirror its trap counters: A shows counter 1, B counter 2 and X
            // counter 0. These are the same indices the glow switch maps to A, B and X.
            case "Stalos":
                skillSlot_A.sprite = stalosBasicAction_B;
                skillSlot_B.sprite = stalosBasicAction_C;
                skillSlot_X.sprite = stalosBasicAction_A;
                skillSlot_Y.sprite = guard;
                StalosController stalosObject = null;
                // The loop does not break, so if several active allies carry the Stalos tag the
                // last one wins; the cast expects the tagged ally to be a StalosController.
                for (int i = 0; i < board.activeAllies.Count; i++) {
                    if (board.activeAllies[i].tag == "Stalos") {
                        stalosObject = (StalosController)board.activeAllies[i];
                    }
                }
                // With no Stalos on the board, the counter texts and basicActionGlow keep whatever
                // they held before.
                if (stalosObject != null) {
                    Counter_A.text = stalosObject.trapsCounter[1].ToString();
                    Counter_B.text = stalosObject.trapsCounter[2].ToString();
                    Counter_X.text = stalosObject.trapsCounter[0].ToString();
                    basicActionGlow = stalosObject.trapSelection;
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Fills the slots for skill mode. The first equipped token picks between the Peon and Caballo
    /// sprite. Galina's chosen skill goes in slot A while Stalos's goes in slot X, and both cases
    /// clear the counters and the glow.
    /// </summary>
    void ShowSkills()
    {
        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Galina":
                if (StatsGameObject.current.galinaStats.equipedTokens[0] == Skill.SkillToken.Peon)
                {
                    skillSlot_A.sprite = galinaSkill_A_Peon;
                }
                else
                {
                    skillSlot_A.sprite = galinaSkill_A_Caballo;
                }
                skillSlot_B.sprite = galinaSkill_B;
                skillSlot_X.sprite = emptySlot;
                skillSlot_Y.sprite = emptySlot;
                Counter_A.text = string.Empty;
                Counter_B.text = string.Empty;
                Counter_X.text = string.Empty;
                basicActionGlow = -1;
                break;
            case "Stalos":
                if (StatsGameObject.current.stalosStats.equipedTokens[0] == Skill.SkillToken.Peon)
                {
                    skillSlot_X.sprite = stalosSkill_A_Peon;
                }
                else
                {
                    skillSlot_X.sprite = stalosSkill_A_Caballo;
                }
                skillSlot_A.sprite = emptySlot;
                skillSlot_B.sprite = emptySlot;
                skillSlot_Y.sprite = emptySlot;
                Counter_A.text = string.Empty;
                Counter_B.text = string.Empty;
                Counter_X.text = string.Empty;
                basicActionGlow = -1;
                break;
            default:
                break;
        }

    }

}
