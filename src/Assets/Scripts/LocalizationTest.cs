/*
 * Loads a CSV grid of menu text and keeps textArray filled with the column for the chosen
 * language. The CSV is parsed again whenever the inspector's languaje value differs from the last
 * one applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizationTest : MonoBehaviour
{
        public TextAsset csv;
        public Lang languaje;
        private Lang currentLang;

        public string[,] menuText;

        public string[] textArray;

        public enum Lang { Spanish, English, Japanese};
    // Start is called before the first frame update
    void Start()
    {
            SetLang();
    }

    // Update is called once per frame
    void Update()
    {
            if (languaje != currentLang)
            {
                SetLang();
            }
    }


        void SetLang()
        {
            currentLang = languaje;
            menuText = CSVReader.SplitCsvGrid(csv.text);

            
            textArray = new string[menuText.GetLength(1)];

            // The grid is indexed [column, row], and column 0 is skipped, so for example English
            // (value 1) reads column 2 for every row.
            int column = (int)languaje + 1;

            for(int i = 0; i < textArray.Length; i++)
            {
                textArray[i] = menuText[column, i];
            }
        }
}
