/*
 * Drives the status screen of the pause menu as a state of the menu state machine, showing a party
 * member's stats and letting the player move a highlight over nine stat panels and twenty
 * altered-state icons. OnStateEnter finds the UI objects, sets up the helper button prompts and
 * highlights the remembered stat. OnStateUpdate then reads directional input each frame under a
 * shared cooldown and calls the Select* movers, which swap the highlight and the localized name
 * and description texts. The back button returns to the SubMenu state, and the change-character
 * button rotates the party leader and redraws the stats.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuStateStatus : GameState
{
    /// <summary>
    /// Taken from the second screen slot of the current state on every entry, so it always refers
    /// to the live menu.
    /// </summary>
    GameObject menuScreen;
    ShowStats showStats;
    InterfaceIcons icons;

    GameObject statsGO;

    public CharacterStats stats;

    PCController playerController;

    /// <summary>
    /// Set to 0, 1 or 2 from the displayed character's name on entry; an unmatched name leaves the
    /// previous value in place.
    /// </summary>
    int index;
    public float fadeDuration;
    public float speedCamTravelling;
    public Transform gearTransform;
    float duration = .2f;
    public Sprite[] backgrounds = new Sprite[3];
    public float distanceCamTravelling;

    float rotationMargin = 5;
    float rotationSpeed = 150;

    /// <summary>
    /// Overwritten on every entry with the sprites of the MenuStateSubMenu component on the same
    /// GameObject.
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

    /// <summary>
    /// Seconds that must pass after a move before another move is accepted; cooldown_ counts the
    /// remaining time down in unscaled seconds.
    /// </summary>
    public float cooldown;
    float cooldown_;
    /// <summary>
    /// Recomputed only at the top of OnStateUpdate, so every direction pressed in the same frame
    /// still sees the value from before any move.
    /// </summary>
    bool moved;
    float currentRot;

    /// <summary>
    /// Filled on entry from children named "Stat (0)" to "Stat (8)" and treated as a 3 by 3 grid,
    /// so index 4 is the centre, 1 is above it and 7 below it.
    /// </summary>
    Transform[] statPoint = new Transform[9];
    Transform selectedStat;
    /// <summary>
    /// A field, so the highlighted stat is kept between visits to this screen and is restored by
    /// Select on entry.
    /// </summary>
    int selectedStatIndex;
    Text statInfo;
    Text statNameInfo;

    /// <summary>
    /// Both arrays are indexed by selectedStatIndex and must stay aligned with the nine stat
    /// panels.
    /// </summary>
    string[] statLocCode = new string[] { "ST_ATK", "ST_DEF", "ST_TCH", "ST_AIM", "ST_SPD", "ST_CRT", "ST_CON", "ST_COR", "ST_PER" };
    string[] statInfoCode = new string[] { "INF_ATK", "INF_DEF", "INF_TCH", "INF_AIM", "INF_SPD", "INF_CRT", "INF_ST_CON", "INF_ST_COR", "INF_ST_PER" };

    /// <summary>
    /// Index of the highlighted altered-state icon, 0 to 19 in two rows of ten; -1 means no icon is
    /// highlighted.
    /// </summary>
    private int asIndex = -1;

    public List<ItemData> availableWeapons = new List<ItemData>();
    public List<ItemData> availableGear1 = new List<ItemData>();
    public List<ItemData> availableGear2 = new List<ItemData>();

    GameObject alteredStates;
    public Material greyMaterial;
    string nameLocCode;
    string descLocCode;
    /// <summary>
    /// True while the highlight is on the altered-state icons rather than on the stat grid.
    /// </summary>
    bool alteredIcons;

    int characterIndex;

    /// <summary>
    /// Gathers the UI references, sets up the helper prompts, shows the stats of the first party
    /// slot and highlights the current stat; the lookups use child names, so renaming a UI object
    /// breaks this method.
    /// </summary>
    public override void OnStateEnter()
    {
        menuScreen = FSM.currentState.screen[1];
        icons = menuScreen.transform.Find("Stats").GetComponent<InterfaceIcons>();
        playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();

        menuScreen.transform.Find("Stats").gameObject.SetActive(true);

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
        // Requires a MenuStateSubMenu component on the same GameObject as this state.
        buttons = GetComponent<MenuStateSubMenu>().buttons;
        statNameInfo = menuScreen.transform.Find("Stats").Find("NameInfo").GetComponent<Text>();
        statInfo = menuScreen.transform.Find("Stats").Find("Info").GetComponent<Text>();

        // Clears prompts left by the previous menu state before new ones are registered, so helper
        // images do not get two button icons.
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");

        // Made fully transparent so that only the button icon attached by SetPopupButtonImage
        // shows, not the image's own graphic.
        helperImage0.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
        helperText0.text = LocalizedText.LocalizeCode("OI_G7L5");

        helperImage1.color = new Color(0, 0, 0, 0);
        InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill, false, true);
        helperText1.text = LocalizedText.LocalizeCode("MN_BACK");

        // Destroy runs at the end of the frame, so childCount does not shrink during the loop and
        // each child except "Text" is visited and removed.
        for (int i = 0; i < helperImage2.transform.childCount; i++)
        {
            if (helperImage2.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage2.transform.GetChild(i).gameObject);
            }
        }

        helperText2.text = "";

        helperImage3.color = new Color(0, 0, 0, 0);
        for (int i = 0; i < helperImage3.transform.childCount; i++)
        {
            if (helperImage3.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage3.transform.GetChild(i).gameObject);
            }
        }

        helperText3.text = "";

        helperImage4.color = new Color(0, 0, 0, 0);
        for (int i = 0; i < helperImage4.transform.childCount; i++)
        {
            if (helperImage4.transform.GetChild(i).name != "Text")
            {
                Destroy(helperImage4.transform.GetChild(i).gameObject);
            }
        }

        helperText4.text = "";

        showStats = menuScreen.transform.Find("Stats").GetComponent<ShowStats>();
        // Only the first party slot is shown on entry, whoever is in it.
        showStats.Show(GameInfo.current.currentParty.partyMembers[0]);

        menuScreen.SetActive(true);

        alteredStates = menuScreen.transform.Find("Stats").Find("AlteredStates").gameObject;

        // Only these three names set index; any other name keeps the previous value.
        switch (InterfaceInfo.current.characterName)
        {
            case "Stalos":
                index = 0;
                break;
            case "Galina":
                index = 1;
                break;
            case "Berani":
                index = 2;
                break;
        }

        statsGO = menuScreen.transform.Find("Stats").gameObject;

        for (int i = 0; i < statPoint.Length; i++)
        {
            statPoint[i] = statsGO.transform.Find("Stat (" + i + ")");
        }

        // Select reads statPoint, statNameInfo and statInfo, so it has to come after all of them
        // are assigned.
        Select();
    }

    /// <summary>
    /// Runs each frame while this state is active, and moves the highlight at most once per
    /// direction per frame when the cooldown has expired.
    /// </summary>
    public override void OnStateUpdate()
    {
        // Uses unscaled time so the cooldown still runs if the game's time scale is set to zero
        // while the menu is open.
        if (cooldown_ > 0)
        {
            cooldown_ -= Time.unscaledDeltaTime;
            moved = true;
        }
        else
        {
            moved = false;
        }

        // && binds tighter than ||, so this reads as Down on the direction input, or item_A
        // pressed while myInput is non-zero; the same pattern holds for the other three
        // directions.
        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down || InputController.current.myInput != 0 && InputController.current.playerInput.item_A.buttonDown)
        {
            if (!moved)
            {
                SelectDown();
            }
        }

        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up || InputController.current.myInput != 0 && InputController.current.playerInput.item_C.buttonDown)
        {
            if (!moved)
            {
                SelectUp();
            }
        }

        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Right || InputController.current.myInput != 0 && InputController.current.playerInput.item_B.buttonDown)
        {
            if (!moved)
            {
                SelectRight();
            }
        }

        if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left || InputController.current.myInput != 0 && InputController.current.playerInput.item_D.buttonDown)
        {
            if (!moved)
            {
                SelectLeft();
            }
        }

        // Back takes priority, so a change-character press in the same frame is ignored.
        if (InputController.current.playerInput.worldSkill.buttonDown)
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
            FSM.currentState.ChangeState(FSM.State.SubMenu);
        }
        else if (InputController.current.playerInput.changeCharacter.buttonDown && cooldown_ <= 0)
        {
            // Also checks the cooldown here, so a character change is refused within 1.5 seconds
            // of the last one or within the navigation cooldown.
            ChangeCharacter();
        }
    }

    /// <summary>
    /// Removes the helper prompts registered on entry and hides the menu screen; the Stats object
    /// stays active.
    /// </summary>
    public override void OnStateExit()
    {
        InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        menuScreen.SetActive(false);
    }

    /// <summary>
    /// Moves the highlight one row up; from the top row of icons it leaves the icons and returns to
    /// the stat the player came from.
    /// </summary>
    void SelectUp()
    {
        if (alteredIcons)
        {
            int temp = asIndex;
            UnselectAltered();
            // Example: asIndex 13 becomes 3 in the top icon row, while asIndex 3 becomes -7 and
            // takes the branch below.
            asIndex -= 10;

            // On leaving the icons, Select highlights the stat at selectedStatIndex, which
            // SelectDown left on the bottom-row stat the player came from.
            if (asIndex < 0)
            {
                asIndex = -1;
                alteredIcons = false;
                Select();
            }

            // Also runs when asIndex was just set to -1; SelectAltered then skips the icon and
            // text updates through its asIndex guard.
            SelectAltered();
        }
        else if (!alteredIcons)
        {
            int temp = selectedStatIndex;

            Unselect();
            // Moving up from the top row (indices 0 to 2) gives a negative index, so the selection
            // stays where it is.
            selectedStatIndex -= 3;
            if (selectedStatIndex < 0)
            {
                selectedStatIndex = temp;
            }

            Select();

            // selectedStat mirrors the transform at the highlighted index after every move in the
            // stat grid.
            selectedStat = statPoint[selectedStatIndex];
        }

        // Each press starts the cooldown and plays the move sound, even when the index could not
        // change.
        cooldown_ = cooldown;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
    }

    /// <summary>
    /// Moves the highlight one row down; from the bottom row of stats it jumps to the first
    /// altered-state icon.
    /// </summary>
    void SelectDown()
    {
        if (alteredIcons)
        {
            int temp = asIndex;
            UnselectAltered();
            // Example: asIndex 4 becomes 14, while asIndex 14 becomes 24, hits the limit of 20 and
            // is restored to 14.
            asIndex += 10;
            if (asIndex >= 20)
            {
                asIndex = temp;
            }

            SelectAltered();
        }
        else if (!alteredIcons)
        {
            int temp = selectedStatIndex;
            Unselect();
            selectedStatIndex += 3;
            // Example: selectedStatIndex 7 becomes 10, which is past the nine panels, so it is
            // restored to 7 and the highlight moves to icon 0 instead.
            if (selectedStatIndex >= statPoint.Length)
            {
                selectedStatIndex = temp;
                Unselect();
                asIndex = 0;
                alteredIcons = true;
                SelectAltered();
            }
            else
            {
                Select();
            }

            // selectedStatIndex was restored above, so this stays in range after a jump to the
            // icons.
            selectedStat = statPoint[selectedStatIndex];
        }

        cooldown_ = cooldown;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
    }

    /// <summary>
    /// Moves the highlight one place right; indices run on from one row into the next, so from stat
    /// 2 it goes to stat 3 and from icon 9 to icon 10.
    /// </summary>
    void SelectRight()
    {
        if (alteredIcons)
        {
            int temp = asIndex;
            UnselectAltered();
            asIndex++;

            if (asIndex >= 20)
            {
                asIndex = temp;
            }

            SelectAltered();
        }
        else if (!alteredIcons)
        {
            int temp = selectedStatIndex;
            Unselect();
            // Only the upper bound is checked, so stat 8 and icon 19 are the last stops to the
            // right.
            selectedStatIndex++;
            if (selectedStatIndex >= statPoint.Length)
            {
                selectedStatIndex = temp;
            }

            Select();

            selectedStat = statPoint[selectedStatIndex];
        }

        cooldown_ = cooldown;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
    }

    /// <summary>
    /// Moves the highlight one place left, running back into the previous row at the start of a
    /// row, and stays at stat 0 or icon 0.
    /// </summary>
    void SelectLeft()
    {
        if (alteredIcons)
        {
            int temp = asIndex;
            UnselectAltered();
            asIndex--;
            if (asIndex < 0)
            {
                asIndex = temp;
            }

            SelectAltered();
        }
        else if (!alteredIcons)
        {
            int temp = selectedStatIndex;
            Unselect();
            selectedStatIndex--;
            if (selectedStatIndex < 0)
            {
                selectedStatIndex = temp;
            }

            Select();

            selectedStat = statPoint[selectedStatIndex];
        }

        cooldown_ = cooldown;
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[7], true);
    }

    /// <summary>
    /// Turns on the Glow image of the current stat panel and shows its localized name and
    /// description; selectedStatIndex must be 0 to 8.
    /// </summary>
    void Select()
    {
        //Activar imagen detr√°s
        statPoint[selectedStatIndex].Find("Glow").GetComponent<Image>().enabled = true;

        statNameInfo.text = LocalizedText.LocalizeCode(statLocCode[selectedStatIndex]);
        statInfo.text = LocalizedText.LocalizeCode(statInfoCode[selectedStatIndex]);
    }

    /// <summary>
    /// Turns off the Glow of the stat at selectedStatIndex and clears the description; the name
    /// text stays until Select or SelectAltered replaces it.
    /// </summary>
    void Unselect()
    {
        //Desactivar imagen detras

        for (int i = 0; i < statPoint.Length; i++)
        {
            statPoint[selectedStatIndex].Find("Glow").GetComponent<Image>().enabled = false;
        }

        statInfo.text = string.Empty;
    }

    /// <summary>
    /// Picks the localization codes for the icon at asIndex, takes the grey material off that icon
    /// and shows its name and description.
    /// </summary>
    void SelectAltered()
    {
        // Maps asIndex 0 to 19 onto the twenty codes; with asIndex -1 no case matches and
        // nameLocCode keeps its previous value.
        switch (asIndex + 1)
        {
            case 1:
                nameLocCode = "INF_VEN";
                break;
            case 2:
                nameLocCode = "INF_CEG";
                break;
            case 3:
                nameLocCode = "INF_ANU";
                break;
            case 4:
                nameLocCode = "INF_LEN";
                break;
            case 5:
                nameLocCode = "INF_DES";
                break;
            case 6:
                nameLocCode = "INF_CNG";
                break;
            case 7:
                nameLocCode = "INF_QUE";
                break;
            case 8:
                nameLocCode = "INF_ENF";
                break;
            case 9:
                nameLocCode = "INF_DEB";
                break;
            case 10:
                nameLocCode = "INF_AGO";
                break;
            case 11:
                nameLocCode = "INF_ATU";
                break;
            case 12:
                nameLocCode = "INF_REC";
                break;
            case 13:
                nameLocCode = "INF_CON";
                break;
            case 14:
                nameLocCode = "INF_POD";
                break;
            case 15:
                nameLocCode = "INF_ESC";
                break;
            case 16:
                nameLocCode = "INF_PRE";
                break;
            case 17:
                nameLocCode = "INF_LET";
                break;
            case 18:
                nameLocCode = "INF_CER";
                break;
            case 19:
                nameLocCode = "INF_TAL";
                break;
            case 20:
                nameLocCode = "INF_INM";
                break;
        }

        // Each description code is the name code with "_DSC" appended, for example "INF_VEN_DSC".
        descLocCode = nameLocCode + "_DSC";

        // Skips the lookup when no icon is highlighted, since "ASIcon (0)" is not used by this
        // scheme, whose icons are named "ASIcon (1)" to "ASIcon (20)".
        if (asIndex >= 0)
        {
            // Setting the material to null gives the icon the default UI material, so the
            // highlighted icon is the only one in full colour.
            alteredStates.transform.Find("ASIcon (" + (asIndex + 1) + ")").GetComponent<Image>().material = null;
            statNameInfo.text = LocalizedText.LocalizeCode(nameLocCode);
            statInfo.text = LocalizedText.LocalizeCode(descLocCode);
        }
    }

    /// <summary>
    /// Greys the icon at asIndex again; callers run this before changing asIndex so the icon being
    /// left is the one greyed.
    /// </summary>
    void UnselectAltered()
    {
        alteredStates.transform.Find("ASIcon (" + (asIndex + 1) + ")").GetComponent<Image>().material = greyMaterial;
    }

    /// <summary>
    /// Fades Image and Text graphics up to three levels below objectToFade from invisible to opaque
    /// over fadeDuration seconds; anything deeper is left as it is.
    /// </summary>
    void FadeIn(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                // A child with both an Image and a Text only has its Image faded, because of the
                // else-if.
                if (child.GetComponent<Image>() != null)
                {
                    Image img0 = child.GetComponent<Image>();
                    img0.canvasRenderer.SetAlpha(0);
                    // The last argument ignores the time scale, so the fade still runs if the
                    // game's time scale is set to zero.
                    img0.CrossFadeAlpha(1, fadeDuration, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text text0 = child.GetComponent<Text>();
                    text0.canvasRenderer.SetAlpha(0);
                    text0.CrossFadeAlpha(1, fadeDuration, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image img1 = child2.GetComponent<Image>();
                            img1.canvasRenderer.SetAlpha(0);
                            img1.CrossFadeAlpha(1, fadeDuration, true);
                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text text1 = child2.GetComponent<Text>();
                            text1.canvasRenderer.SetAlpha(0);
                            text1.CrossFadeAlpha(1, fadeDuration, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image img2 = child3.GetComponent<Image>();

                                    img2.canvasRenderer.SetAlpha(0);
                                    img2.CrossFadeAlpha(1, fadeDuration, true);
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text text2 = child3.GetComponent<Text>();

                                    text2.canvasRenderer.SetAlpha(0);
                                    text2.CrossFadeAlpha(1, fadeDuration, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same walk as FadeIn but in the opposite direction, from opaque to invisible over a fixed 0.2
    /// seconds regardless of fadeDuration.
    /// </summary>
    void FadeOut(Transform objectToFade)
    {
        if (objectToFade.childCount > 0)
        {
            foreach (Transform child in objectToFade)
            {
                if (child.GetComponent<Image>() != null)
                {
                    Image img0 = child.GetComponent<Image>();
                    img0.canvasRenderer.SetAlpha(1);
                    img0.CrossFadeAlpha(0, .2f, true);
                }
                else if (child.GetComponent<Text>() != null)
                {
                    Text text0 = child.GetComponent<Text>();
                    text0.canvasRenderer.SetAlpha(1);
                    text0.CrossFadeAlpha(0, .2f, true);
                }

                if (child.childCount > 0)
                {
                    foreach (Transform child2 in child)
                    {
                        if (child2.GetComponent<Image>() != null)
                        {
                            Image img1 = child2.GetComponent<Image>();
                            img1.canvasRenderer.SetAlpha(1);
                            img1.CrossFadeAlpha(0, .2f, true);
                        }
                        else if (child2.GetComponent<Text>() != null)
                        {
                            Text text1 = child2.GetComponent<Text>();
                            text1.canvasRenderer.SetAlpha(1);
                            text1.CrossFadeAlpha(0, .2f, true);
                        }

                        if (child2.childCount > 0)
                        {
                            foreach (Transform child3 in child2)
                            {
                                if (child3.GetComponent<Image>() != null)
                                {
                                    Image img2 = child3.GetComponent<Image>();
                                    if (img2.canvasRenderer != null)
                                    {
                                        img2.canvasRenderer.SetAlpha(1);
                                        img2.CrossFadeAlpha(0, .2f, true);
                                    }
                                }
                                else if (child3.GetComponent<Text>() != null)
                                {
                                    Text text2 = child3.GetComponent<Text>();
                                    text2.canvasRenderer.SetAlpha(1);
                                    text2.CrossFadeAlpha(0, .2f, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Counts the party slots holding one of the three named characters; slots holding any other
    /// value are not counted.
    /// </summary>
    int CountParty()
    {
        int count = 0;

        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                count++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                count++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Rotates the party leader and redraws the stats, only when more than one named character is
    /// in the party and the cooldown has run out.
    /// </summary>
    void ChangeCharacter()
    {
        int partyCount = CountParty();

        if (partyCount > 1 && cooldown_ <= 0)
        {
            // Afterwards the stats shown are those of whoever is in party slot 0.
            playerController.ChangePartyLeader();
            showStats.Show(GameInfo.current.currentParty.partyMembers[0]);

            // A fixed 1.5 second cooldown that also blocks stat navigation, because OnStateUpdate
            // treats any positive cooldown_ as having just moved.
            cooldown_ = 1.5f;
        }
    }
}
