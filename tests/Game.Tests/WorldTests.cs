using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The node world: the party walks a zone's grid node by node, arriving on a node runs its events, a door opens an edge,
// and SceneController keeps each zone's nodes for when the party comes back.
public class WorldTests : GameTest
{
    // A zone as its scene holds it: SceneContainer with the Tag "Grid" object (GridLayer0/Node_x_z carrying WorldNode, with
    // the party's standing points P0..P2 under the node's first child) and PlayingCharacterISO (Tag "Player").
    class Zone
    {
        public Transform grid;
        public WorldNode this[int x, int z] => grid.Find("GridLayer0").Find("Node_" + x + "_" + z).GetComponent<WorldNode>();

        public Zone(int sizeX, int sizeZ)
        {
            var container = new GameObject("SceneContainer").transform;
            var go = new GameObject("Grid", typeof(GridMap), typeof(GridInfo)) { tag = "Grid" };
            go.transform.SetParent(container);
            go.GetComponent<GridInfo>().gridDimensions = new IntVector3(sizeX, 1, sizeZ);
            grid = go.transform;
            var layer = new GameObject("GridLayer0").transform;
            layer.SetParent(grid);
            for (int x = 0; x < sizeX; x++)
                for (int z = 0; z < sizeZ; z++)
                {
                    var node = new GameObject("Node_" + x + "_" + z, typeof(WorldNode));
                    node.transform.SetParent(layer);
                    node.transform.position = new Vector3(4 * x, 0, 4 * z);
                    var points = new GameObject("Points").transform;
                    points.SetParent(node.transform);
                    points.localPosition = Vector3.zero;
                    for (int p = 0; p < 3; p++)
                    {
                        var point = new GameObject("P" + p).transform;
                        point.SetParent(points);
                        point.localPosition = new Vector3(p, 0, 0);
                    }
                }
            var player = new GameObject("PlayingCharacterISO", typeof(PCController), typeof(Movement)) { tag = "Player" };
            player.transform.SetParent(container);
            player.GetComponent<PCController>().galinaPrefab = (GameObject)Resources.Load("Characters/GalinaWorld");
        }

        // A path between two neighbours, closed or open.
        public NodeEdge Path(int x, int z, NodeDirection direction, bool closed = false)
        {
            var to = direction.ToIntVector3();
            var edge = this[x, z].nodeEdges[(int)direction];
            var back = this[x + to.x, z + to.z].nodeEdges[(int)direction.GetOpposite()];
            edge.edgeType = back.edgeType = NodeEdge.EdgeType.path;
            edge.closed = back.closed = closed;
            return edge;
        }
    }

    static T Event<T>(Action<T> set = null) where T : EventSO
    {
        var e = ScriptableObject.CreateInstance<T>();
        set?.Invoke(e);
        return e;
    }

    // Registers the zone scenes (name, size, what its scene holds), then opens the game as the program does, its persistent
    // objects from Resources, but with the world state active and the first zone's scene loaded from the first frame, the
    // party starting at its node 0,0 facing Forward.
    static void Start(params (string name, int sizeX, int sizeZ, Action<Zone> build)[] zones)
    {
        foreach (var zone in zones)
        {
            var z = zone;
            Engine.RegisterScene(z.name, () => z.build(new Zone(z.sizeX, z.sizeZ)));
        }
        Engine.BuildScene(() =>
        {
            foreach (var name in Program.PersistentRoot) UnityEngine.Object.Instantiate(Resources.Load(name)).name = name;
            var master = GameObject.Find("GameMaster").GetComponent<FSM>();
            master.activeState = master.GetComponent<NodeWorldState>();
            master.current = FSM.State.NodeWorld;
            var info = GameObject.Find("GameInfo").GetComponent<GameInfo>();
            info.dungeonSceneName = zones[0].name;
            info.zoneLinkNodePosition = new IntVector3(0, 0, 0);
        });
        SceneManager.LoadScene(zones[0].name);
        Assert.True(Engine.RunUntil(() => SceneController.scene.sceneLoaded && GameInfo.current.node != null, 30));
    }

    static WorldNode Here => GameInfo.current.node;

    // Presses keys for one frame, then runs frames until the party stands still on a node and input is taken again.
    static void Press(params KeyCode[] keys)
    {
        foreach (var key in keys)
        {
            InputFeed.Press(key);
            Engine.Step(2);
        }
        Assert.True(Engine.RunUntil(() => !GameInfo.current.isCharacterMoving && !NodeEventController.eventController.executingEvent
            && !GameInfo.current.isInputOverridden && !SceneController.scene.changeZone && SceneController.scene.sceneLoaded, 1200));
        Engine.Step(5);
    }

