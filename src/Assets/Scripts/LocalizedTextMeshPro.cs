/*
 * Does the same job as the Text-based localizer but for a TextMeshProUGUI component. LocalizeText
 * reads the component's text as a code, swaps in the matching textArray entry from InterfaceInfo
 * and stores its index and the current language. Update reapplies that entry whenever
 * InterfaceInfo.current.languaje changes. LocalizeCode is a static lookup from code to text that
 * yields an empty string for an unknown code.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class LocalizedTextMeshPro : MonoBehaviour
{
        
        /// <summary>
        /// -1 means the text was never matched, so language changes are ignored for this object.
        /// </summary>
        private int index = -1;
        public bool locCompleteText = false;
        private InterfaceInfo.Lang currentLoc;
        // Start is called before the first frame update
       public void Start()
       {
            if (locCompleteText)
            {
                LocalizeText();
            }
        
       }

        private void Update()
        {
            // Only a change of language triggers a rewrite; this relies on textArray already
            // holding the new language's strings by the time Update runs.
            if (index >= 0 && currentLoc != InterfaceInfo.current.languaje)
            {
                gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceInfo.current.textArray[index];
                currentLoc = InterfaceInfo.current.languaje;
            }
        }

        public static string LocalizeCode(string code)
        {
            string text = string.Empty;

            // Every entry is compared and nothing stops the loop early, so duplicate codes resolve
            // to the last one.
            for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++)
            {
                if (code == InterfaceInfo.current.codeArray[i])
                {
                    text = InterfaceInfo.current.textArray[i];

                }
            }
            return text;
        }

        public void LocalizeText()
        {
            string code = gameObject.GetComponent<TextMeshProUGUI>().text;

            for (int i = 0; i < InterfaceInfo.current.codeArray.Count; i++)
            {
                if (code == InterfaceInfo.current.codeArray[i])
                {
                        gameObject.GetComponent<TextMeshProUGUI>().text = InterfaceInfo.current.textArray[i];
                        currentLoc = InterfaceInfo.current.languaje;
                        index = i;

                }
            }
        }

}
