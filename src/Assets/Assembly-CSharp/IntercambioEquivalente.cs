/*
 * Flies an effect toward the gal object while spinning its first child around the travel
 * direction, with both speed and spin growing over time. Start picks a random initial spin angle,
 * spawns a short start effect and plays this object's audio. Within distanceToDestroy, the trails
 * stop, a final effect is attached to gal, and this object is destroyed after the first trail's
 * duration.
 */
using UnityEngine;

public class IntercambioEquivalente : MonoBehaviour
{
    public ParticleSystem[] trails;
    Transform center;

    public float startingSpeed;
    public float speedIncrementMultiplier;
    public float startingRotationSpeed;
    public float rotationSpeedIncrementMultiplier;

    public float distanceToDestroy;

    public GameObject gal;
    public GameObject startEffect;
    public GameObject finalEffect;
    bool endEffect = false;

    float speed;
    float rotationSpeed;
    // Start is called before the first frame update
    void Start()
    {
        rotationSpeed = startingRotationSpeed;
        speed = startingSpeed;
        center = transform.GetChild(0);
        Vector3 rotateVector = (gal.transform.position - transform.position).normalized;
        center.RotateAround(center.position, rotateVector, Random.Range(-360, 360));
        GameObject effect = Instantiate(startEffect, transform.position, Quaternion.identity);
        Destroy(effect, 0.5f);
        AudioController.current.audioPS(GetComponent<AudioSource>(), true);
    }

    // Update is called once per frame
    void Update()
    {
        // Every frame after the end returns here, but the frame that triggers the end still moves
        // once more below.
        if (endEffect) return;
        if(Vector3.Distance(gal.transform.position, transform.position) <= distanceToDestroy)
        {
            foreach (ParticleSystem ps in trails)
            {
                if (ps.isPlaying)
                {
                    ps.Stop();
                }
            }
            endEffect = true;
            GameObject finalFx = Instantiate(finalEffect, gal.transform.position, Quaternion.identity, gal.transform);
            // Dividing the prefab's world scale by gal's cancels the parent's scale, so the effect
            // keeps its prefab size: a prefab scale of 1 under a gal scaled 2 gets a local scale
            // of 0.5.
            finalFx.transform.localScale = new Vector3(finalEffect.transform.lossyScale.x/gal.transform.lossyScale.x, finalEffect.transform.lossyScale.y / gal.transform.lossyScale.y, finalEffect.transform.lossyScale.z / gal.transform.lossyScale.z);
            Destroy(finalFx, 1.5f);
            Destroy(gameObject, trails[0].main.duration);
        }
        Vector3 rotateVector = (gal.transform.position - transform.position).normalized;
        // rotationSpeed is in degrees applied once per frame, and both it and speed grow linearly
        // with elapsed time.
        center.RotateAround(center.position, rotateVector, rotationSpeed);
        transform.Translate(rotateVector * speed *Time.deltaTime);
        speed += Time.deltaTime * speedIncrementMultiplier;
        rotationSpeed += Time.deltaTime * rotationSpeedIncrementMultiplier;
    }
}
