/*
 * Collapses a bridge floor on its own. When the player or an object tagged GaliboorDummie enters
 * the trigger, smoke spawns and a three-second countdown starts, during which the player crouches,
 * movement and camera are overridden and the camera shakes. When the countdown goes negative, the
 * first four pieces get random gravity and tilt, the floor collider turns off and control is
 * handed back. The trigger handler sets the state that Update reads, and Start only caches the
 * camera and player.
 */
using UnityEngine;
using UnityEngine.Events;

public class CutsceneBridgeFalling : MonoBehaviour
{



    public GameObject[] piezas;                   // Array de las piezas que componen el suelo, hechas con dos sprites y su rigidbody
   private bool destroyFloor;
   public BoxCollider2D myFloor;

   private DungeonCamera dunCam;

   public bool alreadyDestroyed;

   private PCDungeonMovement player;
   public float shakeAmount;
   public float cooldownDestroyFloor;
    public ParallaxObject arcos1;
   public ParallaxObject arcos2;
   public GameObject smokeParticles;
   public GameObject pp1;
   public GameObject pp2;
   public Transform posParticles1;
   public Transform posParticles2;




    

   
   
    

     void Start()
     {
        // DungeonCamera is read from Camera.main, and its offsetY places the shaken camera.
        dunCam = Camera.main.GetComponent<DungeonCamera>();
        player = GameObject.FindWithTag("Player").GetComponent<PCDungeonMovement>();

        if(!alreadyDestroyed)
        {
            destroyFloor = false;
        }
        
     }

    void Update()
    {
        // alreadyDestroyed stops the shake and the overrides once the floor has fallen.
        if(destroyFloor && !alreadyDestroyed)
        {
            player.anim.SetFloat("xVel",0f);
            player.anim.SetBool("Crouching",true);
            GameInfo.current.isMovementOverridden = true;
            GameInfo.current.isCameraOverridden = true;
            Vector2 dunCamOffset = Random.insideUnitCircle * shakeAmount; 
            // Places the camera above the player by offsetY, plus a random offset up to
            // shakeAmount long, with the main camera's z added.
            MainCameraController.mainCam.activeCam.transform.position = player.transform.position + Vector3.up * dunCam.offsetY + new Vector3(dunCamOffset.x, dunCamOffset.y, Camera.main.transform.position.z);
         
        


        }

         /*----------------------------------------
        _____TIEMPO DE CUENTA ATRÁS A LA CAÍDA_____

        ------------------------------------------*/

        if(cooldownDestroyFloor > 0)
        {
            cooldownDestroyFloor -= Time.deltaTime;
        }

        else if(cooldownDestroyFloor < 0)
        {
            // Runs on the first frame the countdown is below zero.
            fallingPieces();
            
            myFloor.enabled = false; 
            alreadyDestroyed = true;
            GameInfo.current.isMovementOverridden = false;
            GameInfo.current.isCameraOverridden = false;
            player.anim.SetBool("Crouching",false);
             

             

             // The smoke objects outlive the collapse by five seconds.
             Destroy(pp1,5f);
             Destroy(pp2,5f);
             // Neither branch runs at exactly zero, so parking the timer there keeps the collapse
             // from repeating on later frames.
             cooldownDestroyFloor = 0;

        }

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        
        // Each entry by either tag sets the countdown to 3 s and spawns a new pair of smoke
        // objects into pp1 and pp2.
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "GaliboorDummie")
        {
            arcos1.enabled = false;
            arcos2.enabled = false;


            destroyFloor = true;
            
            cooldownDestroyFloor = 3;

           

            pp1 = Instantiate(smokeParticles, posParticles1.position, Quaternion.identity);
            pp2 = Instantiate(smokeParticles, posParticles2.position, Quaternion.identity);
           
            

        }
        
    }

    /// <summary>
    /// Only the first four pieces are changed, each with a random gravity scale and a small random
    /// z tilt.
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

       

    }



    



}
