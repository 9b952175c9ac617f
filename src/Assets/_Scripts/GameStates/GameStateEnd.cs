/*
 * End-of-game state: it reparents the grid camera's target under the main camera, sets the camera
 * type to Menu, and after a 30-second countdown lets any key reset the FSM.
 */
using UnityEngine;

public class GameStateEnd : GameState
{
    private float tiempo = 30;

    // Use this for initialization
    public override void OnStateEnter()
    {
        GameInfo.current.gameState = GameInfo.GameState.GameEnd;
        MainCameraController.mainCam.GetComponent<NodeWorldCam>().target.SetParent(MainCameraController.mainCam.transform);
        GameInfo.current.cameraType = GameInfo.CameraType.Menu;        
    }

    // Update is called once per frame
    public override void OnStateUpdate()
    {
        if (tiempo > 0)
        {
            tiempo -= Time.deltaTime;
        }
        // Key presses before the 30 s run out are ignored.
        if (tiempo <= 0 && InputController.current.playerInput.anyKey.buttonDown)
        {
            this.GetComponent<FSM>().Reset();
        }
    }

    public override void OnStateExit()
    {

    }
}
