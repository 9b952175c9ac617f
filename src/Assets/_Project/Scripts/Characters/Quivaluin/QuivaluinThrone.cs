/*
 * Sets up a throne effect for a given time: it hands its AudioSource and that time to
 * AudioController's fade routine, stretches looping particles to that duration, emits one burst
 * particle living that long and destroys itself four seconds after.
 */
using UnityEngine;

public class QuivaluinThrone : MonoBehaviour
{
    public ParticleSystem[] loopingParticles;
    public ParticleSystem[] burstParticles;

    public void InitializeData(float time)
    {
        StartCoroutine(AudioController.audioFadeOutFromTimeToMin(GetComponent<AudioSource>(), time, 2, 0));

        for (int i = 0; i < loopingParticles.Length; i++)
        {
            // Stopped first because Unity does not allow changing duration on a playing system.
            loopingParticles[i].Stop();
            var ma = loopingParticles[i].main;
            ma.duration = time;
            loopingParticles[i].Play();
        }

        for (int i = 0; i < burstParticles.Length; i++)
        {
            var ma = burstParticles[i].main;
            ma.startLifetimeMultiplier = time;
            burstParticles[i].Emit(1);
        }
        
        Destroy(gameObject, time + 4);
    }
}
