/*
 * Fades a shadow in and out by writing the _Evolution float, from 0 to 1 and back, on every
 * material of the listed renderers. Appearing runs from Start only when appearOnStart is set. It
 * then either starts Disappearing at once or schedules Dissolve, which can also be called from
 * outside. Disappearing stops the listed particle systems and destroys objectToDestroy three
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DissapearingShadow : MonoBehaviour
{
    public bool appearOnStart;
    public Renderer[] meshes;
    public ParticleSystem[] particles;
    public GameObject objectToDestroy;
    
    [Space(5f)]public float appearingDuration;
    //Time between the shadow appearing and dissapearing
    public float timeToDissapear;
    
    public float dissapearDuration;

    
    // Start is called before the first frame update
    void Start()
    {
        if (!appearOnStart) return;

        StartCoroutine(Appearing(appearingDuration));
    }

    IEnumerator Appearing(float duration)
    {
        float currentTime = 0;
        // Progress rises by deltaTime/duration each frame; the value passed after the loop can
        // slightly exceed 1.
        float timeMultiplier = 1 / duration;

        //Me aparezco
        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            SetShadowEvolution(currentTime);
            yield return null;
        }
        SetShadowEvolution(currentTime);


        // timeToDissapear counts from when appearing began, so the appearing time is subtracted.
        // Example: appearingDuration 1 and timeToDissapear 3 wait 2 more seconds before Dissolve.
        float timetoFadeOut = timeToDissapear - duration;

        //Si el tiempo de aparición ya es mayor que el tiempo que ha de durar con la sombra aparecida el resto es 0
        if (timetoFadeOut <= 0)
        {
            StartCoroutine(Disappearing(dissapearDuration));
        }
        else
        {
            Invoke("Dissolve", timetoFadeOut);
        }
    }
    
    IEnumerator Disappearing(float duration)
    {
        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            SetShadowEvolution(currentTime);
            yield return null;
        }
        SetShadowEvolution(currentTime);
        for (int i = 0; i < particles.Length; i++) particles[i].Stop();
        
        Destroy(objectToDestroy, 3);
    }

    public void Dissolve()
    {
        StartCoroutine(Disappearing(dissapearDuration));
    }

    void SetShadowEvolution(float value)
    {
        
        for (int i = 0; i < meshes.Length; i++)
        {
            // Renderer.materials yields this renderer's own material instances, so each renderer's
            // value is set separately.
            Material[] mats = meshes[i].materials;

            foreach (Material mat in mats)
            {
                mat.SetFloat("_Evolution", value);
            }
        }
    }
}
