using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

// Narrative: the actions a conversation's nodes script (NarrativeAction, "Name%arg%arg" run as Parse<Name>), conversations
// started by scene launchers, the video cinematics, the end of the game, the battle tutorial's script and the world's
// tutorial prompts and messages.
public class NarrativeTests : TestWorld
{
    // The zone of the tests: two nodes, the narrative points A (beside node 0,0) and B (beside node 0,1) tagged as the
    // scenes tag them; `build` adds the test's own objects.
    static Zone Ruins(Action<Zone> build = null)
    {
        return new Zone("EntradaRuinosa", 1, 2, z =>
        {
            z.Path(0, 0, NodeDirection.Forward);
            foreach (var (name, at) in new[] { ("A", new Vector3(2, 0, 0)), ("B", new Vector3(2, 0, 4)) })
            {
                var point = Child(z.container, name);
                point.tag = "NarrativePoint";
                point.transform.position = at;
            }
            build?.Invoke(z);
        });
    }

    static DialogueManager Dm => GameInfo.current.dm;
    static NarrativeAction Narrative => Dm.action;

    // A Chat Mapper conversation whose entries run the given actions one after another (then, if given, Galina says `line`).
    static TextAsset Script(string[] actions, string line = null)
    {
        var xml = new StringBuilder("<ChatMapperProject><Assets><Actors><Actor ID=\"1\"><Fields><Field><Title>Name</Title><Value>Galina</Value></Field></Fields></Actor></Actors>"
            + "<Conversations><Conversation ID=\"1\"><DialogEntries><DialogEntry ID=\"0\" IsRoot=\"true\" IsGroup=\"false\"><OutgoingLinks><Link DestinationDialogID=\"1\" /></OutgoingLinks></DialogEntry>");
        int n = actions.Length;
        for (int i = 0; i < n; i++)
            xml.Append($"<DialogEntry ID=\"{i + 1}\" IsRoot=\"false\" IsGroup=\"false\"><Fields><Field><Title>Action</Title><Value>{actions[i]}</Value></Field></Fields>"
                + (i + 1 < n || line != null ? $"<OutgoingLinks><Link DestinationDialogID=\"{i + 2}\" /></OutgoingLinks>" : "") + "</DialogEntry>");
        if (line != null)
            xml.Append($"<DialogEntry ID=\"{n + 1}\" IsRoot=\"false\" IsGroup=\"false\"><Fields><Field><Title>Actor</Title><Value>1</Value></Field>"
                + $"<Field><Title>Dialogue Text</Title><Value>{line}</Value></Field><Field><Title>SPA</Title><Value>{line}</Value></Field></Fields></DialogEntry>");
        return new TextAsset(xml.Append("</DialogEntries></Conversation></Conversations></Assets></ChatMapperProject>").ToString()) { name = "Test" };
    }

    // Starts the conversation as its launcher does (the scene's conversations get it at load).
    static void Talk(TextAsset file)
    {
        Dm.conversations.Add(new Dialogue(file, null, false));
        Dm.StartDialogue(Dm.conversations.Count - 1);
    }

    // Runs the actions in a conversation until it is over.
    static void Run(params string[] actions)
    {
        Talk(Script(actions));
        StepUntil(() => !Dm.dialogueOnCourse, 1200);
        Engine.Step(2);
    }

    // An action node runs its verb by name and the conversation goes on when the action says it is over: a Wait holds the
    // next line back (and the player's Return) for its time; "##" actions are passed over. An unknown verb, or one given
    // the wrong number of arguments, is an error of the script.
    [Fact]
    public void ActionNodesRunTheirVerbThenTheConversationGoesOn()
    {
        NewGame(Ruins());
        Talk(Script(new[] { "## a note", "Wait%1" }, "Ya está."));
        Assert.Equal(FSM.State.Dialogue, State);
        Press(KeyCode.Return, 30);
        Assert.False(Dm.readyForInput);
        var text = GameObject.Find("DialogueCanvas(Clone)").transform.Find("Text").GetComponent<Text>();
        Assert.NotEqual("Ya está.", text.text);
        StepUntil(() => text.text == "Ya está." && !Dm.typing, 120);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, State);

