/*
 * Launches the inherited dialogue when an object tagged "Player" enters this trigger, unless the
 * global manager reports a dialogue already running.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DialogueLauncherProximity : DialogueLauncher {

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            manager = GameInfo.current.dm;
            if (!manager.dialogueOnCourse)
            {
                LaunchDialogue();
            }

        }
    }
}
