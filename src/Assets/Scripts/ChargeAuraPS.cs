/*
 * Fades a set of aura meshes in and out through the alpha of their _TintColor, keeping the RGB of
 * auraColor, then destroys the object.
 */
using UnityEngine;
using System.Collections;

public class ChargeAuraPS : MonoBehaviour {

    [Header("Aura Control")]
    [Space(5)]
    public MeshRenderer[] aurasMeshes;
    [Space(2.5f)]
    public Color auraColor;
    [Space(2.5f)]
    public float fadeInDuration;
    public float fadeOutDuration;
    [Space(2.5f)]
    public float auraDuration;

	// Use this for initialization
	void Start () {

        foreach (MeshRenderer mr in aurasMeshes)
        {
            mr.material.SetColor("_TintColor", auraColor);
        }

        // StartCoroutine runs the first ramp step right away, so the auraColor alpha set above is
        // replaced within this same Start call.
        StartCoroutine(FadeAurasIn(fadeInDuration));
	}

    IEnumerator FadeAurasIn (float duration)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            SetAurasAlpha(currentTime);
            yield return null;
        }
        SetAurasAlpha(1);

        // auraDuration counts from the start of the fade-in: auraDuration 2 with fadeInDuration
        // 0.5 keeps the auras fully opaque for 1.5 seconds, and a non-positive remainder starts
        // the fade-out at once.
        float timeToStop = auraDuration - fadeInDuration;
        if (timeToStop <= 0)
        {
            StartFadeAuras();
        }
        else
        {
            Invoke("StartFadeAuras", timeToStop);
        }
    }

    IEnumerator FadeAurasOut(float duration)
    {
        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            SetAurasAlpha(currentTime);
            yield return null;
        }
        SetAurasAlpha(0);

        Destroy(this.gameObject);
    }

    void SetAurasAlpha (float value)
    {
        // Works on a copy, so the fades never change auraColor's own alpha.
        Color currentAuraColor = auraColor;
        currentAuraColor.a = value;

        for (int i = 0; i < aurasMeshes.Length; i++)
        {
            aurasMeshes[i].material.SetColor("_TintColor", currentAuraColor);
        }
    }
    void StartFadeAuras ()
    {
        StartCoroutine(FadeAurasOut(fadeOutDuration));
    }

}
