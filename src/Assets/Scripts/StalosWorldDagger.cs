/*
 * Flies a dagger from its spawn point to the orb's placement transform while growing it to full
 * size. Awake shrinks it to startingSize. Start runs only when orbeMech is set: it reads
 * daggerPlacementTr and starts MoveDagger, which moves the dagger in a fixed direction and lerps
 * its scale toward 1 as progress rises. On arrival the dagger snaps to the point, hands its
 * rotation to PlaceDagger if the orb has none yet, and destroys itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StalosWorldDagger : MonoBehaviour
{
    public float speed;
    public float startingSize;
    public float sizeIncrementDuration;
    public float timeToStartIncreasingSize;
    Transform destinationPoint;
    public LightningMechanism orbeMech;

    private void Awake()
    {
        transform.localScale = Vector3.one * startingSize;
    }

    // Start is called before the first frame update
    public void Start()
    {
        if (orbeMech == null) return;

        destinationPoint = orbeMech.daggerPlacementTr;
        ThrowDagger();
    }

    public void ThrowDagger()
    {
        StartCoroutine(MoveDagger());
    }

    IEnumerator GrowDagger(float duration)
    {
        float currentTime = 0;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            yield return null;
        }

        transform.localScale = Vector3.one;
    }

    IEnumerator MoveDagger()
    {
        Vector3 direction = (destinationPoint.position - transform.position).normalized;

        float distance = Vector3.Distance(transform.position, destinationPoint.position);
        // Example: 10 units at speed 5 gives 2 s, so timeMultiplier is 0.5 and progress reaches 1
        // after about two seconds.
        float timeToTarget = distance / speed;
        float currentTime = 0;
        
        transform.LookAt(destinationPoint);

        float timeMultiplier = 1f / timeToTarget;

        while (currentTime < 1f)
        {
            Vector3 newPos = transform.position + direction * speed * Time.deltaTime;
            transform.position = newPos;
            transform.localScale = Vector3.one * Mathf.Lerp(startingSize, 1f, currentTime);
            currentTime += Time.deltaTime * timeMultiplier;
            yield return null;
        }

        transform.localScale = Vector3.one;
        // The last frame's step can pass the target, so the position is snapped exactly.
        transform.position = destinationPoint.position;

        // hasDagger is set before PlaceDagger, so a later dagger only destroys itself.
        if (!orbeMech.hasDagger)
        {
            orbeMech.hasDagger = true;
            orbeMech.PlaceDagger(transform.rotation);
        }

        Destroy(gameObject);
    }
}
