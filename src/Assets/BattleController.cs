/*
 * Runs the end of a battle frame by frame: it decides victory or defeat from the board's state,
 * shows banners, animations and music, then fades to black and hands control to the game's state
 * machine. Update finds the BoardController by tag and, while neither result is set, tests for a
 * wiped party through defeatModeF and for a cleared enemy side. After a result, later frames count
 * down victoryCDT, defeatCDT and fadeInBlackCDT, sometimes waiting for a retry or exit choice,
 * before switching to NodeWorld, GameOver or Start. initStats resets flags, counters and the fade;
 * other helpers pause, pick music and score the fight.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BattleController : MonoBehaviour
{

    //true: in battle | false: in other mode
    public bool gameBattle;
    /// <summary>
    /// Toggled by pauseGame; while it is true, pressing battleExit with the Steam overlay off sends
    /// the game straight to GameOver.
    /// </summary>
    public bool gamePaused;

    //after battle, before entering in battle end
    public bool gameEnd;

    //after battle
    public bool escape;
    /// <summary>
    /// Set once by defeatModeF when every ally is dead; from then on Update runs the defeat branch
    /// instead of the result tests.
    /// </summary>
    public bool defeat;
    /// <summary>
    /// Set when the victory countdown ends; in tutorial mode this class only reads it.
    /// </summary>
    public bool victory;
    public bool defeatMode;
    /// <summary>
    /// Guards the one-time victory setup (banner, animations) and makes pauseGame refuse to toggle
    /// afterwards.
    /// </summary>
    public bool victoryMode;
    /// <summary>
    /// Set on the first winning frame; once true, the victory test no longer depends on the board's
    /// machine.
    /// </summary>
    public bool puzzleCompleted;
    /// <summary>
    /// Keeps the victory countdown running on later frames even if the win condition stops holding;
    /// nothing here clears it.
    /// </summary>
    private bool startVictorySequence;

    public float escapeCDT;
    /// <summary>
    /// Seconds before the retry menu appears; defeatModeF sets it to 7.
    /// </summary>
    public float defeatCDT;
    /// <summary>
    /// Seconds of victory banner before cleanBattle; set to 5 on the first winning frame and zeroed
    /// by showBattleStats when the stats panel is dismissed.
    /// </summary>
    public float victoryCDT;
    /// <summary>
    /// Seconds to wait after fadeinBlack before changing state; each fadeinBlack call here is
    /// paired with setting it to 1.
    /// </summary>
    public float fadeInBlackCDT;
    /// <summary>
    /// Makes each exit path call fadeinBlack only once; only initStats clears it again.
    /// </summary>
    protected bool fadeInBlackSet;

    //dialog text appear manner
    public bool classicDialog;
    public bool lightDialog;
    public float classicDialogCDT;
    public float lightDialogCDT;


    //quick access
    public BoardController board;
    public MainCameraController cameraControl;
    protected int gameCamera;

    //the battle number
    public int battleNumber;

    public string thisScenario;

    //scenarios
    public GameObject[] scenarios;

    //pj stats
    protected GameObject statsPJ;

    //canvas
    public GameObject statsCanvas;
    /// <summary>
    /// Scale reached so far by the stats canvas growth in showBattleStats; initStats restarts it at
    /// 0.01.
    /// </summary>
    protected float localScaleCanvas = 0.01f;
    public GameObject victoryCanvas;
    public GameObject defeatCanvas;
    protected float camChangeCDT = 0.25f;

    public GameObject gameManager;
    public GameObject ultiUI;
    public GameObject ultiBar;

    /// <summary>
    /// Prefab spawned by pauseGame each time the game is paused.
    /// </summary>
    public GameObject pauseScreenGO;
    /// <summary>
    /// Live pause screen instance, destroyed on unpause and when a victory begins.
    /// </summary>
    public GameObject pauseScreenTemp;


    public GameObject battleMessage_Start_Prefab;
    public GameObject battleMessage_Ambush_Prefab;
    public GameObject battleMessage_Preventive_Prefab;
    public GameObject battleMessage_Victory_Prefab;
    public GameObject battleMessage_Defeat_Prefab;
    /// <summary>
    /// Holds the banner spawned last; the victory and scripted-defeat exits destroy it once the
    /// transition reports fadeOK.
    /// </summary>
    public GameObject battleMessageInstance;

    public Material defeatMaterial;

    //Used for bosses and each area main fight
    public List<ItemData> itemsDropped = new List<ItemData>();
    /// <summary>
    /// With items in itemsDropped, the victory exit waits until this is true; with an empty list it
    /// is ignored.
    /// </summary>
    public bool endAfterDrop = false;

    /// <summary>
    /// When board.activateLevelUp is on, every exit to the campfire waits for this flag.
    /// </summary>
    public bool endAfterLevelUp = false;
    /// <summary>
    /// Keeps AddLevel from repeating on each frame of the fade; nothing here sets it back to false.
    /// </summary>
    protected bool levelUpAdded = false;
    public GameObject LevelUpUI;
   
    //Retry Defeat menu UI handlers
    protected bool defeatButtonsSet = false;
    /// <summary>
    /// None means no choice yet; Exit leads to GameOver and Retry replays the battle through
    /// RetryBattleInfo.
    /// </summary>
    protected enum RetryType { None, Retry, Exit };
    protected RetryType retryOptionSelected = RetryType.None;

    /// <summary>
    /// Marks that the one-time tutorial victory setup already ran, so later frames only count down.
    /// </summary>
    public bool tutorialVictory;

    //Record battle numbers
    public float danioMade;
    public float danioRecieved;
    public float danioSum;
    public float danioTotal;
    public float[] danioMadeHits = new float[0];
    /// <summary>
    /// These counters feed calculateTrainingPoints and the stats panel; initStats zeroes them all.
    /// </summary>
    public int endingExec;
    public int criticalExec;
    public int missExec;
    public int hitsExec;
    /// <summary>
    /// Result of calculateTrainingPoints; showBattleStats counts the on-screen number up to it.
    /// </summary>
    public int trainingPoints;
    public float endingPoints;

    /// <summary>
    /// Stats panel phases: scaleCanvas once the panel has grown, textCanvas once its fields are
    /// written; goExit is also armed on the first winning frame. pauseGame refuses to toggle while
    /// either phase flag is set.
    /// </summary>
    protected bool scaleCanvas;
    protected bool textCanvas;
    protected bool goExit;
    /// <summary>
    /// Value currently shown by the points counter; pointsCDT is the delay before its next step.
    /// </summary>
    protected float points;
    protected float pointsCDT;

    /// <summary>
    /// Set by ResetGame; nothing in this class clears it.
    /// </summary>
    public bool gameReseting;


    //synchBar for debug
    public GameObject TESTsynchBar;

    //Campfire camera game objects to hide
    private GameObject worldObjects;
    /// <summary>
    /// True between hiding the world objects and restoring them in an exit path.
    /// </summary>
    protected bool worldObjectsHidden = false;

    /// <summary>
    /// Hides the mouse cursor as soon as the component loads; nothing here shows it again.
    /// </summary>
    void Awake()
    {
        Cursor.visible = false;
    }

    /// <summary>
    /// Prepares a new battle: clears result flags, damage and hit counters, timers and stats-panel
    /// phases, and shrinks the stats canvas to zero scale. It leaves startVictorySequence,
    /// puzzleCompleted, tutorialVictory, levelUpAdded and the retry choice as they are.
    /// </summary>
    public void initStats()
    {
        gameBattle = true;
        gamePaused = gameEnd = false;
        escape = defeat = victory = defeatMode = victoryMode = false;
        classicDialog = lightDialog = false;
        scaleCanvas = textCanvas = goExit = false;
        endingPoints = points = danioSum = danioTotal = danioMade = danioRecieved = 0;
        endingExec = criticalExec = missExec = hitsExec = trainingPoints = 0;
        localScaleCanvas = 0.01f;
        victoryCDT = defeatCDT = pointsCDT = 0;
        statsCanvas.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        // The fade-out starts here; clearing fadeInBlackSet lets the next exit path run its own
        // fade-in.
        MainCameraController.mainCam.fadeoutBlack();
        fadeInBlackCDT = 1f;
        fadeInBlackSet = false;
    }

    /// <summary>
    /// Each frame: sync gameBattle with the global state, hide the world once, then run whichever
    /// stage of the battle's end is active; the result tests only run while victory and defeat are
    /// both false.
    /// </summary>
    protected void Update()
    {
        //The initialization
        if (GameInfo.current.gameState == GameInfo.GameState.Battle && !gameBattle)
        {
            gameBattle = true;
        }

        // Finding and hiding take separate frames: one frame stores the ObjectsToHide child, the
        // next deactivates it along with the grid.
        if(!worldObjectsHidden)
        {
            if (worldObjects != null)
            {
                worldObjects.SetActive(false);
                worldObjectsHidden = true;
                SceneController.scene.grid.gameObject.SetActive(false);
            }
            else
            {
                // If the grid's parent has no ObjectsToHide child, this search repeats every frame
                // and nothing is hidden.
                GameObject parent = SceneController.scene.grid.gameObject.transform.parent.gameObject;
                if (parent != null && parent.transform.Find("ObjectsToHide") != null)
                {
                    worldObjects = parent.transform.Find("ObjectsToHide").gameObject;
                }
            }
        }

        //Here we play!
        if (gameBattle == true)
        {
            // The board is looked up by tag until one exists; until then none of the battle logic
            // below runs.
            if (board == null && GameObject.FindWithTag("Board"))
            {
                board = GameObject.FindWithTag("Board").GetComponent<BoardController>();
            }

            if (board)
            {
                if (!victory && !defeat)
                {
                    // Tutorial battles skip both automatic tests; the tutorial branch near the end
                    // handles their victory.
                    if (!board.tutorialMode)
                    {
                        // defeatModeF runs first, so a frame that wipes the party sets defeat
                        // before the normal victory test, whose own !defeat check then fails.
                        defeatModeF();

                        // By precedence the machine part reads (instantiateMachine && machine
                        // puzzleCompleted) || !instantiateMachine || puzzleCompleted, and
                        // machineInstance is only read when instantiateMachine is true. Example:
                        // zero enemies and no machine passes at once; with a machine it waits for
                        // the machine's puzzleCompleted. The second clause reaches
                        // activeEnemies[0] only when loruncMustWin is true, and ends the
                        // GardenHeart fight with one enemy left once it reports readyToWin.
                        if (( board.numEnemy <= 0 && !victory && !defeat && (board.instantiateMachine && board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted || (!board.instantiateMachine || puzzleCompleted)) ) || //normal victory condition
                            ( board.loruncMustWin && board.activeEnemies[0].tag == "GardenHeart" && board.numEnemy <= 1 && ((GardenHeartController)board.activeEnemies[0]).readyToWin))//the Garden Puzzle Heart end of fight
                        {
                            // Once set, later frames pass the machine check without asking the
                            // machine again.
                            puzzleCompleted = true;

                            // The block below runs only on the first winning frame.
                            if (!victoryMode)
                            {
                                victoryModeF();


                                victoryCanvas.GetComponent<Animator>().SetTrigger("animacionVictoria");
                                goExit = true;
                                // Five seconds of banner before cleanBattle; goExit is armed just
                                // above, so the countdown alone is enough to finish.
                                victoryCDT = 5f;


                                if (battleMessage_Victory_Prefab != null)
                                {
                                    battleMessageInstance = Instantiate(battleMessage_Victory_Prefab, transform);
                                }

                                // Surviving allies play their Victory animation, except that when
                                // the first enemy character is tagged Ardalia every ally is
                                // skipped.
                                for (int i = 0; i < board.activeAllies.Count; i++)
                                {
                                    if (board.activeAllies[i] != null && board.activeAllies[i].moving.death == false)
                                    {
                                        if(board != null && board.enemyCharacters[0] != null && board.enemyCharacters[0].gameObject.tag == "Ardalia")
                                        {
                                            continue;
                                        }
                                        board.activeAllies[i].animador.SetTrigger("Victory");
                                    }
                                }
                                // A leftover pause screen is removed here because pauseGame will
                                // no longer toggle once victoryMode is set.
                                if(pauseScreenTemp != null)
                                {
                                    Destroy(pauseScreenTemp);
                                }
                            }

                            // Set on every winning frame and never cleared here, so the countdown
                            // below goes on even if the win condition later fails.
                            startVictorySequence = true;
                        }

                        if (startVictorySequence)
                        {
                            // When the 5 seconds run out the board is cleaned and victory set,
                            // which moves the next frame's work into the result branch.
                            if (victoryCDT <= 0 && goExit)
                            {
                                board.cleanBattle();

                                victory = true;
                            }
                            else //espera de cuenta atrás de fin de combate por victoria
                            {
                                //eliminate all enemies still on board
                                if (board != null && board.activeEnemies != null)
                                {
                                    // Until then every remaining enemy's hp is forced to 0 on each
                                    // frame of the countdown.
                                    for (int i = 0; i < board.activeEnemies.Count; i++)
                                    {
                                        board.activeEnemies[i].stats.hp = 0;
                                    }
                                }
                                // Frame-time countdown: at 60 fps the initial 5 seconds last about
                                // 300 frames.
                                victoryCDT -= Time.deltaTime;
                            }
                        }
                    }
                }
                else
                {
                    // pauseGame changes nothing once victoryMode or defeat is set.
                    if (gamePaused)
                    {
                        pauseGame();
                    }

                    if (!board.tutorialMode)
                    {
                        if (defeat)
                        {
                            //end of defeat condition test is completly different for these dungeons, causing the bizarre animation ending errors
                            if (board != null && board.loruncMustWin && board.activeEnemies != null && board.activeEnemies[0] != null && (board.activeEnemies[0].tag == "Lorunc" || board.activeEnemies[0].tag == "Proguros"))
                            {
                                // Scripted must-win defeats against Lorunc or Proguros have no
                                // retry: ReturnFromBattleFX(true) is requested each frame until
                                // BattleTransitions reports fadeOK.
                                if (!MainCameraController.mainCam.GetComponent<BattleTransitions>().fadeOK) //SON 2 EFECTOS DIFERENTES PRIMERO FADE Y LUEGO OTRO CON EL PARAMETRO TRUE QUE EXPLOTA
                                {
                                    MainCameraController.mainCam.GetComponent<BattleTransitions>().ReturnFromBattleFX(true);
                                }
                                else
                                {
                                    // Clearing victory does not leave this branch, because defeat
                                    // stays true; every later frame returns here until the state
                                    // changes.
                                    victory = false;

                                    if (battleMessageInstance != null)
                                    {
                                        Destroy(battleMessageInstance);
                                    }

                                    //Test party final changes
                                    if (board.useTESTParty)
                                    {
                                        // The party leader and members are restored from the
                                        // board's tutorialTemp copies; the loop needs partyMembers
                                        // to be at least as long as tutorialTempParty.
                                        GameInfo.current.currentParty.dungeonCharacter = board.tutorialTempPartyLeader;

                                        for (int i = 0; i < board.tutorialTempParty.Length; i++)
                                        {
                                            GameInfo.current.currentParty.partyMembers[i] = board.tutorialTempParty[i];
                                        }
                                    }

                                    if ( GameInfo.current.battleFromMenu ) //Teleport the player back to title
                                    {
                                        // Fade pattern shared by every exit: call fadeinBlack
                                        // once, set a 1-second timer, count it down with frame
                                        // time, and change state when it reaches 0.
                                        if (!fadeInBlackSet)
                                        {
                                            MainCameraController.mainCam.fadeinBlack();

                                            fadeInBlackCDT = 1f;
                                            fadeInBlackSet = true;
                                        }

                                        if (fadeInBlackCDT <= 0f)
                                        {
                                            // Set before ChangeState so it is already true when
                                            // the GameOver state is entered.
                                            FSM.currentState.resetFromLostBattle = true;
                                            FSM.currentState.ChangeState(FSM.State.GameOver);
                                        }
                                        else
                                        {
                                            fadeInBlackCDT -= Time.deltaTime;
                                        }
                                    }
                                    else if (board.activateLevelUp && endAfterLevelUp || !board.activateLevelUp) //Teleport the player back to Campfire
                                    {
                                        // The gate above equals !activateLevelUp ||
                                        // endAfterLevelUp: with level-up on, this path stalls
                                        // until endAfterLevelUp is set. Levels are then added to
                                        // every active ally once, guarded by levelUpAdded.
                                        if (board.activateLevelUp && !levelUpAdded)
                                        {
                                            for (int i = 0; i < board.activeAllies.Count; i++)
                                            {
                                                board.activeAllies[i].stats.tree.AddLevel(board.levelToAdd);
                                            }
                                            levelUpAdded = true;
                                        }

                                        if (!fadeInBlackSet)
                                        {
                                            MainCameraController.mainCam.fadeinBlack();

                                            fadeInBlackCDT = 1f;
                                            fadeInBlackSet = true;
                                        }

                                        if (fadeInBlackCDT <= 0f)
                                        {
                                            // This exit does not retry, so the stored retry data
                                            // is reset before leaving.
                                            RetryBattleInfo retryInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
                                            retryInfo.ResetData();

                                            // World objects hidden at battle start are shown again
                                            // with the grid before the state switches back.
                                            if (worldObjectsHidden)
                                            {
                                                worldObjects.SetActive(true);
                                                worldObjectsHidden = false;
                                                SceneController.scene.grid.gameObject.SetActive(true);
                                            }

                                            // NodeWorld is entered before
                                            // EndOfEventExecution(true) reports the event as
                                            // finished.
                                            FSM.currentState.ChangeState(FSM.State.NodeWorld);
                                            NodeEventController.eventController.EndOfEventExecution(true);
                                        }
                                        else
                                        {
                                            fadeInBlackCDT -= Time.deltaTime;
                                        }
                                    }
                                }
                            }
                            else if (defeatCDT <= 0f && defeat)
                            {
                                // Normal defeat: after the 7 seconds of defeatCDT the retry UI
                                // appears and waits for input.
                                if (retryOptionSelected == RetryType.None)
                                {
                                    // ShowRetryButton is called once; defeatButtonsSet stops
                                    // repeats on later frames.
                                    if (!defeatButtonsSet)
                                    {
                                        board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().ShowRetryButton();
                                        defeatButtonsSet = true;
                                    }

                                    //Do the damn thing
                                    if (InputController.current.playerInput.worldSkill.buttonPressed)
                                    {
                                        // worldSkill chooses Exit whether or not the battle came
                                        // from the menu; worldAction chooses Retry, and worldSkill
                                        // is checked first, so holding both exits.
                                        if (GameInfo.current.battleFromMenu)
                                        {
                                            retryOptionSelected = RetryType.Exit;
                                        }
                                        else
                                        {
                                            retryOptionSelected = RetryType.Exit;
                                        }
                                    } //Retry battle with the same conditions
                                    else if (InputController.current.playerInput.worldAction.buttonPressed)
                                    {
                                        retryOptionSelected = RetryType.Retry;
                                    }
                                }
                                else
                                {
                                    //Start black fadeOut and them transition
                                    if (!fadeInBlackSet)
                                    {
                                        // Once a choice exists, the usual one-second fade runs
                                        // before acting on it.
                                        MainCameraController.mainCam.fadeinBlack();

                                        fadeInBlackCDT = 1f;
                                        fadeInBlackSet = true;
                                    }

                                    if (fadeInBlackCDT <= 0f)
                                    {
                                        //Test party final changes
                                        if (board.useTESTParty)
                                        {
                                            // Same party restore as the other exits, done before
                                            // either choice is carried out.
                                            GameInfo.current.currentParty.dungeonCharacter = board.tutorialTempPartyLeader;

                                            for (int i = 0; i < board.tutorialTempParty.Length; i++)
                                            {
                                                GameInfo.current.currentParty.partyMembers[i] = board.tutorialTempParty[i];
                                            }
                                        }
                                        
                                        // Both choices hide the retry button, clear
                                        // defeatButtonsSet and stop the grayscale effect started
                                        // in defeatModeF. Retry hands this GameObject to
                                        // RetryBattleInfo.RetryBattle; Exit clears the retry data
                                        // and goes to GameOver.
                                        switch (retryOptionSelected)
                                        {
                                            case RetryType.Retry:
                                                board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().HideRetryButton();
                                                defeatButtonsSet = false;
                                                MainCameraController.mainCam.gameObject.GetComponent<BattleTransitions>().StopGrayscaleEffect();
                                                GameInfo.current.gameObject.GetComponent<RetryBattleInfo>().RetryBattle(gameObject);
                                                break;
                                            case RetryType.Exit:
                                                board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().HideRetryButton();
                                                defeatButtonsSet = false;
                                                MainCameraController.mainCam.gameObject.GetComponent<BattleTransitions>().StopGrayscaleEffect();
                                                RetryBattleInfo retryInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
                                                retryInfo.ResetData();

                                                FSM.currentState.resetFromLostBattle = true;
                                                FSM.currentState.ChangeState(FSM.State.GameOver);
                                                break;
                                        }
                                    }
                                    else
                                    {
                                        fadeInBlackCDT -= Time.deltaTime;
                                    }
                                }
                            }
                            else
                            {
                                // Counts down the 7 seconds set by defeatModeF before the retry
                                // menu shows.
                                defeatCDT -= Time.deltaTime;
                            }
                        }
                        else if (victory)
                        {
                            // Victory exit: the same wait for fadeOK as the scripted defeat, then
                            // one of three paths: pending item drops, a battle started from the
                            // menu, or the return to the campfire.
                            if (!MainCameraController.mainCam.GetComponent<BattleTransitions>().fadeOK) //SON 2 EFECTOS DIFERENTES PRIMERO FADE Y LUEGO OTRO CON EL PARAMETRO TRUE QUE EXPLOTA
                            {
                                MainCameraController.mainCam.GetComponent<BattleTransitions>().ReturnFromBattleFX(true);
                            }
                            else
                            {
                                victory = false;

                                if (battleMessageInstance != null)
                                {
                                    Destroy(battleMessageInstance);
                                }

                                //Test party final changes
                                if (board.useTESTParty)
                                {
                                    GameInfo.current.currentParty.dungeonCharacter = board.tutorialTempPartyLeader;

                                    for (int i = 0; i < board.tutorialTempParty.Length; i++)
                                    {
                                        GameInfo.current.currentParty.partyMembers[i] = board.tutorialTempParty[i];
                                    }
                                }

                                //Do the drop addition first
                                if (itemsDropped != null && itemsDropped.Count > 0)
                                {
                                    // With drops pending nothing happens until endAfterDrop is
                                    // set; then the same level-up gate, fade and exit as the
                                    // campfire path below run.
                                    if (endAfterDrop)
                                    {
                                        if (board.activateLevelUp && endAfterLevelUp || !board.activateLevelUp)
                                        {
                                            if (board.activateLevelUp && !levelUpAdded)
                                            {
                                                for (int i = 0; i < board.activeAllies.Count; i++)
                                                {
                                                    board.activeAllies[i].stats.tree.AddLevel(board.levelToAdd);
                                                }
                                                levelUpAdded = true;
                                            }

                                            if (!fadeInBlackSet)
                                            {
                                                MainCameraController.mainCam.fadeinBlack();

                                                fadeInBlackCDT = 1f;
                                                fadeInBlackSet = true;
                                            }

                                            if (fadeInBlackCDT <= 0f)
                                            {
                                                RetryBattleInfo retryInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
                                                retryInfo.ResetData();

                                                // A boss kill is recorded only for a boss that is
                                                // not a must-win, has notShadowBoss set and is not
                                                // stalosBoss; midBoss is passed on as given.
                                                if (board.boss && !board.loruncMustWin && board.notShadowBoss && !board.stalosBoss)
                                                {
                                                    GameInfo.current.AddBossKilled(board.midBoss);
                                                }

                                                if (worldObjectsHidden)
                                                {
                                                    worldObjects.SetActive(true);
                                                    worldObjectsHidden = false;
                                                    SceneController.scene.grid.gameObject.SetActive(true);
                                                }

                                                FSM.currentState.ChangeState(FSM.State.NodeWorld);
                                                NodeEventController.eventController.EndOfEventExecution(true);
                                            }
                                            else
                                            {
                                                fadeInBlackCDT -= Time.deltaTime;
                                            }
                                        }
                                    }
                                }
                                else if (GameInfo.current.battleFromMenu) //Teleport the player back to title
                                {
                                    // From a menu battle, victory also ends in GameOver with
                                    // resetFromLostBattle set, after the usual fade.
                                    if (!fadeInBlackSet)
                                    {
                                        MainCameraController.mainCam.fadeinBlack();

                                        fadeInBlackCDT = 1f;
                                        fadeInBlackSet = true;
                                    }

                                    if (fadeInBlackCDT <= 0f)
                                    {
                                        FSM.currentState.resetFromLostBattle = true;
                                        FSM.currentState.ChangeState(FSM.State.GameOver);
                                    }
                                    else
                                    {
                                        fadeInBlackCDT -= Time.deltaTime;
                                    }
                                }
                                else if (board.activateLevelUp && endAfterLevelUp || !board.activateLevelUp)//Teleport the player back to Campfire
                                {
                                    // Campfire return: the same steps as the drop path, without
                                    // waiting for endAfterDrop.
                                    if (board.activateLevelUp && !levelUpAdded)
                                    {
                                        for (int i = 0; i < board.activeAllies.Count; i++)
                                        {
                                            board.activeAllies[i].stats.tree.AddLevel(board.levelToAdd);
                                        }
                                        levelUpAdded = true;
                                    }

                                    if (!fadeInBlackSet)
                                    {
                                        MainCameraController.mainCam.fadeinBlack();

                                        fadeInBlackCDT = 1f;
                                        fadeInBlackSet = true;
                                    }

                                    if (fadeInBlackCDT <= 0f)
                                    {
                                        RetryBattleInfo retryInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
                                        retryInfo.ResetData();

                                        if (board.boss && !board.loruncMustWin && board.notShadowBoss && !board.stalosBoss)
                                        {
                                            GameInfo.current.AddBossKilled(board.midBoss);
                                        }

                                        if (worldObjectsHidden)
                                        {
                                            worldObjects.SetActive(true);
                                            worldObjectsHidden = false;
                                            SceneController.scene.grid.gameObject.SetActive(true);
                                        }

                                        FSM.currentState.ChangeState(FSM.State.NodeWorld);
                                        NodeEventController.eventController.EndOfEventExecution(true);
                                    }
                                    else
                                    {
                                        fadeInBlackCDT -= Time.deltaTime;
                                    }
                                }
                            }
                        }
                    }
                    else if (victory)
                    {
                        // Tutorial victory: the first frame with victory set runs the banner setup
                        // once, guarded by tutorialVictory.
                        if(!tutorialVictory)
                        {
                            // Unlike the normal path this sets victoryMode directly and arms a
                            // 5-second countdown that does not depend on goExit.
                            victoryCDT = 5f;
                            victoryCanvas.GetComponent<Animator>().SetTrigger("animacionVictoria");
                            victoryMode = true;

                            if (battleMessage_Victory_Prefab != null)
                            {
                                battleMessageInstance = Instantiate(battleMessage_Victory_Prefab, transform);
                            }

                            if (pauseScreenTemp != null)
                            {
                                Destroy(pauseScreenTemp);
                            }
                            tutorialVictory = true;
                        }
                        else //ardalia tutorial FIN de combate
                        {
                            // After the 5 seconds the usual fade runs before anything is cleaned
                            // up.
                            if (victoryCDT <= 0f)
                            {
                                if (!fadeInBlackSet)
                                {
                                    MainCameraController.mainCam.fadeinBlack();

                                    fadeInBlackCDT = 1f;
                                    fadeInBlackSet = true;
                                }

                                if (fadeInBlackCDT <= 0f)
                                {
                                    //restore players hp after boss victory
                                    for (int i = 0; i < board.activeAllies.Count; i++)
                                    {
                                        board.activeAllies[i].stats.hp = board.activeAllies[i].stats.hpMax;
                                    }

                                    // cleanBattle runs only after the fade here, whereas the
                                    // normal victory calls it when the banner countdown ends.
                                    board.cleanBattle();

                                    //Test final changes
                                    GameInfo.current.currentParty.dungeonCharacter = board.tutorialTempPartyLeader;

                                    // Unlike the other exits, the leader and members are restored
                                    // whether or not useTESTParty is set.
                                    for (int i = 0; i < board.tutorialTempParty.Length; i++)
                                    {
                                        GameInfo.current.currentParty.partyMembers[i] = board.tutorialTempParty[i];
                                    }
                                    
                                    RetryBattleInfo retryInfo = GameInfo.current.gameObject.GetComponent<RetryBattleInfo>();
                                    retryInfo.ResetData();

                                    if (GameInfo.current.battleFromMenu) //Teleport the player back to title
                                    {
                                        // From the menu this tutorial returns to Start, not to
                                        // GameOver as the non-tutorial menu paths do.
                                        FSM.currentState.ChangeState(FSM.State.Start);
                                    }
                                    else
                                    {
                                        if (worldObjectsHidden)
                                        {
                                            worldObjects.SetActive(true);
                                            worldObjectsHidden = false;
                                            SceneController.scene.grid.gameObject.SetActive(true);
                                        }

                                        FSM.currentState.ChangeState(FSM.State.NodeWorld);
                                    }
                                    // EndOfEventExecution(true) runs on both paths, after the
                                    // state change.
                                    NodeEventController.eventController.EndOfEventExecution(true);
                                }
                                else
                                {
                                    fadeInBlackCDT -= Time.deltaTime;
                                }
                            }
                            else
                            {
                                // Counts down the tutorial banner's 5 seconds.
                                victoryCDT -= Time.deltaTime;
                            }
                        }
                    }
                }
            }
        }

        // With no board and no victory every result flag is cleared; while GameInfo stays in the
        // Battle state, gameBattle is switched back on at the top of the next frame.
        if(!board && !victory)
        {
            gameBattle = victory = defeat = escape = false;
        }

        // Checked every frame: battleExit pressed while paused goes straight to GameOver unless
        // the Steam overlay is enabled.
        if(gamePaused && !SteamManager.IsSteamOverlayEnabled() && InputController.current.playerInput.battleExit.buttonDown)
        {
            FSM.currentState.ChangeState(FSM.State.GameOver);
        }
    }


    /// <summary>
    /// Spawns the debug sync bar as a child of this object and points it at the aggro reference
    /// chosen by board.syncModeCameraTarget and at the given Galina controller; board must be set.
    /// </summary>
    public void TESTSYNCH(GalinaController galina)
    {
        GameObject temp = Instantiate(TESTsynchBar);

        temp.GetComponentInChildren<SynchBarController>().target = board.aggroReferences[board.syncModeCameraTarget];
        temp.GetComponentInChildren<SynchBarController>().galina = galina;
        temp.transform.SetParent(transform);
    }

    /// <summary>
    /// Toggles pause only during battle, before the stats panel grows or counts, and while neither
    /// victoryMode nor defeat is set. Pausing works through animator speed; Time.timeScale is not
    /// touched, so countdowns driven by deltaTime keep running.
    /// </summary>
    public void pauseGame()
    {
        if (gameBattle && !scaleCanvas && !textCanvas && pointsCDT <= 0 && !victoryMode && !defeat)
        {
            gamePaused = !gamePaused;

            // Resume happens only when the toggle cleared gamePaused and the Steam overlay is off:
            // animators go back to speed 1 and the pause screen is destroyed.
            if (!gamePaused && !SteamManager.IsSteamOverlayEnabled())
            {
                for (int i = 0; i < board.activeEnemies.Count; i++)
                {
                    if (board.activeEnemies[i] != null)
                    {
                        board.activeEnemies[i].animador.speed = 1f;
                    }
                }

                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null)
                    {
                        board.activeAllies[i].animador.speed = 1f;
                    }
                }

                Destroy(pauseScreenTemp);
            }
            else
            {
                // Otherwise a new pause screen is placed under the board and each non-null active
                // enemy and ally animator is frozen at speed 0.
                pauseScreenTemp = Instantiate(pauseScreenGO, Vector3.zero, Quaternion.identity);
                pauseScreenTemp.transform.parent = board.transform;

                for (int i = 0; i < board.activeEnemies.Count; i++)
                {
                    if (board.activeEnemies[i] != null)
                    {
                        board.activeEnemies[i].animador.speed = 0f;
                    }
                }

                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null)
                    {
                        board.activeAllies[i].animador.speed = 0f;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks gameReseting, logs a message and asks the current FSM state to Reset.
    /// </summary>
    public void ResetGame()
    {
        gameReseting = true;
        print("RESET DESDE COMBATE");
        FSM.currentState.Reset();
    }

    /// <summary>
    /// Exact, case-sensitive match against three tags; any other string, including null, returns
    /// false.
    /// </summary>
    public bool isPJ(string tagPJ)
    {
        if (tagPJ == "Berani" || tagPJ == "Galina" || tagPJ == "Stalos")
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Only sets victoryMode; the rest of the victory setup stays in Update.
    /// </summary>
    protected void victoryModeF()
    {
        victoryMode = true;
    }

    /// <summary>
    /// counter ends true only when the ally list is non-empty and every entry has a moving
    /// component with death set. Examples: [dead, dead] gives true; [dead, alive] false; an empty
    /// list or a null entry false.
    /// </summary>
    protected void defeatModeF()
    {
        bool counter = true;

        if (board.activeAllies.Count > 0)
        {
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if (board.activeAllies[i] != null && board.activeAllies[i].moving != null)
                {
                    counter = counter && board.activeAllies[i].moving.death;
                }
                else
                {
                    counter = false;
                    break;
                }
            }
        }
        else
        {
            counter = false;
        }
        
        // Fires once: defeat blocks re-entry, and the 7 seconds feed the retry countdown in
        // Update.
        if (counter && gameBattle && !defeat)
        {
            defeat = true;
            defeatCDT = 7f;

            // Scripted must-win defeats against Lorunc or Proguros only log here; music, banner
            // and grayscale are skipped and Update handles the transition.
            if (board != null && board.loruncMustWin && board.activeEnemies != null && board.activeEnemies[0] != null && (board.activeEnemies[0].tag == "Lorunc" || board.activeEnemies[0].tag == "Proguros"))
            {
                Debug.Log("MUST WIN DEFEAT!!!!!");
            }
            else
            {
                // Battle music stops before the defeat track is chosen: index 6 for Lorunc, none
                // for scene names containing EnLlamas, index 3 otherwise.
                AudioController.current.StopBattleMusics();

                if (battleMessage_Defeat_Prefab != null)
                {
                    battleMessageInstance = Instantiate(battleMessage_Defeat_Prefab, transform);
                }


                if (board != null && board.activeEnemies != null && board.activeEnemies[0] != null && board.activeEnemies[0].tag == "Lorunc")
                {
                    AudioController.current.audioPSW(AudioController.current.musicAudio[6], true); //Final music Lorunc
                }
                else if (GameInfo.current.dungeonSceneName.Contains("EnLlamas"))
                {
                }
                else
                {
                    AudioController.current.audioPSW(AudioController.current.musicAudio[3], true);
                }



                // The grayscale started here is stopped by either retry choice in Update.
                MainCameraController.mainCam.gameObject.GetComponent<BattleTransitions>().StartGrayscaleEffect();
            }
        }
    }

    /// <summary>
    /// Stops the battle tracks and starts one chosen by battle type: tutorial, ordinary fight,
    /// puzzle machine fight, or boss by its first enemy's tag. board must be assigned, and boss
    /// fights need at least one active enemy.
    /// </summary>
    public void InitBattleMusics()
    {
        AudioController.current.StopBattleMusics();

        // The tutorial test reads tutorialTempParty[0], so that array must be non-empty in
        // tutorial mode.
        if (board.tutorialMode && board.tutorialTempParty[0] == "Galina")    //tutorial
        {
            AudioController.current.audioPSW(AudioController.current.musicAudio[17], true);
        }
        else if (!board.boss) //base enemy fight
        {
            // This scene gets no battle music here; it is a Contains test, so any scene name
            // holding that text matches.
            if (GameInfo.current.dungeonSceneName.Contains("Shinn_570_EnLlamas"))   //Trial fight vs Quivaluin
            {
            }
            else if (board.instantiateMachine)  //Puzzle puppet fight
            {
                AudioController.current.audioPSW(AudioController.current.musicAudio[15], true);
            }
            else    //normal fight
            {
                AudioController.current.audioPSW(AudioController.current.musicAudio[1], true);
            }
        }
        else //dungeon boss
        {
            // Exact name comparison, unlike the Contains test above: only that exact name is
            // skipped, while a longer name containing it still gets boss music.
            if (GameInfo.current.dungeonSceneName != "Shinn_570_EnLlamas")  //exclude Shinn Trial fight 
            {

                switch (board.activeEnemies[0].tag)
                {
                    case ("Lorunc"):    //music lorunc
                        AudioController.current.audioPSW(AudioController.current.musicAudio[5], true);
                        break;
                    case ("Proguros"):  //music proguros
                        AudioController.current.audioPSW(AudioController.current.musicAudio[7], true);
                        break;
                    case ("Ardalia"):   //music ardalia
                        AudioController.current.audioPSW(AudioController.current.musicAudio[8], true);
                        break;
                    case ("Ivanquil"):  //music ivan
                        AudioController.current.audioPSW(AudioController.current.musicAudio[10], true);
                        // Two-track bosses: one track starts now and audioPlayWithDelay schedules
                        // the second in a coroutine on this component, with 68 as its delay
                        // argument (49.5 for Quivaluin); the coroutine stops if this object is
                        // destroyed or deactivated first.
                        StartCoroutine(AudioController.audioPlayWithDelay(AudioController.current.musicAudio[9], "funcPS", 68f));
                        break;
                    case ("Quivaluin"):
                        // Which Quivaluin track pair plays depends on the first enemy's
                        // shadowCharacter.
                        if (!board.activeEnemies[0].shadowCharacter)    //Positive
                        {
                            AudioController.current.audioPSW(AudioController.current.musicAudio[12], true);   
                            StartCoroutine(AudioController.audioPlayWithDelay(AudioController.current.musicAudio[11], "funcPS", 49.5f));
                        }
                        else //Negative
                        {
                            AudioController.current.audioPSW(AudioController.current.musicAudio[14], true);
                            StartCoroutine(AudioController.audioPlayWithDelay(AudioController.current.musicAudio[13], "funcPS", 49.5f));
                        }
                        break;
                    default: //music boss base music
                        AudioController.current.audioPSW(AudioController.current.musicAudio[2], true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Score is damage dealt minus damage received, plus 10 per hit, 100 per ending, and 25 per
    /// critical minus 25 per miss, floored. Example: 500 dealt, 120 received, 8 hits, 1 ending, 3
    /// criticals, 1 miss gives 380 + 80 + 100 + 50 = 610. Floor rounds negatives down, so -12.5
    /// becomes -13.
    /// </summary>
    protected int calculateTrainingPoints()
    {
        float total = danioMade - danioRecieved;

        total += hitsExec * 10;
        total += endingExec * 100;
        total += (criticalExec - missExec) * 25;
        // Stored as well as returned, since showBattleStats counts up to the field.
        trainingPoints = Mathf.FloorToInt(total);
        return trainingPoints;
    }

    /// <summary>
    /// Drives the stats panel over several calls in phases: grow the canvas, write the damage and
    /// hit fields once, count the points value up to trainingPoints, then wait for any key to hide
    /// the panel and end the victory countdown. It must be called each frame; canvas and texts are
    /// found by object name.
    /// </summary>
    protected void showBattleStats()
    {
        if (!scaleCanvas && pointsCDT <= 0f)
        {
            // The while loop finishes within one call, so the canvas jumps to its final size
            // instead of growing over frames; the last scale written is the step just below 0.8,
            // about 0.79.
            while (localScaleCanvas < 0.8f)
            {
                GameObject.Find("statCanvas").GetComponent<RectTransform>().localScale = new Vector3(localScaleCanvas, localScaleCanvas, localScaleCanvas);
                localScaleCanvas += 0.01f;

                pointsCDT = 0.25f;
            }
        }
        else
        {
            // After the panel has grown this branch runs on every call, and it also uses up the
            // 0.001 step delay set below.
            if (pointsCDT > 0f)
                pointsCDT -= Time.deltaTime;
        }

        if (localScaleCanvas >= 0.8f)
            scaleCanvas = true;

        // Runs once: the five text fields are filled and pointsCDT is zeroed so counting can start
        // on the same call.
        if (scaleCanvas && !textCanvas)
        {
            pointsCDT = 0f;
            GameObject.Find("CEText1_value").GetComponent<Text>().text = danioMade.ToString();
            GameObject.Find("CEText2_value").GetComponent<Text>().text = Mathf.Abs(danioRecieved).ToString();
            GameObject.Find("CEText3_value").GetComponent<Text>().text = hitsExec.ToString();
            GameObject.Find("CEText4_value").GetComponent<Text>().text = criticalExec.ToString();
            GameObject.Find("CEText5_value").GetComponent<Text>().text = missExec.ToString();

            textCanvas = true;
        }

        // Counter step: shows points, then adds 1. The 0.001 s delay is taken off by the earlier
        // branch on the next call, so with normal frame times it advances once per call; 610
        // points take about 611 frames. If trainingPoints is negative this never runs and the
        // panel waits for a key.
        if (textCanvas && pointsCDT <= 0f && points <= trainingPoints)
        {
            GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();

            points++;
            pointsCDT = 0.001f;

            // A key press skips the count: the final value is shown and a 1-second delay is set
            // before the dismiss check below can pass.
            if (InputController.current.playerInput.anyKey.buttonDown)
            {
                points = trainingPoints;

                GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();

                pointsCDT = 1f;
                goExit = true;
            }
        }
        else
        {
            // Runs whenever the counter step did not; together with the decrement above it can
            // subtract frame time twice in one call.
            pointsCDT -= Time.deltaTime;
        }

        // Dismiss: once counting is done and the delay has run out, any key collapses the canvas
        // to zero scale and zeroes victoryCDT, so Update's victory countdown ends on its next
        // check.
        if (textCanvas && pointsCDT <= 0f && points >= trainingPoints)
        {
            if (InputController.current.playerInput.anyKey.buttonDown)
            {
                GameObject.Find("statCanvas").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
                goExit = true;
                victoryCDT = 0f;
            }
        }
    }
}
