using Steamworks;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The systems around the game: Steam and its achievements, the inventory and its items, audio, cameras, options and the
// title screen's language menu.
public class SystemsTests : TestWorld
{
    // ---------- Steam (A1, A2) ----------

    // With the Steam client running, the game owning the backer DLC: Steam starts, the backer achievement is unlocked and
    // stored, and the overlay callback reaches the game on the next frame.
    [Fact]
    public void SteamStartsUnlocksTheBackerAchievementAndFollowsTheOverlay()
    {
        SteamStandIn.clientRunning = true;
        SteamStandIn.installedDlcs.Add(0);  // the backer DLC's id (placeholder 0 in SteamManager)
        SteamBuild();

        Assert.True(SteamManager.Initialized);
        Assert.True(SteamManager.IsSteamEnabled());
        Assert.True(SteamStandIn.achievements["KickStarterBacker"]);
        Assert.Contains("Log: Logro desbloqueado: KickStarterBacker", log);
        Assert.False(SteamManager.IsSteamOverlayEnabled());

        SteamStandIn.Post(new GameOverlayActivated_t { m_bActive = 1 });
        Engine.Step();
        Assert.True(SteamManager.IsSteamOverlayEnabled());
        AssertNoErrors();
    }

    // Without a Steam client the API does not start (its error is logged) and nothing Steam owns counts: no backer
    // achievement though the DLC is there, and a boss count that would unlock one unlocks nothing.
    [Fact]
    public void WithoutTheSteamClientNoDlcOrAchievementCounts()
    {
        SteamStandIn.installedDlcs.Add(0);
        SteamBuild();
        var info = Prefab("GameInfo").GetComponent<GameInfo>();
        for (int i = 0; i < 13; i++) info.AddBossKilled(i >= 5);

        Assert.False(SteamManager.Initialized);
        Assert.False(SteamManager.IsSteamEnabled());
        Assert.Empty(SteamStandIn.achievements);
        Assert.Equal((5, 8), (info.bossesCounter.bosses, info.bossesCounter.midBosses));
        var error = Assert.Single(log.FindAll(l => l.StartsWith("Error")));
        Assert.StartsWith("Error: [Steamworks.NET] SteamAPI_Init() failed", error);
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }

    // Five bosses and eight mid-bosses unlock KillAllBosses; a kill in the BattleTesting arena does not count.
    [Fact]
    public void FiveBossesAndEightMidBossesUnlockKillAllBossesOutsideTheTestArena()
    {
        SteamStandIn.clientRunning = true;
        SteamBuild();
        var info = Prefab("GameInfo").GetComponent<GameInfo>();
        for (int i = 0; i < 12; i++) info.AddBossKilled(i >= 5);
        info.dungeonSceneName = "BattleTesting";
        info.AddBossKilled(true);
        Assert.Equal((5, 7), (info.bossesCounter.bosses, info.bossesCounter.midBosses));
        Assert.Contains("Log: Can't count achievements in BattleTesting", log);
        Assert.False(SteamStandIn.achievements.ContainsKey("KillAllBosses"));

        info.dungeonSceneName = "EntradaRuinosa";
        info.AddBossKilled(true);
        Assert.True(SteamStandIn.achievements["KillAllBosses"]);
        Assert.Contains("Log: Logro desbloqueado: KillAllBosses", log);
        AssertNoErrors();
    }

    // The collection achievements count distinct items in the bag and on the party each time an item comes in: weapons
    // without the four story ones (ids 6, 9, 16, 23) need 19, armours (belts, breastplates, vests; not rings) need 21.
    [Fact]
    public void CollectingWeaponsAndArmoursUnlocksTheirAchievements()
    {
        SteamStandIn.clientRunning = true;
        SteamBuild();
        Prefab("GameInfo");
        var stats = Prefab("GameStats").GetComponent<StatsGameObject>();
        var bag = stats.playerInventory;
        for (int id = 1; id <= 21; id++) bag.AddItem(new Item(Asset<WeaponItemData>(w => w.ID = id)));
        bag.AddItem(new Item(Asset<WeaponItemData>(w => w.ID = 21)));
        Assert.False(SteamStandIn.achievements.ContainsKey("GetAllWeapons"));
        stats.galinaStats.equipedWeapon = Asset<WeaponItemData>(w => w.ID = 22);
        bag.AddItem(new Item(Asset<WeaponItemData>(w => w.ID = 23)));
        Assert.True(SteamStandIn.achievements["GetAllWeapons"]);

        for (int id = 100; id < 120; id++)
            bag.AddItem(new Item(Asset<AccesoryData>(a => { a.ID = id; a.type = id % 2 == 0 ? AccesoryData.AccesoryType.Belt : AccesoryData.AccesoryType.Breastplate; })));
        bag.AddItem(new Item(Asset<AccesoryData>(a => { a.ID = 120; a.type = AccesoryData.AccesoryType.Ring; })));
        Assert.False(SteamStandIn.achievements.ContainsKey("GetAllArmors"));
        bag.AddItem(new Item(Asset<AccesoryData>(a => { a.ID = 121; a.type = AccesoryData.AccesoryType.Vest; })));
        Assert.True(SteamStandIn.achievements["GetAllArmors"]);
        Assert.False(SteamStandIn.achievements.ContainsKey("GetAllAccesories"));
        AssertNoErrors();
    }

