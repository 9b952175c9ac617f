/*
 * Keeps one persistent object holding the game state that must survive scene changes. It also
 * counts play time and drives saving, loading and achievement checks. Awake keeps the first
 * instance as the static current and marks it to survive scene loads. It also hooks Init to scene
 * loading, SaveInfo to the inventories-saved event and LoadInfo to the LoadGame event. A save
 * starts in SaveMyGame, which raises SaveGame with an empty SaveDataStrings; when Inventory
 * reports all inventories saved, SaveInfo adds the "GameInfo" pack, writes a thumbnail and
 * serializes everything to savedGame{n}.dat. Loading runs the other way: Load deserializes through
 * SaveBinder and raises LoadGame, then LoadInfo restores fields from key-tagged entries and raises
 * GameInfoLoadedFromData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.Audio;
using TMPro;

/// <summary>
/// Many methods reach fields through the static current rather than this; on the surviving instance
/// both are the same object, so either form reads the same state.
/// </summary>
public class GameInfo : MonoBehaviour, GameInfo.Isaveable<SaveData> {

    /// <summary>
    /// Game info for updating info accross scenes
    /// </summary>


    // Global game event. No need to explain that
    // Delegate callback
    public delegate void mydelegate();
    /// <summary>
    /// Raised by Init once the grid and dialogue manager references have been refreshed for the
    /// scene being loaded.
    /// </summary>
    public static event mydelegate GameInfoLoaded;

    public bool narrativeMusic;
    public bool turnoffMusic;
    public bool comefromPS;

    /// <summary>
    /// Singleton reference set by the first Awake; later instances destroy themselves, so code
    /// elsewhere can reach this state as GameInfo.current.
    /// </summary>
    public static GameInfo current;

    /// <summary>
    /// Set in Init from the object of FSM.currentState; SaveInfo and LoadInfo read and write its
    /// loruncKnown and iquiesKnown flags, so it must be assigned before either runs.
    /// </summary>
    public DialogueManager dm;


    [Header("Scenes")]
    public string startSceneName;
    public string battleSceneName;
    public string dungeonSceneName;

    public string currentShinnFlashback;
    public string[] ShinnFlashbackScenes;
    /// <summary>
    /// Saved and restored under the key "ShinnTime".
    /// </summary>
    public int currentShinnIndex;

    public GridMap currentGrid;

    public IntVector3 zoneLinkNodePosition;
    public NodeDirection zoneLinkFacing;
    public NodeDirection facing;



    /// <summary>
    /// Serializable bundle of a scene name, a grid node position and a facing; returnNode and
    /// shinnReturnNode each hold one of these.
    /// </summary>
    [Serializable]
    public struct TemporaryReturnNode
    {
        public string tempReturnScene;
        public IntVector3 tempNodePosition;
        public NodeDirection tempFacing;

        public TemporaryReturnNode(string sceneName, IntVector3 nodeGridPosition, NodeDirection facing)
        {
            this.tempReturnScene = sceneName;
            this.tempNodePosition = nodeGridPosition;
            this.tempFacing = facing;
        }
    }
    public TemporaryReturnNode returnNode;
    public TemporaryReturnNode shinnReturnNode;



    /// <summary>
    /// Different possible states of the game
    /// </summary>
    public enum GameState
    {
        PressStart, LoadData, Loading, Dialogue, Battle, World, Commerce, TravelMap, GameMenu, Cutscene, Cinematic, LevelUp, GameOver, GameEnd
    };
    // Pause state for disabling input
    [Header("GameStates")]
    public GameState lastState;
    public GameState gameState;
    public GameState nextState;

    // Different battle GameObjects
    public GameObject battleGO;
    public GameObject battleGOBoss;
    public GameObject battleTutorialGO;

    public Inventory sellerInventory;

    public bool isContextShown;
    public bool isMovementOverridden;
    public bool isCameraOverridden;
    public bool isInputOverridden;
    public bool isSkipping;
    public bool isCharacterMoving;
    public bool battleFromMenu;

    public bool saving;
    public bool loading;
    public bool charactersLoadFromData;
    public bool waitingForBattle;
    public bool waitingForFade; // Fading to black
    public bool camIsMoving;
    public bool loadFromFile;

    /// <summary>
    /// Timer used to trigger intro cutscene
    /// </summary>
    public float introTime;
    /// <summary>
    ///  Data of the current camera. Useful to store and resume camera data when applying FadeToBlack
    /// </summary>
    public CameraType cameraType;

    /// <summary>
    /// Characters in game
    /// </summary>
    public CharacterStats galina;
    public CharacterStats berani;
    public CharacterStats stalos;

    /// <summary>
    ///  Party and enemy controllers: Responsible of objects that play games and its stats
    /// </summary>
    [Header("Party and enemy controllers")]
    public PartyController currentParty;
    public PartyController savedParty;

    /// <summary>
    /// Playtime tracking
    /// </summary>
    public Inventory playerInventory;
    public Inventory battleItems;
    /// <summary>
    /// Advanced by TrackTime; saved under "PlayTime" as two-digit strings and parsed back by
    /// LoadInfo.
    /// </summary>
    public int playTimeHours;
    public int playTimeMinutes;
    public int playTimeSeconds;
    /// <summary>
    /// Fraction of a second accumulated toward the next whole second; reset to 0 in Awake and each
    /// time TrackTime counts a second.
    /// </summary>
    private float timeTrack;

    public enum CameraType
    {
        Menu, Battle, Dungeon, Town, Node,
    }

    [HeaderAttribute("Turn System")]
    public int currentTurn;
    public int currentZoneTurn;
    public int currentNarrativeTurn;

    [Header("Game configuration")]
    public int inputSystem;
    /// <summary>
    /// Set to true by LoadInfo when save data has been applied.
    /// </summary>
    public bool loadingSavedGame;

    /// <summary>
    /// CURRENT PLAYER POSITION
    /// </summary>
    public WorldNode node;
    /// <summary>
    /// Rebuilt by LoadInfo from the saved dungeon scene name and node coordinates.
    /// </summary>
    public SavedNode savedNode;

    /// <summary>
    /// Load management
    /// </summary>
    public int index;
    /// <summary>
    /// SaveMyGame resets the saved-index and saved-flag fields at the start of every save; LoadInfo
    /// sets charactersLoadFromData and resets characterLoadedIndex after applying data.
    /// </summary>
    public int characterLoadedIndex;
    public int characterSavedIndex;
    public int inventorySavedIndex;
    public bool playerInventorySaved;
    public bool battleItemsSaved;
    public bool inventoryEventLaunched;
    public int loadFile;
    public bool onAction;

    /// <summary>
    /// Game Events
    /// </summary>
    public Dictionary<string, string> gameEvents = new Dictionary<string, string>();
    public int[] stalosSkills = new int[4];
    public int[] galinaSkills = new int[4];
    public int[] beraniSkills = new int[4];
    /// <summary>
    /// Saved in full under "Followers"; LoadInfo clears it and refills it from the saved values, so
    /// the loaded order matches the saved order.
    /// </summary>
    public List<string> followingStrings = new List<string>();

    public float ardaliaItemCD = 0;

    //ARDALIA CHECKUPS
    public struct TokensAchievement
    {
        public int caballo;
        public int alfil;
        public int torre;
        public int reina;
    }
    public struct BossesAchievement
    {
        public int bosses;
        public int midBosses;
    }
    /// <summary>
    /// Saved and loaded in the order alfil, caballo, torre, reina; both methods must keep that
    /// order, since values are read back by position.
    /// </summary>
    public TokensAchievement tokensCounter;
    public BossesAchievement bossesCounter;


    /// <summary>
    /// Once a completion flag is true, the matching check method returns without counting; the
    /// weapon, armor and accessory flags are saved under "ItemsAchievements".
    /// </summary>
    protected bool tokensAchievementsCompleted = false;
    protected bool bossesAchievementsCompleted = false;
    protected bool accesoriesAchievementsCompleted = false;
    protected bool armorsAchievementsCompleted = false;
    protected bool weaponsAchievementsCompleted = false;

    public bool languajeFromOptions = false;

    /// <summary>
    /// Saved as one "True"/"False" string per entry, and LoadInfo reads back exactly four values
    /// into it.
    /// </summary>
    public bool[] deadHearts = new bool[4];

    public bool gardenFallenStalactite;

    public bool promaquinaAvailiable = false;

    /// <summary>
    /// Saveable parts fill the shared SaveDataStrings on save (with the target file index) and read
    /// their own data back from it on load.
    /// </summary>
    public interface Isaveable<SaveData> {
        void SaveInfo(SaveDataStrings data, int fileIndex);
        void LoadInfo(SaveDataStrings data);
    }

    // Delegates

    public delegate void loadDelegate(SaveDataStrings saveData);
    /// <summary>
    /// Raised by both Load overloads after deserialization; LoadInfo is subscribed in Awake, and
    /// handlers run synchronously before Load returns.
    /// </summary>
    public static event loadDelegate LoadGame;
    public delegate void loadOKDelegate(SaveDataStrings saveData);
    public static event loadOKDelegate GameInfoLoadedFromData;
    public delegate void saveDelegate(SaveDataStrings saveData, int fileIndex);
    /// <summary>
    /// Raised by SaveMyGame so each subscriber can add its data to the same SaveDataStrings before
    /// the file is written.
    /// </summary>
    public static event saveDelegate SaveGame;

    //! Awake is always called before any Start functions
    void Awake() {

        //! Check if instance already exists
        if (current == null) {
            //!  if not, set instance to this
            current = this;

            // Event subscriptions
            SceneController.LoadSceneStart += new SceneController.mydelegate(Init);
            Inventory.AllInventoriesSaved += new Inventory.allinventoriesOK(SaveInfo);
            LoadGame += new loadDelegate(LoadInfo);
            //! This makes the instance persistent amonst scenes so we can access it whenever we want.
            DontDestroyOnLoad(gameObject);
        } else if (current != this) {
            //! If instance already exists and it's not this then destroy it. This enforces our singleton pattern.
            Destroy(gameObject);
        }
        // Runs only on the surviving instance: a duplicate's Destroy takes effect at the end of
        // the frame, but current != this keeps it out of this block.
        if (current == this) {
            timeTrack = 0;
            currentTurn = 0;
            // Builds a new PartyController from the first three members of the existing one, so
            // currentParty must already hold three members when Awake runs.
            currentParty = new PartyController(current.currentParty.partyMembers[0], current.currentParty.partyMembers[1], current.currentParty.partyMembers[2]);
            index = 0;

            tokensCounter.alfil = 0;
            tokensCounter.caballo = 0;
            tokensCounter.torre = 0;
            tokensCounter.reina = 0;

            bossesCounter.bosses = 0;
            bossesCounter.midBosses = 0;
            
            accesoriesAchievementsCompleted = false;
            weaponsAchievementsCompleted = false;
            armorsAchievementsCompleted = false;
        }


    }

    /// <summary>
    /// Runs when a scene load starts; while sceneLoaded is still false it refreshes the grid and
    /// dialogue manager references for the new scene, then raises GameInfoLoaded.
    /// </summary>
    void Init() {
        if (!SceneController.scene.sceneLoaded) {
            GameObject go = GameObject.FindGameObjectWithTag("Grid");
            dm = FSM.currentState.GetComponent<DialogueManager>();
            // A scene with no object tagged "Grid" leaves currentGrid holding its previous value.
            if (go != null) {
                currentGrid = go.GetComponent<GridMap>();
            }
            GameInfoLoaded();
        }
    }


    private void Update() {
        TrackTime();
    }

    #region PlayTime
    /// <summary>
    /// Called every frame from Update. At 60 frames per second, deltaTime is about 0.0167, so
    /// timeTrack passes 1 after about 60 frames; one second is added and timeTrack restarts at 0,
    /// dropping the small excess over 1.
    /// </summary>
    public void TrackTime() {
        timeTrack += Time.deltaTime;
        if (timeTrack > 1) {
            playTimeSeconds++;
            timeTrack = 0;
        }
        // Equality checks are enough here because each call adds at most one second, and at most
        // one minute through the carry below.
        if (playTimeSeconds == 60) {
            playTimeSeconds = 0;
            playTimeMinutes++;
        }
        if (playTimeMinutes == 60) {
            playTimeMinutes = 0;
            playTimeHours++;
        }
    }
    #endregion

    public void AdvanceTurn() {
        currentTurn++;
        currentZoneTurn++;
    }

    public void ResetZoneTurn() {
        currentZoneTurn = 0;
    }

    #region SaveLoadManagement

    /// <summary>
    /// Counts save files numbered from 1 upward and stops at the first missing number; with
    /// savedGame1, 2 and 4 present it returns 2.
    /// </summary>
    int CountFiles() {
        int count = 0;
        bool endCount = false;
        int it = 1;
        while (!endCount) {
            if (File.Exists(Application.persistentDataPath + "/Saves/savedGame" + it + ".dat")) {
                count++;
            } else {
                endCount = true;
            }
            it++;
        }
        return count;
    }

    /// <summary>
    /// Clears the counters that track which characters and inventories have finished saving, then
    /// raises SaveGame; the file itself is written later, in SaveInfo, once Inventory raises
    /// AllInventoriesSaved.
    /// </summary>
    public void SaveMyGame(int fileIndex) {
        current.characterSavedIndex = 0;
        current.inventorySavedIndex = 0;
        current.playerInventorySaved = false;
        current.battleItemsSaved = false;
        current.inventoryEventLaunched = false;

        SaveDataStrings saveData = new SaveDataStrings();
        SaveGame(saveData, fileIndex);
    }

    /// <summary>
    /// Creates the Saves folder if needed and deletes any savedGameStr{n}.txt for this slot. It
    /// then writes the object with BinaryFormatter to savedGame{n}.dat; File.Create replaces an
    /// existing file of that name.
    /// </summary>
    public static void Save(int fileNumber, SaveDataStrings savedData) {
        if (!Directory.Exists(Application.persistentDataPath + "/Saves")) {
            Directory.CreateDirectory(Application.persistentDataPath + "/Saves");
        }
        if (File.Exists(Application.persistentDataPath + "/Saves/savedGameStr" + fileNumber + ".txt")) {
            File.Delete(Application.persistentDataPath + "/Saves/savedGameStr" + fileNumber + ".txt");
        }

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat");
        bf.Serialize(file, savedData);
        file.Close();

        Debug.Log("Game Saved to --------------------> " + Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat");
    }

    /// <summary>
    /// Does nothing when savedGame{n}.dat is missing. Otherwise it deserializes the data through
    /// SaveBinder and passes it to every LoadGame handler.
    /// </summary>
    public static void Load(int fileNumber) {
        Debug.Log("----------------------------------------------> GameInfo.Load: " + fileNumber);
        if (File.Exists(Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat")) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveBinder();
            FileStream file = File.Open(Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat", FileMode.Open);
            SaveDataStrings saveData = (SaveDataStrings)bf.Deserialize(file);

            file.Close();
            List<string> inputText = new List<string>();
            if (File.Exists(Application.persistentDataPath + "/Saves/savedGameStr" + fileNumber + ".txt")) // Save deletes this old text file
            using (StreamReader reader = File.OpenText(Application.persistentDataPath + "/Saves/savedGameStr" + fileNumber + ".txt")) {
                while (!reader.EndOfStream) {
                    inputText.Add(reader.ReadLine());
                }
            }

            LoadGame(saveData);
        }
    }

    /// <summary>
    /// Limits which types the formatter may create while reading a save. A name that does not
    /// resolve, or a type IsAllowed rejects, throws SerializationException and ends the
    /// deserialization.
    /// </summary>
    public sealed class SaveBinder : SerializationBinder {
        public override Type BindToType(string assemblyName, string typeName) {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsAllowed(type)) {
                throw new SerializationException("Type not allowed in save data: " + typeName);
            }
            return type;
        }

        /// <summary>
        /// Checks arrays through their element type and generic types through every type argument.
        /// It then accepts primitives, string, types from the assembly that defines
        /// SaveDataStrings, and System.Collections.Generic types. For example, List&lt;string&gt;
        /// passes: its argument string is allowed, and List&lt;&gt; lives in that namespace and
        /// assembly.
        /// </summary>
        private static bool IsAllowed(Type type) {
            if (type.IsArray) return IsAllowed(type.GetElementType());
            if (type.IsGenericType && !type.GetGenericArguments().All(IsAllowed)) return false;
            if (type.IsPrimitive || type == typeof(string) || type.Assembly == typeof(SaveDataStrings).Assembly) return true;
            return type.Assembly == typeof(List<>).Assembly && type.Namespace == "System.Collections.Generic";
        }
    }

    /// <summary>
    /// Same as the numbered overload but for any file path; loadFromFile is set to true even when
    /// the file does not exist.
    /// </summary>
    public static void Load(string savePath) {
        if (File.Exists(savePath)) {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new SaveBinder();
            FileStream file = File.Open(savePath, FileMode.Open);
            SaveDataStrings saveData = (SaveDataStrings)bf.Deserialize(file);

            file.Close();
            List<string> inputText = new List<string>();
            LoadGame(saveData);
        }
        current.loadFromFile = true;
    }

    /// <summary>
    /// Runs when Inventory raises AllInventoriesSaved. Each SetData call takes a key string
    /// followed by its values. LoadInfo matches datalist[0] against these exact keys and reads
    /// values by position, so keys and value order must stay identical in both methods.
    /// </summary>
    public void SaveInfo(SaveDataStrings data, int fileIndex) {
        List<SaveDataStrings.DataString> dataStrings = new List<SaveDataStrings.DataString>();
        // Added first because LoadInfo uses the restored dungeonSceneName when it rebuilds
        // savedNode from the following "SavedNode" entry.
        dataStrings.Add(data.SetData("DungeonSceneName", current.dungeonSceneName.ToString()));
        dataStrings.Add(data.SetData("SavedNode", current.node.positionIndex.x.ToString(), current.node.positionIndex.y.ToString(), current.node.positionIndex.z.ToString()));
        // D2 pads to two digits, so 5 hours, 7 minutes and 3 seconds are stored as "05", "07",
        // "03"; int.TryParse reads them back as 5, 7 and 3.
        dataStrings.Add(data.SetData("PlayTime", current.playTimeHours.ToString("D2"), current.playTimeMinutes.ToString("D2"), current.playTimeSeconds.ToString("D2")));
        dataStrings.Add(data.SetData("GameTurn", current.currentTurn.ToString()));
        dataStrings.Add(data.SetData("CurrentZoneTurn", current.currentZoneTurn.ToString()));
        dataStrings.Add(data.SetData("NarrativeTurn", current.currentNarrativeTurn.ToString()));
        dataStrings.Add(data.SetData("ShinnTime", current.currentShinnIndex.ToString()));
        dataStrings.Add(data.SetData("Party", current.currentParty.partyMembers[0], current.currentParty.partyMembers[1], current.currentParty.partyMembers[2]));
        dataStrings.Add(data.SetData("TokensCounter", new List<string> { tokensCounter.alfil.ToString(), tokensCounter.caballo.ToString(), tokensCounter.torre.ToString(),
            tokensCounter.reina.ToString() }));
        // The third value "0" is ignored on load; only positions 1 and 2 are read back.
        dataStrings.Add(data.SetData("BossesCounter", bossesCounter.bosses.ToString(), bossesCounter.midBosses.ToString(), "0"));
        dataStrings.Add(data.SetData("ItemsAchievements", weaponsAchievementsCompleted.ToString(), armorsAchievementsCompleted.ToString(), accesoriesAchievementsCompleted.ToString()));
        dataStrings.Add(data.SetData("EnemiesKnown", dm.loruncKnown.ToString(), dm.iquiesKnown.ToString(), "0"));
        dataStrings.Add(data.SetData("GardenStalactite", gardenFallenStalactite.ToString()));
        dataStrings.Add(data.SetData("PromaquinaAvailiable", promaquinaAvailiable.ToString()));

        List<string> deadHeartsStrings = new List<string>();
        for (int i = 0; i < deadHearts.Length; i++) {
            deadHeartsStrings.Add(deadHearts[i].ToString());
        }
        dataStrings.Add(data.SetData("DeadHeartsData", deadHeartsStrings));


        List<string> followingStringsFinal = new List<string>();
        for (int i = 0; i < followingStrings.Count; i++) {
            followingStringsFinal.Add(followingStrings[i]);
        }
        dataStrings.Add(data.SetData("Followers", followingStringsFinal));

        List<string> diaryStrings = new List<string>();
        for (int i = 0; i < ArtisticVariablesController.current.GetComponent<BestdiaryController>().diary_thresholdCounters.Length; i++) {
            diaryStrings.Add(ArtisticVariablesController.current.GetComponent<BestdiaryController>().diary_thresholdCounters[i].ToString());
        }
        dataStrings.Add(data.SetData("DiaryData", diaryStrings));

        SaveDataStrings.DataPack data1 = new SaveDataStrings.DataPack("GameInfo", dataStrings);

        data.SetPack(data1);
        // The thumbnail shares the slot index with the save file and is written before the .dat
        // file.
        TakeScreenshot(Application.persistentDataPath + "/Saves/savedGameStr" + fileIndex + ".png");
        Save(fileIndex, data);
    }

    /// <summary>
    /// Walks each saved entry once and branches on its key in datalist[0], with values from index 1
    /// onward. Unknown keys are skipped, and a key absent from the save leaves the matching field
    /// unchanged.
    /// </summary>
    public void LoadInfo(SaveDataStrings data) {
        Debug.Log("Loading 'GameInfo'");
        SaveDataStrings.DataPack infoData = data.GetDataPack("GameInfo");

        loadingSavedGame = true;

        List<string> auxList = new List<string>();
        for (int i = 0; i < infoData.datalist.Count; i++) {
            auxList.Add(infoData.datalist[i].datalist[0]);
            if (infoData.datalist[i].datalist[0] == "DungeonSceneName") {
                current.dungeonSceneName = infoData.datalist[i].datalist[1];
            }
            if (infoData.datalist[i].datalist[0] == "SavedNode") {
                int x, y, z;
                // If a value is not a valid integer, TryParse yields 0 for that coordinate instead
                // of throwing.
                int.TryParse(infoData.datalist[i].datalist[1], out x);
                int.TryParse(infoData.datalist[i].datalist[2], out y);
                int.TryParse(infoData.datalist[i].datalist[3], out z);
                IntVector3 pos = new IntVector3(x, y, z);
                current.savedNode = new SavedNode(current.dungeonSceneName, pos);
            }
            if (infoData.datalist[i].datalist[0] == "PlayTime") {
                int.TryParse(infoData.datalist[i].datalist[1], out current.playTimeHours);
                int.TryParse(infoData.datalist[i].datalist[2], out current.playTimeMinutes);
                int.TryParse(infoData.datalist[i].datalist[3], out current.playTimeSeconds);
            }
            if (infoData.datalist[i].datalist[0] == "GameTurn") {
                Debug.Log("TURNO CARGADO");
                int.TryParse(infoData.datalist[i].datalist[1], out current.currentTurn);
            }
            if (infoData.datalist[i].datalist[0] == "CurrentZoneTurn") {
                int.TryParse(infoData.datalist[i].datalist[1], out current.currentZoneTurn);
            }
            if (infoData.datalist[i].datalist[0] == "NarrativeTurn") {
                int.TryParse(infoData.datalist[i].datalist[1], out current.currentNarrativeTurn);
            }
            if (infoData.datalist[i].datalist[0] == "ShinnTime") {
                int.TryParse(infoData.datalist[i].datalist[1], out current.currentShinnIndex);
            }
            if (infoData.datalist[i].datalist[0] == "Party") {
                current.currentParty.partyMembers[0] = infoData.datalist[i].datalist[1];
                current.currentParty.partyMembers[1] = infoData.datalist[i].datalist[2];
                current.currentParty.partyMembers[2] = infoData.datalist[i].datalist[3];
            }
            if (infoData.datalist[i].datalist[0] == "TokensCounter") {
                // int.Parse and bool.Parse throw on malformed text, which stops the loop and skips
                // GameInfoLoadedFromData for the rest of the load.
                current.tokensCounter.alfil = int.Parse(infoData.datalist[i].datalist[1]);
                current.tokensCounter.caballo = int.Parse(infoData.datalist[i].datalist[2]);
                current.tokensCounter.torre = int.Parse(infoData.datalist[i].datalist[3]);
                current.tokensCounter.reina = int.Parse(infoData.datalist[i].datalist[4]);
            }
            if (infoData.datalist[i].datalist[0] == "BossesCounter") {
                current.bossesCounter.bosses = int.Parse(infoData.datalist[i].datalist[1]);
                current.bossesCounter.midBosses = int.Parse(infoData.datalist[i].datalist[2]);

            }
            if (infoData.datalist[i].datalist[0] == "ItemsAchievements") {
                current.weaponsAchievementsCompleted = bool.Parse(infoData.datalist[i].datalist[1]);
                current.armorsAchievementsCompleted = bool.Parse(infoData.datalist[i].datalist[2]);
                current.accesoriesAchievementsCompleted = bool.Parse(infoData.datalist[i].datalist[3]);
            }
            if (infoData.datalist[i].datalist[0] == "EnemiesKnown") {
                dm.loruncKnown = bool.Parse(infoData.datalist[i].datalist[1]);
                dm.iquiesKnown = bool.Parse(infoData.datalist[i].datalist[2]);
            }
            if(infoData.datalist[i].datalist[0] == "DiaryData") {
                List<string> auxDiary = new List<string>();

                // Reads exactly eight diary counters; an entry with fewer than eight values, or a
                // counter array shorter than eight, throws ArgumentOutOfRangeException.
                for (int j = 0; j < 8; j++) {
                    ArtisticVariablesController.current.GetComponent<BestdiaryController>().diary_thresholdCounters[j] = int.Parse(infoData.datalist[i].datalist[j + 1]);
                    
                }
            }
            if (infoData.datalist[i].datalist[0] == "GardenStalactite") {
                gardenFallenStalactite = bool.Parse(infoData.datalist[i].datalist[1]);
            }
            if (infoData.datalist[i].datalist[0] == "PromaquinaAvailiable") {
                promaquinaAvailiable = bool.Parse(infoData.datalist[i].datalist[1]);
            }

            if (infoData.datalist[i].datalist[0] == "DeadHeartsData") {
                List<string> deadHeartsAux = new List<string>();
                for (int j = 0; j < 4; j++) {
                    deadHearts[j] = bool.Parse(infoData.datalist[i].datalist[j + 1]);
                }
            }

            if (infoData.datalist[i].datalist[0] == "Followers") {
                List<string> auxFollowers = new List<string>();
                followingStrings.Clear();

                // Starts at 1 to skip the key, so every value after it becomes one follower entry;
                // an entry with only the key leaves the list empty.
                int j = 1;
                while (j < infoData.datalist[i].datalist.Count) {
                    followingStrings.Add(infoData.datalist[i].datalist[j]);
                    j++;
                }
            }
        }
        // Set after all entries are applied, so character loading that checks these fields sees
        // the restored party.
        current.charactersLoadFromData = true;
        current.characterLoadedIndex = 0;


        // Raised only after every entry has been processed, so handlers see all GameInfo fields
        // already restored.
        GameInfoLoadedFromData(data);

    }
    #endregion

    #region Steam Achievements Functions


    /// <summary>
    /// Each constructor stores the number as text in value and leaves value2 and value3 empty; the
    /// float uses the current culture's formatting.
    /// </summary>
    public struct SaveGameData {
        public string variableName;
        public string value;
        public string value2;
        public string value3;

        public SaveGameData(string variable, int integer) {
            variableName = variable;
            value = integer.ToString();
            value2 = string.Empty;
            value3 = string.Empty;
        }

        public SaveGameData(string variable, float floatNumber) {
            variableName = variable;
            value = floatNumber.ToString();
            value2 = string.Empty;
            value3 = string.Empty;
        }
    }


    /// <summary>
    /// Returns false only when the dungeon scene is named "BattleTesting"; every other scene name,
    /// including null, counts as allowed.
    /// </summary>
    public bool SceneAllowsAchievements() {
        return (current.dungeonSceneName != "BattleTesting");
    }

    /// <summary>
    /// Counts a boss or mid-boss kill while the boss achievement is not yet complete. It unlocks
    /// "KillAllBosses" at 5 bosses and 8 mid-bosses; if Steam is disabled the counters keep growing
    /// and the check repeats on the next kill.
    /// </summary>
    public void AddBossKilled(bool isMidBoss) {
        if (SceneAllowsAchievements()) {
            if (!bossesAchievementsCompleted) { 

                Debug.Log("Adding boss killed. Midboss? = " + isMidBoss);
                if (isMidBoss) {
                    bossesCounter.midBosses++;
                }
                else {
                    bossesCounter.bosses++;
                }
                if (bossesCounter.bosses >= 5 && bossesCounter.midBosses >= 8 && SteamManager.IsSteamEnabled()) {
                    // BOSS ACHIEVEMENT
                    SteamManager.UnlockSteamAchievement("KillAllBosses");
                    bossesAchievementsCompleted = true;

                }
            }
        }
        else {
            Debug.Log("Can't count achievements in BattleTesting");
        }
    }

    public void CheckSkillTokens() {
        if (SceneAllowsAchievements()) {
            if (!tokensAchievementsCompleted) {
                // Counts tokens in a local array from the current inventory contents on each call;
                // tokensCounter is not changed here.
                int[] collectedTokens = new int[4] { 0, 0, 0, 0 };

                Inventory inv = StatsGameObject.current.playerInventory;
                for (int i = 0; i < inv.slots.Count; i++) {
                    // The exact type comparison skips subclasses of SkillTokenData; empty slots
                    // are skipped before their data is read.
                    if (inv.slots[i] != null && inv.slots[i].data.GetType() == typeof(SkillTokenData)) {

                        SkillTokenData token = (SkillTokenData)inv.slots[i].data;

                        switch (token.token) {
                            case Skill.SkillToken.Alfil:
                                collectedTokens[0]++;
                                break;
                            case Skill.SkillToken.Caballo:
                                collectedTokens[1]++;
                                break;
                            case Skill.SkillToken.Torre:
                                collectedTokens[2]++;
                                break;
                            case Skill.SkillToken.Reina:
                                collectedTokens[3]++;
                                break;
                        }
                    }
                }

                // Needs at least 3 each of alfil, caballo and torre and 2 reina. The completed
                // flag is set only when Steam is enabled, so with Steam off the count is repeated
                // on every call.
                if (collectedTokens[0] >= 3 && collectedTokens[1] >= 3 && collectedTokens[2] >= 3 && collectedTokens[3] >= 2) {
                    // TOKENS ACHIEVEMENT
                    if (SteamManager.IsSteamEnabled()) {
                        SteamManager.UnlockSteamAchievement("GetAllTokens");
                        tokensAchievementsCompleted = true;
                    }
                }
            }
        }
        else {
            Debug.Log("Can't count achievements in BattleTesting");
        }
    }

    /// <summary>
    /// Gathers distinct weapon IDs from the inventory and from each character's equipped weapon;
    /// weapon IDs 6, 9, 16 and 23 are not counted. It unlocks "GetAllWeapons" at 19 distinct IDs,
    /// so the same weapon held twice counts once.
    /// </summary>
    public void CheckWeaponsAchievement() {
        if (SceneAllowsAchievements()) {
            if (!weaponsAchievementsCompleted) {
                List<int> collectedWeapons = new List<int>();

                Inventory inv = StatsGameObject.current.playerInventory;
                for (int i = 0; i < inv.slots.Count; i++) {
                    if (inv.slots[i] != null && inv.slots[i].data.GetType() == typeof(WeaponItemData)) {
                        int id = inv.slots[i].data.ID;
                        if (!collectedWeapons.Contains(id) && id != 6 && id != 9 && id != 16 && id != 23) {
                            collectedWeapons.Add(id);
                        }
                    }
                }
                List<WeaponItemData> systemWeapons = new List<WeaponItemData>();
                systemWeapons.Add(StatsGameObject.current.galinaStats.equipedWeapon);
                systemWeapons.Add(StatsGameObject.current.stalosStats.equipedWeapon);
                systemWeapons.Add(StatsGameObject.current.beraniStats.equipedWeapon);

                for (int i = 0; i < systemWeapons.Count; i++) {
                    if (systemWeapons[i] != null && systemWeapons[i].GetType() == typeof(WeaponItemData)) {
                        int id = systemWeapons[i].ID;
                        if (!collectedWeapons.Contains(id) && id != 6 && id != 9 && id != 16 && id != 23) {
                            collectedWeapons.Add(id);
                        }
                    }
                }

                if (collectedWeapons.Count >= 19) {
                    // WEAPON ACHIEVEMENT

                    if (SteamManager.IsSteamEnabled()) {
                        SteamManager.UnlockSteamAchievement("GetAllWeapons");
                        weaponsAchievementsCompleted = true;
                    }
                }
            }
        }
        else {
            Debug.Log("Can't count achievements in BattleTesting");
        }
    }


    /// <summary>
    /// Gathers distinct IDs of Belt, Breastplate and Vest accessories from the inventory and from
    /// each character's equipedGear1. It unlocks "GetAllArmors" at 21 distinct IDs.
    /// </summary>
    public void CheckArmorAchievement() {
        if (SceneAllowsAchievements()) {
            if (!armorsAchievementsCompleted) {
                List<int> collectedArmors = new List<int>();

                Inventory inv = StatsGameObject.current.playerInventory;
                for (int i = 0; i < inv.slots.Count; i++) {
                    if (inv.slots[i] != null && inv.slots[i].data.GetType() == typeof(AccesoryData)) {
                        if (((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.Belt ||
                            ((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.Breastplate ||
                            ((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.Vest) {
                            if (!collectedArmors.Contains(inv.slots[i].data.ID)) {
                                collectedArmors.Add(inv.slots[i].data.ID);
                            }
                        }

                    }
                }
                List<AccesoryData> systemArmors = new List<AccesoryData>();
                systemArmors.Add(StatsGameObject.current.galinaStats.equipedGear1);
                systemArmors.Add(StatsGameObject.current.stalosStats.equipedGear1);
                systemArmors.Add(StatsGameObject.current.beraniStats.equipedGear1);
                for (int i = 0; i < systemArmors.Count; i++) {
                    if (systemArmors[i] != null && systemArmors[i].GetType() == typeof(AccesoryData)) {
                        if (systemArmors[i].type == AccesoryData.AccesoryType.Belt ||
                            systemArmors[i].type == AccesoryData.AccesoryType.Breastplate ||
                            systemArmors[i].type == AccesoryData.AccesoryType.Vest) {
                            if (!collectedArmors.Contains(systemArmors[i].ID)) {
                                collectedArmors.Add(systemArmors[i].ID);
                            }
                        }
                    }
                }



                if (collectedArmors.Count >= 21) {
                    // ARMOR ACHIEVEMENT

                    if (SteamManager.IsSteamEnabled()) {
                        SteamManager.UnlockSteamAchievement("GetAllArmors");
                        armorsAchievementsCompleted = true;
                    }
                }
            }
        }
        else {
            Debug.Log("Can't count achievements in BattleTesting");
        }
    }


    /// <summary>
    /// Like CheckArmorAchievement, but for Ecora, Ring and ShoulderPad types, using each
    /// character's equipedGear2 and the "GetAllAccesories" achievement.
    /// </summary>
    public void CheckAccesoryAchievement() {
        if (SceneAllowsAchievements()) {
            if (!accesoriesAchievementsCompleted) {
                List<int> collectedAccesories = new List<int>();

                Inventory inv = StatsGameObject.current.playerInventory;
                for (int i = 0; i < inv.slots.Count; i++) {
                    if (inv.slots[i] != null && inv.slots[i].data.GetType() == typeof(AccesoryData)) {
                        if (((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.Ecora ||
                            ((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.Ring ||
                            ((AccesoryData)inv.slots[i].data).type == AccesoryData.AccesoryType.ShoulderPad) {
                            if (!collectedAccesories.Contains(inv.slots[i].data.ID)) {
                                collectedAccesories.Add(inv.slots[i].data.ID);
                            }
                        }
                    }
                }
                List<AccesoryData> systemAccesories = new List<AccesoryData>();
                systemAccesories.Add(StatsGameObject.current.galinaStats.equipedGear2);
                systemAccesories.Add(StatsGameObject.current.stalosStats.equipedGear2);
                systemAccesories.Add(StatsGameObject.current.beraniStats.equipedGear2);
                for (int i = 0; i < systemAccesories.Count; i++) {
                    if (systemAccesories[i] != null && systemAccesories[i].GetType() == typeof(AccesoryData)) {
                        if (systemAccesories[i].type == AccesoryData.AccesoryType.Ecora ||
                            systemAccesories[i].type == AccesoryData.AccesoryType.Ring ||
                            systemAccesories[i].type == AccesoryData.AccesoryType.ShoulderPad) {
                            if (!collectedAccesories.Contains(systemAccesories[i].ID)) {
                                collectedAccesories.Add(systemAccesories[i].ID);
                            }
                        }
                    }
                }


                if (collectedAccesories.Count >= 21) {
                    // ACCESORIES ACHIEVEMENT

                    if (SteamManager.IsSteamEnabled()) {
                        SteamManager.UnlockSteamAchievement("GetAllAccesories");
                        accesoriesAchievementsCompleted = true;
                    }
                }
            }
        }
        else {
            Debug.Log("Can't count achievements in BattleTesting");
        }
    }

    /// <summary>
    /// Clears the token and boss counters and the weapon, armor and accessory completion flags.
    /// </summary>
    public void ResetAchievementsCount() {
        tokensCounter.alfil = 0;
        tokensCounter.caballo = 0;
        tokensCounter.torre = 0;
        tokensCounter.reina = 0;

        bossesCounter.bosses = 0;
        bossesCounter.midBosses = 0;

        accesoriesAchievementsCompleted = false;
        weaponsAchievementsCompleted = false;
        armorsAchievementsCompleted = false;
    }

    #endregion

    #region TakeScreenshot


    /// <summary>
    /// Renders the world camera into a 229x129 RenderTexture with a 24-bit depth buffer and copies
    /// it into an RGB24 texture. It then encodes that texture as PNG and writes it to filename.
    /// ReadPixels reads from RenderTexture.active, so rt must be made active after Render and
    /// before the copy. The camera target and the active texture are reset afterwards so normal
    /// rendering resumes.
    /// </summary>
    public void TakeScreenshot(string filename) {
        int width = 229;
        int height = 129;
        RenderTexture rt = new RenderTexture(width, height, 24);
        MainCameraController.mainCam.cam_World.GetComponent<Camera>().targetTexture = rt;
        Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
        MainCameraController.mainCam.cam_World.GetComponent<Camera>().Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        MainCameraController.mainCam.cam_World.GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);

        byte[] bytes = screenShot.EncodeToPNG();
        System.IO.File.WriteAllBytes(filename, bytes);
    }
    #endregion


}

/// <summary>
/// Serializable holder of scene names, state, play time, party and position fields.
/// </summary>
[Serializable]
public class SaveData {

    // All scene name variables
    public string startSceneName;

    // battle scene
    public string battleSceneName;

    /// nodeEvents variables
    public string dungeonSceneName;
    public string townSceneName;
    public string travelSceneName;

    public IntVector3 zoneLinkNodePosition;

    public SavedNode savedNode;

    // Pause state for disabling input
    public GameInfo.GameState lastState;
    public GameInfo.GameState gameState;
    public GameInfo.GameState nextState;
    // Name of dungeon or node character for instantiation
    public string dungeonCharacter;
    public bool isContextShown;
    public bool isJumpOverrided;
    public bool isMovementOverrided;
    public bool battleFromMenu;
    /// <summary>
    /// Timer used to trigger intro cutscene
    /// </summary>
    public float introTime;
    /// <summary>
    ///  Data of the current camera. Useful to store and resume camera data when applying FadeToBlack
    /// </summary>
    public CameraType cameraType;
    /// <summary>
    /// Play time of the game
    /// </summary>
    public int playTimeHours;
    public int playTimeMinutes;
    public int playTimeSeconds;

    /// <summary>
    /// CURRENT PLAYER POSITION
    /// </summary>
    public string[] partyMembers = new string[3];
    public IntVector3 currentNodeIndex;

    /// <summary>
    /// Gameevents from NPCController in the current map which will be the trigger for dungeon
    /// </summary>
    public Dictionary<string, string> gameEvents = new Dictionary<string, string>();

    /// <summary>
    /// List of per-scene data entries, starting empty.
    /// </summary>
    public List<SceneData> scenesData = new List<SceneData>();
}
