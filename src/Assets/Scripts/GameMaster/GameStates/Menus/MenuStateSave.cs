/*
 * Drives the three-slot save and load menu: on entry it finds which slot files exist on disk,
 * fills each slot panel from the saved data or marks it empty, and highlights the chosen slot with
 * a spinning gear. Each frame, OnStateUpdate reads the menu input, moves the selection, and then
 * either saves, loads or goes back to another state. Saving over a slot whose file already exists
 * first opens a confirm popup, and while it is open only confirm and cancel are handled. The
 * saving flag decides the mode and is cleared on exit, while MenuInfo.current.fromStartMenu
 * decides the layout and where Back leads. All slot data is read from
 * Application.persistentDataPath + "/Saves".
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization.Formatters.Binary;
using EasyButtons;

public class MenuStateSave : GameState
{
    //-----Variables-----//
    GameObject menuScreen;
    /// <summary>
    /// Blocks a second step while the stick is held; it is set by a successful move and cleared
    /// once the input direction returns to None, so each push moves one slot.
    /// </summary>
    bool moved;
    /// <summary>
    /// Background images of the three slot panels, found by name in StartDisplays; their order
    /// matches savesArray, and saveDisplayIndex indexes all of them.
    /// </summary>
    public Image[] saveDisplays = new Image[3];
    /// <summary>
    /// Slot i holds the path of savedGame{i}.dat once GetFiles finds that file; OnStateUpdate
    /// checks the entry against string.Empty before it saves or loads.
    /// </summary>
    public string[] savesArray = new string[3];
    /// <summary>
    /// The matching screenshot path, savedGameStr{i}.png, for each slot, written together with the
    /// save path.
    /// </summary>
    public string[] imagesArray = new string[3];
    public string[] files;
    /// <summary>
    /// Reset to 0 on entry and passed on as GameInfo.current.loadFile.
    /// </summary>
    public int fileIndex;
    public int minDisplayIndex;
    /// <summary>
    /// Currently highlighted slot, kept in the range 0 to saveDisplays.Length - 1 by SelectUp and
    /// SelectDown.
    /// </summary>
    public int saveDisplayIndex;
    /// <summary>
    /// Number of consecutive save files counted from savedGame1 upward, as returned by CountFiles.
    /// </summary>
    public int saveFileCounter;
    Animator fade;
    bool faiding;
    bool gameStart;
    /// <summary>
    /// Party portrait sprites indexed by character: 0 for Galina, 1 for Berani, 2 for Stalos, as
    /// DisplayLoadInfo uses them.
    /// </summary>
    public System.Collections.Generic.List<Sprite> characterIcons = new System.Collections.Generic.List<Sprite>();
    /// <summary>
    /// The one gear rotation coroutine that is running; it is kept so ShowSelected can stop it
    /// before it starts a new one.
    /// </summary>
    Coroutine gearCoroutine;
    /// <summary>
    /// True when the menu was opened to save rather than load; it must be set before OnStateEnter,
    /// because entry picks the title, layout and helpers from it, and OnStateExit clears it.
    /// </summary>
    public bool saving;
    Text screenName;

    public Sprite[] buttons;

    Transform helpers;
    Image helperImage0, helperImage1, helperImage2, helperImage3, helperImage4;
    Text helperText0, helperText1, helperText2, helperText3, helperText4;

    public GameObject confirmPrefab;
    GameObject confirmInstance;
    /// <summary>
    /// While true, OnStateUpdate only answers the overwrite popup and ignores navigation.
    /// </summary>
    bool confirmMode = false;

    //----------------------------//
    public override void OnStateEnter()
    {
        //Make sure Save folder exists
        if (!Directory.Exists(Application.persistentDataPath + "/Saves"))
        {
            // Creating the folder here lets GetFiles list it on a first run, when no save exists
            // yet.
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }

        // GetFiles must run before StartDisplays, because the panels are filled from savesArray
        // and imagesArray.
        GetFiles();
        //Determines which File Info to start with. Right now we're starting with 0.
        fileIndex = 0;
        GameInfo.current.loadFile = fileIndex;
        minDisplayIndex = 0;
        saveDisplayIndex = 0;
        saveFileCounter = 0;
        // The previous line's zero is replaced at once by the count of existing files.
        saveFileCounter = CountFiles();

        menuScreen = FSM.currentState.screen[5];
        menuScreen.SetActive(true);
        screenName = menuScreen.transform.Find("Wraper").Find("Back").Find("LineInfo").Find("InfoTitleSaveLoad").GetComponent<Text>();
        // Loading from the in-game submenu moves the panel wrapper to the side (462, -29); saving
        // in game and loading from the start menu both keep it centred.
        if (MenuInfo.current.fromStartMenu == false)
        {
            if (saving == false)
            {
                screenName.text = LocalizedText.LocalizeCode("MM_LOADG");
                menuScreen.transform.Find("Wraper").localPosition = new Vector3(462f, -29f, 0f);
            }
            else
            {
                screenName.text = LocalizedText.LocalizeCode("MM_SAVEG");
                menuScreen.transform.Find("Wraper").localPosition = new Vector3(0f, 0f, 0f);
            }
        }
        else
        {
            screenName.text = LocalizedText.LocalizeCode("MM_LOADG");
            menuScreen.transform.Find("Wraper").localPosition = new Vector3(0f, 0f, 0f);
        }
        // StartDisplays has to fill saveDisplays before ShowSelected, which positions those images
        // and starts the gear on the selected one.
        ShowSaveLoadHelpers();
        StartDisplays();

        // The popup prefab is loaded on entry so ShowConfirm can instantiate it later without
        // another lookup.
        confirmPrefab = (GameObject)Resources.Load("OverwriteConfirmCanvas");

        ShowSelected();
    }

    /// <summary>
    /// Maps each slot index to its file by exact string comparison with the directory listing. An
    /// entry is written only when a match is found, and nothing here resets a slot, so a slot with
    /// no file keeps whatever value it held before.
    /// </summary>
    void GetFiles()
    {
        if (Directory.Exists(Application.persistentDataPath + "/Saves/"))
        {
            files = Directory.GetFiles(Application.persistentDataPath + "/Saves/");
        }
        for (int i = 0; i < savesArray.Length; i++)
        {
            for (int j = 0; j < files.Length; j++)
            {
                // Slots are numbered from 0, so slot 0 looks for savedGame0.dat, slot 1 for
                // savedGame1.dat, and so on.
                if (files[j] == Application.persistentDataPath + "/Saves/savedGame" + i + ".dat")
                {
                    savesArray[i] = Application.persistentDataPath + "/Saves/savedGame" + i + ".dat";
                    imagesArray[i] = Application.persistentDataPath + "/Saves/savedGameStr" + i + ".png";
                }
            }
        }
    }

    /// <summary>
    /// Counts files savedGame1.dat, savedGame2.dat and so on, stopping at the first missing number.
    /// Example: if 1 and 2 exist and 3 does not, the loop counts 2 and ends. savedGame0.dat is
    /// never checked, and a gap ends the count even when later numbers exist.
    /// </summary>
    int CountFiles()
    {
        int fileCounter = 0;
        bool found = false;
        int saveCounter = 1;
        while (found == false)
        {
            if (File.Exists(Application.persistentDataPath + "/Saves/savedGame" + saveCounter + ".dat"))
            {
                fileCounter++;
            }
            else
                found = true;
            saveCounter++;
        }
        return fileCounter;
    }

    /// <summary>
    /// For each slot panel, in either mode, the Background image is stored, its Info text is
    /// cleared, and the panel is either filled from the save or shown as empty.
    /// </summary>
    void StartDisplays()
    {
        if (saving)
        {
            for (int i = 0; i < saveDisplays.Length; i++)
            {
                saveDisplays[i] = menuScreen.transform.Find("Wraper").Find("SaveFile" + i).Find("Background").GetComponent<Image>();
                menuScreen.transform.Find("Wraper").Find("SaveFile" + i).Find("Background").Find("Info").GetComponent<Text>().text = string.Empty;
                if (savesArray[i] != string.Empty)
                {
                    DisplayLoadInfo(savesArray[i], imagesArray[i], saveDisplays[i].transform);
                }
                else
                    HideLoadInfo(saveDisplays[i].transform);
            }
        }
        else
        {
            for (int i = 0; i < saveDisplays.Length; i++)
            {
                saveDisplays[i] = menuScreen.transform.Find("Wraper").Find("SaveFile" + i).Find("Background").GetComponent<Image>();
                menuScreen.transform.Find("Wraper").Find("SaveFile" + i).Find("Background").Find("Info").GetComponent<Text>().text = string.Empty;
                if (savesArray[i] != string.Empty)
                {
                    DisplayLoadInfo(savesArray[i], imagesArray[i], saveDisplays[i].transform);
                }
                else
                    HideLoadInfo(saveDisplays[i].transform);
            }
        }

    }

    /// <summary>
    /// Reads a save file and fills one slot panel with play time, localized location, narrative
    /// turn, screenshot and party portraits. When the save file does not exist it changes nothing.
    /// </summary>
    void DisplayLoadInfo(string savePath, string imagePath, Transform display)
    {
        if (File.Exists(savePath))
        {
            Text timeText;
            Image[] playerFaces = new Image[3];
            Text[] playerHealth;
            Image screenshot;
            Sprite faceSprite;
            Text locationText, turnText;

            string time = string.Empty;
            string scene = string.Empty;
            string turn = string.Empty;
            string[] partyMemberName = new string[3];

            BinaryFormatter bf = new BinaryFormatter();
            // The custom binder from GameInfo is set before deserializing, so type resolution for
            // the save goes through it.
            bf.Binder = new GameInfo.SaveBinder();
            FileStream file = File.Open(savePath, FileMode.Open);
            SaveDataStrings data = (SaveDataStrings)bf.Deserialize(file);
            file.Close();

            // Only the GameInfo pack is read; each of its rows is a string list whose first
            // element is the key and whose next elements are the values.
            SaveDataStrings.DataPack gameInfoData = data.GetDataPack("GameInfo");

            int len = gameInfoData.datalist.Count;
            for (int i = 0; i < len; i++)
            {
                if (gameInfoData.datalist[i].datalist[0] == "PlayTime")
                {
                    // Values 1 to 3 are joined with colons, so a row PlayTime, 2, 05, 31 shows as
                    // 2:05:31.
                    time = gameInfoData.datalist[i].datalist[1] + ":" + gameInfoData.datalist[i].datalist[2] + ":" + gameInfoData.datalist[i].datalist[3];
                }
                if (gameInfoData.datalist[i].datalist[0] == "DungeonSceneName")
                {
                    scene = gameInfoData.datalist[i].datalist[1];
                }
                // Expects three names after the key; each is searched with Contains when the
                // portraits are picked.
                if (gameInfoData.datalist[i].datalist[0] == "Party")
                {
                    partyMemberName[0] = gameInfoData.datalist[i].datalist[1];
                    partyMemberName[1] = gameInfoData.datalist[i].datalist[2];
                    partyMemberName[2] = gameInfoData.datalist[i].datalist[3];
                }
                if(gameInfoData.datalist[i].datalist[0] == "NarrativeTurn")
                {
                    turn = gameInfoData.datalist[i].datalist[1];
                }
            }


            faceSprite = Resources.Load<Sprite>("capture");
            timeText = display.Find("TimeDisplay").GetComponent<Text>();
            timeText.text = time;
            locationText = display.Find("LocationDisplay").GetComponent<Text>();
            string scena = string.Empty;
            // The chain uses substring tests and stops at the first match, so order matters.
            // JardinDelDescenso_Tuberias must come before JardinDelDescenso, or a pipes scene
            // would get SCE_JAR. A scene matching none of the keys leaves the location text empty.
            if (scene.Contains("Shinn_570"))
            {
                scena = LocalizedText.LocalizeCode("SCE_570");
            }
            else if (scene.Contains("Shinn_566"))
            {
                scena = LocalizedText.LocalizeCode("SCE_566");
            }
            else if (scene.Contains("Shinn_567"))
            {
                scena = LocalizedText.LocalizeCode("SCE_567");
            }
            else if (scene.Contains("Shinn_568"))
            {
                scena = LocalizedText.LocalizeCode("SCE_568");
            }
            else if (scene.Contains("CostaPenumbra"))
            {
                scena = LocalizedText.LocalizeCode("SCE_COST");
            }
            else if (scene.Contains("EntradaRuinosa"))
            {
                scena = LocalizedText.LocalizeCode("SCE_RUI");
            }
            else if (scene.Contains("JardinDelDescenso_Tuberias"))
            {
                scena = LocalizedText.LocalizeCode("SCE_TUB");
            }
            else if (scene.Contains("JardinDelDescenso"))
            {
                scena = LocalizedText.LocalizeCode("SCE_JAR");
            }
            else if (scene.Contains("GaleriasDelReto"))
            {
                scena = LocalizedText.LocalizeCode("SCE_GAL");
            }
            else if (scene.Contains("Laboratorio"))
            {
                scena = LocalizedText.LocalizeCode("SCE_LAB");
            }
            else if (scene.Contains("Descanso"))
            {
                scena = LocalizedText.LocalizeCode("SCE_DES");
            }
            else if (scene.Contains("Defensa"))
            {
                scena = LocalizedText.LocalizeCode("SCE_ULT");
            }
            else if (scene.Contains("Trono"))
            {
                scena = LocalizedText.LocalizeCode("SCE_TRO");
            }
            else if (scene.Contains("Ranura"))
            {
                scena = LocalizedText.LocalizeCode("SCE_RAN");
            }
            locationText.text = scena;
            turnText = display.Find("Turn").GetComponent<Text>();
            turnText.text = turn;

            screenshot = display.Find("ScreenshotDisplay").GetComponent<Image>();

            // The screenshot is read through a file URL into a 384 x 216 texture;
            // LoadImageIntoTexture replaces the texture contents with the decoded PNG.
            string pngPath = "file:///" + imagePath;
            Texture2D loadTexture = new Texture2D(384, 216);

            using (WWW www = new WWW(pngPath))
                www.LoadImageIntoTexture(loadTexture);

            // The sprite covers the whole texture with a centred pivot; the screenshot image is
            // then made fully opaque, since HideLoadInfo may have left it transparent.
            faceSprite = Sprite.Create(loadTexture, new Rect(0, 0, loadTexture.width, loadTexture.height), new Vector2(0.5f, 0.5f));
            screenshot.color = new Color(1, 1, 1, 1);
            screenshot.sprite = faceSprite;

            playerHealth = new Text[3];

            for (int i = 0; i < playerFaces.Length; i++)
            {
                playerFaces[i] = display.Find("Party").Find("Frame" + i).Find("CharacterImage").GetComponent<Image>();
                // Names are matched by substring; a name matching none of the three characters
                // gets a fully transparent portrait, which hides that frame's image.
                if (partyMemberName[i].Contains("Galina"))
                {
                    playerFaces[i].color = new Color(1, 1, 1, 1);
                    playerFaces[i].sprite = characterIcons[0];
                }
                else if (partyMemberName[i].Contains("Stalos"))
                {
                    playerFaces[i].color = new Color(1, 1, 1, 1);
                    playerFaces[i].sprite = characterIcons[2];
                }
                else if (partyMemberName[i].Contains("Berani"))
                {
                    playerFaces[i].color = new Color(1, 1, 1, 1);
                    playerFaces[i].sprite = characterIcons[1];
                }
                else
                {
                    playerFaces[i].color = new Color(1, 1, 1, 0);
                }
            }
        }
    }

    /// <summary>
    /// Resets one slot panel to its empty look: time and turn text cleared, the no-saved-game
    /// message shown, and the screenshot and all three portraits made transparent rather than
    /// deactivated.
    /// </summary>
    void HideLoadInfo(Transform display)
    {
        Text timeText;
        Image[] playerFaces = new Image[3];
        Text[] playerHealth;
        Image screenshot;
        Text locationText, turnText;

        string[] partyMemberName = new string[3];

        timeText = display.Find("TimeDisplay").GetComponent<Text>();
        timeText.text = string.Empty;
        locationText = display.Find("LocationDisplay").GetComponent<Text>();
        locationText.text = LocalizedText.LocalizeCode("MM_NOSAVEDGAME");

        screenshot = display.Find("ScreenshotDisplay").GetComponent<Image>();
        screenshot.color = new Color(1, 1, 1, 0);
        turnText = display.Find("Turn").GetComponent<Text>();
        turnText.text = string.Empty;

        playerHealth = new Text[3];
        for (int i = 0; i < playerFaces.Length; i++)
        {
            playerFaces[i] = display.Find("Party").Find("Frame" + i).Find("CharacterImage").GetComponent<Image>();
            playerFaces[i].color = new Color(1, 1, 1, 0);
        }
    }

    /// <summary>
    /// Runs once per frame while the state is active; with the popup open only its confirm and
    /// cancel are handled, otherwise the frame handles navigation, action and back.
    /// </summary>
    public override void OnStateUpdate()
    {
        if (confirmMode == false)
        {
            // The moved flag turns a held direction into one step; it clears once input returns to
            // None.
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Up && !moved)
            {
                SelectUp();
            }
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Down && !moved)
            {
                SelectDown();
            }
            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None)
            {
                moved = false;
            }

            // In save mode an occupied slot whose file exists asks for confirmation first, while
            // any other slot is saved at once; the confirm sound plays in every save case.
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                if (saving == true)
                {
                    if (savesArray != null)
                    {
                        if (savesArray[saveDisplayIndex] != string.Empty)
                        {
                            if (File.Exists(savesArray[saveDisplayIndex]))
                            {
                                ShowConfirm();
                            }
                            else
                                ActuallySave(saveDisplayIndex);
                        }
                        else
                            ActuallySave(saveDisplayIndex);
                    }
                    else
                        ActuallySave(saveDisplayIndex);

                    //Reproducir sonido afirmación
                    AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                }
                else
                {
                    //Baja la música cuando selecciona cargar una partida
                    if (AudioController.current.musicAudio[0].isPlaying)
                    {
                        // The music fades out whenever load is pressed, even if the slot then
                        // turns out to be empty.
                        StartCoroutine(AudioController.audioFadeOutToMin(AudioController.current.musicAudio[0], 1.0f, 0.0f));
                    }

                    // Loading a filled slot removes the start-game helpers, hides screen 1, loads
                    // the file and moves to NodeWorld; an empty slot only plays the error sound.
                    if (savesArray[saveDisplayIndex] != string.Empty)
                    {
                        //Reproducir sonido afirmación
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[0], true);
                        FSM.currentState.gameObject.GetComponent<GameStateStartGame>().RemoveHelpers();
                        FSM.currentState.screen[1].SetActive(false);
                        GameInfo.Load(savesArray[saveDisplayIndex]);
                        FSM.currentState.ChangeState(FSM.State.NodeWorld);
                    }
                    // Reproducir sonido Error
                    else
                        AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);
                }

            }

            // Back returns to the Start state when opened from the start menu, and flags
            // comeFromSaveLoad there; in game it goes to SubMenu after loading and to NodeWorld
            // after saving.
            if (InputController.current.playerInput.worldSkill.buttonDown)
            {
                //Reproducir sonido cancelar
                AudioController.current.audioPSW(AudioController.current.interfaceAudio[1], true);

                if (MenuInfo.current.fromStartMenu)
                {
                    GameObject.Find("GameMaster").GetComponent<GameStateStartGame>().comeFromSaveLoad = true;
                    FSM.currentState.ChangeState(FSM.State.Start);
                }
                else if (MenuInfo.current.fromStartMenu == false)
                {
                    if (!saving)
                    {
                        FSM.currentState.ChangeState(FSM.State.SubMenu);
                    }
                    else
                        FSM.currentState.ChangeState(FSM.State.NodeWorld);
                }
            }
        }
        else
        {
            // Confirm closes the popup and then saves over the slot; cancel only closes it, so the
            // selection stays where it was.
            if (InputController.current.playerInput.worldAction.buttonDown)
            {
                HideConfirm();
                ActuallySave(saveDisplayIndex);
            }
            else if (InputController.current.playerInput.worldSkill.buttonDown)
            {
                HideConfirm();
            }
        }
    }

    /// <summary>
    /// Clears the mode flags so the next entry starts from loading and the in-game layout unless
    /// the caller sets them again. Helper button images are removed only on the in-game path, and
    /// the camera override is released.
    /// </summary>
    public override void OnStateExit()
    {
        if (MenuInfo.current.fromStartMenu)
        {
            MenuInfo.current.fromStartMenu = false;
        }
        else
        {
            InputController.current.RemoveAllButtonImagesContaining("HelperButton");
        }
        saving = false;
        menuScreen.SetActive(false);
        GameInfo.current.isCameraOverridden = false;
    }

    /// <summary>
    /// Moves the highlight one slot down without wrapping; at the last slot it only redraws the
    /// selection.
    /// </summary>
    void SelectDown()
    {
        if (saveDisplayIndex < saveDisplays.Length - 1)
        {
            saveDisplayIndex++;
            moved = true;
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);
        }
        ShowSelected();
    }

    /// <summary>
    /// Moves the highlight one slot up without wrapping. At the top, moved stays false, so holding
    /// Up calls this each frame and ShowSelected restarts the gear each time.
    /// </summary>
    void SelectUp()
    {
        if (saveDisplayIndex > 0)
        {
            saveDisplayIndex--;
            moved = true;
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[2], true);
        }
        ShowSelected();
    }

    /// <summary>
    /// The EasyButtons attribute lets this be run from the inspector as well.
    /// </summary>
    [Button]
    void ShowSelected()
    {
        // Stopping the old coroutine keeps a single gear turning; without it, every change would
        // add another endless rotation.
        if (gearCoroutine != null)
            StopCoroutine(gearCoroutine);

        for (int i = 0; i < saveDisplays.Length; i++)
        {
            // Every panel is pushed left to x = -44, then only the selected one is put back at x =
            // 0, so the highlight shows as a shift to the right.
            saveDisplays[i].transform.localPosition = new Vector3(-44f, 0, 0);
        }

        gearCoroutine = StartCoroutine(RotateGear(saveDisplays[saveDisplayIndex].transform.parent.Find("Gear")));
        saveDisplays[saveDisplayIndex].transform.localPosition = new Vector3(0f, 0f, 0f);

    }

    /// <summary>
    /// Turns the gear one degree about z each frame until ShowSelected stops it; the speed follows
    /// the frame rate, so at 60 fps it turns 60 degrees a second.
    /// </summary>
    IEnumerator RotateGear(Transform gear)
    {
        while (true)
        {
            gear.Rotate(new Vector3(0, 0, 1f));
            yield return null;
        }
    }

    /// <summary>
    /// Passes the selected slot index to GameInfo.current.SaveMyGame and then returns to NodeWorld,
    /// so the menu closes after every save.
    /// </summary>
    void ActuallySave(int fileIndex)
    {
        GameInfo.current.SaveMyGame(fileIndex);
        FSM.currentState.ChangeState(FSM.State.NodeWorld);
    }

    /// <summary>
    /// Builds the overwrite popup and binds its OK and Cancel images to the action and skill
    /// buttons. confirmMode is set first so that from the next frame OnStateUpdate answers only the
    /// popup.
    /// </summary>
    void ShowConfirm()
    {
        confirmMode = true;

        confirmInstance = Instantiate(confirmPrefab);
        Image buttonOk = confirmInstance.transform.Find("OK").GetComponent<Image>();
        Image buttonCancel = confirmInstance.transform.Find("Cancel").GetComponent<Image>();
        Text confirmText = confirmInstance.transform.Find("ConfirmText").GetComponent<Text>();

        confirmText.text = "MM_OVERWRITE";

        // Images left over under the same names are removed before the new ones are registered, so
        // a second popup does not add duplicate entries.
        InputController.current.RemoveAllButtonImagesContaining("QuitOkButton");
        InputController.current.RemoveAllButtonImagesContaining("QuitCancelButton");

        buttonOk.color = new Color(0, 0, 0, 0);
        buttonCancel.color = new Color(0, 0, 0, 0);
        // Every child except the Text label is destroyed. Unity's Destroy takes effect at the end
        // of the frame, so childCount does not change while this loop runs.
        for (int i = 0; i < buttonOk.transform.childCount; i++)
        {
            if (buttonOk.transform.GetChild(i).name != "Text")
            {
                Destroy((buttonOk.transform.GetChild(i).gameObject));
            }
        }
        for (int i = 0; i < buttonCancel.transform.childCount; i++)
        {
            if (buttonCancel.transform.GetChild(i).name != "Text")
            {
                Destroy((buttonCancel.transform.GetChild(i).gameObject));
            }
        }

        InputController.current.SetPopupButtonImage("QuitOkButton", buttonOk.gameObject, InputController.InputButtonType.WorldAction);//3 es A OK
        InputController.current.SetPopupButtonImage("QuitCancelButton", buttonCancel.gameObject, InputController.InputButtonType.WorldSkill);// 0 es X CANCEL
    }

    /// <summary>
    /// Closes the popup and returns input to normal navigation on the next frame.
    /// </summary>
    void HideConfirm()
    {
        confirmMode = false;
        Destroy(confirmInstance);
    }

    /// <summary>
    /// Sets up the button hints along the bottom in one of three ways: saving uses the five hint
    /// slots on screen 5, the PressStart scene hides the screen 5 hints, and loading in game hides
    /// the screen 5 background and relabels the three hints on screen 1 instead.
    /// </summary>
    void ShowSaveLoadHelpers()
    {
        if(saving)
        {
            helpers = FSM.currentState.screen[5].transform.Find("Helpers");
            helpers.transform.Find("BackgroundHelpers").gameObject.SetActive(true);

            helpers.Find("ImageSL0").gameObject.SetActive(true);
            helpers.Find("ImageSL1").gameObject.SetActive(true);

            helperText0 = helpers.Find("ImageSL0").Find("Text").GetComponent<Text>();
            helperText1 = helpers.Find("ImageSL1").Find("Text").GetComponent<Text>();
            helperText2 = helpers.Find("ImageSL2").Find("Text").GetComponent<Text>();
            helperText3 = helpers.Find("ImageSL3").Find("Text").GetComponent<Text>();
            helperText4 = helpers.Find("ImageSL4").Find("Text").GetComponent<Text>();

            helperImage0 = helpers.Find("ImageSL0").GetComponent<Image>();
            helperImage1 = helpers.Find("ImageSL1").GetComponent<Image>();
            helperImage2 = helpers.Find("ImageSL2").GetComponent<Image>();
            helperImage3 = helpers.Find("ImageSL3").GetComponent<Image>();
            helperImage4 = helpers.Find("ImageSL4").GetComponent<Image>();

            // Old HelperButton images are cleared before new ones are registered; the named
            // removals follow the bulk removal.
            InputController.current.RemoveAllButtonImagesContaining("HelperButton");

            InputController.current.RemoveButtonImage("HelperButton0");
            InputController.current.RemoveButtonImage("HelperButton1");
            InputController.current.RemoveButtonImage("HelperButton2");
            InputController.current.RemoveButtonImage("HelperButton3");
            InputController.current.RemoveButtonImage("HelperButton4");
            // The button sprite set is taken from the MenuStateSubMenu component on the same
            // GameObject, so that component must be present.
            buttons = GetComponent<MenuStateSubMenu>().buttons;

            // The hint image is made fully transparent before the button glyph is attached to it;
            // only slots 0 and 1 are bound, to action and skill.
            helperImage0.color = new Color(0, 0, 0, 0);
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction);//3 es A 
            helperImage1.color = new Color(0, 0, 0, 0);
            InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill); // 0 es X

            helperText0.text = LocalizedText.LocalizeCode("MM_SAVEG");
            helperText1.text = LocalizedText.LocalizeCode("MN_BACK");
            helperText2.text = string.Empty;
            helperText3.text = string.Empty;
            helperText4.text = string.Empty;

        }

        else if(SceneManager.GetActiveScene().name == "PressStart")
        {
            // From the title scene the screen 5 hint background and its first two hints are
            // hidden, and no button images are registered here.
            helpers = FSM.currentState.screen[5].transform.Find("Helpers");
            helpers.transform.Find("BackgroundHelpers").gameObject.SetActive(false);

            helpers.Find("ImageSL0").gameObject.SetActive(false);
            helpers.Find("ImageSL1").gameObject.SetActive(false);
        }
        else
        {
            helpers = FSM.currentState.screen[5].transform.Find("Helpers");
            helpers.transform.Find("BackgroundHelpers").gameObject.SetActive(false);

            InputController.current.RemoveAllButtonImagesContaining("HelperButton");

            InputController.current.RemoveButtonImage("HelperButton0");
            InputController.current.RemoveButtonImage("HelperButton1");
            InputController.current.RemoveButtonImage("HelperButton2");

            // Loading in game reuses the hint slots of screen 1, named Image (0) to Image (2),
            // instead of those on screen 5.
            helpers = FSM.currentState.screen[1].transform.Find("Helpers");
            helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
            helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
            helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();

            helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
            helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
            helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();

            buttons = GetComponent<MenuStateSubMenu>().buttons;

            helperImage0.color = new Color(0, 0, 0, 0);
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.WorldAction);//3 es A 
            helperImage1.color = new Color(0, 0, 0, 0);
            InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldSkill); // 0 es X

            // The third hint image is made transparent and its text cleared, so only Load and Back
            // show.
            helperImage2.color = new Color(0, 0, 0, 0);

            helperText0.text = LocalizedText.LocalizeCode("MM_LOADG");
            helperText1.text = LocalizedText.LocalizeCode("MN_BACK");
            helperText2.text = string.Empty;
        }
    }
}
