using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.AI;

/// <summary>
/// Overworld state: turns and walks the party between grid nodes, fires edge events and crossed
/// battles, and opens the menu and map. It also fades in a button-helper HUD after the player has
/// been idle for waitToHUD seconds.
/// </summary>
public class NodeWorldState : GameState {

    public delegate void mydelegate();
    /// <summary>
    /// Raised at the end of LoadCharacter whenever the scene is still loading; it needs at least
    /// one handler attached by then.
    /// </summary>
    public static event mydelegate CharacterLoaded;

    public delegate void otherdelegate();
    /// <summary>
    /// Raised by Init under the same condition, with the same handler rule.
    /// </summary>
    public static event otherdelegate StateLoaded;

    // ----------------------------------------------------------------

    public PCController playerController;

    BattleTransitions fadeFX; 

    int worldCharacterIndex;
    Transform stats;

    public float changeCooldown;
    /// <summary>
    /// Seconds left before the leader can change again; ChangeCharacter sets it to 1.5 and
    /// OnStateUpdate counts it down.
    /// </summary>
    float cooldown_;

    public float fadeCAM_cooldown;
    public bool fadeCAM_active;

    public float deadZone;
    public bool moving;
    public Movement mov;
    CharNodeMovement CNmov;

    public GridMap grid;

    public bool initiated;

    public bool crossBattle;

    bool canPerformActions;
    Animator fade;

    bool faiding;

    bool rotating;

    public AnimationCurve hudRotateCurve;
    public float rotationSpeed;

    public Canvas hud;
    Image hudWheel;
    Transform skillCounter;

    public float hudFadeInDuration;
    public float hudFadeOutDuration;

    public bool hudIsActive;

    Transform helpers;

    /// <summary>
    /// Time.time when the idle timer last restarted; 0 means it has not started, and the HUD then
    /// never fades in by itself.
    /// </summary>
    float startTime;

    public float waitToHUD;
    float waitingTime;

    /// <summary>
    /// True for one second after a ladder climb; ClimbLadder does nothing while it is set.
    /// </summary>
    bool ladderCooldown;

    Text helperText0, helperText1, helperText2, helperText3, helperText4;
    Image helperImage0, helperImage1, helperImage2, helperImage3, helperImage4;

    int messageIndex;
    bool conversationsLoaded;

    // Variables de seguimiento
    bool promaquinaFollowerInstantiated;
    /// <summary>
    /// These flags stop duplicate followers only within one pass over followingStrings;
    /// LoadCharacter clears them afterwards.
    /// </summary>
    bool ardaliaFollowerInstantiated;
    bool beraniFollowerInstantiated;

    // ----------------------------------------------------------------

    // Use this for initialization

    void Awake () {
        // LoadCharacter needs the dialogues and Init needs the world camera, so each waits for the
        // matching load event instead of running here.
        DialogueManager.DialoguesLoaded += LoadCharacter;
        NodeWorldCam.CameraLoaded += Init;
    }

    /// <summary>
    /// Only acts while the scene is still loading; camera loads after that are ignored.
    /// </summary>
    void Init () {
        if (!SceneController.scene.sceneLoaded) {
            if (GameInfo.current.gameState == GameInfo.GameState.World) {
                // The grayscale effect is cleared only when arriving in the World state;
                // StateLoaded is raised either way.
                fadeFX = MainCameraController.mainCam.gameObject.GetComponent<BattleTransitions>();
                fadeFX.StopGrayscaleEffect();
            }

            StateLoaded ();
        }
    }

