using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rift fades in while the projectiles are shown. Projectile emission then fades and the sparks
/// stop. When emission reaches 0, the rift opacity fades and the whole object is destroyed.
/// </summary>
public class DobleAguijonController : MonoBehaviour
{

    
    
    [Header("Effect Control Variables")]
    [Space(5f)][Header("Projectile")]
    ///Delay until shader is controlled by script overiding animation
    public float timeToStartProjectileFade;
    public float projectileFadeOutTime;

    [Header("Rift")]
    ///Animation Curve for the emission polar axis animation
    public AnimationCurve riftAppearsCurve;
    ///Delay until shader is controlled by script overiding animation
    public float timeToStartRiftFade;
    ///Rift fade out time (the fade becomes a frame by frame lerp controll by script because
    ///.. We need the shader control)
    public float riftFadeOutTime;

    //Projectile references
    [Space(10f)][Header("Left Projectile")][Space(5f)]
    ///Reference to first group of projectiles
    public GameObject leftProjectileContainer;
    public MeshRenderer[] leftProjectiles;
    public MeshRenderer[] leftProjectilesRift;
    public ParticleSystem[] leftProjectileSparks;

    private void Awake()
    {
        leftProjectileContainer.SetActive(true);
        //Delay until shader is controlled by script overiding animation
        Invoke("FadeFirstProjectileRow", timeToStartProjectileFade);

        // Uses the same duration as the delay before the projectile fade, so the rift is fully in
        // when the projectiles start fading.
        StartCoroutine(FadeRiftIn(timeToStartProjectileFade, leftProjectilesRift));
    }

    void FadeFirstProjectileRow()
    {
        StartCoroutine(FadeProjectileOut(projectileFadeOutTime, leftProjectiles));
        StopSparks(leftProjectileSparks);
    }

    IEnumerator FadeProjectileOut(float duration, MeshRenderer[] mrs)
    {
        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            SetMaterialProperty(mrs, currentTime, "_EmissionAmount");
            yield return null;
        }
        SetMaterialProperty(mrs, 0, "_EmissionAmount");
        // The rift fade-out starts only once emission is fully 0, so the rift outlasts the
        // projectiles.
        StartRiftFades();
    }
    IEnumerator FadeRiftIn(float duration, MeshRenderer[] mrs)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            // On the last frame currentTime may exceed 1, so the curve is sampled past its end.
            // The line after the loop then sets exactly 1.
            SetMaterialProperty(mrs, riftAppearsCurve.Evaluate(currentTime) , "_LeftEvolution");
            yield return null;
        }
        // A zero duration makes the multiplier infinite and finishes every fade in a single frame.
        SetMaterialProperty(mrs, 1, "_LeftEvolution");
    }

    IEnumerator FadeRiftOut(float duration, MeshRenderer[] izq)
    {
        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            SetMaterialProperty(izq, currentTime, "_Opacity");
            yield return null;
        }
        SetMaterialProperty(izq, 0, "_Opacity");

        // Ends the effect. Any coroutine still running on it stops too.
        Destroy(gameObject);
    }

    void SetMaterialProperty(MeshRenderer[] mrs, float value, string property)
    {
        for (int i = 0; i < mrs.Length; i++)
        {
            // Renderer.material instances the material on first access, so each projectile fades
            // on its own.
            mrs[i].material.SetFloat(property, value);
        }
    }

    void StopSparks(ParticleSystem[] pSystem)
    {
        foreach( ParticleSystem ps in pSystem)
        {
            ps.Stop();
        }
    }

    void StartRiftFades()
    {
        StartCoroutine(FadeRiftOut(riftFadeOutTime, leftProjectilesRift));
    }
}
