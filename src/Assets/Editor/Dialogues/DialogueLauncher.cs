/*
 * Starts one dialogue per component at most once. LaunchDialogue uses the assigned manager, or
 * GameInfo.current.dm if none is set, to start dialogueIndex.
 */
using UnityEngine;

public class DialogueLauncher : MonoBehaviour {
    public TextAsset file;
    [HideInInspector]
    public DialogueManager manager;
    [HideInInspector]
    public int dialogueIndex;
    private bool launched;

    [HideInInspector]
    public float offSet;

    public void LaunchDialogue()
    {
        if (!launched)
        {
            // The flag is set before the call and is never cleared here, so any later call does
            // nothing.
            launched = true;
            if (!manager)
                manager = GameInfo.current.dm;
            manager.StartDialogue(dialogueIndex);
        }
    }
}
