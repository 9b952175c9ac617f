using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// Battle: a world node's Event_Combat opens the battle board (NewBattle3D) with Berani against a Melkonet; turns run until
// the enemy falls and the game is back in the node world. Also the damage rule, an enemy's AI skill and an altered state.
public class BattleTests : GameTest
{
    readonly List<string> errors = new List<string>();

    public BattleTests() { Application.logMessageReceived += OnLog; }

    void OnLog(string text, string trace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error) errors.Add(text + "\n" + trace);
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        base.Dispose();
    }

    // A zone of two nodes as its scene holds them (SceneContainer, the Tag "Grid" object with GridLayer0/Node_0_z and their
    // standing points, PlayingCharacterISO), the second node's event being the fight; the game opened as the program does
    // (persistent objects from Resources) with Berani leading, in the node world on the first node.
    static WorldNode StartOnZone(Event_Combat combat)
    {
        WorldNode fightNode = null;
        Engine.RegisterScene("Zone", () =>
        {
            var container = new GameObject("SceneContainer").transform;
            var grid = new GameObject("Grid", typeof(GridMap), typeof(GridInfo)) { tag = "Grid" };
            grid.transform.SetParent(container);
            grid.GetComponent<GridInfo>().gridDimensions = new IntVector3(1, 1, 2);
            var layer = new GameObject("GridLayer0").transform;
            layer.SetParent(grid.transform);
            for (int z = 0; z < 2; z++)
            {
                var node = new GameObject("Node_0_" + z, typeof(WorldNode));
                node.transform.SetParent(layer);
                node.transform.position = new Vector3(0, 0, 4 * z);
                var points = new GameObject("Points").transform;
                points.SetParent(node.transform, false);
                for (int p = 0; p < 3; p++) new GameObject("P" + p).transform.SetParent(points, false);
                fightNode = node.GetComponent<WorldNode>();
            }
            var from = layer.Find("Node_0_0").GetComponent<WorldNode>();
            from.nodeEdges[(int)NodeDirection.Forward].edgeType = fightNode.nodeEdges[(int)NodeDirection.Back].edgeType = NodeEdge.EdgeType.path;
            fightNode.myEvents.Add(combat);
            var player = new GameObject("PlayingCharacterISO", typeof(PCController), typeof(Movement)) { tag = "Player" };
            player.transform.SetParent(container);
            player.GetComponent<PCController>().beraniPrefab = (GameObject)Resources.Load("Characters/BeraniWorld");
        });
        Engine.BuildScene(() =>
        {
            foreach (var name in Program.PersistentRoot) UnityEngine.Object.Instantiate(Resources.Load(name)).name = name;
            var master = GameObject.Find("GameMaster").GetComponent<FSM>();
            master.activeState = master.GetComponent<NodeWorldState>();
            master.current = FSM.State.NodeWorld;
            var info = GameObject.Find("GameInfo").GetComponent<GameInfo>();
            info.dungeonSceneName = "Zone";
            info.zoneLinkNodePosition = new IntVector3(0, 0, 0);
            info.currentParty = new PartyController("Berani");
        });
        SceneManager.LoadScene("Zone");
        Assert.True(Engine.RunUntil(() => SceneController.scene.sceneLoaded && GameInfo.current.node != null, 30));
        return fightNode;
    }

    static Event_Combat MelkonetFight()
    {
        var combat = ScriptableObject.CreateInstance<Event_Combat>();
        combat.enemyTypes = new List<GameObject> { (GameObject)Resources.Load("Battle/Characters/MelkonetBattle") };
        combat.numberOfEnemies = 1;
        combat.initialPosition = Event_Combat.battlePosition.Left;
        return combat;
    }

    // The party steps onto the fight's node, whose event opens the battle board; returns the board once it has spawned
    // the characters.
    BoardController StartBattle()
    {
        UnityEngine.Random.InitState(3);
        var fightNode = StartOnZone(MelkonetFight());
        Engine.Step(5);
        InputFeed.Press(KeyCode.Return);
        Assert.True(Engine.RunUntil(() => FSM.currentState.current == FSM.State.Battle, 600));
        Assert.Same(fightNode, GameInfo.current.node);
        Engine.Step();
        return BoardController.currentBoard;
    }

    // Presses the key that brings the party member to the enemy, or the attack key towards it when it is in reach.
    static void PlayTurn(CharacterController ally, CharacterController enemy)
    {
        int dx = enemy.moving.posX - ally.moving.posX, dy = enemy.moving.posY - ally.moving.posY;
        if (dy == 0 && Math.Abs(dx) <= 2) InputFeed.Press(dx > 0 ? KeyCode.D : KeyCode.A);
        else if (dy != 0) InputFeed.Press(dy > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
        else InputFeed.Press(dx > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
    }

    // Berani, led by key presses, walks to the Melkonet and hits it until it falls while it fights back; the victory
    // sequence ends the event and brings the game back to the node world.
    [Fact]
    public void BattleRunsUntilTheEnemyFallsAndReturnsToTheNodeWorld()
    {
        var board = StartBattle();
        var berani = board.activeAllies[0];
        var melkonet = board.activeEnemies[0];
        Assert.Equal(("Berani", "Melkonet", 1, 3), (berani.tag, melkonet.tag, berani.moving.posX, berani.moving.posY));

        Assert.True(Engine.RunUntil(() =>
        {
            if (melkonet.moving.death) return true;
            if (Time.frameCount % 10 == 0) PlayTurn(berani, melkonet);
            return false;
        }, 6000));
        Assert.Equal((0, 0f), (board.numEnemy, melkonet.stats.hp));
        Assert.True(board.GCP.hitsExec > 0);
        Assert.True(berani.stats.hp < berani.stats.hpMax);
        Engine.Step();
        Assert.True(board.GCP.victoryMode);

        Assert.True(Engine.RunUntil(() => FSM.currentState.current == FSM.State.NodeWorld, 1200));
        Engine.Step();
        Assert.Equal(GameInfo.GameState.World, GameInfo.current.gameState);
        Assert.Null(GameObject.Find("NewBattle3D(Clone)"));
        Assert.True(GameInfo.current.node.myExecutedEvents[0]);
        Assert.False(NodeEventController.eventController.executingEvent);
        var leader = GameObject.Find("BeraniWorld(Clone)").transform;
        Assert.True(Vector3.Distance(leader.position, GameInfo.current.node.transform.Find("Points/P0").position) < 0.05f);
        Assert.Empty(errors);
    }

    // A hit is attack + weapon - defence, times the matrix of the defender's strength against the attack's type
    // (weak 1.5, neutral 1, strong 0.5; critical 2, 1.3, 0.8); an attack that fails its aim roll does nothing.
    [Fact]
    public void DamageFollowsDefenceAgainstTheTypeCriticalsAndMisses()
    {
        var board = StartBattle();
        var berani = board.activeAllies[0];
        var melkonet = board.activeEnemies[0];
        melkonet.stats.tempStats.attack = 21;
        melkonet.stats.weaponMin = melkonet.stats.weaponMax = 4;
        Assert.Equal((9, CharacterStats.DamageTypes.piercing), (berani.stats.tempStats.defense, melkonet.stats.attackType));

        float Hit(CharacterStats.DamageStrengths defence, int aim, int critical)
        {
            berani.stats.defendType.piercing = defence;
            melkonet.stats.tempStats.aim = aim;
            melkonet.stats.tempStats.critical = critical;
            float before = berani.stats.hp;
            board.tileDamage(berani.moving.posX, berani.moving.posY, melkonet, false);
            return before - berani.stats.hp;
        }

        Assert.Equal(16f, Hit(CharacterStats.DamageStrengths.Neutral, 100, 0));
        Assert.Equal(32f, Hit(CharacterStats.DamageStrengths.Weak, 100, 100));
        Assert.Equal(8f, Hit(CharacterStats.DamageStrengths.Strong, 100, 0));
        Assert.Equal(21f, Hit(CharacterStats.DamageStrengths.Neutral, 100, 100));
        Assert.Equal(0, board.GCP.missExec);
        Assert.Equal(0f, Hit(CharacterStats.DamageStrengths.Weak, 0, 100));
        Assert.Equal(1, board.GCP.missExec);
        Assert.Empty(errors);
    }

    // Left alone, the Melkonet comes next to Berani and, once its cooldown allows, chooses its charged sting: skill damage
    // and the poison of its type.
    [Fact]
    public void EnemyAIChoosesAndUsesItsSkill()
    {
        var board = StartBattle();
        var berani = board.activeAllies[0];
        var melkonet = board.activeEnemies[0];
        var conds = StatsGameObject.current.beraniConds;
        bool stung = false;
        Assert.True(Engine.RunUntil(() =>
        {
            stung |= melkonet.animador.GetCurrentAnimatorStateInfo(0).IsName("MelkonetChargedSting");
            return conds.poison != null;
        }, 1800));
        Assert.True(stung);
        Assert.Equal(0, melkonet.CalculateDistance(berani));   // side by side
        Assert.True(berani.stats.hp < berani.stats.hpMax);
        Assert.Empty(errors);
    }

    // An altered state from a tile effect changes the character's current values for its time, then wears off.
    [Fact]
    public void AlteredStateAppliesAndWearsOff()
    {
        var board = StartBattle();
        var berani = board.activeAllies[0];
        var melkonet = board.activeEnemies[0];
        var conds = StatsGameObject.current.beraniConds;
        board.tileEffect(berani.moving.posX, berani.moving.posY, melkonet, CharacterConds.enumsStatus.weakness, 4, 0, 2f);
        Assert.NotNull(conds.weak);
        Assert.Equal(5, berani.stats.tempStats.defense);
        Engine.Step(90);
        Assert.Equal(5, berani.stats.tempStats.defense);
        Engine.Step(40);
        Assert.Null(conds.weak);
        Assert.Equal(9, berani.stats.tempStats.defense);
        Assert.Empty(errors);
    }
}
