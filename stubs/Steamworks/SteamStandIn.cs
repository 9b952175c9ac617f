// Stand-in control panel for the Steamworks.NET stand-in (not a Steamworks type): the Steam client is not running
// here; tests set these fields to play a running client, owned DLCs or pending callbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamStandIn
    {
        // Whether a Steam client is running (SteamAPI.Init answers this).
        public static bool clientRunning = false;
        // App ids of the DLCs the user owns and has installed.
        public static HashSet<uint> installedDlcs = new HashSet<uint>();
        // Achievements by API name: true = unlocked. Kept in memory only.
        public static Dictionary<string, bool> achievements = new Dictionary<string, bool>();

        // True between a successful SteamAPI.Init and SteamAPI.Shutdown.
        internal static bool initialized;

        static readonly List<Action> pending = new List<Action>();

        // Queues a callback as the Steam client would; it reaches the Callback<T> handlers at the next SteamAPI.RunCallbacks.
        public static void Post<T>(T param) { lock (pending) pending.Add(() => Callback<T>.Dispatch(param)); }

        internal static void RunPending()
        {
            Action[] now;
            lock (pending) { now = pending.ToArray(); pending.Clear(); }
            foreach (Action a in now) a();
        }
    }
}
