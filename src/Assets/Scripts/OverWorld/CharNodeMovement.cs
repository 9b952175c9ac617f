using UnityEngine;
using UnityEngine.AI;

/** <summary> Controller that moves a character through a navmesh.</summary>
  */
public class CharNodeMovement : MonoBehaviour
{

    /** <summary> Boolean that notifies if the character is moving inside a node path.</summary>
     */
    public bool charNodeMoving;

    /** <summary> Boolean that notifies if the character is rotating to face a direction.</summary>
     */
    public bool rotating;

    /** <summary> Boolean that notifies if the character is moving to a position.</summary>
     */
    public bool hasOrders;

    /** <summary> Boolean that notifies if the character is switching of positions with another.</summary>
     */
    public bool switching;

    /** <summary> A navmesh agent of this character.</summary>
     */
    NavMeshAgent agent;

    /** <summary> An Animator of this character.</summary>
     */
    public Animator anim;

    /** <summary> The target position to move.</summary>
     */
    Vector3 myTarget;

    /** <summary> The target direction to rotate.</summary>
     */
    NodeDirection direction;

    /** <summary> The PCController used to know who is the real leader.</summary>
     */
    PCController control;

    /** <summary> An object of Movement to fetch the destination node.</summary>
     */
    Movement mov;

    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponentInChildren<Animator>();
        control = GameObject.Find("PlayingCharacterISO").GetComponent<PCController>();
        mov = control.gameObject.GetComponent<Movement>();
        charNodeMoving = false;
        rotating = false;
        hasOrders = false;
        switching = false;
    }

    /// <summary>
    /// Rerunning Start refreshes the references and clears all flags. If the leader is still
    /// heading to another node, the character rotates again.
    /// </summary>
    private void OnEnable()
    {
        Start();

        if (mov.destinationNode != mov.currentNode)
        {
            rotating = true;
        }
    }

    private void Update()
    {
        // Only the leader writes its remaining distance into the shared Movement.
        if (control.currentLeader == this.gameObject)
        {
            mov.distance = Vector3.Distance(transform.position, agent.destination);
        }

        if (anim != null)
        {
            // Arrival is checked only outside IdleState. A node move ends within 0.01 units, and a
            // swap ends within the looser 0.05.
            if (!anim.GetCurrentAnimatorStateInfo(0).IsName("IdleState"))
            {
                if (charNodeMoving && Vector3.Distance(transform.position, agent.destination) <= 0.01f)
                {
                    // Only the leader commits the destination node, and never while an action is
                    // running.
                    if (control.currentLeader == this.gameObject && !GameInfo.current.onAction && mov.destinationNode != null)
                    {
                        mov.SetCurrentNode(mov.destinationNode);
                    }
                    Stop();
                }

                else if (switching && Vector3.Distance(transform.position, agent.destination) <= 0.05f)
                {
                    switching = false;
                    Stop();
                }
            }
        }

        // A destination more than one unit away marks a node move as in progress, so the arrival
        // check above can stop it.
        if (agent.isActiveAndEnabled && Vector3.Distance(transform.position, agent.destination) > 1
            && charNodeMoving == false)
        {
            charNodeMoving = true;
        }

        // If the character must rotate, rotate it
        if (rotating && LookAt(direction))
        {

            // LookAt always returns true, so turning is instant and this branch runs in the same
            // frame. During dialogue the move is dropped without setting a destination.
            if (GameInfo.current.gameState == GameInfo.GameState.Dialogue)
            {
                rotating = false;
                charNodeMoving = false;
            }

            else if (mov.destinationNode != mov.currentNode || mov.destinationNode != null)
            {
                // Starts the run animation and sends the agent to the stored target.
                // charNodeMoving is set again once the distance exceeds one unit.
                if (anim != null)
                {
                    anim.SetBool("Run", true);
                }

                rotating = false;
                charNodeMoving = false;
                agent.destination = myTarget;
            }
        }
    }


    /** <summary> Method that makes the character go to a position, rotating to a direction along the way.</summary>
     */
    public void Move(Vector3 position, NodeDirection direction)
    {
        // The direction takes effect on the next Update, which turns the character before moving
        // it.
        this.direction = direction;
        myTarget = position;
        hasOrders = true;
        rotating = true;
    }
    /** <summary> Method that makes the character go to a position.</summary>
     */
    public void Move(Vector3 position)
    {
        // This overload keeps the previously set direction.
        myTarget = position;
        hasOrders = true;
        rotating = true;
    }

    /** <summary> Method that stops the character movement and stops the running animation.</summary>
     */
    public void Stop()
    {
        charNodeMoving = false;
        if (anim != null)
        {
            anim.SetBool("Run", false);
        }
        mov.movementMoving = false;
        hasOrders = false;


        // Outside the world, dialogue, rest and battle states the character turns to face the
        // screen, so that state needs a MenuStateSubMenu.
        if (FSM.currentState.current != FSM.State.NodeWorld && FSM.currentState.current != FSM.State.Dialogue && FSM.currentState.current != FSM.State.Rest && FSM.currentState.current != FSM.State.Battle)
        {
            FSM.currentState.gameObject.GetComponent<MenuStateSubMenu>().FaceScreen();
        }
    }

    /** <summary> Method that rotates the character to face a direction.</summary>
     */
    public bool LookAt(NodeDirection direction)
    {
        transform.rotation = NodeDirections.ToRotation(direction);
        return true;
    }

    /** <summary> Method that rotates the character to face a direction.</summary>
     */
    public bool LookAt(Vector3 direction)
    {
        transform.LookAt(direction);
        return true;
    }

    /** <summary> Method that tells if the character has moving orders.</summary>
     */
    public bool IsMoving()
    {
        // An agent speed of zero counts as not moving, even with orders.
        return hasOrders && agent.speed > 0;
    }


}
