using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// Node events: NodeEventController runs a node's (or an edge's) EventSO list in order, one at a time, under their
// conditions; each event does its part (treasure chests, the backers' weapons, menus, waits, the dam's crank, teleports,
// new events...). Keys: Return = worldAction, Backspace = worldSkill, arrows turn the party.
public class EventTests : TestWorld
{
    static T Event<T>(Action<T> set = null, params EventSO_Condition[] conditions) where T : EventSO
    {
        var e = Asset(set);
        e.conditions.AddRange(conditions);
        return e;
    }

    static Event_ChangePartyTesting Party(string[] party, params EventSO_Condition[] conditions) => Event<Event_ChangePartyTesting>(e => e.party = party, conditions);

    static Condition_CharRequired InParty(Condition_CharRequired.characters who, bool inParty = true) => Asset<Condition_CharRequired>(c =>
    {
        c.characterRequired = who;
        c.characterIs = inParty ? Condition_CharRequired.CharacterInParty.inParty : Condition_CharRequired.CharacterInParty.NOTInParty;
    });

    static bool Executing => NodeEventController.eventController.executingEvent;
    static Inventory Bag => GameInfo.current.playerInventory;

    // A zone of 1 x 2 nodes, the path between them open, the second node's events `events`; `build` adds more.
    static Zone Corridor(EventSO[] events, Action<Zone> build = null) => new Zone("Zone", 1, 2, z =>
    {
        z.Path(0, 0, NodeDirection.Forward);
        z[0, 1].myEvents.AddRange(events);
        build?.Invoke(z);
    });

    // A closed chest as a zone holds one: `name` (Chest, Animator, a renderer with its material) under the node's first child.
    static Chest PutChest(Zone zone, int x, int z, string name = "EventChest")
    {
        var chest = Child(zone[x, z].transform.GetChild(0), name, typeof(Animator), typeof(MeshRenderer), typeof(Chest)).GetComponent<Chest>();
        chest.rend = chest.GetComponent<MeshRenderer>();
        chest.rend.sharedMaterial = new Material(Shader.Find("Standard"));
        return chest;
    }

    // ---------- The dispatcher (E0) ----------

    // E0 (with E25 Event_ChangePartyTesting): arriving on a node runs its events in order, the next only once the one before
    // has ended (a wait holds the rest back), each only when all its conditions hold (the recovery needs the Stalos that
    // the event before it brought; the last change needs Stalos in and Galina out, so it does not run); an event already
    // executed is skipped, and one that regenerates immediately is left to run again.
    [Fact]
    public void NodeEventsRunInOrderOneAtATimeUnderAllTheirConditions()
    {
        var zone = Corridor(new EventSO[]
        {
            Event<Event_Wait>(e => { e.timeToWait = 1; e.regenerateImmediately = true; }),
            Party(new[] { "Galina", "Stalos", "" }),
            Event<Event_RecoverFullHP>(null, InParty(Condition_CharRequired.characters.Stalos)),
            Party(new[] { "Berani", "", "" }),
            Party(new[] { "Stalos", "", "" }, InParty(Condition_CharRequired.characters.Stalos), InParty(Condition_CharRequired.characters.Galina, false)),
        }, z => z[0, 1].myExecutedEvents.AddRange(new[] { false, false, false, true, false }));
        NewGame(zone);
        GalinaHp = 10;

        Press(KeyCode.Return, 40);
        Assert.Same(zone[0, 1], Here);
        Assert.True(Executing);
        Assert.Equal(new[] { "Galina", "", "" }, GameInfo.current.currentParty.partyMembers);

        Settle();
        Assert.Equal(new[] { "Galina", "Stalos", "" }, GameInfo.current.currentParty.partyMembers);
        Assert.Equal(100, GalinaHp);
        Assert.Equal(new[] { false, true, true, true, false }, zone[0, 1].myExecutedEvents);
        Assert.Contains(log, l => l.StartsWith("Log: checkeando condicion"));
        AssertNoErrors();
    }

