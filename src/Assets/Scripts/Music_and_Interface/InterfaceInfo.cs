/*
 * Keeps one persistent localization object that picks the game language and loads the translated
 * strings. Once GameInfo reports it has loaded, FirstSet chooses a language from the saved option,
 * the Steam client language or the system language. Along the way it also fills the start-game
 * screen's video, language and subtitle selections, then calls SetLang unless a scene is already
 * loaded. SetLang rebuilds the parallel codeArray and textArray from the CSV files and raises
 * InterfaceLoaded or NonWorldSceneLoaded depending on the game state. After that, Update reloads
 * the strings whenever languaje changes.
 */
using UnityEngine;
using System.Collections.Generic;
using Steamworks;

public class InterfaceInfo : MonoBehaviour {


    public delegate void mydelegate();
    public static event mydelegate InterfaceLoaded;
    public static event mydelegate NonWorldSceneLoaded;
    public static InterfaceInfo current;

    public string menuName;
    /// <summary>
    /// Filled in step with codeArray, so the text at an index is the translation of the code at the
    /// same index.
    /// </summary>
    public List<string> textArray = new List<string>();
    public List<string> codeArray = new List<string>();

    public string characterName;
    public Equipment displayedEquipment;
    public int equipIndex;
    public TextAsset[] csvFiles;
    public Lang languaje;
    private Lang currentLang;
    public bool languajeSet;

    public GameObject audioInterfaceGO;
    public GameObject cursor;
    public GameObject cursorIns;

    /// <summary>
    /// Update does nothing until this is true; within this class only SetLang sets it, so the first
    /// load has to come through FirstSet.
    /// </summary>
    public bool initialized;

    public bool getSteamLang;
    /// <summary>
    /// Raw value read from the languajeSet preference, where 0 means no saved choice.
    /// </summary>
    public int languajeFromOptions;

    public enum Lang
    {
        SPA,
        ENG,
        JAP,
    };

    public void Awake()
    {
       // The first instance becomes current, subscribes FirstSet and survives scene loads; any
       // later copy destroys itself, so FirstSet is subscribed only once.
       if(current == null)
        {
            current = this;
            GameInfo.GameInfoLoaded += FirstSet;
            DontDestroyOnLoad(gameObject);
        }
       else if(current != this)
        {
            Destroy(gameObject);
        }
    }

    public void Update()
    {
        if (initialized)
        {
            // Assigning a new languaje from elsewhere marks the strings stale, so the next frame
            // reloads them.
            if(languaje != currentLang)
            {
                languajeSet = false;
            }
            if (!languajeSet)
            {
                SetLang();
            }
        }
    }

    /// <summary>
    /// langIndex selects the CSV column: column 0 holds the codes and the later columns hold
    /// translations.
    /// </summary>
    void GetLocalizationCodes(int langIndex)
    {
        codeArray.Clear();
        textArray.Clear();
        for (int i = 0; i < csvFiles.Length; i++)
        {
            string[,] grid;
            grid = CSVReader.SplitCsvGrid(csvFiles[i].text);

            // The grid is indexed [column, row], and every row of every file is appended in file
            // order, so duplicate codes from different files are all kept.
            for (int y = 0; y < grid.GetLength(1); y++)
            {
                codeArray.Add(grid[0, y]);
                textArray.Add(grid[langIndex, y]);
            }
        }
    }

    void SetLang()
    {
        currentLang = languaje;

        // Enum order SPA=0, ENG=1, JAP=2 plus one gives the column; for example, ENG reads column
        // 2.
        var index = ((int)languaje) + 1;

        GetLocalizationCodes(index);

        languajeSet = true;
        initialized = true;
        
        // The events fire only when no scene is marked loaded; World state gets InterfaceLoaded
        // and any other state gets NonWorldSceneLoaded.
        if (!SceneController.scene.sceneLoaded)
        {
            if(GameInfo.current.gameState == GameInfo.GameState.World)
            {
                InterfaceLoaded();
            }
            else
            {
                NonWorldSceneLoaded();
            }
        }
    }

    void FirstSet()
    {

        // getSteamLang ends up true only if a SteamManager object carrying a SteamManager
        // component has enableSteam set.
        GameObject go = GameObject.Find("SteamManager");
        
        if(go != null)
        {
            SteamManager sm;
            sm = go.GetComponent<SteamManager>();

            if(sm != null)
            {
                getSteamLang = sm.enableSteam;
            }
            else
            {
                getSteamLang = false;
            }
        }
        else
        {
            getSteamLang = false;
        }

        // GetInt returns 0 when the key is missing, which the branch below treats as no stored
        // choice.
        languajeFromOptions = PlayerPrefs.GetInt("languajeSet");

        if (languajeFromOptions == 0)
        {
            // The Steam language needs both the Steam API initialized and the manager enabled;
            // otherwise the operating system language decides.
            if (SteamManager.Initialized&&getSteamLang)
            {

                languaje = GetSteamLanguaje();

            }
            else
            {
                // Each branch uses the same numbering as the saved option below (1 English, 2
                // Japanese, 3 Spanish) and resets subtitles to 0; any other system language falls
                // back to English.
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Spanish:
                        languaje = Lang.SPA;

                        FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 3;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 3;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                        break;
                    case SystemLanguage.Japanese:
                        languaje = Lang.JAP;

                        FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 2;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 2;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                        break;
                    default:
                        languaje = Lang.ENG;


                        FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 1;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 1;
                        FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                        break;
                }
            }
        }
        else
        {
            // Saved values outside 1 to 3 leave languaje as it was.
            switch (languajeFromOptions)
            {
                case 1:
                    languaje = Lang.ENG;
                    break;
                case 2:
                    languaje = Lang.JAP;
                    break;
                case 3:
                    languaje = Lang.SPA;
                    break;
            }

            // Stored choices are copied into the start-game state only for keys that exist;
            // otherwise its current values stay.
            if (PlayerPrefs.HasKey("subtitlesSet"))
            {
                FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = PlayerPrefs.GetInt("subtitlesSet");
            }

            if (PlayerPrefs.HasKey("languajeSet"))
            {
                FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = PlayerPrefs.GetInt("languajeSet");
            }

            if (PlayerPrefs.HasKey("audiovideoSet"))
            {
                FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = PlayerPrefs.GetInt("audiovideoSet");
            }
        
        }

        // Skipped when a scene is already loaded, in which case no strings are loaded and no event
        // is raised here.
        if (!SceneController.scene.sceneLoaded)
        {

            SetLang();
        }
    }

    /// <summary>
    /// Maps the Steam UI language name to a Lang value and sets the matching start-game selections;
    /// unlisted languages fall back to English.
    /// </summary>
    Lang GetSteamLanguaje()
    {
        switch (SteamUtils.GetSteamUILanguage())
        {
            case "english":
                FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 1;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 1;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                return Lang.ENG;
            case "spanish":
                FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 3;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 3;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                return Lang.SPA;
            case "japanese":
                FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 2;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 2;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                return Lang.JAP;
            default:
                FSM.currentState.GetComponent<GameStateStartGame>().selectedVideo = 1;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage = 1;
                FSM.currentState.GetComponent<GameStateStartGame>().selectedSubtitles = 0;
                return Lang.ENG;
        
        }
    }

}
