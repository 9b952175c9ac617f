/*
 * Runs the tutorial version of a battle board. Awake and Start link a TutorialController to the
 * board, build the tiles and battle interface, give the controller its action list, start it, and
 * pick the active character. Each frame, Update does one of three things: it defers to the base
 * board when normalCombat is set, plays the victory fanfare once the battle controller reports
 * tutorialVictory, or reads player input itself. In that last mode each action must be enabled by
 * the TutorialController, is reported back through ActionExecuted, and is throttled by the shared
 * cooldown inputCD. The controller reference is dropped on victory and fetched again whenever it
 * is null.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialBoardController : BoardController
{
	[Header("Tutorial variables")]
	public TutorialActionList tutorialActionsList;
	public TutorialController myTutorialController;
	/// <summary>
	/// Seconds left before another input is accepted; Update counts it down and sets it to 0.3
	/// after a move or dodge and 0.2 after most other actions.
	/// </summary>
	private float inputCD;

	// Used for tutorial. Check if you want the player to have the basic combat
	public bool normalCombat;

    // Assigns variables to this board
    private void Awake()
    {
		// The back-reference is set before base.Awake runs, so the controller already points at
		// this board during it.
		myTutorialController = GetComponent<TutorialController>();
		myTutorialController.board = this;
		base.Awake();
    }

	// Use this for initialization
	//Aquí para el tuto solo inicializamos las variables necesarias
	private void Start()
	{
		//If this is the current board
		currentBoard = this;
		// Start sets up the board itself rather than calling the base Start, so only the state
		// listed here is initialised.
		inputCD = 0;
		canChangeAgain = true;		//This character can change

		//Inicializacion de las casillas y la disposición del tablero
		tiles = new BoardController.tile[tilesX, tilesY];
		genTiles ();

		//Lo primero que hacemos es crear la lista correspondiente de los personajes
		aggroReferences = new List<CharacterController>();

		//Enemy count
		numAlly = 0;
		numEnemy = 0;
		boss = false;

		//Se inicializan los elementos principales de la interfaz grafica
		//Instanciación del canvas de la battleinterface -------------
		battleInterfaceInstance = (GameObject)Instantiate(generalUI, new Vector3(0, 0, 0), Quaternion.identity);
		battleInterfaceInstance.transform.parent = transform.parent;

		//Battle Items
		battleItemsDisplay = battleInterfaceInstance.transform.Find("BattleItems").gameObject;

		//Delimitacion de las diferentes habilidades y barras del canvas
		galinaFramework = battleInterfaceInstance.transform.Find("Galina");
		stalosFramework = battleInterfaceInstance.transform.Find("Stalos");

		// Awake normally sets this reference; it is fetched again here if it is still null.
		if(myTutorialController == null)
		{
			myTutorialController = GetComponent<TutorialController>();
		}
		myTutorialController.actionsList = tutorialActionsList;
		myTutorialController.board = this;
		// Execute runs only after the tiles and battle interface exist and after actionsList and
		// board are assigned.
		myTutorialController.Execute();

		//Delimitar la party
		for(int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
		{
			// The loop indexes aggroReferences by party position, so by now the list must hold at
			// least as many entries as partyMembers. activeCharacter ends as the last index whose
			// tag equals the first party member; e.g. if only entry 1 matches, it becomes 1, and
			// with no match it keeps its prior value.
			if(aggroReferences[i] != null)
			{
				if(aggroReferences[i].tag == GameInfo.current.currentParty.partyMembers[0])
				{
					activeCharacter = i;
				}
			}
		}

		//Referencia para usar la cámara
		if(aggroReferences[activeCharacter] == null)
		{
			// goa stays null when the active slot is empty; Update fills it in once a character
			// occupies that slot.
			goa = null;
		}
		else
		{
			goa = aggroReferences[activeCharacter].gameObject;
		}

		//Valores de la máquina de coraje al start
		boardMode = syncMode.Off;
		syncModeCameraTarget = 0;
		syncMinigameActive = false;

		//Initialize item controls
		itemModeCanChangeTarget = true;
		canUseItem = true;

		//Keeps the state of the character in battle (this is here for persistence between battles)
		changedCharacter = false;

		//User interface will appear once deployment finishes
		showSkillsUI = false;			//Indicador para control
		userInterfaceSet = false;			//Indicador para control

		// Battle item access
		battleInventory = GameObject.Find("GameStats").transform.Find("PJStats").Find("PlayerBattleItems").GetComponent<Inventory>();
	}

	void Update()
	{
		// With normalCombat set, the base board logic handles the whole frame and none of the
		// tutorial code below runs.
		if(normalCombat)
		{
			base.Update();
		}
		else
		{
			// The flag is looked up every frame on the object named BattleController under this
			// board's parent.
			if(transform.parent.Find("BattleController").GetComponent<TutorialBattleController>().tutorialVictory)
			{
				// Dropping the controller stops tutorial input; if tutorialVictory is cleared
				// later, the final else branch fetches it again.
				myTutorialController = null;

				if(numEnemy <= 0)
				{
					// This passes unless both tracks are already playing; fanfareAlreadyPlayed
					// then limits the music change to one time. instantiateMachine picks
					// musicAudio[16] over musicAudio[4].
					if(!AudioController.current.musicAudio[4].isPlaying || !AudioController.current.musicAudio[16].isPlaying)
					{
						if(!fanfareAlreadyPlayed)
						{
							AudioController.current.StopBattleMusics();

							if(instantiateMachine)
							{
								AudioController.current.audioPS(AudioController.current.musicAudio[16], true);
							}
							else
							{
								AudioController.current.audioPS(AudioController.current.musicAudio[4], true);
							}
							fanfareAlreadyPlayed = true;
						}
					}
				}
			}
			else if(myTutorialController != null)
			{
				if(goa == null && aggroReferences[activeCharacter] != null)
				{
					goa = aggroReferences[activeCharacter].gameObject;
				}

				if(inputCD > 0)
				{
					// The cooldown runs in real time: at 60 fps a 0.3 s cooldown blocks input for
					// about 18 frames.
					inputCD -= Time.deltaTime;
				}

				// Every frame each enabled action shows its prompt in the skills bars and each
				// disabled one hides it, so the UI tracks what the tutorial currently allows.
				Transform skillsFrame = battleInterfaceInstance.transform.Find("Skills");

				// Tutorial skill management
				if(myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.attack))
				{
					skillsFrame.Find("ImageBars").Find("Bar1").Find("Text1").gameObject.SetActive(true);
				}
				else
				{
					skillsFrame.Find("ImageBars").Find("Bar1").Find("Text1").gameObject.SetActive(false);
				}

				if(myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.skills))
				{
					battleInterfaceInstance.transform.Find("Stalos").Find("TechBar").gameObject.SetActive(true);
					battleInterfaceInstance.transform.Find("Stalos").Find("TechBarBack").gameObject.SetActive(true);
					battleInterfaceInstance.transform.Find("Stalos").Find("TechValue").gameObject.SetActive(true);
				}
				else
				{
					// Disabling skills hides the Stalos tech bar together with the Bar4 prompt;
					// enabling skills does not turn Bar4 back on here.
					battleInterfaceInstance.transform.Find("Stalos").Find("TechBar").gameObject.SetActive(false);
					battleInterfaceInstance.transform.Find("Stalos").Find("TechBarBack").gameObject.SetActive(false);
					battleInterfaceInstance.transform.Find("Stalos").Find("TechValue").gameObject.SetActive(false);

					skillsFrame.Find("ImageBars").Find("Bar4").Find("Text4").gameObject.SetActive(false);
				}

				if(myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.guard))
				{
					skillsFrame.Find("ImageBars").Find("Bar2").Find("Text2").gameObject.SetActive(true);
				}
				else
				{
					skillsFrame.Find("ImageBars").Find("Bar2").Find("Text2").gameObject.SetActive(false);
				}


				// The branches below form one else-if chain, so at most one action is handled per
				// frame. They are checked in order: four move directions, dodge, attack, guard
				// press and release, character change, flip, then basic actions B, C and A.
				InputController.PlayerInput pi = InputController.current.playerInput;

				// Show skills?
				if(myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.skills))
				{
					if(pi.skillMode.buttonPressed)
					{
						showSkillsUI = true;
					}
					else
					{
						showSkillsUI = false;
					}
				}


				// Tutorial input management
				if(inputCD <= 0 && pi.characterMovement == InputController.InputDirection.Down && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.movement))
				{
					inputCD = 0.3f;
					// Moving down reports the action before moving, while the other directions
					// move first and then report.
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.movement);
					aggroReferences[activeCharacter].moving.moveDown();
				}
				else if(inputCD <= 0 && pi.characterMovement == InputController.InputDirection.Up && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.movement))
				{
					inputCD = 0.3f;
					aggroReferences[activeCharacter].moving.moveUp();
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.movement);
				}
				else if(inputCD <= 0 && pi.characterMovement == InputController.InputDirection.Left && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.movement))
				{
					inputCD = 0.3f;
					aggroReferences[activeCharacter].moving.moveLeft();
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.movement);
				}
				else if(inputCD <= 0 && pi.characterMovement == InputController.InputDirection.Right && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.movement))
				{
					inputCD = 0.3f;
					aggroReferences[activeCharacter].moving.moveRight();
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.movement);
				}
				else if(inputCD <= 0 && pi.dodge.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.movement))
				{
					// Dodge needs the movement permission and is reported as a movement action.
					inputCD = 0.3f;
					aggroReferences[activeCharacter].moving.moveBack();
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.movement);
				}
				else if(inputCD <= 0 && pi.characterAttack != InputController.InputDirection.None && aggroReferences[activeCharacter].idCharacter == "Galina" && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.attack))
				{
					// With attackOnlyFront set, only an attack toward the facing side counts.
					// Facing right, a Left attack does nothing and leaves inputCD untouched, so
					// the press is just ignored.
					bool performAction = false;
					if(myTutorialController.attackOnlyFront)
					{
						if(((TutorialGalinaController)aggroReferences[activeCharacter]).moving.facingRight && pi.characterAttack == InputController.InputDirection.Right)
						{
							performAction = true;
						}
						else if(!((TutorialGalinaController)aggroReferences[activeCharacter]).moving.facingRight && pi.characterAttack == InputController.InputDirection.Left)
						{
							performAction = true;
						}
					}
					else
					{
						performAction = true;
					}

					if(performAction)
					{
						inputCD = 0.2f;
						((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialGalinaButtonDown();	
						myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.attack);
					}
				}
				else if(inputCD <= 0 && pi.characterAttack != InputController.InputDirection.None && aggroReferences[activeCharacter].idCharacter == "Stalos" && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.attack))
				{
					// Same facing rule as Galina's attack, but Stalos also receives the attack
					// direction itself.
					bool performAction = false;
					if(myTutorialController.attackOnlyFront)
					{
						if(((TutorialStalosController)aggroReferences[activeCharacter]).moving.facingRight && pi.characterAttack == InputController.InputDirection.Right)
						{
							performAction = true;
						}
						else if(!((TutorialStalosController)aggroReferences[activeCharacter]).moving.facingRight && pi.characterAttack == InputController.InputDirection.Left)
						{
							performAction = true;
						}
					}
					else
					{
						performAction = true;
					}

					if(performAction)
					{
						inputCD = 0.2f;
						((TutorialStalosController)aggroReferences[activeCharacter]).TutorialStalosAttack(pi.characterAttack);
						myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.attack);
					}
				}
				else if(inputCD <= 0 && pi.guard.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.guard))
				{
					// A guard press while another action is in progress changes no state, yet
					// ActionExecuted below still reports the guard.
					if(!aggroReferences[activeCharacter].moving.isPerformingAction) 
					{
						inputCD = 0.2f;
						aggroReferences[activeCharacter].moving.isPerformingAction = true;
						aggroReferences[activeCharacter].moving.covering = true;
						aggroReferences[activeCharacter].animador.SetBool("Guard", true);
					}
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.guard);
				}
				else if(pi.guard.buttonUp && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.guard))
				{
					// Release is not gated by inputCD, so it ends the guard even during a
					// cooldown, provided no earlier branch took this frame.
					aggroReferences[activeCharacter].moving.isPerformingAction = false;
					aggroReferences[activeCharacter].moving.covering = false;
					aggroReferences[activeCharacter].animador.SetBool("Guard", false);
				}
				else if(inputCD <= 0 && pi.changeCharacter.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.changeCharacter))
				{
					inputCD = 0.2f;
					changeAlly();
					// activeCharacter is read after changeAlly returns, so the report names
					// whichever character is active then.
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.changeCharacter);
				}
				else if(inputCD <= 0 && pi.flipCharacter.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.switchDirection))
				{
					inputCD = 0.2f;
					aggroReferences[activeCharacter].flipCharacter();
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.switchDirection);
				}
				else if(inputCD <= 0 && pi.basicAction_B.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.basicAction_B))
				{
					// Stalos selects trap A and reports at once. Galina sends A to the sync,
					// reports only once IsAllySynced is true, and starts no cooldown.
					if(aggroReferences[activeCharacter].idCharacter == "Stalos")
					{
						((TutorialStalosController)aggroReferences[activeCharacter]).TutorialSelectTrap("A");
						myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_B);
						inputCD = 0.2f;
					}
					else if(aggroReferences[activeCharacter].idCharacter == "Galina")
					{
						((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialSyncButtonDown("A");
						if(((TutorialGalinaController)aggroReferences[activeCharacter]).IsAllySynced())
						{
							myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_B);
						}
					}
				}
				else if(inputCD <= 0 && pi.basicAction_C.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.basicAction_C) && aggroReferences[activeCharacter].idCharacter == "Stalos")
				{
					inputCD = 0.2f;
					((TutorialStalosController)aggroReferences[activeCharacter]).TutorialSelectTrap("B");
					myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_C);
				}
				else if(inputCD <= 0 && pi.basicAction_C.buttonPressed && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.basicAction_C) && aggroReferences[activeCharacter].idCharacter == "Galina")
				{
					((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialSyncButtonDown("B");
					// Galina's C branch tests buttonPressed, so TutorialSyncButtonDown is called
					// every frame the button is held. Once synced, concentration stops and the
					// action is reported; releasing early also stops concentration.
					if(((TutorialGalinaController)aggroReferences[activeCharacter]).IsAllySynced())
					{
						((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialStopConcentration();
						myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_C);
					}
				}
				else if(pi.basicAction_C.buttonUp && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.basicAction_C) && aggroReferences[activeCharacter].idCharacter == "Galina")
				{
					((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialStopConcentration();
				}
				else if(inputCD <= 0 && pi.basicAction_A.buttonDown && myTutorialController.IsActionEnabled(TutorialController.TutorialCharacterActions.basicAction_A))
				{
					// Same split between characters as action B, with X sent instead of A.
					if(aggroReferences[activeCharacter].idCharacter == "Stalos")
					{
						inputCD = 0.2f;
						((TutorialStalosController)aggroReferences[activeCharacter]).TutorialSelectTrap("X");
						myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_A);
					}
					else if(aggroReferences[activeCharacter].idCharacter == "Galina")
					{
						((TutorialGalinaController)aggroReferences[activeCharacter]).TutorialSyncButtonDown("X");
						if(((TutorialGalinaController)aggroReferences[activeCharacter]).IsAllySynced())
						{
							myTutorialController.ActionExecuted(aggroReferences[activeCharacter].idCharacter, 0, TutorialController.TutorialCharacterActions.basicAction_A);
						}
					}
				}
			}
			else
			{
				// Reached only when the controller is null and tutorialVictory is not set;
				// actionsList and board are restored, but Execute is not called again.
				myTutorialController = GetComponent<TutorialController>();
				myTutorialController.actionsList = tutorialActionsList;
				myTutorialController.board = this;
			}
		}
	}
}
