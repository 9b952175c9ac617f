/*
 * A checkpoint that stores its position as respawnZone on the PCDungeonMovement of a Player or
 * GaliboorDummie entering it.
 */
using UnityEngine;

public class RespawnPoint : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.tag == "Player" || other.tag == "GaliboorDummie")
        {
            other.gameObject.GetComponent<PCDungeonMovement>().respawnZone = transform.position;
        }
    }
}