    // Inicializamos el HUD.
    public void StartHud () {
        // El HUD se inicializa al entrar en Mundo, antes de activarse.
        Debug.Log("NodeWorldState.StartHud()");
        // The HUD must be the first child of the current state's object. It must hold Helpers,
        // with Image (0) to Image (4) each holding a Text child, and SkillCounter; a missing name
        // makes Find return null and the next call throws.
        hud = FSM.currentState.transform.GetChild(0).GetComponent<Canvas>();
        helpers = hud.transform.Find("Helpers");
        skillCounter = hud.transform.Find("SkillCounter");

        helperText0 = helpers.Find("Image (0)").Find("Text").GetComponent<Text>();
        helperText1 = helpers.Find("Image (1)").Find("Text").GetComponent<Text>();
        helperText2 = helpers.Find("Image (2)").Find("Text").GetComponent<Text>();
        helperText3 = helpers.Find("Image (3)").Find("Text").GetComponent<Text>();
        helperText4 = helpers.Find("Image (4)").Find("Text").GetComponent<Text>();

        helperImage0 = helpers.Find("Image (0)").GetComponent<Image>();
        helperImage1 = helpers.Find("Image (1)").GetComponent<Image>();
        helperImage2 = helpers.Find("Image (2)").GetComponent<Image>();
        helperImage3 = helpers.Find("Image (3)").GetComponent<Image>();
        helperImage4 = helpers.Find("Image (4)").GetComponent<Image>();

        // The canvas is switched on but every Image and Text is set to alpha 0, so nothing shows
        // until ActivateHUD fades it in.
        hud.gameObject.SetActive(true);
        SetAlpha(hud.transform, 0);

        // Starting the idle timer here makes the first helper HUD appear waitToHUD seconds after
        // entering the world.
        CheckTimeStart ();

        hudIsActive = false;
    }

    public void ActivateHUD () {
        if (!hudIsActive) {
            // Texts are localized again on every show, so a language change takes effect the next
            // time the HUD appears.
            helperText0.text = LocalizedText.LocalizeCode ("OI_G7L5");
            helperText1.text = LocalizedText.LocalizeCode ("OI_CON_BA1");
            helperText2.text = LocalizedText.LocalizeCode ("OI_CON_BB1");
            helperText3.text = LocalizedText.LocalizeCode ("OI_CON_BX1");
            helperText4.text = LocalizedText.LocalizeCode ("OI_CON_BY1");

            // Helper slots 0 to 4 map to change character, action, skill, game menu and map, in
            // the same order as the texts above.
            InputController.current.SetPopupButtonImage("HelperButton0", helperImage0.gameObject, InputController.InputButtonType.ChangeCharacter, false, true);
            InputController.current.SetPopupButtonImage("HelperButton1", helperImage1.gameObject, InputController.InputButtonType.WorldAction, false, true);
            InputController.current.SetPopupButtonImage("HelperButton2", helperImage2.gameObject, InputController.InputButtonType.WorldSkill, false, true);
            InputController.current.SetPopupButtonImage("HelperButton3", helperImage3.gameObject, InputController.InputButtonType.WorlGameMenu, false, true);
            InputController.current.SetPopupButtonImage("HelperButton4", helperImage4.gameObject, InputController.InputButtonType.WorldMap, false, true);

            // Resetting to 0 first makes every show start from fully transparent.
            SetAlpha(hud.transform, 0);
            Fade(hud.transform, true);

            hudIsActive = true;
        }
    }

    /// <summary>
    /// Restarts the idle timer even when the HUD is already hidden, so every action postpones the
    /// HUD by a full waitToHUD.
    /// </summary>
    void DeactivateHUD () {
        if (hudIsActive) {
            Fade(hud.transform, false);
            hudIsActive = false;
        }

        CheckTimeStart ();
    }
		
	public override void OnStateEnter () {
        if (!SceneController.scene.sceneLoaded) {
            StartHud();
        }

        // Cambio de BGM
        AudioController.current.BattleMixerStop();
        AudioController.current.WorldMixerPlay();

        canPerformActions = true;

        // Restored to 1 because the HUD timer and the leader cooldown read Time.time and
        // Time.deltaTime, which stand still at 0.
        Time.timeScale = 1;

        GameInfo.current.gameState = GameInfo.GameState.World;

        // Members at 0 HP or below come back with 1 HP; positive values are left alone.
        if (StatsGameObject.current.galinaStats.hp <= 0) StatsGameObject.current.galinaStats.hp = 1;
        if (StatsGameObject.current.beraniStats.hp <= 0) StatsGameObject.current.beraniStats.hp = 1;
        if (StatsGameObject.current.stalosStats.hp <= 0) StatsGameObject.current.stalosStats.hp = 1;
    }
        

    void CheckTimeStart () {
        startTime = Time.time;
    }

    void CheckTime () {
        // Example: with the timer started at 12 s and waitToHUD 5, the HUD fades in on the first
        // frame after 17 s. A HUD already showing is not refreshed.
        if (startTime > 0) {
            waitingTime = Time.time - startTime;

            if (waitingTime > waitToHUD && !hudIsActive) {
                ActivateHUD ();
            }
        }
    }

