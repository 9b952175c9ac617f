/*
 * Drives the end and pause flow of a battle from Update. Once GameInfo reports the Battle state,
 * it finds the board by its Board tag. When no enemies remain, and any mirror machine's puzzle is
 * completed, it poses Berani for victory, adds the earned training points up to the maximum, and
 * runs the stats screen. After a key press it copies the stats, cleans the battle and moves the
 * FSM on. Defeat, the pause and sync overlays and the zoom toggle are handled here too; initStats
 * clears the counters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public MainCameraController cameraControl;
    private BattleCamera battleCam;
    public bool victoria;
    public bool derrota;
    public float enfriaVictoria = 6.5f;
    public BoardController board;
    public GameObject[] escenarios;
    public float enfriaDerrota;
    public float enfriaBattleCamChange = 0.25f;
    public float ultiPoints;
    private float localScaleCanvas = 0.01f;
    public int battleNumber;
    public string escenarioActual;
    public bool gamePaused;
    public bool gameBattle;
    public bool poseVictory;
    private int gameCamera;
    public GameObject PauseScreenPrefab;
    public GameObject PauseScreenObj;
    public GameObject SyncroScreenPrefab;
    public GameObject SyncoScreenObj;


    public float danioMade;
    public float danioRecieved;

    public int ultimateExec;
    public int criticalExec;
    public int missExec;
    public int skillsExec;
    public int hitsExec;

    public int trainingPoints;
    bool scaleCanvas;
    bool textCanvas;
    bool goExit;
    float points;
    float pointsCDT;
    GameObject statsPJ;

    

	// Use this for initialization
	void Awake () {
        Cursor.visible = false;
        ultiPoints = 0;   
    }

	private void Start()
    {
        gamePaused = false;
        gameCamera = 0;
        cameraControl = MainCameraController.mainCam;
        cameraControl.fadeoutWhite();
        battleCam = cameraControl.GetComponent<BattleCamera>();
	}
	
	// Update is called once per frame
	void Update () {
        
        // gameBattle latches on; it is only cleared below once the board is gone and no victory is
        // pending.
        if(GameInfo.current.gameState == GameInfo.GameState.Battle && !gameBattle) {
            gameBattle = true;
        }
        

        if (gameBattle) {
            // The board is looked up by tag every frame until found, and finding it clears
            // poseVictory for the new battle.
            if(board == null) {
                if(GameObject.FindWithTag("Board")) {
                    this.board = GameObject.FindWithTag("Board").GetComponent<BoardController>();
                    this.poseVictory = false;
                }
            }

            if (board) {
                if (board.numEnemy <= 0 && !victoria) {
                    if((board.instantiateMachine && board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted) || !board.instantiateMachine) {
                        // poseVictory limits the pose, the camera reset and the training point
                        // award to once per battle.
                        if (!poseVictory) {
                            this.posesDeVictoria();
                            GameObject.Find("CanvasVictoria").GetComponent<Animator>().SetTrigger("animacionVictoria");

                            battleCam.zoomIn = false;
                            battleCam.zoomOut = false;
                            battleCam.shake = false;

                            statsPJ = GameObject.FindWithTag("Berani");

                            trainingPoints = calculateTrainingPoints();

                            // Clamped award: with 90 stored, 30 earned and a maximum of 100, the
                            // stats end at 100, not 120.
                            if (statsPJ.GetComponent<CharacterStats>().trainingPoints + trainingPoints
                                <= statsPJ.GetComponent<CharacterStats>().trainingPointsMax) {
                                statsPJ.GetComponent<CharacterStats>().trainingPoints += trainingPoints;
                            } else {
                                statsPJ.GetComponent<CharacterStats>().trainingPoints
                                = statsPJ.GetComponent<CharacterStats>().trainingPointsMax;
                            }
                        }

                        this.showBattleStats();

                        // Leaving needs both the timer and goExit, and goExit is set only by a key
                        // press in showBattleStats, so the timer alone never ends the victory.
                        if (enfriaVictoria <= 0 && goExit) {
                            board.CopyComponent(statsPJ.GetComponent<CharacterStats>(), GameObject.Find("GSBerani"));
                            board.cleanBattle();
                            victoria = true;
                        } else {
                            enfriaVictoria -= Time.deltaTime;
                        }
                    }
                }
                // Handled in the same frame victory is set: menu battles return to Start, other
                // battles go to NodeWorld, and the timer is rearmed for the next battle.
                if (victoria) {
                    if (GameInfo.current.battleFromMenu) {
                        FSM.currentState.ChangeState(FSM.State.Start);
                    } else {
                        FSM.currentState.ChangeState(FSM.State.NodeWorld);
                    }
                    this.enfriaVictoria = 6.5f;
                    victoria = false;
                }
                this.posesDeDerrota();
                // posesDeDerrota sets enfriaDerrota to 1.5 when defeat begins, so GameOver follows
                // 1.5 seconds later.
                if (enfriaDerrota <= 0 && derrota) {
                    FSM.currentState.ChangeState(FSM.State.GameOver);
                } else {
                    enfriaDerrota -= Time.deltaTime;
                }
            }
        }
        
        if (!board && !victoria) {
            this.gameBattle = this.victoria = this.derrota = false;                
        }
        
        // The battlePause button resets the game while paused. Otherwise it toggles zoomAmplio at
        // most once per 0.25 seconds.
        if (this.gamePaused && InputController.current.playerInput.battlePause.buttonDown)
            ResetGame();

        if(!this.gamePaused && this.gameBattle && InputController.current.playerInput.battlePause.buttonDown && this.enfriaBattleCamChange <= 0) {
            cameraControl.battleCam.zoomAmplio = !cameraControl.battleCam.zoomAmplio;
            enfriaBattleCamChange = 0.25f;
        } else {
            enfriaBattleCamChange -= Time.deltaTime;
        }

    }

    public void pauseGame()
    {
        // Ignored outside battle, once the stats screen has started (scaleCanvas or textCanvas)
        // and while pointsCDT is positive; each toggle creates or destroys the overlay.
        if (gameBattle && !scaleCanvas && !textCanvas && pointsCDT <= 0)
        {
            gamePaused = !gamePaused;
            if (!gamePaused)
            {
                Destroy(PauseScreenObj);
            }
            else
            {
                PauseScreenObj = (GameObject)Instantiate(PauseScreenPrefab, Vector3.zero, Quaternion.identity);
            }
        }
    }

    public void syncroScreen()
    {
        // Shares gamePaused with pauseGame, so both overlays flip the same flag.
        if(gameBattle)
        {
            gamePaused = !gamePaused;
            if (!gamePaused)
            {
                Destroy(SyncoScreenObj);
            }
            else
            {
                SyncoScreenObj = (GameObject)Instantiate(SyncroScreenPrefab, Vector3.zero, Quaternion.identity);
            }
        }
    }

    public void ResetGame()
    {
        FSM.currentState.Reset();
    }

    public bool esunPJ(string tagPJ)
    {
        if (tagPJ == "Berani" || tagPJ == "Galina" || tagPJ == "Stalos")
        {
            return true;
        }

        return false;
    }

    private void posesDeVictoria() {
        poseVictory = true;
        if( GameObject.FindWithTag("Berani") && !GameObject.FindWithTag("Berani").GetComponent<BeraniController>().moving.death) {
            GameObject.FindWithTag("Berani").GetComponent<Animator>().SetTrigger("victory");
        }
    }

    private void posesDeDerrota() {
        // numAlly is set to -1 so that defeat starts only once.
        if(board.numAlly == 0 && gameBattle) {
            derrota = true;
            enfriaDerrota = 1.5f;
            board.numAlly = -1;
            cameraControl.fadeinBlack();
        }
    }

    private int calculateTrainingPoints() {
        // Example: 500 dealt, 100 received, 10 hits, 2 skills, 1 ultimate, 3 criticals and 1 miss
        // give 400 + 100 + 40 + 100 + 50 = 690. The result can be negative and is also stored in
        // trainingPoints.
        float tpoints = danioMade - danioRecieved;

        tpoints += hitsExec * 10;
        tpoints += skillsExec * 20;
        tpoints += ultimateExec * 100;
        tpoints += (criticalExec - missExec) * 25;

        trainingPoints = Mathf.FloorToInt(tpoints);
        return trainingPoints;
    }

    private void showBattleStats()
    {
        if(!scaleCanvas && pointsCDT <= 0) {
            // The loop runs within a single call, so the canvas jumps to scale 0.8 in one frame
            // rather than growing over frames.
            while(localScaleCanvas < 0.8f) {
                GameObject.Find("CanvasEstadistica").GetComponent<RectTransform>().localScale = new Vector3(localScaleCanvas, localScaleCanvas, localScaleCanvas);
                localScaleCanvas += 0.01f;
                pointsCDT = 0.25f;
            }
        } else {
            if(pointsCDT > 0) {
                pointsCDT -= Time.deltaTime;
            }
        }

        if(localScaleCanvas >= 0.8f) {
            scaleCanvas = true;
        }

        // Texts are filled once, and pointsCDT 0 lets the point counter start at the next check.
        if (scaleCanvas && !textCanvas) {
            pointsCDT = 0;

            GameObject.Find("CEText1_value").GetComponent<Text>().text = danioMade.ToString();
            GameObject.Find("CEText2_value").GetComponent<Text>().text = Mathf.Abs(danioRecieved).ToString();
            GameObject.Find("CEText3_value").GetComponent<Text>().text = hitsExec.ToString();
            GameObject.Find("CEText4_value").GetComponent<Text>().text = criticalExec.ToString();
            GameObject.Find("CEText5_value").GetComponent<Text>().text = missExec.ToString();

            textCanvas = true;
        }

        // Counts the shown points up by one; the decrement at the top brings the 0.001 back to
        // zero or below by the next frame, so about one point is added per frame. Example: 3
        // training points show 0, 1, 2, 3 and leave points at 4. A key press jumps to the total
        // and sets goExit.
        if (textCanvas && pointsCDT <= 0 && points <= trainingPoints) {
            GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();
            points++;
            pointsCDT = 0.001f;

            if (InputController.current.playerInput.anyKey.buttonDown) {
                points = trainingPoints;
                GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();
                pointsCDT = 1.0f;
                goExit = true;
            }
        } else {
            pointsCDT -= Time.deltaTime;
        }

        // After counting, a key press hides the canvas and zeroes enfriaVictoria so that the next
        // Update leaves the victory.
        if (textCanvas && pointsCDT <= 0 && points >= trainingPoints) {
            if (InputController.current.playerInput.anyKey.buttonDown) {
                GameObject.Find("CanvasEstadistica").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
                goExit = true;
                enfriaVictoria = 0;
            }
        }
    }

    /// <summary>
    /// Clears the counters and screen flags, restarts the scale at 0.01 and hides the canvas, so
    /// showBattleStats starts over for the next battle.
    /// </summary>
    public void initStats()
    {
        this.danioMade = 0;
        this.danioRecieved = 0;
        this.ultimateExec = 0;
        this.criticalExec = 0;
        this.missExec = 0;
        this.skillsExec = 0;
        this.hitsExec = 0;
        this.trainingPoints = 0;
        this.scaleCanvas = this.textCanvas = this.goExit = false;
        this.localScaleCanvas = 0.01f;
        this.points = 0;
        this.pointsCDT = 0;

        GameObject.Find("CanvasEstadistica").GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
    }
}
