/*
 * Stops every listed particle system once, time seconds after Start. A null or empty array does
 * nothing.
 */
using UnityEngine;

public class TimedParticles : MonoBehaviour
{
    public ParticleSystem[] particles;
    public float time;

    // Start is called before the first frame update
    void Start()
    {
        // Invoke looks up the method by name, so renaming StopParticles silently stops the call.
        Invoke("StopParticles", time);
    }

    void StopParticles()
    {
        if (particles != null && particles.Length > 0)
        {
            foreach (ParticleSystem particle in particles)
            {
                particle.Stop();
            }
        }
    }
}