    // The tokens achievement counts the skill tokens in the bag: three Alfil, three Caballo, three Torre and two Reina.
    [Fact]
    public void CollectingTheSkillTokensUnlocksTheirOwnAchievement()
    {
        SteamStandIn.clientRunning = true;
        SteamBuild();
        Prefab("GameInfo");
        var bag = Prefab("GameStats").GetComponent<StatsGameObject>().playerInventory;
        foreach (var token in new[] { 1, 1, 1, 2, 2, 2, 3, 3, 3, 4, 4 })
            bag.AddItem(new Item(Asset<SkillTokenData>(t => t.token = (Skill.SkillToken)token)));
        Assert.True(SteamStandIn.achievements["GetAllTokens"]);
        Assert.False(SteamStandIn.achievements.ContainsKey("GetAllWeapons"));
        AssertNoErrors();
    }

    // ---------- Inventory and items (I1, I2) ----------

    // A new game in a zone of one node, Galina leading; the bag of the party.
    static Inventory InWorld()
    {
        NewGame(new Zone("Zone", 1, 1));
        return StatsGameObject.current.playerInventory;
    }

    // The bag stacks up to 15 of an item per slot and opens a new slot when a stack is full; weapons take a slot each.
    // Removing an item takes it from its last stack, and the emptied slot goes; the battle bar keeps its (emptied) slots.
    // An item given for battle (the tutorial's) lands in the bag and in the bar's first free slot, the bag slot pointing at it.
    [Fact]
    public void BagStacksItemsAndTheBattleBarKeepsItsSlots()
    {
        var bag = InWorld();
        var bar = StatsGameObject.current.battleItems;
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        var sickle = Item<WeaponItemData>("Weapons/GalinaSickle");
        for (int i = 0; i < 16; i++) bag.AddItem(new Item(vitality));
        bag.AddItem(new Item(sickle));
        bag.AddItem(new Item(sickle));
        Assert.Equal(new[] { 15, 1, 1, 1 }, bag.slots.ConvertAll(s => s.currentAmount));

        bag.RemoveItem(new Item(vitality));
        bag.RemoveItem(new Item(sickle));
        Assert.Equal(new[] { 15, 1 }, bag.slots.ConvertAll(s => s.currentAmount));

        var clarity = Item<CatalystData>("Catalysts/ClarityCatalyst");
        bag.AddItemToBattleItems(new Item(clarity));
        Assert.Equal((clarity, 1), (bar.slots[0].data, bar.slots[0].currentAmount));
        Assert.Equal(0, bag.slots[2].inBattle);
        bar.RemoveItem(bar.slots[0]);
        Assert.Equal(4, bar.slots.Count);
        Assert.Null(bar.slots[0].data);
        AssertNoErrors();
    }

    // The sort key of the inventory menu (the menu key) puts the plain items first, then the catalysts by kind (vitality
    // before clarity), then the weapons, each kind in the order it had.
    [Fact]
    public void InventoryMenuSortsTheBagByKind()
    {
        var bag = InWorld();
        var sickle = Item<WeaponItemData>("Weapons/GalinaSickle");
        var moon = Item<WeaponItemData>("Weapons/GalinaSickleMoon");
        var clarity = Item<CatalystData>("Catalysts/ClarityCatalyst");
        var ore = Item<MineralData>("Materials/CopperOre");
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        foreach (var item in new ItemData[] { sickle, moon, clarity, ore, vitality }) bag.slots.Add(new InventorySlot(item));

        OpenMenu(6);
        Assert.Equal(FSM.State.Inventory, State);
        Press(KeyCode.Escape);
        Assert.Equal(new ItemData[] { ore, vitality, clarity, sickle, moon }, bag.slots.ConvertAll(s => s.data));
        AssertNoErrors();
    }

