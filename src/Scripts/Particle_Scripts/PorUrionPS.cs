/*
 * Raises an energy value on the second material of a given skinned mesh on spawn and lowers it
 * again after timeToFadeOut. It also makes particle systems emit from that mesh.
 * InitializeParticles must run before the first fade-in step, which writes to the material it
 * stores.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PorUrionPS : MonoBehaviour
{
    public ParticleSystem[] meshedParticles;

    public float spearFadeInDuration;
    public float timeToFadeOut;
    public float spearFadeOutDuration;

    private Material spearEnergyMat;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SpearFadeIn(spearFadeInDuration));
        Invoke("FadeOutSpear", timeToFadeOut);
    }

    public void InitializeParticles(SkinnedMeshRenderer smr)
    {
        for (int i = 0; i < meshedParticles.Length; i++)
        {
            ParticleSystem.ShapeModule pSM = meshedParticles[i].shape;
            // ShapeModule is a struct view onto the particle system, so writing through the copy
            // still updates the system.
            pSM.skinnedMeshRenderer = smr;
        }

        // Only the material at index 1 is driven, so the mesh needs at least two material slots.
        spearEnergyMat = smr.materials[1];
    }

    private IEnumerator SpearFadeIn(float duration)
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            SetEnergyValue(currentTime);

            yield return null;
        }

        SetEnergyValue(1f);
    }

    private IEnumerator SpearFadeOut(float duration)
    {
        float currentTime = 1f;
        float timeMultiplier = 1f / duration;

        while (currentTime > 0f)
        {
            currentTime -= Time.deltaTime * timeMultiplier;

            SetEnergyValue(currentTime);

            yield return null;
        }

        SetEnergyValue(0f); 
    }

    private void SetEnergyValue(float value)
    {
        spearEnergyMat.SetFloat("_Charged", value);
    }

    private void FadeOutSpear()
    {
        // Cancels an unfinished fade-in; the fade-out then starts from 1 whatever level had been
        // reached.
        StopAllCoroutines();
        StartCoroutine(SpearFadeOut(spearFadeOutDuration));
    }

}
