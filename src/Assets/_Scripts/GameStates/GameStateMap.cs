/*
 * Map state: on entry it finds the MapCamera under the current grid's PlayingCharacterISO object,
 * starts it, remembers its position and activates it. Each frame the skill button goes back to
 * NodeWorld and the action button snaps the camera back to the remembered position. One movement
 * direction pans the camera inside boundaryX and boundaryZ, and the menu and map buttons change
 * layer. On exit the map is closed, the camera hidden and put back where it started.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateMap : GameState
{
    public Camera mapCam; //La cámara del mapa (para sacarle scripts)
    private MapCamera mapCamScript; //El script de la cámara del mapa.

    private Vector3 myReturnPosition;

    public float movementSpeed; //Velocidad del movimiento.

    public override void OnStateEnter()
    {
        mapCam = GameInfo.current.currentGrid.transform.parent.Find("PlayingCharacterISO").
            Find("MapCamera").GetComponent<Camera>();
        mapCamScript = mapCam.GetComponent<MapCamera>();             //NO ME JODAS ESTO

        mapCamScript.StartMap();                                    //NO ME JODAS ESTO

        // Recorded after StartMap, so the return point is wherever the camera is once StartMap has
        // run.
        myReturnPosition = mapCam.transform.position;
        mapCam.gameObject.SetActive(true);                          //NO ME JODAS ESTO  // Activamos la cámara del mapa.

    }

    // Update is called once per frame
    public override void OnStateUpdate()
    {

        if (InputController.current.playerInput.worldSkill.buttonDown)
        {
            AudioController.current.audioPSW(AudioController.current.interfaceAudio[6], true);
            FSM.currentState.ChangeState(FSM.State.NodeWorld);

        }
        if (InputController.current.playerInput.worldAction.buttonDown)
        {
            ReturnToPosition(myReturnPosition);
        }


        InputController.InputDirection myInput = InputController.current.playerInput.characterMovement;
        Vector3 movNuevo = new Vector3(0, 0, 0); //Transform normal.

        // Only one direction applies per frame; each boundary's .x is the minimum and .y the
        // maximum. Bounds are checked before the step, so the camera can pass one by a step: with
        // speed 10 at 50 fps a step is 0.2, and from z = boundaryZ.y - 0.1 it ends at boundaryZ.y
        // + 0.1.
        if (myInput == InputController.InputDirection.Up)
        {
            if (mapCam.transform.position.z < mapCamScript.boundaryZ.y)
            {
                movNuevo = new Vector3(0, 0, Time.deltaTime * movementSpeed);
            }
        }
        else if (myInput == InputController.InputDirection.Down)
        {
            if (mapCam.transform.position.z > mapCamScript.boundaryZ.x)
            {
                movNuevo = new Vector3(0, 0, Time.deltaTime * movementSpeed * -1);
            }
        }
        else if (myInput == InputController.InputDirection.Right)
        {
            if (mapCam.transform.position.x < mapCamScript.boundaryX.y)
            {
                movNuevo = new Vector3(Time.deltaTime * movementSpeed, 0, 0);
            }
        }
        else if (myInput == InputController.InputDirection.Left)
        {
            if (mapCam.transform.position.x > mapCamScript.boundaryX.x)
            {
                movNuevo = new Vector3(Time.deltaTime * movementSpeed * -1, 0, 0);
            }

        }
        mapCam.transform.localPosition += movNuevo;

        //Cambia de Capa
        if (InputController.current.playerInput.gameMenu.buttonDown)
        {
            mapCamScript.LayerUp();
        }
        if (InputController.current.playerInput.worldMap.buttonDown)
        {
            mapCamScript.LayerDown();

        }
    }

    public override void OnStateExit()
    {

        mapCamScript.ExitMap();                                     //NO ME JODAS ESTO

        mapCam.gameObject.SetActive(false);                           //NO ME JODAS ESTO  //Desactivamos la cámara del mapa.
        ReturnToPosition(myReturnPosition);
    }
    void ReturnToPosition(Vector3 pos)
    {
        mapCam.transform.position = pos;
    }

}
