/*
 * Reads a text asset line by line into a list of orders and runs them one per frame from Update,
 * until some wait coroutine sets the shared waiting flag. ExecuteOrder splits each line into a
 * name and a comma-separated parameter list inside parentheses, where quoted text keeps its
 * spaces. It then dispatches the order to the board, to a character, or to a new coroutine.
 * Coroutine handles are kept in four separate lists so each group can be stopped on its own.
 * Objective and condition coroutines null their own slot when done, and ObjectiveController and
 * WaitConditions watch for that. Conditions and GoBack can rewrite mainOrdersIndex, which makes
 * the script jump to another line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;
using UnityEngine.UI;

public class NewTutorialController : MonoBehaviour {
    /// <summary>
    /// Conditions a Condition coroutine can watch. GetCondition maps script names to these values,
    /// and an unknown name gives None, which no case in Condition handles, so such a condition
    /// never completes.
    /// </summary>
    public enum TutorialCondition {
        None,
        Dead,
        LowHealth,
        RecoverTrap,
        TrapDamaged
    }

    [Header("Basic data")]
    public BoardController board;
    public TextAsset script;

    [Header("Character GameObjects")]
    public GameObject germaspora;
    public GameObject gorien;
    public GameObject quivaluin;
    public GameObject quivaluinBattle;
    public GameObject valredDummie;
    public GameObject ashraDummie;
    public GameObject odritum;
   
    
    //We need different outputs depending on flow, so the orders will be stored separated
    protected List<Coroutine> objectives = new List<Coroutine>();
    protected List<Coroutine> markedTiles = new List<Coroutine>();
    protected List<Coroutine> waiters = new List<Coroutine>();
    protected List<Coroutine> conditions = new List<Coroutine>();

    
    /// <summary>
    /// Shared by every wait coroutine and by MoveCharacter: each sets it true when it starts and
    /// false when it ends. While it is true, Update executes no orders.
    /// </summary>
    protected bool waiting = false;
    /// <summary>
    /// Handle of the running ObjectiveController. AddObjective starts a new one only while this is
    /// null, and ObjectiveController sets it back to null when it exits.
    /// </summary>
    protected Coroutine objectiveController;
    protected Coroutine conditionController;

    /// <summary>
    /// Set by ObjectiveController when every objective is done, then reset by WaitForObjectives
    /// once it has consumed it.
    /// </summary>
    protected bool allObjectivesCompleted = false;
    /// <summary>
    /// Set by Condition or ClockCondition when one finishes, then reset by WaitConditions (or
    /// GoBack).
    /// </summary>
    protected bool conditionCompleted = false;
    
    /// <summary>
    /// Every line of the asset is kept, including blank lines and '#' lines. Line indexes used by
    /// GoBack and by condition results therefore count all lines, starting at 0.
    /// </summary>
    private List<string> orders;
    /// <summary>
    /// Index of the next line Update will execute.
    /// </summary>
    protected int mainOrdersIndex = 0;
    /// <summary>
    /// True only while WaitConditions runs. Trap conditions poll the board only while it is set.
    /// </summary>
    protected bool conditionControllerSet = false;



    /// <summary>
    /// Character names passed to ShowPopup, kept so the popups can be hidden later. A name shown
    /// twice appears twice.
    /// </summary>
    protected List<string> popupsShown = new List<string>();
    // Use this for initialization
    void Start () {
        // Update indexes this list, so it must be filled before the first Update.
        orders = ReadScript();
	}
	
	// Update is called once per frame
	void Update () {
        // At most one line runs per frame. A wait order starts its coroutine inside ExecuteOrder,
        // and that coroutine sets waiting before its first yield, so the very next frame already
        // stops. If ExecuteOrder throws, for example on a bad number, the increment is skipped and
        // the same line is retried every frame.
        if (!waiting && mainOrdersIndex < orders.Count) {
            ExecuteOrder(orders[mainOrdersIndex]);
            mainOrdersIndex++;
        }
        
    }

    /// <summary>
    /// StringReader.ReadLine splits on line breaks and returns null at the end, so every line,
    /// including empty ones, becomes one entry.
    /// </summary>
    protected List<string> ReadScript() {
        string line = string.Empty;
        List<string> orders = new List<string>();

        StringReader reader = new StringReader(script.text);

        line = reader.ReadLine();
        while (line != null) {
            orders.Add(line);
            line = reader.ReadLine();
        }
        reader.Close();

        return orders;
    }
    
    /// <summary>
    /// Parses one line and runs it. For example, the line AddDialogueLine("Gorien", "Hi there",
    /// true) gives the identifier "AddDialogueLine" and the parameters "Gorien", "Hi there" and
    /// "true". A line with no '(' gets no parameters, and any order that reads parameters[0] from
    /// it throws.
    /// </summary>
    protected void ExecuteOrder(string order) {
        string orderIdentifier = string.Empty;
        List<string> parameters = new List<string>();
        int paramIndex = -1;
        int nameControl = 0;

        // Empty lines and lines starting with '#' do nothing, but they still use up one index in
        // Update.
        if (order.Length > 0 && order[0] != '#') {
            //Interpret the order
            for (int i = 0; i < order.Length; i++) {
                //Not inside a parameters list yet
                if (paramIndex == -1) {
                    //this is the beginning of a parameters lists
                    if (order[i].Equals('(')) {
                        // The first '(' switches to parameter mode. Any later '(' outside quotes
                        // is copied into the current parameter.
                        paramIndex = 0;
                        // The first parameter starts empty, so End() yields one empty parameter
                        // rather than none.
                        parameters.Add(string.Empty);
                    }
                    //This is still the order name, we add it to the orderIdentifier
                    else {
                        // Everything before the first '(' becomes the identifier, spaces included,
                        // so "End ()" matches no case.
                        orderIdentifier += order[i];
                    }
                }
                //In a parameters list, need to control the spaces inside a string
                else {
                    //Not inside a string, whitespaces will be ignored
                    if (nameControl == 0) {
                        //Whitespaces ignored
                        if (!order[i].Equals(' ')) {
                            //End of a parameters list ignored
                            if (!order[i].Equals(')')) {
                                //End of a parameter, we increase the index and add a new string
                                if (order[i].Equals(',')) {
                                    // Each comma outside quotes starts a new parameter, so "a,,b"
                                    // gives an empty middle parameter.
                                    paramIndex++;
                                    parameters.Add(string.Empty);
                                }
                                //Start of a string
                                else if (order[i].Equals('"')) {
                                    // The opening quote itself is not copied.
                                    nameControl = 1;

                                }
                                //No special characters, then is a variable name or a number
                                else {
                                    // Spaces outside quotes are dropped, so "1 2" becomes "12".
                                    // Characters after ')' are still appended to the last
                                    // parameter.
                                    parameters[paramIndex] += order[i];
                                }
                            }
                        }
                    }
                    //We are in a string and only the scape characterof a string is of our interest
                    else {
                        // There is no escape character, so quoted text cannot contain a quote
                        // mark.
                        if (order[i].Equals('"')) {
                            nameControl = 0;
                        }
                        //The whole string will be added
                        else {
                            // Inside quotes, spaces, commas and parentheses are copied as they
                            // are.
                            parameters[paramIndex] += order[i];
                        }
                    }
                }

            }

            // Shared by the cases below, which each look up their character by the first
            // parameter.
            CharacterController character = null;
            TutorialCondition tutCondition = TutorialCondition.None;
            
            // An identifier that matches no case is silently ignored.
            switch (orderIdentifier) {
                //-------------------------------- SPAWNER FUNCTIONS -------------------------------
                //Spawns a character by name in a tile
                case "Spawn":
                    // Spawn(name, x, y). Tile coordinates are parsed with int.Parse, which throws
                    // on non-numeric text.
                    board.TutorialSpawnCharacter(parameters[0], int.Parse(parameters[1]), int.Parse(parameters[2]));
                break;

                //Spawns a character by name outside the combat, in a determinaated position and rotation vector
                case "SpawnOutside":
                    //Get the GameObject that needs to be spawned
                    GameObject spawnerCharacter = GetCharacterGameObject(parameters[0]);
                    if (spawnerCharacter != null) {
                        // SpawnOutside needs eight parameters: a name, then x, y, z for position
                        // and x, y, z, w for rotation. float.Parse follows the current culture's
                        // decimal separator.
                        Vector3 pos = new Vector3(float.Parse(parameters[1]), float.Parse(parameters[2]), float.Parse(parameters[3]));
                        // The components go straight into the Quaternion constructor without
                        // normalizing; (0, 0, 0, 1) is no rotation.
                        Quaternion rot = new Quaternion(float.Parse(parameters[4]), float.Parse(parameters[5]), float.Parse(parameters[6]), float.Parse(parameters[7]));
                       
                        // Names that GetCharacterGameObject does not know give null and are
                        // skipped.
                        board.TutorialSpawnOutside(spawnerCharacter, pos, rot);
                    }
                break;

                //Spawns a character behind another by its name and behind by Enum name
                case "SpawnBehind":
                    // SpawnBehind(name, side). The second parameter is passed to the board as a
                    // string.
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        board.TutorialSpawnBehind(character, parameters[1]);
                    }
                break;

                //-------------------------------- DIALOGUES AND INTERFACES -------------------------------
                //Add a line in the dialogue, puttign the author on top, and if the dialogue has to be paused aferwards
                case "AddDialogueLine":
                    // AddDialogueLine(author, text, pause). The third parameter must parse as a
                    // bool ("true" or "false").
                    board.ShowDialogue(parameters[0], parameters[1], bool.Parse(parameters[2]));
                break;

                //Wait a time in seconds, stops the entire script
                case "WaitTime":
                    // WaitTime(seconds) blocks the script until the time has passed.
                    waiters.Add(StartCoroutine(WaitTime(float.Parse(parameters[0]))));

                    break;

                //wait till the dialogue stops pausing 
                case "WaitDialogue":
                    // WaitDialogue blocks the script until board.tutorialPause is cleared.
                    waiters.Add(StartCoroutine(WaitPausingDialogueEnd()));

                break;

                //Wait till the objectives are completed
                case "WaitForObjectives":
                    // WaitForObjectives blocks the script until ObjectiveController reports that
                    // all objectives are done.
                    waiters.Add(StartCoroutine(WaitForObjectives()));

                break;

                //Wait till a characetr gets to a position
                case "WaitForMovement":
                    // WaitForMovement(name, x, y). If the character is not found, no waiter starts
                    // and the script goes on.
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        waiters.Add(StartCoroutine(WaitForMovement(character, int.Parse(parameters[1]), int.Parse(parameters[2]))));
                    }

                    break;

                //Wait till a condition is completed
                case "WaitCondition":
                    // WaitCondition blocks the script until one of the added conditions completes.
                    waiters.Add(StartCoroutine(WaitConditions()));
                break;

                //Stop all waiting coroutines
                case "StopWaiters":
                    // This order can only run while waiting is false, so the list mostly holds
                    // handles of waiters that have already finished. Clearing it keeps the list
                    // from growing.
                    for(int i = 0; i < waiters.Count; i++) {
                        StopCoroutine(waiters[i]);
                    }

                    waiters = new List<Coroutine>();
                break;

                //-------------------------------- UI -------------------------------
                //Show a popup above a character for a certain action
                case "ShowPopup":
                    // ShowPopup(name, text, action). The action name is mapped to a button below.
                    // An unknown action leaves none, and no popup is shown.
                    InputController.InputButtonType button = InputController.InputButtonType.none;

                    //We check the character
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        //We check the action name
                        switch (parameters[2]) {
                            case "Attack":
                                button = InputController.InputButtonType.Attack;
                            break;

                            case "Movement":
                                button = InputController.InputButtonType.Movement;
                            break;

                            case "bActionA":
                                button = InputController.InputButtonType.BasicAction_A;
                            break;

                            case "bActionB":
                                button = InputController.InputButtonType.BasicAction_B;
                            break;

                            case "bActionC":
                                button = InputController.InputButtonType.BasicAction_C;
                            break;

                            case "bItem0":
                                button = InputController.InputButtonType.BattleItems_0;
                            break;

                            case "skillA":
                                button = InputController.InputButtonType.Skill_A;
                                break;

                            case "skillB":
                                button = InputController.InputButtonType.Skill_B;
                                break;

                            case "skillC":
                                button = InputController.InputButtonType.Skill_C;
                                break;

                            case "Ultimate":
                                button = InputController.InputButtonType.Ultimate;
                                break;

                        }

                        //If the action is valid, then we launch it
                        if (button != InputController.InputButtonType.none) {
                            board.ShowPopup(character, parameters[1], button);
                            // The name is recorded so HidePopup, HideAllPopups and GoBack can hide
                            // this popup later.
                            popupsShown.Add(parameters[0]);
                        }
                    }

                break;

                //Hides the popup for a character
                case "HidePopup":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        board.HidePopup(character);
                        // List.Remove deletes only the first matching entry, so a name added twice
                        // needs two HidePopup orders.
                        popupsShown.Remove(parameters[0]);
                    }

                break;

                case "HideAllPopups":
                    // Each recorded name is looked up again, so a character that has left the
                    // active lists is passed to HidePopup as null.
                    while(popupsShown.Count > 0) {
                        board.HidePopup(GetCharacterController(popupsShown[0]));
                        popupsShown.RemoveAt(0);
                    }

                    popupsShown = new List<string>();
                break;

                //-------------------------------- OBJECTIVES -------------------------------
                //Add an objective, make a controller start to check if there are any objectives and all of them are completed
                case "AddObjective":
                    // The first AddObjective starts the shared checker, and later ones reuse it
                    // until it finishes.
                    if(objectiveController == null) {
                        objectiveController = StartCoroutine(ObjectiveController());
                    }
                    
                    // AddObjective(type, text code, character index, count). The type is the
                    // integer value of the enum, and the character index points into
                    // board.aggroReferences.
                    BoardController.TutorialObjective type = ((BoardController.TutorialObjective)int.Parse(parameters[0]));
                    string identifier = parameters[1];
                    int target = int.Parse(parameters[2]);
                    int index = int.Parse(parameters[3]);

                    // objectives.Count is read before Add, so it equals the slot this coroutine
                    // will occupy. Objective nulls that slot when it ends.
                    objectives.Add(StartCoroutine(Objective(type, identifier, target, index, objectives.Count)));
                    break;

                //-------------------------------- CHARACTER MANAGEMENT -------------------------------
                //Flip a character sprite by its name
                case "FlipCharacter":
                    character = GetCharacterController(parameters[0]);

                    // FlipCharacter needs a character that exists. Germaspora is turned by setting
                    // its Y rotation to 0 or 180 and toggling facingRight; every other character
                    // uses its own flipCharacter.
                    if(parameters[0] == "Germaspora") {
                        character.moving.facingRight = !character.moving.facingRight;

                        if (character.moving.facingRight) {
                            Quaternion newRotation2 = Quaternion.Euler(new Vector3(0f, 0f, 0));
                            character.transform.localRotation = newRotation2;

                        }

                        else {
                            Quaternion newRotation = Quaternion.Euler(new Vector3(0f, 180, 0));
                            character.transform.localRotation = newRotation;
                        }

                    } else {
                        character.flipCharacter();
                    }

                    break;

                    //Kill a character by name
                case "Kill":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        // Only hp is set to zero; nothing else is called here.
                        character.stats.hp = 0f;
                    }

                break;

                //Makes a dummie attack, only for dummies
                case "DummieAttack":
                    // Only the two dummy names are accepted, because the found controller is cast
                    // to DummieController.
                    if (parameters[0] == "ValredDummie" || parameters[0] == "AshraDummie") {
                        character = GetCharacterController(parameters[0]);
                        if (character != null) {
                            DummieController dummie = ((DummieController)character);
                            dummie.ExecuteAttack();
                        }
                    }
                break;

                //-------------------------------- TILE MANAGEMEN -------------------------------
                //Mark a specific tile with the blue sign
                case "MarkTile":
                    // MarkTile(x, y). Invalid tiles are ignored. A valid mark keeps repeating
                    // until UnmarkTiles or GoBack stops it.
                    int tileX = int.Parse(parameters[0]);
                    int tileY = int.Parse(parameters[1]);

                    if (board.ValidTile(tileX, tileY)) {
                        markedTiles.Add(StartCoroutine(MarkTile(tileX, tileY)));
                    }

                    break;

                //Unmark the tiles in the board
                case "UnmarkTiles":
                    // Stopping the MarkTile coroutines ends the repeated signs.
                    for (int i = 0; i < markedTiles.Count; i++) {
                        StopCoroutine(markedTiles[i]);
                    }

                    markedTiles = new List<Coroutine>();
                break;

                //-------------------------------- AI CONTROL -------------------------------
                //Sets the normal mode of the dummies
                case "DummieNormalMode":
                    // DummieNormalMode(bool) sets the flag on every dummy in aggroReferences.
                    // GoBack sets it back to false.
                    for (int i = 0; i < board.aggroReferences.Count; i++) {
                        if (board.aggroReferences[i].tag == "ValredDummie" || board.aggroReferences[i].tag == "AshraDummie") {
                            ((DummieController)board.aggroReferences[i]).normalMode = bool.Parse(parameters[0]);
                        }
                    }
                break;

               
                //-------------------------------- CONDITIONS CONTROL -------------------------------

                //Add a condition to the conditions lists
                case "AddCondition":
                    // AddCondition(name, condition, result). A result of -1 only signals
                    // completion; any other value becomes the next line to run. The character may
                    // be null, and Dead treats a null character as completed.
                    character = GetCharacterController(parameters[0]);
                    tutCondition = GetCondition(parameters[1]);

                    conditions.Add(StartCoroutine(Condition(character, tutCondition, int.Parse(parameters[2]), conditions.Count)));
                break;

                case "AddClockCondition":
                    // AddClockCondition(minutes, seconds, result). The result has the same meaning
                    // as in AddCondition.
                    conditions.Add(StartCoroutine(ClockCondition(int.Parse(parameters[0]), int.Parse(parameters[1]), int.Parse(parameters[2]), conditions.Count)));
                break;

                //-------------------------------- MANAGEMENT -------------------------------
                //Ends the tutorial
                case "End":
                    // End sets the victory flag on board.GCP.
                    board.GCP.victory = true;
                break;

                //Resets everthing (restarts)
                case "GoBack":
                    // GoBack(line) resets the fight and jumps. Because Update increments
                    // afterwards, execution resumes at line + 1.
                    GoBack(int.Parse(parameters[0]));
                break;

                //Pause the game
                case "Pause":
                    // Pause(bool) sets the flag that WaitPausingDialogueEnd waits on.
                    board.tutorialPause = bool.Parse(parameters[0]);
                break;

                //-------------------------------- ANIMATION CONTROL -------------------------------
                //Starts an skill for an enemy by index
                case "UseEnemySkill":
                    // UseEnemySkill(name, skill). The casts below assume each name belongs to the
                    // matching controller type.
                    character = GetCharacterController(parameters[0]);

                    if (parameters[0] == "Germaspora" && parameters[1] == "Movement") {
                        ((GermasporaController)character).StartMovement(true);
                    }
                    else if (parameters[0] == "Odritum" && parameters[1] == "DefAura") {
                        ((OdritumController)character).ChangeAura(2);
                    }

                    else if(parameters[0] == "Quivaluin") {
                        if (parameters[1] == "7thDoor") {
                            // For Quivaluin, "7thDoor" fires an animator trigger directly; any
                            // other value is parsed as a skill index.
                            character.animador.SetTrigger("Attack2");
                        }
                        else {
                            ((QuivaluinController)character).PerformSkill(int.Parse(parameters[1]), Skill.SkillToken.Peon);
                        }
                    }
                    else {
                        if (parameters[0] == "Germaspora"){
                            ((GermasporaController)character).skillSet.usableSkill[int.Parse(parameters[1])] = true;
                        }
                        // In the fallback branch the skill is an index put into the animator's
                        // "Skill" integer. For Germaspora, the same index is first marked usable.
                        character.animador.SetInteger("Skill", int.Parse(parameters[1]));
                        
                    }
                break;

                //------------ITEM CONTROLL
                //Gives an item to the members of the party inventory
                case "GiveBattleItem":
                    // CAT_Clarity is the only item name handled; any other name does nothing.
                    switch (parameters[0]) {
                        case "CAT_Clarity":
                            InventoryItems_Variables inv = ArtisticVariablesController.current.gameObject.transform.GetComponent<InventoryItems_Variables>();

                            // The item array is searched by asset name, and the last match is
                            // kept. If nothing matches, itemIndex stays -1 and the indexing below
                            // throws.
                            int itemIndex = -1;
                            for (int i = 0; i < inv.items.Length; i++) {
                                if ("Catalyst_Claridad" == inv.items[i].name) {
                                    itemIndex = i;
                                }
                            }

                            GameInfo.current.playerInventory.AddItemToBattleItems(new Item(
                                (CatalystData)ArtisticVariablesController.current.gameObject.transform.GetComponent<InventoryItems_Variables>().items[itemIndex]));

                            // Both the keyboard and the gamepad item displays are refreshed after
                            // the item is added.
                            board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().SetKeyboardBattleItems();
                            board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().SetGamepadBattleItems();
                            break;
                    }
                
                break;

                case "ShowReaction":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        // ShowReaction(name, reaction) shows a bubble over the character's
                        // GameObject.
                        board.ShowReactionBubble(character.gameObject, parameters[1]);
                    }
                break;

                case "AddWeapon":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        // AddWeapon(name, weapon) is handled only for the Stalos tag.
                        // MorgenoTutorial maps to slot 1 and Morgeno to slot 0; any other name
                        // leaves -1, and nothing is equipped.
                        int weaponSlot = -1;
                        //Add the weapon in the slot corrresponding
                        if (character.tag == "Stalos") {
                            switch (parameters[1]) {
                                case "MorgenoTutorial":
                                    weaponSlot = 1;
                                    break;

                                case "Morgeno":
                                    weaponSlot = 0;
                                    break;

                            }

                            EquipableWeapon tutorialWeapons = ArtisticVariablesController.current.GetComponent<EquipableItems_Variables>().stalosWeapons.GetComponent<EquipableWeapon>();

                            // Equipping happens only with a known slot that lies inside the weapon
                            // array.
                            if (weaponSlot > -1 && tutorialWeapons.weapon != null && tutorialWeapons.weapon.Length > weaponSlot) {
                                character.stats.EquipWeapon(tutorialWeapons.weapon[weaponSlot]);
                            }

                        }
                    }
                break;

                //------------ CHARACTER MANIPULATION ------------
                case "ActivateAttack":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        // The attack direction follows the current facing before the Attack
                        // trigger fires.
                        if (character.moving.facingRight) {
                            character.attackDirection = InputController.InputDirection.Right;
                        } else {
                            character.attackDirection = InputController.InputDirection.Left;
                        }

                        character.animador.SetTrigger("Attack");
                    }
                break;

                case "LookAt":
                    character = GetCharacterController(parameters[0]);
                    if (character != null) {
                        CharacterController target2 = GetCharacterController(parameters[1]);
                        if (target2 != null) {
                            // LookAt flips the character only when the target is on the other
                            // side. Equal posX values cause no flip.
                            if (character.moving.facingRight) {
                                if (target2.moving.posX < character.moving.posX) {
                                    character.flipCharacter();
                                }
                            } else {
                                if (target2.moving.posX > character.moving.posX) {
                                    character.flipCharacter();
                                }
                            }
                        }
                    }

                break;

                case "Move":
                    character = GetCharacterController(parameters[0]);
                    // Move(name, x, y) is skipped if the character is already moving or the tile
                    // is invalid. MoveCharacter blocks the script until the character arrives.
                    if(character != null && !character.moving.isMoving && character.board.ValidTile(int.Parse(parameters[1]), int.Parse(parameters[2]))) {
                        waiters.Add(StartCoroutine(MoveCharacter(character, int.Parse(parameters[1]), int.Parse(parameters[2]))));
                    }

                break;

                case "SetTarget":
                    character = GetCharacterController(parameters[0]);
                    if(character != null) {
                        // If the second name is not found, the target is set to null.
                        character.moving.target = GetCharacterController(parameters[1]);
                    }
                break;

                case "EnableSkill":
                    character = GetCharacterController(parameters[0]);
                    if(character != null) {
                        // EnableSkill(name, branch) applies only to the three ally tags. It
                        // unlocks every skill in branch 0, 1 or 2; any other branch number does
                        // nothing.
                        if(character.tag == "Galina" || character.tag == "Berani" || character.tag == "Stalos") {
                            switch (int.Parse(parameters[1])) {
                                case 0:
                                    for(int i = 0; i < character.stats.tree.unlockedSkills.branch0.Length; i++) {
                                        character.stats.tree.unlockedSkills.branch0[i] = true;
                                    }
                                    break;
                                case 1:
                                    for (int i = 0; i < character.stats.tree.unlockedSkills.branch1.Length; i++) {
                                        character.stats.tree.unlockedSkills.branch1[i] = true;
                                    }
                                    break;
                                case 2:
                                    for (int i = 0; i < character.stats.tree.unlockedSkills.branch2.Length; i++) {
                                        character.stats.tree.unlockedSkills.branch2[i] = true;
                                    }
                                    break;
                            }
                        }
                    }
                break;

                case "QuivaluinAttack":
                    character = GetCharacterController("Quivaluin");
                    if(character != null) {
                        ((QuivaluinController)character).tutorialAttackMode = bool.Parse(parameters[0]);
                    }
                break;

            }
        }
    }

    
    /// <summary>
    /// Restores every aggro character, stops and clears each coroutine group, hides popups and the
    /// timer, then moves the script index. Waiting is cleared last, so Update resumes on the next
    /// frame.
    /// </summary>
    protected void GoBack(int index) {
        for (int i = 0; i < board.aggroReferences.Count; i++) {
            if (board.aggroReferences[i] != null) {
                // Dead characters are resurrected at full hp; living ones are healed to hpMax.
                if (board.aggroReferences[i].moving.death) {
                    board.aggroReferences[i].Resurrect(board.aggroReferences[i].stats.hpMax);
                }
                else {
                    board.aggroReferences[i].stats.hp = board.aggroReferences[i].stats.hpMax;
                }
            }
        }


        for (int a = 0; a < waiters.Count; a++) {
            StopCoroutine(waiters[a]);
        }
        waiters = new List<Coroutine>();
        
        for(int i = 0; i < board.aggroReferences.Count; i++) {
            if (board.aggroReferences[i].tag == "ValredDummie" || board.aggroReferences[i].tag == "AshraDummie") {
                ((DummieController)board.aggroReferences[i]).normalMode = false;
            }
        }

        // Clearing allObjectivesCompleted keeps a stale completion from releasing a later
        // WaitForObjectives.
        allObjectivesCompleted = false;
        if (objectiveController != null) {
            StopCoroutine(objectiveController);
            objectiveController = null;
        }
        // Objective coroutines are stopped before their slots are nulled, so ObjectiveController
        // would never see them as done; the controller is therefore stopped as well.
        for (int a = 0; a < objectives.Count; a++) {
            StopCoroutine(objectives[a]);
        }
        objectives = new List<Coroutine>();

        board.ResetObjectives();

        //popups
        for (int a = 0; a < popupsShown.Count; a++) {
            board.HidePopup(GetCharacterController(popupsShown[a]));
        }

        popupsShown = new List<string>(); ;

        //Marked tiles
        for (int a = 0; a < markedTiles.Count; a++) {
            StopCoroutine(markedTiles[a]);
        }
        markedTiles = new List<Coroutine>();

        conditionCompleted = false;
         conditionControllerSet = false;
        // Conditions that already finished left null slots, and those are skipped.
        for(int i = 0; i < conditions.Count; i++) {
            if(conditions[i] != null) {
                StopCoroutine(conditions[i]);
            }
        }

        if (board.battleInterfaceInstance != null) {
            board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().HideTutorialTimer();
        }

        conditions = new List<Coroutine>();
        // The timer text is cleared so a later ClockCondition starts from a blank display.
        board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().RefreshTutorialTimer(string.Empty);
        //Go back

        mainOrdersIndex = index;

        waiting = false;

    }
    //The selected tile will be marked indefinitely with a sign
    private IEnumerator MarkTile(int posX, int posY) {
        float tick = 1.5f;
        float counter = 1.5f;
        while (true) {
            if(counter >= tick) {
                counter = 0;
                board.signArea(posX, posY, 1.5f, 0);
            }
            else {
                counter += Time.deltaTime;
            }
            yield return null;
        }
    }


    //A specific character will move to an specific tile
    private IEnumerator MoveCharacter(CharacterController target, int posX, int posY) {
        // The move command is reissued every 0.5 seconds until the character stands on the tile,
        // and the script stays blocked the whole time.
        float counter = 0;
        waiting = true;
        Debug.Log("---------------- WAITING FOR MOVEMENT -------------------------- ");

        while (target.moving.posX != posX || target.moving.posY != posY) {
            if (counter <= 0) {
                target.moving.AICharacterMoveToPosition(new Vector2(posX, posY));
                counter = 0.5f;
            }
            else {
                counter -= Time.deltaTime;
            }

           
            
            yield return null;
        }

        Debug.Log("---------------- END WAITING FOR MOVEMENT -------------------------- ");

        waiting = false;
    }

    /// <summary>
    /// Setting conditionControllerSet lets trap conditions start polling. The first condition to
    /// finish sets conditionCompleted, and every remaining condition is then stopped, so only that
    /// one's result applies.
    /// </summary>
    private IEnumerator WaitConditions() {
        waiting = true;
        conditionControllerSet = true;

        Debug.Log("---------------- WAITING -------------------------- ");

        while (!conditionCompleted) {
                
            yield return null;
        }

        Debug.Log("---------------- END WAITING -------------------------- ");
        conditionCompleted = false;
        // Finished conditions left null slots, which are skipped.
        for (int i = 0; i < conditions.Count; i++) {
            if (conditions[i] != null) {
                StopCoroutine(conditions[i]);
            }
        }
        if (board.battleInterfaceInstance != null) {
            board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().HideTutorialTimer();
        }

        conditionControllerSet = false;
        conditions = new List<Coroutine>();
        waiting = false;
    }

    /// <summary>
    /// Counts down by frame time. With a time of 0 or less, waiting is set and cleared again before
    /// the first yield.
    /// </summary>
    private IEnumerator WaitTime(float time) {
        waiting = true;
        Debug.Log("---------------- WAITING -------------------------- ");
        while (time > 0) {
            time -= Time.deltaTime;
            yield return null;
        }
        Debug.Log("---------------- END WAITING -------------------------- ");
        waiting = false;

    }

    /// <summary>
    /// Waits at least 0.5 seconds, then until board.tutorialPause is false. The delay gives the
    /// dialogue order time to set the pause.
    /// </summary>
    private IEnumerator WaitPausingDialogueEnd() {
        float start = 0;
        waiting = true;

        Debug.Log("---------------- WAITING -------------------------- ");
        while (true) {
            start += Time.deltaTime;
            if (start > 0.5f && !board.tutorialPause) {
                break;
            }
            yield return null;
        }

        Debug.Log("---------------- END WAITING -------------------------- ");
        waiting = false;
    }

    /// <summary>
    /// Checks the tile every frame and has no timeout.
    /// </summary>
    private IEnumerator WaitForMovement(CharacterController target, int targetTileX, int targetTileY) {
        float start = 0;
        waiting = true;

        Debug.Log("---------------- WAITING -------------------------- ");
        while (true) {
            if(target.moving.posX == targetTileX && target.moving.posY == targetTileY) {
                break;
            }

            yield return null;
        }
        Debug.Log("---------------- END WAITING -------------------------- ");
        waiting = false;
    }

    /// <summary>
    /// Resetting the flag after it is consumed lets a later WaitForObjectives wait for a new set of
    /// objectives.
    /// </summary>
    private IEnumerator WaitForObjectives() {
        waiting = true;

        Debug.Log("---------------- WAITING -------------------------- ");
        while (!allObjectivesCompleted) {
            yield return null;
        }
        Debug.Log("---------------- END WAITING -------------------------- ");
        allObjectivesCompleted = false; ;
        waiting = false;
    }

    /// <summary>
    /// First waits until at least one objective exists, because an empty list would pass the check
    /// at once. It then checks every frame whether all slots are null. When they are, it clears the
    /// list and the board's objectives, raises allObjectivesCompleted and exits.
    /// </summary>
    private IEnumerator ObjectiveController() {
        bool haveObjectives = false;
        bool objectivesCheck = true;
        while (true) {
            if (haveObjectives) {
                objectivesCheck = true;
                for(int i = 0; i < objectives.Count; i++) {
                    // Objective sets its slot to null when it finishes, so all slots being null
                    // means every objective is done.
                    objectivesCheck = objectivesCheck && (objectives[i] == null);
                }

                if (objectivesCheck) {
                    haveObjectives = false;
                    objectives = new List<Coroutine>();
                    board.ResetObjectives();
                    break;
                }
            }
            else {
                haveObjectives = (objectives != null && objectives.Count > 0);
            }

            yield return null;
        }

        allObjectivesCompleted = true;

        objectiveController = null;
    }
    /// <summary>
    /// Finds the character by index into aggroReferences; an index out of range finishes at once
    /// with a null character. The shown text comes from InterfaceInfo's code and text arrays, and
    /// stays empty if no code matches. The board is polled every 0.5 seconds: with a count of 3, a
    /// result of 1 shows "text 1/3", and a result of 5 is clamped to 3 and finishes.
    /// </summary>
    private IEnumerator Objective(BoardController.TutorialObjective type, string objectiveText, int characterIndex, int objective, int myIndex) {
        bool done = false;
        float timer = 0.5f;
        string shownText = string.Empty;
        CharacterController character = null;

        if (characterIndex >= 0 && characterIndex < board.aggroReferences.Count) {
            character = board.aggroReferences[characterIndex];
        }
        else {
            done = true;
        }

        // For Galina with a synchronized objective, her sync is reset first, so only new progress
        // counts.
        if(character != null &&
            character.gameObject.tag == "Galina" &&
            type == BoardController.TutorialObjective.synchronyzed) {

            ((GalinaController)character).ResetGalinaSync();
        }

        for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++) {
            if (objectiveText.Equals(InterfaceInfo.current.codeArray[i])) {
                shownText = InterfaceInfo.current.textArray[i];
                break;
            }
        }

        // The board is told which character to track before the objective is added; this call is
        // made even with a null character.
        board.ControlTarget(character);

        // A count of 0 or less means the objective has no counter and completes on the first
        // positive result.
        if (objective > 0) {
            board.AddNewObjective(myIndex, shownText + " 0/" + objective);
        }
        else {
            board.AddNewObjective(myIndex, shownText);
        }

        board.ShowObjectives();

        while (!done) {

            if(timer <= 0) {
                
                timer = 0.5f;
                int result = board.ControlObjective(character, type);

                if (objective > 0) {
                    if (result >= objective) {
                        result = objective;
                        done = true;
                    }

                    board.RefreshObjective(myIndex, shownText + " " + result + "/" + objective);

                }
                else {

                    if (result > 0) {
                        Debug.Log("result = " + result);
                        done = true;
                    }
                    board.RefreshObjective(myIndex, shownText);
                }

                board.ShowObjectives();

            }
            else {
                timer -= Time.deltaTime;
            }

            yield return null;
        }

        // This extra yield makes sure the coroutine resumes only after AddObjective has added its
        // handle, so the slot exists even when done was already true at the start.
        yield return null;
        objectives[myIndex] = null;
    }

    /// <summary>
    /// Polls one condition every frame until it holds. LowHealth holds at 20% of hpMax or below:
    /// with hpMax 150, it holds once hp is 30 or less. The trap conditions first register the
    /// target with the board on one frame and then poll on the following frames, but only while
    /// WaitConditions is running.
    /// </summary>
    private IEnumerator Condition(CharacterController target, TutorialCondition condition, int result, int myIndex) {
        bool completed = false;
        bool controlSet = false;
        while (!completed) {
            
                switch (condition) {
                    case TutorialCondition.Dead :
                                if(target != null) {
                                    if(target.stats != null) {
                                        completed = target.stats.hp <= 0;
                                    }
                                    else {
                                        completed = true;
                                    }
                                } else {
                                    completed = true;
                                }
                       
                    break;

                    case TutorialCondition.LowHealth:
                        completed = target.stats.hp <= target.stats.hpMax * 0.2 ;
                        
                    break;

                    case TutorialCondition.TrapDamaged:
                        if (conditionControllerSet) {
                            if (!controlSet) {
                                board.ControlTarget(target);
                                controlSet = true;
                            }
                            else {
                                completed = board.ControlObjective(target, BoardController.TutorialObjective.trapDamaged) > 0;
                            }

                        }

                    break;

                    case TutorialCondition.RecoverTrap:
                        
                        if(conditionControllerSet) {
                            if (!controlSet) {
                                board.ControlTarget(target);
                                controlSet = true;

                            }
                            else {
                                completed = board.ControlObjective(target, BoardController.TutorialObjective.getTrap) > 0 ;

                            }

                        }

                    break;
                }
            yield return null;
        }

        // Nulling its slot lets WaitConditions and GoBack skip this finished condition.
        conditions[myIndex] = null;

        // Board objectives are reset only if this condition registered a target with
        // ControlTarget.
        if (controlSet) {
            board.ResetObjectives();
        }

        if(result == -1) {
            conditionCompleted = true;
        }
        else {
            // The jump target is written before the flag, so by the time WaitConditions clears
            // waiting, Update runs that line next.
            mainOrdersIndex = result;
            conditionCompleted = true;
        }

    }
    /// <summary>
    /// Counts down in whole seconds while a battle interface exists and shows the time as m:ss.
    /// Starting from 1 minute 5 seconds, it shows 1:04 after one second, 1:00 after five, then
    /// 0:59. It finishes when both parts reach zero, then hides the timer and signals like
    /// Condition does.
    /// </summary>
    private IEnumerator ClockCondition(int minutes, int seconds, int result, int myIndex) {
        int myMinutes = minutes;
        int mySeconds = seconds;

        float counter = 0f;

        string sSeconds = "00";

        if (board.battleInterfaceInstance != null) {

            while (myMinutes > 0 || mySeconds > 0) {
                counter += Time.deltaTime;
                // The counter is reset to 0 rather than reduced by 1, so each displayed tick takes
                // at least one full second.
                if (counter >= 1f) {
                    // Inside the loop, seconds at zero means minutes are above zero, so a minute
                    // is borrowed and the seconds become 59.
                    if (mySeconds == 0) {
                        if (myMinutes > 0) {
                            myMinutes--;
                            mySeconds = 59;
                        }
                    }
                    else {
                        mySeconds--;
                    }

                    // Values below 10 get a leading zero, so 5 shows as "05".
                    if (mySeconds < 10) {
                        sSeconds = "0" + mySeconds;
                    }
                    else {
                        sSeconds = mySeconds.ToString();
                    }

                    board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().RefreshTutorialTimer(myMinutes + ":" + sSeconds);

                    counter = 0f;
                }
                yield return null;
            }
            
        }

        board.battleInterfaceInstance.GetComponent<NewBattleInterfaceController>().HideTutorialTimer();
        conditions[myIndex] = null;

        if (result == -1) {
            conditionCompleted = true;
        }
        else {
            mainOrdersIndex = result;
            conditionCompleted = true;
        }

    }
    /// <summary>
    /// Maps a script name to the GameObject set in the inspector for SpawnOutside. Unknown names
    /// give null.
    /// </summary>
    public GameObject GetCharacterGameObject(string character) {
        switch (character) {
            case "Germaspora":
                return germaspora;

            case "Gorien":
                return gorien;

            case "Quivaluin":
                return quivaluin;

            case "QuivaluinBattle":
                return quivaluinBattle;

            case "ValredDummie":
                return valredDummie;

            case "AshraDummie":
                return ashraDummie;

            case "Odritum":
                return odritum;

            default:
                return null;
        }
    }

    /// <summary>
    /// The three ally names are searched in board.activeAllies, and every other name in
    /// board.activeEnemies, matching by tag. The first match is returned, or null if there is none.
    /// </summary>
    public CharacterController GetCharacterController(string character) {
        CharacterController result = null;
        //If is ally (because they are in other list)
        if (character == "Galina" || character == "Stalos" || character == "Berani") {
            for (int i = 0; i < board.activeAllies.Count; i++) {
                if (board.activeAllies[i].tag == character) {
                    result = board.activeAllies[i];
                    break;
                }
            }
        }
        else {
            for (int i = 0; i < board.activeEnemies.Count; i++) {
                if (board.activeEnemies[i].tag == character) {
                    result = board.activeEnemies[i];
                    break;
                }
            }
        }
        

        return result;
    }

    /// <summary>
    /// Maps a script name to a TutorialCondition. Any other text gives None.
    /// </summary>
    public TutorialCondition GetCondition(string condition) {
        switch (condition) {
            case "Dead" :
                return TutorialCondition.Dead;

            case "LowHealth":
                return TutorialCondition.LowHealth;

            case "RecoverTrap":
                return TutorialCondition.RecoverTrap;

            case "TrapDamaged":
                return TutorialCondition.TrapDamaged;
        }

        return TutorialCondition.None;
    }
}
