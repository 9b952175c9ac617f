using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

// The node world's dungeon: changing the party leader, the characters' world skills, stairs, world enemies, zone links,
// turn, story and time counters, altered states from nodes, and the puzzles (mechanisms, pressure plates, elevators,
// one-way and lighting puzzles, teleporters, hidden nodes and changed objects, garden hearts).
public class DungeonTests : TestWorld
{
    static PCController Party => GameObject.FindWithTag("Player").GetComponent<PCController>();
    static string[] Members => GameInfo.current.currentParty.partyMembers;

    // W3: changeCharacter (Tab) makes the next member the leader; the characters swap their standing points. Held down, the
    // next change waits out the 1.5 s cooldown.
    [Fact]
    public void ChangeCharacterRotatesTheLeaderWithACooldown()
    {
        var zone = new Zone("Zone", 1, 1, z => GameInfo.current.currentParty = new PartyController("Galina", "Berani"));
        NewGame(zone);
        InputFeed.Hold(KeyCode.Tab);
        // 60 steps make one second. Held this long, Tab makes the first change at once but the 1.5
        // s cooldown holds back the second.
        Engine.Step(60);
        // The party always has three slots, and "" marks the empty one.
        Assert.Equal(new[] { "Berani", "Galina", "" }, Members);
        Assert.Same(Party.berani, Party.currentLeader);
        // 100 steps in all, about 1.67 s, is past the cooldown, so the held key changes the leader
        // again.
        Engine.Step(40);
        Assert.Equal(new[] { "Galina", "Berani", "" }, Members);
        InputFeed.Release(KeyCode.Tab);
        // The last change came about 10 steps ago, still inside the cooldown, so this press does
        // nothing.
        Press(KeyCode.Tab);
        Assert.Equal(new[] { "Galina", "Berani", "" }, Members);
        // 90 steps wait out the full 1.5 s, so the next press works again.
        Engine.Step(90);
        Press(KeyCode.Tab);
        Assert.Equal(new[] { "Berani", "Galina", "" }, Members);
        // The swapped characters walk to their new standing points. The leader takes point 0 and
        // the other member point 1.
        StepUntil(() => From(Party.berani, zone[0, 0], 0) < 0.05f);
        Assert.True(From(Party.galina, zone[0, 0], 1) < 0.05f);
        AssertNoErrors();
    }

    // The zone's player can bring Stalos too (his world prefab).
    static void StalosCanJoin(Zone z) { z.container.Find("PlayingCharacterISO").GetComponent<PCController>().stalosPrefab = (GameObject)Resources.Load("Characters/StalosWorld"); }

    // A lightning orb as a zone holds one on a node (Nodo_Orbe/orbe) or in a triple orb: a LightningMechanism with its glass
    // "default" and the DaggerPosition where Stalos's dagger stays; its light and dagger prefabs are the scene's.
    static LightningMechanism Orb(WorldNode node) { return Orb(Child(node.transform, "Nodo_Orbe").transform, "orbe"); }

    static LightningMechanism Orb(Transform parent, string name)
    {
        var orb = Child(parent, name);
        Child(orb.transform, "default", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        Child(orb.transform, "DaggerPosition");
        var mech = orb.AddComponent<LightningMechanism>();
        mech.particlePrefab = Child(null, "OrbLightPS", typeof(ParticleSystem));
        mech.daggerPrefab = Child(null, "StalosDagger");
        mech.lightUpSpeed = 1;
        return mech;
    }

    // W4: worldSkill (Backspace) with Stalos leading throws his lightning spear once his level node 1 has given it (before,
    // the key does nothing): from a node where he can, the orb he faces lights up with his dagger in it, the zone remembers
    // the mechanism, and the HUD counter shows Stalos's.
    [Fact]
    public void StalosLightningSpearLightsTheOrbHeFaces()
    {
        LightningMechanism orb = null;
        NewGame("Stalos", new Zone("Zone", 1, 2, z => { StalosCanJoin(z); z[0, 0].stalosOnSite = true; orb = Orb(z[0, 1]); }));
        // Stalos has no level in his tree yet, so the key does nothing.
        Press(KeyCode.Backspace, 60);
        Assert.False(orb.active);
        GameInfo.current.stalos.tree.AddLevel(1);
        Press(KeyCode.Backspace, 60);
        Assert.True(orb.active);
        Assert.Equal(1, orb.transform.Find("DaggerPosition").childCount);
        // Index (0, 0, 1) names node 0,1, the same index the returnNode below leads back to in the
        // dungeon.
        Assert.Contains(SceneController.scene.activeScene.activeMechanisms, m => m.nodeIndex == new IntVector3(0, 0, 1));
        Assert.True(FSM.currentState.screen[0].transform.Find("SkillCounter/Stalos").gameObject.activeSelf);
        Assert.False(FSM.currentState.screen[0].transform.Find("SkillCounter/Galina").gameObject.activeSelf);
        AssertNoErrors();
    }

    // W4: Galina's worldSkill memorizes the node she stands on; used again elsewhere, it takes the party back to it.
    [Fact]
    public void GalinaMemorizesANodeAndTakesThePartyBackToIt()
    {
        var zone = new Zone("Zone", 1, 3, z => { z.Path(0, 0, NodeDirection.Forward); z.Path(0, 1, NodeDirection.Forward); });
        NewGame(zone);
        GameInfo.current.galina.tree.AddLevel(1);
        var skills = Party.galina.GetComponentInChildren<GalinaWorldSkills>();
        Press(KeyCode.Backspace);
        // The press needs no wait: the node is memorized at once.
        Assert.Same(zone[0, 0], skills.memorizedNode);
        Walk(KeyCode.Return);
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 2], Here);

