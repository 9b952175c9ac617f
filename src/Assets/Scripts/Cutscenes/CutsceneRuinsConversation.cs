/*
 * Runs a cutscene in which the Dopple-tagged object lands, waits a second and opens a dialogue
 * while movement and camera are overridden. The trigger sets active, and after that Update polls
 * the player's grounded state, a talking timer and a movement flag each frame. The Dopple is found
 * by tag on entry, or in any Update where the reference is missing. A later stage walks it to the
 * player, destroys it and releases control.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutsceneRuinsConversation : DialogueActions
{
    public DungeonCamera dunCam;
    public PCDungeonMovement player;

    private float cooldownTalking;

    

    public bool grounded;   // is the dopple grounded?
    public bool joined;     // is the dopple joined?
    public bool talking;
    public bool active;

    public bool doppledMoving;
    
    
    
     public GameObject doppledModel;
    public Animator doppledAnim;


    private DialogueLauncher dialog;

    
    

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            
           
            player = other.gameObject.GetComponent<PCDungeonMovement>();
            doppledModel = GameObject.FindWithTag("Dopple");
            if(doppledModel)
            {
            doppledAnim = doppledModel.GetComponent<Animator>();

            }
            
        }

        // This runs for any collider, not only the player, so the first thing to enter turns the
        // trigger off and starts the sequence.
        GetComponent<BoxCollider2D>().enabled = false;
        active = true;
        
        
    }

    void Start()
    {
       
        dunCam = Camera.main.GetComponent<DungeonCamera>();

        dialog = GetComponent<DialogueLauncher>();

        // Any Game Object with the tag "Player" should be the scene's player.
        player = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
            
       
        // ------> DOCUMENT VALUES INITIALIZATION -----
        grounded = false;     // is the dopple grounded?
        joined = false;     // is the dopple joined?
        talking = false;
        doppledMoving = false;
        active = false;
        // -------------------------------------------
    }
    
    
    void Update()
    {
        // The Dopple may appear after Start, so the lookup is retried each frame until it is
        // found.
        if(doppledModel == null)
        {
             doppledModel = GameObject.FindWithTag("Dopple");
            if(doppledModel)
            {
            doppledAnim = doppledModel.GetComponent<Animator>();

            }
        }
        if(active)
        {
            // Once the player is grounded, falldown starts a one-second wait before the dialogue.
            if(player.isGrounded && !talking)
            {

            falldown();
            
            }

            // After the wait, both overrides are set and LaunchDialogue is called every frame
            // while talking stays set.
            if(cooldownTalking < 0 && talking)
            {
                    cantPlay(true);
                    dialog.LaunchDialogue();
            }  

            else
            {
                // This branch also runs while talking is false, so the timer keeps dropping until
                // falldown sets it to 1.
                cooldownTalking -= Time.deltaTime;
            }

            if(doppledMoving)
            {
                
                // Moves the model 6 units per second along its local forward.
                doppledModel.transform.Translate(Vector3.forward * 6 * Time.deltaTime);

                // Within half a unit of the player, the model is destroyed, control and camera are
                // returned and StopAction ends the action.
                if(Vector3.Distance(doppledModel.transform.position, player.transform.position)  < 0.5 )
                {
                    doppledAnim.SetFloat("xVel",0);
                    doppledMoving = false;
                    Destroy(doppledModel.gameObject);
                    cantPlay(false);
                    StopAction();
                }
            }
        }
    }

    private void cantPlay(bool what)
    {
        GameInfo.current.isMovementOverridden = what;
        GameInfo.current.isCameraOverridden = what;
    }

    private void falldown()
    {
        if(doppledModel)
        {
            doppledAnim.SetBool("Grounded", true);
            doppledAnim.SetFloat("xVel", 0);
            
        }
        // ----------------------------------------------------
        cooldownTalking = 1;            // 1 segundo
        talking = true;
    }

    /// <summary>
    /// Sets xVel 6 and starts the move handled in Update, but only when a Dopple model exists.
    /// </summary>
    private void joinParty()
    {
        
        if(doppledModel)
        {
             doppledAnim = doppledModel.GetComponent<Animator>();
             doppledAnim.SetFloat("xVel",6f);

        doppledMoving = true;
        }

       
            

    }

    
}