        Assert.Equal("Method 'Dance' doesn't exist. Check spelling!", Assert.Throws<Exception>(() => Narrative.Execute("Dance%Galina")).Message);
        Assert.Equal("Calling method 'ParseWait' that needs 1 parameters with 2 parameters", Assert.Throws<Exception>(() => Narrative.Execute("Wait%1%2")).Message);
        AssertNoErrors();
    }

    // Actors: each comes into the scene from its world prefab at a narrative point facing as told (a story actor, one of the
    // Laushani line, a world enemy on its enemy node); one walks to another point (the conversation waits for it to get
    // there) and leaves.
    [Fact]
    public void ActorsAreSpawnedMovedAndRemoved()
    {
        NewGame(Ruins());
        Run("SpawnActor%Iquies%A%Left", "SpawnActor%LaushaniA%B%Back", "SpawnActor%GorienA%B%Right");
        var iquies = GameObject.Find("IquiesWorld(Clone)");
        Assert.Same(GameObject.Find("SceneContainer").transform, iquies.transform.parent);
        Assert.Equal(new Vector3(2, 0, 0), iquies.transform.position);
        Assert.Equal(NodeDirections.ToRotation(NodeDirection.Left), iquies.transform.localRotation);
        Assert.Contains(iquies.transform, Dm.speakersTransform);
        Assert.Equal(new Vector3(2, 0, 4), GameObject.Find("LaushaniAWorld(Clone)").transform.position);
        var gorien = GameObject.Find("GorienA");
        Assert.Equal((new Vector3(2, 0, 4), "GorienWorld(Clone)"), (gorien.transform.position, gorien.transform.GetChild(0).name));

        Run("MoveActor%Iquies%B%true", "WaitForPosition%Iquies%B");
        Assert.True(Vector3.Distance(new Vector3(2, 0, 4), iquies.transform.position) < 0.2f);
        Assert.False(iquies.GetComponentInChildren<Animator>().GetBool("Walk"));

        Run("RemoveActor%Iquies");
        Assert.Null(GameObject.Find("IquiesWorld(Clone)"));
        AssertNoErrors();
    }

    // An actor looks at an object of the scene that is no narrative point (one of the container's): it turns to face it and
    // the conversation goes on.
    [Fact]
    public void ActorLooksAtAnObjectOfTheSceneThatIsNoNarrativePoint()
    {
        NewGame(Ruins(z => Child(z.container, "Door").transform.position = new Vector3(2, 0, 12)));
        Run("SpawnActor%Iquies%A%Left", "ActorLookAt%Iquies%Door%1");
        Assert.True(Quaternion.Angle(Quaternion.LookRotation(Vector3.forward), GameObject.Find("IquiesWorld(Clone)").transform.localRotation) < 1);
        AssertNoErrors();
    }

    // The party is made anew from the names given; the inventory is put aside and given back later.
    [Fact]
    public void PartyIsRemadeAndTheInventoryPutAsideAndGivenBack()
    {
        NewGame(Ruins());
        var vitality = Item<CatalystData>("Catalysts/VitalityCatalyst");
        GameInfo.current.playerInventory.AddItem(new Item(vitality));
        GameInfo.current.playerInventory.AddItem(new Item(vitality));

        Run("NewParty%Stalos%Berani", "ClearInventory");
        Assert.Equal(new[] { "Stalos", "Berani", "" }, GameInfo.current.currentParty.partyMembers);
        Assert.Equal(0, Count(GameInfo.current.playerInventory, vitality));

        Run("RecoverInventory");
        Assert.Equal(2, Count(GameInfo.current.playerInventory, vitality));
        AssertNoErrors();
    }

    // A zone change sends the party to the given node and facing of another zone.
    [Fact]
    public void ChangeZoneTakesThePartyToAnotherZone()
    {
        NewGame(Ruins(), new Zone("Jardin", 2, 2));
        Run("ChangeZone%Jardin%1,0,1%Left");
        Settle();
        Assert.Equal("Jardin", SceneManager.GetActiveScene().name);
        Assert.Equal("Node_1_1", Here.name);
        Assert.Equal(NodeDirection.Left, GameInfo.current.facing);
        AssertNoErrors();
    }

    // Music and sounds are the zone's audio sequence (AudioSequences/<zone>) by clip name: playing one silences the zone's
    // own music; stopping fades it out.
    [Fact]
    public void MusicAndSoundsOfTheZoneArePlayedAndStopped()
    {
        NewGame(Ruins());
        var sources = GameObject.Find("EntradaRuinosa(Clone)").GetComponents<AudioSource>();
        Run("PlayMusic%Ruinas_Lorunc", "PlaySound%Puerta_Piedra");
        Assert.True(sources[0].isPlaying);
        Assert.True(sources[1].isPlaying);
        Assert.True(GameInfo.current.turnoffMusic);

        Run("StopMusic%Ruinas_Lorunc");
        Engine.Step(150);
        Assert.Equal(0f, sources[0].volume);
        AssertNoErrors();
    }

    // A fade in or out of a clip that the zone's audio sequence does not hold is passed over: the conversation goes on.
    [Fact]
    public void AudioFadesOfAClipTheZoneLacksLetTheConversationGoOn()
    {
        NewGame(Ruins());
        Run("FadeInAudio%Lluvia%1%0.5", "FadeOutAudio%Lluvia%1");
        AssertNoErrors();
    }

    // The camera shakes and settles back, zooms in and shows an object of the scene while the conversation goes on; then it
    // returns to the party.
    [Fact]
    public void CameraShakesZoomsAndShowsSomething()
    {
        NewGame(Ruins(z => Child(z.container, "Door").transform.position = new Vector3(0, 0, 12)));
        var camera = MainCameraController.mainCam;
        var nodeCam = camera.GetComponent<NodeWorldCam>();
        Vector3 still = camera.cam_World.position;
        Talk(Script(new[] { "CameraShake%0.5%0.3", "CameraZoom%6", "Show%Door" }, "¡La puerta!"));
        Engine.Step(10);
        Assert.True(GameInfo.current.isCameraOverridden);
        Assert.NotEqual(still, camera.cam_World.position);
        StepUntil(() => !Dm.typing && Dm.readyForInput);
        Engine.Step(60);
        Assert.Equal(6f, camera.activeCam.fieldOfView, 1);
        Assert.Equal("Door", nodeCam.cameraTarget.name);
        Assert.True(camera.cam_World.position.z > still.z + 10);

        Press(KeyCode.Return);
        Run("ReturnToTarget");
        Assert.False(nodeCam.camShowingSomething);
        Assert.False(GameInfo.current.isCameraOverridden);
        AssertNoErrors();
    }

    // A fade to white holds the conversation (the player's Return too) until the fade back is over.
    [Fact]
    public void FadesHoldTheConversationUntilTheyAreOver()
    {
        NewGame(Ruins());
        var fade = MainCameraController.mainCam.cam_World.Find("_Fades/FadeImage").GetComponent<Animator>();
        Talk(Script(new[] { "WhiteFadeIn%1", "Wait%1", "WhiteFadeOut%1" }, "¿Qué ha sido eso?"));
        Engine.Step(10);
        Assert.True(fade.GetCurrentAnimatorStateInfo(0).IsName("cameraWhite"));
        StepUntil(() => !Dm.typing && Dm.readyForInput, 300);
        Assert.True(fade.GetCurrentAnimatorStateInfo(0).IsName("nofade"));
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.NodeWorld, State);
        AssertNoErrors();
    }

    // A reaction bubble pops over the actor until its animation is over; a system message shows its localized text for
    // six seconds.
    [Fact]
    public void ReactionsAndSystemMessagesAreShown()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(Ruins());
        Run("SpawnActor%Berani%A%Left");
        Talk(Script(new[] { "Reaction%Berani%Exclamation", "SayMessage%OI_G7L5" }));
        Engine.Step(3);
        var bubble = GameObject.Find("ReactionsBubble(Clone)");
        Assert.Equal(GameObject.Find("BeraniWorld(Clone)").transform.Find("ReactionPoint").position, bubble.transform.position);
        Assert.True(bubble.transform.Find("CH_Reactions_WLD/Sprites").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Exclamation"));
        StepUntil(() => !Dm.dialogueOnCourse, 300);
        Engine.Step(2);
        Assert.Null(GameObject.Find("ReactionsBubble(Clone)"));

        var message = GameObject.Find("MessageDisplay(Clone)");
        Assert.Equal("Cambiar personaje", TextAt(message.transform, "Image/Text"));
        Engine.Step(360);
        Assert.Null(GameObject.Find("MessageDisplay(Clone)"));
        AssertNoErrors();
    }

    // A system message shown while another one is still up takes its place: its own text shows.
    [Fact]
    public void ASecondSystemMessageTakesThePlaceOfTheFirst()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(Ruins());
        Run("SayMessage%OI_G7L5", "SayMessage%MN_BACK");
        Assert.Equal("Volver", TextAt(GameObject.Find("MessageDisplay(Clone)").transform, "Image/Text"));
        AssertNoErrors();
    }

    // An actor told to follow the player joins the followers and walks after the party to a free standing point of the
    // node it steps to; told to stop, it leaves them. Followers can also be added by their prefab's name (W7): in the next
    // zone such a follower stands behind the party and walks a node with it each turn.
    [Fact]
    public void FollowersWalkAfterTheParty()
    {
        var other = new Zone("Other", 1, 2, z => z.Path(0, 0, NodeDirection.Forward));
        NewGame(Ruins(), other);
        Run("SpawnActor%Lorunc%A%Back", "FollowPlayer%Lorunc%true");
        Engine.Step(2);
        Run("AddFollower%ArdaliaWorld");
        Assert.Equal(new[] { "LoruncWorld", "ArdaliaWorld" }, GameInfo.current.followingStrings);

        Walk(KeyCode.Return);
        StepUntil(() => From(GameObject.Find("LoruncWorld(Clone)"), Here, 1) < 0.2f);

        Run("FollowPlayer%Lorunc%false");
        Engine.Step(2);
        Assert.Equal(new[] { "ArdaliaWorld" }, GameInfo.current.followingStrings);

        Run("ChangeZone%Other%0,0,0%Forward");
        Settle();
        var ardalia = other.container.Find("ArdaliaWorld(Clone)").gameObject;
        Assert.True(From(ardalia, other[0, 0], 1) < 0.05f);
        Walk(KeyCode.Return);
        StepUntil(() => From(ardalia, other[0, 1], 1) < 0.05f);
        Assert.True(ardalia.GetComponent<FollowPlayer>().follow);
        AssertNoErrors();
    }

    // A level up shows each party member's portrait counting up to the new values (a first press finishes the count);
    // when all is shown the press gives the party the level and the conversation goes on.
    [Fact]
    public void LevelUpRaisesThePartyWhenThePlayerGoesOn()
    {
        NewGame(Ruins());
        var galina = StatsGameObject.current.galinaStats;
        float hpMax = galina.hpMax;
        float gain = galina.myNodesList.myNodes[1].hpMax;
        Talk(Script(new[] { "LevelUp%1" }, "¡Más fuerte!"));
        Engine.Step(5);
        var portrait = MenuInfo.current.levelUpInstance.transform.Find("Pos0").GetChild(0).GetComponent<LevelUpPortrait>();
        Assert.Equal(hpMax.ToString(), TextAt(portrait.transform, "Name&Level/HPText"));

        Press(KeyCode.Return);
        Assert.NotNull(MenuInfo.current.levelUpInstance);
        StepUntil(() => portrait.everythingShown);
        Assert.Equal((hpMax + gain).ToString(), TextAt(portrait.transform, "Name&Level/HPText"));
        Press(KeyCode.Return);
        Assert.True(MenuInfo.current.levelUpInstance == null);
        Assert.Equal(hpMax + gain, galina.hpMax);
        StepUntil(() => !Dm.typing);
        Assert.Equal("¡Más fuerte!", TextAt(GameObject.Find("DialogueCanvas(Clone)").transform, "Text"));
        AssertNoErrors();
    }

    // A chapter's closing conversation ("13.-" and the others the story names) advances the story turn once, and the line
    // after the action is still said.
    [Fact]
    public void ChapterEndConversationAdvancesTheStoryTurnOnce()
    {
        NewGame(Ruins());
        var file = Script(new[] { "AdvanceNarrativeTurn" }, "Un nuevo día.");
        file.name = "13.- Test";
        Talk(file);
        StepUntil(() => !Dm.typing && Dm.readyForInput);
        Assert.Equal(1, GameInfo.current.currentNarrativeTurn);
        Assert.Equal("Un nuevo día.", TextAt(GameObject.Find("DialogueCanvas(Clone)").transform, "Text"));
        AssertNoErrors();
    }

    // The weather of the world camera changes to the one named.
    [Fact]
    public void MeteoEffectChangesTheWeather()
    {
        NewGame(Ruins());
        Run("MeteoEffect%Rain");
        var weather = MainCameraController.mainCam.cam_World.Find("MeteorologicalEffects").GetComponent<MeteorologicalPhenomenaController>();
        Assert.True(weather.isRainning);
        Assert.True(weather.Rain.GetComponent<ParticleSystem>().isPlaying);
        Run("MeteoEffect%Snow");
        Assert.False(weather.isRainning);
        Assert.True(weather.isSnowing);
        AssertNoErrors();
    }

    // ---------- Cinematics and the end of the game ----------

    // A node's cinematic event plays its video with the audio and subtitles of the player's language; a first key shows
    // the skip prompt, the world skill button then skips back to the node world and the event is over.
    [Fact]
    public void CinematicEventPlaysTheVideoUntilSkipped()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        PlayerPrefs.SetInt("audiovideoSet", 3);
        PlayerPrefs.SetInt("subtitlesSet", 1);
        NewGame(Ruins(z => z[0, 1].myEvents.Add(Asset<Event_Cinematic>(e => e.cinematicNumber = 2))));
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Cinematic);
        var cinematic = FSM.currentState.GetComponent<GameStateCinematic>();
        var video = MainCameraController.mainCam.transform.Find("VP").GetComponent<VideoPlayer>();
        Assert.Equal("Cinematic_2", video.clip.name);
        Assert.True(video.isPlaying);
        Assert.Equal("Cinematic_SPA_2", cinematic.audioSource.clip.name);
        Assert.True(cinematic.audioSource.isPlaying);
        Assert.Equal("SPA_timing", cinematic.subtitleSource.GetComponent<Animation>().clip.name);

        Press(KeyCode.Backspace, 30);
        Assert.True(cinematic.helperIsOn);
        Assert.Equal(FSM.State.Cinematic, State);
        Press(KeyCode.Backspace);
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.False(video.isPlaying);
        Assert.Null(GameObject.Find("SkipCinematicButton"));
        Assert.False(NodeEventController.eventController.executingEvent);
        AssertNoErrors();
    }

    // The last cinematic, played from a conversation, runs to its end in the zone it started in; then the game goes to
    // the end credits zone, whose scene fades the world music out and raises the camera.
    [Fact]
    public void LastCinematicEndsInTheCredits()
    {
        NewGame(Ruins(), new Zone("EndCredits", 1, 1, z => Child(z.container, "EndScene", typeof(EndSceneController))));
        Talk(Script(new[] { "PlayCinematic%5" }));
        Engine.Step(60);
        Assert.Equal(FSM.State.Cinematic, State);
        Assert.Equal("EntradaRuinosa", SceneManager.GetActiveScene().name);

        StepUntil(() => State == FSM.State.NodeWorld, 700);
        Settle();
        Assert.Equal("EndCredits", SceneManager.GetActiveScene().name);
        Assert.Equal(NodeDirection.Back, GameInfo.current.facing);
        Assert.Equal(5f, MainCameraController.mainCam.GetComponent<NodeWorldCam>().offsetY);
        Assert.True(AudioController.current.gamemusicFadeout);
        AssertNoErrors();
    }

    // The end of the game (the GameEnd state), from the last conversation: any key does nothing for 30 seconds, then takes
    // the game back to its start.
    [Fact]
    public void GameEndGoesBackToTheStartAfterThirtySeconds()
    {
        Engine.RegisterScene("PressStart", TitleScene);
        NewGame(Ruins());
        Run("GameEnd");
        Assert.Equal(FSM.State.GameEnd, State);
        Assert.Equal(GameInfo.GameState.GameEnd, GameInfo.current.gameState);
        Engine.Step(60 * 29);
        Press(KeyCode.Return);
        Assert.Equal(FSM.State.GameEnd, State);
        Engine.Step(60);
        Press(KeyCode.Return, 10);
        Assert.Equal(FSM.State.Start, State);
        Assert.Equal(GameInfo.GameState.PressStart, GameInfo.current.gameState);
        AssertNoErrors();
    }

    // ---------- World tutorial prompts and messages ----------

    // A node's events, one after another: a tutorial prompt for a button waits for it; a warning stays until the world
    // action button is pressed, not before a second; a system message shows, ends its event at once and goes when its
    // own button is pressed. Their texts are in the player's language.
    [Fact]
    public void TutorialPromptsAndMessagesWaitForTheirButton()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(Ruins(z => z[0, 1].myEvents.AddRange(new EventSO[] {
            Asset<Event_ButtonTutorial>(e => { e.buttonToPress = InputController.InputButtonType.WorldAction; e.actionLocCode = "OI_G7L5"; }),
            Asset<Event_WarningMessage>(e => e.locCode = "MN_BACK"),
            Asset<Event_ShowMessage>(e => { e.button = InputController.InputButtonType.BasicAction_A; e.message = "DIA_TURN"; }) })));
        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("TutorialMessage(Clone)") != null);
        Engine.Step(2);
        Assert.Equal("Cambiar personaje", TextAt(GameObject.Find("TutorialMessage(Clone)").transform, "Text"));

        Press(KeyCode.Return);
        Assert.Null(GameObject.Find("TutorialMessage(Clone)"));
        var warning = GameObject.Find("WarningCanvas(Clone)");
        Assert.Equal("Volver", TextAt(warning.transform, "Text"));
        Press(KeyCode.Return, 30);
        Assert.NotNull(GameObject.Find("WarningCanvas(Clone)"));
        Engine.Step(40);
        Press(KeyCode.Return);
        Assert.Null(GameObject.Find("WarningCanvas(Clone)"));

        StepUntil(() => !NodeEventController.eventController.executingEvent);
        Engine.Step(2);
        Assert.Equal("Turno", TextAt(GameObject.Find("MessageDisplay(Clone)").transform, "Image/Text"));
        Press(KeyCode.J);
        Assert.Null(GameObject.Find("MessageDisplay(Clone)"));
        AssertNoErrors();
    }

    // A tutorial prompt for the world skill button waits for that button: the world action button leaves it shown, the
    // world skill button ends it.
    [Fact]
    public void TutorialPromptForAnotherButtonWaitsForThatButton()
    {
        NewGame(Ruins(z => z[0, 1].myEvents.Add(Asset<Event_ButtonTutorial>(e => { e.buttonToPress = InputController.InputButtonType.WorldSkill; e.actionLocCode = "OI_G7L5"; }))));
        Press(KeyCode.Return);
        StepUntil(() => GameObject.Find("TutorialMessage(Clone)") != null);
        Press(KeyCode.Return);
        Assert.NotNull(GameObject.Find("TutorialMessage(Clone)"));
        Press(KeyCode.Backspace);
        Assert.Null(GameObject.Find("TutorialMessage(Clone)"));
        Assert.False(NodeEventController.eventController.executingEvent);
        AssertNoErrors();
    }

    // A tutorial message shown low, alone or in place of one shown up, has its own canvas with its text.
    [Fact]
    public void TutorialMessageShownLowHasItsOwnCanvas()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(Ruins());
        TutorialMessage.ShowTutorialMessage("OI_G7L5", InputController.InputButtonType.WorldAction, false);
        Engine.Step(2);
        Assert.Equal("Cambiar personaje", TextAt(GameObject.Find("TutorialMessage(Clone)").transform, "Text"));
        TutorialMessage.ShowTutorialMessage("MN_BACK", InputController.InputButtonType.WorldAction);
        Engine.Step(2);
        TutorialMessage.ShowTutorialMessage("DIA_TURN", InputController.InputButtonType.WorldAction, false);
        Engine.Step(2);
        Assert.Equal("Turno", TextAt(GameObject.Find("TutorialMessage(Clone)").transform, "Text"));
        AssertNoErrors();
    }

    // ---------- Conversations: the parser's rules and the scene's launchers ----------

    // Chat Mapper's rules as the parser reads them: the player's language (English: the "Dialogue Text"/"Menu Text" fields
    // themselves), a line's mood (an action that does not move the conversation on), an answer's user script setting a
    // variable and the conditions of the lines a group leads to, of which the first one met is said.
    const string Branching = @"<ChatMapperProject><Assets><Actors>
 <Actor ID=""1""><Fields><Field><Title>Name</Title><Value>Galina</Value></Field></Fields></Actor>
 <Actor ID=""2""><Fields><Field><Title>Name</Title><Value>Iquies</Value></Field></Fields></Actor></Actors>
