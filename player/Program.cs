// The start: does the engine's part of opening the game. It creates the persistent objects of the first scene from their
// Resources assets (every Awake before any Start), then runs frames, reading standard input: a line of key names presses
// them for one frame, a number waits that many frames. It ends when input ends or the game quits.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

public static class Program
{
    // The objects of the first scene, by the names ResetGame looks them up with.
    public static readonly string[] PersistentRoot =
    {
        "GameMaster", "GameInfo", "GameStats", "Interface", "GeneralVariables", "GameAudio", "CameraSystem",
        "SceneController", "NodeEventController", "InputController", "SteamManager"
    };

    public static void Boot()
    {
        Engine.BuildScene(() =>
        {
            foreach (var name in PersistentRoot)
            {
                var prefab = Resources.Load(name);
                if (prefab == null) { Debug.LogError("Missing Resources asset '" + name + "'"); continue; }
                UnityEngine.Object.Instantiate(prefab).name = name;
            }
        });
    }

    public static void Run(TextReader input)
    {
        string line;
        while (!Engine.quitRequested && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) { Engine.Step(); continue; }
            if (int.TryParse(line, out int frames)) { Engine.Step(Math.Max(frames, 0)); continue; }
            foreach (var key in line.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries))
                if (!InputFeed.PressByName(key)) Debug.LogWarning("Unknown key '" + key + "'");
            Engine.Step();
        }
    }

    public static int Main(string[] args)
    {
        Boot();
        Run(Console.In);
        return 0;
    }
}
