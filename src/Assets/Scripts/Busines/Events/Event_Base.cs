/*
 * NodeEvent holds the settings and behaviour for one node event, and Execute dispatches on
 * eventType to a private handler. Handlers act through shared globals: they read and write
 * GameInfo.current, switch FSM.currentState, or hand off to the dialogue manager, trap interface
 * or battle board. Many handlers finish by calling
 * NodeEventController.eventController.EndOfEventExecution(true). NodeEvent is not a MonoBehaviour,
 * so its coroutines (StartCombat, WaitTime, TutorialButton) must run on a MonoBehaviour host;
 * LaunchBattle, LaunchBoss and LaunchBattleTutorial start StartCombat on
 * NodeEventController.eventController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class NodeEvent
{
	private int id;

	public NodeEventType eventType;
	public bool isAutomaticEvent;
	public float reloadTime;
	/// <summary>
	/// Set back to false by Recharge once its timer has run out.
	/// </summary>
	protected bool used;

	public List<EventCondition> conditions = new List<EventCondition>();
	public List<Transform> NPCTalkers = new List<Transform>();

	public enum Button
	{
		none, buttonA, buttonB, buttonX, buttonY, buttonRB, buttonLB, buttonRT, buttonLT, buttonStart, buttonBack, stickL, stickR
	}
	public enum NodeEventType
	{
		treasure, puzzle, battle, dialog, cutscene, surprise, trap, rest, zoneLink, generateEventList, tutorialMessage, battleTutorial, wait, say, gameEnd, empty
	}

	/// <summary>
	/// Each eventType has its own branch, except empty, which has none, so Execute does nothing for
	/// it.
	/// </summary>
	public virtual void Execute()
	{
		if (eventType == NodeEventType.battle)
		{
			ExecuteBattleEvent();
		}
		else if (eventType == NodeEventType.cutscene)
		{
			ExecuteCutsceneEvent();
		}
		else if (eventType == NodeEventType.dialog)
		{
			ExecuteDialogueEvent();
		}
		else if (eventType == NodeEventType.generateEventList)
		{
			ExecuteGenerateListEvent();
		}
		else if (eventType == NodeEventType.puzzle)
		{
			ExecutePuzzleEvent();
		}
		else if (eventType == NodeEventType.rest)
		{
			ExecuteRestEvent();
		}
		else if (eventType == NodeEventType.surprise)
		{
			ExecuteSurpriseEvent();
		}
		else if (eventType == NodeEventType.trap)
		{
			ExecuteTrapEvent();
		}
		else if (eventType == NodeEventType.treasure)
		{
			ExecuteTreasureEvent();
		}
		else if (eventType == NodeEventType.zoneLink)
		{
			// Picks the return-trip branch only when the current scene is "Shinn_Outter" and the
			// target zone is not "Costapenumbra"; every other zone link uses this event's own
			// destination fields.
			if (GameInfo.current.dungeonSceneName == "Shinn_Outter" && zoneLinkZone != "Costapenumbra")
			{
				ExecuteZoneLinkEvent(true);
			}
			else
			{
				ExecuteZoneLinkEvent(false);
			}
		}
		else if (eventType == NodeEventType.tutorialMessage)
		{
			ExecuteTutorialEvent();
		}
		else if (eventType == NodeEventType.wait)
		{
			ExecuteWaitEvent();
		}
		else if (eventType == NodeEventType.battleTutorial)
		{
			ExecuteBattleTutorial();
		}
		else if (eventType == NodeEventType.say)
		{
			ExecuteSay("Hi there!");
		}
		else if (eventType == NodeEventType.gameEnd)
		{
			ExecuteGameEnd();
		}
	}

	public void SetID(int id)
	{
		this.id = id;
	}

	public int GetID()
	{
		return id;
	}

	public void AddCondition(EventCondition cond)
	{
		if (conditions != null)
			conditions.Add(cond);
	}

	public void RemoveCondition(EventCondition cond)
	{
		if (conditions != null)
			conditions.Remove(cond);
	}

	/// <summary>
	/// Returns true when the list is null, empty or holds only null entries.
	/// </summary>
	public bool ExecuteConditions()
	{
		bool ok = true;

		if (conditions != null && conditions.Count > 0)
		{
			for (int i = 0; i < conditions.Count; i++)
			{
				if (conditions[i] != null)
				{
					// Because && short-circuits, once one condition fails, the Check calls on the
					// remaining conditions are skipped and the result stays false.
					ok = ok && conditions[i].Check();
				}
			}
		}

		return ok;
	}

	/// <summary>
	/// Adds the frame's scaled delta time once per frame until the total reaches time. At 60 fps,
	/// time 1.0 takes about 60 frames before myEvent.used is cleared.
	/// </summary>
	protected IEnumerator Recharge(float time, NodeEvent myEvent)
	{
		float currentCount = 0.0f;

		while (currentCount < time)
		{
			currentCount += Time.deltaTime;
			yield return null;
		}

		myEvent.used = false;
	}

	/// <summary>
	/// Resets the GameStateBattle flags, prepares the regular battle board, then starts the camera
	/// fade and waits for it in StartCombat. initialPosition is a battlePosition value cast to int.
	/// </summary>
	public void LaunchBattle(int initialPosition, bool advantage = false)
	{
		RenderCameraFrames.current.GetNewFrame();

		FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = false;
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = false;


		BoardController boardController = GameInfo.current.battleGO.GetComponentInChildren<BoardController>();

		if (advantage)
		{
			boardController.advantageMode = true;
		}
		else
		{
			boardController.advantageMode = false;
		}

		boardController.battlePosition = initialPosition;


		//numberOfEnemies
		if (enemyTypes.Count > 0)
		{
			// Runs only when enemyTypes has entries; otherwise the board keeps whatever
			// enemyCharacters array it already had, while numEnemy is still overwritten.
			boardController.enemyCharacters = new GameObject[enemyTypes.Count];
			for (int i = 0; i < enemyTypes.Count; ++i)
			{
				boardController.enemyCharacters[i] = enemyTypes[i];
			}
		}
		boardController.numEnemy = numberOfEnemies;
		
		cameraTransition.StartFX(true);
		NodeEventController.eventController.StartCoroutine(StartCombat());
	}

	public void LaunchBoss(int initialPosition = 1)
	{
		RenderCameraFrames.current.GetNewFrame();

		FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = false;
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = true;

		// The boss board is a separate object from the regular battle board, and this path does
		// not set advantageMode or numEnemy.
		BoardController boardController = GameInfo.current.battleGOBoss.GetComponentInChildren<BoardController>();

		if (enemyTypes.Count > 0)
		{
			boardController.enemyCharacters = new GameObject[enemyTypes.Count];
			for (int i = 0; i < enemyTypes.Count; ++i)
			{
				boardController.enemyCharacters[i] = enemyTypes[i];
			}
		}
		
		boardController.battlePosition = initialPosition;

		
		cameraTransition.StartFX(true);
		NodeEventController.eventController.StartCoroutine(StartCombat());
	}

	public void LaunchBattleTutorial()
	{
		RenderCameraFrames.current.GetNewFrame();

		FSM.currentState.gameObject.GetComponent<GameStateBattle>().tutorial = true;
		FSM.currentState.gameObject.GetComponent<GameStateBattle>().boss = false;

		BoardController boardController = GameInfo.current.battleTutorialGO.GetComponentInChildren<BoardController>();

		boardController.battlePosition = 1;

		((TutorialBoardController)boardController).tutorialActionsList = actionsList;

		cameraTransition.StartFX(true);
		NodeEventController.eventController.StartCoroutine(StartCombat());
	}

	/// <summary>
	/// Polls once per frame and changes to the Battle state exactly once, when the transition
	/// component exists, toBattle is set and the fade reports fadeOK.
	/// </summary>
	IEnumerator StartCombat()
	{
		while(true)
		{
			// cameraTransition and toBattle are set by ExecuteBattleEvent or ExecuteBattleTutorial
			// before any launch method runs.
			if(cameraTransition && toBattle && cameraTransition.fadeOK)
			{
				FSM.currentState.ChangeState(FSM.State.Battle);
				break;
			}

			yield return null;
		}
	}

	public int numberOfEnemies;
	public List<GameObject> enemyTypes;
	BattleTransitions cameraTransition;
	bool toBattle = false;
	public bool advantageMode;
	/// <summary>
	/// The integer values are what BoardController.battlePosition receives: Left -1, Ambushed 0,
	/// Right 1.
	/// </summary>
	public enum battlePosition
	{
		Left = -1,
		Ambushed = 0,
		Right = 1
	}
	public battlePosition initialPosition;

	[Header("Tesoro")]
	public Item treasure;
	public int itemAmount;


	public GameObject chest;

	/// <summary>
	/// Rewards the item only when every condition passes and an inventory exists.
	/// </summary>
	private void ExecuteTreasureEvent()
	{
		if(ExecuteConditions() && GameInfo.current.playerInventory != null)
		{
			// Adds one item per call, so itemAmount 3 calls AddItem three times and the popup
			// reads the localized name followed by "  X3".
			for (int i = 0; i < itemAmount; i++)
			{
				GameInfo.current.playerInventory.AddItem(treasure);
			}

			// The chest object must carry a Chest component; an already open chest is left alone.
			if (chest != null && !chest.GetComponent<Chest>().alreadyOpen)
			{
				chest.GetComponent<Chest>().OpenChest();
			}

			AudioController.current.audioPS(AudioController.current.dungeonAudio[0], true);

			// The TreasureMessage prefab must have children named "Text" and "Icon", or Find
			// returns null and the GetComponent calls throw.
			message = GameObject.Instantiate(Resources.Load("TreasureMessage")) as GameObject;
			Text itemText = message.transform.Find("Text").GetComponent<Text>();
			Image itemIcon = message.transform.Find("Icon").GetComponent<Image>();
			itemText.text = LocalizedText.LocalizeCode(treasure.data.itemName) + "  X" + (itemAmount);
			itemIcon.sprite = treasure.data.icon;
		}
	}

	private void ExecutePuzzleEvent()
	{
		NodeEventController.eventController.EndOfEventExecution(true);
	}

	public GameObject enemyGO;
	public bool bossBattle = false;
	/// <summary>
	/// Removes the world enemy object before launching so it is gone when the fight starts.
	/// </summary>
	private void ExecuteBattleEvent()
	{
		toBattle = true;
		cameraTransition = MainCameraController.mainCam.GetComponent<BattleTransitions>();

		if (enemyGO != null)
		{
			GameObject.Destroy(enemyGO);
		}



		if (bossBattle)
		{
			LaunchBoss(1);
		}
		else
		{
			// If the lead party member (index 0) has a non-null blind entry on CharacterConds, the
			// start is forced to Ambushed (0). The event's own initialPosition field is
			// overwritten, so the change stays on this event.
			switch (GameInfo.current.currentParty.partyMembers[0])
			{
				case "Galina":
					if (GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().blind != null)
					{
						initialPosition = battlePosition.Ambushed;
					}
					break;
				case "Stalos":
					if (GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().blind != null)
					{
						initialPosition = battlePosition.Ambushed;
					}
					break;
				case "Berani":
					if (GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().blind != null)
					{
						initialPosition = battlePosition.Ambushed;
					}
					break;
			}
			LaunchBattle((int)initialPosition);
		}
	}

	[Header("Comercio")]
	public GameObject merchant;

	public TextAsset dialogueFile;
	public SkipData skipDialogueData;
	public bool skippable;
	public bool repeat;
	[HideInInspector]
	public DialogueManager manager;
	[HideInInspector]
	public int dialogueIndex;
	public bool NPCDialogue;
	public bool cameraSpecial;
	private bool launched = false;

	/// <summary>
	/// The launched flag means this instance starts its dialogue at most once.
	/// </summary>
	private void ExecuteDialogueEvent()
	{
		if (!launched)
		{
			launched = true;
			// The manager is taken from GameInfo.current.dm when none was set in the Inspector.
			if (!manager)
			{
				manager = GameInfo.current.dm;
			}

			if (cameraSpecial)
			{
				manager.camSpecial = true;
			}
			else
			{
				manager.camSpecial = false;
			}

			if (NPCDialogue)
			{
				manager.NPCDialogue = true;
				// The manager's talker list is replaced only when this event lists talkers;
				// otherwise the previous list stays.
				if (NPCTalkers.Count > 0)
				{
					manager.NPCTalkers.Clear();
					for (int i = 0; i < NPCTalkers.Count; i++)
					{
						manager.NPCTalkers.Add(NPCTalkers[i]);
					}
				}
			}
			else
			{
				manager.NPCDialogue = false;
			}

			// Builds a new event carrying only dialogueFile and repeat, and stores it on the
			// manager together with the current node index and facing as an int, so the dialogue
			// can be started again from there. The copy has its own launched flag, which starts
			// false.
			if (repeat)
			{
				NodeEvent newEvent = new NodeEvent();

				newEvent.dialogueFile = dialogueFile;
				newEvent.repeat = true;

				manager.repeatEvent = newEvent;

				manager.repeatNode = GameInfo.current.node.positionIndex;
				manager.repeatEdge = (int)GameInfo.current.facing;
			}


			manager.StartDialogue(dialogueIndex);
		}



	}

	private void ExecuteCutsceneEvent()
	{
		NodeEventController.eventController.EndOfEventExecution(true);
	}

	private void ExecuteCommerceEvent()
	{
		NodeEventController.eventController.EndOfEventExecution(true);
	}

	private void ExecuteSurpriseEvent()
	{
		NodeEventController.eventController.EndOfEventExecution(true);
	}


	[Header("Trampa")]
	public List<CharacterConds.enumsStatus> effects;
	public List<float> effectDamage;
	public float miniGameTime;
	public int numMaxMistakes;
	public int sequenceLength;
	public float reactionTime;
	public TrapController.trapDifficulty difficulty;
	public TrapController.trapEffect[] alteredEffectList;
	public bool doesRawDamage;

	private void ExecuteTrapEvent()
	{
		// The state is switched before the trap interface is spawned; the event's settings are
		// then copied field by field onto the new TrapController.
		FSM.currentState.ChangeState(FSM.State.Trap);

		GameObject tempHelper = GameObject.Instantiate(Resources.Load("Interface/TrapInterface")) as GameObject;
		tempHelper.GetComponent<TrapController>().globalTimeInSeconds = miniGameTime;
		tempHelper.GetComponent<TrapController>().numberOfChances = numMaxMistakes;
		tempHelper.GetComponent<TrapController>().numberOfSquares = sequenceLength;
		tempHelper.GetComponent<TrapController>().timeInSecondsPerSquare = reactionTime;
		tempHelper.GetComponent<TrapController>().difficulty = difficulty;
		tempHelper.GetComponent<TrapController>().alteredEffectList = alteredEffectList;
		tempHelper.GetComponent<TrapController>().doesRawDamage = doesRawDamage;
	}

	private void ExecutePathEvent()
	{

	}

	private void ExecuteGenerateListEvent()
	{
		NodeEventController.eventController.EndOfEventExecution(true);
	}


	public bool travelToShinn;
	/// <summary>
	/// Restores only characters that are in the current party, then enters the Rest state and ends
	/// the event. travelToShinn is handed to the MenuStateRest component of the state that is
	/// current before the change.
	/// </summary>
	private void ExecuteRestEvent()
	{
		FSM.currentState.gameObject.GetComponent<MenuStateRest>().travelToShinn = travelToShinn;

		if (GameInfo.current.currentParty.IsInParty("Galina"))
		{
			GameInfo.current.galina.hp = GameInfo.current.galina.hpMax;
			// Concentration bars follow the level: below 2 gives 1, below 4 gives 2, below 6 gives
			// 3, otherwise 4. For example, level 3 gives 2 bars and level 7 gives 4.
			if (GameInfo.current.galina.level < 2)
			{
				GameInfo.current.galina.concentrationBars = 1;
			}
			else if (GameInfo.current.galina.level < 4)
			{
				GameInfo.current.galina.concentrationBars = 2;
			}
			else if (GameInfo.current.galina.level < 6)
			{
				GameInfo.current.galina.concentrationBars = 3;
			}
			else
			{
				GameInfo.current.galina.concentrationBars = 4;
			}


			GameInfo.current.galina.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}

		if (GameInfo.current.currentParty.IsInParty("Stalos"))
		{
			GameInfo.current.stalos.hp = GameInfo.current.stalos.hpMax;
			GameInfo.current.stalos.echo = GameInfo.current.stalos.echoMax;
			GameInfo.current.stalos.skillCounter = GameInfo.current.stalos.skillCounterMax;


			GameInfo.current.stalos.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}

		if (GameInfo.current.currentParty.IsInParty("Berani"))
		{
			GameInfo.current.berani.hp = GameInfo.current.berani.hpMax;
			GameInfo.current.berani.energy = GameInfo.current.berani.energyMax;
			GameInfo.current.berani.skillCounter = GameInfo.current.berani.skillCounterMax;


			GameInfo.current.berani.gameObject.GetComponent<CharacterConds>().StopAllEffects();
		}

		FSM.currentState.ChangeState(FSM.State.Rest);

		NodeEventController.eventController.EndOfEventExecution(true);
	}


	public string zoneLinkZone;
	public IntVector3 zoneLinkNodePosition;
	public NodeDirection zoneLinkDirection;
	/// <summary>
	/// Writes the destination into GameInfo.current and raises SceneController.scene.changeZone,
	/// which marks the zone for change.
	/// </summary>
	private void ExecuteZoneLinkEvent(bool fromShinn)
	{
		if (!fromShinn)
		{
			GameInfo.current.dungeonSceneName = zoneLinkZone;
			GameInfo.current.zoneLinkNodePosition = zoneLinkNodePosition;
			GameInfo.current.zoneLinkFacing = zoneLinkDirection;
		}
		else
		{
			
			// The return trip takes its destination from the values stored on returnNode instead
			// of this event's fields.
			GameInfo.current.dungeonSceneName = GameInfo.current.returnNode.tempReturnScene;
			GameInfo.current.zoneLinkNodePosition = GameInfo.current.returnNode.tempNodePosition;
			GameInfo.current.zoneLinkFacing = GameInfo.current.returnNode.tempFacing;

			// Rebuilds the party from the first three saved members, so savedParty.partyMembers
			// must hold at least three entries.
			GameInfo.current.currentParty = new PartyController(GameInfo.current.savedParty.partyMembers[0],
                                                                GameInfo.current.savedParty.partyMembers[1],
                                                                GameInfo.current.savedParty.partyMembers[2]);
			
		}

		SceneController.scene.changeZone = true;
		NodeEventController.eventController.EndOfEventExecution(true);
	}

	public InputController.InputButtonType buttonToPress;
	public string actionLocCode;

	public TutorialActionList actionsList;

	private void ExecuteTutorialEvent()
	{
	}

	private void ExecuteBattleTutorial()
	{
		toBattle = true;
		cameraTransition = MainCameraController.mainCam.GetComponent<BattleTransitions>();

		if (enemyGO != null)
		{
			GameObject.Destroy(enemyGO);
		}

		LaunchBattleTutorial();
	}

	private void ExecuteSay(string message)
	{
		Debug.Log(message);
	}

	private void ExecuteGameEnd()
	{
		FSM.currentState.ChangeState(FSM.State.GameEnd);
	}


	private GameObject message;
	public float timeToWait;
	private float timeToStopWaiting = 0.0f;
	private bool waiting = false;

	private void ExecuteWaitEvent()
	{
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a paused time scale delays the end of the event.
	/// </summary>
	public IEnumerator WaitTime(float time)
	{
		yield return new WaitForSeconds(time);

		NodeEventController.eventController.EndOfEventExecution(true);
	}

	private GameObject tutorialDisplay;

	/// <summary>
	/// Shows the tutorial prompt, polls each frame until the chosen button is pressed, then
	/// destroys the prompt canvas and ends the event.
	/// </summary>
	public IEnumerator TutorialButton(InputController.InputButtonType button, string locCode)
	{
		bool buttonPressed = false;
		TutorialMessage.ShowTutorialMessage(locCode, button, true);
		tutorialDisplay = TutorialMessage.tutorialCanvas;
		while (buttonPressed == false)
		{
			// WorldAction is read directly from playerInput.worldAction.buttonDown; other buttons
			// go through GetButtonDown. Presses are ignored while GameInfo.current.isSkipping is
			// true.
			if (button == InputController.InputButtonType.WorldAction)
			{
				if (InputController.current.playerInput.worldAction.buttonDown && GameInfo.current.isSkipping == false)
				{
					buttonPressed = true;
				}
			}
			else
			{
				if (InputController.current.GetButtonDown(button) && GameInfo.current.isSkipping == false)
				{
					buttonPressed = true;
				}
			}
			// The yield also runs after a press is detected, so the loop exits, and the prompt is
			// destroyed, one frame later.
			yield return null;
		}

		GameObject.Destroy(tutorialDisplay);

		NodeEventController.eventController.EndOfEventExecution(true);
	}
}