<Conversations><Conversation ID=""1""><DialogEntries>
 <DialogEntry ID=""0"" IsRoot=""true"" IsGroup=""false""><OutgoingLinks><Link DestinationDialogID=""1"" /></OutgoingLinks></DialogEntry>
 <DialogEntry ID=""1"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>2</Value></Field>
  <Field><Title>Dialogue Text</Title><Value>Shall we open it?</Value></Field><Field><Title>SPA</Title><Value>¿La abrimos?</Value></Field>
  <Field><Title>Mood</Title><Value>KnownUnifier</Value></Field></Fields><OutgoingLinks><Link DestinationDialogID=""2"" /></OutgoingLinks></DialogEntry>
 <DialogEntry ID=""2"" IsRoot=""false"" IsGroup=""true""><OutgoingLinks><Link DestinationDialogID=""3"" /><Link DestinationDialogID=""4"" /></OutgoingLinks></DialogEntry>
 <DialogEntry ID=""3"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>1</Value></Field>
  <Field><Title>Menu Text</Title><Value>Yes.</Value></Field><Field><Title>SPA</Title><Value>Sí.</Value></Field></Fields>
  <OutgoingLinks><Link DestinationDialogID=""5"" /></OutgoingLinks><UserScript>Variable[""Door""] = ""open""</UserScript></DialogEntry>
 <DialogEntry ID=""4"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>1</Value></Field>
  <Field><Title>Menu Text</Title><Value>Not yet.</Value></Field><Field><Title>SPA</Title><Value>Aún no.</Value></Field></Fields>
  <OutgoingLinks><Link DestinationDialogID=""5"" /></OutgoingLinks><UserScript>Variable[""Door""] = ""shut""</UserScript></DialogEntry>
 <DialogEntry ID=""5"" IsRoot=""false"" IsGroup=""true""><OutgoingLinks><Link DestinationDialogID=""6"" /><Link DestinationDialogID=""7"" /></OutgoingLinks></DialogEntry>
 <DialogEntry ID=""6"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>2</Value></Field>
  <Field><Title>Dialogue Text</Title><Value>It opens.</Value></Field><Field><Title>SPA</Title><Value>Se abre.</Value></Field></Fields>
  <ConditionsString>Variable[""Door""] == ""open""</ConditionsString></DialogEntry>
 <DialogEntry ID=""7"" IsRoot=""false"" IsGroup=""false""><Fields><Field><Title>Actor</Title><Value>2</Value></Field>
  <Field><Title>Dialogue Text</Title><Value>Then we wait.</Value></Field><Field><Title>SPA</Title><Value>Esperemos.</Value></Field></Fields>
  <ConditionsString>Variable[""Door""] == ""shut""</ConditionsString></DialogEntry>
