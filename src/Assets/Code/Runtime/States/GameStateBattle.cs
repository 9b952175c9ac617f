/*
 * Runs a battle by instantiating a battle prefab chosen from GameInfo, switching audio mixers and
 * moving the main camera to its battle camera. On exit it refreshes the inventory and tears the
 * battle down. A reset in progress sends the game back to World; otherwise the camera and party
 * return to the menu or to the stored world node. A second LoadBattle overload with the
 * sceneLoaded signature also instantiates the GameController prefab and reads its fade component
 * from cam_Battle.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateBattle : GameState
{
    /***  Variables ***/

    public GameObject battlePrefab;
    /// <summary>
    /// Instantiated in place of battleGO when boss is set.
    /// </summary>
    public GameObject battleBossPrefab;
    public GameObject battleTutorialPrefab;
    GameObject sceneContainer;
    public GameObject gameCPrefab;
    public GameObject gameCTemp;
    private GameController GCP;

    public GameObject battleHud;

    /// <summary>
    /// Chooses battleGOBoss over battleGO, unless tutorial is set.
    /// </summary>
    public bool boss = false;

    /// <summary>
    /// Takes priority over boss in the parameterless LoadBattle and switches the board into
    /// tutorial mode.
    /// </summary>
    public bool tutorial = false;
    private BattleTransitions fadeFX;
    private BattleCam thisCam;

    /*** Methods ***/

    public override void OnStateEnter()
    {
        AudioController.current.BattleMixerPlay();
        AudioController.current.WorldMixerStop();
        GameInfo.current.gameState = GameInfo.GameState.Battle;
        GameInfo.current.cameraType = GameInfo.CameraType.Battle;
        GameInfo.current.isMovementOverridden = false;
        // LoadBattle fetches this same component again before starting the fade.
        fadeFX = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        // Loads the battle during the state switch itself, without waiting for a scene load.
        LoadBattle(); // OJOS! Llama a la funcion de cargar la batalla!!!
    }

    public override void OnStateUpdate()
    {

    }

    public override void OnStateExit()
    {
        // Find inventory
        FSM.currentState.gameObject.GetComponent<MenuStateInventory>().UpdateInventoryInfo();

        // The null checks short-circuit from left to right, so a missing prefab or
        // BattleController child falls through to the normal return branch.
        if (battlePrefab != null && battlePrefab.transform.Find("BattleController") != null && battlePrefab.transform.Find("BattleController").GetComponent<BattleController>().gameReseting)
        {
            Destroy(battlePrefab);
            Destroy(gameCTemp);
            // A reset skips the camera and party restore and marks World as the state to come back
            // to.
            GameInfo.current.lastState = GameInfo.GameState.World;
        }
        else
        {
            // Moving the camera target under the main camera first keeps it alive when
            // battlePrefab is destroyed below, in case it was placed inside the battle hierarchy.
            MainCameraController.mainCam.currentCamera.target.transform.SetParent(MainCameraController.mainCam.transform);
            if (GameInfo.current.battleFromMenu)
            {
                MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<MenuCam>());
            }
            else
            {
                MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<NodeWorldCam>());
                // Puts the party back on the node stored in GameInfo, then snaps the player
                // controller to that node's world position.
                FSM.currentState.GetComponent<NodeWorldState>().playerController.TeletransportCharactersAtNode(GameInfo.current.node);
                FSM.currentState.GetComponent<NodeWorldState>().playerController.transform.localPosition = GameInfo.current.node.transform.position;
            }
            Destroy(battlePrefab);
            Destroy(gameCTemp);
            GameInfo.current.lastState = GameInfo.GameState.Battle;
        }
    }

    /// <summary>
    /// Its signature matches SceneManager.sceneLoaded. It unsubscribes first, so each subscription
    /// triggers it for only one loaded scene.
    /// </summary>
    private void LoadBattle(Scene scene, LoadSceneMode mode)
    {
        //OJOS!! Ya hemos cargado la escena y podemos desuscribirnos del evento SceneLoaded!
        SceneManager.sceneLoaded -= LoadBattle;

        //Cargar el GameControllerPrefab
        gameCPrefab = Resources.Load("GameController") as GameObject;

        //Instanciar el GameControllerPrefab con sus paquetes de sonido
        gameCTemp = Instantiate(gameCPrefab, Vector3.zero, Quaternion.identity) as GameObject;

        //Encontrar el Controlador de Batalla y almacenarlo
        GCP = gameCTemp.GetComponent<GameController>();

        // Instantiate battle prefab
        if (!boss)
        {
            battlePrefab = Instantiate(GameInfo.current.battleGO) as GameObject;
        }
        else
        {
            battlePrefab = Instantiate(GameInfo.current.battleGOBoss) as GameObject;
        }

        sceneContainer = GameObject.Find("SceneContainer");
        if (sceneContainer)
        {

        }

        // Unity appends "(Clone)" to the names of instantiated objects, so this finds the battle
        // interface created by the prefab.
        battleHud = GameObject.Find("InterfazBatalla(Clone)");
        // This overload reads the fade from the battle camera object, while the other one reads it
        // from the main camera controller.
        fadeFX = MainCameraController.mainCam.cam_Battle.GetComponent<BattleTransitions>();
        fadeFX.StartFX(false);
        MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<BattleCam>());
        GameInfo.current.isCameraOverridden = false;
    }
    private void LoadBattle()
    { 
        // Instantiate battle prefab
        if (tutorial)
        {
            battlePrefab = Instantiate(GameInfo.current.battleGO) as GameObject;
            // Expects the battle prefab to have a child named Board that carries a
            // BoardController.
            battlePrefab.transform.Find("Board").GetComponent<BoardController>().tutorialMode = true;
        }
        else if(!boss)
        {
            battlePrefab = Instantiate(GameInfo.current.battleGO) as GameObject;
        }
        else
        {
            battlePrefab = Instantiate(GameInfo.current.battleGOBoss) as GameObject;
        }

        sceneContainer = GameObject.Find("SceneContainer");
        if (sceneContainer)
        {

        }

        battleHud = GameObject.Find("InterfazBatalla(Clone)");
        fadeFX = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        // Starts the battle fade before the camera switches to BattleCam.
        fadeFX.StartFX(false);
        MainCameraController.mainCam.ChangeCamera(MainCameraController.mainCam.GetComponent<BattleCam>());
        GameInfo.current.isCameraOverridden = false;
    }
}
