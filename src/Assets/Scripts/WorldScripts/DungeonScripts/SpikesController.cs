/*
 * Hurts the player while they stay in the trigger. Entry caches the movement component and resets
 * the cooldown to 0. Each stay event either counts the cooldown down or, once it is below zero,
 * applies a hit.
 */
using UnityEngine;

public class SpikesController : MonoBehaviour
{
    public float coolDown;
    float cd;
    PCDungeonMovement move;
    CharacterStats stats;
    public int damage;
    private void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Player") 
        {
            move = col.gameObject.GetComponent<PCDungeonMovement>();
            // Since cd starts at 0, the first stay event only counts it down below zero, and the
            // hit lands on the next one.
            cd = 0;
        }
    }
    private void OnTriggerStay2D(Collider2D col)
    {
        if(col.tag == "Player")
        {
            if (cd < 0)
            {
                move.anim.SetTrigger("Damaged");

                // Damage goes to the first party member; any other name still plays the animation
                // and restarts the cooldown, but lowers no HP.
                switch (GameInfo.current.currentParty.partyMembers[0])
                {
                    case "Stalos":
                        stats = GameInfo.current.stalos;
                        stats.hp -= damage;
                        // HP is floored at 1, so the spikes never kill.
                        if(stats.hp < 1)
                        {
                            stats.hp = 1;
                        }
                        break;
                    case "Galina":
                        stats = GameInfo.current.galina;
                        stats.hp -= damage;
                        if (stats.hp < 1)
                        {
                            stats.hp = 1;
                        }
                        break;
                    case "Berani":
                        stats = GameInfo.current.berani;
                        stats.hp -= damage;
                        if (stats.hp < 1)
                        {
                            stats.hp = 1;
                        }
                        break;
                }
                move.isBlinking = true;
                cd = coolDown;
            }
            else
            {
                DamageCD();
            }
        }
    }
    private void DamageCD()
    {
        cd -= Time.deltaTime;
    }
}
