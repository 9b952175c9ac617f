/*
 * Refreshes a UI bar each frame for the character named by this object's tag. For Stalos it shows
 * echo over the temporary echoMax on the Image and a percent in the sibling TechValue text. For
 * Galina it writes ally synchrony levels and amounts into sibling slots Slot (0) and Slot (1) from
 * Galina's controller, which is found lazily on the board. Berani gets stats but no display.
 */
using UnityEngine;
using UnityEngine.UI;

public class TechBars : MonoBehaviour {
    public Image thisBar;
    public string thisCharacter;
    public CharacterStats thisStats;
    public float Fill;

    private GalinaController gController;

    void Start () {
        thisBar = GetComponent<Image>();
        thisCharacter = this.tag;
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
        refreshBar();
    }

	void Update () {
        refreshBar();
    }

    private void refreshBar()
    {
        switch (thisCharacter)
        {
            case "Galina":
                // The controller is searched for four parents up under Board/Galina each frame
                // until it is found; the slots fill starting the frame after.
                if (gController != null)
                {
                    if (gController.allySyncLevel != null && gController.allySyncLevel.Length > 0)
                    {
                        transform.parent.Find("Slot (0)").Find("Counter").GetComponent<Text>().text = gController.allySyncLevel[0].ToString();
                        transform.parent.Find("Slot (1)").Find("Counter").GetComponent<Text>().text = gController.allySyncLevel[1].ToString();

                    }
                    if (gController.allySyncCurrentAmount != null && gController.allySyncCurrentAmount.Length > 0)
                    {
                        // Amounts are percentages, so 75 fills a slot to 0.75.
                        transform.parent.Find("Slot (0)").GetComponent<Image>().fillAmount = gController.allySyncCurrentAmount[0] / 100f;
                        transform.parent.Find("Slot (1)").GetComponent<Image>().fillAmount = gController.allySyncCurrentAmount[1] / 100f;
                    }
                }else if (transform.parent.parent.parent.parent.Find("Board") !=null && transform.parent.parent.parent.parent.Find("Board").Find("Galina") != null)
                {
                    gController = transform.parent.parent.parent.parent.Find("Board").Find("Galina").GetComponent<GalinaController>();
                }
                break;
            case "Stalos":
                Fill = ((float)thisStats.echo / (float)thisStats.tempStats.echoMax);
                thisBar.fillAmount = Fill;
                // The percent is truncated, so a fill of 0.456 shows 45.
                transform.parent.Find("TechValue").GetComponent<Text>().text = ((int)(Fill*100)).ToString();
                break;
        }
    }
}
