/*
 * Fades in the emission of the dash meshes on spawn. After dashDuration it fades the emission out,
 * stops the particle systems and destroys the object. Each fade works on the renderer's own
 * material instance and scales the emission power read from that material when the fade starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgurosFireDashPS : MonoBehaviour
{
    public Renderer[] meshes;
    public ParticleSystem[] effects;

    [Space(5)]
    public float fadeInDuration;

    [Space(2.5f)]
    public float fadeOutDuration;

    [Space(5)]
    public float dashDuration;

    // Start is called before the first frame update
    void Start()
    {
        AppearMesh();

        Invoke("DissapearMesh", dashDuration);
    }


    public void DissapearMesh()
    {
        // Cancels any fade-in still running, so the fade-out begins from the partly reached
        // emission.
        StopAllCoroutines();

        for (int i = 0; i < meshes.Length; i++)
        {
            StartCoroutine(FadeOutEffect(fadeOutDuration, meshes[i].material));
        }

        for (int i = 0; i < effects.Length; i++)
        {
            // Stop ends emission but lets live particles finish; the extra second before Destroy
            // gives them time to do so.
            effects[i].Stop();

        }

        Destroy(gameObject, fadeOutDuration + 1f);
    }

    public void AppearMesh()
    {

        for (int i = 0; i < meshes.Length; i++)
        {
            StartCoroutine(FadeInEffect(fadeInDuration, meshes[i].material));
        }
    }

    private IEnumerator FadeInEffect(float duration, Material mat)
    {
        // The emission authored on the material is the fade-in target. The first frame writes only
        // a fraction of it, and the final set removes the last frame's overshoot.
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
