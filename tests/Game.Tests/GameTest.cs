using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a fresh engine, as a new run of the program would: no objects, no singletons, static event
// listeners or static flags left by an earlier test, no Steam client, default screen and quality, saves and PlayerPrefs
// in a temporary folder.
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder for every test instance, so no test reads saves or PlayerPrefs written by
    /// another; Dispose removes it.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        Engine.Reset();
        ForgetStatics();
    }

    /// <summary>
    /// Static, so it is shared by all tests in the process: filled on the first ForgetStatics call
    /// and used to restore on every later one.
    /// </summary>
    static Dictionary<FieldInfo, object> firstValues;

    protected static void ForgetStatics()
    {
        bool first = firstValues == null;
        if (first) firstValues = new Dictionary<FieldInfo, object>();
        foreach (var type in typeof(FSM).Assembly.GetTypes())
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                // Constants and readonly fields cannot be set, and fields of open generic types
                // cannot be read or written.
                if (f.IsLiteral || f.IsInitOnly || type.ContainsGenericParameters) continue;
                // Delegates (static events) and engine objects are cleared to null on every call;
                // other reference-typed statics are left as they are.
                if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(UnityEngine.Object).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
                else if (!f.FieldType.IsValueType && f.FieldType != typeof(string)) continue;
                else if (first) firstValues[f] = f.GetValue(null);
                else f.SetValue(null, firstValues[f]);
            }
        Steamworks.SteamStandIn.clientRunning = false;
        Steamworks.SteamStandIn.installedDlcs.Clear();
        Steamworks.SteamStandIn.achievements.Clear();
        UnityEngine.QualitySettings.SetQualityLevel(5);
        UnityEngine.Screen.SetResolution(1920, 1080, true);
    }

    public virtual void Dispose()
    {
        Engine.Reset();
        // Directory.Delete throws an IOException, DirectoryNotFoundException included, when the
        // folder was never created or a file is still open; teardown goes on regardless.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