</DialogEntries></Conversation></Conversations></Assets></ChatMapperProject>";

    [Fact]
    public void ParsedConversationFollowsMoodsScriptsAndConditions()
    {
        PlayerPrefs.SetInt("languajeSet", 1);
        NewGame(Ruins());
        Talk(new TextAsset(Branching) { name = "Branching" });
        var box = GameObject.Find("DialogueCanvas(Clone)").transform;
        StepUntil(() => !Dm.typing);
        Assert.Equal("Shall we open it?", TextAt(box, "Text"));
        Assert.Equal("???", TextAt(box, "Name"));
        Assert.True(Dm.iquiesKnown);
        Assert.Equal(FSM.State.Dialogue, State);

        Press(KeyCode.Return);
        Assert.Equal("Not yet.", TextAt(box, "Options/" + box.Find("Options").GetChild(1).name));
        Press(KeyCode.DownArrow);
        Press(KeyCode.Return);
        StepUntil(() => !Dm.typing);
        Assert.Equal("Then we wait.", TextAt(box, "Text"));
        Assert.Equal("Iquies", TextAt(box, "Name"));
        Assert.Equal("shut", Dm.conversation.variab["Door"]);
        AssertNoErrors();
    }

    // A scene's launcher (here the entrance's: the scene starts black and fades in after its time) starts the conversation
    // the scene's load gave it.
    [Fact]
    public void SceneLauncherStartsItsConversationAfterTheEntranceFade()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        DialogueLauncher launcher = null;
        Animator fades = null;
        NewGame(Ruins(z =>
        {
            fades = Child(z.container, "Fades", typeof(Animator)).GetComponent<Animator>();
            launcher = Child(z.container, "Entrance", typeof(DialogueLauncher)).GetComponent<DialogueLauncher>();
            launcher.file = Script(new string[0], "¿Dónde estoy?");
            var entrance = launcher.gameObject.AddComponent<EntranceActions>();
            entrance.fades = fades;
            entrance.launcher = launcher;
            entrance.fadeTime = 3;
        }));
        Assert.Equal(FSM.State.NodeWorld, State);
        Assert.True(fades.GetCurrentAnimatorStateInfo(0).IsName("BlackStart"));

        StepUntil(() => State == FSM.State.Dialogue, 200);
        Assert.Same(launcher.file, Dm.conversation.file);
        StepUntil(() => !Dm.typing);
        Assert.Equal("¿Dónde estoy?", TextAt(GameObject.Find("DialogueCanvas(Clone)").transform, "Text"));
        Assert.True(fades.GetCurrentAnimatorStateInfo(0).IsName("fundidoDNegro"));
        AssertNoErrors();
    }

    // ---------- The battle tutorial ----------

    // A node's tutorial combat opens the battle board in tutorial mode, run by its script line after line: the party is
    // set aside and the script spawns the fighters, says a line that holds the battle until the player goes on, sets an
    // objective (Berani changes his aura twice) and waits for it; when it is met the tutorial ends and the party is back in the world.
    const string TutorialScript = @"# Berani learns his auras
