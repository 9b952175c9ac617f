/*
 * Fades in the emission of two renderer groups, heads and tails, on spawn, each with its own
 * duration. After timeToFadeOut it fades each group out and destroys the object once the slower
 * group finishes. Each fade scales the emission power found on the renderer's own material when
 * the fade begins, and the fade-out ends at exactly zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PuñosCargadosPS : MonoBehaviour
{
    public Renderer[] heads;
    public Renderer[] tails;

    [Space(5)]
    public float headFadeInDuration;
    public float tailFadeInDuration;

    [Space(2.5f)]
    public float headFadeOutDuration;
    public float tailFadeOutDuration;

    [Space(5)]
    public float timeToFadeOut;

    // Start is called before the first frame update
    void Start()
    {
        AppearMesh();

        Invoke("DissapearMesh", timeToFadeOut);
    }


    public void DissapearMesh()
    {
        // Stops any unfinished fade-in, so the fade-out starts from the partly reached emission.
        StopAllCoroutines();

        for (int i = 0; i < heads.Length; i++)
        {
            StartCoroutine(FadeOutEffect(headFadeOutDuration, heads[i].material));
        }

        for (int i = 0; i < tails.Length; i++)
        {
            StartCoroutine(FadeOutEffect(tailFadeOutDuration, tails[i].material));

        }

        // E.g. head 0.3 and tail 0.5 give 0.5, so the object is destroyed just as the tails reach
        // zero.
        float maxDuration = headFadeOutDuration > tailFadeOutDuration ? headFadeOutDuration : tailFadeOutDuration;

        Destroy(gameObject, maxDuration);
    }

    public void AppearMesh()
    {

        for (int i = 0; i < heads.Length; i++)
        {
            StartCoroutine(FadeInEffect(headFadeInDuration, heads[i].material));
        }

        for (int i = 0; i < tails.Length; i++)
        {
            StartCoroutine(FadeInEffect(tailFadeInDuration, tails[i].material));
        }
    }

    private IEnumerator FadeInEffect(float duration, Material mat)
    {
        // The emission authored on the material is the target; it climbs from zero, and the final
        // set removes the last frame's overshoot.
        float initialEmission = mat.GetFloat("_EmissionPower");
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat("_EmissionPower", initialEmission * currentTime);

            yield return null;
        }

        mat.SetFloat("_EmissionPower", initialEmission);
    }

    private IEnumerator FadeOutEffect(float duration, Material mat)
    {
        float initialEmission = mat.GetFloat("_EmissionPower");
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat("_EmissionPower", initialEmission * (1 - currentTime));

            yield return null;
        }

        mat.SetFloat("_EmissionPower", 0f);
    }
}
