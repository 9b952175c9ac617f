/*
 * Asset holding tutorial dialogue lines, each with a speaker plus Spanish, English and Japanese
 * text; lightDialogue defaults to true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TutorialDialogue : ScriptableObject
{
    [System.Serializable]
	public struct TutorialDialogueLine
	{
		public string talker;
        [TextArea (3, 10)]
		public string textSPA;
        [TextArea (3, 10)]
        public string textENG;
        [TextArea (3, 10)]
        public string textJAP;
    }
    public List<TutorialDialogueLine> lines;
    public bool lightDialogue = true;

}
