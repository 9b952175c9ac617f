// Stand-in for Steamworks.SteamClient (Steamworks.NET): no warnings are produced here, so the hook is never called.
namespace Steamworks
{
    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { }
    }
}
