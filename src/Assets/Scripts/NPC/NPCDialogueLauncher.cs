/*
 * Activatable object whose Activate override does nothing when called.
 */
using UnityEngine;

public class NPCDialogueLauncher : ActivableObject
{
    DialogueManager manager;
    DialogueLauncher thisLauncher;
    public float heightOffset;

    public override void Activate()
    {
    }
}
