/*
 * Game state whose enter, update and exit hooks do nothing.
 */
using UnityEngine;

public class GameStateTrap : GameState
{
	public override void OnStateEnter()
	{
	}
	
	public override void OnStateUpdate()
	{
	}
	
	public override void OnStateExit()
	{
	}
}
