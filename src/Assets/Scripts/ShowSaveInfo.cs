/*
 * Fills one save-slot panel from the save numbered saveFileIndex. Start calls LoadInfo, which
 * deserializes the .dat file with BinaryFormatter and the SaveBinder when it exists, then takes
 * play time, location and three party names from the GameInfo pack. LoadInfo then calls ShowInfo
 * in both cases. ShowInfo toggles child objects under Background by saveExists: with a save it
 * fills the text fields, loads the matching screenshot PNG and picks a portrait for each party
 * member, and without one it hides them and shows a localized no-saves message.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

public class ShowSaveInfo : MonoBehaviour {

    /// <summary>
    /// Picks the files read, for example 2 reads Saves/savedGame2.dat and Saves/savedGameStr2.png.
    /// </summary>
    public int saveFileIndex;

    public string time;

    public string location;

    public string[] party;

    public int[] level;   

    Text timeDisplay;
    
    public Image[] partyDisplay;

    public Text[] levelDisplay;

    public Image screenshotDisplay; 
    Sprite capturedImage;

    Text locationDisplay;

    public bool saveExists; 

    /// <summary>
    /// ShowInfo reads index 0 for Galina, 1 for Stalos and 2 for Berani, so the list needs at least
    /// three sprites.
    /// </summary>
    public List<Sprite> characterIcons = new List<Sprite>();  
	
	void Start () {
        LoadInfo(saveFileIndex);
    }
	
	public void LoadInfo(int fileNumber)
    {
		if (File.Exists(Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat"))
        {            
            saveExists = true;
            var bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new GameInfo.SaveBinder();
            var file = File.Open(Application.persistentDataPath + "/Saves/savedGame" + fileNumber + ".dat", FileMode.Open);
            SaveDataStrings data = (SaveDataStrings)bf.Deserialize(file);
            file.Close();

            SaveDataStrings.DataPack pack = data.GetDataPack("GameInfo");

            // A fresh array on each load, so if the pack has no Party entry all three names stay
            // null and every frame is hidden.
            party = new string[3];
            // The first string of each entry is a key and the rest are values; PlayTime with 2, 05
            // and 41 gives time 2:05:41, and unmatched keys are skipped.
            for (int i = 0; i < pack.datalist.Count; i++)
            {
                if (pack.datalist[i].datalist[0] == "PlayTime")
                {
                    time = pack.datalist[i].datalist[1] + ":" + pack.datalist[i].datalist[2] + ":" + pack.datalist[i].datalist[3];
                }

                if (pack.datalist[i].datalist[0] == "DungeonSceneName")
                {
                    location = pack.datalist[i].datalist[1];
                }

                if (pack.datalist[i].datalist[0] == "Party")
                {
                    party[0] = pack.datalist[i].datalist[1];
                    party[1] = pack.datalist[i].datalist[2];
                    party[2] = pack.datalist[i].datalist[3];
                }
                               
            }

            capturedImage = Resources.Load<Sprite>("capture");
        }
        else
            saveExists = false;

        // Called in both branches so the panel always matches saveExists.
        ShowInfo();
    }

    void ShowInfo()
    {
        if (saveExists)
        {
            base.transform.Find("Background").Find("TimeDisplay").gameObject.SetActive(true);
            base.transform.Find("Background").Find("LocationDisplay").gameObject.SetActive(true);
            base.transform.Find("Background").Find("ScreenshotDisplay").gameObject.SetActive(true);
            // Turn doubles as the message text: it is cleared when a save exists and set to the
            // localized MM_NOSAVEDGAMES text otherwise.
            base.transform.Find("Background").Find("Turn").GetComponent<Text>().text = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                base.transform.Find("Background").Find("Party").Find("Frame" + i).gameObject.SetActive(true);
            }

            timeDisplay = base.transform.Find("Background").Find("TimeDisplay").GetComponent<Text>();
            timeDisplay.text = time;

            locationDisplay = base.transform.Find("Background").Find("LocationDisplay").GetComponent<Text>();
            locationDisplay.text = location;

            screenshotDisplay = base.transform.Find("Background").Find("ScreenshotDisplay").GetComponent<Image>();

            // The screenshot path is built from saveFileIndex, not from LoadInfo's fileNumber
            // argument.
            string path = "file:///" + Application.persistentDataPath + "/Saves/savedGameStr" + saveFileIndex + ".png";

            Texture2D texture2d = new Texture2D(384, 216);
            using (WWW www = new WWW(path))
            {
                www.LoadImageIntoTexture(texture2d);
            }
            // Cuts the sprite from the texture's full width and height after loading, with its
            // pivot at the centre and 100 pixels per unit.
            capturedImage = Sprite.Create(texture2d, new Rect(0.0f, 0.0f, texture2d.width, texture2d.height), new Vector2(0.5f, 0.5f), 100.0f);
            screenshotDisplay.sprite = capturedImage;
            
            partyDisplay = new Image[3];
            levelDisplay = new Text[3];
            for (int i = 0; i < 3; i++)
            {
                partyDisplay[i] = base.transform.Find("Background").Find("Party").Find("Frame" + i).Find("CharacterImage").GetComponent<Image>();
                // Names must match exactly, including case; a null or unknown name hides that
                // frame instead.
                if (party[i] == "Galina")
                {
                    partyDisplay[i].sprite = characterIcons[0];
                }
                else if (party[i] == "Stalos")
                {
                    partyDisplay[i].sprite = characterIcons[1];
                }
                else if (party[i] == "Berani")
                {
                    partyDisplay[i].sprite = characterIcons[2];
                }
                else
                {
                    base.transform.Find("Background").Find("Party").Find("Frame" + i).gameObject.SetActive(false);
                }
            }
            
        }
        else
        {
            base.transform.Find("Background").Find("TimeDisplay").gameObject.SetActive(false);
            base.transform.Find("Background").Find("LocationDisplay").gameObject.SetActive(false);
            base.transform.Find("Background").Find("ScreenshotDisplay").gameObject.SetActive(false);
            base.transform.Find("Background").Find("Turn").GetComponent<Text>().text = LocalizedText.LocalizeCode("MM_NOSAVEDGAMES");
            for (int i = 0; i < 3; i++)
            {
                base.transform.Find("Background").Find("Party").Find("Frame" + i).gameObject.SetActive(false);
            }
        }
    }
}
