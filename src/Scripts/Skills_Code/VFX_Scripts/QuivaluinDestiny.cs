/*
 * After a delay, fades in the _Opacity of a set of renderers, keeps them visible, then fades them
 * out and destroys the object. timeToFadeOut is measured from the start of the fade-in: with
 * fadeInDuration 1 and timeToFadeOut 3, the fade-out begins 2 seconds after the fade-in ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuivaluinDestiny : MonoBehaviour
{
    public float timeToFadeIn;
    public float fadeInDuration;
    public float timeToFadeOut;
    public float fadeOutDuration;
    public Renderer[] rends;

    // Start is called before the first frame update
    void Start()
    {
        // Starts fully transparent so nothing shows during the initial delay.
        SetOpacity(0f);

        if (timeToFadeIn <= 0f) StartEffect();
        else Invoke("StartEffect", timeToFadeIn);
    }


    public void StartEffect()
    {
        StartCoroutine(FadeIn());
    }

    public void StopEffect()
    {
        StartCoroutine(FadeOut());
    }

    private IEnumerator FadeIn()
    {
        float t = 0f;
        float tMult = 1f / fadeInDuration;

        while (t < 1f)
        {
            t += Time.deltaTime * tMult;

            SetOpacity(t);

            yield return null;
        }

        SetOpacity(1f);
        float fadeOutTime = timeToFadeOut - fadeInDuration;
        // If the fade-in lasts as long as timeToFadeOut or longer, the fade-out starts
        // immediately.
        if (fadeOutTime <= 0f) StopEffect();
        else Invoke("StopEffect", fadeOutTime);
    }

    private IEnumerator FadeOut()
    {
        float t = 1f;
        float tMult = 1f / fadeOutDuration;

        while (t > 0f)
        {
            t -= Time.deltaTime * tMult;

            SetOpacity(t);

            yield return null;
        }

        SetOpacity(0f);
        Destroy(gameObject);
    }

    public void SetOpacity(float value)
    {
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].material.SetFloat("_Opacity", value);
        }
    }
}
