using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The FSM states around the node world: loading, game over and the full reset, the pause-wheel character, skills and quit
// menus, the map, and the states node events open (trap, rest, fast travel, clock). Default keys: arrows,
// Return = worldAction, Backspace = worldSkill, Escape = gameMenu, M = worldMap.
public class StateTests : TestWorld
{
    /// <summary>
    /// Every test reaches the running state machine through this property, so it always reads the
    /// state that is current when it is called.
    /// </summary>
    static FSM Fsm => FSM.currentState;

    // Zone "TestZone": nodes 0,0 and 0,1 joined by a path.
    static Zone TestZone(System.Action<Zone> build = null)
    {
        // The path runs forward from 0,0, so Return at the start walks onto node 0,1. Builders use
        // that node for the event under test, and they run after the path is laid.
        return new Zone("TestZone", 1, 2, z => { z.Path(0, 0, NodeDirection.Forward); build?.Invoke(z); });
    }

    // LoadScene shows the loading container while a scene loads; once it is loaded the state is NodeWorld again.
    [Fact]
    public void LoadSceneShowsTheLoadingContainerUntilTheSceneIsLoaded()
    {
        NewGame(TestZone());
        Fsm.ChangeState(FSM.State.LoadScene);
        Assert.Equal(GameInfo.GameState.Loading, GameInfo.current.gameState);
        Assert.NotNull(GameObject.Find("LoadingSceneContainer(Clone)"));

        // Loading the zone scene is what ends LoadScene. Without it the state never returns to
        // NodeWorld.
        SceneManager.LoadScene("TestZone");
        StepUntil(() => State == FSM.State.NodeWorld, 10);
        // The container is only checked once the world has settled, not on the first NodeWorld
        // frame.
        Settle();
        Assert.Null(GameObject.Find("LoadingSceneContainer(Clone)"));
        AssertNoErrors();
    }

    // Game over: a key resets the whole game (ResetGame): the prefab defaults go back into the singletons, the stats and
    // bags start again, each character wears the first gear of its table, and the FSM returns to the title.
    [Fact]
    public void GameOverResetsTheGameToTheTitle()
    {
        // Resetting to the title loads the PressStart scene, so it must be registered before the
        // reset.
        Engine.RegisterScene("PressStart", TitleScene);
        NewGame(TestZone());
        var galina = StatsGameObject.current.galinaStats;
        // Health, turn and bag are moved away from their defaults so that the reset can be seen to
        // restore each one.
        galina.hp = 5;
        GameInfo.current.currentTurn = 40;
        StatsGameObject.current.playerInventory.slots.Add(new InventorySlot(Item<ItemData>("Materials/CopperOre"), 15, 2));

        Fsm.ChangeState(FSM.State.GameOver);
        // One frame lets the GameOver state take over before the key that resets is pressed.
        Engine.Step();
        Press(KeyCode.Space);

        Assert.Equal(FSM.State.Start, State);
        Assert.Equal(GameInfo.GameState.PressStart, GameInfo.current.gameState);
        Assert.Equal(galina.hpMax, galina.hp);
        Assert.Equal(0, GameInfo.current.currentTurn);
        Assert.Empty(StatsGameObject.current.playerInventory.slots);
        Assert.Same(Item<AccesoryData>("Accesories/GalinaBelt"), galina.equipedGear1);
        Assert.Same(Item<AccesoryData>("Accesories/BeraniBreastplate"), StatsGameObject.current.beraniStats.equipedGear1);
        AssertNoErrors();
    }

