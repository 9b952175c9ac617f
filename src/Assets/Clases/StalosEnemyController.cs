/*
 * Runs the Stalos enemy on the battle board. Start sizes three trap-slot arrays and the trap
 * counters from the equipped weapon. Update runs every frame while a fight is live: it keeps hp
 * and energy in range, handles traps underfoot, and calls aiHandle on a RoundCDT throttle.
 * aiHandle either picks a skill by writing the animator's Skill integer, or falls back to
 * choosing, throwing or walking back to traps, then to moving and attacking. A trap goes from
 * SelectTrap or AIChooseTrap to UseTrap, which fires the ThrowTrap trigger; ThrowTrap places it
 * through RegisterTrapPosition, and a pickup goes through UnregisterTrapPosition. These methods
 * share trapsCounter, trapSelection and the slot arrays, where (-1,-1) marks an empty entry.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief: Clase que controla los aspectos del personaje enemigo Stalos en el juego.
 */
public class StalosEnemyController : CharacterController {

    public float[] tiemposAnimacion ;
    public int colaCombosIndice;
    public int iterador;
    public int islot;
    /// <summary>
    /// Holds transform.position as taken at the top of Start; nothing else in this class writes it.
    /// </summary>
    private Vector3 posInitValred;
    
    /// Temporales
    public GameObject catTemp;
    public GameObject cloneTemp;
    public GameObject myClone;
    public GameObject myDarnip;

    /// Propiedades de Stalos
    protected float delayToStartCharge = 1f; /// Retraso de inicio a la hora de cargar presionando la A.
    protected float maxTimeCharging = 5f; /// Cuanto tiempo necesita Stalos manteniendo la A para cargar el combo cargado.
    protected float startAttackTime; /// Tiempo en el que comienza a cargar Stalos
    protected bool initAttack; /// Ha comenzado la animación de ataque
    protected bool Apressed; /// El personaje ha comenzado la carga
    protected bool isCharging; /// El personaje está cargando el combo cargado

    /// <summary>
    /// Snapshot of the weapon at Start. Update compares it by reference with stats.equipedWeapon to
    /// notice a swap and rebuild the trap counts and slot arrays.
    /// </summary>
    private WeaponItemData currentWeaponEquiped;
    /// Trampas
    public int[] trapsCounter; /// Guarda la cantidad de trampas disponibles.
    /// <summary>
    /// -1 means no trap is selected; 0 to 2 index trapsCounter and the matching slot array.
    /// SelectTrap sets it, and ThrowTrap clears it when a slot runs out or the AI has just thrown.
    /// </summary>
    public int trapSelection;

    public StalosSkills skillSet; /// Referencia de la habilidades para la A.I.
    public Transform arma, manoIzquieda; /// Puntos de unión con las armas
    public GameObject chargedAttackEffect; /// Efecto visual que se muestra si el ataque está cargado
    private float chargedEffectCD = 1f; /// Tiempo en el que aparecerá el siguiente
    /// <summary>
    /// Latch set by ChargedAttackEffect so the particle effect plays only on the first call.
    /// </summary>
    private bool chargedEffectUsed;

    /// AI
    protected bool aiShooting;
    protected bool aiWantToStopShooting;
    /// <summary>
    /// Board tiles of placed traps for slots 0, 1 and 2, one array per slot, each as long as that
    /// slot's trap amount. (-1,-1) marks a free entry, and used entries are kept packed at the
    /// front by UnregisterTrapPosition.
    /// </summary>
    public Vector2[] firstTrapPosition;
    public Vector2[] secondTrapPosition;
    public Vector2[] thirdTrapPosition;
    /// Instancias únicas
    public GameObject staticOrbPrefab;
    /// <summary>
    /// aiHandle only considers animator Skill 1 while this is null.
    /// </summary>
    public GameObject staticOrbInstance;
    public GameObject estelaQuebradizaPrefab;
    /// <summary>
    /// aiHandle only considers animator Skill 5 while sharpStarInstance is null.
    /// </summary>
    public GameObject sharpStarPrefab, sharpStarInstance;
    public bool highTensionActive;
    /// <summary>
    /// While set, aiHandle will not choose animator Skill 2; this class only reads it.
    /// </summary>
    public bool defensiveStreamActive;
    public int defensiveStreamCounter;
    public bool imantationActive;
    public GameObject choqueVacioPrefab;

    /// <summary>
    /// Unity calls Start once before this component's first Update. The skill set, trap arrays and
    /// trapsCounter that Update and aiHandle read are built only here, so this must complete first.
    /// </summary>
    protected void Start () {
        posInitValred = transform.position;
        initCharacter ();
        skillVFX = GetComponent<StalosSkillsVFX> ();

        colaCombosIndice = 0;

        initUI ();
        currentWeaponEquiped = stats.equipedWeapon;
        // The skill set gets both the board and this controller. aiHandle reads its usableSkill
        // flags, PassiveTriggered and currentAmmo, and ThrowProjectile writes its lastShoot and
        // currentAmmo.
        skillSet = new StalosSkills (board, this);
        startAttackTime = 0;
        initAttack = false;
        Apressed = false;
        isCharging = false;
        // Slot 0, 1 and 2 take the weapon's trap1, trap2 and trap3 amounts and map to the X, A and
        // B buttons in SelectTrap.
        trapsCounter = new int[3];
        trapsCounter [0] = stats.equipedWeapon.trap1Ammount;
        trapsCounter [1] = stats.equipedWeapon.trap2Ammount;
        trapsCounter [2] = stats.equipedWeapon.trap3Ammount;
        // Each slot array gets one entry per trap of that kind, so a weapon with trap1Ammount 2
        // gives firstTrapPosition two entries. With an amount of 0 the array is empty, and every
        // loop over it is skipped.
        firstTrapPosition = new Vector2[trapsCounter[0]];
        secondTrapPosition = new Vector2[trapsCounter[1]];
        thirdTrapPosition = new Vector2[trapsCounter[2]];
        // When the stats report a weapon model, a copy is parented to weaponSpawnPoint. Its local
        // position and rotation are zeroed so it sits exactly on that attach point. With no model
        // nothing is spawned.
        GameObject modelo = stats.GetWeaponModel();

        if(modelo != null){
            GameObject miniatura = Instantiate(modelo);
            miniatura.transform.SetParent(weaponSpawnPoint.transform);
            miniatura.transform.localPosition = Vector3.zero;
            miniatura.transform.localRotation = Quaternion.identity;
        }

        // Entries are reset to (-1,-1) because a new Vector2 array starts at (0,0). That is a real
        // board tile, and it would read as a placed trap to GetNearestUsedTrap and as a used entry
        // to RegisterTrapPosition.
        for (int i = 0; i < firstTrapPosition.Length; i++) {
            firstTrapPosition [i] = new Vector2 (-1, -1);
        }
        for (int i = 0; i < secondTrapPosition.Length; i++) {
            secondTrapPosition [i] = new Vector2 (-1, -1);
        }
        for (int i = 0; i < thirdTrapPosition.Length; i++) {
            thirdTrapPosition [i] = new Vector2 (-1, -1);
        }

        // Starts with no trap selected.
        trapSelection = -1;

        // Starting as not AI-controlled makes the first aiHandle call clear the animator's attack,
        // skill, aim and charged parameters before it turns this flag on.
        controlledByAI = false;

        // On a boss board whose first active enemy is a boss tagged Germaspora, Stalos starts
        // aggroed onto that enemy. The Count check keeps activeEnemies[0] from being read on an
        // empty list, and the call is skipped when aggroCounter is null.
        if (board.boss && board.activeEnemies != null && board.activeEnemies.Count > 0
            && board.activeEnemies [0].boss && board.activeEnemies [0].tag == "Germaspora" && aggroCounter != null) {
            SetAggroTarget (board.activeEnemies [0]);
        }
    }