    // Catalysts used from the inventory menu on the leader (the map key): clarity ends her poisoning and keeps new poison
    // off for a while; the definitive catalyst, taken when she is burned, heals her fully and ends the burn. Each use takes
    // one catalyst from its stack.
    [Fact]
    public void CatalystsCureTheLeadersAlteredStatesInTheWorld()
    {
        var bag = InWorld();
        var galina = StatsGameObject.current.galinaStats;
        var conds = galina.GetComponent<CharacterConds>();
        var clarity = Item<CatalystData>("Catalysts/ClarityCatalyst");
        var definitive = Asset<CatalystData>(c => c.type = CatalystData.CatalystType.Definitive);
        bag.slots.Add(new InventorySlot(clarity, 15, 2));
        conds.addAlteredState(CharacterConds.enumsStatus.poisoned, 5, 1, 0);
        Engine.Step();
        Assert.True(conds.HasAlteredState(CharacterConds.enumsStatus.poisoned));

        OpenMenu(6);
        Assert.Equal(FSM.State.Inventory, State);
        Press(KeyCode.M);
        Assert.False(conds.HasAlteredState(CharacterConds.enumsStatus.poisoned));
        Assert.Equal(1, Count(bag, clarity));
        conds.addAlteredState(CharacterConds.enumsStatus.poisoned, 5, 1, 0);
        Assert.False(conds.HasAlteredState(CharacterConds.enumsStatus.poisoned));

        bag.slots.Insert(0, new InventorySlot(definitive, 15, 1));
        galina.hp = 20;
        conds.addAlteredState(CharacterConds.enumsStatus.burned, 5, 1, 30);
        Engine.Step();
        Press(KeyCode.M);
        Assert.Equal(galina.hpMax, galina.hp);
        Assert.False(conds.HasAlteredState(CharacterConds.enumsStatus.burned));
        Assert.Equal(0, Count(bag, definitive));
        AssertNoErrors();
    }

    // ---------- Title screen and options (O4, O6) ----------

    // The title scene with the options' start-up readers in it: graphics and audio settings of an earlier run.
    static void TitleWithOptions()
    {
        TitleScene();
        Child(null, "OptionsInitializer", typeof(GraphicOptionsInitializer), typeof(AudioOptionsInitializer));
    }

    // On the title's main menu the third entry opens the language menu (entries 5-7). Right/Left change the language and
    // the video's language, Return applies and saves each (the interface speaks the new language at once); Return on the
    // subtitles switches them. Backspace goes back to the main menu.
    [Fact]
    public void TitleLanguageMenuChangesAndSavesLanguageVideoAndSubtitles()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        PlayerPrefs.SetInt("audiovideoSet", 3);
        Engine.RegisterScene("PressStart", TitleScene);
        Boot(2);
        var title = FSM.currentState.GetComponent<GameStateStartGame>();
        Press(KeyCode.Space, 12);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        Assert.True(title.langMenu);
        Assert.Equal(5, title.index);
        Assert.Equal("Español", TextAt(title.buttons[5].transform));

        Press(KeyCode.RightArrow, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal((1, 1), (title.selectedLanguage, PlayerPrefs.GetInt("languajeSet")));
        Assert.Equal(InterfaceInfo.Lang.ENG, InterfaceInfo.current.languaje);
        Assert.Equal("English", TextAt(title.buttons[5].transform));
        Assert.Equal("Accept", LocalizedText.LocalizeCode("MN_OK"));

        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.LeftArrow, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal(2, PlayerPrefs.GetInt("audiovideoSet"));
        Assert.Equal("Japanese", TextAt(title.buttons[6].transform));

        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal(1, PlayerPrefs.GetInt("subtitlesSet"));
        Assert.Equal("ON", TextAt(title.buttons[7].transform));

        Press(KeyCode.Backspace, 12);
        Assert.True(title.startMenu);
        Assert.False(title.langMenu);
        Assert.Equal(0, title.index);
        AssertNoErrors();
    }

