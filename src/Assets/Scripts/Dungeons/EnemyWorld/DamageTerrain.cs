/*
 * While the player stays in contact, sets the player's isBlinking flag, then needs coolDown
 * seconds of further contact before doing it again; cd counts down only on contact frames that
 * don't trigger.
 */
using UnityEngine;

public class DamageTerrain : MonoBehaviour
{
    public float coolDown;
    float cd;
    PCDungeonMovement move;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.collider.tag == "Player")
        {
            move = collision.collider.gameObject.GetComponent<PCDungeonMovement>();
        }
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        if(cd < 0 && collision.collider.tag == "Player")
        {
            move.isBlinking = true;
            cd = coolDown;
        }
        else
        {
            DamageCD();
        }
    }

    void DamageCD()
    {
        cd -= Time.deltaTime;
    }
}
