/*
 * Freezes game time and shows the screen at index 4 of the current FSM state's screens on entry,
 * then hides that screen on exit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuStateLevelTree : GameState
{
    private GameObject menuScreen;
    public MenuStateLevelTree() { }

    public override void OnStateEnter()
    {
        //Pause geplaystate im EXECUTION in FSM
        Time.timeScale = 0;
        // OnStateExit hides this stored screen, so it must be set here before exit.
        menuScreen = FSM.currentState.screen[4];
        menuScreen.SetActive(true);
    }

    public override void OnStateUpdate() { }

    public override void OnStateExit()
    {
        menuScreen.SetActive(false);
    }
}
