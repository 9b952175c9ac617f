/*
 * Fades a float property of the renderer's material from 0 to 1 over fadeInDuration when the
 * object starts. On Dissapear it stops every listed particle system. It then fades the property
 * back to 0 and destroys the object, or, when there is no renderer or the material lacks the
 * property, destroys it after destroyTime. Setting the diss flag in the inspector triggers
 * Dissapear once.
 */
using System.Collections;
using UnityEngine;

public class ValvathosTrapPS : MonoBehaviour
{
    public MeshRenderer mr;

    public ParticleSystem[] effects;
    public float destroyTime;

    public string floatProperty;

    bool hasProperty;
    public float fadeInDuration;
    public float fadeOutDuration;

    [Header("Testing")]
    public bool diss;

    private void Start()
    {
        // hasProperty makes Dissapear choose between fading out and a timed destroy; without a
        // renderer or the property there is no fade-in either.
        hasProperty = true;

        if (mr == null)
        {
            hasProperty = false;
            return;
        }

        if (!mr.material.HasProperty(floatProperty))
        {
            hasProperty = false;
            return;
        }
           
        SetMaterialProperty(0);
        StartCoroutine(FadeIn(fadeInDuration));
    }

    private void Update()
    {
        if(diss)
        {
            Dissapear();
            diss = false;
        }
    }

    public void Dissapear()
    {
        if(effects != null && effects.Length > 0)
        {
            for (int i = 0; i < effects.Length; i++)
            {
                if (effects[i] != null)
                    effects[i].Stop();
            }
        }

        if(!hasProperty)
        {
            Destroy(gameObject, destroyTime);
            return;
        }

        StartCoroutine(FadeOut(fadeOutDuration));
    }

    IEnumerator FadeIn(float duration)
    {
        float currentTime = 0f; // Tiempo actual de la particula.
        // Example: duration 0.5 with 0.1 second frames steps 0.2 per frame and passes 1 after five
        // frames; the final call sets the value back to exactly 1.
        float timeMultiplier = 1 / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            SetMaterialProperty(currentTime);
            yield return null;
        }
        SetMaterialProperty(1);
    }

    IEnumerator FadeOut(float duration)
    {
        float currentTime = 1f; // Tiempo actual de la particula.
        float timeMultiplier = 1 / duration;

        while (currentTime > 0f)
        {
            // Counts down from 1 and destroys the object once the value passes 0, without using
            // destroyTime.
            currentTime -= Time.deltaTime * timeMultiplier;
            SetMaterialProperty(currentTime);
            yield return null;
        }

        Destroy(gameObject);
    }

    void SetMaterialProperty(float value)
    {
        mr.material.SetFloat(floatProperty, value);
    }
}
