/*
 * Game over state: counts tiempo down from 2 seconds and resets the FSM on a key press or when the
 * countdown ends.
 */
using UnityEngine;

public class GameStateGameOver : GameState
{
    private BattleTransitions fadeFX;
    private float tiempo = 2;

    // Use this for initialization
    public override void OnStateEnter()
    {
        GameInfo.current.gameState = GameInfo.GameState.GameOver;
    }

    // Update is called once per frame
    public override void OnStateUpdate()
    {
        if (tiempo > 0)
        {
            tiempo -= Time.deltaTime;
        }
        // && binds before ||, and tiempo starts at 2, so tiempo <= 18 always holds: any key resets
        // at once, otherwise the reset comes at zero.
        if (InputController.current.playerInput.anyKey.buttonDown && tiempo <= 18 || tiempo <= 0)
        {
            this.GetComponent<FSM>().Reset();
        }
    }

    public override void OnStateExit()
    {
        GameInfo.current.lastState = GameInfo.GameState.GameOver;
    }
}
