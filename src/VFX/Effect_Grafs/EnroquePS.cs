/*
 * Fades in, and later fades out, every renderer under bigBerani by writing the _Transparency float
 * on their materials. Start sets the value to 0 and schedules the fade-in and the fade-out with
 * separate timers, both counted from Start. Each fade steps the value by deltaTime/duration per
 * frame and ends on an exact 0 or 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EnroquePS : MonoBehaviour
{
    [Space(5f)]
/// Berani Effect
///
    [Header("Big Berani Effect")]
    public GameObject bigBerani;
    Renderer[] bigBeraniRends;

    [Space(3f)]
    public float timeToAppearBerani;
    public float timeToDissapearBerani;

    [Space(2f)]
    public float beraniFadeInDuration;
    public float beraniFadeOutDuration;

    void Start()
    {
//Berani
        bigBeraniRends = bigBerani.GetComponentsInChildren<Renderer>();

        SetBeraniTransparency(0);
        Invoke("StartBeraniFadeIn", timeToAppearBerani);
        Invoke("StartBeraniFadeOut", timeToDissapearBerani);

    }
    void SetBeraniTransparency(float value)
    {
        for (int i = 0; i < bigBeraniRends.Length; i++)
        {
            // Renderer.material gives each renderer its own material instance, so the shared asset
            // is left as it is.
            bigBeraniRends[i].material.SetFloat("_Transparency", value);
        }
    }

    void StartBeraniFadeOut()
    {
        // Stops a fade-in that is still running so two coroutines do not write the value at once.
        // The fade-out always starts at 1, whatever value the fade-in had reached.
        StopAllCoroutines();
        StartCoroutine(FadeBeraniOut(beraniFadeOutDuration));
    }

    void StartBeraniFadeIn()
    {
        StartCoroutine(FadeBeraniIn(beraniFadeInDuration));
    }

    IEnumerator FadeBeraniIn(float duration)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            SetBeraniTransparency(currentTime);
            yield return null;
        }
        SetBeraniTransparency(1);
    }

    IEnumerator FadeBeraniOut(float duration)
    {
        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            SetBeraniTransparency(currentTime);
            yield return null;
        }
        SetBeraniTransparency(0);
    }
}
