/*
 * Sets up a spawned throne effect. It enables level groups cumulatively up to a clamped level,
 * stretches their particles to the throne duration, fades the throne's audio, and schedules its
 * own destruction.
 */
using UnityEngine;

public class GalinaThrones : MonoBehaviour
{
    [HideInInspector]
    public int throneLevel;

    [HideInInspector]
    public float throneDuration = 4;

    public ParticleSystem parentSystem;

    public ThroneLevels[] lvls;

    public void InitializeData(int type, int time)
    {
        // The level comes from the type argument clamped to 0..2; for example, 5 becomes 2 and
        // enables lvls[0] through lvls[2]. lvls needs at least three entries for level 2.
        throneLevel = Mathf.Clamp(type, 0, 2);

        // The duration is fixed at 10 seconds whatever the arguments are.
        throneDuration = 10F;

        StartCoroutine(AudioController.audioFadeOutFromTimeToMin(GetComponent<AudioSource>(), throneDuration, 2, 0));

        for (int i = 0; i <= throneLevel; i++)
        {
            ThroneLevels tl = lvls[i];

            lvls[i].levelParent.SetActive(true);

            // Looping Particles
            for (int j = 0; j < tl.loopingParticles.Length; j++)
            {
                // Unity does not accept a main.duration change while the system is playing, so the
                // system is stopped, changed and restarted.
                tl.loopingParticles[j].Stop();
                var mainModule = tl.loopingParticles[j].main;
                mainModule.duration = throneDuration;
                tl.loopingParticles[j].Play();
            }

            //Burst Particles
            for (int k = 0; k < tl.burstParticles.Length; k++)
            {
                var mainModule = tl.burstParticles[k].main;
                // Each burst system emits one particle that lives for the whole throne duration.
                mainModule.startLifetimeMultiplier = throneDuration;
                tl.burstParticles[k].Emit(1);
            }

            // Half Time Particles
            if (tl.halfTimeParticles != null && tl.halfTimeParticles.Length > 0)
            {
                for (int l = 0; l < tl.halfTimeParticles.Length; l++)
                {
                    tl.halfTimeParticles[l].Stop();
                    var mainModule = tl.halfTimeParticles[l].main;
                    mainModule.duration = throneDuration * 0.5F;
                    tl.halfTimeParticles[l].Play();
                }
            }
        }

        // Destruction comes 8 seconds after the throne duration ends, which is 18 seconds in
        // total.
        Destroy(gameObject, throneDuration + 8);
    }
}
