using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Rigidbody2D))]

public class PCDungeonMovement : MonoBehaviour
{
    public float moveSpeed, jumpSpeed, climbSpeed;

    private float climbVelocity; //provides by the climb speed

    public float movHor, movVert; // 0 to -1, 0 to 1

    public Rigidbody2D myRigidbody;
    public PolygonCollider2D myPolCol;

    public float gravityStored; // store the original gravity, so we can switch gravity while climbing

    public bool facingRight;

    //respawn
    public Vector3 respawnZone;

    //Grounded
    public Transform groundedCheck;
    public Transform fallingCheck;
    public Transform ceilingCheck;
    public float groundedCheckRadius = 0.5f;
    public float fallingCheckRadius = 1f;
    public LayerMask maskCheck;
    public LayerMask boundaryCheck;

    public float respawnCooldown, jumpCooldown, galiboorCooldown;
    public bool onJumpDown;
    public bool isGrounded, isFalling, isCrouching;
    public bool isLimited, atDoor; // now we know if we player have reached to a door(to limit mov l&r)
    public bool canClimb, isPushing, isRetained;
    public bool walk;

    float moveVelocity; // if's not public to keep it in check with unity, means that our movepseed can be higher than 10 and move at 10

    bool fallingAnimSet;

    public bool isClimbing; //Are we climbing

    public bool moveOnLadder; //Can we move on ladders

    public Transform ladder; //The ladder we are climbing

    public bool onLadderTop;

    public bool platformRight, platformLeft; //discrete platforms, are we on right or left platform?
    

    //ExpressionsAnimation
    float blinkingTime = 0.2f;
    public bool isBlinking;
    int blinksAmount = 10;

    public Animator anim;

    // Use this for initialization
    void Start()
    {
        myRigidbody = GetComponent<Rigidbody2D>();
        myPolCol = GetComponent<PolygonCollider2D>();
        // Captured once, so StopClimbing can restore the gravity that the ladder methods set to
        // zero.
        gravityStored = myRigidbody.gravityScale;
        anim = transform.GetComponentInChildren<Animator>();
        // Overrides any editor value; the model is then rotated to match.
        facingRight = true; //we introduce in the editor the valor for checking in the function
        FacingCheck(); //the hand  direction is compare with the valor of the facingRight
        isLimited = false;

        respawnZone = transform.position;
    }



    private void Update()
    {
        if (isBlinking)
        {
            Blink();
        }

        // Ground uses a circle of radius 0.5 at groundedCheck. Falling uses a separate circle of
        // radius 1, forced false while climbing so the fall animation never triggers on a ladder.
        isGrounded = Physics2D.OverlapCircle(groundedCheck.position, groundedCheckRadius, maskCheck);

        if (anim.isInitialized == true)
        {
            anim.SetBool("Grounded", isGrounded);
        }

        if (isClimbing == false)
        {
            isFalling = !Physics2D.OverlapCircle(fallingCheck.position, fallingCheckRadius, maskCheck);
        }
        else
        {
            isFalling = false;
        }

        // Reads the xVel written by the previous Move. With input below 0.6, for example 0.5, Move
        // picks walk speed 3.3; otherwise it picks 9.
        if (anim.isInitialized == true && anim.GetFloat("xVel") < 0.6f)
        {
            walk = true;
        }
        else
        {
            walk = false;
        }

        // Leaving the ladder zone while climbing restores gravity.
        if (canClimb == false && isClimbing == true)
        {
            StopClimbing();
        }

        if (isFalling == true)
        {
            // The latch fires the Falling trigger once per fall and rearms on the first
            // non-falling frame.
            if (fallingAnimSet == false)
            {
                anim.SetTrigger("Falling");
                fallingAnimSet = true;
            }

        }
        else
        {
            fallingAnimSet = false;
        }

        MoveCooldowns();
    }

    /// <summary>
    /// Moves the transform directly, not the rigidbody, at fixed speeds: walk 3.3, retained 3.0,
    /// run 9.0. moveSpeed is not used here. At 60 fps, running covers 0.15 units per frame.
    /// </summary>
    public void Move(bool right)
    {
        if(walk == true && isRetained == false)
        {
            moveVelocity = 3.3f;
            anim.SetFloat("xVel", Mathf.Abs(movHor));
        }
        else if (isRetained == true)
        {
            moveVelocity = 3.0f;
            anim.SetFloat("xVel", 0.1f);
        }
        else
        {
            moveVelocity = 9.0f;
            anim.SetFloat("xVel", Mathf.Abs(movHor));
        }

        if (right)
        {
            transform.position += new Vector3(moveVelocity, 0.0f, 0.0f) * Time.deltaTime;

            // The model is rotated only when the direction actually changes.
            if (facingRight == false)
            {
                facingRight = true;
                FacingCheck();
            }
        }
        else
        {
            transform.position -= new Vector3(moveVelocity, 0.0f, 0.0f) * Time.deltaTime;

            if (facingRight == true)
            {
                facingRight = false;
                FacingCheck();
            }

        }
    }

    /// <summary>
    /// With moveVelocity at zero, the position change is zero, so the visible effect is setting
    /// xVel to 0.
    /// </summary>
    public void PauseMove()
    {
        //this one is more alike the one in the movementscript is there where we base our values
        //movVelocity (velocity) = movHor(input)* mov(velocity of the char)
        moveVelocity = 0;
        transform.position -= new Vector3(moveVelocity, 0.0f, 0.0f) * Time.deltaTime * moveSpeed;
        anim.SetFloat("xVel", moveVelocity);

    }
    public void Jump()
    {
        // Needs both cooldowns elapsed, and allows one jump every 0.5 seconds. Horizontal velocity
        // is replaced by 0.
        if (jumpCooldown <= 0 && respawnCooldown <= 0)
        {
            jumpCooldown = 0.5f;
            myRigidbody.velocity = new Vector2(0.0f, jumpSpeed);

            anim.SetTrigger("Falling");
        }

    }

