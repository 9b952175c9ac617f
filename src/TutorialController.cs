using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Runs a tutorial script one entry per frame and drives TutorialBoardController from it. It also
/// gates player actions through IsActionEnabled. Entries that wait hold back every later entry
/// until their coroutine clears waiting.
/// </summary>
public class TutorialController : MonoBehaviour
{
    public TutorialActionList actionsList; // a list of all the actions that should be done during the tutorial

    public TutorialBoardController board; // a reference to the board controller (tutorial version)

    /// <summary>
    /// Set only by Execute; until then Update does nothing.
    /// </summary>
    private bool initialized;

    private int actionIndex; // current action to be executed in the tutorial

    private bool popupShown; // flag for checking wether a popup is being shown or not (for popups with NO duration on it)
    
    private int alliesSpawned; // number of allies being spawned (for internal use)

    private int EnemiesSpawned; // number of enemies being spawned

    // these two are for controlling the waits (Wait for end character move, Wait for End character action and Wait time)
    private bool waiting;

    /// <summary>
    /// One marker coroutine per tile, indexed [x, y] like board.tiles.
    /// </summary>
    private Coroutine[,] tilesBeingMarked; // coroutines to control individual tile markings

    /// <summary>
    /// Holds only the latest wait coroutine; the wait overloads clear it on exit so EndTutorial
    /// only stops a running wait.
    /// </summary>
    private Coroutine waiter; // coroutine to control the waiting time for an action to be complete or wait time type.
    // This was created to avoid two coroutines running at once

    // these two are to control the wait action properly (check wich action was executed and by whom. 
    // They work in conjunction with the ActionExecuted function)
    private string lastExecuter = string.Empty; // the character who executed the last action within the game (for internal purposes)

    /// <summary>
    /// Reset to none whenever a wait consumes it.
    /// </summary>
    private TutorialCharacterActions lastActionExecuted = TutorialCharacterActions.none; // the last action executed within the game (for internal purposes)

    private int lastExecuterNumber; // the number of enemy (if enemy is last exec) and name of the character (if player is the last one

    /// <summary>
    /// Specific valid actions the player can perform in the tutorial
    /// </summary>
    public enum TutorialCharacterActions
    {
        movement,
        skills,
        attack,
        guard,
        changeCharacter,
        switchDirection,
        battleItems,
        kill,
        basicAction_A,
        basicAction_B,
        basicAction_C,
        all,
        none
    };

    /// <summary>
    /// These flags control which actions can be performed and which can't
    /// </summary>
    private bool movementEnabled = false;
    private bool skillsEnabled = false;
    private bool attackEnabled = false;
    private bool guardEnabled = false;
    private bool changeCharacterEnabled = false;
    private bool switchDirectionEnabled = false;
    private bool battleItemsEnabled = false;
    private bool basicAction_A_Enabled = false;
    private bool basicAction_B_Enabled = false;
    private bool basicAction_C_Enabled = false;

    [HideInInspector]
    public bool attackOnlyFront = false;

    void Start()
    {
        alliesSpawned = 0; //Initilization of number of allies spawned
		EnemiesSpawned = 0; // Initialization of number of enemies spawned
		// Both numbers must be known in order to give IDs to every enemy instance, so that they can be
		// referenced in the tutorial
        waiting = false; // At the start of the battle, no one is performing a wait action
        initialized = false; // At the start of the battle, the controller is NOT initialized
        popupShown = false;// while no popup is being shown, popups with NO duration can appear on screen

        // board must be assigned before Start, since the tile marker grid takes its size from
        // board.tilesX and board.tilesY. Every MarkTile and movement-wait target must fall inside
        // that grid.
        actionIndex = 0; // The action index starts at the beginning of the tutorial script

        // create the tile tutorial references
        tilesBeingMarked = new Coroutine[board.tilesX, board.tilesY];
		// These correspond to the individual marks that must be displayed during the tutorial, in every tile
		// of the board in any time

    }