    // An edgeEvent edge runs its events when the party faces it and presses worldAction, once (its executedEvents); there
    // E24 Event_CreateEvent adds an event to another node, which runs when the party arrives on that node.
    [Fact]
    public void EventEdgeRunsOnWorldActionAndCanCreateANodeEvent()
    {
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            var edge = z[0, 0].nodeEdges[(int)NodeDirection.Right];
            edge.edgeType = NodeEdge.EdgeType.edgeEvent;
            edge.edgeEvents.Add(Event<Event_CreateEvent>(e => { e.nodeIndex = new IntVector3(0, 0, 1); e.eventList.Add(Event<Event_RecoverFullHP>()); }));
        });
        NewGame(zone);
        GalinaHp = 10;

        Walk(KeyCode.RightArrow, KeyCode.Return);
        Walk(KeyCode.Return);
        Assert.Same(zone[0, 0], Here);
        Assert.True(zone[0, 0].nodeEdges[(int)NodeDirection.Right].executedEvents[0]);
        Assert.Single(zone[0, 1].myEvents);
        Assert.Equal(10, GalinaHp);

        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(100, GalinaHp);
        AssertNoErrors();
    }

    // ---------- Events ----------

    // E8 / X6: a chest that asks to spend a key. Declined, nothing happens and the chest waits for the next visit;
    // accepted, the key is spent, the treasure given, the chest opens (the zone keeps it open) and TreasureMessage shows
    // the treasure. Coming back, the chest gives nothing more.
    [Fact]
    public void TreasureChestSpendsTheKeyGivesTheTreasureAndIsRemembered()
    {
        var key = Asset<MissionItemData>(i => i.itemName = "IT_KEY");
        var ore = Item<ItemData>("Materials/CopperOre");
        Chest chest = null;
        var zone = Corridor(new EventSO[] { Event<Event_Treasure>(e => { e.askConfirmation = true; e.required = key; e.treasure = new Item(ore); e.itemAmount = 2; }) },
            z => chest = PutChest(z, 0, 1));
        NewGame(zone);
        Bag.AddItem(new Item(key));

        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("SpendConfirmCanvas(Clone)") != null);
        Engine.Step(70);
        Press(KeyCode.Backspace);
        Settle();
        Assert.Null(GameObject.Find("SpendConfirmCanvas(Clone)"));
        Assert.Equal((1, 0, false, false), (Count(Bag, key), Count(Bag, ore), chest.alreadyOpen, zone[0, 1].myExecutedEvents[0]));

        Walk(KeyCode.DownArrow, KeyCode.Return);
        Press(KeyCode.UpArrow);
        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("SpendConfirmCanvas(Clone)") != null);
        Engine.Step(70);
        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("TreasureMessage(Clone)") != null);
        var message = GameObject.Find("TreasureMessage(Clone)").transform;
        Assert.EndsWith("  x2", TextAt(message, "Text"));
        Assert.Same(ore.icon, message.Find("Icon").GetComponent<Image>().sprite);
        Settle();
        Assert.Equal((0, 2, true, true), (Count(Bag, key), Count(Bag, ore), chest.alreadyOpen, zone[0, 1].myExecutedEvents[0]));
        Assert.Contains(SceneController.scene.activeScene.openedChests, c => c.nodeIndex == new IntVector3(0, 0, 1));

        Walk(KeyCode.DownArrow, KeyCode.Return);
        Walk(KeyCode.UpArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(2, Count(Bag, ore));
        AssertNoErrors();
    }

    // E8: a treasure lying on the node (its ObjecOnFloor has no Glow) is given with its message, and the event ends.
    [Fact]
    public void TreasureOnTheFloorWithoutGlowIsGiven()
    {
        var ore = Item<ItemData>("Materials/CopperOre");
        var zone = Corridor(new EventSO[] { Event<Event_Treasure>(e => { e.treasure = new Item(ore); e.itemAmount = 1; }) },
            z => Child(z[0, 1].transform, "ObjecOnFloor"));
        NewGame(zone);

        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("TreasureMessage(Clone)") != null);
        Settle();
        Assert.Equal((1, true), (Count(Bag, ore), zone[0, 1].myExecutedEvents[0]));
        AssertNoErrors();
    }

    // E8: a treasure whose glowing object lies on another node records that node as picked, not the node of the event.
    [Fact]
    public void TreasureOfAnotherNodeIsRecordedAtThatNode()
    {
        var zone = new Zone("Zone", 1, 3, z =>
        {
            z.grid.name = z.name;  // the treasure finds its node under the scene's own name
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Event<Event_Treasure>(e => { e.treasure = new Item(Item<ItemData>("Materials/CopperOre")); e.itemAmount = 1; e.node = new IntVector3(0, 0, 2); }));
            Child(Child(z[0, 2].transform, "ObjecOnFloor").transform, "Glow", typeof(ParticleSystem));
        });
        NewGame(zone);

        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("TreasureMessage(Clone)") != null);
        Settle();
        Assert.Equal(new IntVector3(0, 0, 2), Assert.Single(SceneController.scene.activeScene.pickedObjects).nodeIndex);
        AssertNoErrors();
    }

    // E9 / A3: the backers' weapons come only with the Kickstarter DLC. Without a Steam client nothing is installed: the
    // condition fails, the KickstarterChest hides itself and the event gives nothing. With Steam running, the DLC owned
    // and a Steam build's SteamManager (made as the zone loads, after the shipped one, which is off), the event gives the
    // three weapons, shows them one after another and opens the chest.
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void KickstarterWeaponsComeOnlyWithTheOwnedDlc(bool owned)
    {
        if (owned)
        {
            Steamworks.SteamStandIn.clientRunning = true;
            Steamworks.SteamStandIn.installedDlcs.Add(0u);  // the DLC's id (placeholder 0 in the game)
        }
        var weapons = new[] { "KS_GALINA", "KS_STALOS", "KS_BERANI" };
        var items = Array.ConvertAll(weapons, n => Asset<WeaponItemData>(w => w.itemName = n));
        Chest chest = null;
        var zone = Corridor(new EventSO[] { Event<Event_GiveKickstarterWeapons>(e => { e.galinaKSWeapon = items[0]; e.stalosKSWeapon = items[1]; e.beraniKSWeapon = items[2]; }) }, z =>
        {
            if (owned) SteamBuild();
            chest = PutChest(z, 0, 1, "EventChest_Kickstarter");
            chest.gameObject.AddComponent<KickstarterChest>();
        });
        NewGame(zone);
        Assert.Equal(owned, Asset<Condition_KickstarterDLCObtained>().Check());
        Assert.Equal(owned, chest.gameObject.activeSelf);

        var shown = new HashSet<GameObject>();
        Press(KeyCode.Return);
        StepUntil(() =>
        {
            var message = GameObject.Find("TreasureMessage(Clone)");
            if (message != null) shown.Add(message);
            return Here == zone[0, 1] && !Executing && message == null && !GameInfo.current.isInputOverridden;
        }, 1200);
        Assert.Equal(owned ? 3 : 0, shown.Count);
        Assert.All(items, w => Assert.Equal(owned ? 1 : 0, Count(Bag, w)));
        Assert.Equal(owned, chest.alreadyOpen);
        AssertNoErrors();
    }

    // Arrives on a node whose only event is `e`, and runs frames until the game has left the node world.
    static WorldNode StepOntoEvent(EventSO e)
    {
        var zone = Corridor(new[] { e });
        NewGame(zone);
        Press(KeyCode.Return);
        StepUntil(() => State != FSM.State.NodeWorld);
        Engine.Step(30);
        return zone[0, 1];
    }

    // E15: Event_Bestiary opens the bestiary; leaving it (worldSkill) the party is back in the node world, free to move.
    [Fact]
    public void BestiaryEventOpensTheBestiaryAndGivesTheWorldBack()
    {
        var node = StepOntoEvent(Event<Event_Bestiary>());
        Assert.Equal(FSM.State.Bestiary, State);
        Assert.True(FSM.currentState.screen[6].activeSelf);
        Assert.True(Executing);

        Walk(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.True(node.myExecutedEvents[0]);
        Walk(KeyCode.DownArrow, KeyCode.Return);
        Assert.NotSame(node, Here);
        AssertNoErrors();
    }

    // E16: Event_OpenMenu opens a menu of the pause wheel (here the inventory); the event ends once the player has closed
    // the menu and the wheel and is back in the node world.
    [Fact]
    public void OpenMenuEventOpensTheMenuAndEndsBackInTheWorld()
    {
        var node = StepOntoEvent(Event<Event_OpenMenu>(e => e.menuToOpen = Event_OpenMenu.Menu.Inventory));
        Assert.Equal(FSM.State.Inventory, State);
        Assert.True(Executing);

        Press(KeyCode.Backspace, 30);
        Assert.Equal(FSM.State.SubMenu, State);
        Walk(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.True(node.myExecutedEvents[0]);
        Walk(KeyCode.DownArrow, KeyCode.Return);
        Assert.NotSame(node, Here);
        AssertNoErrors();
    }

    // E17: Event_Wait holds the node world for its seconds: a key pressed meanwhile is not taken.
    [Fact]
    public void WaitEventHoldsTheWorldForItsSeconds()
    {
        var zone = Corridor(new EventSO[] { Event<Event_Wait>(e => e.timeToWait = 2) });
        NewGame(zone);
        Press(KeyCode.Return);
        StepUntil(() => Executing);
        float start = Time.time;
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        StepUntil(() => !Executing, 200);
        Assert.InRange(Time.time - start, 1.95f, 2.1f);
        Settle();
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(NodeDirection.Forward, GameInfo.current.facing);
        AssertNoErrors();
    }

    // E21 / X2: Event_Crank sets the dam's WaterfallController going: its waterfall stops, the edges it kept closed open
    // (the zone remembers the open waterfall) and the crank leaves the bag.
    [Fact]
    public void CrankEventStopsTheWaterfallAndOpensItsEdges()
    {
        var crank = Item<ItemData>("consumables/Crank");
        Waterfall waterfall = null;
        var zone = new Zone("Zone", 1, 3, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 1, NodeDirection.Forward, closed: true);
            z[0, 1].myEvents.Add(Event<Event_Crank>());
            var control = Child(z.container, "WaterfallControl", typeof(WaterfallController)).GetComponent<WaterfallController>();
            waterfall = Child(control.transform, "Waterfall", typeof(Waterfall)).GetComponent<Waterfall>();
            Child(waterfall.transform, "Water", typeof(ParticleSystem), typeof(AudioSource));
            waterfall.nodes.Add(z[0, 1]);
            control.waterfalls.Add(waterfall);
        });
        NewGame(zone);
        Bag.AddItem(new Item(crank));

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.True(waterfall.stopped);
        Assert.False(waterfall.transform.Find("Water").gameObject.activeSelf);
        Assert.False(zone[0, 1].GetEdge(NodeDirection.Forward).closed);
        Assert.True(SceneController.scene.activeScene.openWaterfall);
        Assert.Equal(0, Count(Bag, crank));

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 2], Here);
        AssertNoErrors();
    }

    // E23: Event_ElipsisTeleport takes the party to its destination node, whose events then run.
    [Fact]
    public void ElipsisTeleportTakesThePartyToItsNode()
    {
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 1].myEvents.Add(Event<Event_ElipsisTeleport>(e => e.destination = new IntVector3(1, 0, 1)));
            z[1, 1].myEvents.Add(Event<Event_RecoverFullHP>());
        });
        NewGame(zone);
        GalinaHp = 10;

        Walk(KeyCode.Return);
        Assert.Same(zone[1, 1], Here);
        Assert.True(From(GameObject.Find("GalinaWorld(Clone)"), zone[1, 1]) < 0.05f);
        Assert.Equal(100, GalinaHp);
        AssertNoErrors();
    }

    // E26 EventLevelUpTesting gives the party's members the first levels of their tree; Condition_CharacterLevel holds
    // once the character has the level (NOTObtained: while he lacks it).
    [Fact]
    public void LevelUpTestingGivesLevelsThatTheLevelConditionSees()
    {
        Condition_CharacterLevel Level(int level, bool obtained) => Asset<Condition_CharacterLevel>(c =>
        {
            c.character = "Galina";
            c.level = level;
            c.obtained = obtained ? Condition_CharacterLevel.HasIt.LevelObtained : Condition_CharacterLevel.HasIt.LevelNOTObtained;
        });
        NewGame(Corridor(new EventSO[] { Event<EventLevelUpTesting>(e => e.level = 2) }));
        Assert.Equal((false, true), (Level(2, true).Check(), Level(2, false).Check()));

        Walk(KeyCode.Return);
        Assert.Equal((true, false, false, true), (Level(2, true).Check(), Level(2, false).Check(), Level(3, true).Check(), Level(3, false).Check()));
        Assert.Equal(120, StatsGameObject.current.galinaStats.hpMax);
        AssertNoErrors();
    }

    // E27: Event_ActivateBattleBoard leaves only the chosen board of the zone's BattleBoard on; Event_ChangeTeletransportDevice
    // points a teleport device at another device's node.
    [Fact]
    public void BattleBoardAndTeleportDeviceEventsChangeTheirObjects()
    {
        Transform boards = null;
        TeletransportDevice device = null, home = null;
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            boards = Child(z.container, "BattleBoard").transform;
            for (int i = 0; i < 3; i++) Child(boards, "Board" + i);
            TeletransportDevice Device(WorldNode node)
            {
                Child(Child(node.transform, "TeleportNode").transform, "Nodo_teletransporte_puzzle", typeof(Animator));
                return node.gameObject.AddComponent<TeletransportDevice>();
            }
            device = Device(z[1, 0]);
            device.teletransportTarget = z[1, 1];
            Device(z[1, 1]);
            home = Device(z[0, 0]);
            z[0, 1].myEvents.Add(Event<Event_ActivateBattleBoard>(e => e.boardIndex = 1));
            z[0, 1].myEvents.Add(Event<Event_ChangeTeletransportDevice>(e => { e.teleportDevice = device; e.teleportTarget = home; }));
        });
        NewGame(zone);

        Walk(KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal(new[] { false, true, false }, new[] { 0, 1, 2 }.Select(i => boards.GetChild(i).gameObject.activeSelf));
        Assert.Same(zone[0, 0], device.teletransportTarget);
        Assert.Equal(new[] { true, true }, zone[0, 1].myExecutedEvents);
        AssertNoErrors();
    }

    // ---------- Conditions ----------

    // Condition_ExecutedEvent: an event of a node of this zone (edge -1) or of one of its edges, executed or not; or, once
    // the party has left a zone, the event of a node SceneController keeps for it.
    [Fact]
    public void ExecutedEventConditionReadsNodesEdgesAndOtherZones()
    {
        Condition_ExecutedEvent Done(string scene, int x, int z, int edge, int index, bool executed = true) => Asset<Condition_ExecutedEvent>(c =>
        {
            c.sceneName = scene; c.nodeID = new IntVector3(x, 0, z); c.edge = edge; c.eventIndex = index;
            c.isExecuted = executed ? Condition_ExecutedEvent.ExecutionState.executed : Condition_ExecutedEvent.ExecutionState.NOTExecuted;
        });
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 0, NodeDirection.Right);
            z[0, 1].myEvents.Add(Event<Event_RecoverFullHP>());
            z[0, 1].myEvents.Add(Party(new[] { "Berani", "", "" }, InParty(Condition_CharRequired.characters.Berani)));
            var edge = z[0, 0].nodeEdges[(int)NodeDirection.Back];
            edge.edgeType = NodeEdge.EdgeType.edgeEvent;
            edge.edgeEvents.Add(Event<Event_RecoverFullHP>());
            z[1, 0].myEvents.Add(Event<Event_ZoneLink>(e => e.zoneLinkZone = "Other"));
        });
        NewGame(zone, new Zone("Other", 1, 1));
        Assert.Equal((false, true), (Done("", 0, 1, -1, 0).Check(), Done("", 0, 1, -1, 0, false).Check()));

        Walk(KeyCode.Return);
        Walk(KeyCode.DownArrow, KeyCode.Return);
        Assert.False(Done("", 0, 0, (int)NodeDirection.Back, 0).Check());
        Walk(KeyCode.Return);
        Assert.Equal((true, false, false, true), (Done("", 0, 1, -1, 0).Check(), Done("", 0, 1, -1, 0, false).Check(), Done("", 0, 1, -1, 1).Check(), Done("", 0, 1, -1, 1, false).Check()));
        Assert.True(Done("", 0, 0, (int)NodeDirection.Back, 0).Check());

        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Equal("Other", SceneController.scene.activeScene.sceneName);
        Assert.Equal((true, false, false, true), (Done("Zone", 0, 1, -1, 0).Check(), Done("Zone", 0, 1, -1, 0, false).Check(), Done("Zone", 0, 1, -1, 1).Check(), Done("Zone", 0, 1, -1, 1, false).Check()));
        AssertNoErrors();
    }

    // The party's conditions, each holding and failing: Condition_CharRequired (in or not in the party),
    // Condition_NarrativeTurn (the current narrative turn or not), Condition_ItemRequired (in the bag or not) and
    // Condition_CharacterFollowing (an actor of the zone following the party or not).
    [Fact]
    public void PartyConditionsHoldAndFail()
    {
        NewGame(new Zone("Zone", 1, 1));
        Condition_NarrativeTurn Turn(int turn, bool active) => Asset<Condition_NarrativeTurn>(c =>
            { c.turnNumber = turn; c.currentTurnIs = active ? Condition_NarrativeTurn.ActiveTurn.activeTurn : Condition_NarrativeTurn.ActiveTurn.NOTActiveTurn; });
        var ore = Item<ItemData>("Materials/CopperOre");
        Condition_ItemRequired Has(bool inBag) => Asset<Condition_ItemRequired>(c =>
            { c.item = ore; c.itemIs = inBag ? Condition_ItemRequired.ItemInInventory.inInventory : Condition_ItemRequired.ItemInInventory.NOTInInventory; });
        Condition_CharacterFollowing Follows(bool following) => Asset<Condition_CharacterFollowing>(c =>
            { c.characterName = "Lorunc"; c.isFollowing = following ? Condition_CharacterFollowing.Following.Following : Condition_CharacterFollowing.Following.NOTFollowing; });

        Assert.Equal((true, false, false, true), (InParty(Condition_CharRequired.characters.Galina).Check(), InParty(Condition_CharRequired.characters.Galina, false).Check(),
            InParty(Condition_CharRequired.characters.Stalos).Check(), InParty(Condition_CharRequired.characters.Stalos, false).Check()));

        GameInfo.current.currentNarrativeTurn = 2;
        Assert.Equal((true, false, false, true), (Turn(2, true).Check(), Turn(2, false).Check(), Turn(3, true).Check(), Turn(3, false).Check()));

        Assert.Equal((false, true), (Has(true).Check(), Has(false).Check()));
        Bag.AddItem(new Item(ore));
        Assert.Equal((true, false), (Has(true).Check(), Has(false).Check()));

        Assert.Equal((false, true), (Follows(true).Check(), Follows(false).Check()));
        var lorunc = Prefab("Characters/LoruncWorld");   // the actor as NarrativeAction SpawnActor puts it in the zone
        lorunc.name += "(Clone)";
        lorunc.transform.SetParent(GameObject.Find("SceneContainer").transform);
        Assert.Equal((false, true), (Follows(true).Check(), Follows(false).Check()));
        lorunc.GetComponent<FollowPlayer>().follow = true;  // as NarrativeAction FollowPlayer%Lorunc%true does
        Assert.Equal((true, false), (Follows(true).Check(), Follows(false).Check()));
        AssertNoErrors();
    }

    // Facing a closed edge whose event is an Event_OpenDoor, worldAction opens the node's door: the edge opens both ways, the
    // zone remembers the open door, and the next worldAction crosses it. The zone's conditions follow: Condition_Door and
    // Condition_EdgeClosed the door and its edge; Condition_BeraniEdge holds on a node with a Berani wall edge and fails on
    // one without (NOTactive: the other way).
    [Fact]
    public void DoorEventOpensTheClosedEdgeAndTheZoneConditionsFollow()
    {
        Condition_Door DoorIs(bool open) => Asset<Condition_Door>(c => { c.nodeID = new IntVector3(0, 0, 1); c.state = open ? Condition_Door.DoorState.Open : Condition_Door.DoorState.Closed; });
        Condition_EdgeClosed Edge(bool open) => Asset<Condition_EdgeClosed>(c =>
            { c.nodeID = new IntVector3(0, 0, 1); c.edge = NodeDirection.Right; c.state = open ? Condition_EdgeClosed.OpenessState.Open : Condition_EdgeClosed.OpenessState.Closed; });
        Condition_BeraniEdge Wall(int x, bool active) => Asset<Condition_BeraniEdge>(c =>
            { c.nodeID = new IntVector3(x, 0, 0); c.state = active ? Condition_BeraniEdge.BeraniEdgeState.active : Condition_BeraniEdge.BeraniEdgeState.NOTactive; });
        var zone = new Zone("Zone", 2, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z.Path(0, 1, NodeDirection.Right, closed: true).edgeEvents.Add(Event<Event_OpenDoor>(e => { e.nodePosition = new IntVector3(0, 0, 1); e.edge = NodeDirection.Right; }));
            Door(z[0, 1]);
            z.Path(1, 0, NodeDirection.Forward, closed: true).beraniEdge = true;
        });
        NewGame(zone);
        Assert.Equal((false, true, false, true), (DoorIs(true).Check(), DoorIs(false).Check(), Edge(true).Check(), Edge(false).Check()));
        Assert.Equal((true, false, false, true), (Wall(1, true).Check(), Wall(1, false).Check(), Wall(0, true).Check(), Wall(0, false).Check()));

        Walk(KeyCode.Return);
        Walk(KeyCode.RightArrow, KeyCode.Return);
        Assert.Same(zone[0, 1], Here);
        Assert.Equal((true, false, true, false), (DoorIs(true).Check(), DoorIs(false).Check(), Edge(true).Check(), Edge(false).Check()));
        Assert.False(zone[1, 1].GetEdge(NodeDirection.Left).closed);
        Assert.Contains(SceneController.scene.activeScene.openedDoors, d => d.nodeIndex == new IntVector3(0, 0, 1) && d.edge == NodeDirection.Right);

        Walk(KeyCode.Return);
        Assert.Same(zone[1, 1], Here);
        AssertNoErrors();
    }
}