        Press(KeyCode.Backspace);
        Settle();
        Assert.Same(zone[0, 0], Here);
        Assert.True(From(Party.galina, zone[0, 0], 0) < 0.05f);
        // The memorized node is used only once.
        Assert.Null(skills.memorizedNode);
        AssertNoErrors();
    }

    // W4 / X11: Berani's worldSkill breaks the Berani wall on the closed edge he faces: the edge opens both ways, the zone
    // remembers the wall, and the party crosses.
    [Fact]
    public void BeraniBreaksTheWallHeFacesAndTheEdgeOpens()
    {
        BeraniWall wall = null;
        var zone = new Zone("Zone", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward, closed: true).beraniEdge = true;
            wall = Child(z[0, 0].transform.GetChild(0), "BeraniWall", typeof(Animator), typeof(BeraniWall)).GetComponent<BeraniWall>();
            wall.animatedObject = wall.GetComponent<Animator>();
            wall.edgeToOpen = NodeDirection.Forward;
        });
        NewGame("Berani", zone);
        // The edge is still closed, so the party stays put.
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 0], Here);

        Press(KeyCode.Backspace, 60);
        Assert.True(wall.opened);
        Assert.False(zone[0, 0].GetEdge(NodeDirection.Forward).closed);
        Assert.False(zone[0, 1].GetEdge(NodeDirection.Back).closed);
        // The wall is recorded by its node and its direction as an int.
        Assert.Contains(SceneController.scene.activeScene.usedBeraniWalls, w => w.nodeIndex == new IntVector3(0, 0, 0) && w.myDirection == (int)NodeDirection.Forward);
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        AssertNoErrors();
    }

    /// <summary>
    /// y is the floor and n the row, so Node(z, 0, 1, 2) finds "GridLayer1/Node_0_2".
    /// </summary>
    static WorldNode Node(Zone z, int x, int y, int n) { return z.grid.Find("GridLayer" + y + "/Node_" + x + "_" + n).GetComponent<WorldNode>(); }

    // W5: worldAction facing a stairUp edge takes the party up a floor to the node the stairs lead to (two ahead); a
    // stairDown edge there brings it back.
    [Fact]
    public void StairsTakeThePartyBetweenFloors()
    {
        var zone = new Zone("Zone", 1, 1, z =>
        {
            z.Floor(1, 1, 3);
            // A stairUp edge leads two rows ahead on the floor above: node 0,0 forward goes to
            // floor 1, node 0,2.
            z[0, 0].nodeEdges[(int)NodeDirection.Forward].edgeType = NodeEdge.EdgeType.stairUp;
            Node(z, 0, 1, 2).nodeEdges[(int)NodeDirection.Back].edgeType = NodeEdge.EdgeType.stairDown;
        });
        NewGame(zone);
        Walk(KeyCode.Return);
        Assert.Same(Node(zone, 0, 1, 2), Here);
        Assert.True(From(Party.galina, Here, 0) < 0.05f);
        // Climbing the stairs counts as one turn.
        Assert.Equal(1, GameInfo.current.currentTurn);

        // DownArrow turns the party to face Back, toward the stairDown edge.
        Walk(KeyCode.DownArrow, KeyCode.Return);
        Assert.Same(zone[0, 0], Here);
        Assert.True(From(Party.galina, Here, 0) < 0.05f);
        AssertNoErrors();
    }

    // W6: the zone's EnemyController puts the living enemies of the grid's first preset on their paths (a dead one stays
    // away), each with the world model of its fight's first enemy, and moves them a node each turn; the party meeting one
    // on its node (a guard that stays there) fights it (Event_Combat), and the preset remembers it dead.
    [Fact]
    public void WorldEnemiesPatrolEachTurnAndFightThePartyThatMeetsThem()
    {
        var fight = Fight("Melkonet");
        var zone = new Zone("Zone", 2, 3, z =>
        {
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Forward);
            var preset = new PresetContainer(true);
            // The patrol starts on the first node of its path, 0,2, and moves to 0,1 after the
            // party's first turn.
            preset.preset.Add(new EnemyNode(null, null, new List<WorldNode> { z[0, 2], z[0, 1] }) { battleInfo = Fight("Sphrinx") });
            preset.preset.Add(new EnemyNode(null, null, new List<WorldNode> { z[1, 1] }) { battleInfo = Fight("Gorien") });
            // This enemy is marked dead, so it never appears on 1,2.
            preset.preset.Add(new EnemyNode(null, null, new List<WorldNode> { z[1, 2] }) { battleInfo = fight, dead = true });
            z.grid.GetComponent<GridInfo>().presets = new List<PresetContainer> { preset };
            // The controller starts on an empty preset and takes the grid's first preset on the
            // first step.
            Child(z.container, "Enemies", typeof(EnemyController)).GetComponent<EnemyController>().activePreset = new PresetContainer(true);
        });
        NewGame(zone);
        Engine.Step();
        var patrol = zone[0, 2].GetComponentInChildren<EnemyInfo>();
        Assert.Equal("SphrinxWorld(Clone)", patrol.transform.GetChild(0).name);
        Assert.Equal("GorienWorld(Clone)", zone[1, 1].GetComponentInChildren<EnemyInfo>().transform.GetChild(0).name);
        Assert.Null(zone[1, 2].GetComponentInChildren<EnemyInfo>());

        Walk(KeyCode.RightArrow, KeyCode.Return);
        StepUntil(() => patrol.myNode.currentNode == zone[0, 1]);
        Assert.Same(patrol.gameObject, zone[0, 1].enemyGO);
        // Leaving a node clears that node's enemyEvent.
        Assert.Null(zone[0, 2].enemyEvent);

        // UpArrow turns the party from Right to Forward, toward node 1,1, where Gorien guards a
        // path of a single node.
        Press(KeyCode.UpArrow, 2);
        Press(KeyCode.Return, 1);
        StepUntil(() => State == FSM.State.Battle);
        Assert.Same(zone[1, 1], Here);
        Assert.True(zone.grid.GetComponent<GridInfo>().presets[0].preset[1].dead);
        // Index 1 is the preset's second entry, the one the party fought.
        Assert.Contains(SceneController.scene.activeScene.deadEnemies, d => d.enemyIndex == 1);
        AssertNoErrors();
    }

    // A conversation (Chat Mapper XML, as an Event_Dialogue holds it) of NarrativeAction lines only, run one after another.
    static Event_Dialogue Talk(string file, params string[] actions)
    {
        var entries = "<DialogEntry ID=\"0\" IsRoot=\"true\" IsGroup=\"false\"><Fields><Field><Title>Title</Title><Value>START</Value></Field></Fields>"
            + "<OutgoingLinks><Link DestinationDialogID=\"1\" /></OutgoingLinks></DialogEntry>";
        // Entry 0 is the root START linking to 1. Each entry i carries actions[i - 1] and links to
        // i + 1, and the last entry has no link, which ends the conversation. For example,
        // Talk("X", "A", "B") builds entries 0 → 1 → 2.
        for (int i = 1; i <= actions.Length; i++)
            entries += "<DialogEntry ID=\"" + i + "\" IsRoot=\"false\" IsGroup=\"false\"><Fields><Field><Title>Action</Title><Value>" + actions[i - 1]
                + "</Value></Field></Fields><OutgoingLinks>" + (i < actions.Length ? "<Link DestinationDialogID=\"" + (i + 1) + "\" />" : "") + "</OutgoingLinks></DialogEntry>";
        var xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><ChatMapperProject><Assets><Actors /><Conversations><Conversation ID=\"1\">"
            + "<Fields><Field><Title>Title</Title><Value>" + file + "</Value></Field></Fields><DialogEntries>" + entries + "</DialogEntries></Conversation></Conversations></Assets></ChatMapperProject>";
        return Asset<Event_Dialogue>(e => e.dialogueFile = new TextAsset(xml) { name = file });
    }

    // An event on the edge of node x,z in `direction` (an edgeEvent edge: worldAction facing it runs the event).
    static void EdgeEvent(Zone z, int x, int n, NodeDirection direction, EventSO e)
    {
        var edge = z[x, n].nodeEdges[(int)direction];
        edge.edgeType = NodeEdge.EdgeType.edgeEvent;
        edge.edgeEvents.Add(e);
    }

    // W9: from a Shinn zone, Event_ZoneLinkBakers takes the party to the Bakers' hall and back to where it left (facing
    // away from the door); Shinn's Event_ZoneLink back to the dungeon returns it to the node the rest menu left in returnNode,
    // with the party it had there.
    [Fact]
    public void BakersLinkGoesAndComesBackAndShinnReturnsToTheDungeon()
    {
        var dungeon = new Zone("EntradaRuinosa", 1, 2);
        var shinn = new Zone("Shinn_566", 1, 1, z =>
        {
            EdgeEvent(z, 0, 0, NodeDirection.Forward, Asset<Event_ZoneLinkBakers>(e => e.fromShinnToBakers = true));
            EdgeEvent(z, 0, 0, NodeDirection.Right, Asset<Event_ZoneLink>(e => e.fromShinnToDungeon = true));
        });
        var bakers = new Zone("SalonDeLosBakers", 2, 6, z => EdgeEvent(z, 1, 5, NodeDirection.Left, Asset<Event_ZoneLinkBakers>()));
        NewGame(shinn, bakers, dungeon);
        // The rest menu would leave this. It is set by hand after NewGame so the later link back
        // to the dungeon has somewhere to go.
        GameInfo.current.returnNode = new GameInfo.TemporaryReturnNode("EntradaRuinosa", new IntVector3(0, 0, 1), NodeDirection.Right);
        GameInfo.current.savedParty = new PartyController("Galina", "Berani");

        Walk(KeyCode.Return);
        Assert.Equal("SalonDeLosBakers", SceneManager.GetActiveScene().name);
        Assert.Same(bakers[1, 5], Here);
        Assert.Equal(NodeDirection.Left, GameInfo.current.facing);
        // Shinn's scene is recorded so the link out of the Bakers' hall returns there.
        Assert.Equal("Shinn_566", GameInfo.current.shinnReturnNode.tempReturnScene);

        Walk(KeyCode.Return);
        Assert.Equal("Shinn_566", SceneManager.GetActiveScene().name);
        Assert.Same(shinn[0, 0], Here);
        // The Bakers link brings the party back facing Back, away from the door on the Forward
        // edge.
        Assert.Equal(NodeDirection.Back, GameInfo.current.facing);

        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("EntradaRuinosa", SceneManager.GetActiveScene().name);
        Assert.Same(dungeon[0, 1], Here);
        Assert.Equal(NodeDirection.Right, GameInfo.current.facing);
        // The party comes back as savedParty holds it, with Berani second, at standing point 1.
        Assert.Equal(new[] { "Galina", "Berani", "" }, Members);
        Assert.True(From(Party.berani, Here, 1) < 0.05f);
        AssertNoErrors();
    }

    // W11: every step is a turn of the game and of the zone (a new zone starts its own count again); a conversation
    // advances the story's counters: Shinn's time, the diary (an entry of the turn per call; a new turn completes the ones
    // before), the story's turn (with its Steam achievement), which events can require, and the Promaquina shop; playtime
    // counts seconds, minutes and hours.
    [Fact]
    public void TurnsStoryTurnsAndPlaytimeAreCounted()
    {
        Steamworks.SteamStandIn.clientRunning = true;
        NewGame(new Zone("Zone", 1, 3, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 1, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Talk("Turns", "AdvanceShinnTime", "AdvanceDiary", "AdvanceDiary", "AdvanceNarrativeTurn", "AdvanceDiary", "ActivatePromaquina"));
            // This recovery only fires because the conversation on the node before it raised the
            // narrative turn to 1.
            z[0, 2].myEvents.Add(Asset<Event_RecoverFullHP>(e => e.conditions.Add(Asset<Condition_NarrativeTurn>(c => c.turnNumber = 1))));
            z[0, 2].myEvents.Add(Asset<Event_ZoneLink>(e => e.zoneLinkZone = "Other"));
        }), new Zone("Other", 1, 1));
        SteamBuild();
        Walk(KeyCode.Return);
        Assert.Equal(1, GameInfo.current.currentTurn);
        Assert.Equal(1, GameInfo.current.currentZoneTurn);
        Assert.Equal(1, GameInfo.current.currentNarrativeTurn);
        Assert.Equal(1, GameInfo.current.currentShinnIndex);
        // The diary counts entries per narrative turn. The two calls before AdvanceNarrativeTurn
        // fill slot 0 with 2, and the call after it fills slot 1 with 1.
        Assert.Equal(new[] { 2, 1 }, ArtisticVariablesController.current.GetComponent<BestdiaryController>().diary_thresholdCounters[..2]);
        // The achievement is granted for ending narrative turn 0. It is only reachable because
        // clientRunning was set before the build.
        Assert.True(Steamworks.SteamStandIn.achievements["EndTurn_0"]);
        Assert.True(GameInfo.current.promaquinaAvailiable);

        StatsGameObject.current.galinaStats.hp = 10;
        Walk(KeyCode.Return);
        Assert.Equal(100, StatsGameObject.current.galinaStats.hp);
        Assert.Equal("Other", SceneManager.GetActiveScene().name);
        Assert.Equal(2, GameInfo.current.currentTurn);
        // The zone counter restarts at 0 in the new zone, while the game's turn goes on to 2.
        Assert.Equal(0, GameInfo.current.currentZoneTurn);

        GameInfo.current.playTimeMinutes = 59;
        GameInfo.current.playTimeSeconds = 59;
        // One more second carries 0:59:59 over to 1:00:00. 60 steps make a second, so 70 leaves a
        // little room.
        StepUntil(() => GameInfo.current.playTimeHours == 1, 70);
        Assert.Equal((0, 0), (GameInfo.current.playTimeMinutes, GameInfo.current.playTimeSeconds));
        AssertNoErrors();
    }

    // A node that induces an altered state on the party arriving, with its particles.
    static void Induces(WorldNode node, Inducer.inducers state)
    {
        node.alteredStateInducer = state;
        node.inducerInstance = Child(node.transform, "Inducer");
        Child(node.inducerInstance.transform, "PS", typeof(ParticleSystem));
    }

    // W12: a node's inducer gives its altered state to every member of the party: poison takes 5 hp from each at every
    // later turn in the world (down to 1); frozen only holds in battle, so the party walks on.
    [Fact]
    public void NodesPoisonThePartyAndFrozenDoesNotHoldItInTheWorld()
    {
        var zone = new Zone("Zone", 1, 4, z =>
        {
            for (int n = 0; n < 3; n++) z.Path(0, n, NodeDirection.Forward);
            Induces(z[0, 1], Inducer.inducers.poisoned);
            Induces(z[0, 2], Inducer.inducers.frozen);
        });
        NewGame(zone);
        var galina = StatsGameObject.current.galinaStats;
        galina.hp = 8;
        // The turn the poison is caught takes no hp, so Galina stays at 8.
        Walk(KeyCode.Return);
        Assert.NotNull(StatsGameObject.current.galinaConds.poison);
        Assert.Equal(8, galina.hp);

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 2], Here);
        // The first later turn takes 5, from 8 down to 3.
        Assert.Equal(3, galina.hp);
        Assert.Null(StatsGameObject.current.galinaConds.freeze);

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 3], Here);
        // The next turn would take her to -2, but hp stops at 1.
        Assert.Equal(1, galina.hp);
        AssertNoErrors();
    }

    // X2: a MechanismController opens its door once all its lightning orbs are lit: one on a node, one in a triple orb
    // (which lights the orb it has turned to Stalos); the first alone leaves the door shut.
    [Fact]
    public void DoorOpensOnceStalosHasLitAllTheMechanismsOrbs()
    {
        LightningMechanism single = null;
        TripleOrbRotation triple = null;
        var zone = new Zone("Zone", 3, 2, z =>
        {
            StalosCanJoin(z);
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Right);
            // This closed edge is the mechanism's door, and it only opens through the controller.
            z.Path(2, 0, NodeDirection.Forward, closed: true);
            z[0, 0].stalosOnSite = z[1, 0].stalosOnSite = true;
            single = Orb(z[0, 1]);
            triple = Child(z[1, 1].transform, "TripleOrb", typeof(TripleOrbRotation)).GetComponent<TripleOrbRotation>();
            triple.transform.rotation = Quaternion.Euler(0, 90, 0);
            triple.angleWide = 10;
            // The device is turned 90°, so the orbs stand at 180°, 300° and 60° in the world.
            // Orb0, at 180°, faces back toward node 1,0, where Stalos stands, and it is the only
            // one of the three in the controller's list.
            for (int i = 0; i < 3; i++) Orb(triple.transform, "Orb" + i).transform.localRotation = Quaternion.Euler(0, 90 + 120 * i, 0);
            var control = Child(z.container, "Mechanisms", typeof(MechanismController)).GetComponent<MechanismController>();
            control.mechs.Add(single);
            // Only the orb Stalos can face counts toward the door, so lighting it is enough and
            // orbs[1] stays dark.
            control.mechs.Add(triple.transform.Find("Orb0").GetComponent<LightningMechanism>());
            control.controledDoor = Door(z[2, 0]);
        });
        NewGame("Stalos", zone);
        GameInfo.current.stalos.tree.AddLevel(1);
        Press(KeyCode.Backspace, 60);
        Assert.True(single.active);
        Assert.True(zone[2, 0].GetEdge(NodeDirection.Forward).closed);

        // This turn leaves the party facing Right, so the UpArrow press turns it back toward the
        // triple orb.
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Press(KeyCode.UpArrow);
        Press(KeyCode.Backspace, 60);
        Assert.True(triple.orbs[0].active);
        Assert.False(triple.orbs[1].active);
        Assert.False(zone[2, 0].GetEdge(NodeDirection.Forward).closed);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[2, 1], Here);
        AssertNoErrors();
    }

    // A pressure plate under a node's first child: the plate's Animator, its lit stone (a renderer with its material).
    static PressurePlateNode Plate(WorldNode node, int activeTurns)
    {
        var plate = Child(node.transform.GetChild(0), "Plate", typeof(Animator), typeof(PressurePlateNode));
        Child(plate.transform, "Stone", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        plate.GetComponent<PressurePlateNode>().activeTurns = activeTurns;
        return plate.GetComponent<PressurePlateNode>();
    }

    // X3: a pressure plate stays pressed for its turns after the party steps off it (its message shows how many); the
    // controller's door opens while all its plates are pressed at once, not when the first has already sprung back.
    [Fact]
    public void PressurePlatesHeldTogetherOpenTheDoor()
    {
        PressurePlateNode first = null, second = null;
        var zone = new Zone("Zone", 3, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Right);
            z.Path(2, 0, NodeDirection.Forward, closed: true);
            first = Plate(z[1, 0], 1);
            second = Plate(z[2, 0], 1);
            var control = Child(z.container, "Plates", typeof(PressureNodesController)).GetComponent<PressureNodesController>();
            control.plates.Add(first);
            control.plates.Add(second);
            control.controledDoor = Door(z[2, 0]);
        });
        NewGame(zone);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.True(first.active);
        Assert.Equal("1", first.transform.Find("BTS_PressurePlateMessage(Clone)/TextMeshPro Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        // Stepping back to 0,0 is the plate's one held turn, so it stays pressed.
        Walk(KeyCode.LeftArrow, KeyCode.Return);
        Assert.True(first.active);
        // This is the second turn since the party left the first plate. Its activeTurns of 1 has
        // run out, so the plate springs back.
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.False(first.active);

        Walk(KeyCode.DownArrow, KeyCode.Return);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        // The first plate is pressed again but the second is not, so the door stays shut.
        Assert.True(zone[2, 0].GetEdge(NodeDirection.Forward).closed);
        // The party is still facing right, so this step lands on node 2,0. The first plate is
        // still inside its one held turn, so both plates are pressed together.
        Walk(KeyCode.Return);
        Assert.True(first.active && second.active);
        Assert.False(zone[2, 0].GetEdge(NodeDirection.Forward).closed);
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[2, 1], Here);
        AssertNoErrors();
    }

    // X5: the elevator's button (on an orb Stalos lights from the elevator's node) takes the party up a floor on its
    // platform, and the one upstairs takes it down again.
    [Fact]
    public void ElevatorButtonsTakeThePartyUpAndDown()
    {
        var zone = new Zone("Zone", 1, 3, z =>
        {
            StalosCanJoin(z);
            z.Floor(1, 1, 3);
            z.Path(0, 0, NodeDirection.Forward);
            var elevator = Child(z.container, "Elevator", typeof(Elevator)).GetComponent<Elevator>();
            Child(elevator.transform, "Platform");
            elevator.currentNode = new IntVector3(0, 0, 1);
            elevator.speed = 6;
            elevator.offset = 0.1f;
            // Stalos may throw only from the two elevator nodes, one on each floor, where the orb
            // of each button lies ahead.
            z[0, 1].stalosOnSite = Node(z, 0, 1, 1).stalosOnSite = true;
            foreach (var (node, function) in new[] { (z[0, 2], ElevatorButton.ElevatorFunction.Up), (Node(z, 0, 1, 2), ElevatorButton.ElevatorFunction.Down) })
            {
                var button = Orb(node).gameObject.AddComponent<ElevatorButton>();
                button.myElevator = elevator;
                button.myFunction = function;
            }
        });
        NewGame("Stalos", zone);
        GameInfo.current.stalos.tree.AddLevel(1);
        Walk(KeyCode.Return);
        Press(KeyCode.Backspace);
        StepUntil(() => Here == Node(zone, 0, 1, 1));
        Settle();
        // The looser 0.2 leaves room for the platform's 0.1 offset.
        Assert.True(From(Party.stalos, Here, 0) < 0.2f);

        Press(KeyCode.Backspace);
        StepUntil(() => Here == zone[0, 1]);
        Settle();
        Assert.True(From(Party.stalos, Here, 0) < 0.2f);
        AssertNoErrors();
    }

    // X8: on the one-way nodes of a puzzle a wall rises behind the party at every step; a node with no way left takes the
    // party back to the puzzle's start and lowers the walls.
    [Fact]
    public void OneWayNodesCloseBehindThePartyAndADeadEndStartsAgain()
    {
        var zone = new Zone("Zone", 3, 1, z =>
        {
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Right);
            z[1, 0].oneWayNode = z[2, 0].oneWayNode = true;
            Child(z.container, "OneWayPuzzle", typeof(OneWayPuzzleControl)).GetComponent<OneWayPuzzleControl>().startNode = z[0, 0];
        });
        NewGame(zone);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[1, 0], Here);
        // The wall closes the edge behind the party, so the step back below fails.
        Assert.True(zone[1, 0].GetEdge(NodeDirection.Left).closed);
        Assert.NotNull(zone[1, 0].transform.Find("OneWayWall(Clone)"));
        Walk(KeyCode.LeftArrow, KeyCode.Return);
        Assert.Same(zone[1, 0], Here);

        // Node 2,0 has no way out, which counts as a dead end, so the party goes back to the start
        // node.
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[0, 0], Here);
        Assert.True(From(Party.galina, zone[0, 0], 0) < 0.05f);
        // The edge 2,0 closed behind the party is the same edge as this one, so lowering the walls
        // opens it again.
        Assert.False(zone[1, 0].GetEdge(NodeDirection.Right).closed);
        Assert.Null(zone[1, 0].transform.Find("OneWayWall(Clone)"));
        Assert.Null(zone[2, 0].transform.Find("OneWayWall(Clone)"));
        AssertNoErrors();
    }

    // The floor of a node of the lights puzzle: NODE_FLOOR_PRESET with its stone (Suelo_1) and the Puzzle_ref that lights it.
    static NodesControl LightNode(WorldNode node)
    {
        var floor = Child(node.transform, "NODE_FLOOR_PRESET").transform;
        Child(floor, "Suelo_1", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        return Child(floor, "Puzzle_ref", typeof(NodesControl)).GetComponent<NodesControl>();
    }

    // X8: on a node of the lights puzzle, flipCharacter (E) switches its light and its neighbours'; all lit, the checker
    // opens its door.
    [Fact]
    public void LightsPuzzleSwitchesNeighboursAndOpensTheDoorWhenAllAreLit()
    {
        GeneralNodeChecker checker = null;
        var zone = new Zone("Zone", 3, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Forward, closed: true);
            checker = Child(z.container, "NodePuzzleChecker", typeof(GeneralNodeChecker)).GetComponent<GeneralNodeChecker>();
            checker.controlNodes = new[] { LightNode(z[0, 0]), LightNode(z[1, 0]), LightNode(z[2, 0]) };
            checker.activeNodes = new bool[3];
            checker.controlledDoor = Door(z[1, 0]);
        });
        NewGame(zone);
        Press(KeyCode.E, 60);
        // E on node 0,0 switches that node and its one neighbour, 1,0.
        Assert.Equal(new[] { true, true, false }, checker.activeNodes);
        Press(KeyCode.E, 60);
        // Switching the same node twice undoes the first switch.
        Assert.Equal(new[] { false, false, false }, checker.activeNodes);
        Assert.True(zone[1, 0].GetEdge(NodeDirection.Forward).closed);

        Walk(KeyCode.RightArrow, KeyCode.Return);
        Press(KeyCode.E, 60);
        // From 1,0, E switches all three nodes, which were all dark, so all three light.
        Assert.Equal(new[] { true, true, true }, checker.activeNodes);
        Assert.True(checker.uWin);
        Assert.False(zone[1, 0].GetEdge(NodeDirection.Forward).closed);
        AssertNoErrors();
    }

    // A teleport device on a node, bound to another node's: its platform (TeleportNode/Nodo_teletransporte_puzzle) rises
    // while "Up" and comes down again.
    static void Teleport(WorldNode node, WorldNode target)
    {
        var anim = Child(Child(node.transform, "TeleportNode").transform, "Nodo_teletransporte_puzzle", typeof(Animator)).GetComponent<Animator>();
        anim.defaultState = "StaticDown";
        // The "Up" trigger holds StaticUp for 0.5 s and then goes back to StaticDown.
        anim.triggerStates = new[] { new Animator.StateLink { parameter = "Up", value = 1, state = "StaticUp", duration = 0.5f, then = "StaticDown" } };
        node.gameObject.AddComponent<TeletransportDevice>().teletransportTarget = target;
    }

    // X10: arriving on a teleport device takes the party to its bound device, where it stays; once it has stepped off and
    // comes back, that device takes it back.
    [Fact]
    public void TeleportDevicesTakeThePartyToTheirBoundNode()
    {
        var zone = new Zone("Zone", 3, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Right);
            z.Path(2, 0, NodeDirection.Forward);
            Teleport(z[1, 0], z[2, 1]);
            Teleport(z[2, 1], z[1, 0]);
        });
        NewGame(zone);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        // The device at 2,1 is bound back to 1,0, yet the party stays where it arrived.
        Assert.Same(zone[2, 1], Here);
        Assert.True(From(Party.galina, zone[2, 1], 0) < 0.05f);

        Walk(KeyCode.DownArrow, KeyCode.Return);
        Assert.Same(zone[2, 0], Here);
        // After the party has stepped off and come back, the device sends it back.
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[1, 0], Here);
        Assert.True(From(Party.galina, zone[1, 0], 0) < 0.05f);
        AssertNoErrors();
    }

    // A device with a new target (newTarget) binds to it after its first use: the next use takes the party there, and the
    // new device, bound back, holds the party as the first one did.
    [Fact]
    public void TeleportDeviceRebindsToItsNewTarget()
    {
        var zone = new Zone("Zone", 4, 1, z =>
        {
            z.Path(0, 0, NodeDirection.Right);
            z.Path(1, 0, NodeDirection.Right);
            Teleport(z[1, 0], z[2, 0]);
            z[1, 0].GetComponent<TeletransportDevice>().newTarget = z[3, 0];
            // A null target makes a device that only receives and never sends.
            Teleport(z[2, 0], null);
            Teleport(z[3, 0], z[1, 0]);
        });
        NewGame(zone);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[2, 0], Here);

        // Going back onto 1,0 uses its newTarget, 3,0, in place of its first target.
        Walk(KeyCode.LeftArrow, KeyCode.Return);
        Assert.Same(zone[3, 0], Here);
        Assert.True(From(Party.galina, zone[3, 0], 0) < 0.05f);
        AssertNoErrors();
    }

    // X14: a room of hidden nodes shows its geometry once the door before it is open (again when the zone is rebuilt),
    // and a scene object a conversation switches on (ActivateObject) is on again when the party comes back to the zone.
    [Fact]
    public void HiddenNodesAppearBehindTheDoorAndChangedObjectsStayChanged()
    {
        HiddenNodes hidden = null;
        GameObject bridge = null;
        var zone = new Zone("Zone", 1, 3, z =>
        {
            // The door event names node 0,0 as its nodePosition.
            z.Path(0, 0, NodeDirection.Forward, closed: true).edgeEvents.Add(Asset<Event_OpenDoor>(e => e.nodePosition = new IntVector3(0, 0, 0)));
            z.Path(0, 1, NodeDirection.Forward);
            // The action is written as name%object, with ActivateObject switching on the object
            // called Bridge.
            z[0, 1].myEvents.Add(Talk("Bridge", "ActivateObject%Bridge"));
            z[0, 2].myEvents.Add(Asset<Event_ZoneLink>(e => e.zoneLinkZone = "Other"));
            hidden = Child(z.container, "HiddenRoom", typeof(HiddenNodes)).GetComponent<HiddenNodes>();
            hidden.hiddenMaterialOpaque = new Material(Shader.Find("World/HiddenOpaque"));
            hidden.boundBox = Child(hidden.transform, "Bounds").transform;
            hidden.appearDuration = 0.5f;
            Child(hidden.transform, "Wall", typeof(MeshRenderer)).GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("World/StardardSurfaceOpaque"));
            Door(z[0, 0]).hiddenNodes.Add(hidden);
            bridge = Child(z.container, "Bridge", typeof(ChangedObject));
            bridge.GetComponent<ChangedObject>().activate = true;
            bridge.SetActive(false);
        });
        var other = new Zone("Other", 1, 1, z => EdgeEvent(z, 0, 0, NodeDirection.Forward, Asset<Event_ZoneLink>(e => { e.zoneLinkZone = "Zone"; e.zoneLinkNodePosition = new IntVector3(0, 0, 1); })));
        NewGame(zone, other);
        Func<string> wall = () => hidden.transform.Find("Wall").GetComponent<Renderer>().sharedMaterial.shader.name;
        // HiddenNodes swaps the room's own material for the hidden one until the room appears.
        Assert.Equal("World/HiddenOpaque", wall());
        Walk(KeyCode.Return);
        StepUntil(() => hidden.isVisible);
        Assert.Equal("World/StardardSurfaceOpaque", wall());

        Walk(KeyCode.Return);
        Assert.True(bridge.activeSelf);
        Assert.Contains(SceneController.scene.activeScene.changedObjects, c => c.objectName == "Bridge");
        Walk(KeyCode.Return);
        // Other's link lands on node 0,1 of Zone, past the open door.
        Walk(KeyCode.Return);
        Assert.Equal("Zone", SceneManager.GetActiveScene().name);
        // The Bridge is on again because changedObjects recorded it when the zone was rebuilt.
        Assert.True(bridge.activeSelf);
        StepUntil(() => hidden.isVisible);
        AssertNoErrors();
    }

    // X15: each Event_HeartDeath kills its garden heart (its animation) and marks it dead; an event under
    // Condition_AllHeartsDead waits for the four, and then the root door in the garden (nodes 17,10 and 17,11) opens.
    [Fact]
    public void GardenHeartsKilledOpenTheRootDoor()
    {
        RootDoor roots = null;
        var zone = new Zone("Zone", 1, 3, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 1, NodeDirection.Forward);
            var hearts = Child(z.container, "Corazones").transform;
            for (int i = 0; i < 4; i++)
            {
                var heart = Child(Child(hearts, "Corazon" + i).transform, "Heart", typeof(Animator), typeof(CorazonController_JardinDelDescenso)).GetComponent<CorazonController_JardinDelDescenso>();
                heart.heartIndex = i;
                // Both arrays are empty, so the heart has no renderers to change.
                heart.heartRenderers = heart.rootsRends = new MeshRenderer[0];
                // The hearts loop runs before the recovery loop, so on node 0,2 the fourth heart's
                // Event_HeartDeath sits in myEvents ahead of the Event_RecoverFullHP that needs
                // all four dead. On node 0,1 only three have died when the recovery is checked, so
                // hp stays at 10.
                z[0, i < 3 ? 1 : 2].myEvents.Add(Asset<Event_HeartDeath>(e => e.index = heart.heartIndex));
            }
            for (int n = 1; n < 3; n++)
                z[0, n].myEvents.Add(Asset<Event_RecoverFullHP>(e => e.conditions.Add(Asset<Condition_AllHeartsDead>())));
            // These two nodes are made by hand, outside the 1×3 zone, because the root door works
            // on them by name.
            foreach (var name in new[] { "Node_17_10", "Node_17_11" })
                Child(Child(z.grid.Find("GridLayer0"), name, typeof(WorldNode)).transform, "Points");
            z.Path(17, 10, NodeDirection.Forward, closed: true);
            roots = Child(z.container, "RootDoor", typeof(RootDoor)).GetComponent<RootDoor>();
            Child(roots.transform, "Roots");
        });
        NewGame(zone);
        var galina = StatsGameObject.current.galinaStats;
        galina.hp = 10;
        Walk(KeyCode.Return);
        Assert.Equal(new[] { true, true, true, false }, GameInfo.current.deadHearts);
        Assert.True(zone.container.Find("Corazones/Corazon0/Heart").GetComponent<Animator>().GetBool("Death"));
        Assert.Equal(10, galina.hp);
        Assert.True(zone[17, 10].GetEdge(NodeDirection.Forward).closed);

        Walk(KeyCode.Return);
        Assert.Equal(new[] { true, true, true, true }, GameInfo.current.deadHearts);
        Assert.Equal(100, galina.hp);
        Assert.False(zone[17, 10].GetEdge(NodeDirection.Forward).closed);
        Assert.False(zone[17, 11].GetEdge(NodeDirection.Back).closed);
        // Opening the door also hides its Roots object.
        Assert.False(roots.transform.Find("Roots").gameObject.activeSelf);
        AssertNoErrors();
    }

    // W4 / W6: Stalos's lightning spear on the world enemy guarding the node ahead gives the party the advantage: stepping
    // onto it, the board starts in advantage mode.
    [Fact]
    public void StalosSpearOnTheEnemyAheadStartsTheBattleInAdvantage()
    {
        NewGame("Stalos", new Zone("Zone", 1, 2, z =>
        {
            StalosCanJoin(z);
            z.Path(0, 0, NodeDirection.Forward);
            var preset = new PresetContainer(true);
            preset.preset.Add(new EnemyNode(null, null, new List<WorldNode> { z[0, 1] }) { battleInfo = Fight("Melkonet") });
            z.grid.GetComponent<GridInfo>().presets = new List<PresetContainer> { preset };
            Child(z.container, "Enemies", typeof(EnemyController)).GetComponent<EnemyController>().activePreset = new PresetContainer(true);
        }));
        GameInfo.current.stalos.tree.AddLevel(1);
        Press(KeyCode.Backspace, 60);
        // Pressing Return steps onto the enemy's node, which starts the fight.
        Press(KeyCode.Return, 1);
        StepUntil(() => State == FSM.State.Battle);
        // One more step lets the board set up before advantageMode is read.
        Engine.Step();
        Assert.True(BoardController.currentBoard.advantageMode);
        AssertNoErrors();
    }

    // W5: worldAction facing a ladderUp edge takes the party straight up to the same node of the floor above; a ladderDown
    // edge there brings it back down.
    [Fact]
    public void LaddersTakeThePartyUpAndDownAFloor()
    {
        var zone = new Zone("Zone", 1, 1, z =>
        {
            // A one-node floor: the ladder leads to the node straight above, 0,1,0.
            z.Floor(1, 1, 1);
            z[0, 0].nodeEdges[(int)NodeDirection.Forward].edgeType = NodeEdge.EdgeType.ladderUp;
            // After the climb the party still faces Forward, so the ladderDown edge goes on the
            // same side.
            Node(z, 0, 1, 0).nodeEdges[(int)NodeDirection.Forward].edgeType = NodeEdge.EdgeType.ladderDown;
        });
        NewGame(zone);
        Walk(KeyCode.Return);
        Assert.Same(Node(zone, 0, 1, 0), Here);
        Assert.True(From(Party.galina, Here, 0) < 0.05f);

        Engine.Step(60);  // the ladder's one-second cooldown
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 0], Here);
        Assert.True(From(Party.galina, Here, 0) < 0.05f);
        AssertNoErrors();
    }
}
