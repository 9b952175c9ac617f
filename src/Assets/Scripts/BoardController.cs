/*
 * Runs one grid battle: builds a tile grid, spawns the party, enemies and extras onto it, and uses
 * the tiles array as the record of which GameObject stands on which cell. Start builds the board,
 * characters, battle UI and opening banner. Update then handles item buttons, character switching
 * and pausing, and after victory the drop and level-up screens. Combat code calls the public
 * damage, heal, effect and tile-claiming methods with grid coordinates; these look up the
 * occupant, roll damage through the dice helpers and the critical/resistance matrix, and update
 * aggro, statistics and popups. Tutorial mode reuses the board, spawning characters on demand and
 * counting objectives per target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Reflection;
using System.Collections;
using TMPro;
using Steamworks;

/// <summary>
/// Start assigns the running instance to the static currentBoard. Code without a direct reference,
/// and tileHeal and TileRawHeal themselves, reach the most recently started board through it.
/// </summary>
public class BoardController : MonoBehaviour
{
    /// <summary>
    /// One grid cell. typeContent marks the kind of occupant: "P" for a party-side character, "E"
    /// for an enemy, "O" for an obstacle and "" for empty; the damage code also treats "M" as a
    /// special case. content holds the idCharacter for allies, the instance name for enemies or the
    /// obstacle tag. refGaOb is the occupying GameObject. freeTile needs both an empty content and
    /// a null refGaOb.
    /// </summary>
    public struct tile
    {
        public int indexX;
        public int indexY;

        public string content;
        public string typeContent;
        public GameObject refGaOb;
        public GameObject stalosTrap;
        public int stalosTrapType;
    }

    /// <summary>
    /// Tutorial counters for one tracked character. objectives holds one counter per
    /// TutorialObjective value, indexed by casting the enum to int. Because this is a struct stored
    /// in a List, every update builds a new entry and replaces the old one instead of editing it
    /// through the indexer.
    /// </summary>
    public struct TutorialControlVariables
    {
        public CharacterController target;
        public int[] objectives;
    }
    public enum BattleDifficulty
    {
        Easy,
        Intermediate,
        Hard,
        VeryHard,
    }

    /// <summary>
    /// Serializable enemy pool for one difficulty. genEnemy copies into enemyCharacters the first
    /// pool whose difficultyRequired equals battleDifficulty and whose array is not empty.
    /// </summary>
    [Serializable]public struct EnemiesArray
    {
        public BattleDifficulty difficultyRequired;
        public GameObject[] enemyArray;
    }

    /// <summary>
    /// Records which characters appeared in this battle; the whole struct is handed to
    /// AudioBattle.LoadAudio in Start, and again in tutorials when new characters arrive. In this
    /// class SpawnAlly sets galina, stalos and berani, the enemy spawners set germaspora, melkonet
    /// and gorien, and instances collects every spawned ally, companion and registered enemy.
    /// </summary>
    public struct LoadedCharacters
    {
        public bool stalos;
        public bool galina;
        public bool berani;

        public bool germaspora;
        public bool melkonet;
        public bool gorien;
        public bool odritum;
        public bool laushani;
        public bool valvathos;
        public bool obbemex;
        public bool caballeronegro;
        public bool sphrinx;
        public bool lorunc;
        public bool ardalia;
        public bool proguros;
        public bool quivaluin;
        public bool ivanquil;

        public List<GameObject> instances;
    }

    /// <summary>
    /// Used as an index into tileGrids: genTiles casts the selected value to int and uses
    /// defaultGridTile when that index falls outside the array.
    /// </summary>
    public enum SceneGridTile
    {
        EntradaRuinosa = 0, TemploDeShinn = 1, Alcantarillas = 2, GaleriasDelReto = 3, Jardin = 4, JardinTuberias = 5, Laboratorio = 6, Ranura = 7, Shinn = 8, UltimaDefensa = 9
    }

    public enum syncMode
    {
        Off, AllyTargets, EnemyTargets
    }

    /// <summary>
    /// Each value is also a position in TutorialControlVariables.objectives, so inserting or
    /// reordering values changes which counter every tutorial callback increments.
    /// </summary>
    public enum TutorialObjective
    {
        attacksFromLeft, attacksFromRight, attacksFromAbove, attacksFromBelow, movement, attack, comboAttack, basicAction_A, basicAction_B, basicAction_C, 
        skill0, skill1, skill2, skill3, getTrap, battleItem0, battleItem1, battleItem2, battleItem3, synchronyzed, trapDamaged
    }

    /// <summary>
    /// Index into enemyCharacters used by genEnemy for a boss fight without a fixed party; that
    /// boss is placed at cell (9, 2).
    /// </summary>
    public int bossIndex;

    public static BoardController currentBoard;

    public LoadedCharacters loadedCharacters;

    /// <summary>
    /// Indexed [x, y] with x in 0..tilesX-1 and y in 0..tilesY-1. Start allocates it before
    /// genTiles and before any spawn, because every spawner writes into it.
    /// </summary>
    public tile[,] tiles;
    /// <summary>
    /// Damage multipliers. The row is the critical flag (0 or 1) and the column is the defender's
    /// resistance from matrixValue (0 strong, 1 neutral, 2 weak). Awake fills it in.
    /// </summary>
    protected float[,] modifiersMatrix = new float[2, 3];

    /// <summary>
    /// Scratch damage value written by every dice routine and by the technique and ultimate damage
    /// methods before rounding.
    /// </summary>
    protected float danio;
    /// <summary>
    /// Critical flag (0 or 1) left by the most recent roll. Damage methods read it after their dice
    /// call to choose the critical popup, so it holds whatever the last roll wrote.
    /// </summary>
    protected int isCr;

    /// <summary>
    /// Rounded form of danio returned by the dice routines.
    /// </summary>
    public int danioEntero;
    public GameObject[] spritesCifra = new GameObject[0];
    /// <summary>
    /// Integer amount shown by the latest showNumbersSprite call.
    /// </summary>
    public int cifra;

    /// <summary>
    /// Shared scratch holding the defending controller found by the latest damage, effect or
    /// guard-break call. Each of those methods assigns it before use.
    /// </summary>
    protected CharacterController D;
    /// <summary>
    /// Shared scratch holding the heal target in tileHeal and TileRawHeal.
    /// </summary>
    protected CharacterController H;
    public string cadena;

    /// <summary>
    /// True when any loaded party member has an unlocked ultimate; computed once in Start.
    /// </summary>
    public bool canUseUltimate;
    /// <summary>
    /// Fetched in Start only when canUseUltimate is true. While it stays null, the damage methods
    /// skip filling the ultimate bar.
    /// </summary>
    protected Ultimates_Variables ultiVars;

    /// <summary>
    /// True at the start of a preventive strike. genAlly alternates ally columns, spawned enemies
    /// start at 90% hp and are placed in the middle columns, and the first Update after the
    /// countdown stuns every enemy for 5 seconds and then clears this flag.
    /// </summary>
    public bool advantageMode = true;

    public BattleDifficulty battleDifficulty;

    /// <summary>
    /// Prefabs searched by tag in SpawnAlly; a prefab's tag has to equal the party member name
    /// stored in GameInfo for it to spawn.
    /// </summary>
    public GameObject[] playerCharacters = new GameObject[0];
    public EnemiesArray[] enemies;

    /// <summary>
    /// Prefab list indexed by setEnemy. genEnemy replaces it from the enemies pools when pools are
    /// configured, and retried fights parse stored indices into it.
    /// </summary>
    public GameObject[] enemyCharacters = new GameObject[0];

    /// <summary>
    /// Prefabs for signArea; index 1 marks the attacker's cell when an Odritum bulwark returns
    /// damage.
    /// </summary>
    public GameObject[] tileTypes = new GameObject[2];
    /// <summary>
    /// genObstacle uses only element 0.
    /// </summary>
    public GameObject[] obstTypes = new GameObject[0];

    /// <summary>
    /// Board size in cells. Start overwrites it from the custom dimensions when
    /// useCustomGridDimensions is set.
    /// </summary>
    public int tilesX, tilesY;
    public bool useCustomGridDimensions;
    public int customXDimension;
    public int customYDimension;
    /// <summary>
    /// i and j serve as loop counters for genTiles and genRandomObstacles, which therefore share
    /// them as fields rather than locals.
    /// </summary>
    protected int tempX, tempY, dimX, dimY, i, i2, j, k, l, dgPJ, dgEN;
    /// <summary>
    /// World distance between cell centres: cell (x, y) sits at (x * udW, VALOR_EJE_Y, y * udH).
    /// </summary>
    public float udW, udH;

    /// <summary>
    /// Start reads boss from the battle state (tutorials force it false) and derives notShadowBoss
    /// and stalosBoss from the first active enemy. midBoss makes drops give five copies.
    /// </summary>
    public bool boss, notShadowBoss, stalosBoss, midBoss, testMode;

    /// <summary>
    /// Seconds left before another manual character switch; set to 1.5 after each switch.
    /// </summary>
    protected float changeCharacterCD;

    /// <summary>
    /// When set, enemy i uses prefab i in order instead of a random pick, so numEnemy may not
    /// exceed enemyCharacters.Length.
    /// </summary>
    public bool instantiateFixedEnemyParty;
    /// <summary>
    /// Spawns machineToInstantiate as a child of the board, and also makes the victory fanfare use
    /// musicAudio entry 16 instead of 4.
    /// </summary>
    public bool instantiateMachine;
    public GameObject machineToInstantiate;
    public GameObject machineInstance;

    public bool SpawnRecolectable;
    public GameObject RecolectableEnemy;
    /// <summary>
    /// Percentage compared against an integer roll from 0 to 99: 25 gives a 25% chance and 100 or
    /// more always spawns the collectable enemy.
    /// </summary>
    public float chanceToSpawnRecolectable;

    /// <summary>
    /// When set, Start places companionToSpawn at cell (2, 3) after the allies and enemies.
    /// </summary>
    public bool spawnAICompanion;
    public GameObject companionToSpawn;

    /// <summary>
    /// Enables the post-victory level-up screen; levelToAdd is passed to its LevelUpController.
    /// </summary>
    public bool activateLevelUp;
    public int levelToAdd;
    protected GameObject levelUpUI;
    /// <summary>
    /// Victory-phase timers in seconds, counted down by Update: the wait before the level-up screen
    /// when no drop message can be shown, the wait before the level-up screen (cut to 0.5 once all
    /// drops are taken), and the wait before the drop message appears.
    /// </summary>
    protected float cdAfterDrop = 1f;
    protected float cdBeforeLevelUp = 5f;
    protected float dropMessageCD = 5f;
    /// <summary>
    /// Count of non-boss Valvathos placed so far. Once it exceeds 1, random picks of a non-boss
    /// Valvathos prefab are redirected to another prefab.
    /// </summary>
    protected int numberOfValvathos;

    public bool loruncMustWin;

    #region Tutorial_Info
    public bool tutorialMode;
    /// <summary>
    /// While set in tutorial mode, Update only lets the world-action button advance dialogue.
    /// TutorialPause toggles it.
    /// </summary>
    public bool tutorialPause;
    protected bool tutorialPopupShown;
    /// <summary>
    /// Raised by each tutorial ally spawn and by SpawnEnemy. When it runs ahead of
    /// tutorialCurrentLoadedCharacters, Update reloads battle audio once and catches the second
    /// counter up.
    /// </summary>
    private int tutorialLoadedCharacters;
    private int tutorialCurrentLoadedCharacters;
    protected Coroutine tutorialTimer;
    /// <summary>
    /// One entry per character registered through ControlTarget; the tutorial callbacks only count
    /// for registered characters.
    /// </summary>
    private List<TutorialControlVariables> targetsToControl = new List<TutorialControlVariables>();
    protected float dialogueInputCD;
    public GameObject tutorialController;
    public TextAsset tutorialScript;
    protected GameObject tutorialControllerInstance;
    /// <summary>
    /// Objective id and text pairs that ShowObjectives joins for display.
    /// </summary>
    protected List<Pair<int, string>> currentObjectives;
    /// <summary>
    /// Hold the real party while a tutorial or test party replaces it in GameInfo.
    /// </summary>
    public string tutorialTempPartyLeader;
    public string[] tutorialTempParty;
    /// <summary>
    /// Outside tutorials, swaps the stored party for testParty before anything spawns.
    /// </summary>
    public bool useTESTParty;
    public string[] testParty;
    #endregion

    /// <summary>
    /// Passed to genEnemy. Outside preventive strikes and boss fights, only the value 1 has
    /// placement rules there.
    /// </summary>
    public int battleFormation;

    /// <summary>
    /// Chooses the ally column in genAlly, the enemy area in genEnemy (0, 1 or 2 with formation 1),
    /// and the opening banner (1 shows the ambush banner).
    /// </summary>
    public int battlePosition;

    public bool battlePaused;

    public bool battleInit;

    protected Vector3 vectorScenario;

    /// <summary>
    /// Selects which tileGrids prefab genTiles uses for the cells.
    /// </summary>
    public SceneGridTile sceneGridTile;
    public GameObject defaultGridTile;
    public GameObject[] tileGrids;

    public GameObject gridScenario;

    public GameObject generalUI;
    public GameObject battleInterfaceInstance;
    protected Transform dropMessage;

    /// <summary>
    /// Battle-wide controller that Awake finds through the GameController tag when none was
    /// assigned. It holds pause and victory state, the banner and level-up prefabs, the drop list
    /// and the hit statistics that this class updates.
    /// </summary>
    public BattleController GCP;

    public DiceController dice;

    // ID del personaje actualmente guiado por el jugador
    public int activeCharacter;

    // Actual ID del objetivo para el modo sincronístico
    public int syncModeCameraTarget;

    public GameObject GaliboorPrefab;

    // Lista de personajes para referenciar en los cálculos de agresividad
    public List<CharacterController> aggroReferences;

    /// <summary>
    /// Enemies registered by setEnemy and SpawnEnemy and removed by DeleteEnemy. Update copies its
    /// Count into numEnemy every frame during combat.
    /// </summary>
    public List<CharacterController> activeEnemies = new List<CharacterController>();
    /// <summary>
    /// Party members added by SpawnAlly; SpawnCompanion and SpawnGaliBoor do not add to it.
    /// changeAlly cycles over the first activeAllies.Count entries of aggroReferences.
    /// </summary>
    public List<CharacterController> activeAllies = new List<CharacterController>();

    public GameObject playerUI;

    public GameObject enemyUI;

    // Valor para seleccionar el modo del tablero (Desactivado/"Off", Aliados/"AllyTargets" o Enemigos/"EnemyTargets")
    public syncMode boardMode;

    // Booleano que indica si el minijuego sincronístico está en juego actualmente
    public bool syncMinigameActive;

    [Header("Interface Control")]
    public GameObject battleItemsDisplay;

    public GameObject[] BattleItemsGO;

    public GameObject characterAIDisplay;
    public GameObject characterPCDisplay;
    public GameObject padButtonsGalina;
    public GameObject padButtonsStalos;

    protected bool itemModeCanChangeTarget;
    protected int itemToUse;

    /// <summary>
    /// Last enemy instance created by the spawners; overwritten on every spawn.
    /// </summary>
    protected GameObject newEnemy;
    /// <summary>
    /// Incremented by SpawnAlly and decremented by eraseTile when it clears a "P" cell.
    /// </summary>
    public int numAlly;
    /// <summary>
    /// Number of enemies genEnemy generates. It then follows the battle: SpawnEnemy raises it,
    /// DeleteEnemy lowers it, and Update resets it to activeEnemies.Count.
    /// </summary>
    public int numEnemy;
    /// <summary>
    /// Counter used in enemy instance names. Each spawn raises it and DeleteEnemy lowers it.
    /// </summary>
    public int countEnemy;
    public int enemyX, enemyY;

    public int numObs;
    public int maxObs;

    /// <summary>
    /// Counts every enemy ever registered and never decreases here; SpawnEnemy uses it for instance
    /// names.
    /// </summary>
    public int totalFinalEnemies;

    /// <summary>
    /// Subtracted from activeAllies.Count in changeAlly to decide whether any switch target
    /// remains.
    /// </summary>
    public int deadAllies;

    /// <summary>
    /// Seconds before Update processes any input; set to 3 in Awake, the same length as the opening
    /// banner's lifetime.
    /// </summary>
    public float startCombatCDT;
    /// <summary>
    /// Cleared by a manual switch and set again once the switch button is released, so a held
    /// button cannot chain switches.
    /// </summary>
    protected bool canChangeAgain;

    protected bool changedCharacter;

    protected bool userInterfaceSet;
    /// <summary>
    /// Item cooldown: any item button press disables items for useItemCD (1 s).
    /// </summary>
    protected bool canUseItem;
    protected float useItemCD;
    /// <summary>
    /// Seconds during which another pause request is ignored after pauseGame is called.
    /// </summary>
    protected float pauseCD;
    [HideInInspector]
    public bool showSkillsUI;

    /// <summary>
    /// Hit effect prefabs chosen by the attacker's damage type and passed to modifyHealth.
    /// </summary>
    public GameObject cuttingHitPrefab;
    public GameObject bluntHitPrefab;
    public GameObject piercingHitPrefab;
    public GameObject reactionBubble;
    public Inventory battleInventory;

    protected Transform galinaFramework;
    protected Transform stalosFramework;
    protected Transform beraniFramework;

    public Color galinaEnergyBar;
    public Color stalosEnergyBar;
    public Color beraniEnergyBar;

    /// <summary>
    /// Prefab for the miss popup created by showMiss.
    /// </summary>
    public GameObject battleEffectMessage;

    /// <summary>
    /// Damage and heal number prefabs; the critical variant also plays the critical impact sound.
    /// </summary>
    public GameObject BT_Numbers;
    public GameObject BT_Numbers_Critical;

    /// <summary>
    /// Popups index this array from the end: Length-6 weak, -5 neutral, -4 strong, -2 healing, -1
    /// miss. It therefore needs at least six entries.
    /// </summary>
    public TMP_ColorGradient[] gradients;

    /// <summary>
    /// Makes the victory fanfare start only once per battle.
    /// </summary>
    protected bool fanfareAlreadyPlayed;

    public GameObject gridAlly, gridEnemy, modelShadow;
    /// <summary>
    /// Parent for every tile and tile marker that genTiles creates.
    /// </summary>
    public Transform gridFather;
    public GameObject catParticles;
    public GameObject hitParticles;
    public GameObject guardParticles;

    public GameObject animStunned;
    public GameObject animSlowed;
    public GameObject animPoisoned;
    public GameObject animForgot;

    [HideInInspector]
    public GameObject scenario;
    /// <summary>
    /// GameObject of the character under player control. Start and changeAlly keep it equal to
    /// aggroReferences[activeCharacter].gameObject.
    /// </summary>
    protected GameObject goa;

    /// <summary>
    /// When set, genTiles adds a tileMarker with a BoardTileRegistryController at every cell, told
    /// its coordinates and this board.
    /// </summary>
    public bool useVisualRegistry;
    public GameObject tileMarker;

    #region Monobehaviours

    /// <summary>
    /// Runs before Start: prepares the battle controller and the damage matrix that the spawning
    /// and damage code rely on.
    /// </summary>
    protected void Awake()
    {
        // Searches by the GameController tag only when no controller was assigned in the
        // inspector.
        if (!GCP || GCP == null)
        {
            GCP = GameObject.FindWithTag("GameController").GetComponent<BattleController>();
        }

        // The battle flag is set before initStats is called.
        GCP.gameBattle = true;

        GCP.initStats();

        // Aplicación de valores en la matriz de resistencia a daño

        modifiersMatrix[0, 0] = .5f;
        // Non-critical multipliers: strong 0.5, neutral 1, weak 1.5; the critical row below uses
        // 0.8, 1.3 and 2. For 16 base damage this gives 8, 16 and 24 without a crit, and 13
        // (12.8), 21 (20.8) and 32 with one.
        modifiersMatrix[0, 1] = 1;
        modifiersMatrix[0, 2] = 1.5f;

        modifiersMatrix[1, 0] = .8f;
        modifiersMatrix[1, 1] = 1.3f;
        modifiersMatrix[1, 2] = 2f;

        // The first Update calls only count this down; input is ignored for these 3 seconds.
        startCombatCDT = 3f;

        testMode = false;
    }

    /// <summary>
    /// Builds the battle in a fixed order: grid first, then characters, UI and banner, and last the
    /// flags and audio that depend on who was spawned. Normal battles can restore a retried fight
    /// or generate a fresh one; tutorials start from an empty board and an empty party.
    /// </summary>
    protected void Start()
    {
        // Published before any spawn so other components can find this board during setup.
        currentBoard = this;
        canChangeAgain = true;

        // Generación de las casillas del tablero
        if (useCustomGridDimensions)
        {
            // Must happen before the allocation below, which uses these sizes.
            tilesX = customXDimension;
            tilesY = customYDimension;
        }

        // Allocation and genTiles have to precede every spawn, since all spawners write cells.
        tiles = new tile[tilesX, tilesY];
        genTiles();

        if (!tutorialMode)
        {
            // Swaps the stored party for testParty: the current members and leader are kept in
            // tutorialTempParty and tutorialTempPartyLeader, partyMembers is blanked, then
            // testParty fills it from slot 0 and its first entry becomes the dungeon character.
            // testParty must not be longer than partyMembers.
            if (useTESTParty)
            {
                Debug.Log("USING TEST PARTY");
                tutorialTempParty = new string[GameInfo.current.currentParty.partyMembers.Length];

                tutorialTempPartyLeader = GameInfo.current.currentParty.partyMembers[0];
                GameInfo.current.currentParty.dungeonCharacter = string.Empty;

                for (int i = 0; i < tutorialTempParty.Length; i++)
                {
                    tutorialTempParty[i] = GameInfo.current.currentParty.partyMembers[i];
                    GameInfo.current.currentParty.partyMembers[i] = string.Empty;
                }

                GameInfo.current.currentParty.dungeonCharacter = testParty[0];
                for (int i = 0; i < testParty.Length; i++)
                {
                    GameInfo.current.currentParty.partyMembers[i] = testParty[i];
                }
            }

            // Created before spawning because every ally and enemy spawner appends to it; allies
            // are appended first, which changeAlly depends on.
            aggroReferences = new List<CharacterController>();

            // Whether this is a boss fight comes from the battle state currently active in the
            // FSM.
            boss = FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss;

            // Battle items come from the PlayerBattleItems inventory under the stats object; the
            // item buttons in Update use slots 0 to 3.
            battleInventory = StatsGameObject.current.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();

            // A retried fight restores the previous starting layout. Each recorded entry names a
            // party member (Galina, Stalos, Berani) or, for an enemy, the enemyCharacters index
            // that setEnemy stored as text, together with its cell.
            RetryBattleInfo passingInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
            if(passingInfo!=null && passingInfo.retryCombat)
            {
                List<RetryBattleInfo.RetryData> charactersToSpawn = passingInfo.GetCharactersToRestore();
                passingInfo.RestoreAudioObject(transform.parent);
                if (charactersToSpawn.Count > 0)
                {
                    // ResetData is called before the respawn loop, and that loop records every
                    // spawned character again through SpawnAlly and setEnemy.
                    passingInfo.ResetData();
                    for (int i = 0; i < charactersToSpawn.Count; i++)
                    {
                        if (charactersToSpawn[i].characterToLoad == "Galina" || charactersToSpawn[i].characterToLoad == "Stalos" || charactersToSpawn[i].characterToLoad == "Berani" )
                        {
                            SpawnAlly(charactersToSpawn[i].characterToLoad, charactersToSpawn[i].positionToSpawn.First, charactersToSpawn[i].positionToSpawn.Second);
                        }
                        else
                        {
                            // The stored text is parsed back into a prefab index, so
                            // enemyCharacters must match the list the indices were recorded
                            // against.
                            setEnemy(Int32.Parse(charactersToSpawn[i].characterToLoad), charactersToSpawn[i].positionToSpawn.First, charactersToSpawn[i].positionToSpawn.Second);
                        }
                    }
                    // Integer roll from 0 to 99, so the chance reads as a percentage. The
                    // collectable enemy is placed by a coroutine that tries one random cell per
                    // frame.
                    if (SpawnRecolectable)
                    {
                        float rand = UnityEngine.Random.Range(0,100);
                        
                        if(rand < chanceToSpawnRecolectable)
                        {
                            StartCoroutine(SpawnBlandEnemy(RecolectableEnemy));
                        }
                    }
                    // The machine becomes a child of the board and is given this board.
                    if (instantiateMachine)
                    {
                        machineInstance = Instantiate(machineToInstantiate);
                        machineInstance.transform.SetParent(transform);
                        machineInstance.GetComponent<BattleMirrorMasterController>().board = this;
                    }

                }
                else
                {
                    // No recorded characters: the board is generated the same way as a fresh
                    // fight.
                    genAlly(battlePosition);
                    genEnemy(battleFormation, battlePosition);
                    if (SpawnRecolectable)
                    {
                        float rand = UnityEngine.Random.Range(0, 100);

                        if (rand < chanceToSpawnRecolectable)
                        {
                            StartCoroutine(SpawnBlandEnemy(RecolectableEnemy));
                        }
                    }
                    if (instantiateMachine)
                    {
                        machineInstance = Instantiate(machineToInstantiate);
                        machineInstance.transform.SetParent(transform);
                        machineInstance.GetComponent<BattleMirrorMasterController>().board = this;
                    }
                }
            }
            else
            {
                // Generación de los personajes aliados y enemigos

                genAlly(battlePosition);
                // Allies come before enemies so that party members occupy the first slots of
                // aggroReferences.
                genEnemy(battleFormation, battlePosition);
                if (SpawnRecolectable)
                {
                    float rand = UnityEngine.Random.Range(0, 100);

                    if (rand < chanceToSpawnRecolectable)
                    {
                        StartCoroutine(SpawnBlandEnemy(RecolectableEnemy));
                    }
                }
                if (instantiateMachine)
                {
                    machineInstance = Instantiate(machineToInstantiate);
                    machineInstance.transform.SetParent(transform);
                    machineInstance.GetComponent<BattleMirrorMasterController>().board = this;
                }

            }
            // The companion goes to the fixed cell (2, 3) after allies and enemies have been
            // placed.
            if (spawnAICompanion)
            {
                SpawnCompanion(companionToSpawn);
            }

            // Generación de la interfaz gráfica de batalla

            for (int i = 0; i < battleInventory.slots.Count; i++)
            {
                // Records every inventory slot as a starting battle item in the retry info.
                passingInfo.AddStartingBattleItem(battleInventory.slots[i]);
            }

            // The battle UI is created next to the board under the same parent and given this
            // board.
            battleInterfaceInstance = Instantiate(generalUI, new Vector3(0, 0, 0), Quaternion.identity);
            battleInterfaceInstance.transform.parent = transform.parent;
            battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().board = this;

            // Generación del cartel de comienzo de combate

            if (advantageMode)
            {
                // Banner choice: preventive for a preventive strike, ambush when battlePosition is
                // 1, plain start otherwise. Each banner is destroyed after 3 seconds.
                if (GCP.battleMessage_Preventive_Prefab != null)
                {
                    GCP.battleMessageInstance = Instantiate(GCP.battleMessage_Preventive_Prefab, transform);
                    Destroy(GCP.battleMessageInstance, 3f);
                }
            }
            else
            {
                if (battlePosition == 1)
                {
                    if (GCP.battleMessage_Ambush_Prefab != null)
                    {
                        GCP.battleMessageInstance = Instantiate(GCP.battleMessage_Ambush_Prefab, transform);
                        Destroy(GCP.battleMessageInstance, 3f);
                    }
                }
                else
                {
                    if (GCP.battleMessage_Start_Prefab != null)
                    {
                        GCP.battleMessageInstance = Instantiate(GCP.battleMessage_Start_Prefab, transform);
                        Destroy(GCP.battleMessageInstance, 3f);
                    }
                }
            }

            // Elección del personaje inicial

            for (int i = 0; i < aggroReferences.Count; i++)
            {
                // Picks the aggroReferences index of the party character whose tag equals party
                // slot 0. If several match, the last one wins; if none matches, activeCharacter
                // keeps its current value.
                if (aggroReferences[i] != null)
                {
                    if (aggroReferences[i].typeCharacter == "P")
                    {
                        if (aggroReferences[i].tag == GameInfo.current.currentParty.partyMembers[0])
                        {
                            activeCharacter = i;
                        }
                    }
                }
            }

            // goa has to be set here because Update and changeAlly read it from the first frame.
            goa = aggroReferences[activeCharacter].gameObject;
        }
        else
        {
            // Tutorials start with no enemies; SpawnEnemy raises these counters as the tutorial
            // script spawns them.
            numEnemy = 0;
            countEnemy = 0;
            totalFinalEnemies = 0;

            // The stored party is saved and blanked so that SpawnAlly, in tutorial mode, can
            // rebuild it in spawn order as characters appear.
            tutorialTempParty = new string[GameInfo.current.currentParty.partyMembers.Length];

            tutorialTempPartyLeader = GameInfo.current.currentParty.partyMembers[0];
            GameInfo.current.currentParty.dungeonCharacter = string.Empty;

            for (int i = 0; i < tutorialTempParty.Length; i++)
            {
                tutorialTempParty[i] = GameInfo.current.currentParty.partyMembers[i];
                GameInfo.current.currentParty.partyMembers[i] = string.Empty;
            }

            aggroReferences = new List<CharacterController>();

            // Tutorials are never treated as boss fights.
            boss = false;
            battleInventory = StatsGameObject.current.transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();

            currentObjectives = new List<Pair<int, string>>();

            // The tutorial controller is given this board and the script it runs.
            tutorialControllerInstance = Instantiate(tutorialController, new Vector3(0, 0, 0), Quaternion.identity);
            tutorialControllerInstance.transform.parent = transform.parent;
            tutorialControllerInstance.GetComponent<NewTutorialController>().board = this;
            tutorialControllerInstance.GetComponent<NewTutorialController>().script = tutorialScript;

            battleInterfaceInstance = Instantiate(generalUI, new Vector3(0, 0, 0), Quaternion.identity);
            battleInterfaceInstance.transform.parent = transform.parent;
            battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().board = this;

            // Tutorials show only the plain start banner.
            if (GCP.battleMessage_Start_Prefab != null)
            {
                GCP.battleMessageInstance = Instantiate(GCP.battleMessage_Start_Prefab, transform);
                Destroy(GCP.battleMessageInstance, 3f);
            }
        }

        // Shared defaults for both paths: sync mode off, items usable, skills UI hidden.
        boardMode = syncMode.Off;
        syncModeCameraTarget = 0;
        syncMinigameActive = false;

        itemModeCanChangeTarget = true;

        canUseItem = true;

        changedCharacter = false;

        showSkillsUI = false;

        userInterfaceSet = false;

        // notShadowBoss and stalosBoss look only at activeEnemies[0]; both stay false when there
        // is no boss or no enemy.
        if (boss)
        {
            if (activeEnemies != null && activeEnemies.Count > 0)
            {
                notShadowBoss = !activeEnemies[0].shadowCharacter && activeEnemies[0].boss;
                stalosBoss = activeEnemies[0].gameObject.tag == "Stalos" && activeEnemies[0].boss;
            }
            else
            {
                notShadowBoss = false;
                stalosBoss = false;
            }
        }
        else
        {
            notShadowBoss = false;
            stalosBoss = false;
        }

        // Only party members that were actually spawned (their loadedCharacters flag set by
        // SpawnAlly) count toward unlocking the ultimate.
        canUseUltimate = (loadedCharacters.galina && StatsGameObject.current.galinaStats.tree.UltimateUnlocked()) ||
            (loadedCharacters.stalos && StatsGameObject.current.stalosStats.tree.UltimateUnlocked()) ||
            (loadedCharacters.berani && StatsGameObject.current.beraniStats.tree.UltimateUnlocked());

        if (canUseUltimate)
        {
            // ultiVars is assigned only here, so battles without an unlocked ultimate never fill
            // the bar.
            ultiVars = ArtisticVariablesController.current.GetComponent<Ultimates_Variables>();

            RetryBattleInfo passingInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
            if (passingInfo != null)
            {
                // Stores the bar's current fill as the starting value for a retry.
                passingInfo.SetStartingUltimateBarAmmount(ultiVars.UltimateBarFillAmmount);
            }
        }

        // Audio loads after every spawn so that all loadedCharacters flags are already set.
        AudioBattle.baudio.LoadAudio(loadedCharacters);

        GCP.InitBattleMusics();
    }

    /// <summary>
    /// Per-frame driver. Nothing happens until the start countdown ends. Normal fights then run
    /// either active combat (switching, items, pause) or the victory sequence (fanfare, item drops,
    /// level-up). Tutorial fights run pause, dialogue, audio reloading, switching and items that
    /// report tutorial objectives.
    /// </summary>
    protected void Update()
    {
        if (startCombatCDT > 0)
        {
            startCombatCDT -= Time.deltaTime;
        }
        else
        {
            if (!tutorialMode)
            {
                if (!GCP.victoryMode)
                {
                    if (!GCP.gamePaused)
                    {
                        // First combat frame of a preventive strike: every enemy is stunned for 5
                        // seconds through RawTileEffect on its cell, and advantageMode is cleared
                        // so this runs once.
                        if (advantageMode)
                        {
                            advantageMode = false;

                            for (int i = 0; i < activeEnemies.Count; i++)
                            {
                                RawTileEffect(activeEnemies[i].moving.posX, activeEnemies[i].moving.posY, CharacterConds.enumsStatus.stunned, 0, 0, 5f);
                            }
                        }

                        // True while the first enemy is Quivaluin in its Wounded or Finished mode.
                        // It blocks manual switching and forces a switch unless Galina leads the
                        // party.
                        bool activeCtrl = activeEnemies != null && activeEnemies.Count > 0 && activeEnemies[0] != null && activeEnemies[0].tag == "Quivaluin" && (((QuivaluinController)activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Wounded ||
                            ((QuivaluinController)activeEnemies[0]).qMode == QuivaluinController.QuivaluinMode.Finished);

                        // Automatic switch when the controlled character is dead, seduced by
                        // Ardalia, or blocked by activeCtrl with a leader other than Galina.
                        if (goa.GetComponent<CharacterController>().moving != null && (goa.GetComponent<CharacterController>().moving.death || goa.GetComponent<CharacterController>().seducedByArdalia || activeCtrl && GameInfo.current.currentParty.partyMembers[0] != "Galina"))
                        {
                            changeAlly();
                        }
                        // A new manual switch needs the button released since the last one, the
                        // 1.5 s cooldown expired and no Quivaluin block.
                        if (!InputController.current.playerInput.changeCharacter.buttonPressed)
                        {
                            canChangeAgain = true;
                        }
                        if (changeCharacterCD > 0)
                        {
                            changeCharacterCD -= Time.deltaTime;
                        }
                        if (InputController.current.playerInput.changeCharacter.buttonDown && changeCharacterCD <= 0 && !activeCtrl && canChangeAgain)
                        {
                            changeAlly();
                            canChangeAgain = false;
                            changeCharacterCD = 1.5f;
                        }

                        // Counts the item cooldown down and re-enables items once it has run out.
                        if (!canUseItem)
                        {
                            if (useItemCD > 0)
                            {
                                useItemCD -= Time.deltaTime;
                            }
                            else
                            {
                                canUseItem = true;
                            }
                        }

                        // Buttons item_A to item_D map to slots 0 to 3, checked in the order B, D,
                        // C, A. The first pressed one clears canUseItem, so only one item fires
                        // per frame. The 1 s cooldown starts on any press, even when nothing is
                        // used.
                        if (InputController.current.playerInput.item_B.buttonDown && canUseItem)
                        {
                            // The slot must hold a catalyst that CatalystAvailability accepts for
                            // the current character; an empty stack only triggers the cooldown.
                            if (battleInventory != null && battleInventory.slots[1].data != null && CatalystAvailability((CatalystData)battleInventory.slots[1].data))
                            {
                                
                                itemToUse = 1;
                                 
                                if (battleInventory.slots[1].currentAmount > 0)
                                {
                                    // Ardalia's bow is used without spending a unit; every other
                                    // catalyst spends one before its effect runs.
                                    if (((CatalystData)battleInventory.slots[1].data).type != CatalystData.CatalystType.ArdaliaBow)
                                    {
                                        battleInventory.slots[1].currentAmount--;
                                    }
                                    battleInventory.slots[1].data.useItem(aggroReferences[activeCharacter]);
                                }
                                
                            }
                            canUseItem = false;
                            useItemCD = 1;

                        }
                        if (InputController.current.playerInput.item_D.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[3].data != null && CatalystAvailability((CatalystData)battleInventory.slots[3].data))
                            {
                                itemToUse = 3;
                                if (battleInventory.slots[3].currentAmount > 0)
                                {
                                    if (((CatalystData)battleInventory.slots[3].data).type != CatalystData.CatalystType.ArdaliaBow)
                                    {
                                        battleInventory.slots[3].currentAmount--;
                                    }
                                    battleInventory.slots[3].data.useItem(aggroReferences[activeCharacter]);
                                }
                                
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                        if (InputController.current.playerInput.item_C.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[2].data != null && CatalystAvailability((CatalystData)battleInventory.slots[2].data))
                            {
                                itemToUse = 2;
                                if (battleInventory.slots[2].currentAmount > 0)
                                {
                                    if (((CatalystData)battleInventory.slots[2].data).type != CatalystData.CatalystType.ArdaliaBow)
                                    {
                                        battleInventory.slots[2].currentAmount--;
                                    }
                                    battleInventory.slots[2].data.useItem(aggroReferences[activeCharacter]);
                                }
                                
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                        if (InputController.current.playerInput.item_A.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[0].data != null && CatalystAvailability((CatalystData)battleInventory.slots[0].data))
                            {
                                itemToUse = 0;
                                if (battleInventory.slots[0].currentAmount > 0)
                                {
                                    if (((CatalystData)battleInventory.slots[0].data).type != CatalystData.CatalystType.ArdaliaBow)
                                    {
                                        battleInventory.slots[0].currentAmount--;
                                    }
                                    battleInventory.slots[0].data.useItem(aggroReferences[activeCharacter]);
                                }
                                
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                    }

                    // This pause handling runs whether or not the game is already paused. An open
                    // Steam overlay pauses an unpaused game. Otherwise pauseCD (0.5 s after each
                    // pause) must run out before a held pause button can call pauseGame again,
                    // which keeps a held button from calling it every frame.
                    if (SteamManager.IsSteamOverlayEnabled())
                    {
                        if (!GCP.gamePaused)
                        {
                            GCP.pauseGame();
                            pauseCD = .5f;
                        }
                    }
                    else if (pauseCD > 0)
                    {
                        pauseCD -= Time.deltaTime;
                    }
                    else if (InputController.current.playerInput.battlePause.buttonPressed)
                    {
                        GCP.pauseGame();
                        pauseCD = .5f;
                    }

                    // Keeps numEnemy in step with the registered enemies so code reading it sees
                    // the live count.
                    numEnemy = activeEnemies.Count;
                }
                else
                {
                    if (GCP.victoryMode)
                    {
                        // Stops the battle music and starts the victory track once, guarded by
                        // fanfareAlreadyPlayed. No track starts in the scene named
                        // Shinn_570_EnLlamas or when the first enemy prefab is Ardalia;
                        // instantiateMachine selects musicAudio entry 16 instead of 4.
                        if (!AudioController.current.musicAudio[4].isPlaying || !AudioController.current.musicAudio[16].isPlaying)
                        {
                            if (!fanfareAlreadyPlayed)
                            {
                                AudioController.current.StopBattleMusics();
                                if (GameInfo.current.dungeonSceneName != "Shinn_570_EnLlamas")
                                {
                                    if (!(enemyCharacters[0] != null && enemyCharacters[0].gameObject.tag == "Ardalia"))
                                    {
                                        if (instantiateMachine)
                                        {
                                            AudioController.current.audioPS(AudioController.current.musicAudio[16], true);
                                        }
                                        else
                                        {
                                            AudioController.current.audioPS(AudioController.current.musicAudio[4], true);
                                        }
                                    }
                                }
                                fanfareAlreadyPlayed = true;
                            }
                        }
                    }

                    // Drop sequence. After dropMessageCD (5 s) the treasure message appears, and
                    // each world-action press moves the first dropped item into the player
                    // inventory and removes it from the list. When the list empties, endAfterDrop
                    // is set and, if a level-up follows, its wait is cut to 0.5 s.
                    if (GCP.itemsDropped != null && GCP.itemsDropped.Count > 0 && !GCP.endAfterDrop)
                    {
                        if (dropMessageCD <= 0)
                        {
                            if (dropMessage == null)
                            {
                                // Looked up once in the battle UI; the first display also plays a
                                // sound and sets the button prompt.
                                dropMessage = battleInterfaceInstance.transform.Find("TreasureMessage");
                                dropMessage.gameObject.SetActive(true);
                                AudioController.current.audioPS(AudioController.current.dungeonAudio[13], true);
                                InputController.current.SetPopupButtonImage("BattleDropButton", dropMessage.Find("ButtonPoint").gameObject, InputController.InputButtonType.WorldAction, true, true);
                            }

                            if (dropMessage != null && GCP.itemsDropped.Count > 0)
                            {
                                // The text matches the amount added below: five copies for a
                                // mid-boss, one otherwise.
                                if (midBoss)
                                {
                                    dropMessage.Find("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode(GCP.itemsDropped[0].itemName) + " x 5";
                                }
                                else
                                {
                                    dropMessage.Find("Text").GetComponent<UnityEngine.UI.Text>().text = LocalizedText.LocalizeCode(GCP.itemsDropped[0].itemName) + " x 1";
                                }
                                dropMessage.Find("Icon").GetComponent<UnityEngine.UI.Image>().sprite = GCP.itemsDropped[0].icon;
                                if (InputController.current.playerInput.worldAction.buttonDown)
                                {
                                    // One copy always, plus four more for a mid-boss, for five in
                                    // total.
                                    GameInfo.current.playerInventory.AddItem(new Item(GCP.itemsDropped[0]));
                                    if (midBoss)
                                    {
                                        for(int i = 0; i < 4; i++)
                                        {
                                            GameInfo.current.playerInventory.AddItem(new Item(GCP.itemsDropped[0]));
                                        }
                                        
                                    }
                                    GCP.itemsDropped.RemoveAt(0);
                                    if (GCP.itemsDropped.Count == 0)
                                    {
                                        if (activateLevelUp)
                                        {
                                            cdBeforeLevelUp = .5f;
                                        }
                                        GCP.endAfterDrop = true;
                                    }
                                }
                            }
                            else
                            {
                                // Once cdAfterDrop runs out, this branch ends the drop phase,
                                // hides the message and creates the level-up UI.
                                if (cdAfterDrop <= 0)
                                {
                                    GCP.endAfterDrop = true;
                                    dropMessage.gameObject.SetActive(false);

                                    levelUpUI = Instantiate(GCP.LevelUpUI);
                                    levelUpUI.transform.SetParent(transform);
                                }
                                else
                                {
                                    cdAfterDrop -= Time.deltaTime;
                                }
                            }

                        }
                        else
                        {
                            dropMessageCD -= Time.deltaTime;
                        }
                    }
                    else if (activateLevelUp && !GCP.endAfterLevelUp)
                    {
                        // Level-up phase, entered once drops are done or absent. It waits
                        // cdBeforeLevelUp, creates the level-up UI with levelToAdd, then a
                        // world-action press either skips its animation through ForceFinish or,
                        // once everything is shown, sets endAfterLevelUp.
                        if (levelUpUI != null)
                        {
                            if (levelUpUI.GetComponent<LevelUpController>() != null)
                            { 
                                if (InputController.current.playerInput.worldAction.buttonDown)
                                {
                                    if (levelUpUI.GetComponent<LevelUpController>().everythingShown)
                                    {
                                        GCP.endAfterLevelUp = true;
                                    }
                                    else
                                    {
                                        levelUpUI.GetComponent<LevelUpController>().ForceFinish();
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (cdBeforeLevelUp <= 0)
                            {
                                levelUpUI = Instantiate(GCP.LevelUpUI);
                                levelUpUI.GetComponent<LevelUpController>().levelToAdd = levelToAdd;
                                levelUpUI.transform.SetParent(transform);
                            }
                            else
                            {
                                Debug.Log("cdBeforeLevelUp: " + cdBeforeLevelUp);
                                cdBeforeLevelUp -= Time.deltaTime;
                            }
                        }
                    }
                }
            }
            else
            {
                // Same pause rules as the normal fight above, applied in tutorials.
                if (SteamManager.IsSteamOverlayEnabled())
                {
                    if (!GCP.gamePaused)
                    {
                        GCP.pauseGame();
                        pauseCD = .5f;
                    }
                }
                else if (pauseCD > 0)
                {
                    pauseCD -= Time.deltaTime;
                }
                else if (InputController.current.playerInput.battlePause.buttonPressed)
                {
                    GCP.pauseGame();
                    pauseCD = .5f;
                }

                if (!GCP.gamePaused)
                {
                    // During a tutorial pause, world-action advances dialogue once dialogueInputCD
                    // has run out; nothing else is processed.
                    if (tutorialPause)
                    {
                        if (dialogueInputCD <= 0)
                        {
                            if (InputController.current.playerInput.worldAction.buttonDown)
                            {
                                AudioController.current.audioPS(AudioController.current.interfaceAudio[13], true);
                                battleInterfaceInstance.GetComponent<BattleMonologueController>().ShowNextSentence();
                            }
                        }
                        else
                        {
                            dialogueInputCD -= Time.deltaTime;
                        }
                    }
                    else
                    {
                        // Tutorial spawns raise tutorialLoadedCharacters; reloading the audio here
                        // covers characters that appeared after Start loaded it.
                        if (tutorialCurrentLoadedCharacters < tutorialLoadedCharacters)
                        {
                            AudioBattle.baudio.LoadAudio(loadedCharacters);
                            tutorialCurrentLoadedCharacters = tutorialLoadedCharacters;
                        }

                        // Tutorial victory fanfare; unlike the normal fight it tests the scene
                        // name with Contains and has no Ardalia check.
                        if (GCP.tutorialVictory)
                        {
                            if (!AudioController.current.musicAudio[4].isPlaying || !AudioController.current.musicAudio[16].isPlaying)
                            {
                                if (!fanfareAlreadyPlayed)
                                {
                                    AudioController.current.StopBattleMusics();
                                    if (!GameInfo.current.dungeonSceneName.Contains( "Shinn_570_EnLlamas"))
                                    {
                                        if (instantiateMachine)
                                        {
                                            AudioController.current.audioPS(AudioController.current.musicAudio[16], true);
                                        }
                                        else
                                        {
                                            AudioController.current.audioPS(AudioController.current.musicAudio[4], true);
                                        }
                                    }
                                    fanfareAlreadyPlayed = true;
                                }
                            }
                        }

                        // Switching follows the same release-and-cooldown rules as in normal
                        // fights.
                        if (!InputController.current.playerInput.changeCharacter.buttonPressed)
                        {
                            canChangeAgain = true;
                        }
                        if (changeCharacterCD > 0)
                        {
                            changeCharacterCD -= Time.deltaTime;
                        }
                        if (InputController.current.playerInput.changeCharacter.buttonDown && changeCharacterCD <= 0 && !tutorialMode && canChangeAgain)
                        {
                            changeAlly();
                            canChangeAgain = false;
                            changeCharacterCD = 1.5f;
                        }

                        if (!canUseItem)
                        {
                            if (useItemCD > 0)
                            {
                                useItemCD -= Time.deltaTime;
                            }
                            else
                            {
                                canUseItem = true;
                            }
                        }
                        // Tutorial items always spend one unit (there is no bow exception) and
                        // report the matching battleItem objective for the active character. Slot
                        // 0 is used without the CatalystAvailability check that the other slots
                        // apply.
                        if (InputController.current.playerInput.item_B.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[1].data != null && CatalystAvailability((CatalystData)battleInventory.slots[1].data))
                            {
                                itemToUse = 1;
                                if (battleInventory.slots[1].currentAmount > 0)
                                {
                                    battleInventory.slots[1].currentAmount--;
                                    battleInventory.slots[1].data.useItem(aggroReferences[activeCharacter]);
                                    BattleItemUsed(aggroReferences[activeCharacter], TutorialObjective.battleItem1);
                                }
                            }
                            canUseItem = false;
                            useItemCD = 1;

                        }
                        if (InputController.current.playerInput.item_D.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[3].data != null && CatalystAvailability((CatalystData)battleInventory.slots[3].data))
                            {
                                itemToUse = 3;
                                if (battleInventory.slots[3].currentAmount > 0)
                                {
                                    battleInventory.slots[3].currentAmount--;
                                    battleInventory.slots[3].data.useItem(aggroReferences[activeCharacter]);
                                    BattleItemUsed(aggroReferences[activeCharacter], TutorialObjective.battleItem3);
                                }
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                        if (InputController.current.playerInput.item_C.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[2].data != null && CatalystAvailability((CatalystData)battleInventory.slots[2].data))
                            {
                                itemToUse = 2;
                                if (battleInventory.slots[2].currentAmount > 0)
                                {
                                    battleInventory.slots[2].currentAmount--;
                                    battleInventory.slots[2].data.useItem(aggroReferences[activeCharacter]);
                                    BattleItemUsed(aggroReferences[activeCharacter], TutorialObjective.battleItem2);
                                }
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                        if (InputController.current.playerInput.item_A.buttonDown && canUseItem)
                        {
                            if (battleInventory != null && battleInventory.slots[0].data != null)
                            {
                                itemToUse = 0;
                                if (battleInventory.slots[0].currentAmount > 0)
                                {
                                    battleInventory.slots[0].currentAmount--;
                                    battleInventory.slots[0].data.useItem(aggroReferences[activeCharacter]);
                                    BattleItemUsed(aggroReferences[activeCharacter], TutorialObjective.battleItem0);
                                }
                            }
                            canUseItem = false;
                            useItemCD = 1;
                        }
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Decides whether the active character would benefit from a catalyst. CanUseCatalyst must pass
    /// first. Each curing type then needs a matching condition on the character, Vitality needs
    /// missing health, and any other type is allowed. For example, Vitality on a character at 80 of
    /// 80 hp returns false, so the item is not spent.
    /// </summary>
    protected bool CatalystAvailability(CatalystData item)
    {
        if (item.CanUseCatalyst(aggroReferences[activeCharacter]))
        {
            if(item.type == CatalystData.CatalystType.Vitality)
            {
                if(aggroReferences[activeCharacter].stats.hp < aggroReferences[activeCharacter].stats.hpMax)
                {
                    return true;
                }
                return false;
            }
            else if (item.type == CatalystData.CatalystType.Clarity)
            {
                // Clarity cures poison, blindness, nullification or slowness, so it needs at least
                // one of them.
                return aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.poisoned) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.blind) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.nullified) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.slowed);
            }
            else if (item.type == CatalystData.CatalystType.Isolation)
            {
                // Isolation needs burning, freezing or discharge.
                return aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.burned) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.frozen) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.discharge);
            }
            else if (item.type == CatalystData.CatalystType.Restitution)
            {
                // Restitution needs weakness, exhaustion or sickness.
                return aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.weakness) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.exhaustion) ||
                    aggroReferences[activeCharacter].HasAlteredState(CharacterConds.enumsStatus.sickness);
            }
            else if (item.type == CatalystData.CatalystType.Help)
            {
                // Help accepts any altered state at all.
                return aggroReferences[activeCharacter].HasAnyAlteredState();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Requests made before the battle UI exists are dropped.
    /// </summary>
    public void ShowDialogue(string talker, string sentence, bool pausesBattle)
    {
        if (battleInterfaceInstance != null)
        {
            battleInterfaceInstance.GetComponent<BattleMonologueController>().ShowSentence(talker, sentence, pausesBattle);
        }
    }

    /// <summary>
    /// Spawns a reaction bubble on the given object and fires the animator trigger named after the
    /// reaction; for example "Happy" fires Happy_ON. Unknown names leave the bubble without a
    /// trigger. The bubble is destroyed after 1.5 seconds either way.
    /// </summary>
    public void ShowReactionBubble(GameObject parent, string reaction)
    {
        if (reactionBubble != null)
        {
            GameObject reaction1 = Instantiate(reactionBubble);
            reaction1.transform.position = parent.transform.position;
            reaction1.transform.SetParent(parent.transform);
            switch (reaction)
            {
                case "Exclamation":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Exclamation_ON");
                    break;
                case "Question":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Question_ON");
                    break;
                case "Angry":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Angry_ON");
                    break;
                case "Upset":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Upset_ON");
                    break;
                case "Dots":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Dots_ON");
                    break;
                case "Happy":
                    reaction1.transform.Find("CH_Reactions_WLD").Find("Sprites").GetComponent<Animator>().SetTrigger("Happy_ON");
                    break;
            }
            Destroy(reaction1, 1.5f);
        }
    }

    /// <summary>
    /// Every scene name falls into the default case and loads scenarios[0].
    /// </summary>
    protected void loadScenario(string scene)
    {
        switch (scene)
        {
            default:
                gridScenario = Instantiate(GCP.scenarios[0]);
                break;
        }
        // scenario is taken as the first child of the BattleBoard object under GameInfo's parent,
        // and the grid scenario is parented to the object tagged Scenario.
        scenario = GameInfo.current.transform.parent.Find("BattleBoard").GetChild(0).gameObject;
        gridScenario.transform.SetParent(GameObject.FindWithTag("Scenario").transform);
    }

    /// <summary>
    /// Creates one flat tile per cell at (udW * x, VALOR_EJE_Y, udH * y), turned 90 degrees about
    /// X, and resets that cell to empty. Cells already typed "O" are skipped and keep their data.
    /// The prefab comes from tileGrids by sceneGridTile, or from defaultGridTile when that index is
    /// outside the array. With no prefab nothing is built and cells keep null content, which
    /// freeTile still reports as free.
    /// </summary>
    protected void genTiles()
    {
        if (tileGrids != null)
        {
            GameObject grid = null;
            if ((int)sceneGridTile >= 0 && (int)sceneGridTile < tileGrids.Length)
            {
                grid = tileGrids[(int)sceneGridTile];
            }
            else
            {
                grid = defaultGridTile;
            }

            if (grid != null)
            {
                GameObject tile = null;
                for (i = 0; i < tilesX; i++)
                {
                    for (j = 0; j < tilesY; j++)
                    {
                        if (tiles[i, j].typeContent != "O")
                        {
                            tile = Instantiate(grid, new Vector3(udW * i, Constantes.VALOR_EJE_Y, udH * j), Quaternion.Euler(90, 0, 0));
                            tile.name = "tile_" + i + "_" + j;
                            tile.transform.SetParent(gridFather);

                            tiles[i, j].indexX = i;
                            tiles[i, j].indexY = j;

                            tiles[i, j].content = "";
                            tiles[i, j].typeContent = "";
                            tiles[i, j].refGaOb = null;

                            // Prefab for visual tile registry
                            if (useVisualRegistry)
                            {
                                // The marker sits at the tile's position and is told the cell
                                // coordinates.
                                GameObject tileVisualRegistry = Instantiate(tileMarker, new Vector3(udW * i, Constantes.VALOR_EJE_Y, udH * j), Quaternion.Euler(90, 0, 0));
                                tileVisualRegistry.transform.SetParent(gridFather); 
                                tileVisualRegistry.GetComponent<BoardTileRegistryController>().board = this;
                                tileVisualRegistry.GetComponent<BoardTileRegistryController>().positionX = i;
                                tileVisualRegistry.GetComponent<BoardTileRegistryController>().positionY = j;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Makes up to maxObs random attempts, where maxObs is an integer roll below tilesX * tilesY /
    /// 10. A 12 x 7 board gives 84 / 10 = 8, so 0 to 7 attempts. Attempts that land on occupied
    /// cells still count, so fewer obstacles may appear.
    /// </summary>
    protected void genRandomObstacles()
    {
        maxObs = UnityEngine.Random.Range(0, Mathf.RoundToInt(tilesX * tilesY / 10));
        numObs = 0;

        while (numObs < maxObs)
        {
            i = UnityEngine.Random.Range(0, tilesX);
            j = UnityEngine.Random.Range(0, tilesY);

            genObstacle(new Vector2(i, j));

            numObs++;
        }
    }

    /// <summary>
    /// Places obstacle prefab 0 only on a cell whose typeContent is empty. The cell gets the
    /// prefab's tag as content and a reference to the prefab itself, while a separate instance is
    /// created in the scene.
    /// </summary>
    public void genObstacle(Vector2 where)
    {
        int i = (int)where.x;
        int j = (int)where.y;

        if (tiles[i, j].typeContent == "")
        {
            tiles[i, j].indexX = i;
            tiles[i, j].indexY = j;

            tiles[i, j].content = obstTypes[0].tag;
            tiles[i, j].typeContent = "O";
            tiles[i, j].refGaOb = obstTypes[0];
            Instantiate(obstTypes[0], new Vector3(udW * i, Constantes.VALOR_EJE_Y, udH * j), Quaternion.Euler(90, 0, 0));
        }
    }

    /// <summary>
    /// Places party member i in row i + 3 (member 0 in row 3, member 1 in row 4, and so on); the
    /// column depends on donde.
    /// </summary>
    protected void genAlly(int donde)
    {

        int dondeX = 0;
        int dondeY = 0;

        numAlly = 0;
        if (GameInfo.current.currentParty != null && GameInfo.current.currentParty.partyMembers != null)
        {
            for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
            {
                dondeY = 0;

                dondeY = i + 3;
                // In a preventive strike the column alternates because donde is rewritten on every
                // pass. Starting from -1 or 0, a 12-wide board gives columns 10, 1, 10; starting
                // from 1 it gives 1, 10, 1.
                if (advantageMode)
                {
                    if (donde == -1)
                    {
                        dondeX = tilesX - 2;
                        donde = 1;
                    }
                    else if (donde == 1)
                    {
                        dondeX = 1;
                        donde = -1;
                    }
                    else
                    {
                        dondeX = tilesX - 2;
                        donde = 1;
                    }
                }
                else
                {
                    // Otherwise donde 0 uses column 1, 1 uses the middle column and any other
                    // value uses tilesX - 2.
                    switch (donde)
                    {
                        case 0:
                            dondeX = 1;
                            break;
                        case 1:
                            // Integer division comes first, so a 13-wide board gives column 6.
                            dondeX = Mathf.RoundToInt(tilesX / 2);
                            break;
                        default:
                            dondeX = tilesX - 2;
                            break;
                    }
                }

                SpawnAlly(GameInfo.current.currentParty.partyMembers[i], dondeX, dondeY);
            }
        }
    }

    /// <summary>
    /// Spawns the party prefab whose tag equals the given name (if several match, the last wins),
    /// claims the cell, registers the character in aggroReferences and activeAllies, and records it
    /// for retries with its current stored hp. Only the party leader's CharacterMoving starts
    /// active. Nothing happens when no prefab matches.
    /// </summary>
    protected void SpawnAlly(string character, int spawnX, int spawnY)
    {
        GameObject ally = null;

        for (int i = 0; i < playerCharacters.Length; i++)
        {
            if (playerCharacters[i].tag == character)
            {
                ally = playerCharacters[i];
            }
        }

        if (ally != null)
        {
            tiles[spawnX, spawnY].content = ally.GetComponent<CharacterController>().idCharacter;
            tiles[spawnX, spawnY].typeContent = "P";
            // In tutorials the party is rebuilt as characters appear: the first one spawned
            // becomes dungeon character and leader in slot 0, and later ones take the first empty
            // slot at index 1 or 2.
            if (tutorialMode)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (GameInfo.current.currentParty.dungeonCharacter == string.Empty)
                    {
                        GameInfo.current.currentParty.dungeonCharacter = character;
                        GameInfo.current.currentParty.partyMembers[0] = character;
                        break;
                    }
                    else
                    {
                        if (GameInfo.current.currentParty.partyMembers[i] == string.Empty && i > 0)
                        {
                            GameInfo.current.currentParty.partyMembers[i] = character;
                            break;
                        }
                    }
                }
                tutorialLoadedCharacters++;
            }

            GameObject nJugador1 = Instantiate(ally, new Vector3(spawnX * udW, Constantes.VALOR_EJE_Y, spawnY * udH), Quaternion.identity);
            // Name and tag are both set to idCharacter; party lookups, leader checks and the
            // switch code compare tags against party member names.
            nJugador1.name = nJugador1.tag = ally.GetComponent<CharacterController>().idCharacter;
            nJugador1.transform.SetParent(transform);
            tiles[spawnX, spawnY].refGaOb = nJugador1;
            aggroReferences.Add(nJugador1.GetComponent<CharacterController>());
            activeAllies.Add(nJugador1.GetComponent<CharacterController>());
            nJugador1.GetComponent<CharacterController>().typeCharacter = "P";

            if (nJugador1.tag == GameInfo.current.currentParty.partyMembers[0])
            {
                nJugador1.GetComponent<CharacterMoving>().active = true;
            }
            else
            {
                nJugador1.GetComponent<CharacterMoving>().active = false;
            }
            RetryBattleInfo.RetryData passingData;
            passingData = new RetryBattleInfo.RetryData();
            passingData.characterToLoad = character;
            passingData.positionToSpawn = new Pair<int, int>(spawnX, spawnY);

            // Links each main character's conditions to the new controller, sets its audio flag,
            // and stores its current hp in the retry record.
            switch (nJugador1.tag)
            {
                case "Galina":
                    StatsGameObject.current.galinaConds.actorController = nJugador1.GetComponent<CharacterController>();
                    loadedCharacters.galina = true;
                    passingData.health = StatsGameObject.current.galinaStats.hp;
                    break;
                case "Stalos":
                    StatsGameObject.current.stalosConds.actorController = nJugador1.GetComponent<CharacterController>();
                    loadedCharacters.stalos = true;
                    passingData.health = StatsGameObject.current.stalosStats.hp;
                    break;
                case "Berani":
                    StatsGameObject.current.beraniConds.actorController = nJugador1.GetComponent<CharacterController>();
                    loadedCharacters.berani = true;
                    passingData.health = StatsGameObject.current.beraniStats.hp;
                    break;
            }
            GameInfo.current.gameObject.GetComponent<RetryBattleInfo>().AddStartingCharacter(passingData);

            if (loadedCharacters.instances == null)
            {
                loadedCharacters.instances = new List<GameObject>();
            }
            loadedCharacters.instances.Add(nJugador1);
            numAlly++;
        }
    }

    /// <summary>
    /// Places GaliboorPrefab on the cell as a party-side occupant and returns the instance, or null
    /// when the prefab is unset. Unlike SpawnAlly it does not add the instance to aggroReferences,
    /// activeAllies or loadedCharacters.
    /// </summary>
    public GameObject SpawnGaliBoor(int spawnX, int spawnY)
    {
        GameObject ally = null;

        ally = GaliboorPrefab;

        if (ally != null)
        {
            tiles[spawnX, spawnY].content = ally.GetComponent<CharacterController>().idCharacter;
            tiles[spawnX, spawnY].typeContent = "P";

            GameObject nJugador1 = Instantiate(ally, new Vector3(spawnX * udW, Constantes.VALOR_EJE_Y, spawnY * udH), Quaternion.identity);
            nJugador1.name = nJugador1.tag = ally.GetComponent<CharacterController>().idCharacter;
            nJugador1.transform.SetParent(transform);
            tiles[spawnX, spawnY].refGaOb = nJugador1;
            nJugador1.GetComponent<CharacterController>().typeCharacter = "P";
            return nJugador1;
        }
        return null;
    }

    /// <summary>
    /// Puts the companion at the fixed cell (2, 3) without checking whether that cell is free,
    /// overwriting its data. The companion is typed "P" and added to loadedCharacters.instances,
    /// but not to aggroReferences or activeAllies.
    /// </summary>
    public GameObject SpawnCompanion(GameObject companion)
    {
        int spawnX = 2;
        int spawnY = 3;

        if (companion != null)
        {
            tiles[spawnX, spawnY].content = companion.GetComponent<CharacterController>().idCharacter;
            tiles[spawnX, spawnY].typeContent = "P";

            GameObject nJugador1 = Instantiate(companion, new Vector3(spawnX * udW, Constantes.VALOR_EJE_Y, spawnY * udH), Quaternion.identity);
            nJugador1.name = nJugador1.tag = companion.GetComponent<CharacterController>().idCharacter;
            nJugador1.transform.SetParent(transform);
            tiles[spawnX, spawnY].refGaOb = nJugador1;
            nJugador1.GetComponent<CharacterController>().typeCharacter = "P";

            if (loadedCharacters.instances == null)
            {
                loadedCharacters.instances = new List<GameObject>();
            }
            loadedCharacters.instances.Add(nJugador1);
            return nJugador1;
        }
        return null;
    }

    /// <summary>
    /// Moves player control to the next living, unseduced ally. It proceeds when more than one ally
    /// is counted alive, or when exactly one is and the current character is dead.
    /// </summary>
    public void changeAlly()
    {
        int numActiveAllies = activeAllies.Count - deadAllies;
        if (numActiveAllies > 1 || (numActiveAllies > 0 && goa.GetComponent<CharacterController>().moving.death))
        {
            int oldActiveCharacter = activeCharacter;
            int i = activeCharacter;

            // Walks forward from the current index and wraps at activeAllies.Count, stopping on a
            // full lap. With three allies, activeCharacter 0 and ally 1 dead, it skips 1 and picks
            // 2. It relies on allies occupying the first activeAllies.Count slots of
            // aggroReferences.
            for (int k = 0; k < activeAllies.Count; k++)
            {
                i++;
                if (i > activeAllies.Count - 1)
                {
                    i = 0;
                }
                if (oldActiveCharacter == i)
                {
                    break;
                }

                if (!aggroReferences[i].moving.death && !aggroReferences[i].seducedByArdalia)
                {
                    activeCharacter = i;

                    // Only one CharacterMoving is active at a time: the old one is switched off
                    // before goa moves to the new character.
                    goa.GetComponent<CharacterController>().moving.active = false;

                    goa = aggroReferences[i].gameObject;

                    goa.GetComponent<CharacterController>().moving.active = true;

                    changedCharacter = true;

                    // The party leader and the battle camera follow the new character by tag.
                    GameInfo.current.currentParty.ChangePartyLeader(goa.tag);
                    MainCameraController.mainCam.GetComponent<BattleCam>().ChangeCharacter(goa.tag);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Fills the board with numEnemy enemies. It picks the prefab pool, then chooses an area from
    /// advantageMode, or from formation and position, and draws random cells there until a free one
    /// is found. Boss fights use either the fixed party or the single boss at (9, 2).
    /// </summary>
    protected void genEnemy(int formation, int position)
    {
        if (!boss)
        {
            // Takes the first pool whose difficulty matches battleDifficulty and whose array is
            // not empty. Otherwise it falls back to the pool with the highest difficultyRequired
            // among the rest, the first one on a tie. For a Hard battle with only Easy and
            // Intermediate pools, Intermediate is used; with Easy and VeryHard pools, VeryHard.
            if (enemies != null && enemies.Length > 0)
            {
                bool foundGroup = false;
                int nextDifficulty = -1;
                for(int i = 0; i < enemies.Length && !foundGroup; i++)
                {
                    if(enemies[i].difficultyRequired == battleDifficulty && enemies[i].enemyArray.Length > 0)
                    {
                        enemyCharacters = new GameObject[enemies[i].enemyArray.Length ];
                        for(int j = 0; j < enemies[i].enemyArray.Length; j++)
                        {
                            enemyCharacters[j] = enemies[i].enemyArray[j];
                        }
                        foundGroup = true;
                    }
                    else
                    {
                        if(nextDifficulty == -1)
                        {
                            nextDifficulty = i;
                        }
                        else
                        {
                            if(enemies[nextDifficulty].difficultyRequired < enemies[i].difficultyRequired)
                            {
                                nextDifficulty = i;
                            }
                        }
                    }
                }
                if(!foundGroup && nextDifficulty > -1)
                {
                    enemyCharacters = new GameObject[enemies[nextDifficulty].enemyArray.Length];
                    for (int j = 0; j < enemies[nextDifficulty].enemyArray.Length; j++)
                    {
                        enemyCharacters[j] = enemies[nextDifficulty].enemyArray[j];
                    }
                }
            }
            // Preventive strike area: columns tilesX/2-2 up to tilesX/2+2 and every row. On a
            // 12-wide board that is columns 4 to 8.
            if (advantageMode)
            {
                int startPointX = tilesX / 2 - 2;
                int endPointX = tilesX / 2 + 3;

                int startPointY = 0;
                int endPointY = tilesY;

                for (int i = 0; i < numEnemy; i++)
                {
                    bool keepSearching = false;
                    int posX = 0;
                    int posY = 0;

                    while (!keepSearching)
                    {
                        posX = UnityEngine.Random.Range(startPointX, endPointX);
                        posY = UnityEngine.Random.Range(startPointY, endPointY);

                        if (freeTile(posX, posY))
                        {
                            keepSearching = true;
                        }
                    }

                    // With a fixed party enemy i uses prefab i. Otherwise the first enemy always
                    // uses prefab 0 and the rest are random picks.
                    if (instantiateFixedEnemyParty)
                    {
                        setEnemy(i, posX, posY);
                    }
                    else
                    {
                        if (i == 0)
                        {
                            setEnemy(0, posX, posY);
                        }
                        else
                        {
                            int enemIndex = UnityEngine.Random.Range(0, enemyCharacters.Length);
                            // Once two non-boss Valvathos are placed, another random pick of one
                            // is replaced by the first prefab with a different tag; if no such
                            // prefab exists, that slot is left empty.
                            if (enemyCharacters[enemIndex].tag == "Valvathos" && !enemyCharacters[enemIndex].GetComponent<CharacterController>().boss && numberOfValvathos > 1)
                            {
                                for (int k = 0; k < enemyCharacters.Length; k++)
                                {
                                    if (enemyCharacters[k].tag != "Valvathos")
                                    {
                                        setEnemy(k, posX, posY);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                setEnemy(enemIndex, posX, posY);
                            }
                        }
                    }
                }
            }
            else
            {
                // Outside preventive strikes only formation 1 places enemies; other values leave
                // genEnemy without placements.
                if (formation == 1)
                {
                    if (position == 2)
                    {
                        // Position 2 area: columns 1 to tilesX/2-4 and rows 1 to tilesY-2. On a
                        // 12-wide board that is columns 1 and 2.
                        int startPointX = 1;
                        int endPointX = tilesX / 2 - 3;

                        int startPointY = 1;
                        int endPointY = tilesY - 1;

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool keepSearching = false;
                            int posX = 0;
                            int posY = 0;

                            while (!keepSearching)
                            {
                                posX = UnityEngine.Random.Range(startPointX, endPointX);
                                posY = UnityEngine.Random.Range(startPointY, endPointY);

                                if (freeTile(posX, posY))
                                {
                                    keepSearching = true;
                                }
                            }

                            if (instantiateFixedEnemyParty)
                            {
                                setEnemy(i, posX, posY);
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    setEnemy(0, posX, posY);
                                }
                                else
                                {
                                    int enemIndex = UnityEngine.Random.Range(0, enemyCharacters.Length);
                                    if (enemyCharacters[enemIndex].tag == "Valvathos" && !enemyCharacters[enemIndex].GetComponent<CharacterController>().boss && numberOfValvathos > 1)
                                    {
                                        for (int k = 0; k < enemyCharacters.Length; k++)
                                        {
                                            if (enemyCharacters[k].tag != "Valvathos")
                                            {
                                                setEnemy(k, posX, posY);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        setEnemy(enemIndex, posX, posY);
                                    }
                                }
                            }
                        }
                    }
                    else if (position == 1)
                    {
                        // Position 1 splits enemies across both flanks, alternating sides: columns
                        // 1 to tilesX/2-3 and tilesX/2+2 to tilesX-2. On a 12-wide board that is
                        // columns 1 to 3 and 8 to 10, with rows 1 to tilesY-2.
                        int startPointX = tilesX / 2 - 2;
                        int endPointX = tilesX / 2 + 2;

                        int startPointY = 1;
                        int endPointY = tilesY - 1;

                        int side = 0;

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool keepSearching = false;
                            int posX = 0;
                            int posY = 0;

                            while (!keepSearching)
                            {
                                if (side == 0)
                                {
                                    posX = UnityEngine.Random.Range(1, startPointX);
                                }
                                else
                                {
                                    posX = UnityEngine.Random.Range(endPointX, tilesX - 1);
                                }

                                posY = UnityEngine.Random.Range(startPointY, endPointY);

                                if (freeTile(posX, posY))
                                {
                                    keepSearching = true;
                                    // The side switches only after a free cell is found, so
                                    // enemies alternate left, right, left whatever the number of
                                    // failed draws.
                                    side = (side + 1) % 2;
                                }
                            }

                            if (instantiateFixedEnemyParty)
                            {
                                setEnemy(i, posX, posY);
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    setEnemy(0, posX, posY);
                                }
                                else
                                {
                                    int enemIndex = UnityEngine.Random.Range(0, enemyCharacters.Length);
                                    if (enemyCharacters[enemIndex].tag == "Valvathos" && !enemyCharacters[enemIndex].GetComponent<CharacterController>().boss && numberOfValvathos > 1)
                                    {
                                        for (int k = 0; k < enemyCharacters.Length; k++)
                                        {
                                            if (enemyCharacters[k].tag != "Valvathos")
                                            {
                                                setEnemy(k, posX, posY);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        setEnemy(enemIndex, posX, posY);
                                    }
                                }
                            }
                        }
                    }
                    else if (position == 0)
                    {
                        // Position 0 area: columns tilesX/2+2 to tilesX-2 and rows 1 to tilesY-2.
                        // On a 12-wide board that is columns 8 to 10.
                        int startPointX = tilesX / 2 + 2;
                        int endPointX = tilesX - 1;

                        int startPointY = 1;
                        int endPointY = tilesY - 1;

                        for (int i = 0; i < numEnemy; i++)
                        {
                            bool keepSearching = false;
                            int posX = 0;
                            int posY = 0;

                            while (!keepSearching)
                            {
                                posX = UnityEngine.Random.Range(startPointX, endPointX);

                                posY = UnityEngine.Random.Range(startPointY, endPointY);

                                if (freeTile(posX, posY))
                                {
                                    keepSearching = true;
                                }
                            }

                            if (instantiateFixedEnemyParty)
                            {
                                setEnemy(i, posX, posY);
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    setEnemy(0, posX, posY);
                                }
                                else
                                {
                                    int enemIndex = UnityEngine.Random.Range(0, enemyCharacters.Length);
                                    if (enemyCharacters[enemIndex].tag == "Valvathos" && !enemyCharacters[enemIndex].GetComponent<CharacterController>().boss && numberOfValvathos > 1)
                                    {
                                        for (int k = 0; k < enemyCharacters.Length; k++)
                                        {
                                            if (enemyCharacters[k].tag != "Valvathos")
                                            {
                                                setEnemy(k, posX, posY);
                                                break;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        setEnemy(enemIndex, posX, posY);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // A boss fight with a fixed party places the whole party, in prefab order, in the
            // right-hand area used by position 0.
            if (instantiateFixedEnemyParty)
            {
                int startPointX = tilesX / 2 + 2;
                int endPointX = tilesX - 1;

                int startPointY = 1;
                int endPointY = tilesY - 1;

                for (int i = 0; i < numEnemy; i++)
                {
                    bool keepSearching = false;
                    int posX = 0;
                    int posY = 0;

                    while (!keepSearching)
                    {
                        posX = UnityEngine.Random.Range(startPointX, endPointX);

                        posY = UnityEngine.Random.Range(startPointY, endPointY);

                        if (freeTile(posX, posY))
                        {
                            keepSearching = true;
                        }
                    }

                    setEnemy(i, posX, posY);
                }
            }
            else
            {
                // Otherwise only bossIndex is placed, at (9, 2), and numEnemy becomes 1.
                setEnemy(bossIndex, 9, 2);
                numEnemy = 1;
            }
        }
    }

    /// <summary>
    /// Spawns prefab indexPrefab on the cell. When the cell is off the board or occupied, it
    /// retries one column over: leftwards when posX is past tilesX/4*3 (9 on a 12-wide board),
    /// rightwards otherwise. On a 12-wide board a blocked (10, y) retries (9, y) and a blocked (5,
    /// y) retries (6, y).
    /// </summary>
    protected void setEnemy(int indexPrefab, int posX, int posY)
    {
        if (ValidTile(posX, posY) && GetCharacterInTile(posX, posY) == null)
        {
            newEnemy = Instantiate(enemyCharacters[indexPrefab], new Vector3(posX * udW, Constantes.VALOR_EJE_Y, posY * udH), Quaternion.identity);
            // The name, not idCharacter, is written into the cell content, so enemy cells are
            // identified by instance name.
            newEnemy.name = "enemy" + countEnemy;
            newEnemy.tag = enemyCharacters[indexPrefab].GetComponent<CharacterController>().idCharacter;
            newEnemy.GetComponent<CharacterController>().typeCharacter = "E";
            newEnemy.GetComponent<CharacterMoving>().posX = posX;
            newEnemy.GetComponent<CharacterMoving>().posY = posY;
            newEnemy.transform.SetParent(transform);

            // Enemies start at 90% of max hp in a preventive strike: 150 max becomes 135.
            if (advantageMode)
            {//%10 de la vida para que no se aproveche el buff de primero
                newEnemy.GetComponent<CharacterStats>().hp = newEnemy.GetComponent<CharacterStats>().hpMax * 90 / 100;
            }

            // Sets the audio flag for enemy types whose sounds LoadAudio needs.
            if (newEnemy.tag == "Germaspora")
            {
                loadedCharacters.germaspora = true;
            }
            else if (newEnemy.tag == "Melkonet")
            {
                loadedCharacters.melkonet = true;
            }
            else if (newEnemy.tag == "Gorien")
            {
                loadedCharacters.gorien = true;
            }

            if (newEnemy.tag == "Valvathos" && !newEnemy.GetComponent<CharacterController>().boss)
            {
                numberOfValvathos++;
            }

            // Retry data stores the prefab index as text and health 0; Start parses that index
            // back when the fight is retried.
            RetryBattleInfo.RetryData passingData = new RetryBattleInfo.RetryData {
                characterToLoad = indexPrefab.ToString(),
                positionToSpawn = new Pair<int, int>(posX, posY),
                health = 0
            };
            GameInfo.current.gameObject.GetComponent<RetryBattleInfo>().AddStartingCharacter(passingData);

            // Claims the cell and registers the enemy in aggroReferences after the allies, then in
            // activeEnemies and the loaded instances.
            tiles[posX, posY].indexX = posX;
            tiles[posX, posY].indexY = posY;

            tiles[posX, posY].content = newEnemy.name;
            tiles[posX, posY].typeContent = "E";
            tiles[posX, posY].refGaOb = newEnemy;

            aggroReferences.Add(newEnemy.GetComponent<CharacterController>());
            activeEnemies.Add(newEnemy.GetComponent<CharacterController>());
            
            if (loadedCharacters.instances == null)
            {
                loadedCharacters.instances = new List<GameObject>();
            }
            loadedCharacters.instances.Add(newEnemy);

            countEnemy++;
            totalFinalEnemies++;
        }
        else
        {
            if (posX > tilesX / 4 * 3)
            {
                setEnemy(indexPrefab, posX - 1, posY);
            }
            else
            {
                setEnemy(indexPrefab, posX + 1, posY);
            }
        }
    }

    /// <summary>
    /// Runtime spawner taking a prefab instead of an index. It uses the same column-shifting retry
    /// as setEnemy and returns the instance. Unlike setEnemy it names the instance from
    /// totalFinalEnemies, raises numEnemy and the tutorial audio counter, and writes no retry
    /// record.
    /// </summary>
    public GameObject SpawnEnemy(GameObject character, int positionX, int positionY)
    {
        if (ValidTile(positionX, positionY) && GetCharacterInTile(positionX, positionY) == null)
        {
            newEnemy = Instantiate(character, new Vector3(positionX * udW, Constantes.VALOR_EJE_Y, positionY * udH), Quaternion.identity);
            newEnemy.name = "enemy" + totalFinalEnemies;
            newEnemy.tag = character.GetComponent<CharacterController>().idCharacter;
            newEnemy.GetComponent<CharacterController>().typeCharacter = "E";
            newEnemy.GetComponent<CharacterMoving>().posX = positionX;
            newEnemy.GetComponent<CharacterMoving>().posY = positionY;
            newEnemy.transform.SetParent(transform);

            if (advantageMode)
            {//%10 de la vida para que no se aproveche el buff de primero
                newEnemy.GetComponent<CharacterStats>().hp = newEnemy.GetComponent<CharacterStats>().hpMax * 90 / 100;
            }

            if (newEnemy.tag == "Germaspora")
            {
                loadedCharacters.germaspora = true;
            }
            else if (newEnemy.tag == "Melkonet")
            {
                loadedCharacters.melkonet = true;
            }
            else if (newEnemy.tag == "Gorien")
            {
                loadedCharacters.gorien = true;
            }

            if (newEnemy.tag == "Valvathos" && !newEnemy.GetComponent<CharacterController>().boss)
            {
                numberOfValvathos++;
            }

            tiles[positionX, positionY].indexX = positionX;
            tiles[positionX, positionY].indexY = positionY;

            tiles[positionX, positionY].content = newEnemy.name;
            tiles[positionX, positionY].typeContent = "E";
            tiles[positionX, positionY].refGaOb = newEnemy;

            aggroReferences.Add(newEnemy.GetComponent<CharacterController>());
            activeEnemies.Add(newEnemy.GetComponent<CharacterController>());

            if (loadedCharacters.instances == null)
            {
                loadedCharacters.instances = new List<GameObject>();
            }
            loadedCharacters.instances.Add(newEnemy);
            tutorialLoadedCharacters++;

            numEnemy++;
            countEnemy++;
            totalFinalEnemies++;

            return newEnemy;
        }
        else
        {
            if (positionX > tilesX / 4 * 3)
            {
                return SpawnEnemy(character, positionX - 1, positionY);
            }
            else
            {
                return SpawnEnemy(character, positionX + 1, positionY);
            }
        }
    }

    /// <summary>
    /// Draws one random cell per frame until a free one is found, then places the collectable enemy
    /// there.
    /// </summary>
    private IEnumerator SpawnBlandEnemy(GameObject character)
    {
        int posX = UnityEngine.Random.Range(0, tilesX), posY = UnityEngine.Random.Range(0, tilesY);
        bool found = false;
        while (!found)
        {
            if(freeTile(posX, posY))
            {
                SpawnBlandEnemyAt(character, posX, posY);
                found = true;
            }
            else
            {
                posX = UnityEngine.Random.Range(0, tilesX);
                posY = UnityEngine.Random.Range(0, tilesY);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Places the collectable enemy and claims its cell without checking occupancy. It is not added
    /// to aggroReferences, activeEnemies, loadedCharacters or any counter.
    /// </summary>
    public GameObject SpawnBlandEnemyAt(GameObject character, int positionX, int positionY)
    {
        newEnemy = Instantiate(character, new Vector3(positionX * udW, Constantes.VALOR_EJE_Y, positionY * udH), Quaternion.identity);
        newEnemy.name = "RecolectableEnemy" + countEnemy;
        newEnemy.tag = character.GetComponent<CharacterController>().idCharacter;
        newEnemy.GetComponent<CharacterController>().typeCharacter = "E";
        newEnemy.GetComponent<CharacterMoving>().posX = positionX;
        newEnemy.GetComponent<CharacterMoving>().posY = positionY;
        newEnemy.transform.SetParent(transform);

        if (advantageMode)
        {//%10 de la vida para que no se aproveche el buff de primero
            newEnemy.GetComponent<CharacterStats>().hp = newEnemy.GetComponent<CharacterStats>().hpMax * 90 / 100;
        }

        tiles[positionX, positionY].indexX = positionX;
        tiles[positionX, positionY].indexY = positionY;

        tiles[positionX, positionY].content = newEnemy.name;
        tiles[positionX, positionY].typeContent = "E";
        tiles[positionX, positionY].refGaOb = newEnemy;

        return newEnemy;
        
    }

    /// <summary>
    /// Clears the enemy's current cell and, if the enemy is still in aggroReferences, removes it
    /// from both lists and lowers numEnemy and countEnemy once. Repeated calls do not lower the
    /// counters again.
    /// </summary>
    public void DeleteEnemy(CharacterController enemy)
    {
        tiles[enemy.moving.posX, enemy.moving.posY].typeContent = "";
        tiles[enemy.moving.posX, enemy.moving.posY].refGaOb = null;
        tiles[enemy.moving.posX, enemy.moving.posY].content = "";
        if(enemy.boss && enemy.gameObject.tag == "Germaspora")
        {
            // A boss Germaspora can hold the eight neighbouring cells as well; each one still
            // pointing at this enemy is cleared. Neighbours off the board return null from
            // GetCharacterInTile and are skipped.
            List<Pair<int, int>> levelSlots = new List<Pair<int, int>>();
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX - 1, enemy.moving.posY));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX - 1, enemy.moving.posY + 1));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX - 1, enemy.moving.posY - 1));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX + 1, enemy.moving.posY));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX + 1, enemy.moving.posY + 1));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX + 1, enemy.moving.posY - 1));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX, enemy.moving.posY + 1));
            levelSlots.Add(new Pair<int, int>(enemy.moving.posX, enemy.moving.posY - 1));

            for (int i = 0; i < levelSlots.Count; i++)
            {
                if(GetCharacterInTile(levelSlots[i].First, levelSlots[i].Second) == enemy.gameObject)
                {
                    tiles[levelSlots[i].First, levelSlots[i].Second].typeContent = "";
                    tiles[levelSlots[i].First, levelSlots[i].Second].refGaOb = null;
                    tiles[levelSlots[i].First, levelSlots[i].Second].content = "";
                }
            }
        }
        if (aggroReferences.Contains(enemy))
        {
            aggroReferences.Remove(enemy);
            activeEnemies.Remove(enemy);
            numEnemy--;
            countEnemy--;
        }
    }

    /// <summary>
    /// A cell is free when it is on the board, the array exists, and its content is null (never set
    /// by genTiles) or empty with no occupant. A cell with empty content but a remaining refGaOb
    /// counts as taken.
    /// </summary>
    public bool freeTile(int dondeX, int dondeY)
    {

        if (dondeX >= 0 && dondeX < tilesX && dondeY >= 0 && dondeY < tilesY)
        {
            if (tiles != null)
            {
                if (tiles[dondeX, dondeY].content != null)
                {
                    if (tiles[dondeX, dondeY].content.Equals("") && tiles[dondeX, dondeY].refGaOb == null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else return true;
            }
            else return false;
        }
        else return false;
    }

    /// <summary>
    /// Clears any cell on the board and lowers numAlly when the cell held a party-side character.
    /// Off-board coordinates are ignored.
    /// </summary>
    public void eraseTile(int dondeX, int dondeY)
    {

        if (dondeX >= 0 && dondeX < tilesX && dondeY >= 0 && dondeY < tilesY)
        {
            if (tiles[dondeX, dondeY].typeContent == "P")
            {
                numAlly--;
            }

            tiles[dondeX, dondeY].content = "";
            tiles[dondeX, dondeY].typeContent = "";
            tiles[dondeX, dondeY].refGaOb = null;
        }
    }

    /// <summary>
    /// Bounds check only; occupancy is the job of freeTile.
    /// </summary>
    public bool ValidTile(int dondeX, int dondeY)
    {
        return dondeX >= 0 && dondeX < tilesX && dondeY >= 0 && dondeY < tilesY;
    }

    /// <summary>
    /// Copies every public field from the original into the destination by reflection. It reuses
    /// the destination's CharacterStats when present; otherwise it adds a component of the
    /// original's type. A copied CharacterStats is marked treeAlreadyCreated.
    /// </summary>
    public Component CopyComponent(Component original, GameObject destination)
    {
        System.Type type = original.GetType();
        Component copy = destination.GetComponent<CharacterStats>();
        if (copy == null)
        {
            copy = destination.AddComponent(type);
        }
        FieldInfo[] fields = type.GetFields();
        foreach (FieldInfo field in fields)
        {
            field.SetValue(copy, field.GetValue(original));
        }

        if (type == typeof(CharacterStats))
        {
            copy.GetComponent<CharacterStats>().treeAlreadyCreated = true;
        }

        return copy;
    }

    /// <summary>
    /// Finds the battle interface instance by its clone name and destroys it at once.
    /// </summary>
    public void cleanBattle()
    {
        DestroyImmediate(GameObject.Find("InterfazBatalla(Clone)"));
    }


    // ALTERACIONES DE ESTADO

    public void signArea(int indexX, int indexY, float time = 1.5f, int tileIndex = 0)
    {
        // Shows the tileTypes[tileIndex] marker on a board cell; a time of 0 leaves it in place
        // permanently. Off-board cells are ignored.
        int X = indexX;
        int Y = indexY;
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            GameObject blast = Instantiate(tileTypes[tileIndex], new Vector3(X * udW, Constantes.VALOR_EJE_Y, Y * udH), Quaternion.Euler(90, 0, 0));

            if (time != 0)
            {
                Destroy(blast, time);
            }
        }
    }

    /// <summary>
    /// Reports whether a cell holds the requested kind: a living ally or enemy for "P" or "E", or
    /// an obstacle for "O". With typeObj "" it reports whether the cell holds anything with
    /// content. A cell typed "M" or a dead character returns false.
    /// </summary>
    public bool tileNear(int X, int Y, string typeObj)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].typeContent == typeObj)
            {
                // && binds tighter than ||, so an obstacle matches without the death check, which
                // only applies to characters.
                if ((tiles[X, Y].typeContent == "P" || tiles[X, Y].typeContent == "E") && !tiles[X, Y].refGaOb.GetComponent<CharacterController>().moving.death || tiles[X, Y].typeContent == "O")
                {
                    return true;
                }
                else return false;
            }
            else if (typeObj == "" && tiles[X, Y].content != "")
            {
                return true;
            }
            else return false;
        }
        else return false;
    }

    // DAÑO NORMAL A UN PERSONAJE OBJETIVO -> src/conds/CharacterController
    public void tileDamage(int X, int Y, CharacterController A, bool interrupts = false)
    {
        // Basic attack from A onto cell (X, Y). Nothing happens after victory, on an empty cell,
        // or when the target is on A's own side. A living, non-immune target takes dropDice
        // damage, reduced to 30% when covering. Special cases cover Garden Heart, "M" cells, and
        // allies held in chains or a cage, whose restraint absorbs the hit instead.
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY && !GCP.victoryMode)
        {
            GameObject slap = null;
            if (tiles[X, Y].refGaOb != null)
            {
                // Side check: the attacker's own cell type must differ from the target's, and the
                // target may not be empty, an obstacle, "M" or of A's typeCharacter.
                if (tiles[A.moving.posX, A.moving.posY].typeContent != tiles[X, Y].typeContent && tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M" && tiles[X, Y].typeContent != A.typeCharacter)
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();

                    switch (A.stats.attackType)
                    {
                        case CharacterStats.DamageTypes.blunt:
                            slap = bluntHitPrefab;
                            break;
                        case CharacterStats.DamageTypes.cutting:
                            slap = cuttingHitPrefab;
                            break;
                        case CharacterStats.DamageTypes.piercing:
                            slap = piercingHitPrefab;
                            break;
                    }

                    // A Garden Heart never takes damage here; it receives GetHitInFirstCombat and
                    // a 0 popup.
                    if (D.tag != "GardenHeart")
                    {
                        if (!D.moving.death && !D.inmune)
                        {
                            // The roll only matters for Quivaluin: 50% while covering, 10%
                            // otherwise.
                            bool falsePositive = false;

                            if (D.moving.covering)
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 50;
                            }
                            else
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 10;
                            }

                            // Returns 0 on a missed aim roll and can go negative when defense
                            // exceeds the attack; both end in the miss popup below.
                            float calculatedDamage = dropDice(A.stats, D, D.transform.position);

                            Vector3 showDamage;
                            // Ivanquil's numbers appear at its DarkHeart child instead of the
                            // root.
                            if (D.tag == "Ivanquil")
                            {
                                showDamage = D.transform.Find("DarkHeart").position;
                            }
                            else
                            {
                                showDamage = D.transform.position;
                            }

                            if (!D.moving.covering)
                            {
                                // Quivaluin turns the hit back: the same damage is dealt to the
                                // attacker's cell with Quivaluin as the source, and Quivaluin
                                // takes nothing.
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    // Rounded before being shared by the heal, damage, statistics
                                    // and popup below.
                                    calculatedDamage = Mathf.RoundToInt(calculatedDamage);

                                    //Pongo el ataque básico con este efecto.
                                    if (A.tag == "Galina" && A.equivalentExchangeActive || A.tag == "Quivaluin" && A.equivalentExchangeActive)
                                    {
                                        // Equivalent exchange heals the attacker for half the
                                        // damage, rounded: 15 damage heals 8 (7.5 rounds to even).
                                        // For Galina the skill effect also plays on the target.
                                        TileRawHeal(A.moving.posX, A.moving.posY, Mathf.RoundToInt(calculatedDamage / 2f), A);
                                        if (A.tag == "Galina")
                                        {
                                            ((GalinaSkillsVFX)((GalinaController)A).skillVFX).CastSkillEffect(GalinaSkillsVFX.GalinaSkill.IntercambioEquivalente, D.transform, 0f);
                                        }
                                    }

                                    else if (A.tag == "Berani")
                                    {
                                        ((BeraniController)A).skillSet.AddEnergy();
                                    }

                                    // Damage is credited to the attacker before modifyHealth runs;
                                    // the target then gains 2 aggro toward A, and the battle
                                    // statistics rise.
                                    A.AddDamageDone(calculatedDamage);
                                    D.modifyHealth(calculatedDamage, A, interrupts, slap);
                                    D.AddAggro(2, A);
                                    GCP.endingPoints++;
                                    GCP.hitsExec++;
                                    GCP.danioMade += calculatedDamage;
                                    // The popup's critical style comes from isCr as left by
                                    // dropDice, and its colour from the target's resistance to A's
                                    // attack type.
                                    showNumbersSprite(calculatedDamage, showDamage, false, isCr == 1, GetAttakResistanceGradient(A.stats.attackType, D.stats));

                                    // The bar is capped at 100 by adding at most the remaining
                                    // room: at 97 with a value of 5 only 3 is added.
                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100)
                                    {
                                        if (A.typeCharacter == "E")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.enemyNormalDamageValue);
                                        }
                                        else if (A.typeCharacter == "P")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allyNormalDamageValue);
                                        }
                                    }

                                    if (tutorialMode)
                                    {
                                        // Tutorial direction from the cells: a target with a
                                        // greater y records down, a smaller y records up, the same
                                        // row with a smaller x records right, anything else left.
                                        // HitReceived turns these into the attacksFrom counters.
                                        CharacterController.AttackDirection attackDirection = CharacterController.AttackDirection.down;
                                        if (D.moving.posY > A.moving.posY)
                                        {
                                            attackDirection = CharacterController.AttackDirection.down;
                                        }
                                        else if (D.moving.posY < A.moving.posY)
                                        {
                                            attackDirection = CharacterController.AttackDirection.up;
                                        }
                                        else if (D.moving.posX < A.moving.posX)
                                        {
                                            attackDirection = CharacterController.AttackDirection.right;
                                        }
                                        else
                                        {
                                            attackDirection = CharacterController.AttackDirection.left;
                                        }
                                        HitReceived(D, attackDirection);
                                    }
                                }
                                else
                                {
                                    // Shown both for a missed aim roll and for damage fully
                                    // absorbed by defense.
                                    showMiss(showDamage);
                                }
                            }
                            else 
                            {
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    // A covering target takes 30% of the damage, rounded: 23
                                    // becomes 6.9, then 7. Aggro rises by only 1 and endingPoints
                                    // is not raised.
                                    float receivedDamageCovered = calculatedDamage * 30 / 100;
                                    receivedDamageCovered = Mathf.RoundToInt(receivedDamageCovered);

                                    //Pongo el ataque basico con este efecto.
                                    if (A.tag == "Galina" && A.equivalentExchangeActive || A.tag == "Quivaluin" && A.equivalentExchangeActive)
                                    {
                                        TileRawHeal(A.moving.posX, A.moving.posY, Mathf.RoundToInt(receivedDamageCovered/2f), A);
                                    }
                                    else if (A.tag == "Berani")
                                    {
                                        ((BeraniController)A).skillSet.AddEnergy();
                                    }

                                    // An Odritum with its bulwark active also sends the reduced
                                    // damage back to the attacker's cell and marks that cell with
                                    // tileTypes[1] for 1.5 s.
                                    if (D.tag == "Odritum")
                                    {
                                        if (((OdritumController)D).bulwarkActive)
                                        {
                                            tileRawDamage(A.moving.posX, A.moving.posY, D, receivedDamageCovered, false);
                                            signArea(A.moving.posX, A.moving.posY, 1.5f, 1);
                                        }
                                    }
                                    A.AddDamageDone(receivedDamageCovered);
                                    D.modifyHealth(receivedDamageCovered, A, interrupts, slap);
                                    D.AddAggro(1, A);
                                    GCP.hitsExec++;
                                    GCP.danioMade += receivedDamageCovered;
                                    showNumbersSprite(receivedDamageCovered, showDamage, false, isCr == 1, GetAttakResistanceGradient(A.stats.attackType, D.stats));

                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100)
                                    {
                                        if (A.typeCharacter == "E")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.enemyNormalDamageCoveringValue);
                                        }
                                        else if (A.typeCharacter == "P")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allyNormalDamageCoveringValue);
                                        }
                                    }

                                    if (tutorialMode)
                                    {
                                        CharacterController.AttackDirection attackDirection = CharacterController.AttackDirection.down;
                                        if (D.moving.posY > A.moving.posY)
                                        {
                                            attackDirection = CharacterController.AttackDirection.down;
                                        }
                                        else if (D.moving.posY < A.moving.posY)
                                        {
                                            attackDirection = CharacterController.AttackDirection.up;
                                        }
                                        else if (D.moving.posX < A.moving.posX)
                                        {
                                            attackDirection = CharacterController.AttackDirection.right;
                                        }
                                        else
                                        {
                                            attackDirection = CharacterController.AttackDirection.left;
                                        }
                                        HitReceived(D, attackDirection);
                                    }
                                }
                                else
                                {
                                    showMiss(showDamage);
                                }
                                // Every guarded hit raises the guard counter, misses included.
                                D.stats.guardCounter++;
                            }
                        }
                    }
                    else
                    {
                        ((GardenHeartController)D).GetHitInFirstCombat();
                        // Garden Heart only shows a 0 and the hit effect, which is removed after 1
                        // second.
                        showNumbersSprite(0, D.transform.position, false, false, GetAttakResistanceGradient(A.stats.attackType, D.stats));
                        if (slap != null)
                        {
                            GameObject shit = Instantiate(slap, D.transform.position + new Vector3(0, 1.5f, 0), Quaternion.identity);
                            Destroy(shit, 1f);
                        }
                    }
                }
                else if (tiles[X, Y].typeContent == "M")
                {
                    // "M" occupants receive a zero-damage modifyHealth call with the attacker and
                    // no hit effect.
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    D.modifyHealth(0, A, interrupts, null);
                }
                else if (tiles[X, Y].typeContent == "P" && (tiles[X, Y].refGaOb.GetComponent<CharacterController>().holdByIvanquil || tiles[X, Y].refGaOb.GetComponent<CharacterController>().holdByQuivaluin))
                {
                    // Reached when an ally attacks a teammate held by Ivanquil or Quivaluin, since
                    // the side check above rejects same-side targets. The damage goes into
                    // ivanquilChainsHealth and plays the hit on the chains or cage effect, leaving
                    // the ally's hp alone.
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();

                    switch (A.stats.attackType)
                    {
                        case CharacterStats.DamageTypes.blunt:
                            slap = bluntHitPrefab;
                            break;
                        case CharacterStats.DamageTypes.cutting:
                            slap = cuttingHitPrefab;
                            break;
                        case CharacterStats.DamageTypes.piercing:
                            slap = piercingHitPrefab;
                            break;
                    }

                    float calculatedDamage = dropDice(A.stats, D, D.transform.position);

                    Vector3 showDamage = D.transform.position;

                    if (calculatedDamage > 0)
                    {
                        calculatedDamage = Mathf.RoundToInt(calculatedDamage);
                        D.ivanquilChainsHealth -= calculatedDamage;
                        if (D.holdByIvanquil)
                        {
                            D.gameObject.transform.Find("CadenasDisruptivasPS(Clone)").GetComponent<CadenasDisruptivasEffect>().HitChains();
                        }
                        else if (D.holdByQuivaluin)
                        {
                            D.gameObject.transform.Find("JaulaDelTiempoPS(Clone)").GetComponent<JaulaDelTiempo>().GetHit();
                        }
                        showNumbersSprite(calculatedDamage, showDamage, false, isCr == 1, GetAttakResistanceGradient(A.stats.attackType, D.stats));
                    }
                    else
                    {
                        showMiss(showDamage);
                    }
                }
            }
        }
    }

    // DAÑO FUERTE A UN PERSONAJE OBJETIVO -> src/conds/CharacterController
    public void tileDamage(int X, int Y, CharacterController A, int skillNumber, bool useDefense = true, CharacterStats.DamageTypes attacktype = CharacterStats.DamageTypes.none, bool interrupts = false, bool halfDamage = false)
    {

        // Skill damage. It works like the basic overload, but dropSkillDice computes the damage
        // for skillNumber with no aim roll, and the attacker's own cell must be on the board.
        // correctDefense is true only when useDefense is set and the target is covering, so
        // defense-ignoring skills also bypass guarding. Aggro rises by 3 when guarded and 5
        // otherwise.
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY && ValidTile(A.moving.posX, A.moving.posY) && !GCP.victoryMode)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent != tiles[X, Y].typeContent && tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M" && tiles[X, Y].typeContent != A.typeCharacter)
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.tag != "GardenHeart")
                    {
                        GameObject slap = null;

                        switch (A.stats.attackType)
                        {
                            case CharacterStats.DamageTypes.blunt:
                                slap = bluntHitPrefab;
                                break;
                            case CharacterStats.DamageTypes.cutting:
                                slap = cuttingHitPrefab;
                                break;
                            case CharacterStats.DamageTypes.piercing:
                                slap = piercingHitPrefab;
                                break;
                        }

                        if (!D.moving.death && !D.inmune)
                        {
                            bool falsePositive = false;
                            if (D.moving.covering)
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 50;
                            }
                            else
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 10;
                            }

                            float calculatedDamage = dropSkillDice(A.stats, D, D.transform.position, skillNumber, useDefense, attacktype);

                            // Halved before rounding: 27 becomes 13.5, then 14.
                            if (halfDamage)
                            {
                                calculatedDamage /= 2;
                            }

                            Vector3 showDamage;
                            if (D.tag == "Ivanquil")
                            {
                                showDamage = D.transform.Find("DarkHeart").position;
                            }
                            else
                            {
                                showDamage = D.transform.position;
                            }

                            bool correctDefense = useDefense && D.moving.covering;

                            if (correctDefense)
                            {
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    float receivedDamageCovered = calculatedDamage * 30 / 100;
                                    receivedDamageCovered = Mathf.RoundToInt(receivedDamageCovered);

                                    if (D.tag == "Odritum")
                                    {
                                        if (((OdritumController)D).bulwarkActive)
                                        {
                                            tileRawDamage(A.moving.posX, A.moving.posY, D, receivedDamageCovered, false);
                                            signArea(A.moving.posX, A.moving.posY, 1.5f, 1);
                                        }
                                    }

                                    // A boss Sphrinx's fourth skill heals it by the damage dealt;
                                    // its inmune flag is cleared for the heal and set to true
                                    // afterwards.
                                    if(skillNumber == 3 && A.tag == "Sphrinx" && A.boss)
                                    {
                                        A.inmune = false;
                                        TileRawHeal(A.moving.posX, A.moving.posY, receivedDamageCovered, A);
                                        A.inmune = true;
                                    }

                                    A.AddDamageDone(receivedDamageCovered);
                                    D.modifyHealth(receivedDamageCovered, A, interrupts, slap);
                                    D.AddAggro(3, A);
                                    GCP.hitsExec++;
                                    GCP.danioMade += receivedDamageCovered;
                                    // The colour uses the attacktype parameter, whose default none
                                    // matches no resistance case and gives no gradient.
                                    showNumbersSprite(receivedDamageCovered, showDamage, false, isCr == 1, GetAttakResistanceGradient(attacktype, D.stats));

                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100)
                                    {
                                        if (A.typeCharacter == "E")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.enemySkillDamageCoveringValue);
                                        }
                                        else if (A.typeCharacter == "P")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allySkillDamageCoveringValue);
                                        }
                                    }

                                    if (tutorialMode)
                                    {
                                        // Tutorial skill hits count per skill number; numbers
                                        // outside 0 to 3 record nothing.
                                        switch (skillNumber)
                                        {
                                            case 0:
                                                SkillHitReceived(D, TutorialObjective.skill0);
                                                break;
                                            case 1:
                                                SkillHitReceived(D, TutorialObjective.skill1);
                                                break;
                                            case 2:
                                                SkillHitReceived(D, TutorialObjective.skill2);
                                                break;
                                            case 3:
                                                SkillHitReceived(D, TutorialObjective.skill3);
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    showMiss(showDamage);
                                }
                                D.stats.guardCounter++;
                            }
                            else
                            {
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    calculatedDamage = Mathf.RoundToInt(calculatedDamage);

                                    if (skillNumber == 3 && A.tag == "Sphrinx" && A.boss)
                                    {
                                        A.inmune = false;
                                        TileRawHeal(A.moving.posX, A.moving.posY, calculatedDamage, A);
                                        A.inmune = true;
                                    }

                                    A.AddDamageDone(calculatedDamage);
                                    D.modifyHealth(calculatedDamage, A, interrupts, slap);
                                    D.AddAggro(5, A);
                                    GCP.endingPoints++;
                                    GCP.hitsExec++;
                                    GCP.danioMade += calculatedDamage;
                                    showNumbersSprite(calculatedDamage, showDamage, false, isCr == 1, GetAttakResistanceGradient(attacktype, D.stats));

                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100)
                                    {
                                        if (A.typeCharacter == "E")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.enemySkillDamageValue);
                                        }
                                        else if (A.typeCharacter == "P")
                                        {
                                            ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allySkillDamageValue);
                                        }
                                    }

                                    if (tutorialMode)
                                    {
                                        switch (skillNumber)
                                        {
                                            case 0:
                                                SkillHitReceived(D, TutorialObjective.skill0);
                                                break;
                                            case 1:
                                                SkillHitReceived(D, TutorialObjective.skill1);
                                                break;
                                            case 2:
                                                SkillHitReceived(D, TutorialObjective.skill2);
                                                break;
                                            case 3:
                                                SkillHitReceived(D, TutorialObjective.skill3);
                                                break;
                                        }
                                    }
                                }
                                else
                                {
                                    showMiss(showDamage);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    // DAÑO DE TRAMPA A UN PERSONAJE OBJETIVO -> src/conds/CharacterController
    public void tileDamage(int X, int Y, CharacterController A, StalosSkill_TrapController.TrapTypes trapType, bool useDefense, CharacterStats.DamageTypes attacktype, bool interrupts)
    {
        // Trap damage from Stalos's traps. dropTrapDice rolls the trap type's power range plus
        // technique. The guard rules match the skill overload, but aggro is the reverse: 5 when
        // guarded and 3 otherwise. The ultimate bar only fills for party-side attackers, with the
        // same trap value in both cases.
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY && !GCP.victoryMode)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent != tiles[X, Y].typeContent && tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M" && tiles[X, Y].typeContent != A.typeCharacter)
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.tag != "GardenHeart")
                    {
                        GameObject slap = null;

                        switch (A.stats.attackType)
                        {
                            case CharacterStats.DamageTypes.blunt:
                                slap = bluntHitPrefab;
                                break;
                            case CharacterStats.DamageTypes.cutting:
                                slap = cuttingHitPrefab;
                                break;
                            case CharacterStats.DamageTypes.piercing:
                                slap = piercingHitPrefab;
                                break;
                        }

                        if (!D.moving.death && !D.inmune)
                        {
                            bool falsePositive = false;
                            if (D.moving.covering)
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 50;
                            }
                            else
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 10;
                            }

                            float calculatedDamage = dropTrapDice(A.stats, D.stats, D.transform.position, trapType, useDefense, attacktype);

                            Vector3 showDamage;
                            if (D.tag == "Ivanquil")
                            {
                                showDamage = D.transform.Find("DarkHeart").position;
                            }
                            else
                            {
                                showDamage = D.transform.position;
                            }

                            bool correctDefense = useDefense && D.moving.covering;

                            if (correctDefense)
                            {
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    float receivedDamageCovered = calculatedDamage * 30 / 100;
                                    receivedDamageCovered = Mathf.RoundToInt(receivedDamageCovered);

                                    if (D.tag == "Odritum")
                                    {
                                        if (((OdritumController)D).bulwarkActive)
                                        {
                                            tileRawDamage(A.moving.posX, A.moving.posY, D, receivedDamageCovered, false);
                                            signArea(A.moving.posX, A.moving.posY, 1.5f, 1);
                                        }
                                    }

                                    A.AddDamageDone(receivedDamageCovered);
                                    D.modifyHealth(receivedDamageCovered, A, interrupts, slap);
                                    D.AddAggro(5, A);
                                    GCP.hitsExec++;
                                    GCP.danioMade += receivedDamageCovered;
                                    showNumbersSprite(receivedDamageCovered, showDamage, false, isCr == 1, GetAttakResistanceGradient(attacktype, D.stats));

                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100 && A.typeCharacter == "P")
                                    {
                                        ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allyTrapDamageValue);
                                    }

                                    if (tutorialMode)
                                    {
                                        // Tutorial trap hits raise the trapDamaged counter of the
                                        // target.
                                        TrapHitReceived(D);
                                    }
                                }
                                else
                                {
                                    showMiss(showDamage);
                                }
                                D.stats.guardCounter++;
                            }
                            else
                            {
                                if (D.tag == "Quivaluin" && falsePositive)
                                {
                                    if (falsePositive)
                                    {
                                        tileRawDamage(A.moving.posX, A.moving.posY, D, calculatedDamage, interrupts);
                                    }
                                }
                                else if (calculatedDamage > 0)
                                {
                                    calculatedDamage = Mathf.RoundToInt(calculatedDamage);

                                    A.AddDamageDone(calculatedDamage);
                                    D.modifyHealth(calculatedDamage, A, interrupts, slap);
                                    D.AddAggro(3, A);
                                    GCP.endingPoints++;
                                    GCP.hitsExec++;
                                    GCP.danioMade += calculatedDamage;
                                    showNumbersSprite(calculatedDamage, showDamage, false, isCr == 1, GetAttakResistanceGradient(attacktype, D.stats));

                                    if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100 && A.typeCharacter == "P")
                                    {
                                        ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allyTrapDamageValue);
                                    }

                                    if (tutorialMode)
                                    {
                                        TrapHitReceived(D);
                                    }
                                }
                                else
                                {
                                    showMiss(showDamage);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deals a fixed amount, rounded, with no dice, crit or resistance; the side and state checks
    /// match tileDamage. A Quivaluin target can turn the full amount back onto the attacker's cell.
    /// The interrupts argument is only passed to that reflection; modifyHealth always receives
    /// false here.
    /// </summary>
    public void tileRawDamage(int X, int Y, CharacterController A, float damage, bool interrupts)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY && !GCP.victoryMode)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent != tiles[X, Y].typeContent && tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M" && tiles[X, Y].typeContent != A.typeCharacter)
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.tag != "GardenHeart")
                    {
                        if (!D.moving.death && !D.inmune)
                        {
                            bool falsePositive = false;

                            if (D.moving.covering)
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 50;
                            }
                            else
                            {
                                falsePositive = UnityEngine.Random.Range(0, 100) < 10;
                            }

                            GameObject slap = null;

                            switch (A.stats.attackType)
                            {
                                case CharacterStats.DamageTypes.blunt:
                                    slap = bluntHitPrefab;
                                    break;
                                case CharacterStats.DamageTypes.cutting:
                                    slap = cuttingHitPrefab;
                                    break;
                                case CharacterStats.DamageTypes.piercing:
                                    slap = piercingHitPrefab;
                                    break;
                            }

                            Vector3 showDamage;
                            if (D.tag == "Ivanquil")
                            {
                                showDamage = D.transform.Find("DarkHeart").position;
                            }
                            else
                            {
                                showDamage = D.transform.position;
                            }

                            damage = Mathf.RoundToInt(damage);

                            if (D.tag == "Quivaluin" && falsePositive)
                            {
                                if (falsePositive)
                                {
                                    tileRawDamage(A.moving.posX, A.moving.posY, D, damage, interrupts);
                                }
                            }
                            else
                            {
                                A.AddDamageDone(damage);
                                D.modifyHealth(damage, A, false, slap);
                                D.AddAggro(2, A);
                                GCP.endingPoints++;
                                GCP.hitsExec++;
                                GCP.danioMade += damage;
                                // The critical style comes from the shared isCr, meaning whatever
                                // the most recent dice roll left there, and no resistance gradient
                                // is used.
                                showNumbersSprite(damage, showDamage, false, isCr == 1, null);

                                if (ultiVars != null && ultiVars.UltimateBarFillAmmount < 100)
                                {
                                    if (A.typeCharacter == "E")
                                    {
                                        ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.enemyNormalDamageValue);
                                    }
                                    else if (A.typeCharacter == "P")
                                    {
                                        ultiVars.UltimateBarFillAmmount += Mathf.Min(100 - ultiVars.UltimateBarFillAmmount, ultiVars.allyNormalDamageValue);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hits a Quivaluin by lowering its max hp rather than its current hp. The amount is the
    /// attacker's technique plus an integer roll in the power range of Galina's first skill at her
    /// current level, upper bound excluded: technique 12 with a range of 10 to 20 gives 22 to 31.
    /// </summary>
    public void WoundedQuivaluinDamage(int X, int Y, CharacterController A)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent != tiles[X, Y].typeContent && tiles[X, Y].typeContent != "" && tiles[X, Y].refGaOb.tag == "Quivaluin")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.tag == "Quivaluin")
                    {
                        Vector3 showDamage = D.transform.position;

                        Vector3 newShowDamage = showDamage;
                        newShowDamage = showDamage;

                        int MinAD = StatsGameObject.current.galinaStats.characterSkillData.characterLevels[StatsGameObject.current.galinaStats.level].skills[0].peon.minPower;
                        int MaxAD = StatsGameObject.current.galinaStats.characterSkillData.characterLevels[StatsGameObject.current.galinaStats.level].skills[0].peon.maxPower;

                        float calculatedDamage = A.stats.tempStats.technique + UnityEngine.Random.Range(MinAD, MaxAD);

                        D.stats.hpMax = D.stats.hpMax - calculatedDamage;
                        showNumbersSprite(calculatedDamage, newShowDamage, false, false, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same formula as WoundedQuivaluinDamage, but lowers the Garden Heart's current hp directly,
    /// bypassing modifyHealth and its checks.
    /// </summary>
    public void GardenHeartDamage(int X, int Y, int skillNumber, CharacterController A)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].refGaOb.tag == "GardenHeart")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.tag == "GardenHeart")
                    {
                        Vector3 showDamage = D.transform.position;

                        Vector3 newShowDamage = showDamage;
                        newShowDamage = showDamage;
                        int skillMin = StatsGameObject.current.galinaStats.characterSkillData.characterLevels[StatsGameObject.current.galinaStats.level].skills[0].peon.minPower;
                        int skillMax = StatsGameObject.current.galinaStats.characterSkillData.characterLevels[StatsGameObject.current.galinaStats.level].skills[0].peon.maxPower;
                        

                        float calculatedDamage = A.stats.tempStats.technique + UnityEngine.Random.Range(skillMin, skillMax);

                        D.stats.hp = D.stats.hp - calculatedDamage;
                        showNumbersSprite(calculatedDamage, newShowDamage, false, false, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Damage for effects with no attacking controller. Only enemy cells are hit, modifyHealth gets
    /// a null attacker, and aggro, statistics and the ultimate bar are left alone. Technique plus
    /// an integer roll in [minRange, maxRange) is reduced by defense and scaled by the matrix only
    /// when useDefense is set: technique 10, roll 15 and defense 5 give 20, or 40 on a weak
    /// critical hit.
    /// </summary>
    public void tileTechniqueDamage(int X, int Y, CharacterStats Attacker, 
        int minRange, int maxRange, CharacterStats.DamageTypes attackType, bool useDefense, bool interrupts)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent == "E")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.idCharacter != "GardenHeart" && !D.moving.death && !D.inmune)
                    {
                        danio = Attacker.tempStats.technique +
                            UnityEngine.Random.Range(minRange, maxRange);

                        if (useDefense)
                        {
                            danio -= D.stats.tempStats.defense;
                        }

                        float critMod = UnityEngine.Random.Range(0, 100);
                        isCr = 0;
                        if (critMod >= 100 - Attacker.tempStats.critical)
                        {
                            isCr = 1;
                        }

                        if (useDefense)
                        {
                            float defMult = matrixValue(attackType, D.stats);
                            danio *= matrixDice(isCr, (int)defMult);
                        }
                        danioEntero = Mathf.RoundToInt(danio);
                        D.modifyHealth(danioEntero, null, false, null);

                        Vector3 showDamage;
                        if (D.tag == "Ivanquil")
                        {
                            showDamage = D.transform.Find("DarkHeart").position;
                        }
                        else
                        {
                            showDamage = D.transform.position;
                        }

                        showNumbersSprite(danioEntero, showDamage, false, isCr == 1, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as tileTechniqueDamage except that every hit uses the critical row of the matrix: 0.8,
    /// 1.3 or 2 by resistance.
    /// </summary>
    public void tileStalosUltimateDamage(int X, int Y, CharacterStats Attacker, int minRange, int maxRange, CharacterStats.DamageTypes attackType, bool useDefense, bool interrupts)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent == "E")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.idCharacter != "GardenHeart" && !D.moving.death && !D.inmune)
                    {
                        danio = Attacker.tempStats.technique +
                            UnityEngine.Random.Range(minRange, maxRange);

                        if (useDefense)
                        {
                            danio -= D.stats.tempStats.defense;
                        }

                        isCr = 1;

                        if (useDefense)
                        {
                            float defMult = matrixValue(attackType, D.stats);
                            danio *= matrixDice(isCr, (int)defMult);
                        }
                        danioEntero = Mathf.RoundToInt(danio);
                        D.modifyHealth(danioEntero, null, false, null);

                        Vector3 showDamage;
                        if (D.tag == "Ivanquil")
                        {
                            showDamage = D.transform.Find("DarkHeart").position;
                        }
                        else
                        {
                            showDamage = D.transform.position;
                        }

                        showNumbersSprite(danioEntero, showDamage, false, isCr == 1, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// dropBeraniUltimateDice already applies a crit roll and the matrix. With useDefense set, a
    /// fresh crit roll and the matrix are applied a second time. A base of 20 that is weak and
    /// critical becomes 40 in the dice, then 60 if the second roll is not critical.
    /// </summary>
    public void tileBeraniUltimateDamage(int X, int Y, CharacterStats Attacker, CharacterStats.DamageTypes attackType, bool useDefense, bool interrupts)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent == "E")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (D.idCharacter != "GardenHeart" && !D.moving.death && !D.inmune)
                    {
                        danio = dropBeraniUltimateDice(Attacker, D.stats, D.transform.position);

                        float critMod = UnityEngine.Random.Range(0, 100);
                        isCr = 0;
                        if (critMod >= 100 - Attacker.tempStats.critical)
                        {
                            isCr = 1;
                        }

                        if (useDefense)
                        {
                            float defMult = matrixValue(attackType, D.stats);
                            danio *= matrixDice(isCr, (int)defMult);
                        }
                        danioEntero = Mathf.RoundToInt(danio);
                        D.modifyHealth(danioEntero, null, false, null);

                        Vector3 showDamage;
                        if (D.tag == "Ivanquil")
                        {
                            showDamage = D.transform.Find("DarkHeart").position;
                        }
                        else
                        {
                            showDamage = D.transform.position;
                        }

                        showNumbersSprite(danioEntero, showDamage, false, isCr == 1, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Heals an occupant on the healer's own side by dropHealing times multiplier, truncated to an
    /// int. Every living enemy currently targeting the healed character then gains 25 aggro toward
    /// the healer.
    /// </summary>
    public void tileHeal(int X, int Y, float multiplier, CharacterController A)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent == tiles[X, Y].typeContent)
                {
                    H = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (!H.moving.death && !H.inmune)
                    {
                        float dropHeal = (dropHealing(A.stats, H.stats, H.transform.position)) * multiplier;
                        H.getHealing((int)dropHeal);

                        Vector3 showDamage;
                        if (H.tag == "Ivanquil")
                        {
                            showDamage = H.transform.Find("DarkHeart").position;
                        }
                        else
                        {
                            showDamage = H.transform.position;
                        }

                        showNumbersSprite((int)dropHeal, showDamage, true, false, gradients[gradients.Length-2]);
                        for (int i = 0; i < currentBoard.activeEnemies.Count; i++)
                        {
                            if (currentBoard.activeEnemies[i] != null && currentBoard.activeEnemies[i].moving != null && !currentBoard.activeEnemies[i].moving.death)
                            {
                                if (currentBoard.activeEnemies[i].moving.target == H)
                                {
                                    currentBoard.activeEnemies[i].AddAggro(25, A);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Heals a fixed amount, rounded, on the healer's own side with no dice. Unlike tileHeal it
    /// ignores inmune; the aggro rule toward the healer is the same.
    /// </summary>
    public void TileRawHeal(int X, int Y, float amount, CharacterController A)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[A.moving.posX, A.moving.posY].typeContent == tiles[X, Y].typeContent)
                {
                    H = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (!H.moving.death)
                    {
                        Vector3 showDamage;
                        if (H.tag == "Ivanquil")
                        {
                            showDamage = H.transform.Find("DarkHeart").position;
                        }
                        else
                        {
                            showDamage = H.transform.position;
                        }


                        amount = Mathf.RoundToInt(amount);
                        H.getHealing((int)amount);

                        showNumbersSprite((int)amount, showDamage, true, false, gradients[gradients.Length - 2]);
                        for (int i = 0; i < currentBoard.activeEnemies.Count; i++)
                        {
                            if (currentBoard.activeEnemies[i] != null && currentBoard.activeEnemies[i].moving != null && !currentBoard.activeEnemies[i].moving.death)
                            {
                                if (currentBoard.activeEnemies[i].moving.target == H)
                                {
                                    currentBoard.activeEnemies[i].AddAggro(25, A);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps the defender's resistance to the attack type onto the three resistance gradients at the
    /// end of the array; other results give null, so the popup keeps its default colours.
    /// </summary>
    private TMP_ColorGradient GetAttakResistanceGradient(CharacterStats.DamageTypes attackType, CharacterStats D)
    {
        TMP_ColorGradient textGradient = null;

        switch (D.defendType.GetDefendStrength(attackType))
        {
            case CharacterStats.DamageStrengths.Weak:
                textGradient = gradients[gradients.Length - 6];
                break;
            case CharacterStats.DamageStrengths.Neutral:
                textGradient = gradients[gradients.Length - 5];
                break;
            case CharacterStats.DamageStrengths.Strong:
                textGradient = gradients[gradients.Length - 4];
                break;
        }

        return textGradient;
    }

    /// <summary>
    /// Breaks the guard of any non-immune character on the cell, whatever its side; obstacles and
    /// "M" cells are skipped.
    /// </summary>
    public void breakGuard(int X, int Y)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (!D.inmune)
                    {
                        D.breakGuard();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies an altered state to a living, non-immune occupant that is not on the attacker's side
    /// and is not GaliboorDummie, playing the matching effect sound first.
    /// </summary>
    public void tileEffect(int X, int Y, CharacterController attacker, CharacterConds.enumsStatus status, float effect, float tick, float time)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M" && tiles[X, Y].typeContent!=attacker.typeCharacter)
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (!D.moving.death && !D.inmune & D.tag != "GaliboorDummie")
                    {
                        AudioController.current.effectAudio(status, attacker);
                        D.conds.addAlteredState(status, effect, tick, time, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Applies an altered state with no side check and no sound; Update uses it to stun enemies at
    /// the start of a preventive strike. isEstela is passed through to addAlteredState.
    /// </summary>
    public void RawTileEffect(int X, int Y, CharacterConds.enumsStatus status, float effect, float tick, float time, bool isEstela = false)
    {
        if (X >= 0 && X < tilesX && Y >= 0 && Y < tilesY)
        {
            if (tiles[X, Y].refGaOb != null)
            {
                if (tiles[X, Y].typeContent != "" && tiles[X, Y].typeContent != "O" && tiles[X, Y].typeContent != "M")
                {
                    D = tiles[X, Y].refGaOb.GetComponent<CharacterController>();
                    if (!D.moving.death && !D.inmune)
                    {
                        D.conds.addAlteredState(status, effect, tick, time, isEstela);
                    }
                }
            }
        }
    }

    #region Calculations
    // -----------------------------------------------------------
    // CÁLCULOS PARA DAÑO BASADO EN CRÍTICO Y TIPO DE DAÑO
    // -----------------------------------------------------------
    protected float matrixDice(int criticalType, int damageType)
    {
        // Reads the multiplier directly: criticalType must be 0 or 1 and damageType 0 to 2, as
        // matrixValue produces.
        float mValue = 1f;

        mValue = modifiersMatrix[criticalType, damageType];

        return mValue;
    }

    /// <summary>
    /// Turns the defender's resistance into a matrix column: weak 2, neutral 1, strong 0, and 0 for
    /// anything else.
    /// </summary>
    protected int matrixValue(CharacterStats.DamageTypes attackType, CharacterStats D)
    {
        switch (D.defendType.GetDefendStrength(attackType))
        {
            case CharacterStats.DamageStrengths.Weak:
                return 2;
            case CharacterStats.DamageStrengths.Neutral:
                return 1;
            case CharacterStats.DamageStrengths.Strong:
                return 0;
        }
        return 0;
    }

    // -----------------------------------------------------------
    // CÁLCULOS DE DAÑO -->Daño Normal (Ataque base)
    // -----------------------------------------------------------
    protected float dropDice(CharacterStats Attacker, CharacterController Defender, Vector3 Where)
    {
        // Basic attack roll. The aim check hits when an integer roll of 0 to 99 reaches 100 minus
        // aim, so aim 85 hits on 15 to 99, 85% of rolls. Damage is attack plus a weapon roll minus
        // defense, scaled by the matrix and rounded. A miss raises missExec and returns 0.
        float accMod = UnityEngine.Random.Range(0, 100);

        if (accMod >= 100 - Attacker.tempStats.aim)
        {

            danio = Attacker.tempStats.attack + UnityEngine.Random.Range(Attacker.weaponMin, Attacker.weaponMax) - Defender.stats.tempStats.defense;

            // Stalos's defensive stream forbids crits and scales only strong and neutral hits, so
            // a weak hit keeps its unscaled damage; any positive damage also plays the wind shield
            // effect. StalosEnemy follows the same rule below.
            if (Defender.tag == "Stalos" && ((StalosController)Defender).defensiveStreamActive)
            {
                isCr = 0;
                float defMult = matrixValue(Attacker.attackType, Defender.stats);
                if (defMult < 2)
                {
                    danio *= matrixDice(isCr, (int)defMult);
                }

                if (danio > 0)
                {
                    ((StalosSkillsVFX)((StalosController)Defender).skillVFX).HitWindShield();
                }

            }
            else if (Defender.tag == "StalosEnemy" && ((StalosEnemyController)Defender).defensiveStreamActive)
            {
                isCr = 0;
                float defMult = matrixValue(Attacker.attackType, Defender.stats);
                if (defMult < 2)
                {
                    danio *= matrixDice(isCr, (int)defMult);
                }

                if (danio > 0)
                {
                    ((StalosSkillsVFX)((StalosEnemyController)Defender).skillVFX).HitWindShield();
                }
            }
            else
            {
                // Crits use the same form as aim: critical 20 crits on rolls 80 to 99, 20% of the
                // time.
                float critMod = UnityEngine.Random.Range(0, 100);
                isCr = 0;
                if (critMod >= 100 - Attacker.tempStats.critical)
                {
                    isCr = 1;
                }
                float defMult = matrixValue(Attacker.attackType, Defender.stats);
                danio *= matrixDice(isCr, (int)defMult);
            }

            danioEntero = Mathf.RoundToInt(danio);
            return danioEntero;
        }
        else
        {
            GCP.missExec++;
            return 0;
        }
    }

    // -----------------------------------------------------------
    // CÁLCULOS DE DAÑO -->Daño Pesado
    // -----------------------------------------------------------
    protected float dropSkillDice(CharacterStats Attacker, CharacterController Defender, Vector3 Where, int skillNumber, bool useDefense, CharacterStats.DamageTypes attackType)
    {
        // Skill roll with no aim check. Technique plus a roll in the skill's current power range,
        // minus defense and scaled by the matrix only when useDefense is set. The defensive-stream
        // rules match dropDice, but read the attacker's own attackType, while the general case
        // uses the attackType parameter.
        danio = Attacker.tempStats.technique +
            UnityEngine.Random.Range(Attacker.currentSkillsPower[skillNumber].First, Attacker.currentSkillsPower[skillNumber].Second);

        if (useDefense)
        {
            danio -= Defender.stats.tempStats.defense;
        }

        if (Defender.tag == "Stalos" && ((StalosController)Defender).defensiveStreamActive)
        {
            isCr = 0;
            if (useDefense)
            {
                float defMult = matrixValue(Attacker.attackType, Defender.stats);
                if (defMult < 2)
                {
                    danio *= matrixDice(isCr, (int)defMult);
                }
            }

            if (danio > 0)
            {
                ((StalosSkillsVFX)((StalosController)Defender).skillVFX).HitWindShield();
            }

        }
        else if (Defender.tag == "StalosEnemy" && ((StalosEnemyController)Defender).defensiveStreamActive)
        {
            isCr = 0;
            if (useDefense)
            {
                float defMult = matrixValue(Attacker.attackType, Defender.stats);
                if (defMult < 2)
                {
                    danio *= matrixDice(isCr, (int)defMult);
                }
            }

            if (danio > 0)
            {
                ((StalosSkillsVFX)((StalosEnemyController)Defender).skillVFX).HitWindShield();
            }
        }
        else
        {
            float critMod = UnityEngine.Random.Range(0, 100);
            isCr = 0;
            if (critMod >= 100 - Attacker.tempStats.critical)
            {
                isCr = 1;
            }

            if (useDefense)
            {
                float defMult = matrixValue(attackType, Defender.stats);
                danio *= matrixDice(isCr, (int)defMult);
            }
        }

        danioEntero = Mathf.RoundToInt(danio);
        return danioEntero;
    }

    // -----------------------------------------------------------
    // CÁLCULOS DE DAÑO -->Daño Trampa
    // -----------------------------------------------------------
    protected float dropTrapDice(CharacterStats Attacker, CharacterStats Defender, Vector3 Where, StalosSkill_TrapController.TrapTypes trapType, bool useDefense, CharacterStats.DamageTypes attackType)
    {
        // Trap roll: each trap type's power range comes from Stalos_Traps_Variables and is added
        // to technique. Defense and the matrix apply only with useDefense, but the crit roll
        // always updates isCr.
        Stalos_Traps_Variables trapVariables = ArtisticVariablesController.current.GetComponent<Stalos_Traps_Variables>();
        Vector2 trapDamage = new Vector2();

        switch (trapType)
        {
            case StalosSkill_TrapController.TrapTypes.Lightning:
                trapDamage = new Vector2(trapVariables.lightningPower.x, trapVariables.lightningPower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Wind:
                trapDamage = new Vector2(trapVariables.windPower.x, trapVariables.windPower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Rock:
                trapDamage = new Vector2(trapVariables.rockPower.x, trapVariables.rockPower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Toxic:
                trapDamage = new Vector2(trapVariables.toxicPower.x, trapVariables.toxicPower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Light:
                trapDamage = new Vector2(trapVariables.lightPower.x, trapVariables.lightPower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Ice:
                trapDamage = new Vector2(trapVariables.IcePower.x, trapVariables.IcePower.y);
                break;
            case StalosSkill_TrapController.TrapTypes.Fire:
                trapDamage = new Vector2(trapVariables.firePower.x, trapVariables.firePower.y);
                break;
        }

        // Vector2 components are floats, so this float roll can land anywhere in the range, both
        // ends included.
        danio = Attacker.tempStats.technique + UnityEngine.Random.Range(trapDamage.x, trapDamage.y);

        if (useDefense)
        {
            danio -= Defender.tempStats.defense;
        }

        float critMod = UnityEngine.Random.Range(0, 100);
        isCr = 0;
        if (critMod >= 100 - Attacker.tempStats.critical)
        {
            isCr = 1;
        }

        if (useDefense)
        {
            float defMult = matrixValue(attackType, Defender);
            danio *= matrixDice(isCr, (int)defMult);
        }

        danioEntero = Mathf.RoundToInt(danio);
        return danioEntero;
    }

    // -----------------------------------------------------------
    // CÁLCULOS DE DAÑO -->Daño Ultimate de Berani
    // -----------------------------------------------------------
    protected float dropBeraniUltimateDice(CharacterStats Attacker, CharacterStats Defender, Vector3 Where)
    {
        // Attack plus a weapon roll minus defense, with one crit roll and one matrix pass using
        // the attacker's attack type; the defensive-stream rules are not applied here.
        danio = Attacker.tempStats.attack + UnityEngine.Random.Range(Attacker.weaponMin, Attacker.weaponMax) - Defender.tempStats.defense;

        float critMod = UnityEngine.Random.Range(0, 100);
        isCr = 0;
        if (critMod >= 100 - Attacker.tempStats.critical)
        {
            isCr = 1;
        }
        float defMult = matrixValue(Attacker.attackType, Defender);
        danio *= matrixDice(isCr, (int)defMult);
        
        danioEntero = Mathf.RoundToInt(danio);
        return danioEntero;
    }

    // -----------------------------------------------------------
    // CÁLCULOS DE CURACIÓN BÁSICA
    // -----------------------------------------------------------
    protected float dropHealing(CharacterStats attacker, CharacterStats target, Vector3 where)
    {
        // Heal roll: the skill 0 power range plus technique, times 1.5 on a crit, then rounded.
        // Technique 10 and a roll of 14 heal 24, or 36 on a crit. It also sets isCr for the
        // caller.
        float dropHeal = UnityEngine.Random.Range(attacker.currentSkillsPower[0].First,
            attacker.currentSkillsPower[0].Second) + attacker.tempStats.technique;

        float critMod = UnityEngine.Random.Range(0, 100);
        float power = 1f;
        isCr = 0;
        if (critMod >= 100 - attacker.tempStats.critical)
        {
            power = 1.5f;
            isCr = 1;
        }
        dropHeal *= power;
        dropHeal = Mathf.RoundToInt(dropHeal);

        return dropHeal;
    }
    #endregion

    // -----------------------------------------------------------
    // GESTIÓN DE MENSAJES DE TEXTO --> Dropeo espectacular de numeritos
    // -----------------------------------------------------------
    public void showNumbersSprite(float amount, Vector3 where, bool isHealing, bool isCritical, TMP_ColorGradient textGradient)
    {
        // Shows a rounded number near the given point, randomly offset from -0.35 to 0.75 on x and
        // 1 to 1.75 on y and pulled 1 unit forward on z. The critical prefab also plays the
        // critical impact sound. The popup is not parented and is destroyed after 3 seconds.
        cifra = Mathf.RoundToInt(amount);
        GameObject DamageTxt = null;
        if (isCritical)
        {
            DamageTxt = Instantiate(BT_Numbers_Critical,
                where + new Vector3(UnityEngine.Random.Range(-.35f, .75f), UnityEngine.Random.Range(1f, 1.75f), -1f), Quaternion.identity);
            AudioController.current.criticalImpactAudio();
        }
        else
        {
            DamageTxt = Instantiate(BT_Numbers,
                where + new Vector3(UnityEngine.Random.Range(-.35f, .75f), UnityEngine.Random.Range(1f, 1.75f), -1f), Quaternion.identity);
        }

        if (DamageTxt != null)
        {

            DamageTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = "" + cifra;
            DamageTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().enableVertexGradient = true;

            if (textGradient != null)
            {
                DamageTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().colorGradientPreset = textGradient;
            }
            
            Destroy(DamageTxt, 3);
        }
    }

    // -----------------------------------------------------------
    // GESTIÓN DE MENSAJES DE TEXTO --> Dropeo espectacular de numeritos
    // -----------------------------------------------------------
    public void showMiss(Vector3 where)
    {
        // Miss popup with the same random offset, the CMB_MISS text and the last gradient,
        // parented to the board and destroyed after 3 seconds.
        GameObject missTxt = Instantiate(battleEffectMessage,
            where + new Vector3(UnityEngine.Random.Range(-.35f, .75f), UnityEngine.Random.Range(1f, 1.75f), -1f), Quaternion.identity);
        missTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().text = "CMB_MISS";
        missTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().enableVertexGradient = true;
        missTxt.transform.Find("TextMeshPro Text").GetComponent<TextMeshProUGUI>().colorGradientPreset = gradients[gradients.Length - 1];
        missTxt.transform.SetParent(this.gameObject.transform);
        AudioController.current.missImpactAudio();
        Destroy(missTxt, 3);
    }

    // -----------------------------------------------------------
    // GESTIÓN DE CAMBIOS DE CELDA --> Conversión a interfaz comprensible
    // -----------------------------------------------------------
    public bool GetTile(int newPosX, int newPosY, CharacterController.MyData data)
    {
        // Claims a free cell for the given data without clearing any other cell; returns false and
        // changes nothing when the cell is taken or off the board.
        if (freeTile(newPosX, newPosY))
        {
            tiles[newPosX, newPosY].content = data.content;
            tiles[newPosX, newPosY].typeContent = data.typeContent;
            tiles[newPosX, newPosY].refGaOb = data.refGaOb;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves an occupant: the target cell is claimed first, then the mover's current cell is
    /// cleared, and its CharacterMoving position is updated only when changeMoving is set. A move
    /// onto the occupant's own cell fails because that cell is not free.
    /// </summary>
    public bool ChangeMyTile(int newPosX, int newPosY, CharacterController.MyData data, CharacterMoving myMoving, bool changeMoving)
    {
        if (freeTile(newPosX, newPosY))
        {
            tiles[newPosX, newPosY].content = data.content;
            tiles[newPosX, newPosY].typeContent = data.typeContent;
            tiles[newPosX, newPosY].refGaOb = data.refGaOb;

            tiles[myMoving.posX, myMoving.posY].content = string.Empty;
            tiles[myMoving.posX, myMoving.posY].typeContent = string.Empty;
            tiles[myMoving.posX, myMoving.posY].refGaOb = null;

            if (changeMoving)
            {
                myMoving.posX = newPosX;
                myMoving.posY = newPosY;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Releases a cell only when it is occupied by exactly self with the matching type, so a
    /// character cannot clear a cell someone else has claimed.
    /// </summary>
    public bool LoseTile(int posX, int posY, GameObject self, string type)
    {
        if (!freeTile(posX, posY))
        {
            if (tiles[posX, posY].typeContent == type && tiles[posX, posY].refGaOb == self)
            {
                tiles[posX, posY].content = string.Empty;
                tiles[posX, posY].typeContent = string.Empty;
                tiles[posX, posY].refGaOb = null;
                return true;
            }
            return false;
        }
        return false;
    }

    // -----------------------------------------------------------
    // GESTIÓN DE OBJETOS EN PANTALLA -> Functiones de ayuda
    // -----------------------------------------------------------
    public GameObject GetCharacterInTile(int fromX, int fromY)
    {
        // Returns the occupant, null for an empty cell, and null for coordinates off the board.
        GameObject character = null;
        if (fromX >= 0 && fromX < tilesX && fromY >= 0 && fromY < tilesY)
        {
            return tiles[fromX, fromY].refGaOb;
        }

        return character;
    }

    /// <summary>
    /// Party names go through SpawnAlly and refresh the UI portraits. Any other name is resolved by
    /// the tutorial controller and spawned through SpawnEnemy. countEnemy then rises by two per
    /// tutorial enemy: once inside SpawnEnemy and once here.
    /// </summary>
    public void TutorialSpawnCharacter(string character, int positionX, int positionY)
    {
            if (character == "Galina" || character == "Stalos" || character == "Berani")
            {
                SpawnAlly(character, positionX, positionY);
                battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().LoadCharacterPortraits();
            }
            else
            {
                GameObject enemy = tutorialControllerInstance.GetComponent<NewTutorialController>().GetCharacterGameObject(character);
                if(enemy != null)
                {
                    SpawnEnemy(enemy, positionX, positionY);
                    countEnemy++;
                }
            }
    }

    /// <summary>
    /// Tries the cell behind the character (opposite its facing), then the one in front, then y + 1
    /// and y - 1. If all four are taken, it searches the board for a random free cell.
    /// </summary>
    public void TutorialSpawnBehind(CharacterController character, string characterToSpawn)
    {
        if (character.moving.facingRight)
        {
            if (freeTile(character.moving.posX - 1, character.moving.posY))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX - 1, character.moving.posY);
            }
            else if (freeTile(character.moving.posX + 1, character.moving.posY))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX + 1, character.moving.posY);
            }
            else if (freeTile(character.moving.posX, character.moving.posY + 1))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX, character.moving.posY + 1);
            }
            else if (freeTile(character.moving.posX, character.moving.posY - 1))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX, character.moving.posY - 1);
            }
            else
            {
                StartCoroutine(TutorialRandomSpawn(characterToSpawn));
            }
        }
        else
        {
            if (freeTile(character.moving.posX + 1, character.moving.posY))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX + 1, character.moving.posY);
            }
            else if (freeTile(character.moving.posX - 1, character.moving.posY))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX - 1, character.moving.posY);
            }
            else if (freeTile(character.moving.posX, character.moving.posY + 1))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX, character.moving.posY + 1);
            }
            else if (freeTile(character.moving.posX, character.moving.posY - 1))
            {
                TutorialSpawnCharacter(characterToSpawn, character.moving.posX, character.moving.posY - 1);
            }
            else
            {
                StartCoroutine(TutorialRandomSpawn(characterToSpawn));
            }
        }
    }

    /// <summary>
    /// Draws one random cell per frame until a free one is found, then spawns the character there;
    /// the loop has no attempt limit.
    /// </summary>
    private IEnumerator TutorialRandomSpawn(string characterToSpawn)
    {
        int posX = -1;
        int posY = -1;

        bool ready = false;
        while (!ready)
        {
            posX = UnityEngine.Random.Range(0, tilesX);
            posY = UnityEngine.Random.Range(0, tilesY);
            if (ValidTile(posX, posY))
            {
                ready = freeTile(posX, posY);
            }
            yield return null;
        }
        TutorialSpawnCharacter(characterToSpawn, posX, posY);
    }

    /// <summary>
    /// Instantiates the character outside the grid as a board child; no cell is claimed and nothing
    /// is registered.
    /// </summary>
    public void TutorialSpawnOutside(GameObject character, Vector3 position, Quaternion rotation)
    {
        GameObject guardia = Instantiate(character, position, rotation);
        guardia.transform.SetParent(transform);
    }

    /// <summary>
    /// Forwards to the target's own tutorial popup.
    /// </summary>
    public void ShowPopup(CharacterController target, string locText, InputController.InputButtonType buttonToShow)
    {
        target.ShowTutorialPopup(locText, buttonToShow);
    }

    public void HidePopup(CharacterController target)
    {
        target.HideTutorialPopup();
    }

    /// <summary>
    /// Registers a character for tutorial counting with one zeroed counter per TutorialObjective. A
    /// character already registered is left as it is, so there is never more than one entry per
    /// target.
    /// </summary>
    public void ControlTarget(CharacterController target)
    {
        if(targetsToControl == null)
        {
            targetsToControl = new List<TutorialControlVariables>();
        }

        bool ctrlTarget = false;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = true;
                }
            }
        }
        if (!ctrlTarget)
        {
            TutorialControlVariables newVariable = new TutorialControlVariables
            {
                target = target,
                objectives = new int[Enum.GetValues(typeof(TutorialObjective)).Length]
            };

            for (int i = 0; i < newVariable.objectives.Length; i++)
            {
                newVariable.objectives[i] = 0;
            }
            targetsToControl.Add(newVariable);
        }
    }

    /// <summary>
    /// Each tracked update follows the same steps: find the target's entry, copy its counters,
    /// raise one, remove the old entry and append the new one at the end. List order therefore
    /// changes, but lookups go by target. Unregistered targets record nothing. Here the direction
    /// counter and the general attack counter each rise by one.
    /// </summary>
    public void HitReceived(CharacterController target, CharacterController.AttackDirection direction)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            switch (direction)
            {
                case CharacterController.AttackDirection.down:
                    newVariable.objectives[(int)TutorialObjective.attacksFromBelow]++;
                    break;
                case CharacterController.AttackDirection.up:
                    newVariable.objectives[(int)TutorialObjective.attacksFromAbove]++;
                    break;
                case CharacterController.AttackDirection.left:
                    newVariable.objectives[(int)TutorialObjective.attacksFromLeft]++;
                    break;
                case CharacterController.AttackDirection.right:
                    newVariable.objectives[(int)TutorialObjective.attacksFromRight]++;
                    break;
            }
            newVariable.objectives[(int)TutorialObjective.attack]++;
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }
    /// <summary>
    /// Raises trapDamaged for a registered target.
    /// </summary>
    public void TrapHitReceived(CharacterController target)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            newVariable.objectives[(int)TutorialObjective.trapDamaged]++;
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }
    /// <summary>
    /// Accepts only skill0 to skill3; any other objective leaves the entry untouched.
    /// </summary>
    public void SkillHitReceived(CharacterController target, TutorialObjective skillIndex)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            if (skillIndex == TutorialObjective.skill0 || skillIndex == TutorialObjective.skill1 || skillIndex == TutorialObjective.skill2 || skillIndex == TutorialObjective.skill3)
            {
                newVariable.objectives[(int)skillIndex]++;
                targetsToControl.RemoveAt(ctrlTarget);
                targetsToControl.Add(newVariable);
            }
        }
    }
    /// <summary>
    /// Accepts only battleItem0 to battleItem3.
    /// </summary>
    public void BattleItemUsed(CharacterController target, TutorialObjective item)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            if (item == TutorialObjective.battleItem0 || item == TutorialObjective.battleItem1 || item == TutorialObjective.battleItem2 || item == TutorialObjective.battleItem3)
            {
                newVariable.objectives[(int)item]++;
                targetsToControl.RemoveAt(ctrlTarget);
                targetsToControl.Add(newVariable);
            }
        }
    }
    /// <summary>
    /// Maps a skill id of 0 to 3 onto its objective. Other ids still re-append the entry, with no
    /// counter changed.
    /// </summary>
    public void SkillUsed(CharacterController target, int skillId)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            switch (skillId)
            {
                case 0:
                    newVariable.objectives[(int)TutorialObjective.skill0]++;
                    break;
                case 1:
                    newVariable.objectives[(int)TutorialObjective.skill1]++;
                    break;
                case 2:
                    newVariable.objectives[(int)TutorialObjective.skill2]++;
                    break;
                case 3:
                    newVariable.objectives[(int)TutorialObjective.skill3]++;
                    break;
            }
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }
    /// <summary>
    /// Raises getTrap for a registered target.
    /// </summary>
    public void TrapRecovered(CharacterController target)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            newVariable.objectives[(int)TutorialObjective.getTrap]++;
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }
    /// <summary>
    /// Raises comboAttack for a registered target.
    /// </summary>
    public void ComboFinished(CharacterController target)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            newVariable.objectives[(int)TutorialObjective.comboAttack]++;
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }
    /// <summary>
    /// Only basicAction_A, B or C are counted; other objectives are ignored before any lookup.
    /// </summary>
    public void BasicActionPressed(CharacterController target, TutorialObjective action)
    {
        if (action == TutorialObjective.basicAction_A || action == TutorialObjective.basicAction_B || action == TutorialObjective.basicAction_C)
        {
            TutorialControlVariables newVariable = new TutorialControlVariables();

            int ctrlTarget = -1;
            for (int i = 0; i < targetsToControl.Count; i++)
            {
                if (targetsToControl[i].target != null)
                {
                    if (targetsToControl[i].target == target)
                    {
                        ctrlTarget = i;
                        newVariable.target = targetsToControl[i].target;
                        newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                        for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                        {
                            newVariable.objectives[j] = targetsToControl[i].objectives[j];
                        }
                    }
                }
            }
            if (ctrlTarget != -1)
            {
                newVariable.objectives[(int)action]++;
                targetsToControl.RemoveAt(ctrlTarget);
                targetsToControl.Add(newVariable);
            }
        }
    }
    /// <summary>
    /// Raises synchronyzed for the given character.
    /// </summary>
    public void SynchronyAdded(CharacterController galina)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == galina)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
            newVariable.objectives[(int)TutorialObjective.synchronyzed]++;
            targetsToControl.RemoveAt(ctrlTarget);
            targetsToControl.Add(newVariable);
        }
    }

    /// <summary>
    /// Returns how many times the objective was recorded for the target, or 0 if the target was
    /// never registered.
    /// </summary>
    public int ControlObjective(CharacterController target, TutorialObjective objective)
    {
        TutorialControlVariables newVariable = new TutorialControlVariables();

        int ctrlTarget = -1;
        for (int i = 0; i < targetsToControl.Count; i++)
        {
            if (targetsToControl[i].target != null)
            {
                if (targetsToControl[i].target == target)
                {
                    ctrlTarget = i;
                    newVariable.target = targetsToControl[i].target;
                    newVariable.objectives = new int[targetsToControl[i].objectives.Length];
                    for (int j = 0; j < targetsToControl[i].objectives.Length; j++)
                    {
                        newVariable.objectives[j] = targetsToControl[i].objectives[j];
                    }
                }
            }
        }
        if (ctrlTarget != -1)
        {
           return newVariable.objectives[(int)objective];
        }
        else return 0;
    }
     
    /// <summary>
    /// Toggles the dialogue pause; outside tutorial mode the call does nothing.
    /// </summary>
    public void TutorialPause()
    {
        if (tutorialMode)
        {
            tutorialPause = !tutorialPause;

        }
    }

    /// <summary>
    /// Counts down once per second of accumulated frame time, discarding any excess, and shows the
    /// time as minutes:seconds without padding. Starting from 0:2 it shows 0:1 and then 0:0 and
    /// ends. When the seconds are at 0 with minutes left, the minutes drop and the seconds reset to
    /// 60, so 1:0 shows 0:60 and then 0:59. Without a battle UI it ends at once. tutorialTimer is
    /// cleared at the end.
    /// </summary>
    private IEnumerator TutorialTimer(int minutes, int seconds)
    {
        int myMinutes = minutes, mySeconds = seconds;

        float counter = 0;

        if (battleInterfaceInstance != null)
        {
            while (myMinutes > 0 || mySeconds > 0)
            {
                counter += Time.deltaTime;
                if (counter >= 1)
                {
                    if (mySeconds == 0)
                    {
                        if (myMinutes > 0)
                        {
                            myMinutes--;
                            mySeconds = 60;
                        }
                    }
                    else
                    {
                        mySeconds--;
                    }
                    battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().RefreshTutorialTimer(myMinutes + ":" + mySeconds);
                    counter = 0;
                }
                yield return null;
            }
        }
        tutorialTimer = null;
    }

    /// <summary>
    /// Adds an id and text pair; duplicate ids are allowed.
    /// </summary>
    public void AddNewObjective(int id, string text)
    {
        currentObjectives.Add(new Pair<int, string>(id, text));
    }
    /// <summary>
    /// Updates the text of every objective with that id in place.
    /// </summary>
    public void RefreshObjective(int id, string text)
    {
        for (int i = 0; i < currentObjectives.Count; i++)
        {
            if (currentObjectives[i].First == id)
            {
                currentObjectives[i].Second = text;
            }
        }
    }
    /// <summary>
    /// Joins every objective text, each followed by a line break, and shows it in the tutorial
    /// objectives panel.
    /// </summary>
    public void ShowObjectives()
    {
        string shownObjectives = string.Empty;
        for (int i = 0; i < currentObjectives.Count; i++)
        {
            shownObjectives += currentObjectives[i].Second + "\n";
        }
        battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().tutorialObjectives.gameObject.SetActive(true);
        battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().tutorialObjectives.text = shownObjectives;
    }
    /// <summary>
    /// Clears objectives and every tracked target, then empties and hides the objectives panel.
    /// </summary>
    public void ResetObjectives()
    {
        currentObjectives = new List<Pair<int, string>>();
        targetsToControl = new List<TutorialControlVariables>();
        battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().tutorialObjectives.text = string.Empty;
        battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().tutorialObjectives.gameObject.SetActive(false);
    }
}
