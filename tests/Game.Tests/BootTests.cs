using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// The start: the persistent root from Resources (player's own Boot), FSM in the start state, the title screen's first input.
public class BootTests : GameTest
{
    readonly List<string> log = new List<string>();

    public BootTests() { Application.logMessageReceived += Log; }

    void Log(string text, string trace, LogType type) { log.Add(type + ": " + text); }

    public override void Dispose()
    {
        Application.logMessageReceived -= Log;
        base.Dispose();
    }

    // Every persistent object is created, every Awake runs before FSM.Start enters the start state, which asks for the title
    // scene (missing here, as a scene not in the build), and the boot chain's scene load ends with the language set (the one
    // chosen in an earlier run).
    [Fact]
    public void BootEntersTheStartStateAndAsksForTheTitleScene()
    {
        PlayerPrefs.SetInt("languajeSet", 3);
        Program.Boot();
        Engine.Step();

        Assert.IsType<GameStateStartGame>(FSM.currentState.activeState);
        Assert.Equal(FSM.State.Start, FSM.currentState.current);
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
        var problems = log.FindAll(l => !l.StartsWith("Log"));
        Assert.StartsWith("Error: Scene 'PressStart' couldn't be loaded", Assert.Single(problems));
    }

    // The title scene as it holds what GameStateStartGame.GetButtons looks up.
    static void PressStartScene()
    {
        GameObject Add(string name, Transform parent, params System.Type[] types)
        {
            var go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent);
            return go;
        }
        var canvas = Add("Canvas", null, typeof(Canvas)).transform;
        Add("MenuStart", canvas);
        Add("BackgroundImage", canvas, typeof(Image));
        Add("Comenzar", canvas, typeof(Animator));
        var helpers = Add("Helpers", canvas).transform;
        for (int i = 0; i < 2; i++) Add("Text", Add("Image (" + i + ")", helpers, typeof(Image)).transform, typeof(Text));
        var menus = new Dictionary<string, string[]>
        {
            { "MenuPpal", new[] { "NewGame", "LoadGame", "Options", "Options2", "Quit" } },
            { "MenuLang", new[] { "LangSelector", "VideoSelector", "SubtitlesSelector", "Lang", "Video", "Subtitles" } },
        };
        foreach (var menu in menus)
        {
            var m = Add(menu.Key, canvas).transform;
            foreach (var b in menu.Value)
            {
                var button = Add(b, m, typeof(Animator), typeof(Text)).transform;
                Add("Cursor", button, typeof(Image));
                Add("Line", button, typeof(Image));
            }
        }
    }

    // On the title scene any key opens the main menu on "new game"; Down moves the cursor to "load game", Up back; new game
    // fades to black, then enters the world state and asks for the start zone.
    [Fact]
    public void AnyKeyOnTheTitleOpensTheMainMenuAndNewGameGoesToTheStartZone()
    {
        Engine.RegisterScene("PressStart", PressStartScene);
        Program.Boot();
        Engine.Step(2);
        var title = FSM.currentState.GetComponent<GameStateStartGame>();
        Assert.False(title.startMenu);
        Assert.False(title.buttons[0].activeSelf);

        InputFeed.Press(KeyCode.Space);
        Engine.Step();
        Assert.True(title.startMenu);
        Assert.False(title.any.activeSelf);
        Assert.True(title.buttons[4].activeSelf);
        Assert.False(title.buttons[5].activeSelf);

        Engine.Step(10);
        Assert.Equal(LocalizedText.LocalizeCode("MN_OK"), title.buttons[0].transform.parent.parent.Find("Helpers/Image (0)/Text").GetComponent<Text>().text);
        InputFeed.Press(KeyCode.DownArrow);
        Engine.Step(2);
        Assert.Equal(1, title.index);
        Assert.True(title.cursors[1].activeSelf);
        Assert.False(title.cursors[0].activeSelf);

        Engine.Step(10);
        InputFeed.Press(KeyCode.UpArrow);
        Engine.Step(10);
        InputFeed.Press(KeyCode.Return);
        Engine.Step(10);
        Assert.Equal((0, FSM.State.Start), (title.index, FSM.currentState.current));
        Assert.True(title.fades.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"));
        Engine.Step(60);
        Assert.Equal(FSM.State.NodeWorld, FSM.currentState.current);
        Assert.Equal(-1, GameInfo.current.loadFile);
        Assert.Contains(log, l => l.StartsWith("Error: Scene 'EntradaRuinosa' couldn't be loaded"));
        Assert.DoesNotContain(log, l => l.StartsWith("Exception"));
    }
}
