/*
 * A game state whose constructor and enter, update and exit hooks all do nothing.
 */
using UnityEngine;

public class MenuStateTactics: GameState {

    public MenuStateTactics(){

    }

    public override void OnStateEnter () {

    }
	
	public override void OnStateUpdate () {

    }

    public override void OnStateExit () {

    }
}
