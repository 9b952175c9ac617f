using UnityEngine;

public class EntranceActions : MonoBehaviour
{
    public PCDungeonMovement player;
    public Animator fades;
    public float fadeTime;

    public DialogueLauncher launcher;
    private bool launched;
    
    // Start is called before the first frame update
    void Start()
    {
        fades.SetTrigger("BlackStart");
    }

    // Update is called once per frame
    void Update()
    {
        // Keeps counting below zero after the launch; only the launched flag stops a repeat.
        fadeTime -= Time.deltaTime;
        
        if(fadeTime < 0 && !launched)
        {
            fades.SetTrigger("fundidoDNegro");
            // Starts the fade-back trigger and the dialogue in the same frame, and movement is
            // released with them.
            launcher.LaunchDialogue();
            GameInfo.current.isMovementOverridden = false;
            launched = true;
        }
    }
}
