/*
 * A test battle controller that tracks battle state, pauses the battle, detects defeat and shows
 * an end-of-battle statistics panel. Update turns gameBattle on when the global game state enters
 * Battle, finds the board by tag, and clears the battle flags while there is no board and no
 * victory. pauseGame freezes and restores every active character's animator.
 * calculateTrainingPoints fills trainingPoints, which showBattleStats then counts up to on screen.
 * showBattleStats depends on repeated calls because it counts pointsCDT down with Time.deltaTime.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

// This type of battleController (BattleControllerPrefab and BattleLayout) is a copy of Galina Prefabs but without some mechanics and adding battle statistics control

public class TestBattleController : BattleController
{
    private void Awake()
    {
        Cursor.visible = false;
    }

    /// <summary>
    /// Puts every flag and counter back to its start-of-battle value. It also shrinks the stats
    /// canvas to scale zero, so showBattleStats can grow it again starting from localScaleCanvas
    /// 0.01.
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

        statsCanvas.GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);
    }

    protected void Update()
    {
        if(GameInfo.current.gameState == GameInfo.GameState.Battle && !gameBattle)
        {
            gameBattle = true;
        }

        if(gameBattle)
        {
            // The board is found only once, by the "Board" tag, and is kept until it becomes null
            // again.
            if (board == null && GameObject.FindWithTag("Board"))
            {
                board = GameObject.FindWithTag("Board").GetComponent<BoardController>();
            }
        }

        // Unity's boolean test on the board is false once the board object is destroyed. So the
        // flags below are cleared after the board goes away, unless the battle was won.
        if (!board && !victory)
        {
            gameBattle = victory = defeat= escape = false;
        }

        //if pause
        if (gamePaused && InputController.current.playerInput.battleExit.buttonDown)
        {
            // While paused, the battle-exit button hands the reset to the current FSM state.
            ResetGame();
        }
    }

    public void TESTSYNCH(GalinaController galina)
    {

        GameObject SynchBarDelirio = Instantiate(TESTsynchBar);
        // Needs board to be assigned already. The bar follows the aggro reference chosen by the
        // board's syncModeCameraTarget index.
        SynchBarDelirio.GetComponentInChildren<SynchBarController>().target = board.aggroReferences[board.syncModeCameraTarget];
        SynchBarDelirio.GetComponentInChildren<SynchBarController>().galina = galina;
        SynchBarDelirio.transform.SetParent(this.transform);

    }

    public void pauseGame()
    {
        // The pause toggles only during a battle when the stats panel is not animating or filling,
        // pointsCDT has run out, and neither victory mode nor defeat is active.
        if (gameBattle && !scaleCanvas && !textCanvas && pointsCDT <= 0f && !victoryMode && !defeat)
        {
            gamePaused = !gamePaused;

            // Unpausing sets each non-null animator back to speed 1 and removes the pause screen.
            // Pausing creates the screen at the origin under the board and sets the animators to
            // speed 0.
            if (!gamePaused)
            {
                for (int i = 0; i < board.activeEnemies.Count; i++)
                {
                    if (board.activeEnemies[i] != null) board.activeEnemies[i].animador.speed = 1;
                }

                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null) board.activeAllies[i].animador.speed = 1;
                }

                Destroy(pauseScreenTemp);
            }
            else
            {
                pauseScreenTemp = Instantiate(pauseScreenGO, new Vector3(0, 0, 0), Quaternion.identity);
                pauseScreenTemp.transform.parent = board.transform;

                for (int i = 0; i < board.activeEnemies.Count; i++)
                {
                    if (board.activeEnemies[i] != null) board.activeEnemies[i].animador.speed = 0;
                }

                for (int i = 0; i < board.activeAllies.Count; i++)
                {
                    if (board.activeAllies[i] != null) board.activeAllies[i].animador.speed = 0;
                }
            }
        }
    }

    #region Exit & Reset Battle

    public void ResetGame()
    {
        FSM.currentState.Reset();
    }

    #endregion

    //Otras Funciones
    #region Generic Control functions
    public bool isPJ(string tagPJ)
    {
        // Matches only these three exact, case-sensitive tags.
        if (tagPJ == "Berani" || tagPJ == "Galina" || tagPJ == "Stalos")
        {
            return (true);
        }
        return (false);
    }
    #endregion

    #region Update Battle Progress

    protected void victoryModeF()
    {
        victoryMode = true;
    }

    protected void defeatModeF()
    {
        // muertePJ starts true and is ANDed with each ally's death flag. A null ally, or an ally
        // with a null moving, forces false and stops the loop, and so does an empty ally list. For
        // example, two allies with death true and true give true, while true and false give false.
        bool muertePJ = true;

        if (board.activeAllies.Count > 0)
        {
            for (int i = 0; i < board.activeAllies.Count; i++)
            {
                if(board.activeAllies[i] != null && board.activeAllies[i].moving != null)
                {
                    muertePJ = muertePJ && board.activeAllies[i].moving.death;
                }
                else
                {
                    muertePJ = false;
                    break;
                }
            }
        }
        else
        {
            muertePJ = false;
        }

        // defeat is set inside this branch, so the defeat sequence runs only once per battle.
        if (muertePJ && gameBattle && !defeat)
        {
            defeat = true;
            defeatCDT = 7;

            AudioController.current.StopBattleMusics();

            if (battleMessage_Defeat_Prefab != null)
            {
                battleMessageInstance = Instantiate(battleMessage_Defeat_Prefab, gameObject.transform);
            }

            // Reads activeEnemies[0], so at least one enemy entry must exist. A "Lorunc" tag plays
            // musicAudio[6]; any other tag plays musicAudio[3].
            if (board.activeEnemies[0].tag == "Lorunc")
            {
                AudioController.current.audioPSW(AudioController.current.musicAudio[6], true);
            }
            else
            {
                AudioController.current.audioPSW(AudioController.current.musicAudio[3], true);
            }

            MainCameraController.mainCam.GetComponent<BattleTransitions>().StartGrayscaleEffect();
        }
    }


    #endregion

    #region Results and Stat's Canvase Manager

    protected int calculateTrainingPoints()
    {
        // Example: danioMade 500, danioRecieved 100, hitsExec 3, endingExec 1, criticalExec 2,
        // missExec 1 gives 400 + 30 + 100 + 25 = 555.
        float tpAux = danioMade - danioRecieved;
        tpAux += hitsExec * 10;
        tpAux += endingExec * 100;
        tpAux += (criticalExec - missExec) * 25;
        // The floored value is stored in trainingPoints, which is the target of the counter in
        // showBattleStats.
        trainingPoints = Mathf.FloorToInt(tpAux);

        return trainingPoints;
    }

    protected void showBattleStats()
    {
        if (!scaleCanvas && pointsCDT <= 0)
        {
            // The loop runs entirely within this one call. It adds 0.01 per step until the scale
            // reaches 0.8, writes each step to statCanvas, and leaves pointsCDT at 0.25.
            while (localScaleCanvas < 0.8f)
            {
                GameObject.Find("statCanvas").GetComponent<RectTransform>().localScale = new Vector3(localScaleCanvas, localScaleCanvas, localScaleCanvas);
                localScaleCanvas += 0.01f;
                pointsCDT = 0.25f;
            }
        }
        else if (pointsCDT > 0)
        {
            pointsCDT -= Time.deltaTime;
        }

        // Reaching 0.8 latches scaleCanvas, which stops any further growth.
        if (localScaleCanvas >= 0.8f) scaleCanvas = true;

        // The five stat texts are written only once; textCanvas guards against rewriting them.
        if (scaleCanvas && !textCanvas)
        {
            pointsCDT = 0;
            GameObject.Find("CEText1_value").GetComponent<Text>().text = danioMade.ToString();
            GameObject.Find("CEText2_value").GetComponent<Text>().text = Mathf.Abs(danioRecieved).ToString();
            GameObject.Find("CEText3_value").GetComponent<Text>().text = hitsExec.ToString();
            GameObject.Find("CEText4_value").GetComponent<Text>().text = criticalExec.ToString();
            GameObject.Find("CEText5_value").GetComponent<Text>().text = missExec.ToString();
            textCanvas = true;
        }

        // Each time pointsCDT has run out, the current value is shown and then raised by one. The
        // value shown last is therefore trainingPoints, after which points ends one above it.
        if (textCanvas && pointsCDT <= 0 && points <= trainingPoints)
        {
            GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();
            points++;
            pointsCDT = 0.001f;


            // Any key skips straight to the final value and adds a one-second delay before the
            // panel can be closed.
            if (InputController.current.playerInput.anyKey.buttonDown)
            {
                points = trainingPoints;
                GameObject.Find("CEText7_value").GetComponent<Text>().text = points.ToString();
                pointsCDT = 1;
                goExit = true;
            }
        }
        else
        {
            // Any call that does not advance the counter spends the delay instead.
            pointsCDT -= Time.deltaTime;
        }

        if (textCanvas && pointsCDT <= 0 && points >= trainingPoints && InputController.current.playerInput.anyKey.buttonDown)
        {
            // Once counting has finished and the delay has run out, a key press hides the panel
            // and sets goExit.
            GameObject.Find("statCanvas").GetComponent<RectTransform>().localScale = new Vector3(0f, 0f, 0f);
            goExit = true;
            victoryCDT = 0;
        }
    }


    #endregion

}