Spawn(""Berani"", 1, 2)
Spawn(""Gorien"", 6, 2)
AddDialogueLine(""Berani"", ""OI_G7L5"", true)
WaitDialogue()
AddObjective(7, ""DIA_TURN"", 0, 2)
WaitForObjectives()
End()";

    [Fact]
    public void TutorialCombatRunsItsScriptUntilTheObjectivesAreMet()
    {
        UnityEngine.Random.InitState(3);
        PlayerPrefs.SetInt("languajeSet", 3);
        NewGame(Ruins(z => z[0, 1].myEvents.Add(Asset<Event_TutorialCombat>(e => e.tutorialScript = new TextAsset(TutorialScript)))));
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Battle && BoardController.currentBoard != null && BoardController.currentBoard.tutorialPause, 900);
        var board = BoardController.currentBoard;
        Assert.True(board.tutorialMode);
        Assert.Equal(new[] { "Galina", "", "" }, board.tutorialTempParty);
        Assert.Equal(new[] { "Berani", "Gorien" }, board.aggroReferences.Select(c => c.tag));
        var ui = board.battleInterfaceInstance.transform;
        Assert.Equal("Cambiar personaje", TextAt(ui, "MonologueBubble/Text"));

        Engine.Step(180);
        Assert.True(board.tutorialPause);
        Press(KeyCode.Return, 60);
        Assert.False(board.tutorialPause);
        Assert.Equal("Turno 0/2", TextAt(ui, "TutorialObjectives").Trim());
        for (int i = 0; i < 20 && State == FSM.State.Battle && !board.GCP.victory; i++) Press(KeyCode.J, 40);
        StepUntil(() => State == FSM.State.NodeWorld, 900);
        Settle();
        Assert.Equal(new[] { "Galina", "", "" }, GameInfo.current.currentParty.partyMembers);
        Assert.Equal("Node_0_1", Here.name);
        AssertNoErrors();
    }

    // A conversation's EquipWeapon puts on the party member the weapon of that index in the game's list of its weapons:
    // Galina, who starts with her sickle, takes the moon sickle.
    [Fact]
    public void EquipWeaponArmsThePartyMemberFromItsWeaponList()
    {
        NewGame(Ruins());
        var galina = StatsGameObject.current.galinaStats;
        Assert.Same(Item<WeaponItemData>("Weapons/GalinaSickle"), galina.equipedWeapon);
        Run("EquipWeapon%Galina%1");
        Assert.Same(Item<WeaponItemData>("Weapons/GalinaSickleMoon"), galina.equipedWeapon);
        AssertNoErrors();
    }

    // The battle tutorial's AddWeapon gives the Stalos it spawned the tutorial weapon of his list of weapons.
    [Fact]
    public void TutorialAddWeaponArmsStalos()
    {
        UnityEngine.Random.InitState(3);
        const string script = "Spawn(\"Stalos\", 1, 2)\nAddWeapon(\"Stalos\", \"MorgenoTutorial\")\nWaitTime(100)";
        NewGame(Ruins(z => z[0, 1].myEvents.Add(Asset<Event_TutorialCombat>(e => e.tutorialScript = new TextAsset(script)))));
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Battle && BoardController.currentBoard != null && BoardController.currentBoard.aggroReferences.Count > 0, 900);
        Engine.Step(5);
        var stalos = BoardController.currentBoard.aggroReferences.Find(c => c.tag == "Stalos");
        Assert.Same(Item<WeaponItemData>("Weapons/StalosSpear"), stalos.stats.equipedWeapon);
        AssertNoErrors();
    }

    // A blank line in the battle tutorial's script is passed over: the line after it runs.
    [Fact]
    public void TutorialScriptGoesOnPastABlankLine()
    {
        UnityEngine.Random.InitState(3);
        const string script = "Spawn(\"Berani\", 1, 2)\n\nSpawn(\"Gorien\", 6, 2)\nWaitTime(100)";
        NewGame(Ruins(z => z[0, 1].myEvents.Add(Asset<Event_TutorialCombat>(e => e.tutorialScript = new TextAsset(script)))));
        Press(KeyCode.Return);
        StepUntil(() => State == FSM.State.Battle && BoardController.currentBoard != null && BoardController.currentBoard.aggroReferences.Count > 0, 900);
        Engine.Step(5);
        Assert.Equal(new[] { "Berani", "Gorien" }, BoardController.currentBoard.aggroReferences.Select(c => c.tag));
        AssertNoErrors();
    }
}