    // watch out that you controll the waiting (if its waitae time you can continue, if its wait action you cant continue but if its no wait youc an say initialize = false
    void Update()
    {
        // At most one script entry runs per frame. Entries that start a coroutine have waiting set
        // before StartCoroutine returns, because the coroutine body runs up to its first yield
        // immediately. Nothing further runs until that coroutine releases it.
        if (initialized && actionIndex < actionsList.actionsList.Count && !waiting)
        { // while the controller has been initialized and while 
			// there are more actions to be performed and while no one is performing a wait action, the controller
			// should handle all his/her actions

            switch (actionsList.actionsList[actionIndex].myAction)
            { // according to the action to be performed, the script should enter one of
				// the following sentences, which will execute any instructions associated
				// to the given action

                case tutorialActionType.Spawn:
                    { //if what i want to do is spawn stuff
                        Spawn(actionsList.actionsList[actionIndex].prefabToSpawn, actionsList.actionsList[actionIndex].tilePoint, actionsList.actionsList[actionIndex].spawnAnimation);
                        break;
                    }
                case tutorialActionType.ControlledCharacter:
                    { // if the action is to set control over a character
                        // The prefab is used only for its idCharacter here; no spawned instance of
                        // it is needed.
                        SetControlOn(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().idCharacter);
                        break;
                    }
                case tutorialActionType.Enable:
                    { // if the action is to set an action as enabled
                        EnableAction(actionsList.actionsList[actionIndex].action,(int)actionsList.actionsList[actionIndex].value);
                        break;
                    }
                case tutorialActionType.Disable:
                    { // if the action is to set an action as disabled
                        DisableAction(actionsList.actionsList[actionIndex].action);
                        break;
                    }
                case tutorialActionType.End:
                    { // if the action is to end the tutorial
                        EndTutorial();
                        break;
                    }
                case tutorialActionType.LookAt:
                    { // if the action is to look at some enemy/a character
                        LookAt(actionsList.actionsList[actionIndex].prefabToSpawn, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].tilePoint);
                        break;
                    }
                case tutorialActionType.Move:
                    { // if the action is to force an enemy or a character to move
                        Move(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().idCharacter, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].tilePoint);
                        break;
                    }
                case tutorialActionType.PerformAction:
                    { // if the action is to force an enemy or a character to do something (only the basic attack)
                        PerformAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action);
                        break;
                    }
                case tutorialActionType.MarkTile:
                    { // if the action is to highlight or mark a specific tile within the game
                        MarkTile(actionsList.actionsList[actionIndex].tilePoint);
                        break;
                    }
                case tutorialActionType.ShowDialogue:
                    { // if the action is to show dialogue to the player
                        ShowDialogue(actionsList.actionsList[actionIndex].tDialogue);
                        break;
                    }
                case tutorialActionType.ShowPopup:
                    { // if the action is to show an image pop up with text within it. This type of popup can either remain
						// on screen for a while, or wait until the player has done something in order to disappear
                        ShowPopup(actionsList.actionsList[actionIndex].localizedText, actionsList.actionsList[actionIndex].popupDisplayButton);
                        break;
                    }
                case tutorialActionType.WaitAction:
                    { // if the action is to wait until the character/enemy has executed any of its actions (specified
						// within the action enum)
                        switch (actionsList.actionsList[actionIndex].action)
                        {
                            case TutorialCharacterActions.attack:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.battleItems:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.changeCharacter:
                                {
                                    // changeCharacter waits pass no character, so a change
                                    // reported by anyone releases them.
                                    waiter = StartCoroutine(WaitAction(null, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.guard:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.movement:
                                {
                                    // Movement waits use the character id and the target tile;
                                    // value is the enemy number.
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().idCharacter, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].tilePoint));
                                    break;
                                }
                            case TutorialCharacterActions.skills:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.switchDirection:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.kill:
                                {
                                    // kill uses the two-argument overload, which waits for death
                                    // rather than for a reported action.
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value));
                                    break;
                                }
                            case TutorialCharacterActions.basicAction_A:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.basicAction_B:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            case TutorialCharacterActions.basicAction_C:
                                {
                                    waiter = StartCoroutine(WaitAction(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>(), (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].action));
                                    break;
                                }
                            default:
                                {
                                    // WaitAction entries naming all or none start no coroutine.
                                    // With waiting still false, the same entry is re-read every
                                    // frame and the script holds here.
                                    actionIndex--;
                                    break;
                                }
                        }
                        break;
                    }
                case tutorialActionType.WaitTime:
                    { // if the action is to wait some time in seconds
                        // Set here as well as inside WaitTime, so the flag is already true when
                        // this frame's Update finishes.
                        waiting = true; //I am granting exclusive waiting permit until i am done with the wait time
                        waiter = StartCoroutine(WaitTime(actionsList.actionsList[actionIndex].value));
                        break;
                    }
                case tutorialActionType.Damage:
                    { // if the action is to apply damage to an enemy or a character
                        Damage(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().idCharacter, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].value2);
                        break;
                    }
                case tutorialActionType.SetHealth:
                    { // if the action is to set the health of an enemy or a character
                        // Enemies are looked up as "enemy" + value, players by their id. value2 is
                        // the new hp.
                        if (actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().typeCharacter == "E")
                        {
                            SetHealth("enemy", (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].value2);
                        }
                        else
                        {
                            SetHealth(actionsList.actionsList[actionIndex].prefabToSpawn.GetComponent<CharacterController>().idCharacter, (int)actionsList.actionsList[actionIndex].value, actionsList.actionsList[actionIndex].value2);
                        }
                        break;
                    }
                case tutorialActionType.SetNormalCombat:
                    // Each entry flips board.normalCombat, so the result depends on the state
                    // before it.
                    if (board.normalCombat)
                    {
                        board.normalCombat = false;
                    }
                    else
                    {
                        board.normalCombat = true;
                    }
                    break;
                default:
                    {
                        // Unknown action types decrement so the increment below cancels out. The
                        // index stays on this entry and it is read again next frame, so the script
                        // does not move past it.
                        actionIndex--;
                        break;
                    }
            }
            // Every branch ends here, so a wait entry is consumed as soon as its coroutine starts.
            // The entry after it runs only once that coroutine clears waiting. Branches that
            // decrement first leave the index where it was.
            actionIndex++; //i still need to increment this because there is so many actions to do, so i want to see the next action performed
        }
    }

    /// <summary>
    /// External call to initialize the controller. This should be called as soon as the tutorial battle starts
    /// </summary>
    public void Execute()
    {
        // Without both references, initialized stays false and Update never runs the script.
        if (actionsList != null && board != null)
        { // whenever there is an actions list and a board with which to reference, the controller can be initialized

            // Let's know how many enemies and allies will spawn during the game

            int numAlly = 0; // number of allies in the game (counter)
            List<GameObject> allies = new List<GameObject>(); // actual list of allies in the game
            List<GameObject> enemies = new List<GameObject>();// actual list of enemies in the game
            // the controller will set the number of allies = the same number that will appear on the list
            // And here below, the number of enemies = the size of the list

            for (int i = 0; i < actionsList.actionsList.Count; i++)
            { // this loop will travel over the action list (the tutorial script), and work out how many and who
				// are the player characters and the enemies to be spawned

                if (actionsList.actionsList[i].myAction == tutorialActionType.Spawn)
                { // if the action is to spawn a character or an enemy

                    // Any type other than "P" is listed as an enemy here, although Spawn only
                    // instantiates type "E".
                    if (actionsList.actionsList[i].prefabToSpawn.GetComponent<CharacterController>().typeCharacter == "P")
                    { // if the character spawned is a player controlled one
                        // Prefabs are deduplicated by reference, so a character spawned several
                        // times gets one slot. Slots follow the order of first appearance in the
                        // script.
                        if (!allies.Contains(actionsList.actionsList[i].prefabToSpawn))
                        { // if the list does not contain an instance of that character
                            allies.Add(actionsList.actionsList[i].prefabToSpawn); // add the character to the list
                        }
                    }
                    else
                    {
                        if (!enemies.Contains(actionsList.actionsList[i].prefabToSpawn))
                        {// if the list does not contain an instance of that enemy
                            enemies.Add(actionsList.actionsList[i].prefabToSpawn); // add the character to the list
                        }
                    }
                }
            }

            // the board needs to know how many player characters and how many enemies will spawn during the battle
            board.playerCharacters = new GameObject[allies.Count]; // controller creates an array of player characters
            // c# forces you to specify the size of the array

            for (int i = 0; i < allies.Count; i++)
            {
                // These arrays replace whatever the board held, and Spawn looks prefabs up in them
                // by index.
                board.playerCharacters[i] = allies[i]; // the array and the list must now hava the same number of characters at
            }
            //the same index

            board.enemyCharacters = new GameObject[enemies.Count];// controller creates an array of enemy characters

            for (int i = 0; i < enemies.Count; i++)
            {
                board.enemyCharacters[i] = enemies[i]; // the array and the list must now hava the same number of characters at
            }
            //the same index

            initialized = true; // battle has been initialized

        }

    }

    /// <summary>
    /// This function is called to let the controller know that it can continue performing actions that have disabled callbacks
    /// </summary>
    private void ContinueExecution()
    {
    }
    /// <summary>
    /// External call to tell the controller that an action has been performed (and somehow all the callback chain remained untouched)
    /// </summary>
    /// <param name="actor">The character who executed the action</param>
    /// <param name="executerNumber">The number of the character if is an enemy</param>
    /// <param name="action">A tutorial supported action</param>
    public void ActionExecuted(string actor, int executerNumber, TutorialCharacterActions action)
    {
        // Only the latest report is kept; a second call before a wait polls overwrites the first.
        // These values are read and cleared by the action overload of WaitAction.
        lastExecuter = actor; // the actor of the action set as the last executer
        lastExecuterNumber = executerNumber; // the number of the character (if applicable set to 0, if not numbered)
        lastActionExecuted = action; // the action executed by the actor
    }

    /// <summary>
    /// Specific action type: Spawn
    /// </summary>
    /// <param name="character">Character to spawn</param>
    /// <param name="position">Position as a Vector2 = (x, y)</param>
    /// <param name="hasSpawnAnimation">Wether the character will have a spawn animation</param>
    private void Spawn(GameObject character, Vector2 position, bool hasSpawnAnimation)
    {

		// Variables to search for the character within the corresponding list
		bool found = false;
		int i = 0;

		// Players spawn only if no live controller with the same idCharacter exists and the tile
		// is empty. Enemies only need an empty tile, so one enemy prefab may be spawned many
		// times. A prefab not collected by Execute is skipped without any message.
		if (character.GetComponent<CharacterController>().typeCharacter == "P")    // if the character is a player controlled one
		{

			
			// Check if the character we are spawning isn't already in the instance count (instances that are currently alive or aggroReferences)
			if (!CharacterAlreadyInstanced (character.GetComponent<CharacterController>().idCharacter) && 
				board.tiles[(int)position.x, (int)position.y].content == string.Empty && 
				board.tiles[(int)position.x, (int)position.y].typeContent == string.Empty) 
			{ // This checks idCharacter of both prefab AND instance

				// The search is by prefab reference, so character must be the same asset Execute
				// collected from the script.
				while (i < board.playerCharacters.Length && !found) { // travels the list of player characters
					if (board.playerCharacters [i] == character) { // until it finds the character to be spawned
						found = true;
					} else {
						++i; // if the character is not found, continue with the list
					}
				}

				if (found) { // the character to be spawned exists
					// Tile content is written before instantiation; a tile stores the id string
					// and a type letter, "P" or "E".
					board.tiles [(int)position.x, (int)position.y].content = board.playerCharacters [i].GetComponent<CharacterController> ().idCharacter; // set the content of the tile to the character being spawned's ID
					board.tiles [(int)position.x, (int)position.y].typeContent = "P"; // set the type of the content in the tile to "P" (Player controlled Character)

					GameObject gao = (GameObject)Instantiate (board.playerCharacters [i], new Vector3 ((int)position.x * board.udW, Constantes.VALOR_EJE_Y, (int)position.y * board.udH), Quaternion.identity); // instantiate the character where it is supposed to fall
					gao.name = gao.tag = board.playerCharacters [i].GetComponent<CharacterController> ().idCharacter; // Don't forget to change the name of the instance, so that it can be referenced as done in the original game
					gao.transform.SetParent (this.transform); // we want to keep all the characters within a unique same parent

					board.tiles [(int)position.x, (int)position.y].refGaOb = gao; // set a reference to the actual character game object spawned

					board.aggroReferences.Add (gao.GetComponent<CharacterController> ()); // Keep track of every character by their Character controller (this will work for both enemies and player)
					board.activeAllies.Add (gao.GetComponent<CharacterController> ()); // Keep track of the player controlled characters by their Character controller

					gao.GetComponent<CharacterController> ().typeCharacter = "P"; // set the character type to player controlled

					// Only the first party member starts active; every other ally is spawned
					// inactive.
					if (gao.tag == GameInfo.current.currentParty.partyMembers [0]) { // if the character being set is the main character
						gao.GetComponent<CharacterMoving> ().active = true; // set it as the active character

					} else { // if not
						gao.GetComponent<CharacterMoving> ().active = false; // the character is non active by default
						// NOTE: This is the contrary of the original game, because in the orignal game the spawn management
						// is both batter and more complex than the array implemented here
					}
					// Only these three ids are linked to their StatsGameObject condition entries;
					// any other ally tag is left unlinked.
					switch (gao.tag)
					{ // the game object sets a reference to the instantiated character
						case "Galina":
							{
								StatsGameObject.current.galinaConds.actorController = gao.GetComponent<CharacterController>();
								break;
							}
						case "Stalos":
							{
								StatsGameObject.current.stalosConds.actorController = gao.GetComponent<CharacterController>();
								break;
							}
						case "Berani":
							{
								StatsGameObject.current.beraniConds.actorController = gao.GetComponent<CharacterController>();
								break;
							}
					}

					board.numAlly++;// continue counting the number of characters (also in-original-game usage)
				}
			}
		} 

        else if(character.GetComponent<CharacterController>().typeCharacter == "E" && 
			board.tiles[(int)position.x, (int)position.y].content == string.Empty && 
			board.tiles[(int)position.x, (int)position.y].typeContent == string.Empty)
        { // if the character is an enemy
			
            while (i < board.enemyCharacters.Length && !found)
            { // travels the list of enemies
                if (board.enemyCharacters[i] == character)
                { // until it finds the character to be spawned
                    found = true;
                }
                else
                {
                    ++i;// if the character is not found, continue with the list
                }
            }

            if (found)
            {// the character to be spawned exists

                board.tiles[(int)position.x, (int)position.y].content = board.enemyCharacters[i].GetComponent<CharacterController>().idCharacter; // set the content of the tile to the character being spawned's ID
                board.tiles[(int)position.x, (int)position.y].typeContent = "E"; // set the type of the content in the tile "E" (Enemy character)

                GameObject gao = (GameObject)Instantiate(board.enemyCharacters[i], new Vector3((int)position.x* board.udW, Constantes.VALOR_EJE_Y, (int)position.y* board.udH), Quaternion.identity);// instantiate the character where it is supposed to fall

				// Enemy instances are named by spawn order: with numEnemy at 2 this one becomes
				// "enemy2" and the next "enemy3". Script entries address enemies by this number.
				gao.name = "enemy" + board.numEnemy; // change the name of the instance, so that it can be referenced as done in the original game (apparently there is no better way to do this)
                gao.tag = board.enemyCharacters[i].GetComponent<CharacterController>().idCharacter; // change the tag of the instance also
                // Only the enemy branch applies the spawn-animation flag.
                gao.GetComponent<CharacterController>().spawnAnimation = hasSpawnAnimation; // set the spawn animation status
                gao.GetComponent<CharacterMoving>().posX = (int)position.x; // set the initial position (x tile)
                gao.GetComponent<CharacterMoving>().posY = (int)position.y; // set the initial position (y tile)
								
				gao.transform.SetParent (this.transform); // Set the parentship
				board.tiles [(int)position.x, (int)position.y].indexX = (int)position.x; // add the index x to the tile where the character is is
				board.tiles [(int)position.x, (int)position.y].indexY = (int)position.y; // add the index y to the tile where the character is is
				board.tiles [(int)position.x, (int)position.y].refGaOb = gao; // set a reference to the actual character game object spawned

				board.aggroReferences.Add (gao.GetComponent<CharacterController> ()); // Keep track of every character by their Character controller (this will work for both enemies and player)
				board.activeEnemies.Add (gao.GetComponent<CharacterController> ()); // Keep track of the enemies by their Character controller

				gao.GetComponent<CharacterController> ().typeCharacter = "E"; // set the character type to enemy character

                if (gao.tag == GameInfo.current.currentParty.partyMembers[0])
                { // if the character is the main character
					gao.GetComponent<CharacterMoving>().active = true;  // set it as the active character (this means control over them is set and they should behave as player controlled characters)
					// (Even when they are not. Remember that by default active is set to true only on the initial character)
					// therefore make sure not to spawn an enemy with a player character tag
                }
                else
                { // if not
                    gao.GetComponent<CharacterMoving>().active = false;  // the character is non active by default
                }
                board.numEnemy++;// continue counting the enemies also
            }
        }
    }

    /// <summary>
    /// Specific action type: Damage
    /// </summary>
    /// <param name="character">Character to whom the damage is going to be applied</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="ammount">ammount damage to apply</param>
    private void Damage(string character, int enemyNumber, float ammount)
    {
        CharacterController cc = GetCharacter(character, enemyNumber); // the logic to reference the apropriate character
		if (cc != null)
		{ // if the character exists
			cc.modifyHealth(ammount, null, false, null); // apply damage (according to the damage formulae within the main game)
		}
    }

    /// <summary>
    /// Specific action type: SetHealth
    /// </summary>
    /// <param name="character">Character to whom the health should be set to</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="ammount">ammount damage to set to the character</param>
    private void SetHealth(string character, int enemyNumber, float ammount)
    {
        CharacterController cc = GetCharacter(character, enemyNumber); // the logic to reference the apropriate character
		if (cc != null)
		{ // if the character exists
			cc.stats.hp = ammount; // set health
		}
    }

    /// <summary>
    /// Specific action type: ControlledCharacter
    /// </summary>
    /// <param name="character">Character to take control over</param>
    private void SetControlOn(string character)
    {
        // At most three changeAlly calls are made. If character is not first after the third call,
        // control stays on whoever is first then.
        int j = 0; // this forces the controller to perform a max of 3 iterations, which is the size of the characters
		// this loop does not have another choice

        if (GameInfo.current.currentParty.partyMembers[0] != character)
        { // while the first character (the one who has control over) is different to the one being set as control

            while (GameInfo.current.currentParty.partyMembers[0] != character && j < 3)
            { // continue loop over the character switch
                board.changeAlly();//This is the actual function to change character (the same as the button)
                j++;
            }
        }
    }

    /// <summary>
    /// Specific action type: ShowDialogue
    /// </summary>
    /// <param name="td">Dialogue to be shown to the player</param>
    private void ShowDialogue(TutorialDialogue td)
    {
        // The entry stays blocked until ShowBubble finishes; only that coroutine clears waiting.
        waiting = true; // you can't disturb the speeker or he/she might get mad
        waiter = StartCoroutine(ShowBubble(td)); // show the dialogue
    }

    /// <summary>
    /// Corutine to show the dialogue. Actually in charge of spawning and deleting the dialogue bubble of the speeker with dialogue
    /// </summary>
    /// <param name="td">Dialogue reference to display on screen</param>
    /// <returns>Coroutine</returns>
    public IEnumerator ShowBubble(TutorialDialogue td)
    {
        // td.lines must hold at least one line, since the first is shown without a count check.
        // Each button press advances one line and the press on the last line closes the bubble, so
        // three lines need three presses.
        int lineIndex = 0; // the dialogues is written in lines of mostly less than 52 characters per line. This index says in which
        // line are we in for the dialogue being displayed

        // Instantiate the dialogue bubble (this is a prefab)
        GameObject bubbleInstance = (GameObject)Instantiate(Resources.Load("TutorialBubbleCanvas"));

        // This function will display the first dialogue line and place the bubble position and rotation
        ShowDialogueLine(td, bubbleInstance, lineIndex);

        bool showed = true; //A flag to keep the dialogue as displayed on screen

        while (showed)
        { // while the flag is true

            if (InputController.current.playerInput.worldAction.buttonDown)
            {// whenever the player hits a given button

                if (lineIndex + 1 < td.lines.Count)
                {// wether there is more lines to display

                    lineIndex++; // continue switching lines until the last one

                    ShowDialogueLine(td, bubbleInstance, lineIndex); // show the line

                }
                else
                {// when no more line left, hide the instance
                    showed = false;
                }
            }
            // Input is polled once per frame.
            yield return null;
        }

        //Destroy bubble (as is the end of the dialogue)
        Destroy(bubbleInstance);
        // This releases the script. If EndTutorial stops this coroutine first, neither this line
        // nor the Destroy above runs.
        waiting = false; // release the waiting
    }
    /// <summary>
    /// This function puts the current line to display on screen
    /// </summary>
    /// <param name="td">Dialogue to be displayed</param>
    /// <param name="bubble">Actual instance of the bubble where the dialogue is being displayed</param>
    /// <param name="lineIndex">Which line of the dialogue is the one we are using right now</param>
    private void ShowDialogueLine(TutorialDialogue td, GameObject bubble, int lineIndex)
    {
        // Let's know who is talking at the moment
        Transform character = board.gameObject.transform.Find(td.lines[lineIndex].talker); // we need to know who's head are we going to put the speeker next to

        // The bubble follows the camera target, not the speaking character. It is placed 5 units
        // above the target and its rotation is reset on each line.
        bubble.transform.position = MainCameraController.mainCam.GetComponent<BattleCam>().target.position + Vector3.up * 5f; // the bubble is actually above the camera target
        bubble.transform.rotation = Quaternion.identity;

        // Set some reference to the text apropriate according to the game language
        Text txt = bubble.transform.Find("Text").GetComponent<Text>();

        // the text is set according to the game language
        if (InterfaceInfo.current.languaje == InterfaceInfo.Lang.ENG)
        {
            txt.text = td.lines[lineIndex].textENG;
        }
        else if (InterfaceInfo.current.languaje == InterfaceInfo.Lang.SPA)
        {
            txt.text = td.lines[lineIndex].textSPA;
        }
        else
        {
            // Any language other than ENG or SPA falls back to textJAP.
            txt.text = td.lines[lineIndex].textJAP;
        }

        Text ownerName = txt.transform.parent.Find("Name").GetComponent<Text>(); // and to which character is saying so in the bubble (just below the text is the speeker name)
        // A talker not listed here leaves the name text as it was, so it shows the previous line's
        // speaker or the prefab's default.
        switch (td.lines[lineIndex].talker)
        {
            case "Galina":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_GAL");
                    break;
                }
            case "Stalos":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_STA");
                    break;
                }
            case "Berani":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_BER");
                    break;
                }
            case "Ardalia":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_ARD");
                    break;
                }
            case "Lorunc":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_LOR");
                    break;
                }
            case "Rory":
                {
                    ownerName.text = LocalizedText.LocalizeCode("PJ_ROR");
                    break;
                }
        }

        ShowCharacterImage sci = txt.transform.parent.Find("CharacterImage").GetComponent<ShowCharacterImage>(); // this function decides wether to put ther portrait at the lefthand side or at the righthand side of the bubble. Also decides
		// if the character should appear as "tagged" (some styling for a given character type)
        sci.ShowTalkerImage(td.lines[lineIndex].talker);
    }

    /// <summary>
    /// Specific action type: ShowPopup
    /// </summary>
    /// <param name="locText">Reference to the text inside the popup</param>
    /// <param name="buttonToShow">Reference to the action to complete in order to remove the popup automatically</param>
    private void ShowPopup(string locText, InputController.InputButtonType buttonToShow)
    {
        // Each ShowPopup entry toggles: the first shows the popup and the next hides it whatever
        // its text, so entries must come in pairs. Showing a popup does not block the script.
        if (popupShown)
        { // while the popup is being shown
            popupShown = false;
            TutorialMessage.HideMessage(); // hide the pop up
        }
        else
        {
            popupShown = true;
            TutorialMessage.ShowTutorialMessage(locText, buttonToShow, true); // display a pop up message. true is a mandatory parameter
        }
    }

    /// <summary>
    /// Specific action type: Enabled
    /// </summary>
    /// <param name="action">Player controlled character action (from the set specified within the actions enum)</param>
    private void EnableAction(TutorialCharacterActions action, int extraValue)
    {
        // Enabling attack also sets attackOnlyFront from the entry value: 1 restricts attacks to
        // the front and any other value clears it. kill and none change nothing.
        switch (action)
        {
            case TutorialCharacterActions.attack:
            {
                    attackEnabled = true;
                    if (extraValue == 1)
                    {
                        attackOnlyFront = true;
                    }
                    else
                    {
                        attackOnlyFront = false;
                    }
                    break;
            }
            case TutorialCharacterActions.battleItems:
            {
                battleItemsEnabled = true;
                break;
            }
            case TutorialCharacterActions.changeCharacter:
            {
                changeCharacterEnabled = true;
                break;
            }
            case TutorialCharacterActions.guard:
            {
                guardEnabled = true;
                break;
            }
            case TutorialCharacterActions.movement:
            {
                movementEnabled = true;
                break;
            }
            case TutorialCharacterActions.skills:
            {
                skillsEnabled = true;
                break;
            }
            case TutorialCharacterActions.switchDirection:
            {
                switchDirectionEnabled = true;
                break;
            }
            case TutorialCharacterActions.basicAction_A:
            {
                basicAction_A_Enabled = true;
               break;
            }
            case TutorialCharacterActions.basicAction_B:
            {
                basicAction_B_Enabled = true;
                break;
            }
            case TutorialCharacterActions.basicAction_C:
            {
                basicAction_C_Enabled = true;
                break;
            }
            // all leaves attackOnlyFront as it was.
            case TutorialCharacterActions.all:
            {
                switchDirectionEnabled = attackEnabled = battleItemsEnabled = changeCharacterEnabled = guardEnabled = movementEnabled = skillsEnabled = true;
                basicAction_A_Enabled = true;
                basicAction_B_Enabled = true;
                basicAction_C_Enabled = true;
                break;
            }
        }
    }

    /// <summary>
    /// Specific action type: Disable
    /// </summary>
    /// <param name="action">Player controlled character action (from the set specified within the actions enum)</param>
    private void DisableAction(TutorialCharacterActions action)
    {
        switch (action)
        {
            case TutorialCharacterActions.attack:
                {
                    attackEnabled = false;
                    attackOnlyFront = false;
                    break;
                }
            case TutorialCharacterActions.battleItems:
                {
                    battleItemsEnabled = false;
                    break;
                }
            case TutorialCharacterActions.changeCharacter:
                {
                    changeCharacterEnabled = false;
                    break;
                }
            case TutorialCharacterActions.guard:
                {
                    guardEnabled = false;
                    break;
                }
            case TutorialCharacterActions.movement:
                {
                    movementEnabled = false;
                    break;
                }
            case TutorialCharacterActions.skills:
                {
                    skillsEnabled = false;
                    break;
                }
            case TutorialCharacterActions.switchDirection:
                {
                    switchDirectionEnabled = false;
                    break;
                }
            case TutorialCharacterActions.basicAction_A:
                {
                    basicAction_A_Enabled = false;
                    break;
                }
            case TutorialCharacterActions.basicAction_B:
                {
                    basicAction_B_Enabled = false;
                    break;
                }
            case TutorialCharacterActions.basicAction_C:
                {
                    basicAction_C_Enabled = false;
                    break;
                }
            case TutorialCharacterActions.all:
                {
                    // Disabling attack, alone or through all, also clears attackOnlyFront.
                    switchDirectionEnabled = attackEnabled = attackOnlyFront = battleItemsEnabled = changeCharacterEnabled = guardEnabled = movementEnabled = skillsEnabled = false;
                    basicAction_A_Enabled = false;
                    basicAction_B_Enabled = false;
                    basicAction_C_Enabled = false;
                    break;
                }
        }
    }

    /// <summary>
    /// Specific action type: LookAt
    /// </summary>
    /// <param name="character">Player controlled character or enemy character to make to look at a given direction</param>
    /// <param name="characterNumber">Number of the character if this is an enemy</param>
    /// <param name="target">Position where the character should look at</param>
    private void LookAt(GameObject character, int characterNumber, Vector2 target)
    {
        CharacterController cc = null;

        // Let's check out who is going to look at the target
        if (character.GetComponent<CharacterController>().typeCharacter == "P")
        { // player controlled character 
            // Players are found by idCharacter, enemies by "enemy" + characterNumber. The first
            // non-null match in aggroReferences wins.
            for (int i = 0; i < board.aggroReferences.Count && cc == null; i++)
            { // start going over the active characters for the player

                if (board.aggroReferences[i] != null && board.aggroReferences[i].idCharacter == character.GetComponent<CharacterController>().idCharacter)
                { // if any of the active characters for the player match the character we are searching for
                    cc = board.aggroReferences[i];  // this is our beloved character
                }
            }
        }
        else
        { // enemy character
            for (int i = 0; i < board.aggroReferences.Count && cc == null; i++)
            {// travels the enemies list (here is were the search number is used)
                if (board.aggroReferences[i] != null && board.aggroReferences[i].idCharacter == "enemy" + characterNumber)
                {
                    cc = board.aggroReferences[i]; // this is our beloved enemy
                }
            }
        }

        if (cc != null)
        {
            // if the position of the character is inconvenient, flip the character
            if ((cc.moving.posX < target.x && !cc.moving.facingRight) || (cc.moving.posX > target.x && cc.moving.facingRight))
            {
                cc.flipCharacter();
            }
        }
    }

    /// <summary>
    /// Specific action type: Move
    /// </summary>
    /// <param name="character">Player controlled character or enemy character to be moved to a given target</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="target">Where the character should go</param>
    private void Move(string character, int enemyNumber, Vector2 target)
    {

        CharacterController cc = GetCharacter(character, enemyNumber); // this just references which is the character we are looking for

        if (cc != null)
        { // if the character exists
            // Arrival is not awaited here; a following WaitAction movement entry does that.
            cc.Move(target, enemyNumber, this); // we serve the callback to avoid issues while waiting by any of the actions/clicks
        }
    }

    /// <summary>
    /// Specific action type: PerformAction
    /// </summary>
    /// <param name="actor">Player controlled character or enemy character to be of the action</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="action">(Player supported) Character action</param>
    private void PerformAction(CharacterController actor, int enemyNumber, TutorialCharacterActions action)
    {
        // The actor is resolved from the script prefab's id. For enemies that id falls through to
        // the "enemy" + enemyNumber lookup.
        CharacterController cc = GetCharacter(actor.idCharacter, enemyNumber);// this just references which is the character we are looking for
		if (cc != null)
		{ // if the character exists
			switch (action)
			{
				case TutorialCharacterActions.attack:
					{
						cc.Attack(enemyNumber, this); // we serve the callback to avoid issues while waiting by any of the actions/clicks
						break;
					}
				case TutorialCharacterActions.guard:
					{
						// Guard entries toggle: a character already guarding stops guarding.
						if (cc.moving.covering)
						{ // if the character is currently guarding
							cc.StopGuard(enemyNumber, this); // serve the callback to avoid issues while waiting by any of the actions/clicks
						}
						else
						{ // if not
							cc.Guard(enemyNumber, this); // serve the callback to avoid issues while waiting by any of the actions/clicks
						}
						break;
					}
				// Skills entries have no effect.
				case TutorialCharacterActions.skills:
					{
						break;
					}
			}
		}
    }

    /// <summary>
    /// Specific action type: markTile
    /// </summary>
    /// <param name="target">Tile to mark within the game</param>
    private void MarkTile(Vector2 target)
    {
        // This keeps at most one marker coroutine per tile; marking the same tile again restarts
        // it.
        StopMarkingTile(target); // allways stop marking the actual tile, just in case someone else was marking it
        tilesBeingMarked[(int)target.x, (int)target.y] = StartCoroutine(TileMarker(target)); // start a coroutine to continously mark the tile
    }

    /// <summary>
    /// Auxiliary function for disabling all coroutines related to a given tile
    /// </summary>
    /// <param name="target">Tile from which the markings should be stopped</param>
    private void StopMarkingTile(Vector2 target)
    {
        if (tilesBeingMarked[(int)target.x, (int)target.y] != null)
        {//if there is something being marked, stop marking it.
            StopCoroutine(tilesBeingMarked[(int)target.x, (int)target.y]);
        }
    }

    /// <summary>
    /// Coroutine that effectively marks a given tile
    /// </summary>
    /// <param name="target">Position of the tile to mark</param>
    /// <returns>Coroutine</returns>
    private IEnumerator TileMarker(Vector2 target)
    {
        // Runs until stopped by StopMarkingTile, a movement wait reaching this tile, or
        // EndTutorial. The first mark appears only after more than one second, then about once per
        // second: started at t=10, it marks near t=11 and t=12.
        float currentTime = Time.time;
        float lastMark = Time.time;
        bool end = false;
        while (!end)
        {

            if (currentTime - lastMark > 1.0f)
            { // if the mark is displayed for more than 1 second
                board.signArea((int)target.x, (int)target.y, 1.0f, 0); // draw image in the tile just over the tile

                lastMark = Time.time;
                currentTime = Time.time;
            }
            else
            {
                currentTime = Time.time;
            }
            yield return null;

        }
    }

    /// <summary>
    /// Specific action type: End
    /// </summary>
    private void EndTutorial()
    {
        if (waiter != null)
        { // if there is a waiting coroutine
            StopCoroutine(waiter); // stop it
        }
        // This also ends every tile marker and an open dialogue coroutine.
        StopAllCoroutines(); // stop all coroutines related to the tutorial

        // Requires a sibling named "BattleController" under the board's parent with a
        // TutorialBattleController on it.
        board.transform.parent.Find("BattleController").GetComponent<TutorialBattleController>().tutorialVictory = true; // give the victory to anyone (in order to end the battle)
    }

    /// <summary>
    /// Specific action type: WaitTime
    /// </summary>
    /// <param name="time">Time in SECONDS to wait</param>
    /// <returns>Coroutine</returns>
    private IEnumerator WaitTime(float time)
    {
        // Counts scaled frame time, so Time.timeScale stretches the wait; 2 seconds at 60 fps is
        // about 120 frames. A time of zero or less releases in the same frame it started.
        float currentTime = 0.0f;
        waiting = true;
        while (currentTime < time)
        { // while total waiting time has not expired
            currentTime += Time.deltaTime; // wait until the last frame concludes
            yield return null;
        }
        waiting = false; // release the waiting so it can officially continue

    }

    /// <summary>
    /// One of the two (here is WaitAction) Specific action types: WaitAction
    /// This is a wait action coroutine version implementation. As the actor's name is provided, a position to reference is also provided
    /// This coroutine waits for a given actor's character to arrive at a given tile
    /// </summary>
    /// <param name="character">Player controlled character or enemy to be waited until it concludes the action (reaching a given tile)</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="targetTile">Position of the tile where the character should reach</param>
    /// <returns></returns>
    private IEnumerator WaitAction(string character, int enemyNumber, Vector2 targetTile)
    {
        // Here there is mostly redundant code because we can provide two different type of references for waiting for an action to be completed
        // The one at the top always acts as an index, however the second parameter of the constructor provides another utility. Read the comments in the top again

        waiting = true; // activate the waiting so the controller won't be disturbed while the character is still performing actions
        bool done = false;
        int tries = 0; // counter for the times the script tries to get a character with a given name


        // Position is compared exactly against the float target, so target coordinates should be
        // whole tile indices.
        CharacterController pj = GetCharacter(character, enemyNumber); // this is the same as described above.

        while (!done)
        { // while there is no reference back (the script might go faster on checking if the character action has finished)

            if (pj == null)
            {
                pj = GetCharacter(character, enemyNumber);

                // Gives up after seven retries (tries 0 to 6), about seven frames. It then logs an
                // error and releases the wait anyway.
                if (tries > 5)
                {
                    Debug.LogError("Something is wrong trying to find character while waiting for him/her to move");
                    break;
                }
                tries++;
            }
            else if (pj.moving.posX == targetTile.x && pj.moving.posY == targetTile.y)
            {
                break;
            }
            yield return null;

        }

        // also make sure that the tile will no longer be marked (see WaitAction below)
        if (tilesBeingMarked[(int)targetTile.x, (int)targetTile.y] != null)
        {//if there is the last tile that is being marked, give it for not marked.
            // Arrival clears a marker on the destination tile, so a MarkTile on that tile followed
            // by this wait needs no separate unmark step.
            StopCoroutine(tilesBeingMarked[(int)targetTile.x, (int)targetTile.y]);
        }

        waiting = false;
        waiter = null;
    }

    /// <summary>
    /// Coroutine for wating a character with and death animation to finish its funeral
    /// </summary>
    /// <param name="character">Character instance of the dead dude</param>
    /// <param name="enemyNumber">ID of the character if is an enemy</param>
    /// <returns>Coroutine</returns>
    private IEnumerator WaitAction(CharacterController character, int enemyNumber)
    {
        waiting = true; // activate the waiting so the controller won't be disturbed while the character is still performing actions
        bool done = false;
        int tries = 0; // counter for the times the script tries to get a character with a given name

        string target=string.Empty;

        // Enemies are looked up as "enemy" + enemyNumber, players by id. The same seven-retry
        // limit applies, and the wait releases once moving.death is set.
        if (character.typeCharacter == "E")
        {
            target = "enemy";
        }
        else
        {
            target=character.idCharacter;
        }


        CharacterController pj = GetCharacter(target, enemyNumber); // in order to wait for a character doing something, first thing to do is get a reference to it

        while (!done)
        { // while there is no reference back (the script might go faster on checking if the character action has finished)

            if (pj == null)
            {
                pj = GetCharacter(target, enemyNumber);
                if (tries > 5)
                {
                    UnityEngine.Debug.LogError("Something is wrong trying to find character while waiting for him/her to be dead");
                    break;
                }
                tries++;
            }
            else if (pj.moving.death)
            {
                break;
            }
            yield return null;

        }

        waiting = false;
        waiter = null;
    }

    /// <summary>
    /// The other one (here is WaitAction) Specific action types: WaitAction
    /// This is a wait action coroutine version implementation.
    /// This coroutine waits for a given character and a specific action associated to him/her to finish
    /// </summary>
    /// <param name="character">Player controlled character or enemy to be waited until it concludes the action</param>
    /// <param name="enemyNumber">Number of the character if this is an enemy</param>
    /// <param name="action">(Player supported character) Action to be concluded</param>
    /// <returns>Coroutine</returns>
    private IEnumerator WaitAction(CharacterController character, int enemyNumber, TutorialCharacterActions action)
    { // this only works for totally player controlled characters
        waiting = true; // activate the waiting so the controller won't be disturbed while the character is still performing actions
        bool done = false;

        while (!done)
        { // while there is no reference back (the script might go faster on checking if the character action has finished)

            // lastActionExecuted persists until a wait consumes it, so an action reported before
            // this wait started also satisfies it.
            if (action == lastActionExecuted)
            { // first, check if the last action executed by anyone is actually the action we want to wait for

                // A null character, as used for changeCharacter, accepts the action from any
                // actor. The values are still reset so the same report cannot release a later
                // wait.
                if (character == null)
                { // if there is no reference character attached, it means the tutorial is performing an action potentially talking about anyone that has called
                    // for checking if the character isn't null, this function must be called before checking who executed the action (see next if comparation)
                    lastActionExecuted = TutorialCharacterActions.none;
                    lastExecuter = string.Empty;
                    break;
                }
                // Compared against the idCharacter of the prefab referenced in the script, so the
                // reported actor string must use that same id. enemyNumber plays no part in this
                // overload.
                if (character.idCharacter == lastExecuter)
                { // if the action was executed by the same player who needs to execute it for continuing the tutorial
                    
                    //Reset the flags to avoid misdetects
                    lastActionExecuted = TutorialCharacterActions.none;
                    lastExecuter = string.Empty;

                    // Release the waiting
                    break;
                }
            }

            yield return null;

        }

        waiting = false;
        waiter = null;
    }

    /// <summary>
    /// Auxiliary function for checking if a given character with his/her id name, is already instanced (a character instance may not correspond with the actual gameobject)
    /// </summary>
    /// <param name="name">Character ID name to search</param>
    /// <returns>true if exists, false if not</returns>
    private bool CharacterAlreadyInstanced(string name)
    {
        // Matches any live controller, ally or enemy, whose idCharacter equals name; null entries
        // are skipped.
        bool found = false;
        for(int i = 0; i < board.aggroReferences.Count && found == false; i++)
        {
            if(board.aggroReferences[i] != null)
            {
                found=board.aggroReferences[i].idCharacter == name;
            }
        }
        return found;
    }

    /// <summary>
    /// Auxiliary function for getting a character Controller. The idea is to provide a common logic for finding the pj or enemy character referenced in the tutorial
    /// The logic may vary accordingly. For instance, for Galina is just GameInfo.current.currentParty.partyMembers[0], and for berani and Stalos up to 2. On the other hand, enemies
    /// always instance "enemy + their instancedNumber"
    /// </summary>
    /// <param name="id">Character ID name or ID name of the enemy</param>
    /// <param name="number">If the character is an enemy, this must be the number instanced by the battle controller</param>
    /// <returns>A character controller corresponding to the character searched by both name (if the controller is player controlled), or id name + number if it's an enemy</returns>
    private CharacterController GetCharacter(string id, int number)
    {
        // Only "Galina", "Stalos" and "Berani" are matched by name. Any other id, including
        // "enemy" or an enemy's own idCharacter, is resolved purely by idCharacter == "enemy" +
        // number. For example, id "enemy" with number 3 finds the controller whose idCharacter is
        // "enemy3". Returns the first match in aggroReferences, or null.
        int i = 0;
        CharacterController cc = null; // the character to be returned
        while (i < board.aggroReferences.Count && cc == null)
        { // while there is more character controllers and while no character has been found

            if (board.aggroReferences[i] != null)
            { // if the character controller is not null (all characters have their reference attached)
                if (id == "Galina" || id == "Stalos" || id == "Berani")
                { // a player controlled character has been specified
                    if (board.aggroReferences[i].idCharacter == id)
                    { // if the idCharacter of the Character controller is the character we are looking for
                        cc = board.aggroReferences[i]; // we have found him/her
                        // continue skips the increment, but the loop condition then ends the loop
                        // since cc is set.
                        continue;
                    }
                }
                // Also reached for a named character when this entry's id did not match it.
                if (board.aggroReferences[i].idCharacter == "enemy" + number)
                { // if the character is an enemy, and the id of the enemy is correct according to the instance
                    cc = board.aggroReferences[i];
                }
            }
            ++i;

        }

        return cc;
    }

    /// <summary>
    /// Bridge function to let the BoardCotroller know if an action is allowed to be performed (because characters can have many states that disable certain actions) along with this tutorial type,
	/// everything is being disabled by default.
    /// </summary>
    /// <param name="action">An actor action (supported by the tutorial action list) to perform</param>
    /// <returns></returns>
    public bool IsActionEnabled(TutorialCharacterActions action)
    {
        // kill, all and none always report false.
        bool state = false; // by default the action is always disabled
        switch (action)
        {
            case TutorialCharacterActions.attack:
                {
                    state = attackEnabled;
                    break;
                }
            case TutorialCharacterActions.battleItems:
                {
                    state = battleItemsEnabled;
                    break;
                }
            case TutorialCharacterActions.changeCharacter:
                {
                    state = changeCharacterEnabled;
                    break;
                }
            case TutorialCharacterActions.guard:
                {
                    state = guardEnabled;
                    break;
                }
            case TutorialCharacterActions.movement:
                {
                    state = movementEnabled;
                    break;
                }
            case TutorialCharacterActions.skills:
                {
                    state = skillsEnabled;
                    break;
                }
            case TutorialCharacterActions.switchDirection:
                {
                    state = switchDirectionEnabled;
                    break;
                }
            case TutorialCharacterActions.basicAction_A:
                {
                    state = basicAction_A_Enabled;
                    break;
                }
            case TutorialCharacterActions.basicAction_B:
                {
                    state = basicAction_B_Enabled;
                    break;
                }
            case TutorialCharacterActions.basicAction_C:
                {
                    state = basicAction_C_Enabled;
                    break;
                }    
        }
        return state; // return the state of the action
    }
}
