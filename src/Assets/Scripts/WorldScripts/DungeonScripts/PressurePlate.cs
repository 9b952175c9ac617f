using UnityEngine;

public class PressurePlate : MonoBehaviour
{
    /// <summary>
    /// Assigned by PressurePlateControl.Start, so a plate must be a child of a control.
    /// </summary>
    [HideInInspector]
    public PressurePlateControl control;
    public bool active;
    public bool pressed;
    public float plateStop;
    Vector3 upPosition;
    Vector3 downPosition;
    [HideInInspector]
    public bool down;
    Collider2D colider;
    Collider2D otherColider;
    // Start is called before the first frame update
    void Start()
    {
        colider = GetComponent<Collider2D>();
        upPosition = transform.localPosition;
        downPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - plateStop, transform.localPosition.z);

    }

    // Update is called once per frame
    void Update()
    {
        //This part controls the positions of the plate
        if (pressed && !active)
        {
            active = true;
            down = true;
            //This function controls if all the pressure plates are down and changes the "active" mode of the control
            control.CheckResult();

        }
        if (active && !pressed)
        {
            active = false;
            down = false;
            control.CheckResult();
        }
        // down alone sets the position, so other code can set down directly, as
        // PressureControlledDoor does.
        if (down)
        {
            transform.localPosition = downPosition;
        }
        else
        {
            transform.localPosition = upPosition;
        }

    }
    /*This function asks if its in contact with the player or the dummie, if its true, changes the mode
    of "pressed" to "true"*/ 
    void OnTriggerStay2D(Collider2D col) {
        // Set on every contact frame; only exit can clear it.
        if(col.tag == "Player" || col.tag == "GaliboorDummie")
        {
            pressed = true;
            otherColider = col;
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        //If the control for the plates is disactive, the entity tate off of it, and then "pressed" = false
        if (!control.controlActive)
        {
            pressed = false;
        }

    }
}