    public override void OnStateUpdate () {
        // Runs before the gate below, so the HUD can appear while a battle or fade is pending.
        CheckTime ();

        // Mientras el estado es el de mundo, no estamos saliendo de un combate o de modo dialogos...
        if (!GameInfo.current.waitingForBattle && !GameInfo.current.waitingForFade && SceneController.scene.activeScene.sceneName == GameInfo.current.dungeonSceneName && SceneController.scene.sceneLoaded){

            // The cooldown only ticks while the gate holds, so it pauses during battle waits,
            // fades and other scenes.
            if (cooldown_ > 0){
                // Clamped so it lands exactly on 0: with 0.01 left and a 0.016 frame it becomes 0,
                // not -0.006.
                cooldown_ -= Math.Min(Time.deltaTime, cooldown_);
            }

            if (playerController != null){
                // All input is refused while any party member is still moving between nodes.
                canPerformActions = !playerController.GetCharsNodeMoving();
            }

            // Como base estamos disparando eventos en el sobremundo, estamos disparando acciones y el personaje 
            // no esta cruzandose con un evento...
            if (!SceneController.scene.changeZone && !GameInfo.current.isCharacterMoving && !GameInfo.current.isInputOverridden && !NodeEventController.eventController.executingEvent){
                // Pasamos la direccion en la que se mueve el jugador a una variable para recoger sus acciones.    
                InputController.InputDirection moveDir = InputController.current.playerInput.characterMovement;

                if (playerController != null){

                    if (canPerformActions){
                        // Only input system 0 is handled; any other value ignores all world input
                        // here.
                        if (GameInfo.current.inputSystem == 0){

                            // Dependiendo de si el jugador presiona W, A, S, D viramos el sinodal en su respectiva direccion y guardamos en una 
                            // variable dicha direccion cardinal...
                            if (moveDir == InputController.InputDirection.Up){
                                // Turning sets both destination and current direction and only
                                // rotates in place; it is refused while anyone is frozen.
                                if (!playerController.IsAnyoneFrozen()){
                                    mov.destDirection = NodeDirection.Forward;
                                    mov.currentDirection = mov.destDirection;
                                    mov.control.LookAt(mov.destDirection);
                                }
                            }
                            else if (moveDir == InputController.InputDirection.Down){
                                if (!playerController.IsAnyoneFrozen()){
                                    mov.destDirection = NodeDirection.Back;
                                    mov.currentDirection = mov.destDirection;
                                    mov.control.LookAt(mov.destDirection);
                                }
                            }
                            else if (moveDir == InputController.InputDirection.Right){
                                if (!playerController.IsAnyoneFrozen()){
                                    mov.destDirection = NodeDirection.Right;
                                    mov.currentDirection = mov.destDirection;
                                    mov.control.LookAt(mov.destDirection);
                                }
                            }
                            else if (moveDir == InputController.InputDirection.Left){
                                if (!playerController.IsAnyoneFrozen()){
                                    mov.destDirection = NodeDirection.Left;
                                    mov.currentDirection = mov.destDirection;
                                    mov.control.LookAt(mov.destDirection);
                                }
                            }
                            // Dependiendo de la accion en el input seleccionada, hacemos las siguientes operaciones...
                            if (InputController.current.playerInput.worldAction.buttonDown){
                                // Any world action hides the HUD and restarts the idle timer.
                                if (hudIsActive) {
                                    DeactivateHUD (); 
                                }

                                // Obtenemos la arista del nodo actual cuya direccion 
                                // corresponda con la direccion guardada en current direction...
                                NodeEdge edge = mov.currentNode.GetEdge(mov.currentDirection);

                                // Si el tipo de arista, al que esta mirando el jugador no es del tipo escalera y ademas el tipo 
                                // de arista no esta cerrada...
                                if ((edge.edgeType == NodeEdge.EdgeType.path && !edge.closed) || (edge.edgeType == NodeEdge.EdgeType.sameRoom && !edge.closed)){
                                    // Guardamos en el nodo destino el nodo vecino al que mira el personaje...
                                    mov.destinationNode = playerController.node.GetNode(mov.destDirection);
                                    // si ese nodo vecino es del tipo pasillo...
                                    while (mov.destinationNode.isPathNode){
                                        // Corridor nodes are passed through in one move. Each is
                                        // revealed on the map, and the walk continues in the same
                                        // direction until the first node that is not a path node.
                                        mov.destinationNode.showOnMap = true;
                                        WorldNode nextNode = mov.destinationNode.GetNode(mov.destDirection);
                                        mov.destinationNode = nextNode;

                                    }
                                    // El nodo destino pasa a ser el final del pasillo...

                                    // Guardamos el valor de si estas cruzando una arista en un evento.
                                    crossBattle = mov.CheckCrossing (mov.destDirection);

                                    // Si crossBattle es true y si el nodo destino tiene un evento de enemigos.
                                    if (crossBattle && mov.destinationNode.enemyEvent != null){
                                        // Obtenemos el controlador del grupo.
                                        var charCont = mov.gameObject.GetComponent<PCController>();

                                        // Obtenemos la transicion del para el líder y comprobamos algunos valores.
                                        if (charCont.galina != null){
                                            // Every present member is flagged before the crossed
                                            // battle runs; absent members are skipped.
                                            var CNmov = charCont.galina.GetComponent<CharNodeMovement>();
                                            CNmov.hasOrders = true; 
                                        }

                                        if (charCont.stalos != null){
                                            var CNmov = charCont.stalos.GetComponent<CharNodeMovement>();
                                            CNmov.hasOrders = true; 
                                        }

                                        if(charCont.berani != null){
                                            var CNmov = charCont.berani.GetComponent<CharNodeMovement>();
                                            CNmov.hasOrders = true; 
                                        }

                                        // Llamamos a la función para ejecutar la batalla y actualizar algunos datos.
                                        NodeEventController.eventController.ExecuteCrossedBattle (mov.destinationNode);

                                        // Ponemos crossBattle a false.
                                        crossBattle = false;
                                    }

                                    // Si el nodo al que apunta el personaje existe, está activo y nadie está congelado...
                                    if (mov.destinationNode != null && mov.destinationNode.active && !playerController.IsAnyoneFrozen()){
                                        // Guardamos en current direction, el valor de la dirección actual del sinodal.
                                        mov.currentDirection = mov.destDirection;
                                        // Set before the move starts; while it is true, the skill,
                                        // leader change, menu and map branches below are all
                                        // refused.
                                        mov.movementMoving = true;
                                        // Mover las transiciones de personajes
                                        mov.NavMeshMove(mov.destinationNode);
                                    }
                                }
                                // Si el tipo de arista flechada es cerrada...
                                else if ((edge.edgeType == NodeEdge.EdgeType.path && edge.closed) || (edge.edgeType == NodeEdge.EdgeType.sameRoom && edge.closed)){
                                    // Si hay eventos en las aristas, y hay algún evento en la arista del nodo...
                                    if (edge.edgeEvents.Count > 0){
                                        // Ejecutamos los eventos que tenga la lista de eventos de la arista.
                                        NodeEventController.eventController.ExecuteEventList (edge);
                                    }
                                }
                                else{
                                    // Ladders teleport the party one layer up or down; stairs walk
                                    // to a node two cells away on the next layer.
                                    if (edge.edgeType == NodeEdge.EdgeType.ladderDown){
                                        ClimbLadder (false);
                                    }
                                    else if (edge.edgeType == NodeEdge.EdgeType.ladderUp){
                                        ClimbLadder (true);
                                    }
                                    else if (edge.edgeType == NodeEdge.EdgeType.stairDown){
                                        mov.NavMeshMove(ClimbStairs (false, mov.destDirection), mov.destDirection);
                                    }
                                    else if (edge.edgeType == NodeEdge.EdgeType.stairUp){
                                        mov.NavMeshMove(ClimbStairs (true, mov.destDirection), mov.destDirection);
                                    }
                                    else if (edge.edgeType == NodeEdge.EdgeType.edgeEvent && edge.edgeEvents.Count > 0){
                                        NodeEventController.eventController.ExecuteEventList (edge);
                                    }
                                }

                                // Guardamos la dirección a la que mira el sinodal (para después del combate).
                                GameInfo.current.facing = mov.currentDirection;

                            }
                            else if (InputController.current.playerInput.worldSkill.buttonDown && !mov.movementMoving){
                                // The HUD is hidden even when paralysis then refuses the skill.
                                if (hudIsActive) {
                                    DeactivateHUD (); 
                                }

                                if (!playerController.IsAnyoneParalized()){
                                    ExecuteWorldSkill ();
                                }
                            }
                            // Si el input definido por el jugador como cambio de personaje es presionado y pulsado, mientras que el movimiento del personaje no está en movimiento...
                            else if (InputController.current.playerInput.changeCharacter.buttonPressed && !mov.movementMoving){

                                // Uses buttonPressed, not buttonDown, so holding the button
                                // changes the leader again each time the 1.5 s cooldown runs out.
                                if (hudIsActive) {
                                    DeactivateHUD (); 
                                }
                                // Si el cooldown_ del cambio de personaje es menor o igual a 0...
                                if (cooldown_ <= 0){
                                    // Ejecutamos la función para cambiar el personaje de mundo.
                                    ChangeCharacter ();
                                }
                            }
                            // Por último, si está pulsado el botón del input de abrir el menú y no está el personaje en movimiento en mundo...
                            else if (InputController.current.playerInput.gameMenu.buttonDown && !mov.movementMoving){

                                if (hudIsActive) {
                                    DeactivateHUD (); 
                                }

                                // The menu opens only while NodeWorldCam is the current camera, is
                                // not in a transition, and GameInfo reports the camera still. The
                                // map below skips the last check.
                                if (MainCameraController.mainCam.currentCamera == MainCameraController.mainCam.GetComponent<NodeWorldCam>()
                                    && !MainCameraController.mainCam.GetComponent<NodeWorldCam>().onTransition
                                    && !GameInfo.current.camIsMoving){
                                    // Ejecutamos la función para abrir el menú en estado de Mundo.
                                    OpenMenu ();
                                }

                            }
							else if (InputController.current.playerInput.worldMap.buttonDown && !mov.movementMoving){

								if (hudIsActive) {
									DeactivateHUD (); 
								}

								if (MainCameraController.mainCam.currentCamera == MainCameraController.mainCam.GetComponent<NodeWorldCam>()
									&& !MainCameraController.mainCam.GetComponent<NodeWorldCam>().onTransition)
								{
									// Ejecutamos la función para abrir el mapa en estado de Mundo.
									OpenMap ();
								}

							}
                        }
                    }
                    else{
                        // Retried every frame while no controller is known; without a
                        // Player-tagged object the lookup throws, is caught and is logged each
                        // frame.
                        try{
                            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();
                            mov = playerController.GetComponent<Movement>();
                        }
                        catch{
                            Debug.Log("NO playerController");
                        }
                    }
                }
            }
        }
    }

