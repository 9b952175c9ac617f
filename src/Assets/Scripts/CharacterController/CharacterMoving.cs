/*
 * Moves one character across a tile board, driven either by player input or by several AI
 * planners, and keeps the board's tile records in step with the character's grid position. Each
 * planner picks a goal tile and calls InitializeMap, which marks walkable tiles and spreads
 * breadth-first distances out from the goal. GetPath then walks down those distances from the
 * current tile to build a list of direction codes in endPath. The exec methods consume one code
 * per call and try the matching single-tile move; if that tile has since been taken, they clear
 * foundWay and rerun a planner. A move method hands the current tile's data to board.GetTile for
 * the destination, empties the old tile and calls execMove, whose coroutine updates posX/posY,
 * slides the transform and sets the movement cooldown. Planners are meant to be called again and
 * again: foundWay and endPath persist between calls, and a new route is only computed once
 * foundWay is false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches its CharacterController in Start, and again in Update while it is missing; almost every
/// method reads actor.board, so planning and moving need that board to exist first.
/// </summary>
public class CharacterMoving : MonoBehaviour
{
    [Header("Position")]
    public int posX;                    // Position Horitzontal
    [Header("Position")]
    public int posY;                    // Position Vertical
    [HideInInspector] public int proximity;
    /// <summary>
    /// World size of one tile: CharacterMovement multiplies the grid column by udW and the row by
    /// udH to get the slide destination, e.g. udW 1.5 at column 4 gives x 6.
    /// </summary>
    [HideInInspector] public float udW;
    [HideInInspector] public float udH;
    /// <summary>
    /// Grid bounds used by the move checks, GetAdjacentNodes and the escape quadrants;
    /// GetAdjacentNodes indexes nodes, which is sized from the board's tile counts, so these must
    /// not exceed tilesX and tilesY.
    /// </summary>
    [HideInInspector] public int maxX;
    [HideInInspector] public int maxY;
    // CONTROL VARIABLES
    [Header("Control")]
    public bool findTarget;             // Bucle busqueda target
    public bool findSelf;
    public bool foundTarget;            // Target Encontrado
    /// <summary>
    /// True while endPath holds a planned route; the AI planners only rebuild a route when it is
    /// false, and playerMove, blocked steps and spent routes set it back to false.
    /// </summary>
    public bool foundWay;
    public bool active;
    public bool covering;
    public bool facingRight;
    public bool isPerformingAction;     // Está realizando una accion
    public bool blinking;
    public bool death;
    public bool unmoving;
    // Agro
    [Header("Agro / Victim")]
    public int targetX;                 // Target X
    [Header("Agro / Victim")]
    public int targetY;                 // Target Y
    /// <summary>
    /// Character the AI planners head for; AIMove, AICharacterMove, AICharacterMoveToBossPosition
    /// and InitializeMap with evadeHorizontal read it without a null check, so it must be set
    /// before they run.
    /// </summary>
    public CharacterController target;
    /// <summary>
    /// Set by CleanTargetRow to the opposing character nearest to this one between it and its
    /// target; it is not cleared when the row turns out to be clear.
    /// </summary>
    public CharacterController firstFrontTarget;
    public GameObject targetFixed;
    public float damageCount;
    public float totalDamageCount;
    public GameObject animAltered;

    public int[] aggro = new int[0];

    // Pathfinding
    private bool[,] map;
    private Node[,] nodes;
    public Vector2 startLocation;
    public Vector2 targetLocation;
    /// <summary>
    /// Direction codes still to walk, consumed from the front by the exec methods: 0 steps to x-1,
    /// 1 to y+1, 2 to x+1 and 3 to y-1.
    /// </summary>
    public List<int> endPath = new List<int>();
    private System.Action<bool, bool> replanPath;   // The planner whose path execPath follows: finds another way when the next tile is taken
    public List<Vector2> path;
    public List<Vector2> openNodes;
    public List<Vector2> closeNodes;

    // Moving
    [Header("Moving")]
    public bool roundUp;
    [Header("Moving")]
    public bool roundDown;
    /// <summary>
    /// Step counter for moveAround's three-call detour: 0 for the sideways step, 1 and 2 for the
    /// vertical steps chosen by roundUp or roundDown, back to 0 after the third call.
    /// </summary>
    public int roundIt;
    public float roundRan;
    /// <summary>
    /// Pending move code, 0 when idle: 1 is x-1, 2 is y+1, 3 is x+1, 4 is y-1, 5 is x-2 and 6 is
    /// x+2. Every move method refuses to start while it is non-zero, and CharacterMovement resets
    /// it when the slide ends.
    /// </summary>
    public int moveTo;
    float timeMoving;
    /// <summary>
    /// Seconds a one-tile slide takes; Update recomputes it from speed every frame.
    /// </summary>
    public float timeToReachTarget;
    /// <summary>
    /// True from execMove until the CharacterMovement coroutine finishes; it stops a second
    /// execMove and gates playerMove and AIMove.
    /// </summary>
    public bool isMoving;
    /// <summary>
    /// AICharacterEscape sets both escape flags when it starts planning and keeps following endPath
    /// while both hold; once the route is spent or abandoned it clears them so that a later call
    /// plans afresh.
    /// </summary>
    public bool aiNeedToRunAway;
    public bool aiEscaping;
    private GameObject movementEffectPrefab;
    private CharacterController actor;

    /// <summary>
    /// When false, uncontrollableCharacter returns true and input, AI steps, the exec methods and
    /// moveAround are all skipped; the raw move methods do not check it.
    /// </summary>
    public bool controllableCharacter = true;

    private List<Node> test = new List<Node>();

    string debugText = string.Empty;

    void Start()
    {
        // Cached here; Update fetches it again on any frame where it or its board is still null.
        actor = GetComponent<CharacterController>();
        movementEffectPrefab = Resources.Load<GameObject>("fx/Teleport_Particles/CineticLines");
        // Stays 0 until Update first computes it; a slide started before then divides by zero, and
        // Lerp clamps the infinite t so the character arrives in one frame.
        timeToReachTarget = 0;
        moveTo = 0;
    }

    void Update()
    {
        // Board-dependent setup waits until both the controller and its board exist; InitializeMap
        // also allocates map and nodes if a planner runs first.
        if (actor != null && actor.board != null)
        {
            //Asigna al pathfinding el espacio del tablero, para hacer su map
            if (map == null)
            {
                // Allocated once at the board's size; later size changes do not rebuild these
                // arrays.
                map = new bool[actor.board.tilesX, actor.board.tilesY];
            }
            //Crea tantos nodos para recorrer el tablero en el pathfinding
            if (nodes == null)
            {
                nodes = new Node[actor.board.tilesX, actor.board.tilesY];
            }
            //CALCULA EL TIMEMOVING
            if (!tag.Equals("BattleMachine"))
            {
                // A quadratic in speed divided by a negative constant. The numerator's quadratic
                // has no real root, so the result is positive for every speed: speed 0 gives about
                // 0.333 s, speed 10 about 0.092 s, and the minimum of about 0.035 s falls near
                // speed 17.8, rising again beyond it. Objects tagged BattleMachine keep whatever
                // value they already have.
                this.timeToReachTarget = (-2401.98f * Mathf.Pow(actor.stats.tempStats.speed, 2) + 85298.22f * actor.stats.tempStats.speed - 847061.06f) / -2547216.0f;
            }
        }
        else
        {
            actor = GetComponent<CharacterController>();
        }
    }

    public bool uncontrollableCharacter()
    {
        return (!this.controllableCharacter);
    }

    public void playerMove()
    {
        // Directions are tested in the order Down, Up, Left, Right, so each call makes at most one
        // step, and the dodge button only counts when no direction is held.
        InputController.PlayerInput playerInput = InputController.current.playerInput;
        // Input is ignored during an action, while uncontrollable, during the movement cooldown or
        // while a slide is still running.
        if(!isPerformingAction && !uncontrollableCharacter() && actor.cdts.movementCDT <= 0 && !isMoving)
        {
            if(playerInput.characterMovement == InputController.InputDirection.Down)
            {
                moveDown();
            }
            else if (playerInput.characterMovement == InputController.InputDirection.Up)
            {
                moveUp();
            }
            else if (playerInput.characterMovement == InputController.InputDirection.Left)
            {
                moveLeft();
            }
            else if (playerInput.characterMovement == InputController.InputDirection.Right)
            {
                moveRight();
            }
            else if(playerInput.dodge.buttonDown)
            {
                // Dodge steps away from the facing direction without turning round; see moveBack.
                moveBack();
            }
            // Every call that passes the gate drops any planned AI route, so a planner called
            // later replans from the new tile.
            this.foundWay = false;
        }
    }

    /// <summary>
    /// Greedy one-step chase toward targetX/targetY: the column gap is closed first, turning to
    /// face the way of travel, and only once the columns match does it step vertically.
    /// </summary>
    public void AIMove()
    {
        if (!uncontrollableCharacter() && actor.cdts.movementCDT <= 0 && !isMoving)
        {
            if (posX < targetX && facingRight)
            {
                moveRight();
            }
            else if (posX < targetX && !facingRight)
            {
                actor.flipCharacter();
                moveRight();
            }
            else if (posX > targetX && facingRight)
            {
                actor.flipCharacter();
                moveLeft();
            }
            else if (posX > targetX && !facingRight)
            {
                moveLeft();
            }
            else if (posX == targetX)
            {
                // Same column: step toward targetY if the content of that tile is empty.
                if (posY > targetY && this.actor.board.tiles[posX, posY - 1].content == string.Empty)
                {
                    moveDown();
                }
                else if (posY < targetY && this.actor.board.tiles[posX, posY + 1].content == string.Empty)
                {
                    moveUp();
                }
                else if (posY < targetY && this.actor.board.tiles[posX, posY + 1].refGaOb != this.target.gameObject && this.actor.board.tiles[posX, posY + 1].content != string.Empty)
                {
                    this.roundDown = false;
                    this.roundUp = true;
                }
                else if(posY > targetY && this.actor.board.tiles[posX, posY - 1].refGaOb != this.target.gameObject && this.actor.board.tiles[posX, posY - 1].content != string.Empty)
                {
                    this.roundUp = false;
                    this.roundDown = true;
                }
            }
            // Cleared on every call that passes the gate, whether or not a step was taken.
            this.foundTarget = false;
        }
    }

    /// <summary>
    /// Moves one step per call toward a free tile next to target, choosing among the target's free
    /// neighbours the one with the shortest route.
    /// </summary>
    public void AICharacterMove(bool forceHorizontal, bool evadeHorizontal = false)
    {
        // Registered first, so a blocked step inside execPath reruns this method. When the blocked
        // step comes from the follow-up branch below, the rerun receives forceHorizontal true and
        // evadeHorizontal false, whatever the first call used.
        replanPath = AICharacterMove;
        if (!foundWay)
        {
            if (actor != null)
            {
                this.startLocation = new Vector2(this.posX, this.posY);
                // Used here only to decide whether to plan at all: if the nearest target tile is
                // the current one, nothing moves; the goal actually walked to is picked from the
                // target's neighbours below.
                this.targetLocation = actor.NearestTargetTile(forceHorizontal);
                // Cleared after NearestTargetTile has used it, so with both flags set
                // InitializeMap blocks the target row while GetPath breaks ties the non-forced
                // way.
                if (forceHorizontal && evadeHorizontal) forceHorizontal = false;

                if(targetLocation != startLocation)
                {
                    List<Pair<int, int>> possibileTargetLocations = new List<Pair<int, int>>();

                    // Candidate goals are the free tiles left of, right of, above and below the
                    // target, in that order.
                    if (actor.board.freeTile(target.moving.posX + 1, target.moving.posY)) possibileTargetLocations.Add(new Pair<int, int>(target.moving.posX + 1, target.moving.posY));
                    if (actor.board.freeTile(target.moving.posX - 1, target.moving.posY)) possibileTargetLocations.Add(new Pair<int, int>(target.moving.posX - 1, target.moving.posY));
                    if (actor.board.freeTile(target.moving.posX, target.moving.posY + 1)) possibileTargetLocations.Add(new Pair<int, int>(target.moving.posX, target.moving.posY + 1));
                    if (actor.board.freeTile(target.moving.posX, target.moving.posY - 1)) possibileTargetLocations.Add(new Pair<int, int>(target.moving.posX, target.moving.posY - 1));

                    List<int> p = new List<int>();
                    int index = -1;
                    // Each candidate needs its own map, because InitializeMap spreads distances
                    // out from targetLocation. The shortest non-empty path wins and the earlier
                    // candidate keeps ties; e.g. path lengths 0, 4, 3, 3 pick the third candidate.
                    for (int i=0; i < possibileTargetLocations.Count; i++)
                    {
                        targetLocation.x = possibileTargetLocations[i].First;
                        targetLocation.y = possibileTargetLocations[i].Second;
                        InitializeMap(evadeHorizontal);
                        // GetPath returns a new list every time, so p keeps the best route while
                        // endPath is overwritten by later candidates.
                        endPath = GetPath(nodes[(int)startLocation.x, (int)startLocation.y], nodes[(int)targetLocation.x, (int)targetLocation.y], forceHorizontal);
                        if (endPath.Count > 0)
                        {
                            if (index == -1)
                            {
                                index = i;
                                p = endPath;
                            }
                            else
                            {
                                if(endPath.Count < p.Count)
                                {
                                    index = i;
                                    p = endPath;
                                }
                            }
                        }
                    }

                    if(index != -1)
                    {
                        endPath = p;
                        // After the loop targetLocation holds the last candidate tried, so it is
                        // set back to the winner here.
                        targetLocation.x = possibileTargetLocations[index].First;
                        targetLocation.y = possibileTargetLocations[index].Second;
                        foundWay = true;
                    }

                    // With no reachable candidate foundWay stays false, nothing moves, and the
                    // next call plans again.
                    if (foundWay)
                    {
                        execPath(endPath, forceHorizontal, evadeHorizontal);
                    }
                }
            }
        }
        else if (foundWay)
        {
            if (endPath.Count > 0)
            {
                // Follow-up calls take the next step with forceHorizontal true and evadeHorizontal
                // false; these only matter if the step is blocked and replanPath runs.
                execPath(endPath, true, false);
            }
            else
            {
                // Route spent: the next call plans again from the tile reached.
                foundWay = false;
            }
        }
    }

    /// <summary>
    /// Plans toward a tile on the target's row from which the line to the target is clear, as
    /// chosen by MaxDistanceInLine, and falls back to NearestTargetTile(true) when that search
    /// returns -1.
    /// </summary>
    public void AICharacterMoveToSameRow()
    {
        if (!foundWay)
        {
            if (actor != null)
            {
                this.startLocation = new Vector2(this.posX, this.posY);
                this.targetLocation = actor.NearestTargetTile(true);
                this.debugText += "Inicio de busqueda de camino \n";
                this.debugText += "Initial start: " + startLocation.x + ", " + startLocation.y+ "\n";
                this.debugText += "Initial target: " + targetLocation.x + ", " + targetLocation.y + "\n";

                int targetCoord = this.MaxDistanceInLine(this.startLocation, new Vector2(this.actor.moving.target.moving.posX, this.actor.moving.target.moving.posY));
                if(targetCoord > -1)
                {
                    targetLocation.x = targetCoord;
                    targetLocation.y = this.actor.moving.target.moving.posY;
                    this.debugText += "Modifico targetLocation: " + targetLocation.x + ", " + targetLocation.y + "\n";
                }
                else
                {
                    this.debugText += "No modifico targetLocation\n";
                }

                // The trace built above is thrown away before planning whenever it holds text.
                if (!this.debugText.Equals(string.Empty)) this.debugText = string.Empty;
                if (targetLocation != startLocation)
                {
                    InitializeMap(false);
                    // Plain routing: no row blocking and no tie preference.
                    endPath = GetPath(nodes[(int)startLocation.x, (int)startLocation.y], nodes[(int)targetLocation.x, (int)targetLocation.y], false);
                    foundWay = endPath.Count > 0;
                    
                    if (foundWay)
                    {
                        // Uses execPathToSameRow, which replans by calling this method directly
                        // rather than through replanPath.
                        execPathToSameRow(endPath, true, false);
                    }
                }
            }
        }
        else if (foundWay)
        {
            if (endPath.Count > 0)
            {
                execPathToSameRow(endPath, true, false);
            }
            else
            {
                foundWay = false;
            }
        }
    }

    /// <summary>
    /// Walks to a fixed tile; unlike the other planners, once the route is spent it takes one more
    /// direct step toward the tile before planning again.
    /// </summary>
    public void AICharacterMoveToPosition(Vector2 targetPosition)
    {
        // The lambda captures targetPosition and ignores the flags execPath passes, so a blocked
        // step replans toward the same tile.
        replanPath = (f, e) => AICharacterMoveToPosition(targetPosition);
        if (!foundWay)
        {
            if (actor != null)
            {
                this.startLocation = new Vector2(this.posX, this.posY);
                this.targetLocation = targetPosition;
                if(targetLocation != startLocation)
                {
                    InitializeMap(false);
                    endPath = GetPath(nodes[(int)startLocation.x, (int)startLocation.y], nodes[(int)targetLocation.x, (int)targetLocation.y], false);
                    foundWay = endPath.Count > 0;
                    if (foundWay)
                    {
                        execPath(endPath, false, false);
                    }
                }
            }
        }
        else if (foundWay)
        {
            if (endPath.Count > 0)
            {
                execPath(endPath, false, false);
            }
            else
            {
                // RIGHT = 0 UP = 1 LEFT = 2 DOWN = 3
                List<int> p = new List<int>();
                // Adds at most one direct step toward targetPosition, testing the column first.
                // Example: at (5,2) with target (5,4) the step is 1 (y+1); at (7,2) with target
                // (5,4) it is 0 (x-1); standing on the target adds nothing.
                if (this.posX == targetPosition.x)
                {
                    if(this.posY > targetPosition.y)
                    {
                        p.Add(3);
                    }
                    else if (this.posY < targetPosition.y)
                    {
                        p.Add(1);
                    }
                }
                else if (this.posX > targetPosition.x)
                {
                    p.Add(0);
                }
                else
                {
                    p.Add(2);
                }
                if (p.Count > 0) execPath(p, false, false);

                // foundWay is cleared either way, so the next call plans a full route again.
                foundWay = false;
            }
        }
    }

    /// <summary>
    /// Walks to a tile chosen by FindPossibleTilesFor when the target is one of the four named
    /// bosses, and does nothing for any other target.
    /// </summary>
    public void AICharacterMoveToBossPosition(bool evadeHorizontal)
    {
        replanPath = (f, e) => AICharacterMoveToBossPosition(evadeHorizontal);
        if (!foundWay)
        {
            if (actor != null)
            {
                List<Pair<int, int>> targetLocationTiles = new List<Pair<int, int>>();
                if (this.target.boss)
                {
                    if(this.target.tag == "Germaspora" || this.target.tag == "Odritum" || this.target.tag == "Sphrinx" || this.target.tag == "Obbemex")
                    {
                        targetLocationTiles = this.FindPossibleTilesFor(this.target);
                    }
                }

                if(targetLocationTiles.Count > 0)
                {
                    this.startLocation = new Vector2(this.posX, this.posY);

                    List<int> p = new List<int>();
                    int index = -1;
                    for (int i = 0; i < targetLocationTiles.Count; i++)
                    {
                        targetLocation.x = targetLocationTiles[i].First;
                        targetLocation.y = targetLocationTiles[i].Second;
                        // Candidates may lie off the board or hold a character, so they are
                        // filtered here; the bounds test has to come before InitializeMap, which
                        // indexes map at targetLocation.
                        if (targetLocation != startLocation && targetLocation.x >= 0 && targetLocation.y >= 0 && targetLocation.x < this.actor.board.tilesX && targetLocation.y < this.actor.board.tilesY && this.actor.board.GetCharacterInTile((int)targetLocation.x, (int)targetLocation.y) == null)
                        {
                            InitializeMap(evadeHorizontal);
                            // forceHorizontal is always false here; evadeHorizontal only changes
                            // which tiles InitializeMap blocks.
                            endPath = GetPath(nodes[(int)startLocation.x, (int)startLocation.y], nodes[(int)targetLocation.x, (int)targetLocation.y], false);
                            if (endPath.Count > 0)
                            {
                                if (index == -1)
                                {
                                    index = i;
                                    p = endPath;
                                }
                                else
                                {
                                    if (endPath.Count < p.Count)
                                    {
                                        index = i;
                                        p = endPath;
                                    }
                                }
                            }
                        }
                    }

                    if (index != -1)
                    {
                        endPath = p;
                        // targetLocation is set back to the winning candidate, as in
                        // AICharacterMove.
                        targetLocation.x = targetLocationTiles[index].First;
                        targetLocation.y = targetLocationTiles[index].Second;
                        foundWay = true;
                    }

                    if (foundWay)
                    {
                        execPath(endPath, false, false);
                    }
                }
            }
        }
        else if (foundWay)
        {
            if (endPath.Count > 0)
            {
                execPath(endPath, false, false);
            }
            else
            {
                foundWay = false;
            }
        }
    }

    public void AICharacterEscape()
    {
        // The first call plans a route; while aiEscaping stays true, later calls only follow it or
        // reset.
        if (!this.aiEscaping)
        {
            if (actor != null)
            {
                // Both flags are set before planning, so even when no route is found aiEscaping is
                // true, the next call falls into the reset branch, and the call after that tries a
                // new tile.
                aiNeedToRunAway = true;
                aiEscaping = true;
                this.startLocation = new Vector2(this.posX, this.posY);
                this.targetLocation = actor.NearestTargetTile(true);
                List<Pair<int, int>> escapePair = new List<Pair<int, int>>();
                // Candidates are the free tiles in the quadrant diagonally opposite the current
                // one, split at maxX/2 and maxY/2. Example: maxX 16, maxY 6, standing at (3,1):
                // columns 8 to 15 and rows 3 to 5 are searched.
                if (posX < maxX / 2)
                {
                    if (posY < maxY / 2)
                    {
                        for (int x = maxX / 2; x < maxX; x++)
                        {
                            for (int y = maxY / 2; y < maxY; y++)
                            {
                                if (actor.board.freeTile(x, y))
                                {
                                    escapePair.Add(new Pair<int, int>(x, y));
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int x = maxX / 2; x < maxX; x++)
                        {
                            for (int y = 0; y < maxY / 2; y++)
                            {
                                if (actor.board.freeTile(x, y))
                                {
                                    escapePair.Add(new Pair<int, int>(x, y));
                                }
                            }
                        }
                    }
                }
                else
                {
                    if (posY < maxY / 2)
                    {
                        for (int x = 0; x < maxX / 2; x++)
                        {
                            for (int y = maxY / 2; y < maxY; y++)
                            {
                                if (actor.board.freeTile(x, y))
                                {
                                    escapePair.Add(new Pair<int, int>(x, y));
                                }
                            }
                        }
                    }
                    else
                    {
                        for (int x = 0; x < maxX / 2; x++)
                        {
                            for (int y = 0; y < maxY / 2; y++)
                            {
                                if (actor.board.freeTile(x, y))
                                {
                                    escapePair.Add(new Pair<int, int>(x, y));
                                }
                            }
                        }
                    }
                }

                if (escapePair.Count > 0)
                {
                    // Random.Range with int arguments excludes its upper bound, so any index of
                    // the list can be drawn. With an empty list the goal stays the
                    // NearestTargetTile(true) result.
                    Pair<int, int> choosedTile = escapePair[UnityEngine.Random.Range(0, escapePair.Count)];
                    targetLocation.x = choosedTile.First;
                    targetLocation.y = choosedTile.Second;
                }
                if(targetLocation != startLocation)
                {
                    InitializeMap(false);
                    endPath = GetPath(nodes[(int)startLocation.x, (int)startLocation.y], nodes[(int)targetLocation.x, (int)targetLocation.y], false);
                    foundWay = endPath.Count > 0;
                    if (foundWay)
                    {
                        aiEscaping = true;
                        execPathEscape(endPath, true, false);
                    }
                }
            }
        }
        else if (endPath.Count > 0 && aiNeedToRunAway)
        {
            // Follow-up calls keep walking while steps remain and aiNeedToRunAway still holds.
            aiEscaping = true;
            execPathEscape(endPath, true, false);
        }
        else
        {
            // Route spent or abandoned: all escape state is cleared.
            aiNeedToRunAway = false;
            foundWay = false;
            aiEscaping = false;
        }
    }

    /// <summary>
    /// Returns candidate stand tiles next to a boss; the tiles are not bounds-checked or tested for
    /// occupants here, and AICharacterMoveToBossPosition filters them.
    /// </summary>
    private List<Pair<int, int>> FindPossibleTilesFor(CharacterController target)
    {
        List<Pair<int, int>> posibleTiles = new List<Pair<int, int>>();
        if (target.boss)
        {
            // Germaspora: only Stalos and Berani get tiles, three rows centred on the boss's row,
            // three columns out on the side the actor is already on. Example: boss at (8,2), actor
            // at x 4: (5,3), (5,2) and (5,1).
            if (target.tag == "Germaspora")
            {
                if (this.actor.tag == "Stalos" || this.actor.tag == "Berani")
                {
                    if(this.posX < target.moving.posX )
                    {
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX - 3, target.moving.posY + 1));
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX - 3, target.moving.posY));
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX - 3, target.moving.posY - 1));
                    }
                    else
                    {
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX + 3, target.moving.posY + 1));
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX + 3, target.moving.posY));
                        posibleTiles.Add(new Pair<int, int>(target.moving.posX + 3, target.moving.posY - 1));
                    }
                }
            }
            else if(target.tag == "Odritum" || target.tag == "Sphrinx" || target.tag == "Obbemex")
            {
                // Other three bosses: every row of column 1 when the boss faces right, otherwise
                // every row of the column just left of the boss.
                if(target.moving.facingRight)
                {
                    //Coloco todas las casillas del lado izquierdo del campo
                    for (int i = 0; i < this.actor.board.tilesY; i++) posibleTiles.Add(new Pair<int, int>(1, i));
                }
                else
                {
                    //Coloco todas las casillas del lado derecho del campo
                    for (int i = 0; i < this.actor.board.tilesY; i++) posibleTiles.Add(new Pair<int, int>(target.moving.posX - 1, i));
                }
                if(this.actor.tag == "Galina")
                {
                    Debug.Log("POSIBLES TILES: " + posibleTiles.Count);
                }
            }
        }

        return posibleTiles;
    }

    public int GetIvanquilPortalPosition()
    {
        if(this.target.tag == "Ivanquil")
        {
            // Columns are grouped into sides: below 3 is side 0, 5 to 11 side 1, above 13 side 2.
            // Columns 3, 4, 12 and 13 belong to no side and make the result -1.
            int currentSide = -1, targetSide = -1;
            if (posX < 3) currentSide = 0;
            else if (posX > 4 && posX < 12) currentSide = 1;
            else if (posX > 13) currentSide = 2;

            if (this.target.moving.posX < 3) targetSide = 0;
            else if (this.target.moving.posX > 4 && this.target.moving.posX < 12) targetSide = 1;
            else if (this.target.moving.posX > 13) targetSide = 2;

            if(currentSide > -1 && targetSide > -1)
            {
                // Results: 0 from side 0 toward either other side, 1 from side 1 toward side 0, 2
                // from side 1 toward side 2, 3 from side 2 toward side 0 or 1, and -1 for the same
                // side. Example: self at x 8 with the target at x 1 gives 1.
                switch(currentSide)
                {
                    case 0:
                        if (targetSide > 0) return 0; // Ir al portal de Ivanquill en DERECHA
                        else return -1;
                    case 1:
                        if (targetSide == 0) return 1; // Ir al portal de Ivanquill en IZQUIERDA
                        else if (targetSide == 2) return 2;
                        else return -1;
                    default:
                        if (targetSide < 2) return 3; // Ir al portal de Ivanquill en IZQUIERDA
                        else return -1;
                }
            }
        }

        return -1;
    }

    public int CalculateDistance(Vector2 targetTile)
    {
        // Manhattan distance from this character's tile, truncated to int; e.g. (2,3) to (5,1)
        // gives 3 + 2 = 5.
        return (int)(System.Math.Abs(this.actor.moving.posX - targetTile.x) + System.Math.Abs(this.actor.moving.posY - targetTile.y));
    }

    public bool CleanTargetRow()
    {
        Vector2 thisPosition = new Vector2(actor.moving.posX, actor.moving.posY);
        Vector2 targetPosition = new Vector2(actor.moving.target.moving.posX, actor.moving.target.moving.posY);
        bool cleanTarget = true;

        // Only a shared row can be clear; a different row, or the same tile, returns false.
        if(thisPosition.y == targetPosition.y)
        {
            if(thisPosition.x < targetPosition.x)
            {
                // Scans the tiles strictly between the two, starting next to the target; free
                // tiles and tiles holding this actor's own type let the check pass.
                for (int i = (int)targetPosition.x - 1; i > thisPosition.x; i--)
                {
                    if (actor.board.freeTile(i, (int)targetPosition.y) || actor.board.tiles[i, (int)targetPosition.y].typeContent == actor.typeCharacter)
                    {
                        //Hay vía libre o estoy yo
                    }
                    else
                    {
                        // An opposing P/E occupant is recorded. Because the scan runs toward this
                        // character, the last one recorded is the opposing character nearest to
                        // it; any other non-free tile also blocks but is not recorded.
                        if ((actor.board.tiles[i, (int)targetPosition.y].typeContent == "P" && actor.typeCharacter == "E")
                            || (actor.board.tiles[i, (int)targetPosition.y].typeContent == "E" && actor.typeCharacter == "P"))
                        {
                            this.firstFrontTarget = actor.board.tiles[i, (int)targetPosition.y].refGaOb.GetComponent<CharacterController>();
                        }
                        cleanTarget = false;
                    }
                }
                debugText = "Camino libre con mi objetivo a la derecha?" + cleanTarget + "\n";

                return cleanTarget;
            }
            else if(thisPosition.x > targetPosition.x)
            {
                // Mirror of the scan above with the target on the left, again moving toward this
                // character.
                for (int i = (int)targetPosition.x + 1; i < thisPosition.x; i++)
                {
                    if (actor.board.freeTile(i, (int)targetPosition.y) || actor.board.tiles[i, (int)targetPosition.y].typeContent == actor.typeCharacter)
                    {
                        //Hay vía libre
                    }
                    else
                    {
                        if ((actor.board.tiles[i, (int)targetPosition.y].typeContent == "P" && actor.typeCharacter == "E")
                            || (actor.board.tiles[i, (int)targetPosition.y].typeContent == "E" && actor.typeCharacter == "P"))
                        {
                            this.firstFrontTarget = actor.board.tiles[i, (int)targetPosition.y].refGaOb.GetComponent<CharacterController>();
                        }
                        cleanTarget = false;
                    }
                }
                debugText = "Camino libre con mi objetivo a la izquierda?" + cleanTarget + "\n";

                return cleanTarget;
            }
            else return false;
        }
        else
        {
            return false;
        }
    }

    private int MaxDistanceInLine(Vector2 from, Vector2 to)
    {
        int foundTarget = -1;
        // Returns a column on the target's row (to.y) to stand in, or -1. max holds the target's
        // column and min this character's column, and min is moved below to mark where each scan
        // ends.
        float max, min;
        int dead = 2;     //Coordenadas con las que hay que superar el objetivo para que sea válido

        if (from.x != to.x)
        {
            max = to.x;   //La que está más a la derecha
            min = from.x; //La que está más a la izquierda
            int i;
            // Target to the left. When this character stands one column right of the target, the
            // scan end moves to target+2, so the stand tile is two columns away.
            if(max < min)
            {
                if(max+dead > min && max+dead < maxX) min = max + dead;
                i = (int)max + 1; //I ahora es la suma del target si lo tengo a la izquierda
                this.debugText += "Busqueda con el objetivo a la izquierda\n";
                // Walks from the tile right of the target toward min and stops at the first
                // occupant that is not of this actor's type. Example: target at 3, self at 8, such
                // an occupant at 6: the loop breaks at 6 and the answer is 5. With the row clear
                // the answer is min, here 8.
                for (; i <= min; i++)
                {
                    if (actor.board.tiles[i, (int)to.y].typeContent != string.Empty)
                    {
                        if ((actor.typeCharacter == "P" && actor.board.tiles[i, (int)to.y].typeContent != "P") 
                            || (actor.typeCharacter == "E" && actor.board.tiles[i, (int)to.y].typeContent != "E"))
                        {
                            // An obstacle within two columns of the target leaves no room: i
                            // becomes 0, so the result is -1 and the second pass runs.
                            if (i <= max + dead) i = 0;
                            this.debugText += "Encontrado obstaculo. Pongo index a " + i + "\n";
                            break;
                        }
                    }
                }
                foundTarget = i - 1;

                //Realizo una segunda pasada por si en el objetivo hay otro objetivo a batir distinto a si mismo
                if(foundTarget == -1)
                {
                    // Second pass on the far side: min is forced to target-2, and tiles target-1
                    // and target-2 must hold no non-ally; if both pass the answer is target-2.
                    // Example: target at 3 checks 2 and 1 and returns 1; any obstacle in that
                    // range gives -1.
                    if(max-dead < min && max-dead >= 0) min = max - dead;
                    i = (int)max - 1; //I ahora es la suma del target si lo tengo a la derecha
                    min = to.x - dead;
                    this.debugText += "Busqueda secundaria con el objetivo a la izquierda\n";

                    this.debugText += "Busco pasillo libre hasta x =" + min +"\n";

                    // The board edge stops the loop early: with the target in column 1 only column
                    // 0 is checked and 0 is returned.
                    for (; i >= min && i >= 0 && i < this.actor.board.tilesX; i--)
                    {
                        if (actor.board.tiles[i, (int)to.y].typeContent != string.Empty)
                        {
                            if ((actor.typeCharacter == "P" && actor.board.tiles[i, (int)to.y].typeContent != "P")
                            || (actor.typeCharacter == "E" && actor.board.tiles[i, (int)to.y].typeContent != "E"))
                            {
                                if (i >= max - dead) i = -2;
                                this.debugText += "Encontrado obstaculo\n";
                                break;
                            }
                        }
                    }
                    foundTarget = i + 1;
                }
            }
            else
            {
                // Target to the right, mirroring the case above: one column left of the target
                // moves the scan end to target-2, an obstacle within two columns gives -1 through
                // i = -2, and otherwise the answer is the tile just past the first obstacle, or
                // min when the row is clear.
                if(max-dead < min && max-dead >= 0) min = max - dead;
                i = (int)max - 1; //I ahora es la suma del target si lo tengo a la derecha
                this.debugText += "Busqueda con el objetivo a la derecha\n";
                for (; i >= min; i--)
                {
                    if (actor.board.tiles[i, (int)to.y].typeContent != string.Empty)
                    {
                        if ((actor.typeCharacter == "P" && actor.board.tiles[i, (int)to.y].typeContent != "P")
                            || (actor.typeCharacter == "E" && actor.board.tiles[i, (int)to.y].typeContent != "E"))
                        {
                            if (i >= max - dead) i = -2;
                            this.debugText += "Encontrado obstaculo. Pongo index a " + i + "\n";
                            break;
                        }
                    }
                }
                foundTarget = i + 1;

                //Realizo una segunda pasada por si en el objetivo hay otro objetivo a batir distinto a si mismo
                if(foundTarget == -1)
                {
                    // Second pass on the far side: target+1 and target+2 must be clear, giving
                    // target+2, or the last column if the board ends first.
                    if(max+dead > min && max+dead < maxX) min = max + dead;
                    i = (int)max + 1; //I ahora es la suma del target si lo tengo a la izquierda
                    min = to.x + dead;
                    this.debugText += "Busqueda secundaria con el objetivo a la derecha\n";

                    this.debugText += "Busco pasillo libre hasta x =" + min +"\n";
                    for (; i <= min && i >= 0 && i < this.actor.board.tilesX; i++)
                    {
                        if (actor.board.tiles[i, (int)to.y].typeContent != string.Empty)
                        {
                            if ((actor.typeCharacter == "P" && actor.board.tiles[i, (int)to.y].typeContent != "P") 
                                || (actor.typeCharacter == "E" && actor.board.tiles[i, (int)to.y].typeContent != "E"))
                            {
                                if (i <= max + dead) i = 0;
                                this.debugText += "Encontrado obstaculo\n";
                                break;
                            }
                        }
                    }
                    foundTarget = i - 1;
                }
            }
        }
        else
        {
            // Same column: aim two columns left of the target, or one left if that tile is taken;
            // with the target in column 0 the same is done on the right.
            min = actor.moving.target.moving.posX - 1;

            if(min >= 0)
            {
                if (actor.board.freeTile((int)min - 1, (int)to.y)) foundTarget = (int)(min - 1);
                else foundTarget = (int)min;
            }
            else
            {
                min = actor.moving.target.moving.posX + 1;

                if (actor.board.freeTile((int)min + 1, (int)to.y)) foundTarget = (int)(min + 1);
                else foundTarget = (int)min;
            }
        }

        // Whatever column was chosen must be free on the target's row, otherwise the result is -1.
        if (!actor.board.freeTile(foundTarget, (int)to.y)) foundTarget = -1;

        return foundTarget;
    }

    private void InitializeMap(bool evadeHorizontal)
    {
        if (map == null) map = new bool[actor.board.tilesX, actor.board.tilesY];
        if (nodes == null) nodes = new Node[actor.board.tilesX, actor.board.tilesY];
        CharacterController target = actor.moving.target;
        for (int x = 0; x < actor.board.tilesX; x++)
        {
            for (int y = 0; y < actor.board.tilesY; y++)
            {
                // A tile is blocked if it holds anything, this character's own tile included, or,
                // with evadeHorizontal, if it lies on the target's row anywhere except directly
                // beside the target or in this character's column. Example: target at (6,2), self
                // at (3,0): row 2 stays open only at columns 3, 5 and 7.
                if (actor.board.tiles[x, y].content != string.Empty
                    || (evadeHorizontal && y == target.moving.posY && x != target.moving.posX - 1 && x != target.moving.posX + 1 && x != actor.moving.posX))
                {
                    map[x, y] = false; //Casilla no disponible
                }
                else
                {
                    map[x, y] = true; //Casilla disponible
                }
            }
        }

        for (int x = 0; x < actor.board.tilesX; x++)
        {
            for (int y = 0; y < actor.board.tilesY; y++)
            {
                // Nodes are rebuilt on every call, so distances from an earlier goal never carry
                // over into this one.
                nodes[x, y] = new Node();
                nodes[x, y].location = new Vector2(x, y);
                nodes[x, y].state = NodeState.Untested;
                nodes[x, y].H = -1;
                nodes[x, y].isWalkable = map[x, y];
            }
        }
        // targetLocation must already hold this run's goal; if the goal is blocked, every H stays
        // -1 and GetPath returns an empty list.
        if (map[(int)targetLocation.x, (int)targetLocation.y]) writeHCost(nodes[(int)targetLocation.x, (int)targetLocation.y]); //A una casilla no disponible no hay camino
    }

    public void writeHCost(Node targetNode)
    {
        //Escribo la H iniciando con 0 en la casilla limite
        int valor = 0;
        // Labels every reachable walkable tile with its walking distance to the goal, going round
        // blocked tiles.
        List<Node> adjacentList = new List<Node>();
        List<Node> newNodeList = new List<Node>();
        List<Node> nodeList = new List<Node>();

        //Se escribe la casilla final con la H a 0
        targetNode.H = 0;

        //Guardo los vecinos que no tienen la H preseleccionada y los recorro para asignarles su H correspondiente
        nodeList = GetAdjacentNodes(targetNode, true);
        // Breadth-first: each pass gives the current frontier H = valor + 1 and gathers its
        // still-unlabelled walkable neighbours as the next frontier. Example: goal (4,2) gets 0,
        // its free neighbours 1, their new neighbours 2. The start tile is occupied and so never
        // gets an H.
        while (nodeList.Count > 0)
        {
            adjacentList.Clear();
            foreach (Node node in nodeList)
            {
                node.H = valor + 1;
                newNodeList = GetAdjacentNodes(node, true);
                foreach (Node n in newNodeList)
                {
                    // Contains stops a tile that is reached from two frontier tiles from being
                    // queued twice.
                    if (!adjacentList.Contains(n))
                    {
                        adjacentList.Add(n);
                    }
                }
            }
            nodeList.Clear();
            foreach (Node n in adjacentList)
            {
                nodeList.Add(n);
            }
            valor++;
        }
    }

    /// <summary>
    /// One breadth-first step: labels the unlabelled walkable neighbours of targetNode one above
    /// its H and returns how many it labelled.
    /// </summary>
    public int writeHSonsCost(Node targetNode)
    {
        List<Node> adjacentList = GetAdjacentNodes(targetNode, true);

        foreach (Node n in adjacentList)
        {
            n.H = targetNode.H + 1;
        }

        return adjacentList.Count;
    }

    /// <summary>
    /// Determines which nodes are adjacent to this one.
    /// </summary>
    /// <param name="hValue">Bool que define si pueden tener asignada ya la H o no</param>
    private List<Node> GetAdjacentNodes(Node fromNode, bool hValue)
    {
        List<Node> temp = new List<Node>();
        List<Node> walkableNodes = new List<Node>();

        // Neighbours are gathered in the order x-1, x+1, y-1, y+1, which decides ties in
        // GetMinCostNode; bounds use maxX and maxY.
        if (fromNode.location.x - 1 >= 0) temp.Add(nodes[(int)fromNode.location.x - 1, (int)fromNode.location.y]);
        if (fromNode.location.x + 1 < maxX) temp.Add(nodes[(int)fromNode.location.x + 1, (int)fromNode.location.y]);
        if (fromNode.location.y - 1 >= 0) temp.Add(nodes[(int)fromNode.location.x, (int)fromNode.location.y - 1]);
        if (fromNode.location.y + 1 < maxY) temp.Add(nodes[(int)fromNode.location.x, (int)fromNode.location.y + 1]);

        foreach(Node n in temp)
        {
            if(hValue)
            {
                if(n.isWalkable && n.H == -1) walkableNodes.Add(n);
            }
            else
            {
                if (n.isWalkable && n.H != -1) walkableNodes.Add(n);
            }
        }
        return walkableNodes;
    }

    private Node GetMinCostNode(Node fromNode, bool forceHorizontal)
    {
        List<Node> adjacentList = GetAdjacentNodes(fromNode, false);

        if (adjacentList.Count > 0)
        {
            Node minNode = adjacentList[0];
            foreach (Node n in adjacentList)
            {
                if(n.H != -1)
                {
                    // Picks the lowest H among labelled walkable neighbours. Normally the first of
                    // equal neighbours wins, but with forceHorizontal the last does, because >=
                    // also replaces on ties. Example: x-1 and y+1 both at H 3 give x-1 normally
                    // and y+1 with forceHorizontal.
                    if(minNode.H > n.H || (forceHorizontal && minNode.H >= n.H) || minNode.H == -1)
                    {
                        minNode = n;
                    }
                }
            }
            return minNode;
        }
        // Null when no neighbour is both walkable and labelled.
        return null;
    }

    private List<int> GetPath(Node start, Node end, bool forceHorizontal)
    {
        List<int> dirParcialPath = new List<int>();

        // Greedy descent on H: each step goes to the cheapest labelled neighbour and recursion
        // continues from there until end is reached. Since H falls by one per step toward the
        // goal, the path has one code more than the first neighbour's H, e.g. a first neighbour at
        // H 4 gives five codes.
        Node minCostNode = GetMinCostNode(start, forceHorizontal);
        // RIGHT = 0 UP = 1 LEFT = 2 DOWN = 3
        if (minCostNode != null)
        {
            // Same column gives 1 when the next tile has a larger y, else 3; otherwise 2 when it
            // has a larger x, else 0. execPath maps 0 to moveLeft and 2 to moveRight.
            if (start.location.x == minCostNode.location.x)
            {
                if (start.location.y < minCostNode.location.y) dirParcialPath.Add(1);
                else dirParcialPath.Add(3);
            }
            else
            {
                if (start.location.x < minCostNode.location.x) dirParcialPath.Add(2);
                else dirParcialPath.Add(0);
            }

            test.Add(minCostNode);

            if (minCostNode != null && minCostNode != end)
            {
                List<int> auxP = GetPath(minCostNode, end, forceHorizontal);

                // An empty tail means the descent ran out of neighbours, so the whole route is
                // discarded rather than returned in part.
                if (auxP.Count == 0) dirParcialPath = auxP;
                else
                {
                    foreach (int c in auxP)
                    {
                        dirParcialPath.Add(c);
                    }
                }
            }
        }

        // Empty when start has no labelled neighbour, for example when the goal is blocked or cut
        // off.
        return dirParcialPath;
    }

    /// <summary>
    /// Takes the first code of way as one step; the caller's list is changed in place.
    /// </summary>
    public void execPath(List<int> way, bool forceHorizontal, bool evadeHorizontal)
    {
        // Runs only when controllable and off movement cooldown; isMoving is not checked here, but
        // the move methods refuse while moveTo is non-zero.
        if (!uncontrollableCharacter() && actor.cdts.movementCDT <= 0 && way.Count > 0)
        {
            // RIGHT = 0 UP = 1 LEFT = 2 DOWN = 3
            switch (way[0])
            {
                case 0:
                    // Each step's tile is checked again because the board may have changed since
                    // planning; if it is taken, the route is dropped and replanPath, the planner
                    // that last registered itself, runs at once.
                    if (posX - 1 >= 0 && actor.board.freeTile(posX - 1, posY))
                    {
                        moveLeft();
                    }
                    else
                    {
                        foundWay = false;
                        // replanPath is only set by AICharacterMove, AICharacterMoveToPosition and
                        // AICharacterMoveToBossPosition, so one of them must have run before any
                        // blocked step reaches this call.
                        replanPath(forceHorizontal, evadeHorizontal);
                    }
                    break;
                case 1:
                    if (posY + 1 >= 0 && actor.board.freeTile(posX, posY + 1))
                    {
                        moveUp();
                    }
                    else
                    {
                        foundWay = false;
                        replanPath(forceHorizontal, evadeHorizontal);
                    }
                    break;
                case 2:
                    if (posX + 1 < maxX && actor.board.freeTile(posX + 1, posY))
                    {
                        moveRight();
                    }
                    else
                    {
                        foundWay = false;
                        replanPath(forceHorizontal, evadeHorizontal);
                    }
                    break;
                case 3:
                    if (posY - 1 >= 0 && actor.board.freeTile(posX, posY - 1))
                    {
                        moveDown();
                    }
                    else
                    {
                        foundWay = false;
                        replanPath(forceHorizontal, evadeHorizontal);
                    }
                    break;
                default:
                    break;
            }
            // The front code is removed whether the step moved, was refused by the move method, or
            // led to a replan; after a replan way is still the old list.
            way.RemoveAt(0);
        }
    }

    /// <summary>
    /// Steps exactly like execPath, but a blocked step calls AICharacterMoveToSameRow directly.
    /// </summary>
    public void execPathToSameRow(List<int> way, bool forceHorizontal, bool evadeHorizontal)
    {
        if (!uncontrollableCharacter() && actor.cdts.movementCDT <= 0 && way.Count > 0)
        {
            // RIGHT = 0 UP = 1 LEFT = 2 DOWN = 3
            switch (way[0])
            {
                case 0:
                    if (posX - 1 >= 0 && actor.board.freeTile(posX - 1, posY))
                    {
                        moveLeft();
                    }
                    else
                    {
                        foundWay = false;
                        AICharacterMoveToSameRow();
                    }
                    break;
                case 1:
                    if (posY + 1 >= 0 && actor.board.freeTile(posX, posY + 1))
                    {
                        moveUp();
                    }
                    else
                    {
                        foundWay = false;
                        AICharacterMoveToSameRow();
                    }
                    break;
                case 2:
                    if (posX + 1 < maxX && actor.board.freeTile(posX + 1, posY))
                    {
                        moveRight();
                    }
                    else
                    {
                        foundWay = false;
                        AICharacterMoveToSameRow();
                    }
                    break;
                case 3:
                    if (posY - 1 >= 0 && actor.board.freeTile(posX, posY - 1))
                    {
                        moveDown();
                    }
                    else
                    {
                        foundWay = false;
                        AICharacterMoveToSameRow();
                    }
                    break;
                default:
                    break;
            }
            way.RemoveAt(0);
        }
    }

    /// <summary>
    /// Steps exactly like execPath; a blocked step clears aiEscaping and foundWay first, so the
    /// AICharacterEscape call picks a new random tile instead of following the old route.
    /// </summary>
    public void execPathEscape(List<int> way, bool forceHorizontal, bool evadeHorizontal)
    {
        if (!uncontrollableCharacter() && actor.cdts.movementCDT <= 0 && way.Count > 0)
        {
            // RIGHT = 0 UP = 1 LEFT = 2 DOWN = 3
            switch (way[0])
            {
                case 0:
                    if (posX - 1 >= 0 && actor.board.freeTile(posX - 1, posY))
                    {
                        moveLeft();
                    }
                    else
                    {
                        aiEscaping = false;
                        foundWay = false;
                        AICharacterEscape();
                    }
                    break;
                case 1:
                    if (posY + 1 >= 0 && actor.board.freeTile(posX, posY + 1))
                    {
                        moveUp();
                    }
                    else
                    {
                        aiEscaping = false;
                        foundWay = false;
                        AICharacterEscape();
                    }
                    break;
                case 2:
                    if (posX + 1 < maxX && actor.board.freeTile(posX + 1, posY))
                    {
                        moveRight();
                    }
                    else
                    {
                        aiEscaping = false;
                        foundWay = false;
                        AICharacterEscape();
                    }
                    break;
                case 3:
                    if (posY - 1 >= 0 && actor.board.freeTile(posX, posY - 1))
                    {
                        moveDown();
                    }
                    else
                    {
                        aiEscaping = false;
                        foundWay = false;
                        AICharacterEscape();
                    }
                    break;
                default:
                    break;
            }
            way.RemoveAt(0);
        }
    }

    public virtual void moveDown()
    {
        if (moveTo == 0)
        {
            // Snapshot of the current tile, handed to board.GetTile for the destination.
            CharacterController.MyData dataR = new CharacterController.MyData
            {
                content = actor.board.tiles[posX, posY].content,
                refGaOb = actor.board.tiles[posX, posY].refGaOb,
                typeContent = actor.board.tiles[posX, posY].typeContent
            };

            // Moves only if the current tile really refers to this GameObject, the tile below is
            // on the board and free, and board.GetTile accepts the snapshot; the old tile is
            // emptied only after all of these pass.
            if (dataR.refGaOb == gameObject && posY - 1 >= 0 && actor.board.freeTile(posX, posY - 1) && actor.board.GetTile(posX, posY - 1, dataR))
            {
                moveTo = 4;
                actor.board.tiles[posX, posY].content = string.Empty;
                actor.board.tiles[posX, posY].typeContent = string.Empty;
                actor.board.tiles[posX, posY].refGaOb = null;
                execMove();
            }
        }
    }
    public virtual void moveUp()
    {
        if (moveTo == 0)
        {
            CharacterController.MyData dataR = new CharacterController.MyData
            {
                content = actor.board.tiles[posX, posY].content,
                refGaOb = actor.board.tiles[posX, posY].refGaOb,
                typeContent = actor.board.tiles[posX, posY].typeContent
            }; //Guardo la casilla actual, para saber si me puedo mover
            // Same sequence as moveDown toward y+1, recorded as moveTo 2.
            if (dataR.refGaOb == gameObject && posY + 1 >= 0 && actor.board.freeTile(posX, posY + 1) && actor.board.GetTile(posX, posY + 1, dataR))
            {
                moveTo = 2;
                actor.board.tiles[posX, posY].content = string.Empty;
                actor.board.tiles[posX, posY].typeContent = string.Empty;
                actor.board.tiles[posX, posY].refGaOb = null;
                execMove();
            }
        }
    }
    public void moveLeft()
    {
        if (moveTo == 0)
        {
            CharacterController.MyData dataR = new CharacterController.MyData
            {
                content = actor.board.tiles[posX, posY].content,
                refGaOb = actor.board.tiles[posX, posY].refGaOb,
                typeContent = actor.board.tiles[posX, posY].typeContent
            }; //Guardo la casilla actual, para saber si me puedo mover
            if (dataR.refGaOb == gameObject)
            {
                // Turns to face left even when the step then fails, so a blocked left input still
                // changes facing.
                if (facingRight)
                {
                    actor.flipCharacter();
                }

                if (posX - 1 >= 0 && actor.board.freeTile(posX - 1, posY) && actor.board.GetTile(posX - 1, posY, dataR))
                {
                    moveTo = 1;
                    actor.board.tiles[posX, posY].content = string.Empty;
                    actor.board.tiles[posX, posY].typeContent = string.Empty;
                    actor.board.tiles[posX, posY].refGaOb = null;
                    execMove();
                }
            }
        }
    }
    public void moveRight()
    {
        if (moveTo == 0)
        {
            CharacterController.MyData dataR = new CharacterController.MyData
            {
                content = actor.board.tiles[posX, posY].content,
                refGaOb = actor.board.tiles[posX, posY].refGaOb,
                typeContent = actor.board.tiles[posX, posY].typeContent
            }; //Guardo la casilla actual, para saber si me puedo mover
            if (dataR.refGaOb == gameObject)
            {
                // Turns to face right even when the step then fails.
                if (!facingRight)
                {
                    actor.flipCharacter();
                }

                if (posX + 1 < maxX && actor.board.freeTile(posX + 1, posY) && actor.board.GetTile(posX + 1, posY, dataR))
                {
                    moveTo = 3;
                    actor.board.tiles[posX, posY].content = string.Empty;
                    actor.board.tiles[posX, posY].typeContent = string.Empty;
                    actor.board.tiles[posX, posY].refGaOb = null;
                    execMove();
                }
            }
        }
    }
    public void moveBack()
    {
        if (moveTo == 0)
        {
            CharacterController.MyData dataR = new CharacterController.MyData
            {
                content = actor.board.tiles[posX, posY].content,
                refGaOb = actor.board.tiles[posX, posY].refGaOb,
                typeContent = actor.board.tiles[posX, posY].typeContent
            }; //Guardo la casilla actual, para saber si me puedo mover
            if (dataR.refGaOb == gameObject)
            {
                // Steps one tile against the facing direction without turning: moveTo 1 when
                // facing right, 3 when facing left.
                if (actor.moving.facingRight)
                {
                    if (actor.moving.posX - 1 >= 0 && actor.board.freeTile(posX - 1, posY) && actor.board.GetTile(posX - 1, posY, dataR))
                    {
                        moveTo = 1;
                        actor.board.tiles[posX, posY].content = string.Empty;
                        actor.board.tiles[posX, posY].typeContent = string.Empty;
                        actor.board.tiles[posX, posY].refGaOb = null;
                        execMove();
                    }
                    else if (this.tag.Equals("Stalos") && ((StalosController)actor).skillSet.PassiveTriggered(1))
                    {
                        // If the adjacent tile is blocked, Stalos with passive 1 triggered may hop
                        // two tiles instead, using moveTo 5 to the left or 6 to the right.
                        if (actor.moving.posX - 2 >= 0 && actor.board.freeTile(posX - 2, posY) && actor.board.GetTile(posX - 2, posY, dataR))
                        {
                            moveTo = 5;

                            // When the Stalos trail is active and the skipped tile has no trap
                            // yet, one is spawned just below the character, parented to the board
                            // and given its owner, the board and the skipped tile's coordinates;
                            // only the leftward hop does this.
                            if (((StalosController)this.actor).estelaQuebradizaActive && actor.board.tiles[posX - 1, posY].stalosTrap == null)
                            {
                                GameObject stalosTrap = null;
                                stalosTrap = actor.board.tiles[posX - 1, posY].stalosTrap = Instantiate(((StalosController)actor).estelaQuebradizaPrefab,
                                    this.gameObject.transform.position + Vector3.down * 0.09f, Quaternion.identity, ((StalosController)actor).board.transform);
                                stalosTrap.GetComponent<StalosEstelaQuebradiza>().stalos = (StalosController)actor;
                                stalosTrap.GetComponent<StalosEstelaQuebradiza>().board = actor.board;
                                stalosTrap.GetComponent<StalosEstelaQuebradiza>().myPosition = new Pair<int, int>(posX - 1, posY);
                            }

                            actor.board.tiles[posX, posY].content = string.Empty;
                            actor.board.tiles[posX, posY].typeContent = string.Empty;
                            actor.board.tiles[posX, posY].refGaOb = null;
                            execMove();
                        }
                    }
                }
                else if (!facingRight)
                {
                    // Facing left, the back step goes to x+1, with the same two-tile fallback on
                    // the right.
                    if (posX + 1 < maxX && actor.board.freeTile(posX + 1, posY) && actor.board.GetTile(posX + 1, posY, dataR))
                    {
                        moveTo = 3;
                        actor.board.tiles[posX, posY].content = string.Empty;
                        actor.board.tiles[posX, posY].typeContent = string.Empty;
                        actor.board.tiles[posX, posY].refGaOb = null;
                        execMove();
                    }
                    else if(this.tag.Equals("Stalos") && ((StalosController)actor).skillSet.PassiveTriggered(1))
                    {
                        if (posX + 2 < maxX && actor.board.freeTile(posX + 2, posY) && actor.board.GetTile(posX + 2, posY, dataR))
                        {
                            moveTo = 6;
                            actor.board.tiles[posX, posY].content = string.Empty;
                            actor.board.tiles[posX, posY].typeContent = string.Empty;
                            actor.board.tiles[posX, posY].refGaOb = null;
                            execMove();
                        }
                    }
                }
            }
        }
    }

    public virtual void execMove()
    {
        // The isMoving guard makes a second call during a slide do nothing. The switch turns
        // moveTo into a tile offset, e.g. moveTo 5 at (6,2) ends at (4,2); an unknown code gives a
        // zero offset, which still starts a slide to the current tile.
        if (moveTo != 0 && !isMoving)
        {
            isMoving = true;
            int posX3, posY3;
            switch (moveTo)
            {
                case 1:
                    posX3 = -1;
                    posY3 = 0;
                    break;
                case 2:
                    posX3 = 0;
                    posY3 = 1;
                    break;
                case 3:
                    posX3 = 1;
                    posY3 = 0;
                    break;
                case 4:
                    posX3 = 0;
                    posY3 = -1;
                    break;
                case 5:
                    posX3 = -2;
                    posY3 = 0;
                    break;
                case 6:
                    posX3 = 2;
                    posY3 = 0;
                    break;
                default:
                    posX3 = 0;
                    posY3 = 0;
                    break;
            }

            actor.StartCoroutine(CharacterMovement(this.posX + posX3, this.posY + posY3));
        }
    }

    IEnumerator CharacterMovement(int finalPosX, int finalPosY)
    {
        // Grid position is updated before the slide starts, so pathfinding and board checks see
        // the new tile while the sprite is still travelling.
        this.posX = finalPosX;
        this.posY = finalPosY;

        // Destination is the column times udW, a fixed height, and the row times udH.
        Vector3 destination = new Vector3(udW * finalPosX, Constantes.VALOR_EJE_Y, udH * finalPosY);
        float timeMoving = 0.0f;
        while (actor.transform.position != destination)
        {
            // t grows by deltaTime/timeToReachTarget and Lerp starts from the current position
            // every frame, so the slide eases out; Lerp clamps t, so once t reaches 1 the position
            // equals the destination and the loop ends. Example: 0.092 s at 60 fps takes about six
            // frames.
            timeMoving += Time.deltaTime / timeToReachTarget;
            actor.transform.position = Vector3.Lerp(actor.transform.position, destination, timeMoving);
            yield return null;
        }
        // Clearing moveTo and isMoving allows the next move, and the 0.33 s cooldown then blocks
        // input and AI steps until movementCDT is back at 0 or below.
        moveTo = 0;
        isMoving = false;
        actor.cdts.movementCDT = 0.33f;
    }

    public void moveAround(bool aDonde)
    {
        if (!uncontrollableCharacter() && actor.cdts.movementCDT <= 0)
        {
            // Example: roundDown true and aDonde false: the first call steps left, the second and
            // third step down, then the flags and counter reset.
            if (actor.moving.roundIt == 0 && aDonde)
            {
                if (facingRight)
                    actor.flipCharacter();
                this.moveRight();
            }
            else if (actor.moving.roundIt == 0 && !aDonde)
            {
                if (!facingRight)
                    actor.flipCharacter();
                this.moveLeft();
            }
            else if (actor.moving.roundIt == 1 && actor.moving.roundDown)
            {
                this.moveDown();
            }
            else if (actor.moving.roundIt == 2 && actor.moving.roundDown)
            {
                this.moveDown();
            }
            else if (actor.moving.roundIt == 1 && actor.moving.roundUp)
            {
                this.moveUp();
            }
            else if (actor.moving.roundIt == 2 && actor.moving.roundUp)
            {
                this.moveUp();
            }

            // The counter advances even when the move method refused the step, so a detour always
            // ends after three calls that pass the gate.
            actor.moving.roundIt++;
            if (actor.moving.roundIt == 3)
            {
                actor.moving.roundDown = false;
                actor.moving.roundUp = false;
                actor.moving.roundIt = 0;
            }
        }
    }

    public enum NodeState { Untested, Open, Closed };

    /// <summary>
    /// Grid cell for one planning run, rebuilt by every InitializeMap call.
    /// </summary>
    public class Node
    {
        public NodeState state;
        public Vector2 location;
        public bool isWalkable;
        /// <summary>
        /// Breadth-first distance to the current goal; -1 when blocked or unreached.
        /// </summary>
        public int H;
        public Node parentNode;
    }
}
