/*
 * After a delay, fades a set of skinned meshes in through their _Opacity shader value, holds them,
 * fades them out and destroys the object a second later.
 */
using UnityEngine;
using System.Collections;

public class BigLaushaniEffect : MonoBehaviour {

    public float timeToStartEffect;
    public float fadeInDuration;
    public float effectDuration;
    public float fadeOutDuration;

    public SkinnedMeshRenderer[] bigLaushaniRenderers;

    // Use this for initialization
    void Start ()
    {
        // Hidden at once so nothing shows during timeToStartEffect.
        SetOpacity(0);
        Invoke("StartEffect", timeToStartEffect);
	}

    void StartEffect ()
    {
        StartCoroutine(FadeIn());
    }

    void StopEffect ()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeIn ()
    {
        float t = 0;
        float tMult = 1 / fadeInDuration;
        while (t < 1)
        {
            SetOpacity(t);
            t += Time.deltaTime * tMult;
            yield return null;
        }
        SetOpacity(1);

        // effectDuration counts from the start of the fade-in: effectDuration 3 with
        // fadeInDuration 1 keeps the meshes opaque for 2 seconds, and if the fade-in alone is as
        // long or longer, the fade-out starts at once.
        float timeToStopEffect = effectDuration - fadeInDuration;

        if (timeToStopEffect <= 0)
        {
            StopEffect();
        }
        else
        {
            Invoke("StopEffect", timeToStopEffect);
        }


    }

    IEnumerator FadeOut ()
    {
        float t = 1;
        float tMult = 1 / fadeOutDuration;
        while (t > 0)
        {
            SetOpacity(t);
            t -= Time.deltaTime * tMult;
            yield return null;
        }
        SetOpacity(0);
        Destroy(this.gameObject,1f);

    }

    void SetOpacity (float value = 0)
    {
        for (int i = 0; i < bigLaushaniRenderers.Length; i++)
        {
            bigLaushaniRenderers[i].material.SetFloat("_Opacity", value);
        }
    }

}
