/*
 * Spawns fire effects at this object's position: a roar particle, and a fireball whose
 * FireballWorldPS gets the position of the child named FireballTarget as its destination.
 */
using UnityEngine;

public class ProgurosWorldSkills : MonoBehaviour
{
    public GameObject fireParticle;
    public GameObject fireballParticle;
    public GameObject fireballExplosion;
    public Transform fireballTarget;

    public void FireRoar()
    {
        GameObject inst = Instantiate(fireParticle, transform.position, Quaternion.identity);
    }

    public void ThrowFireBall()
    {
        fireballTarget = transform.Find("FireballTarget");
        GameObject inst = Instantiate(fireballParticle, transform.position, Quaternion.identity);
        inst.GetComponent<FireballWorldPS>().destinationPoint = fireballTarget.position;
    }
}
