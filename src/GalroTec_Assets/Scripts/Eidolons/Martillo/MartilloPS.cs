/*
 * Runs a hammer-strike effect on timers started from Start. The hammer fire fades in at once and
 * fades out after hammerDuration, while its particles stop. Separately, the ground rifts switch on
 * after timeToActivateRifts: their fire emission ramps up, falls after riftsDuration, and after
 * timeToDissapearRifts the rock meshes fade their transparency out and the object destroys itself.
 * The hammer and rift chains run on independent timers, and only the last rift stage ends the
 * object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MartilloPS : MonoBehaviour
{
    [Header("Hammer")]
    [Space(5)]
    public MeshRenderer[] hammerFireMesh;
    public ParticleSystem[] hammerEffects;

    [Space(2.5f)]
    public float hammerDuration;
    public float hammerFadeInDuration;
    public float hammerFadeOutDuration;

    [Space(10f)]
    [Header("Rifts")]
    [Space(5)]
    public GameObject groundRifts;
    public MeshRenderer[] riftsFire;
    public MeshRenderer[] riftsRock;
    public ParticleSystem[] riftsEffects;

    [Space(2.5f)]
    public float timeToActivateRifts;
    public float riftsDuration;
    public float riftsFireFadeInDuration;
    public float riftsFireFadeOutDuration;

    [Space(2.5f)]
    public float timeToDissapearRifts;
    public float riftsFadeOutDuration;



    void Start()
    {
        // Hidden first so the rifts only appear once ActivateRifts fires.
        groundRifts.SetActive(false);

        //Hammer
        Invoke("ActivateRifts", timeToActivateRifts);
        ActivateHammer();
    }

    void ActivateHammer()
    {
        for (int i = 0; i < hammerFireMesh.Length; i++)
        {
            StartCoroutine(HammerFade(hammerFadeInDuration, hammerFireMesh[i].material, "_FadeInAmount"));
        }

        Invoke("DeactivateHammer", hammerDuration);
    }

    void DeactivateHammer()
    {
        for (int i = 0; i < hammerFireMesh.Length; i++)
        {
            // Fading out drives a separate property upward from 0 to 1, the same way fading in
            // does, so the fade-in value stays at 1.
            StartCoroutine(HammerFade(hammerFadeOutDuration, hammerFireMesh[i].material, "_FadeOutAmount"));
        }

        foreach (ParticleSystem ef in hammerEffects)
        {
            ef.Stop();
        }
    }


    //Rifts
    void ActivateRifts()
    {
        groundRifts.SetActive(true);

        for (int i = 0; i < riftsFire.Length; i++)
        {
            StartCoroutine(FadeIn(riftsFireFadeInDuration, riftsFire[i].material));
        }

        Invoke("DeactivateRifts", riftsDuration);
    }

    void DeactivateRifts()
    {
        for (int i = 0; i < riftsFire.Length; i++)
        {
            StartCoroutine(FadeOut(riftsFireFadeOutDuration, riftsFire[i].material));
        }

        foreach (ParticleSystem ef in riftsEffects)
        {
            ef.Stop();
        }

        // Example: activation 0.5, riftsDuration 2, timeToDissapearRifts 1 and
        // riftsFadeOutDuration 1 light the rifts at 0.5 s, dim their fire at 2.5 s, fade the rocks
        // at 3.5 s and destroy everything at 5.5 s.
        Invoke("DeactivateRiftsRocks", timeToDissapearRifts);
    }

    void DeactivateRiftsRocks()
    {
        for (int i = 0; i < riftsRock.Length; i++)
        {
            StartCoroutine(FadeRiftOut(riftsFadeOutDuration, riftsRock[i].material));
        }

        Destroy(gameObject, riftsFadeOutDuration + 1f);
    }

    IEnumerator FadeIn(float duration, Material mat)
    {
        // The emission the material already has is the target, reached from zero.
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


    IEnumerator FadeOut(float duration, Material mat)
    {
        // Starts from whatever emission is current, so if the fade-in has not finished yet, both
        // coroutines write the property each frame.
        float initialEmission = mat.GetFloat("_EmissionPower");
        float currentTime = 1f;
        float timeMultiplier = 1f / duration;

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            mat.SetFloat("_EmissionPower", initialEmission * currentTime);
            yield return null;
        }

        mat.SetFloat("_EmissionPower", 0f);
    }

    IEnumerator HammerFade(float duration, Material mat, string property)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat(property, currentTime);
            yield return null;
        }

        mat.SetFloat(property, 1f);
    }

    IEnumerator FadeRiftOut(float duration, Material mat)
    {
        float currentTime = 1f;
        float timeMultiplier = 1f / duration;

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            mat.SetFloat("_Transparency", currentTime);
            yield return null;
        }

        mat.SetFloat("_Transparency", 0f);
    }
}
