// Stand-in for Steamworks.SteamUtils (Steamworks.NET): the Steam UI language is English.
namespace Steamworks
{
    public static class SteamUtils
    {
        public static string GetSteamUILanguage() { return "english"; }
    }
}
