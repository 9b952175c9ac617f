// Stand-in for Steamworks.SteamClient (Steamworks.NET): keeps the warning hook (SteamStandIn.warningHook); no
// warnings are produced here.
namespace Steamworks
{
    public static class SteamClient
    {
        public static void SetWarningMessageHook(SteamAPIWarningMessageHook_t pFunction) { SteamStandIn.warningHook = pFunction; }
    }
}
