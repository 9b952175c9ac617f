/*
 * Unlocks or clears a Steam achievement by ID. Each call first reads the achievement's current
 * state into achievementUnlocked, so unlocking skips an achievement already set and clearing
 * happens only for one that is set.
 */
using UnityEngine;
using Steamworks;

public class SteamAchievements : MonoBehaviour
{
    protected bool achievementUnlocked = false;

    public void UnlockSteamAchievement(string id)
    {
        GetAchievementStatus(id);
        if (!achievementUnlocked)
        {
            Debug.Log("Logro desbloqueado: " + id);
            SteamUserStats.SetAchievement(id);
            SteamUserStats.StoreStats();
        }
        else Debug.Log("El logro ya estaba desbloqueado: " + id);
    }

    public void LockSteamAchievement(string id)
    {
        GetAchievementStatus(id);
        if (achievementUnlocked)
        {
            SteamUserStats.ClearAchievement(id);
        }
    }

    private void GetAchievementStatus(string id)
    {
        SteamUserStats.GetAchievement(id, out achievementUnlocked);
    }
}
