using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The start: the persistent root from Resources (player's own Boot), FSM in the start state, the title screen's first input.
public class BootTests : TestWorld
{
    // Every persistent object is created, every Awake runs before FSM.Start enters the start state, which asks for the title
    // scene (missing here, as a scene not in the build), and the boot chain's scene load ends with the language set (the one
    // chosen in an earlier run).
    [Fact]
    public void BootEntersTheStartStateAndAsksForTheTitleScene()
    {
        // The language chosen in an earlier run; boot must read it back (3 below, with Spanish
        // text for MN_OK).
        PlayerPrefs.SetInt("languajeSet", 3);
        Boot();

        Assert.IsType<GameStateStartGame>(FSM.currentState.activeState);
        Assert.Equal(FSM.State.Start, State);
        Assert.True(FSM.currentState.started);
        Assert.All(FSM.currentState.screen, s => Assert.False(s.activeSelf));
        Assert.NotNull(GameInfo.current);
        Assert.NotNull(InputController.current);
        Assert.NotNull(MainCameraController.mainCam);
        foreach (var name in Program.PersistentRoot)
            Assert.True(name == "SteamManager" ? !SteamManager.Initialized : GameObject.Find(name) != null, name);
        Assert.Equal(GameInfo.GameState.PressStart, GameInfo.current.gameState);
        Assert.Equal(100f, StatsGameObject.current.galinaStats.hp);
        Assert.Same(StatsGameObject.current.stalosStats, GameInfo.current.stalos);
        Assert.True(AudioController.current.musicAudio[0].isPlaying);
        Assert.NotNull(AudioBattle.baudio.resurrectAlly_sfx);
        Assert.True(SceneController.scene.sceneLoaded);
        Assert.Equal(1, GameInfo.current.index);
        Assert.Equal(3, FSM.currentState.GetComponent<GameStateStartGame>().selectedLanguage);
        Assert.Equal("Aceptar", LocalizedText.LocalizeCode("MN_OK"));
        // The missing title scene must be the only problem logged; any other line that is not a
        // Log fails the test.
        var problems = log.FindAll(l => !l.StartsWith("Log"));
        Assert.StartsWith("Error: Scene 'PressStart' couldn't be loaded", Assert.Single(problems));
    }

    // On the title scene any key opens the main menu on "new game"; Down moves the cursor to "load game", Up back; new game
    // fades to black, then enters the world state and asks for the start zone.
    [Fact]
    public void AnyKeyOnTheTitleOpensTheMainMenuAndNewGameGoesToTheStartZone()
    {
        // With the title scene registered, boot reaches the title screen instead of logging its
        // load error.
        Engine.RegisterScene("PressStart", TitleScene);
        Boot(2);
        var title = FSM.currentState.GetComponent<GameStateStartGame>();
        Assert.False(title.startMenu);
        Assert.False(title.buttons[0].activeSelf);

        Press(KeyCode.Space, 1);
        Assert.True(title.startMenu);
        Assert.False(title.any.activeSelf);
        Assert.True(title.buttons[4].activeSelf);
        Assert.False(title.buttons[5].activeSelf);

        Engine.Step(10);
        Assert.Equal(LocalizedText.LocalizeCode("MN_OK"), TextAt(title.buttons[0].transform.parent.parent, "Helpers/Image (0)/Text"));
        Press(KeyCode.DownArrow, 2);
        Assert.Equal(1, title.index);
        Assert.True(title.cursors[1].activeSelf);
        Assert.False(title.cursors[0].activeSelf);

        Engine.Step(10);
        Press(KeyCode.UpArrow, 10);
        Press(KeyCode.Return, 10);
        // Return on new game keeps the start state while the screen fades to black; the world
        // state follows within 60 frames.
        Assert.Equal((0, FSM.State.Start), (title.index, State));
        Assert.True(title.fades.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"));
        Engine.Step(60);
        Assert.Equal(FSM.State.NodeWorld, State);
        // -1 marks a new game rather than a loaded file.
        Assert.Equal(-1, GameInfo.current.loadFile);
        // The start zone's scene is not registered, so its load error is expected; exceptions are
        // not.
        Assert.Contains(log, l => l.StartsWith("Error: Scene 'EntradaRuinosa' couldn't be loaded"));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }
}
