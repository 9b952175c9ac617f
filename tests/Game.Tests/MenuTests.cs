using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The pause wheel and its menus, driven through the FSM with keys (default bindings: arrows, Return = worldAction,
// Backspace = worldSkill, Escape = gameMenu, M = worldMap).
public class MenuTests : TestWorld
{
    FSM fsm;
    CharacterStats galina;
    Inventory bag;

    // Every menu path must run without an exception or an error logged by the engine.
    public override void Dispose()
    {
        // Runs after every test, even one that failed its asserts.
        base.Dispose();
        AssertNoErrors();
    }

    // A new game in zone "TestZone": two nodes joined by a path (0,0 and 0,1 in front of it) and the merchant Rory (three
    // vitality catalysts). Galina leads, on node 0,0 (Berani with her when `withBerani`).
    void StartInWorld(bool withBerani = false)
    {
        NewGame(new Zone("TestZone", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            var rory = Child(Child(z.container, "Merchants").transform, "Rory", typeof(MerchantInfo), typeof(Inventory)).GetComponent<MerchantInfo>();
            // The merchant's inventory is the Inventory on the same object.
            rory.merchantInventory = rory.GetComponent<Inventory>();
            // Three catalysts in one slot; the last argument is the amount, as the inventory tests
            // below count it.
            rory.merchantInventory.slots.Add(new InventorySlot(Item<CatalystData>("Catalysts/VitalityCatalyst"), 15, 3));
            // Set inside the zone builder, so the game begins with both in the party.
            if (withBerani) GameInfo.current.currentParty = new PartyController("Galina", "Berani");
        }));
        fsm = FSM.currentState;
        galina = StatsGameObject.current.galinaStats;
        bag = StatsGameObject.current.playerInventory;
    }

    GameObject Screen(int i) { return fsm.screen[i]; }

    // Escape in the node world opens the pause wheel; Up turns it to the equipment and Return opens it.
    [Fact]
    public void WheelOpensAndTurnsToAMenu()
    {
        StartInWorld();
        Assert.Equal(FSM.State.NodeWorld, fsm.current);

        Press(KeyCode.Escape, 20);
        Assert.Equal(FSM.State.SubMenu, fsm.current);
        Assert.True(Screen(1).activeSelf);

        // From Status (index 0) Up wraps to index 7, the equipment, the menu OpenMenu(7) opens
        // below.
        Press(KeyCode.UpArrow, 30);
        Assert.Equal(7, fsm.GetComponent<MenuStateSubMenu>().menuIndex);

        Press(KeyCode.Return);
        Assert.Equal(FSM.State.Equipment, fsm.current);
        Assert.True(Screen(1).transform.Find("Equipment").gameObject.activeSelf);
    }

    // Backspace closes the wheel (its menu fades out) and Escape opens it again: the menu fades back in.
    [Fact]
    public void WheelClosedAndOpenedAgainShowsItsMenu()
    {
        StartInWorld();
        Press(KeyCode.Escape, 60);
        Press(KeyCode.Backspace);
        StepUntil(() => fsm.current == FSM.State.NodeWorld);
        // Lets the fade out finish, so the reopened wheel must fade its menu back in.
        Engine.Step(60);

        Press(KeyCode.Escape, 60);
        Assert.Equal(FSM.State.SubMenu, fsm.current);
        // 1 is fully visible.
        Assert.Equal(1f, Screen(1).transform.Find("Menu/SubmenuName").GetComponent<UnityEngine.UI.Text>().canvasRenderer.GetAlpha());
    }

    // The Status menu shows the leader's real stats: Galina, a level up and hurt, with her health out of her maximum and
    // her current attack.
    [Fact]
    public void StatusShowsTheLeadersStats()
    {
        StartInWorld();
        galina.tree.AddLevel(1);
        galina.hp = 57;

        OpenMenu(0);
        Assert.Equal(FSM.State.Status, fsm.current);
        var stats = Screen(1).transform.Find("Stats");
        // Shown as "current / maximum", e.g. "57 / 120" for a maximum of 120.
        Assert.Equal("57 / " + galina.hpMax, TextAt(stats, "HP/Value"));
        Assert.Equal("" + galina.tempStats.attack, TextAt(stats, "Stat (0)/Value"));
    }

    // The Diary menu lists a page per turn whose entries the story has unlocked (AdvanceDiary, a dialogue's action): the
    // prologue, complete once a new turn has begun, and turn 1 with its first entry (its last one waits for the next turn).
    // Down and Return open turn 1's page.
    [Fact]
    public void DiaryListsTheUnlockedPagesAndOpensOne()
    {
        StartInWorld();
        // One entry unlocked on turn 0, then two on turn 1.
        GameInfo.current.dm.action.Execute("AdvanceDiary");
        GameInfo.current.currentNarrativeTurn = 1;  // as the dialogue's AdvanceNarrativeTurn
        GameInfo.current.dm.action.Execute("AdvanceDiary");
        GameInfo.current.dm.action.Execute("AdvanceDiary");

        OpenMenu(3);
        Assert.Equal(FSM.State.Diary, fsm.current);
        var frame = Screen(1).transform.Find("Diary/Frame");
        // Two pages listed (prologue, turn 1), so no third title row.
        Assert.Equal(("P", "T", "1"), (TextAt(frame, "BackgroundTitles/Titles1/NameInfo"), TextAt(frame, "BackgroundTitles/Titles2/NameInfo"), TextAt(frame, "BackgroundTitles/Titles2/NameNum")));
        Assert.False(frame.Find("BackgroundTitles/Titles3").gameObject.activeSelf);

        // Keys pressed inside the cooldown are ignored.
        Engine.Step(15);  // the menu's input cooldown
        Press(KeyCode.DownArrow, 20);
        Assert.Equal(LocalizedText.LocalizeCode("DIA_T1"), TextAt(frame, "TurnTitle"));
        Press(KeyCode.Return);
        Assert.Equal(LocalizedText.LocalizeCode("DIA_T1_1"), TextAt(frame, "Text/Scroll View/Viewport/Content"));
    }

    // Leaving the diary (Backspace) and opening it again from the wheel leaves its page titles where they were.
    [Fact]
    public void DiaryTitlesStayInPlaceWhenTheDiaryIsLeftAndOpenedAgain()
    {
        StartInWorld();
        OpenMenu(3);
        var title = Screen(1).transform.Find("Diary/Frame/BackgroundTitles/Titles1");
        // Taken before the diary is left and reopened twice.
        var place = title.localPosition;
        for (int i = 0; i < 2; i++)
        {
            Engine.Step(15);  // the menu's input cooldown
            Press(KeyCode.Backspace, 60);
            Assert.Equal(FSM.State.SubMenu, fsm.current);
            Press(KeyCode.Return, 20);
            Assert.Equal(FSM.State.Diary, fsm.current);
        }
        Assert.Equal(place, title.localPosition);
    }

    // In the inventory, the map key uses the catalyst under the cursor on the party leader: Galina heals 30% of her
    // maximum health and one catalyst is gone. Return puts the catalyst on the first free slot of the battle bar.
    [Fact]
    public void InventoryUsesACatalystOnTheLeader()
    {
        StartInWorld();
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        bag.slots.Add(new InventorySlot(vitality, 15, 2));
        galina.hp = 10;

        OpenMenu(6);
        Assert.Equal(FSM.State.Inventory, fsm.current);

        Press(KeyCode.M);
        // Heal is floor(30% of hpMax): a maximum of 95 gives 10 + 28 = 38.
        Assert.Equal(10 + Mathf.FloorToInt(galina.hpMax * 0.3f), galina.hp);
        Assert.Equal(1, Count(bag, vitality));

        Press(KeyCode.Return);
        var bar = StatsGameObject.current.battleItems.slots;
        Assert.Equal((vitality, 1), (bar[0].data, bar[0].currentAmount));
        // The bag slot counts none on the bar once the catalyst is put there.
        Assert.Equal(0, bag.slots[0].inBattle);
    }

    // The last catalyst, put on the battle bar (Return) and then used (the map key), leaves the bar too: its bar slot is
    // empty, not still holding one catalyst.
    [Fact]
    public void InventoryUsingTheLastCatalystOnTheBattleBarEmptiesItsBarSlot()
    {
        StartInWorld();
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        bag.slots.Add(new InventorySlot(vitality, 15, 1));
        galina.hp = 10;

        OpenMenu(6);
        Press(KeyCode.Return);
        var bar = StatsGameObject.current.battleItems.slots;
        Assert.Equal((vitality, 1), (bar[0].data, bar[0].currentAmount));

        Press(KeyCode.M);
        Assert.Equal(0, Count(bag, vitality));
        // An emptied bar slot has no data and amount 0.
        Assert.Equal((null, 0), (bar[0].data, bar[0].currentAmount));
    }

    // Using the last catalyst of the last slot (the cursor one right, on the second slot) takes the slot away with the
    // cursor still on it; the menu goes on: Tab then changes the leader (Berani has joined).
    [Fact]
    public void InventoryGoesOnAfterTheLastSlotIsUsedUp()
    {
        StartInWorld(true);
        bag.slots.Add(new InventorySlot(Item<MineralData>("Materials/CopperOre")));
        bag.slots.Add(new InventorySlot(Item<CatalystData>("Catalysts/VitalityCatalyst"), 15, 1));
        galina.hp = 10;

        OpenMenu(6);
        // The cursor moves to the second slot, the catalyst.
        Press(KeyCode.RightArrow);
        Press(KeyCode.M);
        // The catalyst's slot is removed; only the ore remains.
        Assert.Single(bag.slots);
        Press(KeyCode.Tab);
        Assert.Equal("Berani", GameInfo.current.currentParty.partyMembers[0]);
    }

    // In the equipment menu, Return on the weapon row lists Galina's sickles in the bag and Return again equips the
    // first: the new sickle leaves the bag, the one she starts with goes back into it and her aim follows the new weapon.
    [Fact]
    public void EquipmentSwapsGalinasWeapon()
    {
        StartInWorld();
        var oldSickle = Item<WeaponItemData>("Weapons/GalinaSickle");
        var newSickle = Item<WeaponItemData>("Weapons/GalinaSickleMoon");
        bag.slots.Add(new InventorySlot(newSickle));
        int aim = galina.aim;

        OpenMenu(7);
        Assert.Equal(FSM.State.Equipment, fsm.current);
        Press(KeyCode.Return);
        Assert.True(fsm.GetComponent<MenuStateEquipment>().equipMode);
        Press(KeyCode.Return);

        Assert.Same(newSickle, galina.equipedWeapon);
        // The effective aim is her base aim plus the weapon's.
        Assert.Equal(aim + newSickle.aim, galina.tempStats.aim);
        Assert.Equal(0, Count(bag, newSickle));
        // Her starting sickle went back into the bag.
        Assert.Equal(1, Count(bag, oldSickle));
    }

    // Trading with Rory (event_Commerce): the ore goes to the exchange (Return), the cursor crosses to the merchant's
    // side (Left) and takes a catalyst (Return); Escape asks to confirm and Return closes the deal: the ore leaves the
    // bag, the catalyst moves from the merchant to the bag. Backspace and Return leave the shop.
    [Fact]
    public void CommerceTradesOreForACatalyst()
    {
        StartInWorld();
        var ore = Item<MineralData>("Materials/CopperOre");
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        bag.slots.Add(new InventorySlot(ore, 15, 2));
        var merchant = GameObject.Find("Rory").GetComponent<MerchantInfo>().merchantInventory;

        Asset<event_Commerce>(shop => shop.merchant = "Rory").Execute();
        Engine.Step(2);
        Assert.Equal(FSM.State.Commerce, fsm.current);

        Press(KeyCode.Return);
        Press(KeyCode.LeftArrow, 15);
        Press(KeyCode.Return);
        Press(KeyCode.Escape);
        Assert.NotNull(GameObject.Find("QuitConfirmCommerce(Clone)"));
        Press(KeyCode.Return);

        Assert.Equal(1, Count(bag, ore));
        Assert.Equal(1, Count(bag, vitality));
        // The merchant started with three.
        Assert.Equal(2, Count(merchant, vitality));

        Press(KeyCode.Backspace);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, fsm.current);
    }

    // A bag of more rows than the shop shows at once (40 ore, then a catalyst in the sixth row): Down takes the cursor down
    // the rows and past the fourth, scrolling, to the catalyst, whose name the shop shows.
    [Fact]
    public void CommerceCursorReachesTheRowsBelowTheWindow()
    {
        StartInWorld();
        // 40 one-ore slots fill five rows of eight, so the catalyst opens the sixth row.
        for (int i = 0; i < 40; i++) bag.slots.Add(new InventorySlot(Item<MineralData>("Materials/CopperOre"), 15, 1));
        bag.slots.Add(new InventorySlot(Item<CatalystData>("Catalysts/VitalityCatalyst"), 15, 1));
        Asset<event_Commerce>(shop => shop.merchant = "Rory").Execute();
        Engine.Step(2);

        // Five Downs move the cursor from row 1 to row 6, past the four rows shown, so the list
        // must scroll.
        for (int i = 0; i < 5; i++) Press(KeyCode.DownArrow, 15);
        Assert.Equal(LocalizedText.LocalizeCode("IT_CAT_VIT"), TextAt(Screen(2).transform, "Inventory/Info1/ObjText"));
    }

    // A save point shows its prompt (localized) over the player who enters its trigger, and the pad's A opens the Save
    // screen (MenuStateSave with saving on): saving to slot 0 writes Saves/savedGame0.dat with the party's stats,
    // level tree, equipment and skill tokens, the bag and the diary. After the party walks to the next node, is hurt,
    // loses its catalysts and starts its stats and diary again, loading slot 0 from the wheel reloads the zone with the
    // party back on its node and all of it back (equipment found by name among the game's items). The LoadData state
    // loads the slot in GameInfo.loadFile (the save menu's) the same way.
    [Fact]
    public void SaveToASlotAndLoadItBack()
    {
        StartInWorld();
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        var (sickle, belt) = (Item<WeaponItemData>("Weapons/GalinaSickleMoon"), Item<AccesoryData>("Accesories/GalinaBelt"));
        var stalos = StatsGameObject.current.stalosStats;
        var diary = ArtisticVariablesController.current.GetComponent<BestdiaryController>();
        bag.slots.Add(new InventorySlot(vitality, 15, 2));
        galina.tree.AddLevel(2);
        galina.EquipWeapon(sickle);
        galina.EquipGear(belt, 1);
        galina.EquipGear(null, 2);
        galina.equipedTokens = new[] { Skill.SkillToken.Alfil, Skill.SkillToken.Torre, Skill.SkillToken.Reina };
        // A fractional value checks health comes back exactly, not rounded.
        galina.hp = 31.5f;
        stalos.echo = 40;
        GameInfo.current.dm.action.Execute("AdvanceDiary");  // as a dialogue's action
        // Taken before saving, to be compared after the load.
        var stats = (galina.hpMax, galina.attack, galina.tempStats.attack, galina.tempStats.defense, galina.tempStats.speed, galina.tempStats.aim);

        var prompt = Child(null, "SavePoint", typeof(SavePoint)).GetComponent<ContextMessage>();  // its trigger and prompt with it
        prompt.localizationIndex = InterfaceInfo.current.codeArray.IndexOf("MM_SAVEG");
        var player = GameObject.FindGameObjectWithTag("Player").AddComponent<BoxCollider2D>();
        Engine.Step();
        // The handler is non-public, so it is called through reflection, with the player's
        // collider as the one entering.
        typeof(ContextMessage).GetMethod("OnTriggerEnter2D", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(prompt, new object[] { player });
        Engine.Step(2);
        Assert.Equal(LocalizedText.LocalizeCode("MM_SAVEG"), TextAt(prompt.messageCanvas.transform, "Text"));
        InputFeed.PressButton("mandoA");
        Engine.Step(3);
        Assert.Equal(FSM.State.SaveLoad, fsm.current);
        Press(KeyCode.Return);
        // Under persistentDataPath, which the test base points at its own folder.
        Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/Saves/savedGame0.dat"));
        Assert.Equal(FSM.State.NodeWorld, fsm.current);

        Walk(KeyCode.Return);
        Assert.Equal(new IntVector3(0, 0, 1), Here.positionIndex);
        // From here the state is undone piece by piece, so only the load can bring it back.
        bag.slots.Clear();
        foreach (var member in new[] { galina, stalos })
        {
            member.equipedWeapon = null; member.equipedGear1 = null;
            member.equipedTokens = new Skill.SkillToken[3];
            member.treeAlreadyCreated = false;
            // With treeAlreadyCreated false, CharacterInit builds her stats and tree anew.
            member.CharacterInit();
        }
        galina.hp = 3;
        diary.diary_thresholdCounters = new int[8];

        OpenMenu(2);
        Assert.Equal(FSM.State.SaveLoad, fsm.current);
        // Slot 0 has a save and shows its time; slot 1 is empty.
        Assert.NotEqual("", TextAt(Screen(5).transform, "Wraper/SaveFile0/Background/TimeDisplay"));
        Assert.Equal("", TextAt(Screen(5).transform, "Wraper/SaveFile1/Background/TimeDisplay"));
        // GameInfo.index rises with each load; the wait ends once it has risen and the scene is
        // loaded.
        int loads = GameInfo.current.index;
        Press(KeyCode.Return);
        StepUntil(() => GameInfo.current.index > loads && SceneController.scene.sceneLoaded);

        Assert.Equal(FSM.State.NodeWorld, fsm.current);
        Assert.Equal(new IntVector3(0, 0, 0), Here.positionIndex);
        Assert.Equal(31.5f, galina.hp);
        Assert.Equal(stats, (galina.hpMax, galina.attack, galina.tempStats.attack, galina.tempStats.defense, galina.tempStats.speed, galina.tempStats.aim));
        Assert.Equal((sickle, belt, null), (galina.equipedWeapon, galina.equipedGear1, galina.equipedGear2));
        Assert.Equal(new[] { Skill.SkillToken.Alfil, Skill.SkillToken.Torre, Skill.SkillToken.Reina }, galina.equipedTokens);
        // The level tree comes back with the save.
        Assert.True(galina.tree.UltimateUnlocked());
        Assert.Equal(40, stalos.echo);
        Assert.Equal(2, Count(bag, vitality));
        // Only the prologue entry unlocked before saving is restored.
        Assert.Equal(new[] { "DIA_T0" }, diary.GetOwnersWithDataToShow(BestdiaryController.BestDiaryMode.Diary));

        Settle();
        Walk(KeyCode.Return);
        galina.hp = 3;
        loads = GameInfo.current.index;
        // LoadData loads GameInfo.loadFile, which the save menu left at slot 0.
        fsm.ChangeState(FSM.State.LoadData);
        StepUntil(() => GameInfo.current.index > loads);
        Settle();
        Assert.Equal(FSM.State.NodeWorld, fsm.current);
        Assert.Equal(new IntVector3(0, 0, 0), Here.positionIndex);
        Assert.Equal(31.5f, galina.hp);
    }

    // Options, video tab: the quality row (two Down) is changed with Return, Left, Return and applied with Escape and
    // Return; the screen mode (two Up) changed and left with Backspace, then discarded (Backspace), stays as it is;
    // audio tab: the general volume slider (Return on its row) goes down with Left. All land in PlayerPrefs.
    [Fact]
    public void OptionsSaveGraphicsAndVolumeInPlayerPrefs()
    {
        StartInWorld();
        // Starts at 3, so one Left applied gives 2.
        QualitySettings.SetQualityLevel(3);
        OpenMenu(4);
        Assert.Equal(FSM.State.Options, fsm.current);

        Press(KeyCode.Return);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        Press(KeyCode.LeftArrow, 12);
        Press(KeyCode.Return, 12);
        Press(KeyCode.Escape, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal(2, PlayerPrefs.GetInt("QualityLevelValue"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());

        Press(KeyCode.UpArrow, 12);
        Press(KeyCode.UpArrow, 12);
        Press(KeyCode.Return, 12);
        Press(KeyCode.LeftArrow, 12);
        Press(KeyCode.Return, 12);
        Press(KeyCode.Backspace, 12);
        Press(KeyCode.Backspace, 12);
        // Discarded: the screen stays fullscreen as the test base set it.
        Assert.True(UnityEngine.Screen.fullScreen);
        // GetInt also returns 0 when the key is missing, so this holds whether or not the key was
        // written.
        Assert.Equal(0, PlayerPrefs.GetInt("FullScreenValue"));
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        // Entering the row writes nothing; only moving the slider does.
        Assert.False(PlayerPrefs.HasKey("GeneralMixerVolume"));
        Press(KeyCode.Return, 12);
        for (int i = 0; i < 10; i++) Press(KeyCode.LeftArrow, 1);
        Assert.True(PlayerPrefs.HasKey("GeneralMixerVolume"));
        // Ten Left presses take the volume below 0.
        Assert.True(PlayerPrefs.GetFloat("GeneralMixerVolume") < 0);
    }

    // Saving onto a filled slot asks first (OverwriteConfirmCanvas, its text localized from MM_OVERWRITE): Backspace
    // cancels and keeps the file as it was, Return confirms and writes the slot anew.
    [Fact]
    public void SavingOntoAFilledSlotAsksBeforeOverwritingIt()
    {
        StartInWorld();
        var save = fsm.GetComponent<MenuStateSave>();
        string file = Application.persistentDataPath + "/Saves/savedGame0.dat";
        // Saving must be set again before each entry to SaveLoad.
        save.saving = true;
        fsm.ChangeState(FSM.State.SaveLoad);
        Press(KeyCode.Return);
        var saved = System.IO.File.ReadAllBytes(file);
        // A changed health, so a rewritten file differs from the first.
        galina.hp = 3;

        save.saving = true;
        fsm.ChangeState(FSM.State.SaveLoad);
        Press(KeyCode.Return);
        var prompt = GameObject.Find("OverwriteConfirmCanvas(Clone)");
        Assert.Equal("Overwrite this saved game?", TextAt(prompt.transform, "ConfirmText"));
        Press(KeyCode.Backspace);
        Assert.Null(GameObject.Find("OverwriteConfirmCanvas(Clone)"));
        Assert.Equal(FSM.State.SaveLoad, fsm.current);
        // Cancelled: the file is byte for byte as before.
        Assert.Equal(saved, System.IO.File.ReadAllBytes(file));

        Press(KeyCode.Return);
        Assert.NotNull(GameObject.Find("OverwriteConfirmCanvas(Clone)"));
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, fsm.current);
        Assert.NotEqual(saved, System.IO.File.ReadAllBytes(file));
    }

    // Galina starts with no belt (gear 1): Down to its row, Return lists the belt in the bag and Return again puts it on; it
    // leaves the bag and nothing goes back into it.
    [Fact]
    public void EquipmentPutsABeltOnGalinasEmptyGearSlot()
    {
        StartInWorld();
        var belt = Item<AccesoryData>("Accesories/GalinaBelt");
        Assert.Null(galina.equipedGear1);
        bag.slots.Add(new InventorySlot(belt));

        OpenMenu(7);
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        Press(KeyCode.Return);
        Assert.Same(belt, galina.equipedGear1);
        // The slot was empty, so nothing goes back into the bag.
        Assert.Empty(bag.slots);
    }
}
