/*
 * Moves in a straight line from its spawn point to destinationPoint at speed. It then spawns an
 * explosion there scaled down to 0.002, removes that explosion after four seconds, and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireballWorldPS : MonoBehaviour
{
    public GameObject explosionPrefab;
    public Vector3 destinationPoint;

    public float speed;


    private void Start()
    {
        StartCoroutine(TravelToTarget());
    }

    void Explode()
    {
        GameObject exp = Instantiate(explosionPrefab, destinationPoint, Quaternion.identity);
        // Overrides the prefab's own scale with a uniform 0.002.
        exp.transform.localScale = Vector3.one * 0.002f;

        Destroy(exp, 4);

        Destroy(gameObject);
    }

    IEnumerator TravelToTarget()
    {
        Vector3 startingPos = transform.position;
        Vector3 lookDir = (destinationPoint - transform.position).normalized;
        transform.rotation = Quaternion.LookRotation(lookDir);

        float currentTime = 0;

        float distanceToTarget = Vector3.Distance(transform.position, destinationPoint);
        float timeToReachTarget = distanceToTarget / speed;
        // currentTime is the fraction of the trip; Lerp clamps it, so the final frame sits exactly
        // on destinationPoint. Example: 4 units at speed 2 takes 2 seconds.
        float timeMultiplier = 1 / timeToReachTarget;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            transform.position = Vector3.Lerp(startingPos, destinationPoint, currentTime);

            yield return null;
        }

        Explode();
    }
}
