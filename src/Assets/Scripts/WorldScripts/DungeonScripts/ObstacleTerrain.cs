/*
 * While the player touches this collider, sets isRetained on the player's PCDungeonMovement every
 * physics step. It clears the flag on exit. The component and its moveSpeed are cached when the
 * player first collides.
 */
using UnityEngine;

public class ObstacleTerrain : MonoBehaviour
{
    private PCDungeonMovement move;
    public float obstacleSpeed;
    private float storedSpeed;
    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            move = collision.collider.gameObject.GetComponent<PCDungeonMovement>();
            storedSpeed = move.moveSpeed;
        }
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // The null check skips stay events that arrive before any enter event has cached the
        // component.
        if(collision.collider.tag == "Player" && move != null)
        {
            move.isRetained = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.collider.tag == "Player")
        {
            move.isRetained = false;
        }
    }


}
