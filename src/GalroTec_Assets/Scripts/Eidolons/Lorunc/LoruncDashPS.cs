/*
 * Fades the dash meshes' chosen material property from 0 to 1 and holds it. It then stops the
 * extra particles, fades the property back to 0, detaches, and destroys itself a second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoruncDashPS : MonoBehaviour
{
    public float DashDuration;
    public float fadeInDuration;
    public float fadeOutDuration;
    public string materialPropertyToChange;

    public MeshRenderer[] dashMeshes;
	public ParticleSystem[] aditionalEffects;


    void Start()
    {
        StartCoroutine(FadeIn(fadeInDuration));
    }

    IEnumerator FadeIn(float duration)
	{
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while(currentTime < 1f)
		{
            currentTime += Time.deltaTime * timeMultiplier;

            SetTransparency(currentTime);
            yield return null;
		}

        SetTransparency(1f);

        // The hold fills the rest of DashDuration, so fade-out begins DashDuration after Start:
        // with DashDuration 1 and fadeInDuration 0.3 it waits 0.7 seconds, and if fading in takes
        // as long or longer, fade-out starts at once.
        float timetoFadeOut = DashDuration - duration;

		if (timetoFadeOut <= 0f)
		{
            StartCoroutine(FadeOut(fadeOutDuration));

        }
        else
        {
            Invoke("InvokeFadeOut", timetoFadeOut);
        }

	}

    void InvokeFadeOut()
	{
        StartCoroutine(FadeOut(fadeOutDuration));
    }

    IEnumerator FadeOut(float duration)
	{
		foreach (ParticleSystem ps in aditionalEffects)
		{
			ps.Stop();
		}

		float currentTime = 1f;
        float timeMultiplier = 1f / duration;

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            SetTransparency(currentTime);
            yield return null;
        }

        SetTransparency(0f);

        // Unparented so the lingering object no longer moves with its parent during its last
        // second.
        transform.SetParent(null);
        Destroy(gameObject, 1f);
    }


    void SetTransparency(float value)
	{
        foreach (MeshRenderer mesh in dashMeshes)
        {
            mesh.material.SetFloat(materialPropertyToChange, value);
        }
    }
}