    // The character picker (nothing in the game opens it any more): Right moves to the second member of the party and
    // Return picks that member for the menu the wheel chose (FSM.nextState), which opens.
    [Fact]
    public void CharacterPicksAPartyMemberForTheNextMenu()
    {
        NewGame(TestZone());
        // The third member is empty, so Right from the first member stops on Berani.
        GameInfo.current.currentParty = new PartyController("Galina", "Berani", "");
        Press(KeyCode.Escape, 20);
        // The picker reads the menu to open from nextState on Return, so it is set before the
        // Character state starts.
        Fsm.nextState = FSM.State.Status;
        Fsm.ChangeState(FSM.State.Character);

        Press(KeyCode.RightArrow);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Status, State);
        Assert.Equal("Berani", InterfaceInfo.current.characterName);
        AssertNoErrors();
    }

    // The menu key in the node world passes through Menu straight to the pause wheel. Its quit entry (three turns up) asks
    // for confirmation: Backspace goes back to the wheel (turned back to its start); Return fades out and resets the game
    // to the title.
    [Fact]
    public void MenuOpensTheWheelAndQuitConfirmsBeforeGoingBackToTheTitle()
    {
        Engine.RegisterScene("PressStart", TitleScene);
        NewGame(TestZone());
        Press(KeyCode.Escape, 20);
        Assert.Equal(FSM.State.SubMenu, State);
        Assert.Equal(GameInfo.GameState.GameMenu, GameInfo.current.lastState);

        // The quit entry is three turns up the wheel. The 30-frame waits let each turn finish
        // before the next key.
        for (int i = 0; i < 3; i++) Press(KeyCode.UpArrow, 30);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Quit, State);
        Assert.NotNull(GameObject.Find("QuitConfirmCanvas(Clone)"));
        Press(KeyCode.Backspace, 30);
        Assert.Equal(FSM.State.SubMenu, State);
        Assert.Null(GameObject.Find("QuitConfirmCanvas(Clone)"));

        // Backspace left the wheel at its start, so the quit entry is again three turns up.
        for (int i = 0; i < 3; i++) Press(KeyCode.UpArrow, 30);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Quit, State);
        Press(KeyCode.Return);
        // Return starts a fade-out. The title state only comes after it, so this waits up to 120
        // frames.
        StepUntil(() => State == FSM.State.Start, 120);
        Assert.Equal(GameInfo.GameState.PressStart, GameInfo.current.gameState);
        AssertNoErrors();
    }

    // Skills (the wheel's second entry): Return on a skill whose branch Galina's level tree has not unlocked does nothing;
    // on her unlocked Recreacion it lists its tokens, Right goes to the bishop (Alfil) she carries and Return equips it.
    [Fact]
    public void SkillsEquipsATokenOnAnUnlockedSkill()
    {
        NewGame(TestZone());
        var galina = StatsGameObject.current.galinaStats;
        galina.tree.AddLevel(4);  // the node of her tree that unlocks the branch of her skill 1
        var bishop = new InventorySlot(Item<SkillTokenData>("Tokens/AlfilToken"), 15, 1);
        StatsGameObject.current.playerInventory.slots.Add(bishop);
        var skills = Fsm.GetComponent<MenuStateSkills>();

        OpenMenu(1);
        Assert.Equal(FSM.State.Skills, State);
        // The first skill's branch is still locked, so Return must leave token mode off.
        Press(KeyCode.Return, 10);
        Assert.False(skills.tokenMode);

        // Down moves to skill 1, Recreacion, whose branch the level added above unlocks.
        Press(KeyCode.DownArrow, 10);
        Press(KeyCode.Return, 10);
        Assert.True(skills.tokenMode);
        Press(KeyCode.RightArrow, 10);
        Press(KeyCode.Return, 10);
        Assert.False(skills.tokenMode);
        // Only the second token slot changes. The other two keep the pawn.
        Assert.Equal(new[] { Skill.SkillToken.Peon, Skill.SkillToken.Alfil, Skill.SkillToken.Peon }, galina.equipedTokens);
        // The bag slot counts one bishop as equipped, though the stack holds one.
        Assert.Equal(1, bishop.equiped);
        AssertNoErrors();
    }

    // Zone "TestZone" whose node 0,1 holds an easy trap of three buttons, two mistakes allowed, poison and raw damage.
    static Zone TrapZone()
    {
        return TestZone(z => z[0, 1].myEvents.Add(Asset<Event_Trap>(t =>
        {
            // With a sequence of three and two mistakes allowed, the first wrong press leaves one
            // chance and the second springs the trap.
            t.miniGameTime = 30; t.numMaxMistakes = 2; t.sequenceLength = 3; t.reactionTime = 5;
            t.difficulty = TrapController.trapDifficulty.Easy; t.doesRawDamage = true;
            t.alteredEffectList = new[] { TrapController.trapEffect.Poison };
        })));
    }

    // Steps onto the trap node: the trap state and its minigame start; returns the keys of the button prompts it shows
    // (pad A, B, X, Y are Down, Right, Left, Up on the keyboard).
    static KeyCode[] EnterTrap()
    {
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Trap);
        // The prompts only exist once the minigame has run a while. Their tags are read after
        // these frames.
        Engine.Step(40);
        var keys = new List<KeyCode>();
        var pad = new Dictionary<char, KeyCode> { { 'A', KeyCode.DownArrow }, { 'B', KeyCode.RightArrow }, { 'X', KeyCode.LeftArrow }, { 'Y', KeyCode.UpArrow } };
        for (int i = 0; i < 3; i++)
            keys.Add(pad[InputController.current.instancesTag.Find(t => t.StartsWith("World_TRAP_mando") && t.EndsWith(i.ToString()))[16]]);
        return keys.ToArray();
    }

    /// <summary>
    /// The result is always a pad key other than the right one: Up when the right key is Down,
    /// otherwise Down.
    /// </summary>
    static KeyCode Wrong(KeyCode right) { return right == KeyCode.DownArrow ? KeyCode.UpArrow : KeyCode.DownArrow; }

    // A trap (Event_Trap) opens the button-sequence minigame: a wrong button costs a chance and starts the sequence again;
    // the whole sequence disarms it, the leader unharmed, and Return goes back to the node world.
    [Fact]
    public void TrapIsDisarmedByPressingItsSequence()
    {
        NewGame(TrapZone());
        var sequence = EnterTrap();
        var trap = Object.FindObjectOfType<TrapController>();

        // One wrong press out of two allowed leaves one chance.
        Press(Wrong(sequence[0]));
        Assert.Equal("1", trap.numberOfChancesText.text);
        // A mistake restarts the sequence, so the whole sequence is pressed from its first key.
        foreach (var key in sequence) Press(key, 10);
        // The success flag is set on the trap's animator a few frames after the last key.
        Engine.Step(5);
        Assert.True(trap.trapMesh.GetComponent<Animator>().GetBool("Success"));

        Press(KeyCode.Return);
        Settle();
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.Null(Object.FindObjectOfType<TrapController>());
        // The leader is still at the full 100 health of a new game.
        Assert.Equal(100, StatsGameObject.current.galinaStats.hp);
        Assert.Null(StatsGameObject.current.galinaConds.poison);
        AssertNoErrors();
    }

    // Two mistakes spring the trap: the leader takes the easy trap's raw damage (never below 1 health) and is poisoned.
    [Fact]
    public void TrapSprungHurtsAndPoisonsTheLeader()
    {
        NewGame(TrapZone());
        var sequence = EnterTrap();
        Press(Wrong(sequence[0]));
        // The second mistake uses up the chances and springs the trap.
        Press(Wrong(sequence[0]), 5);

        // The raw damage would take her below 1, so she is left at exactly 1.
        Assert.Equal(1, StatsGameObject.current.galinaStats.hp);
        Assert.NotNull(StatsGameObject.current.galinaConds.poison);
        Press(KeyCode.Return);
        Settle();
        Assert.Equal(FSM.State.NodeWorld, State);
        AssertNoErrors();
    }

    // Zone "TestZone" whose node 0,1 is a rest node (Event_Rest) and whose scene holds Promaquina's shop of narrative turn 3.
    static Zone RestZone(bool travelToShinn = false)
    {
        return TestZone(z =>
        {
            z[0, 1].myEvents.Add(Asset<Event_Rest>(r => r.travelToShinn = travelToShinn));
            // The shop is looked up by its name under Merchants, whose suffix is the narrative
            // turn. This one serves turn 3.
            var shop = Child(Child(z.container, "Merchants").transform, "Promaquina_MD_Turno3", typeof(MerchantInfo), typeof(Inventory));
            // The merchant's inventory is its own Inventory component, so the commerce test can
            // compare the two by identity.
            shop.GetComponent<MerchantInfo>().merchantInventory = shop.GetComponent<Inventory>();
            shop.GetComponent<Inventory>().slots.Add(new InventorySlot(Item<ItemData>("Catalysts/VitalityCatalyst"), 15, 3));
        });
    }

    // Steps onto the rest node: the rest menu opens.
    static void EnterRest()
    {
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Rest);
        // The menu is read a few frames after the Rest state begins.
        Engine.Step(5);
    }

    // Resting (Event_Rest) heals the party fully and sets Galina's concentration bars by her level, then opens the rest
    // menu: the menu key saves (SaveLoad in saving mode), whose back key returns to the node world.
    [Fact]
    public void RestHealsThePartyAndItsMenuKeySaves()
    {
        NewGame(RestZone());
        var galina = StatsGameObject.current.galinaStats;
        galina.hp = 10;
        // Starting the bars at 0 shows they are set by level: at her new-game level she gets 1.
        galina.concentrationBars = 0;
        EnterRest();

        Assert.Equal(galina.hpMax, galina.hp);
        Assert.Equal(1, galina.concentrationBars);
        // screen[3] is the rest menu. It must close again when the state leaves Rest.
        Assert.True(Fsm.screen[3].activeSelf);
        Press(KeyCode.Escape);
        Assert.Equal(FSM.State.SaveLoad, State);
        Assert.True(Fsm.GetComponent<MenuStateSave>().saving);
        Press(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(Fsm.screen[3].activeSelf);
        AssertNoErrors();
    }

    // At the rest node Promaquina (once available) trades only after narrative turn 2: Return opens the shop of the
    // current turn, with her brought to the node.
    [Fact]
    public void RestOpensPromaquinasShopAfterTurnTwo()
    {
        NewGame(RestZone());
        GameInfo.current.promaquinaAvailiable = true;
        GameInfo.current.currentNarrativeTurn = 2;
        EnterRest();

        // At turn 2 Promaquina does not trade yet, so Return keeps the Rest state.
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Rest, State);
        GameInfo.current.currentNarrativeTurn = 3;
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Commerce, State);
        // The turn-3 shop is the one chosen, matching currentNarrativeTurn.
        Assert.Same(GameObject.Find("Promaquina_MD_Turno3").GetComponent<Inventory>(), Fsm.GetComponent<MenuStateCommerce>().merchantInventory);
        Assert.NotNull(GameObject.Find("PromaquinaComeCommerce(Clone)"));
        AssertNoErrors();
    }

    // At a rest node that does not lead to Shinn, the talk prompt (once Promaquina is available) keeps its button.
    [Fact]
    public void RestTalkPromptShowsItsButton()
    {
        NewGame(RestZone());
        GameInfo.current.promaquinaAvailiable = true;
        EnterRest();

        var talk = Fsm.screen[3].transform.Find("Helpers/Image (0)");
        var input = InputController.current;
        Assert.Equal(LocalizedText.LocalizeCode("CTX_TALK"), TextAt(talk, "Text"));
        // instancesTag and instancesStorage are read as parallel lists. A missing tag gives
        // IndexOf -1, and the indexer then throws.
        Assert.True(input.instancesStorage[input.instancesTag.IndexOf("HelperButton0")] != null);
        Assert.Same(talk, input.instancesStorage[input.instancesTag.IndexOf("HelperButton0")].transform.parent);
        AssertNoErrors();
    }

    // At a rest node that leads to Shinn, the map key travels to the Shinn flashback of the current time with Galina
    // alone, remembering the zone and node to come back to.
    [Fact]
    public void RestTravelsToShinn()
    {
        // A 3 by 16 zone. The arrival node checked below, 2,0,15, is its last node on both axes.
        var shinn = new Zone("Shinn_566", 3, 16);
        NewGame(RestZone(travelToShinn: true), shinn);
        GameInfo.current.currentParty = new PartyController("Galina", "Berani", "");
        EnterRest();

        Press(KeyCode.M);
        StepUntil(() => SceneManager.GetActiveScene().name == "Shinn_566");
        Settle();
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.Equal(new IntVector3(2, 0, 15), Here.positionIndex);
        // The trip leaves Galina alone, blanking the other two party slots.
        Assert.Equal(new[] { "Galina", "", "" }, GameInfo.current.currentParty.partyMembers);
        Assert.Equal("TestZone", GameInfo.current.returnNode.tempReturnScene);
        // The return point is the rest node the party travelled from, 0,1 of TestZone.
        Assert.Equal(new IntVector3(0, 0, 1), GameInfo.current.returnNode.tempNodePosition);
        AssertNoErrors();
    }

    // The map camera a zone's player object carries (inactive until the map opens), with its canvas: floor layers and
    // zone name, button helpers, the Shinn map.
    static void MapCamera(Zone z)
    {
        var cam = Child(z.container.Find("PlayingCharacterISO"), "MapCamera", typeof(Camera), typeof(MapCamera));
        // The map state turns this camera on when it opens and off again when it closes.
        cam.SetActive(false);
        var canvas = Child(cam.transform, "Canvas", typeof(Canvas)).transform;
        Child(Child(canvas, "Layers").transform, "ZoneName", typeof(Text));
        var helpers = Child(canvas, "Helpers").transform;
        // Four helper images, each with a Text child, named "Image (0)" to "Image (3)".
        for (int i = 0; i < 4; i++) Child(Child(helpers, "Image (" + i + ")", typeof(Image)).transform, "Text", typeof(Text));
        Child(helpers, "BackgroundHelpers", typeof(Image));
        Child(canvas, "Shinn_Map");
    }

    // The map key opens the zone map: the nodes the party has visited show on the map layer, the others don't; Up pans the
    // map camera, Return recenters it and Backspace closes the map, the nodes back on their own layer.
    [Fact]
    public void MapShowsTheVisitedNodesAndPans()
    {
        var zone = TestZone(MapCamera);
        NewGame(zone);
        var cam = zone.container.Find("PlayingCharacterISO/MapCamera");
        var start = cam.position;

        Press(KeyCode.M);
        Assert.Equal(FSM.State.Map, State);
        Assert.True(cam.gameObject.activeSelf);
        // Visited node 0,0 is moved to layer 9 to show on the map. Unvisited 0,1 stays on layer 0.
        Assert.Equal(9, zone[0, 0].gameObject.layer);
        Assert.Equal(0, zone[0, 1].gameObject.layer);
        Assert.Single(cam.Find("Canvas/Layers").GetComponentsInChildren<Image>());

        Press(KeyCode.UpArrow);
        // Up pans the camera forward, along positive z.
        Assert.True(cam.position.z > start.z);
        Press(KeyCode.Return);
        Assert.Equal(start, cam.position);

        Press(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(cam.gameObject.activeSelf);
        Assert.Equal(0, zone[0, 0].gameObject.layer);
        AssertNoErrors();
    }

    // A fast-travel well (Event_FastTravel on node 0,1) lists the wells of the fast-travel map, the selected one in red;
    // Down and Up move the selection and Return teleports the party to the selected well's node (0,0).
    [Fact]
    public void FastTravelTeleportsThePartyToTheSelectedWell()
    {
        NewGame(TestZone(z => z[0, 1].myEvents.Add(Asset<Event_FastTravel>())));
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.FastTravel);
        var wells = Fsm.GetComponent<MenuStateFastTravel>().wells;
        Assert.Equal(new[] { "Well_0", "Well_1" }, System.Array.ConvertAll(wells, w => w.name));
        Assert.Equal(Color.red, wells[0].Find("Name").GetComponent<Text>().color);

        // Down moves the red highlight to the second well and whitens the first. Up then brings it
        // back, so Return takes the party to well 0 at node 0,0.
        Press(KeyCode.DownArrow, 30);
        Assert.Equal(Color.red, wells[1].Find("Name").GetComponent<Text>().color);
        Assert.Equal(Color.white, wells[0].Find("Name").GetComponent<Text>().color);
        Press(KeyCode.UpArrow, 30);
        Press(KeyCode.Return);
        // The teleport runs over many frames, up to 300 here, before the node world returns.
        StepUntil(() => State == FSM.State.NodeWorld, 300);
        Settle();
        Assert.Equal(new IntVector3(0, 0, 0), Here.positionIndex);
        Assert.Null(GameObject.Find("FastTravelMap(Clone)"));
        AssertNoErrors();
    }

    // Node 0,1 of the zone holds Sadaa's clock (ClockMechanism with two figure rings, both at Sunset; the second must be
    // turned to Night) and an Event_Clock that opens it.
    static Zone ClockZone()
    {
        return TestZone(z =>
        {
            // The clock hangs under the first child of node 0,1.
            var clock = Child(z[0, 1].transform.GetChild(0), "SadaaClock", typeof(ClockMechanism)).GetComponent<ClockMechanism>();
            // A linear curve from 0 to 1 makes each quarter turn advance evenly.
            clock.rotationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            clock.rotationSpeed = 4;
            clock.rings = new ClockRing[2];
            for (int i = 0; i < 2; i++)
            {
                clock.rings[i] = Child(clock.transform, "Ring" + i, typeof(ClockRing)).GetComponent<ClockRing>();
                // Ring 0 is already right at Sunset, so turning ring 1 to Night alone solves the
                // clock.
                clock.rings[i].okPosition = i == 0 ? ClockRing.FigurePosition.Sunset : ClockRing.FigurePosition.Night;
                var figure = Child(clock.rings[i].transform, "Figure").transform;
                Child(figure, "Base");
                var mesh = Child(Child(figure, "Model").transform, "Mesh", typeof(MeshRenderer));
                mesh.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Standard"));
            }
            z[0, 1].myEvents.Add(Asset<Event_Clock>());
        });
    }

    // The clock (Event_Clock): Up selects the next hour's ring, Left turns it a quarter counter-clockwise, from Sunset to
    // Night, which solves the clock; Backspace goes back to the node world.
    [Fact]
    public void ClockTurnsTheSelectedRingAndIsSolved()
    {
        NewGame(ClockZone());
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Clock);
        var clock = GameObject.Find("SadaaClock").GetComponent<ClockMechanism>();
        Assert.True(Fsm.screen[4].activeSelf);
        Assert.False(clock.clockOK);

        // Up selects hour 1, which activates ring 1 and leaves ring 0 inactive.
        Press(KeyCode.UpArrow, 10);
        Assert.Equal(1, clock.hour);
        Assert.True(clock.rings[1].goActive && !clock.rings[0].goActive);
        Press(KeyCode.LeftArrow);
        // The quarter turn is animated. Positions are only checked after rotating ends.
        StepUntil(() => !clock.rotating, 120);
        Assert.Equal(ClockRing.FigurePosition.Night, clock.rings[1].currentPosition);
        Assert.Equal(ClockRing.FigurePosition.Sunset, clock.rings[0].currentPosition);
        Assert.True(clock.clockOK);

        Press(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(Fsm.screen[4].activeSelf);
        AssertNoErrors();
    }

    // Title -> Load game on a fresh start (no zone loaded yet): the slot saved in an earlier run brings the party back to its
    // node with its health.
    [Fact]
    public void TitleLoadsASlotSavedInAnEarlierRun()
    {
        NewGame(TestZone());
        // Walking to node 0,1 gives the save a position other than the start node.
        Walk(KeyCode.Return);
        StatsGameObject.current.galinaStats.hp = 31;
        // saving must be set before entering SaveLoad, so that Return writes the slot rather than
        // loading one.
        Fsm.GetComponent<MenuStateSave>().saving = true;
        Fsm.ChangeState(FSM.State.SaveLoad);
        Press(KeyCode.Return);

        // Resetting the engine and the statics leaves only the saved slot from the first run.
        Engine.Reset();  // a new run of the program
        ForgetStatics();
        Engine.RegisterScene("PressStart", TitleScene);
        // Loading the slot opens TestZone by name, so its builder must be registered.
        Engine.RegisterScene("TestZone", TestZone().Build);
        Boot(2);
        // Space passes the press-start screen. Down moves to the second entry, Load game, and
        // Return opens it.
        Press(KeyCode.Space, 12);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal(FSM.State.SaveLoad, State);
        Press(KeyCode.Return);
        // The party's node exists only once the scene has loaded.
        StepUntil(() => SceneController.scene.sceneLoaded && Here != null);
        Settle();

        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.Equal(new IntVector3(0, 0, 1), Here.positionIndex);
        Assert.Equal(31, StatsGameObject.current.galinaStats.hp);
        AssertNoErrors();
    }
}
