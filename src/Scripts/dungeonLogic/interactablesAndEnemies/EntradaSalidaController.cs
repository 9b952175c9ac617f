/*
 * Pairs two door triggers so the player can pass between them. Entering a trigger caches the
 * player's movement, animator and camera parts and marks the door active. Once the other side
 * isReady and the cooldown has run out, standing still on the ground starts the enter animation,
 * locks movement and fades to black. When the fade animator reaches its cameraBlack state,
 * CrossDoor moves the player and camera to the other door, which becomes active with a cooldown,
 * and the screen fades back in.
 */
using UnityEngine;
using UnityEngine.UI;

public class EntradaSalidaController : MonoBehaviour
{
    public EntradaSalidaController otherSide;
    PCDungeonMovement move;
    DungeonCamera cam;
    MainCameraController camControl;
    Animator anim;
    float tiempoBajada;

    public float doorCooldown;

    public bool active;
    public bool goingIn;

    Animator fadesAnim;

    public bool isReady;


    // Start is called before the first frame update
    void Start()
    {
        doorCooldown = 0f;

    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            move = other.GetComponent<PCDungeonMovement>();
            anim = other.GetComponentInChildren<Animator>();
            cam = Camera.main.GetComponent<DungeonCamera>();
            camControl = Camera.main.GetComponent<MainCameraController>();
            fadesAnim = camControl.transform.Find("Fades").GetComponent<Animator>();

            active = true;

            move.atDoor = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (active && otherSide.isReady)
        {

            if (doorCooldown <= 0)
            {
                // The crossing starts when the player stops inside the doorway: no movement input,
                // grounded and not already overridden. goingIn keeps it from starting twice.
                if (InputController.current.playerInput.characterMovement == InputController.InputDirection.None && move.isGrounded && !GameInfo.current.isMovementOverridden && !goingIn)
                {
                    anim.SetFloat("xVel", 0);
                    Quaternion fixRot = Quaternion.Euler(new Vector3(0, 0, 0));
                    anim.transform.localRotation = fixRot;

                    anim.SetBool("EnterDoor", true);
                    GameInfo.current.isMovementOverridden = true;
                    goingIn = true;

                    camControl.fadeinBlack();
                }
            }
            else
            {
                CoolDown();
            }

            if (goingIn)
            {
                //Animación
                if (fadesAnim.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
                {
                    goingIn = false;
                    GameInfo.current.isMovementOverridden = false;

                    CrossDoor();

                    camControl.fadeoutBlack();
                    GameObject.Find("PuzzleSalaDirectionalLight").GetComponent<Light>().enabled = false;
                }
            }
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Player")
        {

            active = false;
            move = other.GetComponent<PCDungeonMovement>();

            move.atDoor = false;

            doorCooldown = 0;
        }
    }

    void CrossDoor()
    {
        active = false;
        otherSide.active = true;
        anim.SetBool("EnterDoor", false);
        move.FacingCheck();
        GameInfo.current.isCameraOverridden = true;
        // Vector3.back places the player one unit lower on z than the target door.
        move.transform.position = otherSide.transform.position + Vector3.back;
        Vector3 camOffset = new Vector3(0, cam.offsetY, 0);
        cam.transform.position = move.transform.position + camOffset;
        GameInfo.current.isCameraOverridden = false;
        // The arriving side waits 1.5 s before it can send the player back, so they aren't bounced
        // straight through. Leaving its trigger resets that wait to 0.
        otherSide.doorCooldown = 1.5f;
    }

    void CoolDown()
    {

        doorCooldown -= Time.deltaTime;
    }
}
