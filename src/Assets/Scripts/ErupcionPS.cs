/*
 * Plays a one-shot eruption. The vulcan material's _AppearanceAmount fades from 0 to 1. After
 * vulcanDuration the particle effects stop and the same value fades back to 0. Later the grieta
 * material's _Transparency fades to 0 and the object destroys itself. Start schedules every step,
 * with Invoke timers measured from Start.
 */
using UnityEngine;
using System.Collections;

public class ErupcionPS : MonoBehaviour
{
    public MeshRenderer vulcan, grieta;
    public ParticleSystem[] effects;

    public float vulcanDuration;
    public float fadeInDuration;
    public float fadeOutDuration;

    public float grietaFadeOutDuration;
    public float timeToStartDissapearingGrieta;

    void Start()
    {
        StartCoroutine(FadeIn(fadeInDuration));

        // Invoke finds the method by its name as a string, so renaming the method breaks this
        // call.
        Invoke("StopVulcan", vulcanDuration);

        // The delay is measured from Start, not from the end of the vulcan fade-out.
        Invoke("DisappearGrieta", vulcanDuration + timeToStartDissapearingGrieta);
    }

    void StopVulcan()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Stop();
        }

        StartCoroutine(FadeOut(fadeOutDuration));
    }

    void DisappearGrieta()
    {
        StartCoroutine(FadeGrietaOut(grietaFadeOutDuration));
    }

    IEnumerator FadeIn(float duration)
    {
        float currentTime = 0f;
        // Example: a duration of 2 gives a rate of 0.5 per second, so the fade takes 2 seconds.
        float timeMultiplier = (1 / duration);

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            vulcan.material.SetFloat("_AppearanceAmount", currentTime);
            yield return null;
        }
        // The last step can pass 1, so the value is set to exactly 1 at the end.
        vulcan.material.SetFloat("_AppearanceAmount", 1f);
    }

    IEnumerator FadeOut(float duration)
    {
        float currentTime = 1f;
        float timeMultiplier = (1 / duration);

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            vulcan.material.SetFloat("_AppearanceAmount", currentTime);
            yield return null;
        }
        // Sets the value to exactly 0 after a step that went below 0.
        vulcan.material.SetFloat("_AppearanceAmount", 0f);
    }

    IEnumerator FadeGrietaOut(float duration)
    {
        float currentTime = 1f;
        float timeMultiplier = (1 / duration);

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            grieta.material.SetFloat("_Transparency", currentTime);
            yield return null;
        }
        grieta.material.SetFloat("_Transparency", 0f);

        // Removes the whole eruption object once the grieta fade is done.
        Destroy(this.gameObject);
    }
}
