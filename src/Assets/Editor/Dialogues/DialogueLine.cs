/*
 * Holds serializable data for one dialogue line: speaker, listener, text, mood, index of the next
 * node, and an optional key/value condition.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

[Serializable]
public class DialogueLine
{
    public string talkingActor;
    public string listeningActor;
    public string dialogueText;
    public string mood;
    public int nextNode;
    public string conditionKey;
    public string conditionValue;

    /// <summary>
    /// The condition fields default to empty strings; the actor, mood and nextNode fields keep
    /// their defaults (null, null, 0).
    /// </summary>
    public DialogueLine(string text, string conditionKey="", string conditionValue = "")
    {
        dialogueText = text;
        this.conditionKey = conditionKey;
        this.conditionValue = conditionValue;
    }

    /// <summary>
    /// Sets the text to empty rather than null, while the condition fields stay null.
    /// </summary>
    public DialogueLine()
    {
        dialogueText = string.Empty;
    }
}