    static float GalinaHp { get { return StatsGameObject.current.galinaStats.hp; } set { StatsGameObject.current.galinaStats.hp = value; } }

    // worldAction steps to the neighbour the party faces when the edge between them is open; a closed edge keeps it there.
    [Fact]
    public void PartyCrossesAnOpenEdgeAndIsStoppedByAClosedOne()
    {
        Zone zone = null;
        Start(("Zone", 2, 2, z => { zone = z; z.Path(0, 0, NodeDirection.Forward); z.Path(0, 1, NodeDirection.Right, closed: true); }));
        Assert.Same(zone[0, 0], Here);

        Press(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        var leader = GameObject.Find("GalinaWorld(Clone)").transform;
        Assert.True(Vector3.Distance(leader.position, zone[0, 1].transform.Find("Points/P0").position) < 0.05f);
        Assert.Equal(1, GameInfo.current.currentTurn);

        Press(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(NodeDirection.Right, GameInfo.current.facing);
        Assert.Equal(1, GameInfo.current.currentTurn);
    }

    // Arriving on a node runs its events once: when the party comes back, the executed event does not run again.
    [Fact]
    public void NodeEventRunsOnArrivalAndNotAgainOnceDone()
    {
        Zone zone = null;
        Start(("Zone", 1, 2, z => { zone = z; z.Path(0, 0, NodeDirection.Forward); z[0, 1].myEvents.Add(Event<Event_RecoverFullHP>()); }));
        GalinaHp = 10;

        Press(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(100, GalinaHp);
        Assert.True(zone[0, 1].myExecutedEvents[0]);

        Press(KeyCode.DownArrow, KeyCode.Return);
        GalinaHp = 10;
        Press(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(10, GalinaHp);
    }

    // Facing a closed edge whose event is an Event_OpenDoor, worldAction opens the node's door: the edge opens both ways, the
    // zone remembers the open door, and the next worldAction crosses it.
    [Fact]
    public void DoorEventOpensTheClosedEdge()
    {
        Zone zone = null;
        Start(("Zone", 2, 2, z =>
        {
            zone = z;
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 1, NodeDirection.Right, closed: true).edgeEvents.Add(Event<Event_OpenDoor>(e => { e.nodePosition = new IntVector3(0, 0, 1); e.edge = NodeDirection.Right; }));
            var door = new GameObject("Door", typeof(Animator), typeof(Door));
            door.transform.SetParent(z[0, 1].transform.GetChild(0));
            door.GetComponent<Animator>().triggerStates = new[] { new Animator.StateLink { trigger = "Open", state = "Opened" } };
        }));
        Press(KeyCode.Return);
        Press(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.False(zone[0, 1].GetEdge(NodeDirection.Right).closed);
        Assert.False(zone[1, 1].GetEdge(NodeDirection.Left).closed);
        Assert.Contains(SceneController.scene.activeScene.openedDoors, d => d.nodeIndex == new IntVector3(0, 0, 1) && d.edge == NodeDirection.Right);

        Press(KeyCode.Return);
        Assert.Same(zone[1, 1], Here);
    }

    // Leaving a zone through a zone link and coming back: SceneController gives the rebuilt zone the node state it kept, so
    // the event already run on a visited node does not run again.
    [Fact]
    public void ZoneNodeStateIsKeptAndGivenBack()
    {
        Zone zone = null;
        Start(("Zone", 2, 2, z =>
        {
            zone = z;
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 0, NodeDirection.Right);
            z[0, 1].myEvents.Add(Event<Event_RecoverFullHP>());
            z[1, 0].myEvents.Add(Event<Event_ZoneLink>(e => e.zoneLinkZone = "Other"));
        }),
        ("Other", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Event<Event_ZoneLink>(e => e.zoneLinkZone = "Zone"));
        }));
        GalinaHp = 10;
        Press(KeyCode.Return);
        Assert.Equal(100, GalinaHp);
        var first = zone;

        Press(KeyCode.DownArrow, KeyCode.Return);
        Press(KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("Other", SceneManager.GetActiveScene().name);
        Assert.Equal("Other", SceneController.scene.activeScene.sceneName);

        Press(KeyCode.UpArrow, KeyCode.Return);
        Assert.Equal("Zone", SceneManager.GetActiveScene().name);
        Assert.NotSame(first, zone);
        Assert.True(zone[0, 1].myExecutedEvents[0]);

        GalinaHp = 10;
        Press(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(10, GalinaHp);
    }
}
