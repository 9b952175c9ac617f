// Stand-in for Steamworks.SteamAPI (Steamworks.NET): Init succeeds only when SteamStandIn.clientRunning;
// RunCallbacks delivers the callbacks queued with SteamStandIn.Post.
namespace Steamworks
{
    public static class SteamAPI
    {
        public static bool Init()
        {
            SteamStandIn.initialized = SteamStandIn.clientRunning;
            return SteamStandIn.initialized;
        }

        // The game was not started through Steam, and needs no restart.
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }

        public static void RunCallbacks() { if (SteamStandIn.initialized) SteamStandIn.RunPending(); }

        public static void Shutdown() { SteamStandIn.initialized = false; }
    }
}