	/**
     * @brief: Actualiza el estado del personaje. Gestiona las mecánicas del modo de juego de batalla.
     */
    protected virtual void Update () {
        // Work happens only while enemies remain on the board, or while a spawned machine's
        // BattleMirrorMasterController puzzle is unsolved. Once both are over, the controller does
        // nothing each frame.
        if(board.numEnemy > 0 || (board.instantiateMachine && !board.machineInstance.GetComponent<BattleMirrorMasterController>().puzzleCompleted)){
            // A reference change in stats.equipedWeapon counts as a swap: the counts are reloaded
            // and the slot arrays rebuilt at the new sizes. If currentWeaponEquiped was null at
            // Start, this block is skipped for good.
            if((currentWeaponEquiped != null && currentWeaponEquiped != stats.equipedWeapon)){

                currentWeaponEquiped = stats.equipedWeapon;
                trapsCounter[0] = stats.equipedWeapon.trap1Ammount;
                trapsCounter[1] = stats.equipedWeapon.trap2Ammount;
                trapsCounter[2] = stats.equipedWeapon.trap3Ammount;
                // Occupied entries, those with neither coordinate at -1, are handed to
                // UnregisterTrapPosition while the old arrays still exist. After the reallocation
                // below, positions left in the old arrays are no longer tracked.
                for (int i = 0; i < firstTrapPosition.Length; i++) {
                    if(firstTrapPosition [i].x != -1 && firstTrapPosition [i].y != -1){
                        UnregisterTrapPosition(new Vector2(firstTrapPosition [i].x, firstTrapPosition [i].y), 0);
                    }
                }
                for (int i = 0; i < secondTrapPosition.Length; i++) {
                    if(secondTrapPosition [i].x != -1 && secondTrapPosition [i].y != -1){
                        UnregisterTrapPosition(new Vector2(secondTrapPosition [i].x, secondTrapPosition [i].y), 0);
                    }
                }
                for (int i = 0; i < thirdTrapPosition.Length; i++) {
                    if(thirdTrapPosition [i].x != -1 && thirdTrapPosition [i].y != -1){
                        UnregisterTrapPosition(new Vector2(thirdTrapPosition [i].x, thirdTrapPosition [i].y), 0);
                    }
                }
                // New arrays are sized from the reloaded counts and filled with the (-1,-1) empty
                // marker, just as in Start.
                firstTrapPosition = new Vector2[trapsCounter[0]];
                secondTrapPosition = new Vector2[trapsCounter[1]];
                thirdTrapPosition = new Vector2[trapsCounter[2]];

                for (int i = 0; i < firstTrapPosition.Length; i++) {
                    firstTrapPosition [i] = new Vector2 (-1, -1);
                }
                for (int i = 0; i < secondTrapPosition.Length; i++) {
                    secondTrapPosition [i] = new Vector2 (-1, -1);
                }
                for (int i = 0; i < thirdTrapPosition.Length; i++) {
                    thirdTrapPosition [i] = new Vector2 (-1, -1);
                }
            }
            // Nothing below runs until the board's pre-combat countdown reaches zero.
            if(board.startCombatCDT <= 0f){
                // The !moving.death check keeps Death from being called again once that flag is
                // set. The 1.5 s RoundCDT holds off the next AI tick.
                if (stats.hp <= 0 && !moving.death) {
                    Death ();
                    cdts.RoundCDT = 1.5f;
                } else {
                    // Per-frame logic runs only when board sync is Off. In any other sync mode the
                    // cooldowns are not ticked here either.
                    if (board.boardMode == BoardController.syncMode.Off) {
                        // Ticked once per frame, before any of the timers is read below.
                        cdts.cooldowns ();
                        // Busy means the base animator layer is outside IdleState, is
                        // mid-transition, or the character is moving, and it counts only for a
                        // controllable character. An idle, standing, controllable Stalos gives
                        // false; one playing GuardState gives true.
                        moving.isPerformingAction = (!animador.GetCurrentAnimatorStateInfo (0).IsName ("IdleState") || animador.IsInTransition (0) || moving.isMoving)
                        && moving.controllableCharacter;
                        // The hexagon shield shows only while covering and while the animator is
                        // actually in GuardState. In every other case it is told to disappear.
                        if (moving.covering && shieldInstance != null) {
                            if (animador.GetCurrentAnimatorStateInfo (0).IsName ("GuardState")) {
                                shieldInstance.GetComponent<HexagonShield> ().AppearShield ();
                            } else {
                                shieldInstance.GetComponent<HexagonShield> ().DisappearShield ();
                            }
                        } else if (shieldInstance != null) {
                            shieldInstance.GetComponent<HexagonShield> ().DisappearShield ();
                        }
                        // In-fight upkeep and the AI run only during an unpaused battle, and only
                        // while AudioController music tracks 4 and 16 are silent.
                        if (board.GCP.gameBattle && !board.GCP.gamePaused && !AudioController.current.musicAudio [4].isPlaying && !AudioController.current.musicAudio [16].isPlaying) {
                            // While dead, the tile's content, object reference and type are copied
                            // onto the neighbouring tile in the facing direction, but only if that
                            // tile is free.
                            if (moving.death) {
                                if (moving.facingRight) {
                                    if (board.freeTile (moving.posX + 1, moving.posY)) {
                                        board.tiles [moving.posX + 1, moving.posY].content = board.tiles [moving.posX, moving.posY].content;
                                        board.tiles [moving.posX + 1, moving.posY].refGaOb = board.tiles [moving.posX, moving.posY].refGaOb;
                                        board.tiles [moving.posX + 1, moving.posY].typeContent = board.tiles [moving.posX, moving.posY].typeContent;
                                    }
                                } else {
                                    if (board.freeTile (moving.posX - 1, moving.posY)) {
                                        board.tiles [moving.posX - 1, moving.posY].content = board.tiles [moving.posX, moving.posY].content;
                                        board.tiles [moving.posX - 1, moving.posY].refGaOb = board.tiles [moving.posX, moving.posY].refGaOb;
                                        board.tiles [moving.posX - 1, moving.posY].typeContent = board.tiles [moving.posX, moving.posY].typeContent;
                                    }
                                }
                            } else {
                                /// Controles especiales
                                if (stats.energy <= 0) {
                                    stats.energy = 0;
                                }
                                if (stats.hp > stats.hpMax) {
                                    stats.hp = stats.hpMax;
                                }
                                // Skills are blocked while nullified or frozen; every skill branch
                                // in aiHandle checks this flag.
                                canUseSkills = !HasAlteredState (CharacterConds.enumsStatus.nullified) && !HasAlteredState (CharacterConds.enumsStatus.frozen);

                                // Standing on a tile that holds a trap picks it up. When the
                                // tile's trap type is 0 to 2, UnregisterTrapPosition frees the
                                // slot entry and restores the count.
                                if (board.tiles [moving.posX, moving.posY].stalosTrap != null) {
                                    if (board.tiles [moving.posX, moving.posY].stalosTrapType >= 0 &&
                                      board.tiles [moving.posX, moving.posY].stalosTrapType < 3) {
                                        UnregisterTrapPosition (new Vector2 (moving.posX, moving.posY),
                                          board.tiles [moving.posX, moving.posY].stalosTrapType);
                                    }
                                    // The object is destroyed even for a type outside 0..2. The
                                    // tile is reset to no trap and type -1, so the next frame does
                                    // not pick it up again.
                                    Destroy (board.tiles [moving.posX, moving.posY].stalosTrap);
                                    board.tiles [moving.posX, moving.posY].stalosTrap = null;
                                    board.tiles [moving.posX, moving.posY].stalosTrapType = -1;
                                }

                                // When idle, leftover up or down attack flags are cleared, and
                                // FlipCharacter is called with the current horizontal facing.
                                if (!moving.isPerformingAction) {
                                    if(attackDown || attackUp){
                                        attackDown = false;
                                        attackUp = false;
                                        if (moving.facingRight) {
                                            FlipCharacter (InputController.InputDirection.Right);
                                        } else {
                                            FlipCharacter (InputController.InputDirection.Left);
                                        }
                                    }
                                }
                                // The AI is skipped in test mode. In tutorial mode it is skipped
                                // only while tutorialPause is set; outside tutorials it runs
                                // whatever that flag says.
                                if (!board.testMode) {
                                    if (!board.tutorialMode || !board.tutorialPause) {
                                        // aiHandle runs at most every 0.5 s. RoundCDT is assigned
                                        // after the call returns, so this value replaces any
                                        // RoundCDT that aiHandle set during the call.
                                        if (cdts.RoundCDT <= 0f) {
                                            aiHandle ();
                                            cdts.RoundCDT = 0.5f;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }        
    
	
	/**
     * @brief: Gestiona las decisiones de la inteligencia artificial para controlar al personaje.
     * @note: Esta función renueva los cooldowns de las decisiones,
     * que solo se renuevan en los momentos en los que el personaje no está realizando ninguna acción.
     * @note: Aquí se gestiona la inteligencia artificial de Stalos para tomar decisiones
     */
    public void aiHandle(){
        // The first AI tick clears input-driven animator state and Apressed, so a half-finished
        // player action does not carry into AI decisions.
        if (!controlledByAI) {
            animador.ResetTrigger("Attack");
            animador.SetInteger("Skill", -1);
            animador.SetBool("Aim", false);
            animador.SetBool("Charged", false);
            Apressed = false;
            controlledByAI = true;
        }
        // A missing, dead or tornado-lifted target sends this tick to GetAggroTarget only; the
        // decisions below wait for the next call.
        if(moving.target == null || (moving.target != null && (moving.target.moving.death || moving.target.tornadoFlyActive))){
            GetAggroTarget();
        } else {
            // searchTarget runs before any of the checks below read moving.target.
            searchTarget();

            /// Comprueba la cantidad de aliados posibles a los que puede atacar
            List<CharacterController> alliesInReach = new List<CharacterController>();
            // True when any of the three slots still has a trap in hand.
            bool thereAreUsableTraps = trapsCounter [0] > 0 || trapsCounter [1] > 0 || trapsCounter [2] > 0;
            List<CharacterController> alliesInReachFirstCircleOnly = new List<CharacterController>();
            List<CharacterController> aggroedAllies = new List<CharacterController>();
            aiWantToStopShooting = false;

            // Candidates for animator Skill 0 are players standing in EffectLane(3, 0, false). A
            // tile is kept only when ValidTile passes and its typeContent is "P".
            List<Pair<int, int>> effectArea = new List<Pair<int, int>>();
            List<GameObject> skill2TilePlayerTargets = new List<GameObject>();
            effectArea = skillSet.EffectLane(3, 0, false);
            for (int i = 0; i < effectArea.Count; i++) {
                if (board.ValidTile (effectArea [i].First, effectArea [i].Second)
                    && board.tiles [effectArea [i].First, effectArea [i].Second].typeContent == "P") {
                    skill2TilePlayerTargets.Add (board.tiles [effectArea [i].First, effectArea [i].Second].refGaOb);
                }
            }

            // The locals named skill2 and skill3 gate animator Skill 1 and Skill 2. Skill 1 is
            // allowed only while no static orb exists, and Skill 2 only while the defensive stream
            // is inactive.
            bool skill2Restricctions = staticOrbInstance == null;

            /// Skill de DEFENSA
            bool skill3Restrictions = !defensiveStreamActive;

            // Candidates for animator Skill 3 are players on the one-tile ring from
            // EffectSquare(1) around Stalos.
            List<GameObject> skill3TilePlayerTargets = new List<GameObject>();
            effectArea = skillSet.EffectSquare (1);
            for (int i = 0; i < effectArea.Count; i++) {
                if (board.ValidTile (effectArea [i].First, effectArea [i].Second)
                    && board.tiles [effectArea [i].First, effectArea [i].Second].typeContent == "P") {
                    skill3TilePlayerTargets.Add (board.tiles [effectArea [i].First, effectArea [i].Second].refGaOb);
                }
            }

            // The Skill 4 area is EffectFrontColumn(1) plus three tiles two columns ahead. Facing
            // right from (4,2), this adds (6,2), (6,3) and (6,1). Tiles off the board are dropped
            // by ValidTile in the loop below.
            List<Pair<int, int>> effectPowerTile = new List<Pair<int, int>>();
            List<GameObject> skill4TilePlayerTargets = new List<GameObject>();
            effectPowerTile = skillSet.EffectFrontColumn (1, moving.facingRight);
            if (moving.facingRight) {
                effectPowerTile.Add (new Pair<int, int> (moving.posX + 2, moving.posY));
                effectPowerTile.Add (new Pair<int, int> (moving.posX + 2, moving.posY + 1));
                effectPowerTile.Add (new Pair<int, int> (moving.posX + 2, moving.posY - 1));
            } else {
                effectPowerTile.Add (new Pair<int, int> (moving.posX - 2, moving.posY));
                effectPowerTile.Add (new Pair<int, int> (moving.posX - 2, moving.posY + 1));
                effectPowerTile.Add (new Pair<int, int> (moving.posX - 2, moving.posY - 1));
            }
            for (int i = 0; i < effectPowerTile.Count; i++) {
                if (board.ValidTile (effectPowerTile [i].First, effectPowerTile [i].Second)
                    && board.tiles [effectPowerTile [i].First, effectPowerTile [i].Second].typeContent == "P") {
                    skill4TilePlayerTargets.Add (board.tiles [effectPowerTile [i].First, effectPowerTile [i].Second].refGaOb);
                }
            }

            // Candidates for animator Skill 5 are players found by EffectAllLane(1, true).
            effectPowerTile = skillSet.EffectAllLane (1, true);
            List<GameObject> skill5TilePlayerTargets = new List<GameObject>();
            for (int i = 0; i < effectPowerTile.Count; i++) {
                if (board.ValidTile (effectPowerTile [i].First, effectPowerTile [i].Second)
                  && board.tiles [effectPowerTile [i].First, effectPowerTile [i].Second].typeContent == "P") {
                    skill5TilePlayerTargets.Add (board.tiles [effectPowerTile [i].First, effectPowerTile [i].Second].refGaOb);
                }
            }

            // Computed before the ally loop so the fallback branch below can walk to the closest
            // reusable trap.
            Vector2 nearestTrap = GetNearestUsedTrap ();
            // Only characters of a different typeCharacter count. Those targeting Stalos go to
            // aggroedAllies, and those at distance 0 or 1 are in reach. At distance 1, those
            // offset by one on both axes also go to the first-circle list: (4,4) from (3,3) does,
            // (4,3) does not.
            for (int i = 0; i < board.activeAllies.Count; i++) {
                if (board.activeAllies[i].typeCharacter != typeCharacter) {
                    if(board.activeAllies[i].moving != null && board.activeAllies[i].moving.target == this){
                        aggroedAllies.Add(board.activeAllies[i]);
                    }
                    int distance = CalculateDistance(board.activeAllies[i]);
                    if (distance <= 1) {
                        alliesInReach.Add(board.activeAllies[i]);
                        if(distance == 1 && ((board.activeAllies[i].moving.posX == moving.posX - 1 || board.activeAllies[i].moving.posX == moving.posX + 1)
                            && (board.activeAllies[i].moving.posY == moving.posY - 1 || board.activeAllies[i].moving.posY == moving.posY + 1))){
                            alliesInReachFirstCircleOnly.Add(board.activeAllies[i]);
                        }
                    }
                }
            }

            // Skills are tried in a fixed priority: Skill 2, then 3, 5, 4, 1 and 0. Each needs
            // canUseSkills, an idle character, an elapsed ThinkCDT and the matching usableSkill
            // flag. The winner only gets written to the animator Skill integer and sets a 2.5 s
            // ThinkCDT; the skill is not executed here.
            if (canUseSkills && skill3Restrictions && !moving.isPerformingAction && cdts.ThinkCDT <= 0
                && skillSet.usableSkill[2]) {  /// La habilidad está en turno
                    cdts.ThinkCDT = 2.5f;
                    animador.SetInteger ("Skill", 2);
            } else if (canUseSkills && skill3TilePlayerTargets.Count > 0 && !moving.isPerformingAction && cdts.ThinkCDT <= 0
                       && skillSet.usableSkill [3]) {  /// La habilidad está en turno
                cdts.ThinkCDT = 2.5f;
                animador.SetInteger ("Skill", 3);
            } else if (canUseSkills && skill5TilePlayerTargets.Count > 0 && sharpStarInstance == null && !moving.isPerformingAction && cdts.ThinkCDT <= 0
                        && skillSet.usableSkill [5]) {  /// La habilidad está en turno
                cdts.ThinkCDT = 2.5f;
                animador.SetInteger ("Skill", 5);
            } else if (canUseSkills && skill4TilePlayerTargets.Count > 0 && !moving.isPerformingAction && cdts.ThinkCDT <= 0
                && skillSet.usableSkill[4]) {  /// La habilidad está en turno
                    cdts.ThinkCDT = 2.5f;
                    animador.SetInteger ("Skill", 4);
            } else if (canUseSkills && skill2Restricctions && !moving.isPerformingAction && cdts.ThinkCDT <= 0 
                && skillSet.usableSkill[1]) {  /// La habilidad está en turno
                    cdts.ThinkCDT = 2.5f;
                    animador.SetInteger("Skill", 1);
            }else if(canUseSkills && skill2TilePlayerTargets.Count > 0 && !moving.isPerformingAction && cdts.ThinkCDT <= 0
                && skillSet.usableSkill[0]){  /// La habilidad está en turno
                    cdts.ThinkCDT = 2.5f;
                    animador.SetInteger("Skill", 0);
            }else if(!moving.isPerformingAction){
                // A trap chosen by AIChooseTrap on an earlier tick is thrown here, facing
                // attackDirection first. UseTrap only starts the animation.
                if (trapSelection != -1 && attackDirection != InputController.InputDirection.None && cdts.AttackCDT <= 0) {
                    FlipCharacter (attackDirection);
                    UseTrap ();
                    cdts.AttackCDT = 0.5f;
                } else if (trapSelection == -1 && alliesInReach.Count > 0 && thereAreUsableTraps && cdts.ComboCDT <= 0) {
                    cdts.ComboCDT = 1f;
                    AIChooseTrap ();
                } else if (nearestTrap.x != -1 && nearestTrap.y != -1) {
                    moving.AICharacterMoveToPosition (nearestTrap);
                } else if (cdts.RoundCDT <= 0) {
                    // Turning to face the target takes priority over moving and attacking on this
                    // tick.
                    if ((moving.target.moving.posX > moving.posX && !moving.facingRight) ||
                    (moving.target.moving.posX < moving.posX && moving.facingRight)) {
                        flipCharacter ();
                    } else if (new Vector2 (moving.posX, moving.posY) != moving.targetLocation || !moving.foundWay) {
                        moving.AICharacterMove (false, false);
                    } else if (cdts.AttackCDT <= 0) {
                        if ((moving.target.moving.posX > moving.posX && !moving.facingRight) ||
                        (moving.target.moving.posX < moving.posX && moving.facingRight)) {
                            flipCharacter ();
                        }
                        if (CalculateDistance (moving.target) > 0 && skillSet.PassiveTriggered(0) &&
                            skillSet.currentAmmo > 0) {
                            Vector2 targetPosition = new Vector2 (moving.target.moving.posX, moving.target.moving.posY);
                            if (targetPosition.x == moving.posX) {
                                if (targetPosition.y > moving.posY) {
                                    attackDirection = InputController.InputDirection.Up;
                                } else {
                                    attackDirection = InputController.InputDirection.Down;
                                }
                            } else if (targetPosition.x > moving.posX) {
                                attackDirection = InputController.InputDirection.Right;
                            } else {
                                attackDirection = InputController.InputDirection.Left;
                            }
                            FlipCharacter (attackDirection);
                            // The Attack2 trigger only starts the throw; the ammo is spent in
                            // ThrowProjectile.
                            animador.SetTrigger("Attack2");
                            cdts.AttackCDT = 0.4f;
                        }
                    } else if (CalculateDistance (moving.target) == 0) {
                        Vector2 targetPosition = new Vector2 (moving.target.moving.posX, moving.target.moving.posY);
                        if (targetPosition.x == moving.posX) {
                            if (targetPosition.y > moving.posY) {
                                attackDirection = InputController.InputDirection.Up;
                            } else {
                                attackDirection = InputController.InputDirection.Down;
                            }
                        } else if (targetPosition.x > moving.posX) {
                            attackDirection = InputController.InputDirection.Right;
                        } else {
                            attackDirection = InputController.InputDirection.Left;
                        }
                        FlipCharacter (attackDirection);
                        animador.SetTrigger ("Attack");
                        cdts.AttackCDT = 0.4f;
                    }
                    cdts.RoundCDT = moving.timeToReachTarget;
                }
            }
        }
    }
    
    /// <summary>
    /// Plays the first ParticleSystem found under chargedAttackEffect, once, because
    /// chargedEffectUsed latches after the first play. A missing child ParticleSystem makes the
    /// Play call throw a NullReferenceException.
    /// </summary>
    public void ChargedAttackEffect(){
        if(chargedAttackEffect != null && !chargedEffectUsed){
            chargedAttackEffect.GetComponentInChildren<ParticleSystem>().Play();
            chargedEffectUsed = true;
        }
    }

    /// <summary>
    /// Releases a charged attack. Only when initAttack is set does it clear Charged, fire Attack
    /// and reset both charging flags.
    /// </summary>
    protected void StalosAKeyUp () {
        if (initAttack) { // Si el ataque se ha confirmado
            animador.SetBool("Charged", false);
            animador.SetTrigger("Attack");
            initAttack = false;
            isCharging = false;
        }
    }

    /// <summary>
    /// Hits the tile next to Stalos in attackDirection, treating any direction other than Up, Down
    /// or Left as Right. hit stays false when that tile would fall off the board, so nothing is
    /// damaged or marked.
    /// </summary>
    protected void BasicAttack () {
        Pair<int, int> target = new Pair<int, int>();
        bool hit = false;
        if (attackDirection == InputController.InputDirection.Up) {
            if (moving.posY + 1 < board.tilesY) {
                target.First = moving.posX;
                target.Second = moving.posY + 1;
                hit = true;
            }
        } else if (attackDirection == InputController.InputDirection.Down) {
            if (moving.posY > 0) {
                target.First = moving.posX;
                target.Second = moving.posY - 1;
                hit = true;
            }
        } else if (attackDirection == InputController.InputDirection.Left) {
            if (moving.posX + 1 > 0) {
                target.First = moving.posX - 1;
                target.Second = moving.posY;
                hit = true;
            }
        } else if (moving.posX + 1 < board.tilesX) {
            target.First = moving.posX + 1;
            target.Second = moving.posY;
            hit = true;
        }
        if (hit) {
            board.tileDamage (target.First, target.Second, this, false);
            board.signArea (target.First, target.Second, 1.2f, 1);
        }
    }

    /// <summary>
    /// Spawns skillsVFX entry 5 half a unit forward and copies Stalos's rotation onto it. Its
    /// StalosDagger child gets this controller and the board. That child name must exist in the
    /// prefab, or Find returns null and the GetComponent call after it throws.
    /// </summary>
    public void ThrowProjectile() {
        GameObject projectile = GetComponent<StalosSkillsVFX>().InstantiateEffect(transform, GetComponent<StalosSkillsVFX>().skillsVFX[5], false, Vector3.forward * 0.5f);
        projectile.transform.rotation = transform.rotation;
        projectile.transform.Find("StalosDagger").GetComponent<StalosDaggerAttack>().stalos = this;
        projectile.transform.Find("StalosDagger").GetComponent<StalosDaggerAttack>().board = board;
        
        // aiHandle checks currentAmmo > 0 before ordering the next ranged throw, so this decrement
        // is what limits repeated shots.
        skillSet.lastShoot = Time.time;
        skillSet.currentAmmo--;
    } 

    /// <summary>
    /// Sets the ContinueCombo animator flag. Under AI, it is true only when none of the four
    /// orthogonal neighbours holds a live character with typeCharacter "E"; a live "E" at (posX+1,
    /// posY) sets it false. Under player control, it is true while the held attack input equals
    /// attackDirection.
    /// </summary>
    public void CheckContinueCombo(){
        if(controlledByAI){
            List<Pair<int, int>> hitPositions = new List<Pair<int, int>> ();
            hitPositions.Add (new Pair<int, int> (moving.posX + 1, moving.posY));
            hitPositions.Add (new Pair<int, int> (moving.posX - 1, moving.posY));
            hitPositions.Add (new Pair<int, int> (moving.posX, moving.posY + 1));
            hitPositions.Add (new Pair<int, int> (moving.posX, moving.posY - 1));
            bool thereIsNotAnyAlly = true;
            for (int i = 0; i < hitPositions.Count; i++) {
                GameObject tileCharacter = board.GetCharacterInTile (hitPositions [i].First, hitPositions [i].Second);
                // The tile's object must carry a CharacterController, or reading typeCharacter
                // here throws.
                if (tileCharacter != null && tileCharacter.GetComponent<CharacterController>().typeCharacter == "E" &&
                    !tileCharacter.GetComponent<CharacterController>().moving.death) {
                    thereIsNotAnyAlly = false;
                }
            }
            if (thereIsNotAnyAlly) {
                animador.SetBool("ContinueCombo", true);
            } else {
                animador.SetBool("ContinueCombo", false);
            }
        } else {
            if(myInput.characterAttack == attackDirection){
                animador.SetBool("ContinueCombo", true);
            } else {
                animador.SetBool("ContinueCombo", false);
            }
        }
    }

    /**
     * @brief: Selecciona la trampa que Stalos va a lanzar. 
     * @param: buttonPressed:string - Botón que ha pulsado el jugador al que se le va a aplicar el control.
     */
    protected void SelectTrap (string buttonPressed) {
        // Each button toggles one slot: X is 0, A is 1 and B is 2. Pressing the selected slot's
        // button clears the selection; otherwise that slot is selected only if it has traps in
        // hand, and with none left the current selection stays. Any other string changes nothing.
        // In tutorial mode the matching basic action is reported to the board.
        switch (buttonPressed) {
            case "X":
                if (trapSelection == 0) {
                    trapSelection = -1;
                } else if (trapsCounter [0] > 0) {
                    trapSelection = 0;
                    if (board.tutorialMode) {
                        board.BasicActionPressed (this, BoardController.TutorialObjective.basicAction_A);
                    }
                }
                break;
            case "A":
                if (trapSelection == 1) {
                    trapSelection = -1;
                } else if (trapsCounter [1] > 0) {
                    trapSelection = 1;
                    if (board.tutorialMode) {
                        board.BasicActionPressed (this, BoardController.TutorialObjective.basicAction_B);
                    }
                }
                break;
            case "B":
                if (trapSelection == 2) {
                    trapSelection = -1;
                } else if (trapsCounter [2] > 0) {
                    trapSelection = 2;
                    if (board.tutorialMode) {
                        board.BasicActionPressed (this, BoardController.TutorialObjective.basicAction_C);
                    }
                }
                break;
        }
    }

    /**
     * @brief: Usa la trampa seleccionada. 
     */
    protected void UseTrap () {
        /// Calculamos la posición a la que va a ir la trampa
        Pair<int, int> target = new Pair<int, int> ();
        // The target is the adjacent tile in attackDirection, with any direction but Up, Down or
        // Left treated as Right. Only the ThrowTrap trigger fires here, and only for an on-board
        // tile with no trap on it. The throw recomputes the tile from attackDirection when it
        // runs, so that field must not change in between.
        bool positionCorrect = false;
        if (attackDirection == InputController.InputDirection.Up) {
            if (moving.posY + 1 < board.tilesY) {
                target.First = moving.posX;
                target.Second = moving.posY + 1;
                positionCorrect = true;
            }
        } else if (attackDirection == InputController.InputDirection.Down) {
            if (moving.posY > 0) {
                target.First = moving.posX;
                target.Second = moving.posY - 1;
                positionCorrect = true;
            }
        } else if (attackDirection == InputController.InputDirection.Left) {
            if (moving.posX > 0) {
                target.First = moving.posX - 1;
                target.Second = moving.posY;
                positionCorrect = true;
            }
        } else if (moving.posX + 1 < board.tilesX) {
            target.First = moving.posX + 1;
            target.Second = moving.posY;
            positionCorrect = true;
        }
        if (positionCorrect && board.tiles [target.First, target.Second].stalosTrap == null) {
            animador.SetTrigger("ThrowTrap");
        }
    }

    protected void ThrowTrap(){
        // The throw sound plays even when the checks below end up placing nothing.
        AudioController.current.audioPSWV (AudioBattle.baudio.stalos_throwTrap, true, 1);
        /// Calculamos la posición a la que va a ir la trampa
        Pair<int, int> target = new Pair<int, int> ();
        // Same tile choice as UseTrap, computed again from the current attackDirection.
        bool positionCorrect = false;
        if (attackDirection == InputController.InputDirection.Up) {
            if (moving.posY + 1 < board.tilesY) {
                target.First = moving.posX;
                target.Second = moving.posY + 1;
                positionCorrect = true;
            }
        } else if (attackDirection == InputController.InputDirection.Down) {
            if (moving.posY > 0) {
                target.First = moving.posX;
                target.Second = moving.posY - 1;
                positionCorrect = true;
            }
        } else if (attackDirection == InputController.InputDirection.Left) {
            if (moving.posX > 0) {
                target.First = moving.posX - 1;
                target.Second = moving.posY;
                positionCorrect = true;
            }
        } else if (moving.posX + 1 < board.tilesX) {
            target.First = moving.posX + 1;
            target.Second = moving.posY;
            positionCorrect = true;
        }
        // Placement needs an in-bounds tile, a selected slot and at least one trap in that slot. A
        // trapSelection of -1 is rejected before it could index trapsCounter.
        if (positionCorrect && trapSelection != -1 && trapsCounter [trapSelection] > 0) {
            Stalos_Traps_Variables stalosVars;
            // Prefabs and materials come from the Stalos_Traps_Variables component on
            // ArtisticVariablesController.current. A missing component or base model throws before
            // anything is placed.
            if ((stalosVars = ArtisticVariablesController.current.GetComponent<Stalos_Traps_Variables> ()) != null) {
                if (stalosVars.trapModel != null) {
                    // The world position is the tile index times the tile size on each axis, at a
                    // fixed height. Tile (3,1) with udW 2 and udH 1.5 lands at (6, VALOR_EJE_Y,
                    // 1.5). The model is then parented to the board.
                    GameObject newTrap = Instantiate (stalosVars.trapModel,
                        new Vector3 (target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                    newTrap.transform.parent = board.gameObject.transform;
                    // The tile records the trap object and its slot, so a later pickup in Update
                    // or UnregisterTrap can find both. RegisterTrapPosition then stores the tile
                    // in the slot array and takes one from the count.
                    board.tiles [target.First, target.Second].stalosTrap = newTrap;
                    board.tiles [target.First, target.Second].stalosTrapType = trapSelection;
                    RegisterTrapPosition (new Vector2 (target.First, target.Second), trapSelection);
                    GameObject trap = null;
                    // Lightning is only the starting value; the selected slot maps to the weapon's
                    // trap1, trap2 or trap3 type.
                    WeaponItemData.TrapType trapType = WeaponItemData.TrapType.Lightning;
                    switch (trapSelection) {
                        case 0: 
                            trapType = stats.equipedWeapon.trap1Type;
                        break;
                        case 1: 
                            trapType = stats.equipedWeapon.trap2Type;
                        break;
                        case 2: 
                            trapType = stats.equipedWeapon.trap3Type;
                        break;
                    }        
                    // Each type adds its own effect prefab as a child of the base model. When a
                    // material is set, its main texture is copied onto both materials of the
                    // GFX/Trampa_Stalos2/Cylinder001 mesh. Reading Renderer.materials gives this
                    // renderer its own material copies, so other traps keep their textures. A
                    // missing effect prefab throws after the base model and slot entry above are
                    // already registered.
                    switch (trapType) {
                        case WeaponItemData.TrapType.Lightning:
                        if (stalosVars.lightningTrapPrefab != null) {
                            trap = Instantiate(stalosVars.lightningTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.lightningTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.lightningTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.lightningTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Lightning trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Wind:
                        if (stalosVars.windTrapPrefab != null) {
                            trap = Instantiate(stalosVars.windTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.windTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.windTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.windTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Wind trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Rock:
                        if (stalosVars.rockTrapPrefab != null) {
                            trap = Instantiate(stalosVars.rockTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.rockTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.rockTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.rockTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Rock trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Toxic:
                        if (stalosVars.toxicTrapPrefab != null) {
                            trap = Instantiate(stalosVars.toxicTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.toxicTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.toxicTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.toxicTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Toxic trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Light:
                        if (stalosVars.lightTrapPrefab != null) {
                            trap = Instantiate(stalosVars.lightTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.lightTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.lightTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.lightTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Ice:
                        if (stalosVars.iceTrapPrefab != null) {
                            trap = Instantiate(stalosVars.iceTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.iceTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.iceTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.iceTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                        case WeaponItemData.TrapType.Fire:
                        if (stalosVars.fireTrapPrefab != null) {
                            trap = Instantiate(stalosVars.fireTrapPrefab,
                                new Vector3(target.First * board.udW, Constantes.VALOR_EJE_Y, target.Second * board.udH), Quaternion.identity);
                            trap.transform.parent = newTrap.transform;
                            if(stalosVars.fireTrapMaterial != null){
                                    newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[0].SetTexture("_MainTex", stalosVars.fireTrapMaterial.mainTexture);
                                newTrap.transform.Find ("GFX").Find ("Trampa_Stalos2").Find ("Cylinder001").GetComponent<MeshRenderer> ().materials[1].SetTexture("_MainTex", stalosVars.fireTrapMaterial.mainTexture);
                            }
                        } else {
                            throw new System.Exception("Light trap effect prefab not set in GeneralVariables prefab.");
                        }
                        break;
                    }
                    // The effect's StalosSkill_TrapController gets the board, its own tile and
                    // this controller.
                    if (trap != null) {
                        trap.GetComponent<StalosSkill_TrapController>().board = board;
                        trap.GetComponent<StalosSkill_TrapController>().myPosition = target;
                        trap.GetComponent<StalosSkill_TrapController>().stalos = this;
                    }
                    // When that was the last trap in the slot, the count is pinned at 0 and the
                    // selection cleared. A player with traps left keeps the slot selected for the
                    // next throw.
                    if (trapsCounter [trapSelection] <= 0) {
                        trapsCounter [trapSelection] = 0;
                        trapSelection = -1;
                    }
                    // The AI drops the selection after each throw, so aiHandle goes back through
                    // AIChooseTrap next time.
                    if (controlledByAI) {
                        trapSelection = -1;
                    }
                } else {
                    throw new System.Exception("Trap model not set in GeneralVariables prefab.");
                }
            } else {
                throw new System.Exception("Can't find component Stalos_Traps_Variables in GeneralVariables prefab");
            }
        }
    }

    /// <summary>
    /// Finds the closest placed trap Stalos can walk back to. Candidates are occupied entries from
    /// all three arrays whose tile is free and whose trap object has at most one child transform.
    /// Distance comes from moving.CalculateDistance, and only a strictly smaller value replaces the
    /// best, so ties keep the earlier array and index. Returns (-1,-1) when nothing qualifies.
    /// </summary>
    protected Vector2 GetNearestUsedTrap () {
        Vector2 currentPosition = new Vector2 (moving.posX, moving.posY);
        Vector2 bestTrapPosition = new Vector2(-1, -1);
        for (int i = 0; i < firstTrapPosition.Length ; i++) {
            // The freeTile check drops traps under a character. The tile's stalosTrap object is
            // then read directly for its child count.
            if ((firstTrapPosition [i].x != -1 && firstTrapPosition [i].y != -1)
                && board.freeTile ((int)firstTrapPosition [i].x, (int)firstTrapPosition [i].y)
                && board.tiles[(int)firstTrapPosition [i].x, (int)firstTrapPosition [i].y].stalosTrap.transform.childCount <= 1) {
                if (bestTrapPosition.x != -1 && bestTrapPosition.y != -1) {
                    if (moving.CalculateDistance (firstTrapPosition [i]) < moving.CalculateDistance (bestTrapPosition)) {
                        bestTrapPosition = firstTrapPosition [i];
                    }
                } else {
                    bestTrapPosition = firstTrapPosition [i];
                }
            }
        }
        for (int i = 0; i < secondTrapPosition.Length; i++) {
            if ((secondTrapPosition [i].x != -1 && secondTrapPosition [i].y != -1)
                && board.freeTile ((int)secondTrapPosition [i].x, (int)secondTrapPosition [i].y)
                && board.tiles[(int)secondTrapPosition [i].x, (int)secondTrapPosition [i].y].stalosTrap.transform.childCount <= 1) {
                if (bestTrapPosition.x != -1 && bestTrapPosition.y != -1) {
                    if (moving.CalculateDistance (secondTrapPosition [i]) < moving.CalculateDistance (bestTrapPosition)) {
                        bestTrapPosition = secondTrapPosition [i];
                    }
                } else {
                    bestTrapPosition = secondTrapPosition [i];
                }
            }
        }
        for (int i = 0; i < thirdTrapPosition.Length; i++) {
            if ((thirdTrapPosition [i].x != -1 && thirdTrapPosition [i].y != -1)
                && board.freeTile ((int)thirdTrapPosition [i].x, (int)thirdTrapPosition [i].y)
                && board.tiles[(int)thirdTrapPosition [i].x, (int)thirdTrapPosition [i].y].stalosTrap.transform.childCount <= 1) {
                if (bestTrapPosition.x != -1 && bestTrapPosition.y != -1) {
                    if (moving.CalculateDistance (thirdTrapPosition [i]) < moving.CalculateDistance (bestTrapPosition)) {
                        bestTrapPosition = thirdTrapPosition [i];
                    }
                } else {
                    bestTrapPosition = thirdTrapPosition [i];
                }
            }
        }
        return bestTrapPosition;
    }

    /// <summary>
    /// Stores a new trap tile in the first empty (-1,-1) entry of the slot's array and takes one
    /// from that slot's count. The flag stops later empty entries from being filled too. With no
    /// empty entry, or a trapType outside 0..2, nothing changes. [(5,2),(-1,-1)] with (3,3) becomes
    /// [(5,2),(3,3)], and the count drops by one.
    /// </summary>
    protected void RegisterTrapPosition (Vector2 position, int trapType) {
        switch (trapType) {
            case 0:
                if (firstTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < firstTrapPosition.Length; i++) {
                        if (!unregistered && firstTrapPosition [i].x == -1 && firstTrapPosition [i].y == -1) {
                            firstTrapPosition [i] = position;
                            unregistered = true;
                            // This decrement is what makes trapsCounter count traps still in hand
                            // once one is on the board.
                            trapsCounter [trapType]--;
                        }
                    }
                }
                break;
            case 1:
                if (secondTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < secondTrapPosition.Length; i++) {
                        if (!unregistered && secondTrapPosition [i].x == -1 && secondTrapPosition [i].y == -1) {
                            secondTrapPosition [i] = position;
                            unregistered = true;
                            trapsCounter [trapType]--;
                        }
                    }
                }
                break;
            case 2:
                if (thirdTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < thirdTrapPosition.Length; i++) {
                        if (!unregistered && thirdTrapPosition [i].x == -1 && thirdTrapPosition [i].y == -1) {
                            thirdTrapPosition [i] = position;
                            unregistered = true;
                            trapsCounter [trapType]--;
                        }
                    }
                }
                break;
        }
    }
    
    /// <summary>
    /// Frees the first entry equal to position, adds one back to the slot's count, plays the pickup
    /// sound and, in tutorial mode, reports the recovery. Every later entry then shifts one place
    /// left, keeping used entries packed at the front: [(1,1),(2,2),(3,3)] minus (2,2) becomes
    /// [(1,1),(3,3),(-1,-1)]. No match, or a trapType outside 0..2, changes nothing.
    /// </summary>
    protected void UnregisterTrapPosition (Vector2 position, int trapType) {
        switch (trapType) {
            case 0:
                if (firstTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < firstTrapPosition.Length; i++) {
                        if (!unregistered) {
                            if (firstTrapPosition [i].x == position.x && firstTrapPosition [i].y == position.y) {
                                firstTrapPosition [i] = new Vector2 (-1, -1);
                                unregistered = true;
                                // Paired with the decrement in RegisterTrapPosition, this puts the
                                // picked-up trap back in hand.
                                trapsCounter [trapType]++;   
                                AudioController.current.audioPSWV (AudioBattle.baudio.stalos_pickupTrap, true, 1);
                                if(board.tutorialMode){
                                board.TrapRecovered(this);
                                }
                            }
                        } else {
                            // This is reached only after a match at an earlier index, so i is at
                            // least 1. The copy moves each entry back into the gap and leaves
                            // (-1,-1) behind.
                            if (i > 0) {
                                firstTrapPosition [i - 1] = firstTrapPosition [i];
                                firstTrapPosition [i] = new Vector2(-1, -1);
                            }
                        }
                    }
                }
                break;
            case 1:
                if (secondTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < secondTrapPosition.Length; i++) {
                        if (!unregistered) {
                            if (secondTrapPosition [i].x == position.x && secondTrapPosition [i].y == position.y) {
                                secondTrapPosition [i] = new Vector2 (-1, -1);
                                unregistered = true;
                                trapsCounter [trapType]++;   
                                AudioController.current.audioPSWV (AudioBattle.baudio.stalos_pickupTrap, true, 1);
                                if(board.tutorialMode){
                                board.TrapRecovered(this);
                                }
                            }
                        } else {
                            if (i > 0) {
                                secondTrapPosition [i - 1] = secondTrapPosition [i];
                                secondTrapPosition [i] = new Vector2(-1, -1);
                            }
                        }
                    }
                }
                break;
            case 2:
                if (thirdTrapPosition != null) {
                    bool unregistered = false;
                    for (int i = 0; i < thirdTrapPosition.Length; i++) {
                        if (!unregistered) {
                            if (thirdTrapPosition [i].x == position.x && thirdTrapPosition [i].y == position.y) {
                                thirdTrapPosition [i] = new Vector2 (-1, -1);
                                unregistered = true;
                                trapsCounter [trapType]++;   
                                AudioController.current.audioPSWV (AudioBattle.baudio.stalos_pickupTrap, true, 1);
                                if(board.tutorialMode){
                                    board.TrapRecovered(this);
                                }
                            }
                        } else {
                            if (i > 0) {
                                thirdTrapPosition [i - 1] = thirdTrapPosition [i];
                                thirdTrapPosition [i] = new Vector2(-1, -1);
                            }
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Unregisters the trap from this position (including the Stalos' internal registration and board registration).
    /// </summary>
    /// <param name="positionX">Position X.</param>
    /// <param name="positionY">Position Y.</param>
    public void UnregisterTrap (int positionX, int positionY) {

        // Does nothing on a tile without a trap. Types outside 0..2 skip the slot bookkeeping, but
        // the object is still destroyed and the tile reset to no trap with type -1.
        if (board.tiles [positionX, positionY].stalosTrap != null) {
            if (board.tiles [positionX, positionY].stalosTrapType >= 0 &&
              board.tiles [positionX, positionY].stalosTrapType < 3) {
                UnregisterTrapPosition (new Vector2 (positionX, positionY),
                  board.tiles [positionX, positionY].stalosTrapType);
            }
            Destroy (board.tiles [positionX, positionY].stalosTrap); /// Destruye la instancia
            board.tiles [positionX, positionY].stalosTrap = null;
            board.tiles [positionX, positionY].stalosTrapType = -1;
        }
    }

    /// <summary>
    /// Chooses a trap slot and throw direction for the AI. Each slot with traps in hand scores its
    /// best direction through GetTrapMaxTargets; empty slots score 0 with direction None. The
    /// highest score wins, ties going to the lower slot, and a slot scoring 0 is never picked.
    /// Scores [0,2,2] pick slot 1 through SelectTrap("A"). aiHandle calls this only with
    /// trapSelection at -1, so SelectTrap selects rather than toggling off.
    /// </summary>
    protected void AIChooseTrap() {
        WeaponItemData.TrapType[] equipedTraps = {stats.equipedWeapon.trap1Type, stats.equipedWeapon.trap2Type, stats.equipedWeapon.trap3Type};
        List<Pair<int,InputController.InputDirection>> targetList = new List<Pair<int,InputController.InputDirection>>();
        int bestTrap = -1;
        for (int i = 0; i < 3; ++i) {
            bool trapAvailable = trapsCounter[i] > 0; 
            if(trapAvailable){
                int[] targetTrap = new int[4];
                int bestDirection = 0;
                for (int j = 0; j < 4; j++) {
                    // Directions come from casting j, 0 to 3, to InputDirection, so the four
                    // scores follow whichever enum members hold those values.
                    targetTrap[j] = GetTrapMaxTargets(equipedTraps[i], (InputController.InputDirection)j);
                    if(j > 0){
                        // Strictly greater keeps the first best direction on ties.
                        if(targetTrap[j] > targetTrap[bestDirection]){
                            bestDirection = j;
                        }
                    }
                }
                targetList.Add(new Pair<int, InputController.InputDirection> (targetTrap[bestDirection], (InputController.InputDirection)bestDirection));
            } else {
                targetList.Add(new Pair<int, InputController.InputDirection> (0, InputController.InputDirection.None));
            }
        }
        for (int i = 0; i < targetList.Count; i++) {
            if(targetList[i].First > 0){
                if(bestTrap == -1){
                    bestTrap = i;
                } else {
                    if(targetList[i].First > targetList[bestTrap].First){
                        bestTrap = i;
                    }
                }
            }
        }
        
        // With every slot at 0, nothing is selected and attackDirection is left as it was.
        if(bestTrap > -1){
            switch(bestTrap){
                case 0:
                    SelectTrap ("X");
                break;
                case 1:
                    SelectTrap ("A");
                break;
                case 2:
                    SelectTrap ("B");
                break;
            }
        // Setting attackDirection is what lets the next aiHandle tick take the throw branch.
        attackDirection = targetList[bestTrap].Second;
        }
    }

    /// <summary>
    /// Counts the live players, typeCharacter "P", a trap would hit if thrown in the given
    /// direction. The target is the adjacent tile; a direction outside the four cases leaves it at
    /// (0,0). A tile scores only if it is valid, holds no trap, and has typeContent "P".
    /// </summary>
    protected int GetTrapMaxTargets (  WeaponItemData.TrapType trapType, InputController.InputDirection direction) {
        int posX = 0, posY = 0, effectiveTargets = 0;
        switch (direction) {
            case InputController.InputDirection.Down:
                posX = moving.posX;
                posY = moving.posY - 1;
            break;
            case InputController.InputDirection.Up:
                posX = moving.posX;
                posY = moving.posY + 1;
            break;
            case InputController.InputDirection.Right:
                posX = moving.posX + 1;
                posY = moving.posY;
            break;
            case InputController.InputDirection.Left:
                posX = moving.posX - 1;
                posY = moving.posY;
            break;
        }
        // Fire and Rock count every live player in the 3x3 block around the target, centre
        // included: a player on the target plus one diagonal to it gives 2. Every other type
        // counts only the target tile, giving 0 or 1.
        if (trapType == WeaponItemData.TrapType.Fire || trapType == WeaponItemData.TrapType.Rock) { /// Trampas AoE 3x3
            List<Pair<int, int>> effectArea = new List<Pair<int, int>>();
            if (board.ValidTile(posX, posY)
                && board.tiles [posX, posY].stalosTrap == null
                && board.tiles [posX, posY].typeContent == "P") {
                effectArea = TrapRadialEffect (posX, posY, 1, true);
                for (int j = 0; j < effectArea.Count; j++) {
                    GameObject tileCharacter = board.GetCharacterInTile (effectArea [j].First, effectArea [j].Second);
                    if (tileCharacter != null) {
                        CharacterController tileController = tileCharacter.GetComponent<CharacterController> ();
                        if (tileController != null && tileController.typeCharacter == "P" && !tileController.moving.death) {
                            effectiveTargets++;
                        }
                    }
                }
            }
        } else { /// Trampas puntuales
            if (board.ValidTile(posX, posY)
                && board.tiles [posX, posY].stalosTrap == null
                && board.tiles [posX, posY].typeContent == "P") {
                GameObject tileCharacter = board.GetCharacterInTile (posX, posY);
                if (tileCharacter != null) {
                    CharacterController tileController = tileCharacter.GetComponent<CharacterController> ();
                    if (tileController != null && tileController.typeCharacter == "P" && !tileController.moving.death) {
                        effectiveTargets++;
                    }
                }
            }
        }
        return effectiveTargets;
    }

    /// <summary>
    /// Returns every coordinate in the square of side 2*effectLength+1 around the position,
    /// optionally without the centre. effectLength 1 gives 9 pairs, or 8 without the centre. Pairs
    /// are not checked against the board size.
    /// </summary>
    protected List<Pair<int, int>> TrapRadialEffect (int positionX, int positionY, int effectLength, bool centerIncluded) {
        List<Pair<int, int>> effectArea = new List<Pair<int, int>> ();
        for (int i = effectLength * -1; i <= effectLength; i++) {
            for (int j = effectLength * -1; j <= effectLength; j++) {
                if (centerIncluded) {
                    effectArea.Add (new Pair<int, int> (positionX + i, positionY + j));
                } else {
                    if (i != 0 || j != 0) {
                        effectArea.Add (new Pair<int, int> (positionX + i, positionY + j));
                    }
                }
            }
        }
        return effectArea;
    }

    /// <summary>
    /// Puts the animator's Skill and Token integers back to -1, the value aiHandle writes for Skill
    /// on takeover.
    /// </summary>
    public void ResetAnimatorSkills(){
        animador.SetInteger ("Skill", -1);
        animador.SetInteger ("Token", -1);
    }
    /// <summary>
    /// Clears the animator's skill and token, then runs skill 0 on skillSet.skillTarget with the
    /// given modifier. The wind and rock variants do the same for skills 1 and 2.
    /// </summary>
    public void ExecuteLightningSkill(int skillModifier){
        animador.SetInteger ("Skill", -1);
        animador.SetInteger ("Token", -1);
        skillSet.ExecuteSkill (0, skillModifier, skillSet.skillTarget);
    }

    public void ExecuteWindSkill(int skillModifier){
        // With token slot 1 set to Caballo or Reina, the animator Skill and Token are left as they
        // are and only the skill runs.
        if (stats.equipedTokens[1] != Skill.SkillToken.Caballo && stats.equipedTokens[1] != Skill.SkillToken.Reina) {
            animador.SetInteger ("Skill", -1);
            animador.SetInteger ("Token", -1);
        }
        skillSet.ExecuteSkill (1, skillModifier, skillSet.skillTarget);
    }

    public void ExecuteRockSkill(int skillModifier){
        animador.SetInteger ("Skill", -1);
        animador.SetInteger ("Token", -1);
        skillSet.ExecuteSkill (2, skillModifier, skillSet.skillTarget);
    }

    /**
     * @brief: Ejecuta la habilidad indicada sobre el objetivo actual de la habilidad.
     */
    public void ExecuteSkill(int skill){
        // Runs the given skill index with modifier 0 on the current skill target, without touching
        // any animator parameter.
        skillSet.ExecuteSkill (skill, 0, skillSet.skillTarget);
    }

    /// <summary>
    /// Damages the tile directly in front, chosen by facing alone, unlike BasicAttack, which also
    /// handles up and down.
    /// </summary>
    public void comboHit() {
        if (moving.facingRight) {
            board.tileDamage (moving.posX + 1, moving.posY, this, false);
        } else {
            board.tileDamage (moving.posX - 1, moving.posY, this, false);
        }
    }

    /// <summary>
    /// Targets the same tile as comboHit. Damage is applied first, then breakGuard on that tile.
    /// </summary>
    public void breakHit() {
        if (moving.facingRight) {
            board.tileDamage (moving.posX + 1, moving.posY, this, false);
            board.breakGuard (moving.posX + 1, moving.posY);
        } else {
            board.tileDamage (moving.posX - 1, moving.posY, this, false);
            board.breakGuard (moving.posX - 1, moving.posY);
        }
    }

    protected void specialSkills () {
        if (stats.energy > 0) {
        }
    }

    /// <summary>
    /// Interrupt after being hit. It stops the looping skill sounds, clears the attack, skill, aim
    /// and charged animator state and Apressed, and turns off the battle camera's zoom.
    /// </summary>
    public void ResetByDamage () {
        recieveDamageSFX();
        animador.ResetTrigger("Attack");
        animador.SetInteger("Skill", -1);
        animador.SetBool("Aim", false);
        animador.SetBool("Charged", false);
        Apressed = false;
        MainCameraController.mainCam.GetComponent<BattleCam> ().zoomIn = false;
    }

    /// <summary>
    /// Marks skill areas on the board, but only numSkill 1 has a case: it marks the tile in front,
    /// by facing, with signArea at 1f and 1. searchPosition runs first, before posX and posY are
    /// read.
    /// </summary>
    protected void showArea (int numSkill) {
        searchPosition ();
        int posX = moving.posX;
        int posY = moving.posY;
        int maxX = moving.maxX;
        int maxY = moving.maxY;

        switch (numSkill) {
            case 1:
                if (moving.facingRight) {
                    board.signArea (posX + 1, posY, 1f, 1);
                } else {
                    board.signArea (posX - 1, posY, 1f, 1);
                }
                break;
        }
    }
    
    /// <summary>
    /// Unity calls this when the object is destroyed. The looping sounds are stopped and the skill
    /// set's combat state is reset.
    /// </summary>
    protected void OnDestroy() {
        StopLoopsSFX();
        skillSet.ResetCombat ();
    }

    /// <summary>
    /// Taking damage only silences the looping skill sounds here.
    /// </summary>
    public void recieveDamageSFX(){
        StopLoopsSFX();
    }

	/**
     * @brief: Apaga todos los loops de audio en curso.
     */
	public void StopLoopsSFX(){
        // Four of these calls stop or fade a loop; EstampidaElectricaOUTSFX instead plays its
        // closing clip.
        OrbeEstaticoLoopOFFSFX();
        AltaTensionEstadoOFFSFX();
        EstampidaElectricaOUTSFX();
        DefensiveStreamLoopOFFSFX();
        EstrellaAfiladaLoopOFFSFX();
    }

    /**
     * @brief: Ejecuta el audio de Estoque relámpago.
     */
    public void EstoqueRalampagoSFX(){
        // The (bool) cast uses Unity's object check, so each SFX method skips the call when the
        // AudioSource is missing or destroyed. The play methods pass true, and the OFF variants
        // pass false to the same audio method.
        if((bool) AudioBattle.baudio.estoque_relampago){
            AudioController.current.audioPSW(AudioBattle.baudio.estoque_relampago, true);
        }
    }

    /**
     * @brief: Ejecuta el audio del rayo de Estoque relámpago.
     */
    public void EstoqueRalampagoRayoSFX(){
        if((bool) AudioBattle.baudio.estoque_relampago_rayo){
            AudioController.current.audioPSW(AudioBattle.baudio.estoque_relampago_rayo, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Orbe estático.
     */
    public void OrbeEstaticoSFX(){
        if((bool) AudioBattle.baudio.orbe_estatico){
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico, true);
        }
    }
    
    /// <summary>
    /// Starts the static orb loop. OrbeEstaticoLoopOFFSFX stops the same source, and StopLoopsSFX
    /// calls that.
    /// </summary>
    public void OrbeEstaticoLoopSFX(){
        if((bool) AudioBattle.baudio.orbe_estatico_loop){
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico_loop, true);
        }
    }
    
    public void OrbeEstaticoLoopOFFSFX(){
        if((bool) AudioBattle.baudio.orbe_estatico_loop){
            AudioController.current.audioPSW(AudioBattle.baudio.orbe_estatico_loop, false);
        }
    }

    /// <summary>
    /// The explosion goes through audioPS rather than the audioPSW used by most clips in this
    /// class.
    /// </summary>
    public void OrbeEstaticoExplodeSFX(){
        if((bool) AudioBattle.baudio.orbe_estatico_exp){
            AudioController.current.audioPS(AudioBattle.baudio.orbe_estatico_exp, true);
        }
    }

    /**
     * @brief: Ejecuta el audio de impacto de Estampida eléctrica.
     */
    public void EstampidaElectricaINSFX(){
        if((bool) AudioBattle.baudio.estampida_electrica_in){
            AudioController.current.audioPSW(AudioBattle.baudio.estampida_electrica_in, true);
        }
    }

    /**
     * @brief: Ejecuta el audio de Estampida eléctrica OUT.
     */
    public void EstampidaElectricaOUTSFX(){
        if((bool) AudioBattle.baudio.estampida_electrica_out){
            AudioController.current.audioPSW(AudioBattle.baudio.estampida_electrica_out, true);
        }
    }

    /**
     * @brief: Ejecuta el audio de Alta tensión.
     */
    public void AltaTensionSFX(){
        if((bool) AudioBattle.baudio.alta_tension){
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension, true);
        }
    }

    /**
     * @brief: Ejecuta el audio de Alta tensión estado ON.
     */
    public void AltaTensionEstadoONSFX(){
        // The same AudioSource is switched off by AltaTensionEstadoOFFSFX, which StopLoopsSFX
        // calls on damage and on destroy.
        if((bool) AudioBattle.baudio.alta_tension_estado){
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension_estado, true);
        }
    }

    /**
     * @brief: Ejecuta el audio de Alta tensión estado OFF.
     */
    public void AltaTensionEstadoOFFSFX(){
        if((bool) AudioBattle.baudio.alta_tension_estado){
            AudioController.current.audioPSW(AudioBattle.baudio.alta_tension_estado, false);
        }
    }

	/**
     * @brief: Ejecuta el audio de Hojas vendavales.
     */
    public void HojaVendabalSFX(){
        if((bool) AudioBattle.baudio.hoja_vendabal){
            AudioController.current.audioPSW(AudioBattle.baudio.hoja_vendabal, true);
        }
    }

	/**
     * @brief: Ejecuta el audio de Flujo defensivo.
     */
    public void DefensiveStreamSFX(){
        if((bool) AudioBattle.baudio.defensive_stream_in){
            AudioController.current.audioPS(AudioBattle.baudio.defensive_stream_in, true);
        }
    }
    
    /// <summary>
    /// Like DefensiveStreamSFX, the loop goes through audioPS. DefensiveStreamLoopOFFSFX fades it
    /// out instead of cutting it.
    /// </summary>
    public void DefensiveStreamLoopSFX(){
        if((bool) AudioBattle.baudio.defensive_stream_loop){
            AudioController.current.audioPS(AudioBattle.baudio.defensive_stream_loop, true);
        }
    }
    
    public void DefensiveStreamLoopOFFSFX(){
        // Only a loop that is playing is faded, over 0.5 s, through a coroutine owned by this
        // component.
        if((bool) AudioBattle.baudio.defensive_stream_loop && AudioBattle.baudio.defensive_stream_loop.isPlaying){
            StartCoroutine(AudioController.audioFadeOut(AudioBattle.baudio.defensive_stream_loop, 0.5f));
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Ojo del Huracán.
     */
    public void EyeOfTheHurricaneSFX(){
        if((bool) AudioBattle.baudio.eye_of_the_hurricane){
            AudioController.current.audioPSW(AudioBattle.baudio.eye_of_the_hurricane, true);
        }
    }
    
    /**
     * @brief: Ejecuta el audio de Espinas pétreas (Estoque).
     */
    public void EspinasPetreasSFX(){
        if((bool) AudioBattle.baudio.espinas_petreas_estoque){
            AudioController.current.audioPSW(AudioBattle.baudio.espinas_petreas_estoque, true);
        }
    }
    
    /**
     * @brief: Ejecuta el audio de Espinas pétreas (Rocas).
     */
    public void EspinasPetreasRocasSFX(){
        if((bool) AudioBattle.baudio.espinas_petreas){
            AudioController.current.audioPSW(AudioBattle.baudio.espinas_petreas, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Estela quebradiza - Golpe.
     */
    public void EstelaQuebradizaGolpeSFX(){
        if((bool) AudioBattle.baudio.estela_quebradiza_golpe){
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_golpe, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Estela quebradiza - Grieta.
     */
    public void EstelaQuebradizaGrietaSFX(){
        if((bool) AudioBattle.baudio.estela_quebradiza_grieta){
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_grieta, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Estela quebradiza - Rompe Suelo.
     */
    public void EstelaQuebradizaRompeSueloSFX(){
        if((bool) AudioBattle.baudio.estela_quebradiza_rompe_suelo){
            AudioController.current.audioPSW(AudioBattle.baudio.estela_quebradiza_rompe_suelo, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Imantación - Colocar.
     */
    public void ImantacionColocarSFX(){
        if((bool) AudioBattle.baudio.imantación_colocar){
            AudioController.current.audioPSW(AudioBattle.baudio.imantación_colocar, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Imantación - Objeto.
     */
    public void ImantacionObjetoSFX(){
        if((bool) AudioBattle.baudio.imantacion_objeto){
            AudioController.current.audioPSW(AudioBattle.baudio.imantacion_objeto, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Estrella afilada - Disparo.
     */
    public void EstrellaAfiladaDisparoSFX(){
        if((bool) AudioBattle.baudio.estrella_afilada_disparo){
            AudioController.current.audioPSW(AudioBattle.baudio.estrella_afilada_disparo, true);
        }
    }
	
	/**
     * @brief: Ejecuta el audio de Estrella afilada - Loop.
     */
    public void EstrellaAfiladaLoopSFX(){
        // Started here and stopped by EstrellaAfiladaLoopOFFSFX, which StopLoopsSFX calls.
        if((bool) AudioBattle.baudio.estrella_afilada_loop){
            AudioController.current.audioPSW(AudioBattle.baudio.estrella_afilada_loop, true);
        }
    }
    
    public void EstrellaAfiladaLoopOFFSFX(){
        if((bool) AudioBattle.baudio.estrella_afilada_loop){
            AudioController.current.audioPSW(AudioBattle.baudio.estrella_afilada_loop, false);
        }
    }
}
