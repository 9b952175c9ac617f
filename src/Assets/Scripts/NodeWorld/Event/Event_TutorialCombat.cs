/*
 * Starts a tutorial battle from a node event. Execute schedules the linked actor and linked
 * objects for destruction six seconds later, marks the transition as wanted and calls
 * LaunchBattleTutorial, which flags the battle state as a non-boss tutorial, hands the tutorial
 * script to the board, and starts StartCombat on the node event controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Event_TutorialCombat : EventSO {
    BattleTransitions cameraTransition;
    bool toBattle;

    public TutorialActionList actionsList;
    public TextAsset tutorialScript;

    public Event_TutorialCombat() 
    {

    }

    public override void Execute()
    {
        if (linkedActor != null)
            Destroy(linkedActor,6f);
        if (linkedGameObjects.Count > 0)
        {
            for (int i = 0; i < linkedGameObjects.Count; i++)
            {
                Destroy(linkedGameObjects[i], 6);
            }
        }
       
        toBattle = true;
        cameraTransition = MainCameraController.mainCam.GetComponent<BattleTransitions>();
        LaunchBattleTutorial();
    }

    public void LaunchBattleTutorial()
    {
       
        RenderCameraFrames.current.GetNewFrame();
        FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = true;
        FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = false;
        BoardController board = GameInfo.current.battleGO.GetComponentInChildren<BoardController>();
        board.tutorialScript = tutorialScript;
        NodeEventController.eventController.StartCoroutine(StartCombat());
    }
    IEnumerator StartCombat()
    {
        // Polls once per frame until the camera transition exists and reports fadeOK, then
        // switches the state machine to Battle.
        while (true)
        {
            if (cameraTransition && toBattle && cameraTransition.fadeOK)
            {
                GameInfo.current.waitingForBattle = true;
                FSM.currentState.ChangeState(FSM.State.Battle);
                break;
            }
            yield return null;
        }
    }
}
