// Writes a party member's name, level, health and stats on the "Stats" object of the pause wheel (status and equipment).
using UnityEngine;
using UnityEngine.UI;

public class ShowStats : MonoBehaviour
{
    /// <summary>
    /// Only Galina, Stalos and Berani are handled; any other name returns without changing the
    /// screen.
    /// </summary>
    public void Show(string characterName)
    {
        CharacterStats stats;
        string nameCode;

        switch (characterName)
        {
            case "Galina":
                stats = StatsGameObject.current.galinaStats;
                nameCode = "PJ_GAL_FULL";
                break;
            case "Stalos":
                stats = StatsGameObject.current.stalosStats;
                nameCode = "PJ_STA_FULL";
                break;
            case "Berani":
                stats = StatsGameObject.current.beraniStats;
                nameCode = "PJ_BER_FULL";
                break;
            default:
                return;
        }

        transform.Find("Name&Level").Find("NameText").GetComponent<Text>().text = LocalizedText.LocalizeCode(nameCode);
        transform.Find("Name&Level").Find("LevelText").GetComponent<Text>().text = string.Empty + stats.level;
        // Health is cut to whole numbers: 45.7 of 120 shows as "45 / 120".
        transform.Find("HP").Find("Value").GetComponent<Text>().text = (int)stats.hp + " / " + (int)stats.hpMax;

        //Same order as the stat points of the screen: ATK, DEF, TCH, AIM, SPD, CRT, CON, COR, PER
        string[] values = new string[]
        {
            string.Empty + stats.tempStats.attack,
            string.Empty + stats.tempStats.defense,
            string.Empty + stats.tempStats.technique,
            string.Empty + stats.tempStats.aim,
            string.Empty + stats.tempStats.speed,
            string.Empty + stats.tempStats.critical,
            GetStrengthText(stats.defendType.blunt),
            GetStrengthText(stats.defendType.cutting),
            GetStrengthText(stats.defendType.piercing)
        };

        // Fills the children "Stat (0)" to "Stat (8)" with values[0] to values[8]; the numbers
        // shown are tempStats, which include the equipment.
        for (int i = 0; i < values.Length; i++)
        {
            transform.Find("Stat (" + i + ")").Find("Value").GetComponent<Text>().text = values[i];
        }
    }

    /// <summary>
    /// Weak and Strong have their own codes; Neutral, like any other value, shows the neutral text.
    /// </summary>
    string GetStrengthText(CharacterStats.DamageStrengths strength)
    {
        switch (strength)
        {
            case CharacterStats.DamageStrengths.Weak:
                return LocalizedText.LocalizeCode("INF_MOD_WEAK");
            case CharacterStats.DamageStrengths.Strong:
                return LocalizedText.LocalizeCode("INF_MOD_STRN");
            default:
                return LocalizedText.LocalizeCode("INF_MOD_NEUT");
        }
    }
}
