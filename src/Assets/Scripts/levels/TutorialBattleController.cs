/*
 * Runs the end of a tutorial battle each frame. While the board's normalCombat flag is set it
 * defers to the base battle logic; otherwise it only marks the battle as started. When
 * tutorialVictory is set it plays the victory sequence, counts down, and cleans the board. It then
 * switches the state machine to Start or, once the camera fade completes, to NodeWorld.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class TutorialBattleController : BattleController
{
	// Update is called once per frame
	private void Update()
	{
		if(board && ((TutorialBoardController)board).normalCombat)
		{
			base.Update();
		}
		else if(GameInfo.current.gameState == GameInfo.GameState.Battle)
		{
			if(!gameBattle)
			{
				gameBattle = true;
			}
		}

		if(gameBattle)
		{
			if(board == null && GameObject.FindWithTag("Board"))
			{
				board = GameObject.FindWithTag("Board").GetComponent<BoardController>();
			}

			if(board)
			{
				if(tutorialVictory)
				{
					if(!victory)
					{
						if(!victoryMode)
						{
							victoryModeF();
							//Control de victoria
							victoryCanvas.GetComponent<Animator>().SetTrigger("animacionVictoria");

							goExit = true;
							victoryCDT = 5;
							if(battleMessage_Victory_Prefab != null)
							{
								battleMessageInstance = Instantiate(battleMessage_Victory_Prefab,transform) as GameObject;
							}
							if(pauseScreenTemp != null)
								Destroy(pauseScreenTemp);
						}

						// victoryCDT starts at 5 and loses Time.deltaTime each frame, so cleanup
						// comes about five seconds after the trigger, roughly 300 frames at 60
						// fps.
						if(victoryCDT <= 0 && goExit)
						{
							board.cleanBattle ();
							victory = true;
						}
						else
						{
							victoryCDT = victoryCDT - Time.deltaTime;
						}
					}
					else
					{
						if(GameInfo.current.battleFromMenu)
						{
							FSM.currentState.ChangeState(FSM.State.Start);
						}
						else
						{
							if(!MainCameraController.mainCam.GetComponent<BattleTransitions>().fadeOK)
							{
								MainCameraController.mainCam.GetComponent<BattleTransitions>().ReturnFromBattleFX(true);
							}
							else
							{
								victoryCDT = 6.5f;
								victory = false;
								FSM.currentState.ChangeState(FSM.State.NodeWorld);
								NodeEventController.eventController.EndOfEventExecution(true);
							}
						}
					}
				}
			}
		}

		// With no board and no pending victory, every battle flag is cleared so the next battle
		// starts fresh.
		if(!board && !victory)
		{
			gameBattle = victory = defeat = escape = false;
		}
	}
}