    // Graphics options saved by an earlier run are applied when the game starts: resolution, windowed mode, and with the
    // custom quality level (7th) its own antialiasing (x8) and shadow settings; a standard level keeps its own ones.
    [Fact]
    public void SavedGraphicsOptionsAreAppliedAtStart()
    {
        foreach (var pref in new[] { ("ResolutionValue", 0), ("FullScreenValue", 1), ("QualityLevelValue", 6), ("AntiAliasingValue", 3),
                                     ("ShadowQualityValue", 1), ("ShadowModeValue", 1) })
            PlayerPrefs.SetInt(pref.Item1, pref.Item2);
        Engine.RegisterScene("PressStart", TitleWithOptions);
        Boot(2);
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((6, 8), (QualitySettings.GetQualityLevel(), QualitySettings.antiAliasing));
        Assert.Equal((ShadowResolution.Medium, ShadowQuality.HardOnly), (QualitySettings.shadowResolution, QualitySettings.shadows));

        PlayerPrefs.SetInt("QualityLevelValue", 2);
        UnityEngine.SceneManagement.SceneManager.LoadScene("PressStart");
        Engine.Step(2);
        Assert.Equal((2, 0, ShadowQuality.HardOnly, ShadowResolution.Low),
            (QualitySettings.GetQualityLevel(), QualitySettings.antiAliasing, QualitySettings.shadows, QualitySettings.shadowResolution));
        AssertNoErrors();
    }

    // ---------- Audio (U1, U3, U5) ----------

    static float Mixer(UnityEngine.Audio.AudioMixerGroup group, string parameter)
    {
        group.audioMixer.GetFloat(parameter, out float value);
        return value;
    }

    // The volumes saved by an earlier run reach the mixers at start; the title plays the world mixers (music 5 dB under
    // its volume, effects and ambience 0.1 under) and silences the battle ones. New game fades the title music out in a
    // second.
    [Fact]
    public void MixersFollowTheSavedVolumesAndTheTitleMusicFadesOut()
    {
        foreach (var pref in new[] { ("GeneralMixerVolume", -10f), ("SFXMixerVolume", -20f), ("MusicMixerVolume", -7f),
                                     ("AmbientMixerVolume", -3f) })
            PlayerPrefs.SetFloat(pref.Item1, pref.Item2);
        Engine.RegisterScene("PressStart", TitleScene);
        Boot(2);
        var audio = AudioController.current;
        Assert.Equal(-10f, Mixer(audio.generalMixer, "generalVolume"));
        Assert.Equal(-12f, Mixer(audio.musicWorldMixer, "musicWorldVolume"));
        Assert.Equal(-20.1f, Mixer(audio.sfxWorldMixer, "sfxWorldVolume"), 3);
        Assert.Equal(-3.1f, Mixer(audio.ambientWorldMixer, "ambientWorldVolume"), 3);
        Assert.Equal((-107f, -120f, -103f), (Mixer(audio.musicBattleMixer, "musicBattleVolume"), Mixer(audio.sfxBattleMixer, "sfxBattleVolume"),
            Mixer(audio.ambientBattleMixer, "ambientBattleVolume")));
        Assert.True(audio.musicAudio[0].isPlaying);

        Press(KeyCode.Space, 10);
        Press(KeyCode.Return, 30);
        Assert.InRange(audio.musicAudio[0].volume, 0.01f, 0.99f);
        Engine.Step(40);
        Assert.Equal(0f, audio.musicAudio[0].volume);
    }

    // Options, audio tab: Return on a mute row (the effects' one, third Down) silences that volume (-80 dB in both effect
    // mixers and in the prefs) and ticks its mute box, with the menu's accept sound; Return again gives the volume back.
    // The map key and Return reset the audio options: the saved volumes go back to 0 dB and so do the mixers.
    [Fact]
    public void AudioOptionsMuteAVolumeAndResetThemAll()
    {
        PlayerPrefs.SetFloat("SFXMixerVolume", -20f);
        InWorld();
        var audio = AudioController.current;
        OpenMenu(4);
        Assert.Equal(FSM.State.Options, State);
        Press(KeyCode.DownArrow, 12);
        Press(KeyCode.Return, 12);
        for (int i = 0; i < 3; i++) Press(KeyCode.DownArrow, 12);
        var mute = GameObject.Find("SFXSlider").transform.Find("Mute").GetComponent<UnityEngine.UI.Toggle>();
        Assert.False(mute.isOn);

        Press(KeyCode.Return, 12);
        Assert.Equal(-80f, PlayerPrefs.GetFloat("SFXMixerVolume"));
        Assert.Equal((-80f, -80f), (Mixer(audio.sfxWorldMixer, "sfxWorldVolume"), Mixer(audio.sfxBattleMixer, "sfxBattleVolume")));
        Assert.True(mute.isOn);
        Assert.True(audio.interfaceAudio[(int)AudioController.interfaceSFXe.accept].isPlaying);
        Press(KeyCode.Return, 12);
        Assert.Equal(-20f, PlayerPrefs.GetFloat("SFXMixerVolume"), 3);
        Assert.False(mute.isOn);

        Press(KeyCode.M, 12);
        Press(KeyCode.Return, 12);
        Assert.Equal(0f, PlayerPrefs.GetFloat("SFXMixerVolume"));
        Assert.Equal((0f, 0f), (Mixer(audio.sfxWorldMixer, "sfxWorldVolume"), Mixer(audio.sfxBattleMixer, "sfxBattleVolume")));
        Assert.False(PlayerPrefs.HasKey("MusicMixerVolume"));
        AssertNoErrors();
    }

