/*
 * Drives an HP bar image from the stats of the character named by this GameObject's tag, setting
 * the fill once in Start and then the fill and colour every frame.
 */
using UnityEngine.UI;
using UnityEngine;

public class HPBars : MonoBehaviour {

    public Image thisBar;
    public string thisCharacter;
    public CharacterStats thisStats;

    void Start () {
        thisBar = GetComponent<Image>();
        thisCharacter = tag;
        switch (thisCharacter)
        {
            case "Galina":
                thisStats = StatsGameObject.current.galinaStats;
                break;
            case "Stalos":
                thisStats = StatsGameObject.current.stalosStats;
                break;
            case "Berani":
                thisStats = StatsGameObject.current.beraniStats;
                break;
        }
        thisBar.fillAmount = thisStats.hp / thisStats.hpMax;
    }
	
	void Update () {
        thisBar.fillAmount = thisStats.hp / thisStats.hpMax;
        // The colour comes from BattleInterface_Variables on the shared
        // ArtisticVariablesController object, given the current and maximum HP.
        thisBar.color = ArtisticVariablesController.current.GetComponent<BattleInterface_Variables>().barColor(thisStats.hp, thisStats.hpMax);
    }
}