    public override void OnStateExit () {
        GameInfo.current.lastState = GameInfo.GameState.World;
    }

    /// <summary>
    /// Resolves the node to place the party on. It uses the current node if Movement already has
    /// one, otherwise the saved node when its zone name is set, otherwise the zone link node.
    /// </summary>
    public void LoadCharacter () {
        if (!SceneController.scene.sceneLoaded)
        {
            if (GameInfo.current.gameState == GameInfo.GameState.World)
            {
                if (playerController == null) {
                    playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PCController>();

                }

                if (playerController != null)
                {
                    mov = playerController.gameObject.GetComponent<Movement>();
                }

                // mov must have been found above; facing is restored from GameInfo only when the
                // node is resolved afresh.
                if (mov.currentNode == null){
                    if (GameInfo.current.savedNode.zoneName != string.Empty){
                        playerController.node = mov.GetNode(GameInfo.current.savedNode.gridPosition);
                        GameInfo.current.node = playerController.node;
                        GameInfo.current.charactersLoadFromData = false;
                        // Clearing the zone name makes the saved node apply to one load only.
                        GameInfo.current.savedNode.zoneName = string.Empty;
                    }
                    else{
                        playerController.node = mov.GetNode(GameInfo.current.zoneLinkNodePosition);
                    }
                    // Ponemos a la dirección del sinodal, la guardada en el controlador del personaje.
                    playerController.facingDir = GameInfo.current.facing;
                    // Actualizamos los parámetros del movimiento sobremundo del personaje.
                    mov.destDirection = playerController.facingDir;
                    mov.currentDirection = playerController.facingDir;
                }

                else{
                    playerController.node = mov.currentNode;
                }
                // The first load spawns the characters; later loads move the existing ones
                // instead.
                if (!initiated){
                    playerController.SpawnCharactersAtNode (playerController.node);
                    initiated = true;
                }
                else{
                    playerController.TeletransportCharactersAtNode(playerController.node);
                }

            }

            // Followers are handled whenever the scene is loading, even outside the World state.
            if (GameInfo.current.followingStrings.Count > 0)
            {
                for (int i = 0; i < GameInfo.current.followingStrings.Count; ++i)
                {
                    // El player instancia y settea su follower en la lista
                    if (GameInfo.current.followingStrings[i] != "PromaquinaWorld")
                    {
                        // Only BeraniWorld and ArdaliaWorld are spawned here; any other name is
                        // ignored.
                        if (GameInfo.current.followingStrings[i] == "BeraniWorld" && !beraniFollowerInstantiated ||
                            GameInfo.current.followingStrings[i] == "ArdaliaWorld" && !ardaliaFollowerInstantiated)
                        {
                            GameObject obj = Instantiate(Resources.Load("Characters/" + GameInfo.current.followingStrings[i])) as GameObject;
                            FollowPlayer ft = obj.GetComponent<FollowPlayer>();
                            obj.transform.SetParent(GameObject.Find("SceneContainer").transform);
                            Transform p = ft.GetPoint(playerController.node, true);
                            // A follower counts as placed only when a follow point was found, so a
                            // repeated entry tries again.
                            if (p != null)
                            {
                                obj.GetComponent<NavMeshAgent>().Warp(p.position);
                                ft.follow = true;
                                if (GameInfo.current.followingStrings[i] == "BeraniWorld")
                                    beraniFollowerInstantiated = true;
                                else
                                    ardaliaFollowerInstantiated = true;
                            }
                        }
                    }
                    else
                    {
                        // Promaquina never follows in scenes whose name contains Shinn, Costa,
                        // Tienda or Bakers.
                        if (!GameInfo.current.dungeonSceneName.Contains("Shinn") && !GameInfo.current.dungeonSceneName.Contains("Costa") && !GameInfo.current.dungeonSceneName.Contains("Tienda") && !GameInfo.current.dungeonSceneName.Contains("Bakers")){
                            if (!promaquinaFollowerInstantiated)
                            {
                                GameObject obj = Instantiate(Resources.Load("Characters/" + GameInfo.current.followingStrings[i])) as GameObject;
                                FollowPlayer ft = obj.GetComponent<FollowPlayer>();
                                obj.transform.SetParent(GameObject.Find("SceneContainer").transform);
                                Transform p = ft.GetPoint(playerController.node, true);
                                if (p != null)
                                {
                                    obj.GetComponent<NavMeshAgent>().Warp(p.position);
                                    ft.follow = true;
                                }
                                promaquinaFollowerInstantiated = true;
                                
                            }   
                        }
                    }

                }
                // Cleared after the pass, so every call to LoadCharacter instantiates the
                // followers again.
                promaquinaFollowerInstantiated = false;
                beraniFollowerInstantiated = false;
                ardaliaFollowerInstantiated = false;

            }

            // Como el player se ha cargado, lo notificamos con el delegado.
            CharacterLoaded();
        }
    }