    // A conversation whose first line's action stops the zone's music (NarrativeAction StopDungeonMusic).
    const string MusicTalk = @"<?xml version=""1.0"" encoding=""utf-8""?>
<ChatMapperProject><Assets>
 <Actors><Actor ID=""1""><Fields><Field><Title>Name</Title><Value>Lorunc</Value></Field></Fields></Actor></Actors>
 <Conversations><Conversation ID=""1""><Fields><Field><Title>Title</Title><Value>Music</Value></Field></Fields><DialogEntries>
  <DialogEntry ID=""0"" IsRoot=""true"" IsGroup=""false""><Fields><Field><Title>Title</Title><Value>START</Value></Field></Fields>
   <OutgoingLinks><Link DestinationDialogID=""1"" /></OutgoingLinks></DialogEntry>
  <DialogEntry ID=""1"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Action</Title><Value>StopDungeonMusic</Value></Field></Fields>
   <OutgoingLinks><Link DestinationDialogID=""2"" /></OutgoingLinks></DialogEntry>
  <DialogEntry ID=""2"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>1</Value></Field>
   <Field><Title>Dialogue Text</Title><Value>Listen.</Value></Field><Field><Title>SPA</Title><Value>Escucha.</Value></Field></Fields></DialogEntry>
 </DialogEntries></Conversation></Conversations>
</Assets></ChatMapperProject>";

    // A zone's music controller (the per-zone copies share this behaviour): the block of the leader's node's music zone
    // plays, and repeats, in the node world, the ambience fading in. Stepping onto the next zone's node, whose conversation
    // stops the music: the block fades to a pause during the Dialogue state and does not change; back in the node world
    // the music comes back and, once the old block ends, the new zone's block plays.
    [Fact]
    public void ZoneMusicFollowsTheMusicZoneAndPausesForAConversation()
    {
        EntradaRuinosaAudioController music = null;
        var talk = Asset<Event_Dialogue>(e => e.dialogueFile = new TextAsset(MusicTalk) { name = "Music" });
        AudioSource Source(string clip)
        {
            var source = music.gameObject.AddComponent<AudioSource>();
            source.clip = (AudioClip)System.Activator.CreateInstance(typeof(AudioClip), true);
            source.clip.name = clip;
            return source;
        }
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(new Zone("EntradaRuinosa", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            z[0, 0].musicZone = 1;
            z[0, 1].musicZone = 2;
            z[0, 1].myEvents.Add(talk);
            music = Child(z.container, "Music", typeof(EntradaRuinosaAudioController)).GetComponent<EntradaRuinosaAudioController>();
            music.musicBlocks = new[] { Source("Block1"), Source("Block2") };
            music.playingAmbient = Source("Ambience");
        }));
        var blocks = music.musicBlocks;
        Engine.Step(150);
        Assert.True(blocks[0].isPlaying);
        Assert.Equal(0.15f, music.playingAmbient.volume);

