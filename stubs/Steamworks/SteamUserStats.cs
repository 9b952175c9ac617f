// Stand-in for Steamworks.SteamUserStats (Steamworks.NET): achievements kept in SteamStandIn.achievements; like the
// real API every call fails (answers false) unless SteamAPI.Init succeeded.
namespace Steamworks
{
    public static class SteamUserStats
    {
        public static bool SetAchievement(string pchName)
        {
            if (!SteamStandIn.initialized || pchName == null) return false;
            SteamStandIn.achievements[pchName] = true;
            return true;
        }

        public static bool ClearAchievement(string pchName)
        {
            if (!SteamStandIn.initialized || pchName == null) return false;
            SteamStandIn.achievements[pchName] = false;
            return true;
        }

        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = false;
            if (!SteamStandIn.initialized || pchName == null) return false;
            SteamStandIn.achievements.TryGetValue(pchName, out pbAchieved);
            return true;
        }

        /// <summary>
        /// Uploads nothing and queues no UserStatsStored_t callback, unlike Steamworks.NET, whose
        /// StoreStats sends stats and reports through one.
        /// </summary>
        public static bool StoreStats() { return SteamStandIn.initialized; }
    }
}
