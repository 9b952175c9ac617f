// Stand-in for Steamworks.SteamApps (Steamworks.NET): a DLC is installed when its id is in SteamStandIn.installedDlcs
// and the API is initialized.
namespace Steamworks
{
    public static class SteamApps
    {
        public static bool BIsDlcInstalled(AppId_t appID)
        {
            // Before Init this stub answers false, whereas Steamworks.NET throws when the API is
            // not initialized.
            return SteamStandIn.initialized && SteamStandIn.installedDlcs.Contains(appID.m_AppId);
        }
    }
}