    public void Crouch()
    {
        isCrouching = true;

        //Send parameter to Animator
        anim.SetBool("Crouching", true);
    }

    public void StandUp()
    {
        isCrouching = false;

        //Send parameter to Animator
        anim.SetBool("Crouching", false);
    }

    /// <summary>
    /// climbVelocity is updated only once the animator is in ClimbState, so until then the previous
    /// climb velocity is reused. Horizontal velocity is kept.
    /// </summary>
    public void UpLadder()
    {
        //when we jump on stairs we go to this position even when we stop climbing, becasue the jump animation chanced it, so we can handle this to look at the front after climbing
        Quaternion myRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        anim.transform.localRotation = myRotation;

        myRigidbody.gravityScale = 0.0f;

        isClimbing = true;
        anim.SetBool("Climbing", isClimbing);
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("ClimbState"))
        {
            var aux = 1f;
            anim.SetFloat("yVel", aux);
            climbVelocity = climbSpeed * aux;
        }

        // CenteredClimb needs ladder assigned.
        if(moveOnLadder == false)
        {
            CenteredClimb();
        }

        myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, climbVelocity, 0f);
    }

    public void DownLadder()
    {
        //when we jump on stairs we go to this position even when we stop climbing, becasue the jump animation chanced it, so we can handle this to look at the front after climbing
        Quaternion myRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        anim.transform.localRotation = myRotation;

        myRigidbody.gravityScale = 0.0f;

        anim.SetBool("Climbing", isClimbing);
        var aux = -1f;
        anim.SetFloat("yVel", aux);
        climbVelocity = climbSpeed * aux;

        if (moveOnLadder == false)
        {
            CenteredClimb();
        }

        myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, climbVelocity, 0f);

        // Reaching the ground while going down ends the climb and restores gravity.
        if (isGrounded == true)
        {
            StopClimbing();
        }
    }

    public void PauseLadder()
    {
        //when we jump on stairs we go to this position even when we stop climbing, becasue the jump animation chanced it, so we can handle this to look at the front after climbing
        Quaternion myRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
        anim.transform.localRotation = myRotation;

        myRigidbody.gravityScale = 0.0f;

        anim.SetBool("Climbing", isClimbing);
        var aux = 0f;
        anim.SetFloat("yVel", aux);
        climbVelocity = climbSpeed * aux;

        if (moveOnLadder == false)
        {
            CenteredClimb();
        }

        myRigidbody.velocity = new Vector3(myRigidbody.velocity.x, climbVelocity, 0f);
    }

    private void CenteredClimb()
    {
        // Snaps only x onto the ladder; y and z are kept.
        if (transform.position.x != ladder.transform.position.x)
        {
            transform.position = new Vector3(ladder.transform.position.x, transform.position.y, transform.position.z);
        }
    }



    public void StopClimbing()
    {
        myRigidbody.gravityScale = gravityStored;
        isClimbing = false;
        anim.SetBool("Climbing", isClimbing);
        FacingCheck();
    }

    /// <summary>
    /// While the collider is a trigger it passes through platforms. StopJumpDown makes it solid
    /// again and clears onJumpDown.
    /// </summary>
    public void JumpDown() //we cant eactivate our collider since we tak .isTrigger and if its false, the collider isnt passable, so once we JumpDown we can jump down
    {
        myPolCol.isTrigger = true;
    }

    public void StopJumpDown()
    {
        // i have to wait an stay into its collider until i get out first 
        onJumpDown = false;
        myPolCol.isTrigger = false;
    }

    public void FacingCheck()
    {
        if (facingRight == true) //the one we defined
        {
            // The model faces +90 on Y for right and -90 for left.
            Quaternion myRotation = Quaternion.Euler(new Vector3(0f, 90f, 0f));
            anim.transform.localRotation = myRotation;
        }
        else
        {
            Quaternion myRotation = Quaternion.Euler(new Vector3(0f, -90f, 0f));
            anim.transform.localRotation = myRotation;
        }
    }

    /// <summary>
    /// Toggles model visibility every 0.2 seconds, 10 times, for about 2 seconds. Ten is even, so
    /// the model ends in the state it started in. The counter resets for the next blink.
    /// </summary>
    public void Blink()
    {
        blinkingTime -= Time.deltaTime;

        if (blinkingTime < 0)
        {
            anim.gameObject.SetActive(!anim.gameObject.activeSelf);
            blinkingTime = 0.2f;
            blinksAmount--;
            if (blinksAmount == 0)
            {
                isBlinking = false;
                blinksAmount = 10;
            }
        }
    }

    /// <summary>
    /// Cooldowns may drop slightly below zero; the checks that read them use &lt;= 0.
    /// </summary>
    void MoveCooldowns()
    {
        if (jumpCooldown > 0)
        {
            jumpCooldown -= Time.deltaTime;
        }

        if (respawnCooldown > 0)
        {
            respawnCooldown -= Time.deltaTime;
        }

        if (galiboorCooldown > 0)
        {
            galiboorCooldown -= Time.deltaTime;
        }
    }

    void OnDrawGizmos()
    {
        //if we dont have group all checks in this script, just duplicate and do another script and tie there to gameobject, so we can manage easier those different checks
        Gizmos.color = Color.yellow;
        // Runs in the editor outside play mode too, and needs groundedCheck assigned.
        Gizmos.DrawWireSphere(groundedCheck.position, groundedCheckRadius);
    }



}
