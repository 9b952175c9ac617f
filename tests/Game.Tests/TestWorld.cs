// TestWorld: the scaffolding the game tests share. Derive a test class from it (it is a GameTest: every test starts on a
// fresh engine) and call its members unqualified, e.g.
//   Boot();                                          the persistent root from Resources as the start makes it, FSM in Start
//   NewGame(new Zone("Zone", 1, 2, z => { z.Path(0, 0, NodeDirection.Forward); z[0, 1].myEvents.Add(Asset<Event_RecoverFullHP>()); }));
//                                                    the root in the node world of that zone, the party on its node 0,0
//   Walk(KeyCode.Return);                            keys pressed, then frames until the party stands still again (Here)
//   Press(KeyCode.Escape); StepUntil(() => State == FSM.State.SubMenu);
//   AssertNoErrors();                                nothing logged as an error or exception (`log` holds every line)
// Build only what a scene would hold: Child for objects, Spawn<T> for a component whose Awake reads its fields, Asset<T> for
// ScriptableObjects (events, items, level data), Item<T> and Prefab for what ships in src/Resources; TitleScene is the
// title screen's scene, SaveRoot what a save and a load go through without a scene. Shared by several files: Door, OpenMenu
// (the pause wheel), Fight, EnterBattle and PlayTurn (a battle from a node), GalinaHp and From (where a character stands),
// SteamBuild (Steam on).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public abstract class TestWorld : GameTest
{
    // Every line logged during the test (and the engine reset after it): "Type: text", a trace on the next lines.
    protected readonly List<string> log = new List<string>();

    protected TestWorld() { Application.logMessageReceived += Logged; }

    /// <summary>
    /// The trace is added only when there is one, after a line break.
    /// </summary>
    void Logged(string text, string trace, LogType type) { log.Add(type + ": " + text + (string.IsNullOrEmpty(trace) ? "" : "\n" + trace)); }

    public override void Dispose()
    {
        // The engine is reset first and the handler removed after it, so lines logged during the
        // reset still reach `log`.
        base.Dispose();
        Application.logMessageReceived -= Logged;
    }

    // Nothing has been logged as an error or an exception.
    protected void AssertNoErrors() { Assert.Empty(log.FindAll(l => l.StartsWith("Error") || l.StartsWith("Exception"))); }

    // The persistent root from Resources as the start makes it (Program.Boot), then `frames` frames: the FSM in Start.
    protected static void Boot(int frames = 1) { Program.Boot(); Engine.Step(frames); }

    // A new game: registers the zones' scenes, makes the persistent root with its FSM already in the node world (the party
    // `leader` alone, if given) and loads the first zone, the party on its node 0,0 facing Forward; then Settle.
    protected static void NewGame(params Zone[] zones) { NewGame(null, zones); }

    protected static void NewGame(string leader, params Zone[] zones)
    {
        // Every zone is registered before the root is made, so a zone change to any of them can
        // load it.
        foreach (var zone in zones) Engine.RegisterScene(zone.name, zone.Build);
        Engine.BuildScene(() =>
        {
            Program.Boot();
            var master = GameObject.Find("GameMaster").GetComponent<FSM>();
            // Both the active state component and the state value are set, so the FSM starts in
            // the node world without passing through Start.
            master.activeState = master.GetComponent<NodeWorldState>();
            master.current = FSM.State.NodeWorld;
            var info = GameObject.Find("GameInfo").GetComponent<GameInfo>();
            // At least one zone is needed. The first is where the game starts.
            info.dungeonSceneName = zones[0].name;
            info.zoneLinkNodePosition = new IntVector3(0, 0, 0);
            info.gameState = GameInfo.GameState.World;
            // Without a leader, the party is the one Program.Boot made.
            if (leader != null) info.currentParty = new PartyController(leader);
        });
        SceneManager.LoadScene(zones[0].name);
        Settle();
    }

    protected static FSM.State State => FSM.currentState.current;
    protected static WorldNode Here => GameInfo.current.node;

    // Presses a key for one frame and runs `frames` frames.
    protected static void Press(KeyCode key, int frames = 3)
    {
        InputFeed.Press(key);
        Engine.Step(frames);
    }

    // Presses the keys one after another (2 frames each), then Settle: turning and stepping in the node world.
    protected static void Walk(params KeyCode[] keys)
    {
        foreach (var key in keys) Press(key, 2);
        Settle();
    }

    // Runs frames until the party stands still on a node, its camera too, with no event running, no zone change and the
    // input its own again; then 5 more.
    protected static void Settle()
    {
        // Every condition must hold in the same frame. A walk or a zone change may take up to 1200
        // frames.
        StepUntil(() => Here != null && !GameInfo.current.isCharacterMoving && !GameInfo.current.camIsMoving && !GameInfo.current.isInputOverridden
            && !NodeEventController.eventController.executingEvent && !SceneController.scene.changeZone && SceneController.scene.sceneLoaded, 1200);
        // The extra frames let the last Update and LateUpdate work run out.
        Engine.Step(5);
    }

    // Runs frames until the condition holds; the test fails if it does not within maxFrames.
    protected static void StepUntil(Func<bool> condition, int maxFrames = 600) { Assert.True(Engine.RunUntil(condition, maxFrames)); }

    // A zone's scene as the game's scenes hold one: SceneContainer with the Tag "Grid" object (GridMap, GridInfo, the zone's
    // NarrativeAction; GridLayer0/Node_x_z with WorldNode, 4 apart, and the party's standing points Points/P0..P2) and
    // PlayingCharacterISO (Tag "Player": PCController with the world prefabs of Galina and Berani, Movement, GameAudio).
    // `build` adds the zone's own paths, events and objects, each time the scene loads.
    protected class Zone
    {
        public readonly string name;
        readonly int sizeX, sizeZ;
        readonly Action<Zone> build;
        public Transform container, grid;  // of the last load

        public Zone(string name, int sizeX, int sizeZ, Action<Zone> build = null)
        {
            this.name = name; this.sizeX = sizeX; this.sizeZ = sizeZ; this.build = build;
        }

        /// <summary>
        /// Only floor 0, and only after a load has set `grid`.
        /// </summary>
        public WorldNode this[int x, int z] => grid.Find("GridLayer0/Node_" + x + "_" + z).GetComponent<WorldNode>();

        // The path between node x,z and its neighbour in `direction`, both ways, open or closed.
        public NodeEdge Path(int x, int z, NodeDirection direction, bool closed = false)
        {
            var to = direction.ToIntVector3();
            var edge = this[x, z].nodeEdges[(int)direction];
            // The neighbour must exist in the grid. Transform.Find gives null for a missing node,
            // and GetComponent on it throws.
            var back = this[x + to.x, z + to.z].nodeEdges[(int)direction.GetOpposite()];
            // Both sides get the same type and state, so the path reads the same whichever way the
            // party walks it.
            edge.edgeType = back.edgeType = NodeEdge.EdgeType.path;
            edge.closed = back.closed = closed;
            return edge;
        }

        // Floor y of the grid as the scene holds it: GridLayer{y} (3 up a floor) with its nodes and their standing points.
        public void Floor(int y, int sizeX, int sizeZ)
        {
            var layer = Child(grid, "GridLayer" + y).transform;
            for (int x = 0; x < sizeX; x++)
                for (int z = 0; z < sizeZ; z++)
                {
                    var node = Child(layer, "Node_" + x + "_" + z, typeof(WorldNode));
                    // Nodes are 4 apart on x and z and floors 3 apart on y. Node 1,2 of floor 1
                    // stands at (4, 3, 8).
                    node.transform.position = new Vector3(4 * x, 3 * y, 4 * z);
                    var points = Child(node.transform, "Points").transform;
                    for (int p = 0; p < 3; p++) Child(points, "P" + p).transform.localPosition = new Vector3(p, 0, 0);
                }
            var info = grid.GetComponent<GridInfo>();
            // Only the height changes: it becomes y + 1, so the last Floor call sets it. Adding
            // floor 1 after floor 2 drops the height to 2. The x and z sizes stay as Build set
            // them.
            info.gridDimensions = new IntVector3(info.gridDimensions.x, y + 1, info.gridDimensions.z);
        }

        internal void Build()
        {
            // It runs on every load of the scene; container and grid then point at the newest
            // objects.
            container = Child(null, "SceneContainer").transform;
            var g = Child(container, "Grid", typeof(GridMap), typeof(GridInfo), typeof(NarrativeAction));
            g.tag = "Grid";
            g.GetComponent<GridInfo>().gridDimensions = new IntVector3(sizeX, 1, sizeZ);
            g.GetComponent<GridMap>().info = g.GetComponent<GridInfo>();
            grid = g.transform;
            Floor(0, sizeX, sizeZ);
            var player = Child(container, "PlayingCharacterISO", typeof(PCController), typeof(Movement));
            player.tag = "Player";
            player.GetComponent<PCController>().galinaPrefab = (GameObject)Resources.Load("Characters/GalinaWorld");
            player.GetComponent<PCController>().beraniPrefab = (GameObject)Resources.Load("Characters/BeraniWorld");
            Child(player.transform, "GameAudio");
            // It runs after floor 0 and the player exist, so `build` can index nodes and set their
            // edges.
            build?.Invoke(this);
        }
    }

    // Galina's health.
    protected static float GalinaHp { get { return StatsGameObject.current.galinaStats.hp; } set { StatsGameObject.current.galinaStats.hp = value; } }

    // How far a character stands from a standing point (Points/P0..P2) of a node.
    protected static float From(GameObject character, WorldNode node, int point = 0)
    {
        return Vector3.Distance(character.transform.position, node.transform.Find("Points/P" + point).position);
    }

    // A door as a zone holds one under a node's first child: its Animator opens it ("Open" leads to "Opened").
    protected static Door Door(WorldNode node)
    {
        // The node needs a child. On a node made by Floor the first child is Points.
        var door = Child(node.transform.GetChild(0), "Door", typeof(Animator), typeof(Door));
        door.GetComponent<Animator>().triggerStates = new[] { new Animator.StateLink { trigger = "Open", state = "Opened" } };
        return door.GetComponent<Door>();
    }

    // Opens the pause wheel from the node world and turns it to the menu at `index` (0 status ... 7 equipment), the shorter way.
    protected static void OpenMenu(int index)
    {
        Press(KeyCode.Escape, 20);
        KeyCode turn = index <= 4 ? KeyCode.DownArrow : KeyCode.UpArrow;
        // A wheel of 8 menus: index 0..4 turns down `index` times, 5..7 turns up 8 - index times.
        // Index 7 is one UpArrow, and index 4 (a tie) is four DownArrows.
        for (int i = 0; i < (index <= 4 ? index : 8 - index); i++) Press(turn, 30);
        Press(KeyCode.Return);
    }

    // A fight against the enemies' battle prefabs (Resources Battle/Characters/<name>Battle), as a node's Event_Combat holds it.
    protected static Event_Combat Fight(params string[] enemies)
    {
        return Asset<Event_Combat>(c =>
        {
            c.enemyTypes = new List<GameObject>();
            foreach (var e in enemies) c.enemyTypes.Add((GameObject)Resources.Load("Battle/Characters/" + e + "Battle"));
            c.numberOfEnemies = enemies.Length;
        });
    }

    // A new game with `leader` alone on the first of two nodes whose second holds `fight`; the party steps onto it, whose
    // event opens the battle board. Returns the board once it has spawned the characters.
    protected static BoardController EnterBattle(Event_Combat fight, string leader = "Berani")
    {
        // A fixed seed makes the battle's random choices the same on every run.
        UnityEngine.Random.InitState(3);
        NewGame(leader, new Zone("Zone", 1, 2, z => { z.Path(0, 0, NodeDirection.Forward); z[0, 1].myEvents.Add(fight); }));
        // The key is pressed directly, not through Walk. Walk's Settle waits for no event running,
        // and here the wait is for the Battle state.
        InputFeed.Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Battle);
        // One more frame, so the board has spawned the characters.
        Engine.Step();
        return BoardController.currentBoard;
    }

    // Presses the key that brings the party member to the enemy, or the attack key towards it when it is in reach.
    protected static void PlayTurn(CharacterController ally, CharacterController enemy)
    {
        int dx = enemy.moving.posX - ally.moving.posX, dy = enemy.moving.posY - ally.moving.posY;
        // In the same row and at most 2 columns apart it attacks with D or A. Otherwise it closes
        // the row gap first, then the column gap. With dx = 3 and dy = 0 it presses RightArrow.
        if (dy == 0 && Math.Abs(dx) <= 2) InputFeed.Press(dx > 0 ? KeyCode.D : KeyCode.A);
        else if (dy != 0) InputFeed.Press(dy > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
        else InputFeed.Press(dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
    }

    // The SteamManager object of a Steam build (enableSteam on), with its SteamAchievements.
    protected static void SteamBuild() { Spawn<SteamManager>("SteamManager", s => { s.enableSteam = true; s.gameObject.AddComponent<SteamAchievements>(); }); }

    // The title scene as it holds what GameStateStartGame.GetButtons looks up: Engine.RegisterScene("PressStart", TitleScene).
    protected static void TitleScene()
    {
        var canvas = Child(null, "Canvas", typeof(Canvas)).transform;
        Child(canvas, "MenuStart");
        Child(canvas, "BackgroundImage", typeof(Image));
        Child(canvas, "Comenzar", typeof(Animator));
        var helpers = Child(canvas, "Helpers").transform;
        // Two helper images, each holding a Text.
        for (int i = 0; i < 2; i++) Child(Child(helpers, "Image (" + i + ")", typeof(Image)).transform, "Text", typeof(Text));
        var menus = new Dictionary<string, string[]>
        {
            { "MenuPpal", new[] { "NewGame", "LoadGame", "Options", "Options2", "Quit" } },
            { "MenuLang", new[] { "LangSelector", "VideoSelector", "SubtitlesSelector", "Lang", "Video", "Subtitles" } },
        };
        foreach (var menu in menus)
        {
            var m = Child(canvas, menu.Key).transform;
            foreach (var b in menu.Value)
            {
                var button = Child(m, b, typeof(Animator), typeof(Text)).transform;
                Child(button, "Cursor", typeof(Image));
                Child(button, "Line", typeof(Image));
            }
        }
    }

    // What GameInfo's save and load go through, without a scene: GameInfo (the party Galina, Stalos, Berani on node 2,3 of
    // EntradaRuinosa), the GameMaster with its DialogueManager (GameInfo.dm) and the SceneController of a loaded scene.
    protected static GameInfo SaveRoot()
    {
        // The node is named for the 2,3 that GameInfo stores for it.
        var node = Child(Child(null, "GridLayer0").transform, "Node_2_3");
        var info = Spawn<GameInfo>("GameInfo", g => { g.currentParty = new PartyController("Galina", "Stalos", "Berani"); g.dungeonSceneName = "EntradaRuinosa"; });
        info.node = node.AddComponent<WorldNode>();
        info.dm = Child(null, "GameMaster", typeof(DialogueManager)).GetComponent<DialogueManager>();
        // These flags stand for a scene already loaded and set up.
        Spawn<SceneController>("SceneController", s => { s.sceneLoaded = true; s.initialized = true; });
        return info;
    }

    // A new object `name` under `parent` (null: at the root) with the given components.
    protected static GameObject Child(Transform parent, string name, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    // A new object `name` with a T whose fields `set` gives before its Awake runs (as a prefab's object has them).
    protected static T Spawn<T>(string name, Action<T> set) where T : Component
    {
        var go = new GameObject(name);
        // The object stays inactive while T is added, so its Awake waits until SetActive(true),
        // after `set` has filled the fields.
        go.SetActive(false);
        var c = go.AddComponent<T>();
        set(c);
        go.SetActive(true);
        return c;
    }

    // A ScriptableObject (event, item, level data...) with the fields `set` gives.
    protected static T Asset<T>(Action<T> set = null) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        set?.Invoke(asset);
        return asset;
    }

    // An item that ships, from Resources "Scriptable_Objects/Items/<path>".
    protected static T Item<T>(string path) where T : ItemData { return Resources.Load<T>("Scriptable_Objects/Items/" + path); }

    // How many of `item` the inventory holds, over all its slots.
    protected static int Count(Inventory inventory, ItemData item)
    {
        int n = 0;
        // The same item may fill several slots, so every matching slot is summed. Slots match on
        // the item object itself.
        foreach (var slot in inventory.slots) if (slot.data == item) n += slot.currentAmount;
        return n;
    }

    // A copy of the Resources prefab at `path`, named as the asset (as the start names the root's objects).
    protected static GameObject Prefab(string path)
    {
        var go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(path));
        // The name is the part after the last '/', replacing the name Instantiate gives the copy.
        // "Characters/GalinaWorld" names it "GalinaWorld". A path without '/' keeps the whole
        // path, as LastIndexOf gives -1.
        go.name = path.Substring(path.LastIndexOf('/') + 1);
        return go;
    }

    // The text of the Text at `path` below `root` (root's own with no path).
    protected static string TextAt(Transform root, string path = "") { return root.Find(path).GetComponent<Text>().text; }
}
