/*
 * Load-data state: it sets the game state and, when GameInfo.current.loadFile is 0 or more, passes
 * it to GameInfo.Load; a negative value loads nothing.
 */
using UnityEngine;

public class GameStateLoadData : GameState {

    // Use this for initialization
    public override void OnStateEnter()
    {
        GameInfo.current.gameState = GameInfo.GameState.LoadData;
        if (GameInfo.current.loadFile >= 0)
        {
            GameInfo.Load(GameInfo.current.loadFile);
        }
        else
        {
        }

    }

    public override void OnStateUpdate()
    {

    }

    public override void OnStateExit()
    {
        GameInfo.current.lastState = GameInfo.GameState.LoadData;
    }
}
