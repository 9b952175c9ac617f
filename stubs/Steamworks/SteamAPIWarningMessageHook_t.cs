// Stand-in for Steamworks.SteamAPIWarningMessageHook_t (Steamworks.NET): the warning-hook delegate.
namespace Steamworks
{
    public delegate void SteamAPIWarningMessageHook_t(int nSeverity, System.Text.StringBuilder pchDebugText);
}
