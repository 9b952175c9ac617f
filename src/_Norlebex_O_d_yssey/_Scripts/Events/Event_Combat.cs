/*
 * Sets up and starts a grid battle from an event, either a regular fight on the BoardController
 * under GameInfo.current.battleGO or a boss fight on the one under battleGOBoss. Execute launches
 * at once, except for a boss with askBeforeLaunch, which first shows a confirmation canvas and
 * waits for a button. Launch schedules the linked scene objects for destruction, picks the start
 * position and calls LaunchBattle or LaunchBoss. Both copy this event's settings onto the board
 * and start StartCombat on NodeEventController.eventController, which switches the game state to
 * Battle once the camera transition reports its fade is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Event_Combat : EventSO 
{
	/// <summary>
	/// Values are cast to int and written to BoardController.battlePosition, so Left is 0, Ambushed
	/// 1 and Right 2; reordering them changes what the board receives.
	/// </summary>
	public enum battlePosition { Left, Ambushed, Right };
	public BoardController.BattleDifficulty difficulty;
	public bool bossBattle = false;
	public bool isMidBoss = false;
	public bool advantageMode = false;
	public bool loruncMUSTWin = false;
	public battlePosition initialPosition;
	/// <summary>
	/// Becomes numEnemy only in LaunchBattle's random-enemy branch; a fixed party uses
	/// enemyList.Count instead.
	/// </summary>
	public int numberOfEnemies;
	public List<GameObject> enemyTypes; //Tipos de enemigo que pueden aparecer de forma pseudo-aleatoria
	public BoardController.SceneGridTile sceneGridTile;

	/// <summary>
	/// Set by Launch and checked every frame by StartCombat, which will not change state until it
	/// is true.
	/// </summary>
	bool toBattle = false;

	[Header ("Ask before launch boss")]
	public bool askBeforeLaunch = false;

	[Header ("Level Characters Up")]
	public bool activateLevelUp = false;
	public int levelToAdd;

	[Header ("Grid Dimensions")]
	public bool useCustomGridDimension = false;
	public int gridXDimension;
	public int gridYDimension;

	[Header ("Recolectable Enemy")]
	public bool canSpawnRecolectable = false;
	public GameObject recolectableEnemyToSpawn;
	public float chance;

	[Header ("Fixed Enemy Party")]
	public bool useFixedEnemyParty = false;
	public List <GameObject> enemyList; // Personajes enemigos que aparecen SIEMPRE en el combate

	[Header ("Instantiate Machine")]
	public bool instantiateMachine = false;
	public GameObject machine;

	[Header ("Instantiate AI companion")]
	public bool instantiateAICompanion = false;
	public GameObject companion;

	[Header ("COMBAT TEST PARTY")]
	public bool useTESTParty = false;
	public string[] testParty;


	/// <summary>
	/// Holds the boss confirmation canvas so WaitForInput can destroy it once a button is pressed.
	/// </summary>
	private GameObject messageInstance;

	/// <summary>
	/// Only a boss battle with askBeforeLaunch asks first; every other case clears
	/// regenerateImmediately and launches straight away.
	/// </summary>
	public override void Execute ()
	{
		if (bossBattle && askBeforeLaunch) 
		{
			ShowMessage();
		} 
		else 
		{
			regenerateImmediately = false;
			Launch ();

		}
	}

	public void ShowMessage()
	{
		messageInstance = Instantiate (Resources.Load ("BossConfirmCanvas")) as GameObject;

		// The coroutine is hosted by NodeEventController.eventController, so it keeps running
		// after Execute returns.
		NodeEventController.eventController.StartCoroutine(WaitForInput());
	}

	public IEnumerator WaitForInput () 
	{
		bool pressed = false;
		int button = -1;
		// Presses during the first second after the canvas appears are not read.
		yield return new WaitForSeconds(1f);
		while (!pressed)
		{
			// worldAction accepts (button 0) and worldSkill declines (button 1); because of the
			// else-if, action wins when both are down in the same frame.
			if (InputController.current.playerInput.worldAction.buttonDown)
			{
				Destroy(messageInstance);
				button = 0;
				pressed = true;
			}
			else if (InputController.current.playerInput.worldSkill.buttonDown)
			{
				Destroy(messageInstance);
				button = 1;
				pressed = true;
			}
			yield return null;
		}

		if (button == 0)
		{
			regenerateImmediately = false;
			Launch ();
		}
		else
		{
			// Declining starts no battle: it sets regenerateImmediately and ends the event with
			// true.
			Regenerate(); 
			NodeEventController.eventController.EndOfEventExecution(true);
		}
	}

	void Launch ()
	{
		if (linkedActor != null) 
		{
			// Destruction is delayed by 6 seconds, so these objects stay in the scene while the
			// battle transition starts.
			Destroy (linkedActor, 6f);
		}
		if (linkedGameObjects.Count > 0) 
		{
			for (int n = 0; n < linkedGameObjects.Count; n++) 
			{
				Destroy (linkedGameObjects [n], 6f);
			}
			// Clearing the list means a later Launch will not queue the same objects again.
			linkedGameObjects.Clear ();
		}
		toBattle = true;

		if (bossBattle)
		{
			LaunchBoss ((int)initialPosition);
		} 
		else 
		{
			//Galina, Stalos, Berani
			battlePosition position = initialPosition;
			// Only the lead party member is checked; if their CharacterConds has a non-null blind,
			// the fight starts Ambushed. Example: initialPosition Right (2) with a blinded Galina
			// leading gives Ambushed (1); any other lead name keeps initialPosition.
			switch (GameInfo.current.currentParty.partyMembers[0])
			{
			case "Galina":
				if (GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().blind != null)
					position = battlePosition.Ambushed;
				break;
			case "Stalos":
				if (GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().blind != null)
					position = battlePosition.Ambushed;
				break;
			case "Berani":
				if (GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().blind != null)
					position = battlePosition.Ambushed;
				break;
			}
			LaunchBattle ((int)position, advantageMode);
		}
	}

	/// <summary>
	/// Every option is written in both branches because the board is fetched from the same
	/// GameInfo.current.battleGO on each launch, so a field not written here would keep whatever a
	/// previous battle left.
	/// </summary>
	public void LaunchBattle (int initialPosition, bool advantage = false)
	{
		BattleTransitions eventCameraFade = MainCameraController.mainCam.GetComponent<BattleTransitions>();
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = false;
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = false;

		//Inicializar combate
		BoardController battleBoard = GameInfo.current.battleGO.GetComponentInChildren<BoardController>();
		battleBoard.midBoss = false;
		if (advantage) 
			battleBoard.advantageMode = true;
		else 
			battleBoard.advantageMode = false;
		battleBoard.battlePosition = initialPosition;
		battleBoard.sceneGridTile = sceneGridTile;

		if (instantiateMachine) 
		{
			battleBoard.instantiateMachine = true;
			battleBoard.machineToInstantiate = machine;
		}
		else
		{
			battleBoard.instantiateMachine = false;
		}

		battleBoard.loruncMustWin = loruncMUSTWin;

		if (canSpawnRecolectable) 
		{
			battleBoard.SpawnRecolectable = true;
			battleBoard.chanceToSpawnRecolectable = chance;
			battleBoard.RecolectableEnemy = recolectableEnemyToSpawn;
		}
		else
		{
			battleBoard.SpawnRecolectable = false;
		}

		if (activateLevelUp) 
		{
			battleBoard.activateLevelUp = true;
			battleBoard.levelToAdd = levelToAdd;
		}
		else
		{
			battleBoard.activateLevelUp = false;
		}

		if (instantiateAICompanion) 
		{
			battleBoard.spawnAICompanion = true;
			battleBoard.companionToSpawn = companion;
		}
		else
		{
			battleBoard.spawnAICompanion = false;
		}

		if (useTESTParty) 
		{
			battleBoard.useTESTParty = true;
			// The test party always has exactly three slots: shorter lists are padded with empty
			// strings and extra entries are ignored, so {"Stalos"} becomes {"Stalos", "", ""}.
			battleBoard.testParty = new string[3];
			for (int i=0; i<3; i++) 
			{
				if (i < testParty.Length)
					battleBoard.testParty [i] = testParty [i];
				else
					battleBoard.testParty [i] = string.Empty;
			}
		} else
		{
			battleBoard.useTESTParty = false;
		}

		if (useCustomGridDimension) 
		{
			battleBoard.useCustomGridDimensions = true;
			battleBoard.customXDimension = gridXDimension;
			battleBoard.customYDimension = gridYDimension;
		}
		else
			battleBoard.useCustomGridDimensions = false;

		// A fixed party takes priority and numEnemy is its count. Otherwise, non-empty enemyTypes
		// become the candidate types with numEnemy = numberOfEnemies (2 types and numberOfEnemies
		// 4 give numEnemy 4). With neither, enemyCharacters and numEnemy keep earlier values.
		if (useFixedEnemyParty) 
		{
			battleBoard.enemyCharacters = new GameObject[enemyList.Count];
			for (int i = 0; i < enemyList.Count; i++) 
			{
				battleBoard.enemyCharacters [i] = enemyList [i];
			}
			battleBoard.instantiateFixedEnemyParty = true;
			battleBoard.numEnemy = enemyList.Count;

		} else if (enemyTypes.Count>0) 
		{
			battleBoard.instantiateFixedEnemyParty = false;
			battleBoard.enemyCharacters = new GameObject[enemyTypes.Count];
			for (int i = 0; i < enemyTypes.Count; i++) 
			{
				battleBoard.enemyCharacters [i] = enemyTypes [i];
			}
			battleBoard.numEnemy = numberOfEnemies;
		}

		NodeEventController.eventController.StartCoroutine (StartCombat ());
	}

	/// <summary>
	/// Applies the same settings as LaunchBattle but to the battleGOBoss board, marks
	/// GameStateBattle.boss, sets midBoss from isMidBoss and starts the camera fade itself.
	/// </summary>
	public void LaunchBoss (int initialPosition)
	{
		BattleTransitions eventCameraFade = MainCameraController.mainCam.GetComponent<BattleTransitions>();
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = false;
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = true;

		//Inicializar combate
		BoardController battleBoard = GameInfo.current.battleGOBoss.GetComponentInChildren<BoardController>();

		battleBoard.midBoss = isMidBoss;

		if (useTESTParty) 
		{
			battleBoard.useTESTParty = true;
			battleBoard.testParty = new string[3];
			for (int i=0; i<3; i++) 
			{
				if (i < testParty.Length)
					battleBoard.testParty [i] = testParty [i];
				else
					battleBoard.testParty [i] = string.Empty;
			}
		} else
		{
			battleBoard.useTESTParty = false;
		}

		if (instantiateAICompanion) 
		{
			battleBoard.spawnAICompanion = true;
			battleBoard.companionToSpawn = companion;
		}
		else
		{
			battleBoard.spawnAICompanion = false;
		}

		battleBoard.loruncMustWin = loruncMUSTWin;

		if (useFixedEnemyParty) 
		{
			battleBoard.enemyCharacters = new GameObject[enemyList.Count];
			for (int i = 0; i < enemyList.Count; i++) 
			{
				battleBoard.enemyCharacters [i] = enemyList [i];
			}
			battleBoard.instantiateFixedEnemyParty = true;
			battleBoard.numEnemy = enemyList.Count;
		} else if (enemyTypes.Count>0) 
		{
			// In this branch numEnemy is not written, so the board keeps its own value.
			battleBoard.instantiateFixedEnemyParty = false;
			battleBoard.enemyCharacters = new GameObject[enemyTypes.Count];
			for (int i = 0; i < enemyTypes.Count; i++) 
			{
				battleBoard.enemyCharacters [i] = enemyTypes [i];
			}
		}

		if (instantiateMachine) 
		{
			battleBoard.instantiateMachine = true;
			battleBoard.machineToInstantiate = machine;
		}
		else
		{
			battleBoard.instantiateMachine = false;
		}

		if (canSpawnRecolectable) 
		{
			battleBoard.SpawnRecolectable = true;
			battleBoard.chanceToSpawnRecolectable = chance;
			battleBoard.RecolectableEnemy = recolectableEnemyToSpawn;
		}
		else
		{
			battleBoard.SpawnRecolectable = false;
		}

		if (activateLevelUp) 
		{
			battleBoard.activateLevelUp = true;
			battleBoard.levelToAdd = levelToAdd;
		}
		else
		{
			battleBoard.activateLevelUp = false;
		}



		if (useCustomGridDimension) 
		{
			battleBoard.useCustomGridDimensions = true;
			battleBoard.customXDimension = gridXDimension;
			battleBoard.customYDimension = gridYDimension;
		}
		else
			battleBoard.useCustomGridDimensions = false;


		battleBoard.battlePosition = initialPosition;
		battleBoard.sceneGridTile = sceneGridTile;

		// Starts the transition whose fadeOK StartCombat waits for.
		eventCameraFade.StartFX (true);
		NodeEventController.eventController.StartCoroutine (StartCombat ());
	}

	/// <summary>
	/// Polls once per frame. If the main camera has no BattleTransitions component, the condition
	/// stays false and the coroutine keeps polling.
	/// </summary>
	IEnumerator StartCombat ()
	{
		BattleTransitions cameraTransition = MainCameraController.mainCam.GetComponent<BattleTransitions>();
		while (true)
		{
			if (cameraTransition && toBattle && cameraTransition.fadeOK)
			{
				// waitingForBattle is set before the state change to Battle.
				GameInfo.current.waitingForBattle = true;
				FSM.currentState.ChangeState (FSM.State.Battle);
				break;
			}
			yield return null;
		}
	}

	void Regenerate ()
	{
		// Only sets the flag; the caller ends the event itself.
		regenerateImmediately = true;
	}

}
