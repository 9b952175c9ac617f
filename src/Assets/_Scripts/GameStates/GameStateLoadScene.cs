/*
 * Loading state: on entry it shows a loading canvas from Resources and waits for
 * SceneManager.sceneLoaded. The first scene loaded after that removes the canvas, switches the FSM
 * to NodeWorld and makes that scene active.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStateLoadScene : GameState
{

    private GameObject loadingCanvas;

    // Use this for initialization
    public override void OnStateEnter()
    {
        GameInfo.current.gameState = GameInfo.GameState.Loading;
        loadingCanvas = Instantiate(Resources.Load("LoadingSceneContainer")) as GameObject;
        SceneManager.sceneLoaded += LoadingScene;

        GameInfo.current.cameraType = GameInfo.CameraType.Menu;
    }


    // Update is called once per frame
    public override void OnStateUpdate()
    {

    }

    public override void OnStateExit()
    {
        GameInfo.current.lastState = GameInfo.GameState.Loading;
    }

    
    private void LoadingScene(Scene scene, LoadSceneMode mode)
    {
        // Unsubscribing first keeps the handler to one run per entry.
        SceneManager.sceneLoaded -= LoadingScene;
        Destroy(loadingCanvas);
        FSM.currentState.ChangeState(FSM.State.NodeWorld);
        SceneManager.SetActiveScene(scene);
    }
}
