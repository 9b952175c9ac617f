using UnityEngine;

/// <summary>
/// Pass-through state that hands off to SubMenu as soon as it is entered.
/// </summary>
public class GameStateMenu : GameState
{

    // Use this for initialization
    public override void OnStateEnter()
    {
        FSM.currentState.ChangeState(FSM.State.SubMenu);
    }

    // Update is called once per frame
    public override void OnStateUpdate()
    {

    }

    public override void OnStateExit()
    {
        // Records GameMenu as the last state when SubMenu takes over.
        GameInfo.current.lastState = GameInfo.GameState.GameMenu;
    }
}
