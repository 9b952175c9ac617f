using UnityEngine;

/// <summary>
/// Door that rises when opened while shaking the camera. It registers itself with the world state
/// only when the party leader is "Stalos".
/// </summary>
public class LightningDoor : MonoBehaviour
{
    bool isOpen;
    Transform door;
    Transform open;

    public float doorSpeed;

    Transform cam;
    public float shakeCamForce;

    Transform player;
    DungeonCamera dunCam;

    public string characterAtDoor;
    bool playerInTrigger;

    void Update()
    {
        //Cuando se abre la puerta, sube
        if (isOpen && door.position.y < open.position.y)
        {
            // door, open, cam, player and dunCam are only set by GetDoor, which runs only for
            // "Stalos". OpenDoor relies on that having happened. The door moves in local space but
            // stops against the world y of "Open".
            door.transform.localPosition += Vector3.up * doorSpeed * Time.deltaTime;
            Vector2 circle = Random.insideUnitCircle * shakeCamForce;
            // Puts the camera at the player plus offsetY plus a random jitter of radius
            // shakeCamForce. The z term reduces to the camera's own z. With shakeCamForce 0.2,
            // each frame lands up to 0.2 units off.
            cam.position = player.position + Vector3.up * dunCam.offsetY + new Vector3(circle.x, circle.y, cam.position.z - player.position.z);
        }
        else
        {
            // Overrides are released every frame the door isn't rising, but only while this door
            // is the registered one. The current FSM state must carry GameStateWorld.
            if(FSM.currentState.gameObject.GetComponent<GameStateWorld>().lightningDoor == this)
            {
                GameInfo.current.isCameraOverridden = false;
                GameInfo.current.isMovementOverridden = false;
            }
        }

        //Si el personaje que puede pasar es diferente al actual, lo comprueba
        if (playerInTrigger && characterAtDoor != string.Empty && characterAtDoor != GameInfo.current.currentParty.partyMembers[0])
        {
            // Rechecks only when the leader changed while inside. An empty characterAtDoor skips
            // the check until entering fills it.
            CheckCharacter();
        }
    }
    
    //Cuando entra en el trigger, y su personaje es diferente al actual, coge la puerta y la guarda como la puerta del personaje que corresponde
    void CheckCharacter()
    {
        // Only "Stalos" gathers the door references. Any other leader is just recorded, so
        // switching back to "Stalos" triggers the recheck in Update.
        if(GameInfo.current.currentParty.partyMembers[0] == "Stalos")
        {
            characterAtDoor = GameInfo.current.currentParty.partyMembers[0];
            GetDoor();
        }
        else
        {
            characterAtDoor = GameInfo.current.currentParty.partyMembers[0];
        }
        
    }

    //Cuando detecta al jugador, guarda la puerta y comprueba si es válido
    void OnTriggerEnter2D(Collider2D col)
    {
        // playerInTrigger lets Update follow leader changes while inside.
        playerInTrigger = true;
        CheckCharacter();
    }

    //Cuando sale del trigger, borra la referencia actual a la puerta que está parpadeando
    void OnTriggerExit2D(Collider2D col)
    {
        playerInTrigger = false;
        FSM.currentState.gameObject.GetComponent<GameStateWorld>().lightningDoor = null;
    }

    void GetDoor()
    {
        // Expects children named exactly "Door" and "Open". Find returns null otherwise.
        door = transform.Find("Door");
        open = transform.Find("Open");
        cam = MainCameraController.mainCam.activeCam.transform;
        player = FSM.currentState.GetComponent<GameStateWorld>().movement.transform;
        dunCam = cam.GetComponent<DungeonCamera>();

        if (characterAtDoor == "Stalos")
        {
            FSM.currentState.gameObject.GetComponent<GameStateWorld>().lightningDoor = this;
        }
    }

    public void OpenDoor()
    {
        // Movement and camera stay overridden until Update sees the door at "Open" height while
        // this door is still registered.
        isOpen = true;
        GameInfo.current.isCameraOverridden = true;
        GameInfo.current.isMovementOverridden = true;
    }
}
