/*
 * Runs the skills page of an in-game menu as one state of a menu state machine, letting the
 * current party leader inspect three skill branches, view passives, and choose which skill token
 * each skill uses. OnStateEnter finds the UI objects, builds a per-character table of equipped
 * token positions, and sets up button prompts. OnStateUpdate then redraws icons, applies a
 * navigation cooldown, and handles the select, back and change-character buttons each frame.
 * Equipping and unequipping adjusts the equiped counters on skill-token inventory slots and
 * mirrors the choice in tokensStorage. ShowSkillInfo picks the stats for the leader at the front
 * of the party, so it must run before anything that reads stats.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Xml.Serialization;

public class MenuStateSkills : GameState
{
    /// <summary>
    /// One entry per skill row: the skill icon, its token badge and its passive icon, filled in
    /// OnStateEnter from the rows named "Skill (0)" to "Skill (2)".
    /// </summary>
    public Image[] skill = new Image[3];
    public Image[] token = new Image[3];
    public Image[] passive = new Image[3];
    /// <summary>
    /// The icons and counters of up to four token choices shown beside the selected skill in token
    /// mode. They are rebuilt when token mode opens, and entries past the skill's possibleTokens
    /// length are set to null.
    /// </summary>
    public Image[] tokenInSkill = new Image[4];
    public Text[] tokenCounter = new Text[4];
    /// <summary>
    /// Counter text per token choice, as "free/owned" for counted tokens and empty for Peon.
    /// </summary>
    public string[] tokenCount = new string[4];
    /// <summary>
    /// For each skill, the position in that skill's possibleTokens of the equipped token; the icon,
    /// name and description arrays are indexed by it. It holds the active character's row of
    /// tokensStorage.
    /// </summary>
    public int[] equipedTokenIndex = new int[4];
    /// <summary>
    /// Equipped token positions indexed by [character, skill]: rows 0, 1 and 2 match the
    /// characterIndex values that ShowSkillInfo assigns, and only columns 0 to 2 are filled by
    /// SetTokenStorage.
    /// </summary>
    public int[,] tokensStorage = new int[3, 4];

    GameObject menuScreen;

    private PCController playerController;

    /// <summary>
    /// Skill row under the cursor, kept in 0..2 by SelectUp and SelectDown.
    /// </summary>
    public int selectedSkill;
    /// <summary>
    /// Position of the highlighted choice in tokenInSkill while in token mode; it also drives the
    /// skill and range preview.
    /// </summary>
    public int selectedToken;
    /// <summary>
    /// Row of tokensStorage belonging to the current leader; ShowSkillInfo updates it when the
    /// leader changes.
    /// </summary>
    public int characterIndex;
    private float rotationMargin = 5f;
    private float rotationSpeed = 150f;
    /// <summary>
    /// False while the player moves between skill rows, true while choosing a token for the
    /// selected skill.
    /// </summary>
    public bool tokenMode;

    /// <summary>
    /// Gear widgets per skill row; their speed is raised while a token is being chosen and set to
    /// zero when the choice ends.
    /// </summary>
    RotateWheel[] wheels = new RotateWheel[3];

    public Text skillName;
    public Text skillDesc;
    public Text skillBranchName;

    public Image skillArea;
    public Image skillLine;
    public Sprite[] skillAreaGrid = new Sprite[12];
    public Image skillBranchIcon;
    public Image skillBranchAvailable;

    /// <summary>
    /// Marks that the token choices for the current visit to token mode have been built, so the
    /// build and slide-in run once and not every frame.
    /// </summary>
    private bool skillIsSet = false;

    Image[] glows = new Image[3];
    Image[] passiveGlows = new Image[3];
    Image[] availables = new Image[3];

    /// <summary>
    /// Whether each token choice can be equipped: Peon always can, other tokens only while at least
    /// one owned copy is not equipped.
    /// </summary>
    bool[] tokenOK = new bool[4];

    /// <summary>
    /// Token kind shown in each choice slot, as 0 to 4 in the same order as the iconsScript.tokens
    /// icons; it is cast back to Skill.SkillToken when equipping, so these numbers must match that
    /// enum's values.
    /// </summary>
    public int[] tokenIndex = new int[4];

    public Sprite[] buttons;

    public Skill_Icons_Variables iconsScript;
    public CharacterStats stats;

    /// <summary>
    /// cooldown is the pause applied after each navigation step; cooldown_ is the time left,
    /// counted down with unscaled time so it keeps running while the game is paused.
    /// </summary>
    public float cooldown;
    public float cooldown_;

    /// <summary>
    /// True while cooldown_ is still positive, which blocks every navigation call for that frame.
    /// </summary>
    private bool moved;

    /// <summary>
    /// True while the passive of the selected skill is shown instead of the skill itself.
    /// </summary>
    private bool showPassiveInfo;

    float currentRot;

    public float fadeDuration;

    private Transform helpers;
    private Image helperImage0;
    private Image helperImage1;
    private Image helperImage2;
    private Image helperImage3;
    private Image helperImage4;
    private Text helperText0;
    private Text helperText1;
    private Text helperText2;
    private Text helperText3;
    private Text helperText4;

    /// <summary>
    /// Power range and energy cost read by ShowSkillTechdata for the token it displays.
    /// </summary>
    private int newtechMin;
    private int newtechMax;
    private int seltechMin;
    private int seltechMax;
    private int newtechCost;

    private Text skillTech;

    /// <summary>
    /// Order matters: UI lookups first, then the token table, then the leader's row, and
    /// ShowSkillInfo before ShowSkillTechdata because it is what assigns stats.
    /// </summary>
    public override void OnStateEnter()
    {
        // The second screen of the current state holds both the skills panel and the helper
        // prompts.
        menuScreen = FSM.currentState.screen[1];

        menuScreen.transform.Find("Skills").gameObject.SetActive(true);

        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();

        // Every part of a skill row is reached through the same "Skill (i)" path, so renaming a
        // child in the scene breaks these lookups with a null reference.
        for (int i = 0; i < skill.Length; i++)
        {
            skill[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Icon").GetComponent<Image>();
            token[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Token").Find("Icon").GetComponent<Image>();
            wheels[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Gear").GetComponent<RotateWheel>();
            glows[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Glow").GetComponent<Image>();
            availables[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Available").GetComponent<Image>();
            passive[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Passive").Find("Icon").GetComponent<Image>();
            passiveGlows[i] = menuScreen.transform.Find("Skills").Find("Skill (" + i + ")").Find("Passive").Find("Glow").GetComponent<Image>();
        }

        skillName = menuScreen.transform.Find("Skills").Find("NameInfo").GetComponent<Text>();
        skillDesc = menuScreen.transform.Find("Skills").Find("Info").GetComponent<Text>();
        skillArea = menuScreen.transform.Find("Skills").Find("SkillRange").GetComponent<Image>();
        skillLine = menuScreen.transform.Find("Skills").Find("NameTextLine").GetComponent<Image>();
        skillTech = menuScreen.transform.Find("Skills").Find("SkillTechIcon").Find("TechRange").GetComponent<Text>();

        skillBranchName = menuScreen.transform.Find("Skills").Find("Name&Level").Find("NameBranch").GetComponent<Text>();
        skillBranchIcon = menuScreen.transform.Find("Skills").Find("Name&Level").Find("ImgBranch").GetComponent<Image>();
        skillBranchAvailable = menuScreen.transform.Find("Skills").Find("Name&Level").Find("Available").GetComponent<Image>();

        helpers = menuScreen.transform.Find("Helpers");
        helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = helpers.Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = helpers.Find("Image (4)").Find("Text").GetComponent<Text>();
        helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
        helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
        helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
        helperImage3 = helpers.Find("Image (3)").GetComponent<Image>();
        helperImage4 = helpers.Find("Image (4)").GetComponent<Image>();

        // Reuses the button sprites of the submenu state, which must be a component on the same
        // object.
        buttons = GetComponent<MenuStateSubMenu>().buttons;

        // Builds all three characters' rows of tokensStorage, then RefreshSkills copies the row
        // for characterIndex, which keeps its value from the previous visit.
        SetTokenStorage();
        RefreshSkills(characterIndex);

        ShowSkillsHelpers();

        // OnStateUpdate draws fallback icons from iconsScript, so it has to be assigned here
        // before the first update.
        iconsScript = GameObject.Find("GeneralVariables").GetComponent<Skill_Icons_Variables>();

        ShowSkillInfo();
        // 1001 is past any possibleTokens index, so this clears the tech panel.
        ShowSkillTechdata(1001);
    }

    /// <summary>
    /// Each frame: redraw icons, tick the cooldown, navigate, build the token choices if needed,
    /// highlight, show tech data, handle the buttons, and refresh texts last so they reflect this
    /// frame's changes.
    /// </summary>
    public override void OnStateUpdate()
    {
        // In skill mode every unlocked row shows the icon of its equipped token position; a locked
        // row shows the first token sprite for both its skill and token icons.
        for (int i = 0; i < skill.Length; i++)
        {
            if (!tokenMode)
            {
                if (i == 0)
                {
                    if (stats.tree.unlockedSkills.branch0[0])
                    {
                        // Indexing icon[] by equipedTokenIndex requires a valid position; a -1
                        // left by SetTokenStorage would be out of range here.
                        skill[i].sprite = stats.characterSkillData.skillsDescriptions[i].icon[equipedTokenIndex[i]];
                        // The range picture always follows the selected skill and selectedToken,
                        // whichever row is being drawn.
                        skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];

                    }
                    else
                    {
                        skill[i].sprite = iconsScript.tokens[0];
                        token[i].sprite = iconsScript.tokens[0];
                    }

                }
                else if (i == 1)
                {
                    if (stats.tree.unlockedSkills.branch1[0])
                    {
                        skill[i].sprite = stats.characterSkillData.skillsDescriptions[i].icon[equipedTokenIndex[i]];
                        skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];

                    }
                    else
                    {
                        skill[i].sprite = iconsScript.tokens[0];
                        token[i].sprite = iconsScript.tokens[0];
                    }

                }
                else if (i == 2)
                {
                    if (stats.tree.unlockedSkills.branch2[0])
                    {
                        skill[i].sprite = stats.characterSkillData.skillsDescriptions[i].icon[equipedTokenIndex[i]];
                        skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];

                    }
                    else
                    {
                        skill[i].sprite = iconsScript.tokens[0];
                        token[i].sprite = iconsScript.tokens[0];
                    }
                }
            }
            else
            {
                // In token mode only the selected row changes, previewing the icon and range of
                // the highlighted choice.
                if (selectedSkill == 0 && stats.tree.unlockedSkills.branch0[0])
                {
                    skill[selectedSkill].sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].icon[selectedToken];
                    skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];
                }
                else if (selectedSkill == 1 && stats.tree.unlockedSkills.branch1[0])
                {
                    skill[selectedSkill].sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].icon[selectedToken];
                    skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];
                }
                else if (selectedSkill == 2 && stats.tree.unlockedSkills.branch2[0])
                {
                    skill[selectedSkill].sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].icon[selectedToken];
                    skillArea.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].range[selectedToken];
                }
            }

            // Runs after the branch checks above, so the token badge finally shown each frame
            // follows stats.equipedTokens, including for locked rows.
            switch (stats.equipedTokens[i])
            {
                case Skill.SkillToken.Peon:

                    token[i].sprite = iconsScript.tokens[0];
                    break;
                case Skill.SkillToken.Alfil:

                    token[i].sprite = iconsScript.tokens[1];
                    break;
                case Skill.SkillToken.Caballo:

                    token[i].sprite = iconsScript.tokens[2];
                    break;
                case Skill.SkillToken.Torre:

                    token[i].sprite = iconsScript.tokens[3];
                    break;
                case Skill.SkillToken.Reina:

                    token[i].sprite = iconsScript.tokens[4];
                    break;
            }
        }

        // Example: with cooldown at 0.2, a step sets cooldown_ to 0.2 and further steps are
        // ignored until about 0.2 unscaled seconds have passed.
        if (cooldown_ > 0)
        {
            cooldown_ -= Time.unscaledDeltaTime;
            moved = true;
        }
        else
        {
            moved = false;
        }

        if (!tokenMode)
        {
            // && binds tighter than ||, so this reads as "direction Up, or a nonzero myInput
            // together with item_C pressed"; the other directions pair with item_A, item_D and
            // item_B the same way.
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown)
            {
                    if (!moved)
                    {
                        SelectUp();
                    }
            }
            else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown)
            {
                    if (!moved)
                    {
                        SelectDown();
                    }
            }
            else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left || InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown)
            {
                    if (!moved)
                    {
                        SelectLeft();
                    }
            }
            else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right || InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown)
            {
                    if (!moved)
                    {
                        SelectRight();
                    }
            }

        }
        else
        {
            // Build the token choices once per visit to token mode; skillIsSet is cleared again
            // when the mode closes by equipping or cancelling.
            if (!skillIsSet)
            {
                for (int i = 0; i < tokenInSkill.Length; i++)
                {
                    // The choice slots are siblings of the skill icon named "Tok (0)" to "Tok
                    // (3)".
                    tokenInSkill[i] = skill[selectedSkill].transform.parent.Find("Tok (" + i + ")").Find("Icon").GetComponent<Image>();
                    tokenCounter[i] = skill[selectedSkill].transform.parent.Find("Tok (" + i + ")").Find("Counter").GetComponent<Text>();

                    // Slots beyond the skill's possibleTokens are nulled so the highlight, slide
                    // and equip code skip them.
                    if (i < stats.characterSkillData.skillsDescriptions[selectedSkill].possibleTokens.Length)
                    {

                        Skill.SkillToken token = stats.characterSkillData.skillsDescriptions[selectedSkill].possibleTokens[i];
                        int countEquipedTokens = 0;
                        int countTokens = 0;
                        int countResult = 0;

                        // For each non-Peon token, free copies are owned minus equipped. Example:
                        // owned 3 and equipped 1 gives 2, shown as "2/3" and equippable; owned 1
                        // and equipped 1 gives 0, shown as "0/1" and blocked.
                        switch (token)
                        {
                            // Peon is never counted against the inventory: it is always allowed
                            // and shows no counter.
                            case Skill.SkillToken.Peon:
                                tokenInSkill[i].sprite = iconsScript.tokens[0];
                                tokenOK[i] = true;
                                tokenCount[i] = string.Empty;
                                tokenCounter[i].text = tokenCount[i];
                                tokenIndex[i] = 0;
                                break;
                            case Skill.SkillToken.Alfil:
                                tokenInSkill[i].sprite = iconsScript.tokens[1];

                                countTokens = CountTokens(Skill.SkillToken.Alfil);
                                countEquipedTokens = CountEquipedTokens(Skill.SkillToken.Alfil);

                                countResult = countTokens - countEquipedTokens;

                                if (countResult > 0)
                                {
                                    tokenOK[i] = true;
                                }
                                else
                                {
                                    tokenOK[i] = false;
                                }

                                tokenCount[i] = countResult.ToString() + "/" + countTokens.ToString();
                                tokenCounter[i].text = tokenCount[i];
                                tokenIndex[i] = 1;
                                break;
                            case Skill.SkillToken.Caballo:
                                tokenInSkill[i].sprite = iconsScript.tokens[2];

                                countTokens = CountTokens(Skill.SkillToken.Caballo);
                                countEquipedTokens = CountEquipedTokens(Skill.SkillToken.Caballo);

                                countResult = countTokens - countEquipedTokens;

                                if (countResult > 0)
                                {
                                    tokenOK[i] = true;
                                }
                                else
                                {
                                    tokenOK[i] = false;
                                }

                                tokenCount[i] = countResult.ToString() + "/" + countTokens.ToString();
                                tokenCounter[i].text = tokenCount[i];
                                tokenIndex[i] = 2;
                                break;
                            case Skill.SkillToken.Torre:
                                tokenInSkill[i].sprite = iconsScript.tokens[3];

                                countTokens = CountTokens(Skill.SkillToken.Torre);
                                countEquipedTokens = CountEquipedTokens(Skill.SkillToken.Torre);

                                countResult = countTokens - countEquipedTokens;

                                if (countResult > 0)
                                {
                                    tokenOK[i] = true;
                                }
                                else
                                {
                                    tokenOK[i] = false;
                                }

                                tokenCount[i] = countResult.ToString() + "/" + countTokens.ToString();
                                tokenCounter[i].text = tokenCount[i];
                                tokenIndex[i] = 3;
                                break;
                            case Skill.SkillToken.Reina:
                                tokenInSkill[i].sprite = iconsScript.tokens[4];

                                countTokens = CountTokens(Skill.SkillToken.Reina);
                                countEquipedTokens = CountEquipedTokens(Skill.SkillToken.Reina);

                                countResult = countTokens - countEquipedTokens;

                                if (countResult > 0)
                                {
                                    tokenOK[i] = true;
                                }
                                else
                                {
                                    tokenOK[i] = false;
                                }

                                tokenCount[i] = countResult.ToString() + "/" + countTokens.ToString();
                                tokenCounter[i].text = tokenCount[i];
                                tokenIndex[i] = 4;
                                break;
                        }
                    }
                    else
                    {
                        // Null marks this slot as unused for the skill, so later loops skip it.
                        tokenInSkill[i] = null;
                    }

                    // Each slot starts a frame-length delay later and slides to a wider x: slots 0
                    // to 3 head for 140, 226, 312 and 398.
                    if (tokenInSkill[i] != null)
                        StartCoroutine(ShowToken(tokenInSkill[i].transform.parent, (i) * Time.deltaTime, (i) * 86 + 140));
                }
                skillIsSet = true;
            }

            // Only left and right are read in token mode, so the selected skill cannot change
            // while choosing.
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left || InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown)
            {
                if (!moved)
                {
                    SelectLeft();
                }
            }
            else if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right || InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown)
            {
                if (!moved)
                {
                    SelectRight();
                }
            }
        }

        // Highlighting runs before the button handling, so a change made by a button press shows
        // from the next frame.
        ShowSelected();

        // Shows tech data for the highlighted choice; in skill mode selectedToken is whatever was
        // left from the last token visit, and ShowSkillInfo later in the frame may replace it.
        ShowSkillTechdata(selectedToken);


        // The select button opens token mode from skill mode, or equips the highlighted choice
        // when already in token mode.
        if (InputController.current.playerInput.worldAction.buttonDown && !showPassiveInfo)
        {
            showPassiveInfo = false;

            if (!tokenMode)
            {
                // The current token is released before choosing, so the free counts built for
                // token mode include it; cancelling later equips it again.
                if (stats.equipedTokens[selectedSkill] != Skill.SkillToken.Peon)
                {
                    UnequipToken(stats.equipedTokens[selectedSkill]);
                }

                AudioController.current.audioPSW(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.accept], true);

                // Token mode only opens on an unlocked branch; otherwise the accept sound still
                // plays and nothing else changes.
                if (selectedSkill == 0 && stats.tree.unlockedSkills.branch0[0])
                {
                    tokenMode = true;
                }
                else if (selectedSkill == 1 && stats.tree.unlockedSkills.branch1[0])
                {
                    tokenMode = true;
                }
                else if (selectedSkill == 2 && stats.tree.unlockedSkills.branch2[0])
                {
                    tokenMode = true;
                }

                if (tokenMode)
                {
                    // The gear spins while a token is being chosen.
                    wheels[selectedSkill].speed = 20f;
                }
            }
            else
            {
                // An unavailable choice only plays the cancel sound, stops the gear and leaves
                // token mode open.
                if (tokenOK[selectedToken])
                {
                    // The token kind comes from tokenIndex, while equipedTokenIndex stores the
                    // slot position used for the icon, name and description arrays.
                    stats.equipedTokens[selectedSkill] = (Skill.SkillToken)tokenIndex[selectedToken];
                    equipedTokenIndex[selectedSkill] = selectedToken;

                    // Peon has no inventory counter, so only other tokens raise a slot's equiped
                    // count.
                    if (stats.equipedTokens[selectedSkill] != Skill.SkillToken.Peon)
                    {
                        EquipToken(stats.equipedTokens[selectedSkill]);
                    }

                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.accept], true);

                    wheels[selectedSkill].speed = 0;

                    // Visible choice slots slide back in reverse order: slot 0 waits four frame
                    // lengths and slot 3 waits one.
                    for (int i = 0; i < tokenInSkill.Length; i++)
                    {
                        if (tokenInSkill[i] != null)
                        {
                            token[selectedSkill].sprite = iconsScript.tokens[selectedToken];

                            StartCoroutine(HideToken(tokenInSkill[i].transform.parent, Mathf.Abs(i - tokenInSkill.Length) * Time.deltaTime));
                        }
                    }

                    // Leaving token mode clears skillIsSet so the next visit rebuilds the choices
                    // with fresh counts.
                    tokenMode = false;
                    skillIsSet = false;
                }
                else
                {
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.cancel], true);
                    wheels[selectedSkill].speed = 0;
                }
            }
        }
        else if (InputController.current.playerInput.worldSkill.buttonDown)
        {
            // The back button leaves the menu from skill mode, or cancels token mode and puts the
            // previously equipped token back.
            showPassiveInfo = false;

            if (!tokenMode)
            {
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.cancel], true);
                wheels[selectedSkill].speed = 0;
                // Returns to the submenu state; the "available" marker of the selected row is
                // turned off on the way out.
                FSM.currentState.ChangeState(FSM.State.SubMenu);
                availables[selectedSkill].enabled = false;
            }
            else
            {
                // Equips again the token released when token mode was opened, so cancelling leaves
                // inventory counts as before.
                if (stats.equipedTokens[selectedSkill] != Skill.SkillToken.Peon)
                {
                    EquipToken(stats.equipedTokens[selectedSkill]);
                }

                AudioController.current.audioPSW(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.cancel], true);

                wheels[selectedSkill].speed = 0;

                // Choice slots lose their highlight before sliding back in reverse order.
                for (int i = 0; i < tokenInSkill.Length; i++)
                {
                    if (tokenInSkill[i] != null)
                    {
                        tokenInSkill[i].color = Color.white;
                        tokenInSkill[i].transform.parent.Find("Glow").GetComponent<Image>().color = Color.clear;
                    }

                    if (tokenInSkill[i] != null)
                    {
                        StartCoroutine(HideToken(tokenInSkill[i].transform.parent, Mathf.Abs(i - tokenInSkill.Length) * Time.deltaTime));
                    }
                }

                tokenMode = false;
                skillIsSet = false;

                // Tech data is updated with the old selectedToken before it is reset to 0 for the
                // next visit.
                ShowSkillTechdata(selectedToken);
                selectedToken = 0;
            }
        }
        else if (InputController.current.playerInput.changeCharacter.buttonDown)
        {
            // Changing character only works in skill mode and once the navigation cooldown has run
            // out.
            showPassiveInfo = false;

            if (!tokenMode)
            {
                if (cooldown_ <= 0)
                {
                    ChangeCharacter();
                }
            }
        }

        // Runs last so texts, passive icons and stats reflect this frame's leader and selection.
        ShowSkillInfo();
    }

    public override void OnStateExit()
    {
        // Removes the prompt images that ShowSkillsHelpers created under the "HelperButton" names.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
    }

    /// <summary>
    /// Moves the cursor one row up, stopping at row 0, and restarts the cooldown.
    /// </summary>
    void SelectUp()
    {
        // The passive glow is switched off on the old row and, after the move, back on for the new
        // row, so it follows the cursor.
        if (showPassiveInfo)
        {
            ShowPassiveInfo(false);
        }

        selectedSkill--;

        if (selectedSkill < 0)
        {
            selectedSkill = 0;
        }

        cooldown_ = cooldown;

        AudioController.current.audioPS(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.menuON], true);

        if (showPassiveInfo)
        {
            ShowPassiveInfo(true);
        }
    }

    void SelectDown()
    {
        if (showPassiveInfo)
        {
            ShowPassiveInfo(false);
        }

        selectedSkill++;

        // Example: on row 2 with three rows, the increment gives 3 and the clamp returns it to 2.
        if (selectedSkill >= skill.Length)
        {
            selectedSkill = skill.Length - 1;
        }

        cooldown_ = cooldown;

        AudioController.current.audioPS(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.menuON], true);

        if (showPassiveInfo)
        {
            ShowPassiveInfo(true);
        }
    }

    /// <summary>
    /// In token mode moves the choice right; in skill mode right switches the row to its passive
    /// view.
    /// </summary>
    void SelectRight()
    {
        if (tokenMode)
        {
            selectedToken++;
            // When the leader is "Galina" and skill 2 is selected, the highest choice is
            // tokenInSkill.Length - 2, which is 2; otherwise it is 3.
            if (GameInfo.current.currentParty.partyMembers[0] == "Galina" && selectedSkill == 2)
            {
                if (selectedToken >= tokenInSkill.Length - 1)
                {
                    selectedToken = tokenInSkill.Length - 2;
                }
            }
            else
            {
                if (selectedToken >= tokenInSkill.Length)
                {
                    selectedToken = tokenInSkill.Length - 1;
                }
            }
        }
        else
        {
            // Right in skill mode shows the passive, and left shows the skill again.
            showPassiveInfo = true;
            ShowPassiveInfo(showPassiveInfo);
        }

        AudioController.current.audioPS(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.menuON], true);
        cooldown_ = cooldown;
    }

    void SelectLeft()
    {
        if (tokenMode)
        {
            selectedToken--;
            if (selectedToken < 0)
            {
                selectedToken = 0;
            }
        }
        else
        {
            showPassiveInfo = false;
            ShowPassiveInfo(showPassiveInfo);
        }

        AudioController.current.audioPS(AudioController.current.interfaceAudio[(int)AudioController.interfaceSFXe.menuON], true);
        cooldown_ = cooldown;
    }

    /// <summary>
    /// Swaps the glow of the selected row between the skill icon and the passive icon; true lights
    /// the passive.
    /// </summary>
    void ShowPassiveInfo(bool what)
    {
        glows[selectedSkill].enabled = !what;
        passiveGlows[selectedSkill].enabled = what;
    }

    /// <summary>
    /// In skill mode lights only the selected row and shows its branch icon and name; in token mode
    /// lights only the highlighted choice.
    /// </summary>
    void ShowSelected()
    {

        if (!tokenMode)
        {
            for (int i = 0; i < skill.Length; i++)
            {
                if (glows[i])
                {
                    glows[i].enabled = false;
                }
            }

            // While the passive is shown, the skill glow stays off because ShowPassiveInfo lit the
            // passive glow instead.
            if (!showPassiveInfo)
            {
                glows[selectedSkill].enabled = true;
            }

            availables[selectedSkill].enabled = false;

            skillBranchIcon.color = Color.white;
            skillBranchIcon.sprite = stats.characterSkillData.skillsDescriptions[selectedSkill].skillIcon;

            skillBranchName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].skillGeneralName);

            skillBranchAvailable.enabled = false;

        }
        else
        {
            // Token glows are cleared through the sibling "Glow" image, and only for slots that
            // exist and have a "Frame" image.
            for (int i = 0; i < tokenInSkill.Length; i++)
            {
                if (tokenInSkill[i])
                {
                    if (tokenInSkill[i].transform.parent.Find("Frame").GetComponent<Image>() != null)
                    {
                        tokenInSkill[i].transform.parent.Find("Glow").GetComponent<Image>().color = Color.clear;
                    }
                }
            }
            // Unused slots are null, so a highlight on one of them leaves every glow off.
            if (tokenInSkill[selectedToken])
            {
                if (tokenInSkill[selectedToken].transform.parent.Find("Frame").GetComponent<Image>() != null)
                {
                    glows[selectedSkill].enabled = false;
                    tokenInSkill[selectedToken].transform.parent.Find("Glow").GetComponent<Image>().color = Color.white;
                }
            }
        }
    }

    /// <summary>
    /// Waits delay seconds, then moves the slot to the right until its local x reaches targetX, and
    /// hides the passive icon of the selected row.
    /// </summary>
    IEnumerator ShowToken(Transform token, float delay, float targetX)
    {
        yield return new WaitForSeconds(delay);

        while (token.localPosition.x < targetX)
        {
            token.localPosition += Vector3.right * Time.deltaTime;
        }

        passive[selectedSkill].enabled = false;
    }

    /// <summary>
    /// Waits delay seconds, then moves the slot back left until its local x is no longer above 0,
    /// and shows the passive icon again.
    /// </summary>
    IEnumerator HideToken(Transform token, float delay)
    {
        yield return new WaitForSeconds(delay);

        while (token.localPosition.x > 0)
        {
            token.localPosition -= Vector3.right * Time.deltaTime;
        }

        passive[selectedSkill].enabled = true;
    }

    /// <summary>
    /// Sums currentAmount over inventory slots whose data is exactly SkillTokenData (a subclass
    /// fails the GetType test) and holds the given token; slots with null data are skipped, and no
    /// match gives 0.
    /// </summary>
    public int CountTokens(Skill.SkillToken token)
    {
        int tok = 0;

        for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
        {
            if (GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(SkillTokenData))
            {
                SkillTokenData skillTokenData = (SkillTokenData)GameInfo.current.playerInventory.slots[i].data;

                if (skillTokenData.token == token)
                {
                    tok += GameInfo.current.playerInventory.slots[i].currentAmount;
                }
            }
        }

        return tok;
    }

    /// <summary>
    /// Same walk as CountTokens, but sums each matching slot's equiped count; together they give
    /// the free count used in token mode.
    /// </summary>
    public int CountEquipedTokens(Skill.SkillToken token)
    {
        int tok = 0;

        for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
        {
            if (GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(SkillTokenData))
            {
                SkillTokenData skillTokenData = (SkillTokenData)GameInfo.current.playerInventory.slots[i].data;

                if (skillTokenData.token == token)
                {
                    tok += GameInfo.current.playerInventory.slots[i].equiped;
                }
            }
        }

        return tok;
    }

    /// <summary>
    /// Raises equiped on the first matching slot only, then copies the current equipped positions
    /// into tokensStorage; with no matching slot nothing changes but the copy still happens.
    /// </summary>
    public void EquipToken(Skill.SkillToken token)
    {
        bool done = false;

        for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
        {
            if (GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(SkillTokenData))
            {
                SkillTokenData skillTokenData = (SkillTokenData)GameInfo.current.playerInventory.slots[i].data;

                if (skillTokenData.token == token && !done)
                {
                    GameInfo.current.playerInventory.slots[i].equiped++;
                    done = true;
                }
            }
        }

        SaveSkills(characterIndex);
    }

    /// <summary>
    /// Lowers equiped on the first matching slot that has equiped above 0, so no count goes below
    /// zero; then stores the current positions as EquipToken does.
    /// </summary>
    public void UnequipToken(Skill.SkillToken token)
    {
        bool done = false;

        for (int i = 0; i < GameInfo.current.playerInventory.slots.Count; i++)
        {
            if (GameInfo.current.playerInventory.slots[i].data != null && GameInfo.current.playerInventory.slots[i].data.GetType() == typeof(SkillTokenData))
            {
                SkillTokenData skillTokenData = (SkillTokenData)GameInfo.current.playerInventory.slots[i].data;

                if (skillTokenData.token == token && GameInfo.current.playerInventory.slots[i].equiped > 0 && !done)
                {
                    GameInfo.current.playerInventory.slots[i].equiped--;
                    done = true;
                }
            }
        }

        SaveSkills(characterIndex);
    }

    /// <summary>
    /// Makes Image and Text components at most three levels below the object start transparent and
    /// fade up over fadeDuration, using unscaled time; a node with both kinds only fades its Image.
    /// </summary>
    void FadeIn(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image theImage = child.GetComponent<Image>();
                    theImage.canvasRenderer.SetAlpha(0.0f);
                    theImage.CrossFadeAlpha(1.0f, fadeDuration, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text theText = child.GetComponent<Text>();
                    theText.canvasRenderer.SetAlpha(0.0f);
                    theText.CrossFadeAlpha(1.0f, fadeDuration, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform grandChild in child)
                    {
                        if (grandChild.GetComponent<Image>() != null)
                        {
                            Image theImage = grandChild.GetComponent<Image>();
                            theImage.canvasRenderer.SetAlpha(0.0f);
                            theImage.CrossFadeAlpha(1.0f, fadeDuration, true);
                        }
                        else if (grandChild.GetComponent<Text>() != null)
                        {
                            Text theText = grandChild.GetComponent<Text>();
                            theText.canvasRenderer.SetAlpha(0.0f);
                            theText.CrossFadeAlpha(1.0f, fadeDuration, true);
                        }

                        if (grandChild.childCount > 0)
                        {
                            foreach (Transform greatGrandChild in grandChild)
                            {
                                if (greatGrandChild.GetComponent<Image>() != null)
                                {
                                    Image theImage = greatGrandChild.GetComponent<Image>();
                                    theImage.canvasRenderer.SetAlpha(0.0f);
                                    theImage.CrossFadeAlpha(1.0f, fadeDuration, true);
                                }
                                else if (greatGrandChild.GetComponent<Text>() != null)
                                {
                                    Text theText = greatGrandChild.GetComponent<Text>();
                                    theText.canvasRenderer.SetAlpha(0.0f);
                                    theText.CrossFadeAlpha(1.0f, fadeDuration, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The reverse of FadeIn: each Image or Text down to the third level starts opaque and fades
    /// out over 0.2 seconds of unscaled time.
    /// </summary>
    void FadeOut(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image theImage = child.GetComponent<Image>();
                    theImage.canvasRenderer.SetAlpha(1.0f);
                    theImage.CrossFadeAlpha(0.0f, .2f, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text theText = child.GetComponent<Text>();
                    theText.canvasRenderer.SetAlpha(1.0f);
                    theText.CrossFadeAlpha(0.0f, .2f, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform grandChild in child)
                    {
                        if (grandChild.GetComponent<Image>() != null)
                        {
                            Image theImage = grandChild.GetComponent<Image>();
                            theImage.canvasRenderer.SetAlpha(1.0f);
                            theImage.CrossFadeAlpha(0.0f, .2f, true);
                        }
                        else if (grandChild.GetComponent<Text>() != null)
                        {
                            Text theText = grandChild.GetComponent<Text>();
                            theText.canvasRenderer.SetAlpha(1.0f);
                            theText.CrossFadeAlpha(0.0f, .2f, true);
                        }

                        if (grandChild.childCount > 0)
                        {
                            foreach (Transform greatGrandChild in grandChild)
                            {
                                if (greatGrandChild.GetComponent<Image>() != null)
                                {
                                    Image theImage = greatGrandChild.GetComponent<Image>();
                                    if (theImage.canvasRenderer != null)
                                    {
                                        theImage.canvasRenderer.SetAlpha(1.0f);
                                        theImage.CrossFadeAlpha(0.0f, .2f, true);
                                    }
                                }
                                else if (greatGrandChild.GetComponent<Text>() != null)
                                {
                                    Text theText = greatGrandChild.GetComponent<Text>();
                                    theText.canvasRenderer.SetAlpha(1.0f);
                                    theText.CrossFadeAlpha(0.0f, .2f, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the party entries equal to one of the three names compared below; a name listed twice
    /// counts twice.
    /// </summary>
    int CountParty()
    {
        int result = 0;

        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                result++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                result++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                result++;
            }
        }

        return result;
    }

    /// <summary>
    /// Needs at least two counted members; with one nothing happens.
    /// </summary>
    void ChangeCharacter()
    {
        int numberOfCharacters = CountParty();

        if (numberOfCharacters > 1)
        {
            if (cooldown_ <= 0)
            {
                playerController.ChangePartyLeader();
                selectedSkill = 0;
                selectedToken = 0;
                // A fixed 1.5 second lockout replaces the usual cooldown after a change of
                // character.
                cooldown_ = 1.5f;
            }

            // characterIndex still names the outgoing character here, because ShowSkillInfo only
            // reads the new leader later in this frame, so the old character's positions are
            // saved.
            SaveSkills(characterIndex);
            ShowPassiveInfo(false);
        }
    }

    /// <summary>
    /// For each character row 0 to 2, finds for each of the three skills the position of the
    /// equipped token in that skill's possibleTokens and stores it in tokensStorage.
    /// </summary>
    void SetTokenStorage()
    {
        for (int i = 0; i < 3; i++) // each character
        {
            CharacterStats characterStats = null;

            switch (i)
            {
                case 0:
                    // Rows follow the same order as the characterIndex values that ShowSkillInfo
                    // assigns: 0, 1, 2.
                    characterStats = StatsGameObject.current.stalosStats;
                    break;
                case 1:
                    characterStats = StatsGameObject.current.galinaStats;
                    break;
                case 2:
                    characterStats = StatsGameObject.current.beraniStats;
                    break;
            }

            for (int j = 0; j < 4; j++) // each skill
            {
                // Column 3 is never written here and stays 0.
                if (j < 3)
                {
                    // -1 remains when the equipped token is not among the skill's possible tokens;
                    // with a repeated entry the last match wins.
                    int tokIndex = -1;

                    for (int n = 0; n < characterStats.characterSkillData.skillsDescriptions[j].possibleTokens.Length; n++)
                    {
                        if (characterStats.characterSkillData.skillsDescriptions[j].possibleTokens[n] == characterStats.equipedTokens[j])
                        {
                            tokIndex = n;
                        }
                    }

                    tokensStorage[i, j] = tokIndex;
                    // Each character overwrites this row, so it ends with row 2's values until
                    // RefreshSkills loads the right one.
                    equipedTokenIndex[j] = tokensStorage[i, j];
                }
            }
        }
    }

    /// <summary>
    /// Loads one character's row of tokensStorage into equipedTokenIndex; character must be 0 to 2.
    /// </summary>
    void RefreshSkills(int character)
    {
        for (int i = 0; i < equipedTokenIndex.Length; i++)
        {
            equipedTokenIndex[i] = tokensStorage[character, i];
        }
    }

    /// <summary>
    /// Writes all four positions of equipedTokenIndex back into the given character's row and logs
    /// each one.
    /// </summary>
    void SaveSkills(int character)
    {
        for (int i = 0; i < tokensStorage.GetLength(1); i++)
        {
            Debug.Log("Character: " + character + ", Token:" + equipedTokenIndex[i]);
            tokensStorage[character, i] = equipedTokenIndex[i];
        }
    }

    /// <summary>
    /// Chooses stats for the leader, fills the name and description for the current selection, sets
    /// passive icons, and marks locked branches.
    /// </summary>
    void ShowSkillInfo()
    {
        // A leader name not listed here leaves characterIndex and stats as they were.
        switch (GameInfo.current.currentParty.partyMembers[0])
        {
            case "Stalos":
                // The row is only reloaded when the leader actually changes, so unsaved edits to
                // equipedTokenIndex survive across frames.
                if (characterIndex != 0)
                {
                    RefreshSkills(0);
                }
                characterIndex = 0;
                stats = GameInfo.current.stalos;
                break;
            case "Galina":
                if (characterIndex != 1)
                {
                    RefreshSkills(1);
                }
                characterIndex = 1;
                stats = GameInfo.current.galina;
                break;
            case "Berani":
                if (characterIndex != 2)
                {
                    RefreshSkills(2);
                }
                characterIndex = 2;
                stats = GameInfo.current.berani;
                break;
        }

        // Branch checks test the first entry of the matching unlockedSkills array; a locked branch
        // falls to the final else and clears the texts.
        if (selectedSkill == 0 && stats.tree.unlockedSkills.branch0[0])
        {
            // In token mode the text previews the highlighted choice; an unavailable choice blanks
            // the texts, hides the range and line, and shows the "available" marker instead.
            if (tokenMode)
            {
                if (tokenOK[selectedToken])
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[selectedToken]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[selectedToken]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;

                    ShowSkillTechdata(selectedToken);

                }
                else
                {
                    skillName.text = string.Empty;
                    skillDesc.text = string.Empty;
                    skillArea.enabled = false;
                    skillLine.enabled = false;
                    availables[selectedSkill].enabled = true;

                    ShowSkillTechdata(1001);
                }
            }
            else
            {
                // In skill mode the text comes from the equipped token position, or from the
                // skill's passive while the passive is shown.
                if (!showPassiveInfo)
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[equipedTokenIndex[0]]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[equipedTokenIndex[0]]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                }
                else
                {
                    // Passive view hides the range picture but keeps the line under the name, and
                    // clears the tech panel.
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[0].skillPassiveName);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[0].skillPassiveDescription);
                    skillArea.enabled = false;
                    skillLine.enabled = true;

                    ShowSkillTechdata(1001);
                }
            }
        }
        else if (selectedSkill == 1 && stats.tree.unlockedSkills.branch1[0])
        {
            if (tokenMode)
            {
                if (tokenOK[selectedToken])
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[selectedToken]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[selectedToken]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;

                    ShowSkillTechdata(selectedToken);
                }
                else
                {
                    skillName.text = string.Empty;
                    skillDesc.text = string.Empty;
                    skillArea.enabled = false;
                    skillLine.enabled = false;
                    availables[selectedSkill].enabled = true;

                    ShowSkillTechdata(1001);
                }
            }
            else
            {
                if (!showPassiveInfo)
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[equipedTokenIndex[1]]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[equipedTokenIndex[1]]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;
                }
                else
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].skillPassiveName);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].skillPassiveDescription);
                    skillArea.enabled = false;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;

                    ShowSkillTechdata(1001);
                }
            }
        }
        else if (selectedSkill == 2 && stats.tree.unlockedSkills.branch2[0])
        {
            if (tokenMode)
            {
                if (tokenOK[selectedToken])
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[selectedToken]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[selectedToken]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;

                    ShowSkillTechdata(selectedToken);
                }
                else
                {
                    skillName.text = string.Empty;
                    skillDesc.text = string.Empty;
                    skillArea.enabled = false;
                    skillLine.enabled = false;
                    availables[selectedSkill].enabled = true;

                    ShowSkillTechdata(1001);
                }
            }
            else
            {
                if (!showPassiveInfo)
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].name[equipedTokenIndex[2]]);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[selectedSkill].description[equipedTokenIndex[2]]);
                    skillArea.enabled = true;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;
                }
                else
                {
                    skillName.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[2].skillPassiveName);
                    skillDesc.text = LocalizedText.LocalizeCode(stats.characterSkillData.skillsDescriptions[2].skillPassiveDescription);
                    skillArea.enabled = false;
                    skillLine.enabled = true;
                    availables[selectedSkill].enabled = false;

                    ShowSkillTechdata(1001);
                }
            }
        }
        else
        {
            // Locked or out-of-range selection: no texts, no range, and the tech panel is cleared
            // with the 1001 value.
            skillName.text = string.Empty;
            skillDesc.text = string.Empty;
            skillArea.enabled = false;
            skillLine.enabled = false;

            ShowSkillTechdata(1001);
        }

        // Passive icons: an unlocked branch shows its passive icon, a locked one shows the first
        // token sprite from the ArtisticVariablesController component.
        for (int i = 0; i < stats.characterSkillData.skillsDescriptions.Length; i++)
        {
            if (stats.tree.unlockedSkills.branch0[0])
            {
                passive[0].sprite = stats.characterSkillData.skillsDescriptions[0].skillPassiveIcon;
            }
            else
            {
                passive[0].sprite = ArtisticVariablesController.current.GetComponent<Skill_Icons_Variables>().tokens[0];
            }

            if (stats.tree.unlockedSkills.branch1[0])
            {
                passive[1].sprite = stats.characterSkillData.skillsDescriptions[1].skillPassiveIcon;
            }
            else
            {
                passive[1].sprite = ArtisticVariablesController.current.GetComponent<Skill_Icons_Variables>().tokens[0];
            }

            if (stats.tree.unlockedSkills.branch2[0])
            {
                passive[2].sprite = stats.characterSkillData.skillsDescriptions[2].skillPassiveIcon;
            }
            else
            {
                passive[2].sprite = ArtisticVariablesController.current.GetComponent<Skill_Icons_Variables>().tokens[0];
            }
        }

        // For a locked selected branch the branch icon is made invisible, the name blanked, and
        // the branch "available" marker shown.
        if ((selectedSkill == 0 && !stats.tree.unlockedSkills.branch0[0]) || (selectedSkill == 1 && !stats.tree.unlockedSkills.branch1[0]) || (selectedSkill == 2 && !stats.tree.unlockedSkills.branch2[0]))
        {
            skillBranchIcon.color = Color.clear;
            skillBranchName.text = string.Empty;
            skillBranchAvailable.enabled = true;
        }
    }

    /// <summary>
    /// selTok is a position in the selected skill's possibleTokens; any value of 1000 or more
    /// clears the panel, and values between the last position and 999 change nothing.
    /// </summary>
    void ShowSkillTechdata(int selTok)
    {
        // Example: with three possible tokens, selTok 2 is looked up, 3 is ignored, and 1001
        // clears.
        if (selTok <= stats.characterSkillData.skillsDescriptions[selectedSkill].possibleTokens.Length - 1)
        {
            // Power and cost come from the current level's entry for the selected skill and the
            // chosen token.
            switch (stats.characterSkillData.skillsDescriptions[selectedSkill].possibleTokens[selTok])
            {
                case Skill.SkillToken.Peon:

                    newtechMin = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].peon.minPower;
                    newtechMax = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].peon.maxPower;
                    newtechCost = (int)stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].peon.energyCost;
                    break;
                case Skill.SkillToken.Alfil:

                    newtechMin = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].alfil.minPower;
                    newtechMax = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].alfil.maxPower;
                    newtechCost = (int)stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].alfil.energyCost;
                    break;
                case Skill.SkillToken.Caballo:

                    newtechMin = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].caballo.minPower;
                    newtechMax = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].caballo.maxPower;
                    newtechCost = (int)stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].caballo.energyCost;
                    break;
                case Skill.SkillToken.Torre:

                    newtechMin = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].torre.minPower;
                    newtechMax = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].torre.maxPower;
                    newtechCost = (int)stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].torre.energyCost;
                    break;
                case Skill.SkillToken.Reina:

                    newtechMin = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].reina.minPower;
                    newtechMax = stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].reina.maxPower;
                    newtechCost = (int)stats.characterSkillData.characterLevels[stats.level].skills[selectedSkill].reina.energyCost;
                    break;
            }

            // A power range is only shown when both ends are positive.
            if (newtechMin <= 0 || newtechMax <= 0)
            {
                skillTech.text = string.Empty;
                skillTech.transform.parent.Find("Icon").GetComponent<Image>().enabled = false;
                skillTech.transform.parent.Find("Frame").GetComponent<Image>().enabled = false;
            }
            else
            {
                // Example: min 12 and max 18 show as "12 ~ 18".
                skillTech.text = string.Empty + newtechMin + " ~ " + newtechMax;
                skillTech.transform.parent.Find("Icon").GetComponent<Image>().enabled = true;
                skillTech.transform.parent.Find("Frame").GetComponent<Image>().enabled = true;
            }

            // A cost of zero or less hides both cost displays; otherwise the leader chooses which
            // one to use.
            if (newtechCost <= 0)
            {
                skillTech.transform.parent.Find("CostIconBerani").GetComponent<Image>().enabled = false;
                skillTech.transform.parent.Find("CostValueBerani").GetComponent<Text>().text = string.Empty;
                skillTech.transform.parent.Find("CostIconStalos").transform.gameObject.SetActive(false);
                skillTech.transform.parent.Find("CostValueStalos").GetComponent<Text>().text = string.Empty;
            }
            else
            {
                // The leader "Berani" gets the plain cost icon and its number.
                if (GameInfo.current.currentParty.partyMembers[0] == "Berani")
                {
                    skillTech.transform.parent.Find("CostIconStalos").transform.gameObject.SetActive(false);
                    skillTech.transform.parent.Find("CostValueStalos").GetComponent<Text>().text = string.Empty;
                    skillTech.transform.parent.Find("CostIconBerani").GetComponent<Image>().enabled = true;
                    skillTech.transform.parent.Find("CostValueBerani").GetComponent<Text>().text = string.Empty + newtechCost;
                }
                else if (GameInfo.current.currentParty.partyMembers[0] == "Stalos")
                {
                    skillTech.transform.parent.Find("CostIconBerani").GetComponent<Image>().enabled = false;
                    skillTech.transform.parent.Find("CostValueBerani").GetComponent<Text>().text = string.Empty;
                    skillTech.transform.parent.Find("CostIconStalos").transform.gameObject.SetActive(true);
                    // The leader "Stalos" gets a bar filled by cost/100 through the material's
                    // "_FillAmount" value, so a cost of 40 fills 0.4 and reads "40 %".
                    skillTech.transform.parent.Find("CostIconStalos").Find("TechBar").GetComponent<Image>().material.SetFloat("_FillAmount", (float)newtechCost / 100.0f);
                    skillTech.transform.parent.Find("CostValueStalos").GetComponent<Text>().text = string.Empty + newtechCost + " %";
                    
                }
                else if (GameInfo.current.currentParty.partyMembers[0] == "Galina")
                {
                    // The leader "Galina" shows no cost.
                    skillTech.transform.parent.Find("CostIconBerani").GetComponent<Image>().enabled = false;
                    skillTech.transform.parent.Find("CostValueBerani").GetComponent<Text>().text = string.Empty;
                    skillTech.transform.parent.Find("CostIconStalos").transform.gameObject.SetActive(false);
                    skillTech.transform.parent.Find("CostValueStalos").GetComponent<Text>().text = string.Empty;
                }
            }
        }
        else if (selTok >= 1000)
        {
            // Clears the range, frame and both cost displays.
            skillTech.text = string.Empty;
            skillTech.transform.parent.Find("Icon").GetComponent<Image>().enabled = false;
            skillTech.transform.parent.Find("Frame").GetComponent<Image>().enabled = false;
            skillTech.transform.parent.Find("CostIconBerani").GetComponent<Image>().enabled = false;
            skillTech.transform.parent.Find("CostValueBerani").GetComponent<Text>().text = string.Empty;
            skillTech.transform.parent.Find("CostIconStalos").transform.gameObject.SetActive(false);
            skillTech.transform.parent.Find("CostValueStalos").GetComponent<Text>().text = string.Empty;
        }
    }

    /// <summary>
    /// Sets up the prompt row at the bottom: three helpers get a button image and a localized
    /// label, and the last two are emptied.
    /// </summary>
    void ShowSkillsHelpers()
    {
        // Old prompts are removed first so entering the state again does not add duplicates.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");

        // The helper's own image is made transparent; the picture comes from the button image that
        // SetPopupButtonImage places on it.
        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
        helperText0.text = LocalizedText.LocalizeCode("OI_G7L5");

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
        helperText1.text = LocalizedText.LocalizeCode("MN_SEL");

        helperImage2.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperText2.text = LocalizedText.LocalizeCode("MN_BACK");

        helperImage3.color = new Color(0, 0, 0, 0);
        // Removes every child except "Text" from the unused helpers; Destroy takes effect at the
        // end of the frame, so the child indexes stay stable during the loop.
        for (int i = 0; i < helperImage3.transform.childCount; i++)
        {
            if (helperImage3.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage3.transform.GetChild(i).gameObject);
            }
        }
        helperText3.text = string.Empty;

        helperImage4.color = new Color(0, 0, 0, 0);
        for (int i = 0; i < helperImage4.transform.childCount; i++)
        {
            if (helperImage4.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage4.transform.GetChild(i).gameObject);
            }
        }
        helperText4.text = string.Empty;
    }
}
