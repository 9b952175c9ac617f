// Stand-in for Steamworks.SteamUtils (Steamworks.NET): answers the UI language set in SteamStandIn.uiLanguage.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage() { return SteamStandIn.uiLanguage; }
    }
}
