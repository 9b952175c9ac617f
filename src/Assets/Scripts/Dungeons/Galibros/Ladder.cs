/*
 * Marks the player as able to climb this ladder while they are inside its trigger, and clears that
 * on exit.
 */
using UnityEngine;

public class Ladder : MonoBehaviour
{
    PCDungeonMovement player;

    void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            player = collider.GetComponent<PCDungeonMovement>();
            player.canClimb = true;
            player.ladder = this.transform;
        }
    }

    /// <summary>
    /// Repeats the enter logic each physics step, restoring canClimb and ladder if other scripts
    /// clear them while the player is still inside.
    /// </summary>
    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            player = collider.GetComponent<PCDungeonMovement>();
            player.canClimb = true;
            player.ladder = this.transform;
        }
    }

    void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.CompareTag("Player"))
        {
            player.canClimb = false;
            player.ladder = null;
        }
    }
}
