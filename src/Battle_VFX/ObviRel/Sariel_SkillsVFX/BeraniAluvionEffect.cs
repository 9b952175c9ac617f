/*
 * Sets the duration of the spear and secondary particle systems from inspector values. StopEffect
 * stops every listed particle system and destroys the object after destroyTime. When timedEffect
 * is set, StopEffect runs automatically after effectDuration; otherwise it has to be called from
 * outside.
 */
using UnityEngine;

public class BeraniAluvionEffect : MonoBehaviour
{
    public float effectDuration;
    public bool timedEffect;
    public float destroyTime;

    [Space(5), Header("Spears Effect"), Space(5)]
    public ParticleSystem spearsEffect;
    public float spearsRate;

    [Space(5), Header("Secondary Effect"), Space(5)]
    public ParticleSystem[] secondaryEffects;
    public float secondaryEffectsRate;

    [Header("Normal Effects")]
    [Space(5)]
    public ParticleSystem[] normalEffects;
    bool hasStoppedEffect;

    void Start ()
    {
        EffectsRate();

        if (!timedEffect)
            return;

        Invoke("StopEffect", effectDuration);
    }

    void EffectsRate()
    {

        foreach (ParticleSystem sec in secondaryEffects)
        {
            // The system is stopped first because Unity does not allow changing main.duration
            // while it is playing.
            sec.Stop();
            ParticleSystem.MainModule secModule = sec.main;

            secModule.duration = secondaryEffectsRate;

            sec.Play();
        }

        spearsEffect.Stop();
        ParticleSystem.MainModule spearModule = spearsEffect.main;
        spearModule.duration = spearsRate;
        spearsEffect.Play();
    }

    public void StopEffect()
    {
        // Guards against a second call, e.g. when both the timed Invoke and an outside call fire.
        if (hasStoppedEffect)
            return;

        hasStoppedEffect = true;

        foreach (ParticleSystem sec in secondaryEffects)
            sec.Stop();

        foreach (ParticleSystem part in normalEffects)
            part.Stop();

        spearsEffect.Stop();

        Destroy(this.gameObject, destroyTime);
    }
}
