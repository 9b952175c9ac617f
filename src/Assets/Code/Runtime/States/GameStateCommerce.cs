/*
 * Opens a new CommerceMenu interface instance on entry and destroys it on exit, recording Commerce
 * in GameInfo as the current state and then as the last state.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStateCommerce : GameState
{
    /***  Variables ***/

    private string currentCharacter;
    public Text refere;
    private GameObject screen;

    /*** Methods ***/

    public override void OnStateEnter()
    {
        GameInfo.current.gameState = GameInfo.GameState.Commerce;
        screen = Instantiate(Resources.Load("Interface/CommerceMenu")) as GameObject;
    }

    public override void OnStateUpdate()
    {
    }

    public override void OnStateExit()
    {
        GameInfo.current.lastState = GameInfo.GameState.Commerce;
        Destroy(screen);
    }
}
