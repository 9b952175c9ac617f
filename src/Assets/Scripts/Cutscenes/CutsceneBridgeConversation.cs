/*
 * Runs a bridge cutscene. When the player enters the trigger, a copy of the other party character
 * spawns at the player, walks right to a target, turns and keeps a dialogue open. Once initFalling
 * sets destroyFloor, a timed collapse shakes the camera and drops the floor. Update polls the
 * private stage flags every frame, and each stage clears its own flag and sets the next. Movement
 * is overridden on entry, released while talking and overridden again during the collapse. The
 * collapse reads doppledModel and doppledAnim, so it relies on duplicateFunction having run first.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutsceneBridgeConversation : DialogueActions
{



    public GameObject[] piezas;                   // Array de las piezas que componen el suelo, hechas con dos sprites y su rigidbody
    public GameObject[] partesTubo;

   public BoxCollider2D myFloor;

   private DungeonCamera dunCam;

   /// <summary>
   /// Start resets the stage flags only when this is false, and fallingFunction skips the shake and
   /// crouch when it is true.
   /// </summary>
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
   private bool doppled, doppledMoving, talking, destroyFloor;
   private bool replica;
   private bool goingVisible;

    public float cooldownDestroyFloor;

    public GameObject doppledModel;
    public GameObject stalosModel;
    public GameObject galinaModel;
     private Animator doppledAnim;
    public Transform targetDoppled;

   

    

   
   
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "Player")
        {
            replica = false;
            // Clearing replica makes the next Update spawn a fresh copy, and that Update consumes
            // the doppled flag in the same frame.
            doppled = true;
            
            GameInfo.current.isMovementOverridden = true;
           

        }
        
    }

     void Start()
     {
        dunCam = MainCameraController.mainCam.GetComponent<DungeonCamera>();
        player = GameObject.FindWithTag("Player").GetComponent<PCDungeonMovement>();
        dialog = GetComponent<DialogueLauncher>();

        if(!alreadyDestroyed)
        {
            
            doppled = false;
            talking = false;
            doppledMoving = false;
            destroyFloor = false;
            goingVisible = false;
        }
        
     }

    void Update()
    {
        if(doppled)
       {

            if(!replica)
            {
            duplicateFunction();
             }

            // Cleared right away, so one trigger entry spawns at most one copy.
            doppled = false;

       }
       if(doppledMoving)
       {
            // The copy was rotated 90° about Y, so its local forward is world +x, and at 3 units
            // per second it walks right until it passes targetDoppled.
            doppledModel.transform.Translate(Vector3.forward * 3 * Time.deltaTime);

            if(doppledModel.transform.position.x > targetDoppled.transform.position.x)
            {
                 // Rotating to -90° turns the copy to face back along -x, toward where it came
                 // from, before the dialogue starts.
                 doppledModel.transform.localEulerAngles = new Vector3(0,-90,0);
                 
                doppledAnim.SetFloat("xVel",0);
                doppledMoving = false;
                
                talking = true;

            }
       }
       if(talking)
       {
           // LaunchDialogue is called on every frame while talking stays set, and initFalling is
           // what clears it.
           dialog.LaunchDialogue();

            GameInfo.current.isMovementOverridden = false;
       }

        if(destroyFloor)
        {
            GameInfo.current.isMovementOverridden = true;
            // Runs every frame until the countdown ends and fallingFunction clears destroyFloor.
            fallingFunction();
        }

        if(goingVisible)
        {
                // Raises the pipe parts' alpha each frame until this component is destroyed.
                alphaPieces();
        }
    }

    void duplicateFunction()
    {
        if(doppledModel != null)
        {
            Destroy(doppledModel);
            Destroy(doppledAnim.gameObject);
        }
        replica = true;
        
        // The copy is the opposite of the party leader: a Galina leader spawns the Stalos model
        // and a Stalos leader spawns the Galina model.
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
        // The Animator may sit on a child of the spawned model, so it is found with
        // GetComponentInChildren, and this cached Animator is the one the collapse stage drives.
        doppledAnim = doppledModel.GetComponentInChildren<Animator>();
        doppledAnim.SetFloat("xVel",0.2f);

        doppledMoving = true;
    }

    void initFalling()
    
    {
        
        // Disabling the two ParallaxObject components stops their per-frame behaviour while the
        // shake moves the camera.
        arcos1.enabled = false;
        arcos2.enabled = false;


        destroyFloor = true;
         // Gives three seconds of shaking before the floor drops, which is about 180 calls to
         // fallingFunction at 60 fps.
         cooldownDestroyFloor = 3;

         pp1 = Instantiate(smokeParticles, posParticles1.position, Quaternion.identity);
         pp2 = Instantiate(smokeParticles, posParticles2.position, Quaternion.identity);

        // Clearing talking stops the per-frame LaunchDialogue calls in Update.
        talking = false;

       

    }

    void fallingFunction()
    {

       
       
        if(!alreadyDestroyed)
        {

        goingVisible = true;
        player.anim.SetFloat("xVel",0f);
        player.anim.SetBool("Crouching",true);

        doppledAnim.SetFloat("xVel",0f);
        doppledAnim.SetBool("Crouching",true);
        // insideUnitCircle times shakeAmount gives a random offset up to shakeAmount long. The
        // camera is placed each frame at the player, raised by dunCam.offsetY, plus that offset,
        // with the main camera's z added to the player's.
        Vector2 dunCamOffset = Random.insideUnitCircle * shakeAmount; 
        MainCameraController.mainCam.activeCam.transform.position = player.transform.position + Vector3.up * dunCam.offsetY + new Vector3(dunCamOffset.x, dunCamOffset.y, Camera.main.transform.position.z);
            
 
        
        }
        

         /*----------------------------------------
        _____TIEMPO DE CUENTA ATRÁS A LA CAÍDA_____

        ------------------------------------------*/

        if(cooldownDestroyFloor > 0)
        {
            // Counts down in seconds, and the collapse runs on the first frame the value is below
            // zero.
            cooldownDestroyFloor -= Time.deltaTime;
        }

        else if(cooldownDestroyFloor < 0)
        {
            fallingPieces();
            // Turning off the floor collider removes the surface the player stands on.
            myFloor.enabled = false; 
            alreadyDestroyed = true;
            // Clearing destroyFloor stops Update from calling this again, so the collapse body
            // runs once.
            destroyFloor = false;

            player.anim.SetBool("Crouching",false);
            doppledAnim.SetBool("Crouching",false);


            doppledAnim.SetTrigger("Falling");
            // Making the copy's Rigidbody2D dynamic lets it fall with the floor.
            doppledModel.GetComponent<Rigidbody2D>().isKinematic = false;

            

            

            Destroy(pp1, 3f);
            Destroy(pp2, 3f);
            // The component removes itself after one second, which also ends the alpha fade-in,
            // while StopAction is called at once.
            Destroy(this, 1f);
            StopAction();
           
        }

    }

    /// <summary>
    /// Each of the first five pieces gets its own random gravity scale and a small random tilt
    /// about z, so they fall at different speeds and angles, and piezas needs at least five
    /// entries.
    /// </summary>
    void fallingPieces()
    {
        // ------------PIEZA 1---------------
        piezas[0].GetComponent<Rigidbody2D>().gravityScale = Random.Range(2.5f, 4.5f);
        piezas[0].transform.Rotate(0, 0, Random.Range(1.5f, 6f));
    

        // ------------PIEZA 2---------------
        piezas[1].GetComponent<Rigidbody2D>().gravityScale = Random.Range(3.5f, 5f);
        piezas[1].transform.Rotate(0, 0, Random.Range(2.5f, 4.5f));

        // ------------PIEZA 3---------------
        piezas[2].GetComponent<Rigidbody2D>().gravityScale = Random.Range(3f, 4.2f);
        piezas[2].transform.Rotate(0, 0, Random.Range(-2f, 4.5f));

        // ------------PIEZA 4---------------
        piezas[3].GetComponent<Rigidbody2D>().gravityScale = Random.Range(3f, 4.5f);
        piezas[3].transform.Rotate(0, 0, Random.Range(-0.5f, -5.5f));

        // ------------PIEZA 5---------------
        piezas[4].GetComponent<Rigidbody2D>().gravityScale = Random.Range(2f, 3.5f);
        piezas[4].transform.Rotate(0, 0, Random.Range(-1.5f, -4.5f));

    }

    /// <summary>
    /// Adds 0.005 alpha per frame to each of four pipe sprites, so a part starting at zero reaches
    /// full opacity after 200 frames, about 3.3 s at 60 fps, which means the rate depends on frame
    /// rate.
    /// </summary>
    void alphaPieces()
    {
        partesTubo[0].GetComponent<SpriteRenderer>().color += new Color(0,0,0,0.005f);
        partesTubo[1].GetComponent<SpriteRenderer>().color += new Color(0,0,0,0.005f);
        partesTubo[2].GetComponent<SpriteRenderer>().color += new Color(0,0,0,0.005f);
        partesTubo[3].GetComponent<SpriteRenderer>().color += new Color(0,0,0,0.005f);
        
    }



    



}
