/*
 * On player entry, pushes this Rigidbody2D sideways with an impulse of cteForce times the player's
 * movHor. The push follows the player's direction, and a zero movHor applies nothing.
 */
using UnityEngine;

public class PlantsChainsController : MonoBehaviour
{
    private float force;
    public float cteForce;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Player")
        {
            force = other.GetComponent<PCDungeonMovement>().movHor;
            
            if (force != 0)
            {
                transform.GetComponent<Rigidbody2D>().AddForce(cteForce * force * Vector2.right,ForceMode2D.Impulse);
            }            
        }
    }
}