    // Función para contar la cantidad de miembros del grupo.
    int CountParty () {
        // iteración que cuenta la cantidad de miembros del grupo que va leyendo.
        int c = 0;
        // Only Galina, Berani and Stalos count; other entries are skipped, and a repeated name
        // counts each time.
        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++){

            if (GameInfo.current.currentParty.partyMembers[i] == "Galina"){
                c++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani"){
                c++;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos"){
                c++;
            }
        }

        return c;
    }

    // FUNCIÓN CAMBIO DE PERSONAJES
    public void ChangeCharacter (){
        // Guardamos la cantidad de miembros actuales del grupo.
        int PJCount = CountParty ();
        // Si hay más de 1 miembros y el cooldown es menor o igual a 0.
        if (PJCount > 1 && cooldown_ <= 0){
            // Ejecutamos la función para cambiar el líder del grupo.
            playerController.ChangePartyLeader ();
            // Asignamos el cooldown.
            cooldown_ = 1.5f;
        }
    }

    // FUNCCIÓN PARA LAS HABILIDADES SOBREMUNDO
    public void ExecuteWorldSkill(){
        // The leader is partyMembers[0]; any other name runs no skill, but the skill counter is
        // still refreshed below.
        switch (GameInfo.current.currentParty.partyMembers[0]){

            case "Stalos":
                // Si la habilidad de sobremundo de Stalos está desbloqueada...
                if (GameInfo.current.stalos.tree.worldSkillUnlocked){
                    // Buscamos el animator en los hijos (animInterface0).
                    playerController.anim = playerController.stalos.transform.GetComponentInChildren<Animator>();
                    // Como no es el estado de carga o está poco avanzado en la misma...
                    if (!playerController.anim.GetCurrentAnimatorStateInfo(0).IsName("LightningSkillState")){
                        // Guardamos la direccion del líder...
                        playerController.currentLeader.GetComponent<CharNodeMovement>().LookAt(mov.currentDirection);
                        // Activamos el animator para reproducir la animación.
                        playerController.anim.SetTrigger("LightningSkill");
                    }
                }
                break;

            case "Galina":
                // Si la Habilidad de sobemundo de Galina está desbloqueada...
                if (GameInfo.current.galina.tree.worldSkillUnlocked)
                {
                    // Obtenemos el controlador de las habilidades de sobremundo.
                    GalinaWorldSkills anim_2 = playerController.galina.transform.GetComponentInChildren<GalinaWorldSkills>();

                    // Obtenemos también el animator aunque no lo stejsamos (no sabemos si después, lo usaremos).
                    playerController.anim = playerController.galina.transform.GetComponentInChildren<Animator>();

                    // The first use stores the current node; while a node is stored, the next use
                    // runs ExecuteNodeMemoring.
                    if (anim_2.memorizedNode == null)
                    {
                        anim_2.MemorizeNode(playerController.node);
                    }
                    else
                    {
                        anim_2.ExecuteNodeMemoring();
                    }
                }
                break;

            case "Berani":
                playerController.anim = playerController.berani.transform.GetComponentInChildren<Animator>();
                playerController.anim.SetTrigger("Skill");
                break;
        }

        // Obtenemos el y actualizamos el componente de los contadores de skills del HUD.
        skillCounter.GetComponent<ShowSkillCounter>().RefreshCounter(GameInfo.current.currentParty.partyMembers[0]);

    }

    // FUNCIÓN PARA ABRIR EL MENÚ SOBREMUNDO
    public void OpenMenu () {
        // Audio de apertura de menu
        AudioController.current.audioPSW(AudioController.current.interfaceAudio[5], true);

        // Cambiamos al estado de menú estando en sobremundo.
        FSM.currentState.ChangeState(FSM.State.Menu);
    }

	public void OpenMap () {
		// Audio de apertura de menu
		AudioController.current.audioPSW(AudioController.current.interfaceAudio[5], true);

		// Cambiamos al estado de mapa estando en sobremundo.
		FSM.currentState.ChangeState(FSM.State.Map);
	}

    // FUNCIÓN PARA EXECUTAR LA ESCALERA.
    void ClimbLadder (bool upwards){

        // Si no está esperando el cooldown de la escalera...
        if (!ladderCooldown){
            // Declaramos la variable que actuará de índice para buscar en el grid.
            int index = 0;

            // Si la escalera se mueve hacia arriba, guardamos el valor de la capa del nodo aumentada en 1.
            if (upwards){
                // Layers are indexed by positionIndex.y, and the ladder lands on the node with the
                // same name one layer over. Example: at y 2, going up looks in GridLayer3.
                index = mov.currentNode.positionIndex.y + 1;
            }
            // Si no, guardamos el valor de la capa del nodo disminuida en 1.
            else{
                index = mov.currentNode.positionIndex.y - 1;
            }

            // como el grid es privado, lo buscamos en el sinodal (como así también, su controlador del grupo) y guardamos su componente.
            if (grid == null){
                // The grid is looked up once and then cached in the field.
                grid = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridMap>();
            }

            // Obtenemos el nodo de destino, en la capa nueva...
            WorldNode nextNode = grid.transform.Find("GridLayer" + index).Find(playerController.node.name).GetComponent<WorldNode>();
            // Teletransportamos a los PJ y al player a las mismas coordenadas por las que esatba en el nuevo nodo...
            playerController.TeletransportCharactersAtNode(nextNode);
            // Guardamos en current node, el nuevo nodo.
            mov.SetCurrentNode(nextNode);

            // Ejecutamos la corrutina para el cooldown para poder después volver a usarla.
            StartCoroutine (ladderCD ());
        }
        
    }

    /// <summary>
    /// Returns the node two cells ahead on the next layer up or down. Example: at x 4, z 6, y 1,
    /// going up Forward gives GridLayer2/Node_4_8.
    /// </summary>
    WorldNode ClimbStairs (bool upwards, NodeDirection direction){
        //stairs
        WorldNode nextNode;

        int indLevel = 0;
        int indGridPosX = 0;
        int indGridPosY = 0;

        // Si la escalera se mueve hacia arriba, guardamos el valor de la capa del nodo aumentada en 1.
        if (upwards){
            indLevel = mov.currentNode.positionIndex.y + 1;
        }
        // Si no, guardamos el valor de la capa del nodo disminuida en 1.
        else{
            indLevel = mov.currentNode.positionIndex.y - 1;
        }

        // Forward and Back move along z, Left and Right along x; node names use x then z.
        switch (direction){
            case NodeDirection.Forward:
                indGridPosX = mov.currentNode.positionIndex.x;
                indGridPosY = mov.currentNode.positionIndex.z + 2;
                break;
            
            case NodeDirection.Left:
                indGridPosX = mov.currentNode.positionIndex.x - 2;
                indGridPosY = mov.currentNode.positionIndex.z;
                break;

            case NodeDirection.Back:
                indGridPosX = mov.currentNode.positionIndex.x;
                indGridPosY = mov.currentNode.positionIndex.z - 2;
                break;

            case NodeDirection.Right:
                indGridPosX = mov.currentNode.positionIndex.x + 2;
                indGridPosY = mov.currentNode.positionIndex.z;
                break;
        }

        // como el grid es privado, lo buscamos en el sinodal (como así también, su controlador del grupo) y guardamos su componente.
        if (grid == null){
            grid = GameObject.FindGameObjectWithTag("Grid").GetComponent<GridMap>();
        }
        // Obtenemos el nodo de destino, en la capa nueva...
        nextNode = grid.transform.Find("GridLayer" + indLevel).Find("Node_" + indGridPosX + "_" + indGridPosY).GetComponent<WorldNode>();

        return nextNode;

    }

    /// <summary>
    /// Walks every descendant, changing only Image and Text renderers and leaving the root itself
    /// untouched. alpha is an int, so only whole values such as 0 or 1 can be set.
    /// </summary>
    void SetAlpha(Transform root, int alpha){
        foreach (Transform child in root) {
            if (child.GetComponent<Image>() != null) {
                var obj = child.GetComponent<Image>();
                obj.canvasRenderer.SetAlpha(alpha);

            } else if (child.GetComponent<Text>() != null) {
                var obj = child.GetComponent<Text>();
                obj.canvasRenderer.SetAlpha(alpha);
            }
            SetAlpha(child, alpha); // <- recursive bit
        }
    }

    /// <summary>
    /// Each Image and Text crossfades over hudFadeInDuration or hudFadeOutDuration, ignoring
    /// Time.timeScale.
    /// </summary>
    void Fade(Transform root, bool fadeIn){

        float alphaValue = 0;
        float fadeDuration = 0;

        if (!fadeIn){
            alphaValue = 0;
            fadeDuration = hudFadeOutDuration;
        }
        else{
            alphaValue = 1;
            fadeDuration = hudFadeInDuration;
        }

        foreach (Transform child in root) {
            if (child.GetComponent<Image>() != null) {
                var obj = child.GetComponent<Image>();
                // Elements already at the target alpha are skipped; one caught mid-fade gets a new
                // crossfade from its current alpha.
                if (obj.canvasRenderer.GetAlpha() != alphaValue){
                    obj.CrossFadeAlpha(alphaValue, fadeDuration, true);
                }

            } else if (child.GetComponent<Text>() != null) {
                var obj = child.GetComponent<Text>();
                if (obj.canvasRenderer.GetAlpha() != alphaValue){
                    obj.CrossFadeAlpha(alphaValue, fadeDuration, true);
                }
            }
            Fade(child, fadeIn); // <- recursive bit
        }
    }

    // CORRUTINA PARA EL COOLDOWN DE LA ESCALERA EN SOBREMUNDO.
    IEnumerator ladderCD () {
        // El cooldown pasa a estar activo...
        ladderCooldown = true;
        // Esperamos un segundo aka el tiempo del cooldown.
        yield return new WaitForSeconds (1);
        // El cooldown pasa a estar inactivo...
        ladderCooldown = false;
    }
}