        InputFeed.Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Dialogue);
        Engine.Step(90);
        Assert.False(blocks[0].isPlaying);
        Assert.True(music.playingMusicPause);
        Assert.False(blocks[1].isPlaying);

        StepUntil(() => !GameInfo.current.dm.typing, 300);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, State);
        StepUntil(() => blocks[1].isPlaying, 180);
        Assert.False(blocks[0].isPlaying);
        Assert.Same(blocks[1], music.playingMusic);
        AssertNoErrors();
    }

    // ---------- Cameras (C1, C2, C4) ----------

    // At the start of a zone the exploration camera is the current system: the world camera, its target on the leader,
    // its field of view the isometric size and the zone's near clip plane (UltimaDefensa's own); walking to the next node
    // it follows the leader and stops on him.
    [Fact]
    public void ExplorationCameraFollowsTheLeader()
    {
        NewGame(new Zone("UltimaDefensa", 1, 2, z => z.Path(0, 0, NodeDirection.Forward)));
        var cams = MainCameraController.mainCam;
        var worldCam = cams.GetComponent<NodeWorldCam>();
        Assert.Same(worldCam, cams.currentCamera);
        Assert.Same(cams.cam_World.GetComponent<Camera>(), cams.activeCam);
        Assert.Equal((10f, 14.4f), (cams.activeCam.fieldOfView, cams.activeCam.nearClipPlane));
        var leader = GameObject.Find("GalinaWorld(Clone)").transform;
        Assert.Same(leader, worldCam.target.parent);

        Press(KeyCode.Return, 10);
        Assert.True(GameInfo.current.camIsMoving);
        Settle();
        Assert.Equal(new IntVector3(0, 0, 1), Here.positionIndex);
        Assert.True(Vector3.Distance(leader.position, cams.cam_World.position) < 0.1f);
        Assert.InRange(cams.cam_World.position.z, 3.5f, 4.5f);
        AssertNoErrors();
    }

    // Opening the pause wheel switches to the wheel camera and zooms the view in; leaving it zooms back out and, once out,
    // the node world and its exploration camera are back.
    [Fact]
    public void PauseWheelZoomsTheCameraInAndBackOut()
    {
        NewGame(new Zone("Zone", 1, 1));
        var cams = MainCameraController.mainCam;
        Press(KeyCode.Escape, 30);
        Assert.Equal(FSM.State.SubMenu, State);
        Assert.Same(cams.GetComponent<WheelMenuCam>(), cams.currentCamera);
        Assert.Equal(6f, cams.activeCam.fieldOfView);

        Press(KeyCode.Backspace, 5);
        Assert.InRange(cams.activeCam.fieldOfView, 6.01f, 9.99f);
        Assert.Equal(FSM.State.SubMenu, State);
        Engine.Step(30);
        Assert.Equal(10f, cams.activeCam.fieldOfView);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.Same(cams.GetComponent<NodeWorldCam>(), cams.currentCamera);
        AssertNoErrors();
    }

    // A fight on the next node switches from the exploration camera to the leader's battle camera (the others stay off)
    // and from the world mixers to the battle ones.
    [Fact]
    public void FightSwitchesToTheLeadersBattleCameraAndMixers()
    {
        EnterBattle(Fight("Melkonet"));
        Engine.Step();
        var cams = MainCameraController.mainCam;

        var beraniCam = cams.battleCamGroup.Find("BeraniCam");
        Assert.Same(cams.GetComponent<BattleCam>(), cams.currentCamera);
        Assert.Same(beraniCam, cams.cam_Battle);
        Assert.Same(beraniCam.GetComponent<Camera>(), cams.activeCam);
        Assert.True(beraniCam.gameObject.activeSelf);
        Assert.False(cams.battleCamGroup.Find("GalinaCam").gameObject.activeSelf);
        var audio = AudioController.current;
        Assert.Equal((-5f, -100f), (Mixer(audio.musicBattleMixer, "musicBattleVolume"), Mixer(audio.musicWorldMixer, "musicWorldVolume")));
        AssertNoErrors();
    }

    // The help catalyst, used from the inventory menu on the leader (the map key), ends what another catalyst would: here
    // her burn.
    [Fact]
    public void HelpCatalystCuresTheLeaderInTheWorld()
    {
        var bag = InWorld();
        var conds = StatsGameObject.current.galinaStats.GetComponent<CharacterConds>();
        var help = Asset<CatalystData>(c => c.type = CatalystData.CatalystType.Help);
        bag.slots.Add(new InventorySlot(help, 15, 1));
        conds.addAlteredState(CharacterConds.enumsStatus.burned, 5, 1, 30);
        Engine.Step();

        OpenMenu(6);
        Press(KeyCode.M);
        Assert.False(conds.HasAlteredState(CharacterConds.enumsStatus.burned));
        Assert.Equal(0, Count(bag, help));
        AssertNoErrors();
    }
}
