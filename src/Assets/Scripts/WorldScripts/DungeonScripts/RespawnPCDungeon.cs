/*
 * A fall zone. A player entering it is moved to its stored respawnZone and set blinking with a
 * one-second respawnCooldown. A GaliboorDummie entering it calls BoorSkillEnd on the
 * GalinaWorldSkills in its children.
 */
using UnityEngine;

public class RespawnPCDungeon : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            other.transform.position = other.GetComponent<PCDungeonMovement>().respawnZone;
            other.GetComponent<PCDungeonMovement>().isBlinking = true;
            other.GetComponent<PCDungeonMovement>().respawnCooldown = 1f;
        }

        if(other.tag == "GaliboorDummie")
        {
            other.GetComponentInChildren<GalinaWorldSkills>().BoorSkillEnd();
        }
    }
}
