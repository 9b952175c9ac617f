/*
 * Runs the garden cutscene. Once the grounded player is inside the trigger, a copy of the other
 * party character spawns at the player and walks right to a target. The camera then eases toward
 * dunCamPosTarget while the dialogue is launched every frame. DemoEnds starts a fade to black, and
 * when the fades animator reaches cameraBlack the state machine switches to GameEnd. Update polls
 * flags that each stage hands to the next, and player is set only by the trigger, so
 * duplicateFunction and doppledMoves rely on it.
 */
using UnityEngine;
using UnityEngine.Events;

public class cutsceneGardenConversation : DialogueActions
{

    private float cooldownTalking;
    public GameObject[] piezas;                   // Array de las piezas que componen el suelo, hechas con dos sprites y su rigidbody
    public GameObject[] partesTubo;

   public BoxCollider2D myFloor;

   private DungeonCamera dunCam;
    public Transform dunCamPosTarget;

   public bool alreadyDestroyed;

   private PCDungeonMovement player;
   public float shakeAmount;
   public ParallaxObject arcos1;
   public ParallaxObject arcos2;
   public GameObject smokeParticles;
   public GameObject pp1;
   public GameObject pp2;
   public Transform posParticles1;
   public Transform posParticles2;

   private DialogueLauncher dialog;
   private bool sceneOut;
    private Animator fades;
    private bool fade;
   private bool doppled, doppledMoving, talking, destroyFloor;
   private bool replica;
   private bool goingVisible;

   

    public float cooldownDestroyFloor;

    public GameObject doppledModel;
    public GameObject stalosModel;
    public GameObject galinaModel;
     private Animator doppledAnim;
    public Transform targetDoppled;

    public bool grounded;   // is the dopple grounded?
    public bool joined;     // is the dopple joined?
    public bool active;
    private float delayTime = 10f;

   

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            player = other.GetComponent<PCDungeonMovement>();

            if (player.isGrounded)      // We have to wait until player lands due to Concrete Bridge's falldown powercord. 
            {
                replica = false;
                doppled = true;
                // The trigger is turned off once the grounded check passes, so the sequence starts
                // only once.
                GetComponent<BoxCollider2D>().enabled = false;
                active = true;
            }

           


        }
        
    }

    void Start()
     {
        dunCam = MainCameraController.mainCam.GetComponent<DungeonCamera>();
        dialog = GetComponent<DialogueLauncher>();
        // Finds the Fades child under the object named Main Camera, so both names must exist in
        // the scene.
        fades = GameObject.Find("Main Camera").transform.Find("Fades").GetComponent<Animator>();

        if(!alreadyDestroyed)
        {
            
            doppled = false;
            talking = false;
            doppledMoving = false;
            destroyFloor = false;
            goingVisible = false;
        }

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
        if(doppled)
       {

            if(!replica)
            {
            duplicateFunction();
             }

            doppled = false;

        }

        if(doppledMoving)
        {
            // After the 90° Y rotation local forward is world +x, so the copy walks right at 1
            // unit per second until it passes targetDoppled.
            doppledModel.transform.Translate(Vector3.forward * 1 * Time.deltaTime);

            if(doppledModel.transform.position.x > targetDoppled.transform.position.x)
            {
                doppledAnim.SetFloat("xVel",0);
                doppledMoving = false;
                
                talking = true;
            }
        }

        if(talking)
        {

            // Movement and camera are released while talking, and the main camera is then moved
            // directly by the next lines.
            cantPlay(false);

            Vector3 lerpPosition = new Vector3(dunCamPosTarget.position.x, dunCamPosTarget.position.y, Camera.main.transform.position.z);
            // Lerps from the DungeonCamera position by 5 × deltaTime, about 8% of the gap per
            // frame at 60 fps, keeping the main camera's current z.
            Camera.main.transform.position = Vector3.Lerp(dunCam.transform.position, lerpPosition, Time.deltaTime * 5);

            // Called on every frame while talking is set.
            dialog.LaunchDialogue();

            
            
        }

        if(sceneOut)
        {
            // The fade flag makes the trigger fire once, and the opposite fade trigger is reset so
            // it cannot compete with the fade to black.
            if(!fade)
            {
                fades.SetTrigger("fundidoANegro");
                fade = true;
                fades.ResetTrigger("fundidoDNegro");
            }
                
                // Checked each frame on layer 0 until the animator is in cameraBlack.
                if(fades.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))  
                {
                    FSM.currentState.ChangeState(FSM.State.GameEnd);
                }


            
        }

    }

    public void DemoEnds()
    {
        sceneOut = true;
    }

    void duplicateFunction()
    {
        if(doppledModel != null)
        {
            Destroy(doppledModel);
            Destroy(doppledAnim.gameObject);
        }
        replica = true;
        
        // The copy is the other character: a Galina leader spawns the Stalos model and a Stalos
        // leader spawns the Galina model.
        if(GameInfo.current.currentParty.partyMembers[0] == "Galina" && doppled)
        {
            doppledModel = Instantiate(stalosModel, player.transform.position, Quaternion.identity);
            doppledModel.transform.localEulerAngles = new Vector3(0,90,0); 

 
        }
        else if(GameInfo.current.currentParty.partyMembers[0] == "Stalos"  && doppled)
        {
            doppledModel = Instantiate(galinaModel, player.transform.position, Quaternion.identity);
           doppledModel.transform.localEulerAngles = new Vector3(0,90,0);
 

        }

        doppledMoves();
    }

    public void doppledMoves()
    {
        player.anim.SetFloat("xVel",0f);

        // Both overrides stay set while the copy walks, and the talking stage clears them.
        GameInfo.current.isMovementOverridden = true;
        GameInfo.current.isCameraOverridden = true;

        doppledAnim = doppledModel.GetComponentInChildren<Animator>();
        doppledAnim.SetFloat("xVel",0.2f);

        doppledMoving = true;
    }

    private void cantPlay(bool what)
    {
        GameInfo.current.isMovementOverridden = what;
        GameInfo.current.isCameraOverridden = what;
    }

    /// <summary>
    /// Puts the copy into its grounded animation state, turns the trigger off and arms talking with
    /// a one-second cooldownTalking.
    /// </summary>
    private void falldown()
    {
        if(doppledModel)
        {
            doppledAnim.ResetTrigger("Falling");
            doppledAnim.SetBool("Grounded", true);
            doppledAnim.SetFloat("xVel", 0);
            
            GetComponent<BoxCollider2D>().enabled = false;
        }
        // ----------------------------------------------------
        cooldownTalking = 1;            // 1 segundo
        talking = true;
    }

    /// <summary>
    /// Sets xVel 6 and restarts the walk handled in Update, using the doppledAnim cached by
    /// doppledMoves.
    /// </summary>
    private void joinParty()
    {
         doppledAnim.SetFloat("xVel",6f);

        doppledMoving = true;
    }


   
}
