/*
 * Drives a door that opens once the child PressurePlateControl reports all its plates active. With
 * alreadyOpen set, Start puts everything in the opened state at once. Otherwise Start closes the
 * passage, and Update calls OpenDoor every frame after the control activates. OpenDoor takes
 * movement and camera away through GameInfo. It slides both panels open and shakes the camera
 * toward the door until the first panel arrives, then returns control, opens the passage and
 * spawns the Berani model.
 */
using UnityEngine;

public class PressureControlledDoor : MonoBehaviour
{
    BoxCollider2D door;
    public GameObject panel;
    public GameObject panel2;
    PressurePlateControl control;
    EntradaSalidaController doorController;
    DungeonCamera dunCam;
    bool isOpen;
    public bool alreadyOpen;

    public Transform openDoor;
    public Transform openDoor2;
    PCDungeonMovement player;
    public float openingSpeed;
    public float shakeAmount;
    public float camToDoorSpeed;
    public Transform doorPosition;
    GameObject BeraniCutscene;
    
    public GameObject BeraniModel;
    public Transform BeraniPos;

    void Start()
    {
        if (alreadyOpen)
        {
            //It gets the box collider and the script of the pressure plate control
            door = GetComponent<BoxCollider2D>();
            door.enabled = true;
            // Requires a child named PressurePlateControl with that component.
            control = transform.Find("PressurePlateControl").GetComponent<PressurePlateControl>();
            doorController = GetComponent<EntradaSalidaController>();
            door.enabled = true;
            //Puts the bool to true, "isOpen" is a different bool than "controlActive"
            isOpen = true;
            //Enabled the doors in both directions
            doorController.isReady = true;
            doorController.otherSide.isReady = true;
            //Sets the control active
            control.controlActive = true;            
            for (int i = 0; i < control.plates.Length; i++)
            {
                //This function sets all the plates to "active" and "down"
                control.plates[i].active = true;
                control.plates[i].down = true;
            }
            
            panel.transform.position = openDoor.position;
            panel2.transform.position = openDoor2.position;
        }
        else
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<PCDungeonMovement>();
            door = GetComponent<BoxCollider2D>();
            // The disabled collider marks the door as not yet opened, and Update reads it to
            // decide whether to run OpenDoor.
            door.enabled = false;
            control = transform.Find("PressurePlateControl").GetComponent<PressurePlateControl>();
            doorController = GetComponent<EntradaSalidaController>();
            dunCam = Camera.main.GetComponent<DungeonCamera>();
            doorController.isReady = false;
            doorController.otherSide.isReady = false;
            // Overrides inspector values: the camera target becomes the child PanelTrasero, and
            // the camera speed is fixed at 5.
            doorPosition = transform.Find("PanelTrasero");
            camToDoorSpeed = 5f;
        }
    }

    void Update()
    {
        // On the alreadyOpen path, door.enabled and isOpen are already true. OpenDoor therefore
        // never runs there, and the fields that path leaves unset (player, doorPosition) are never
        // read.
        if (control.controlActive && !door.enabled && !isOpen)
        {
            OpenDoor();
        }
    }

    void OpenDoor()
    {
        // Only the first panel's distance ends the sequence; panel2 moves at the same rate and is
        // not checked.
        if (Vector3.Distance(panel.transform.position, openDoor.position) < 0.2f)
        {
            GameInfo.current.isMovementOverridden = false;
            GameInfo.current.isCameraOverridden = false;
            door.enabled = true;
            isOpen = true;
            doorController.isReady = true;
            doorController.otherSide.isReady = true;

            // Runs once, because isOpen turns true here and Update stops calling OpenDoor.
            BeraniCutscene = Instantiate(BeraniModel, BeraniPos.position, Quaternion.identity);
        }
        else
        {
            GameInfo.current.isMovementOverridden = true;
            GameInfo.current.isCameraOverridden = true;
            // Zeroes the walk animation while the player's movement is overridden.
            player.anim.SetFloat("xVel", 0);
            // Moves a fraction deltaTime * openingSpeed of the remaining gap each frame. For
            // example, openingSpeed 2 at 60 fps covers about 3.3% per frame, so the panel slows
            // near the end, and the 0.2 threshold is needed to finish.
            panel.transform.position = Vector3.Lerp(panel.transform.position, openDoor.position, Time.deltaTime * openingSpeed);
            panel2.transform.position = Vector3.Lerp(panel2.transform.position, openDoor2.position, Time.deltaTime * openingSpeed);
            // Adds a random offset of up to shakeAmount to the camera, then lerps from that shaken
            // point toward the door while keeping the camera's z.
            Vector2 secondPos = Random.insideUnitCircle * shakeAmount;
            Vector3 firstPos = Camera.main.transform.position + new Vector3(secondPos.x, secondPos.y, 0);
            Vector3 doorPos = new Vector3(doorPosition.position.x, doorPosition.position.y, Camera.main.transform.position.z);
            Camera.main.transform.position = Vector3.Lerp(firstPos, doorPos, Time.deltaTime * camToDoorSpeed);

        }

    }

}
