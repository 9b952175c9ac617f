/*
 * Animates a shield bubble that grows from zero on spawn, reacts to each hit with a timed
 * deformation and colour flash on its material, and bursts on the numGolpes-th hit. Hits are
 * ignored until growth has finished and after the burst. The material's starting fresnel colour
 * and turbulence are read once in Start and serve as the resting values every hit animation
 * returns to.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PompaProtectoraPS : MonoBehaviour
{
    public int numGolpes;
    private int currentHitCount;

    public AnimationCurve deformStrenghtCurve;
    public AnimationCurve hitColorCurve;

    public float hitEffectDuration;
    public Color hitColor;
    private Color fresnelColor;

    private Material mat;
    private float normalTurbulence;
    public float onHitTurbulence;

    public float growDuration;

    ParticleSystem[] effects;
    MeshRenderer mr;
    public AudioSource splashAudio;
    public AudioSource golpeEscudoAudio;

    public bool hit;
    private bool hasGrown;

    // Start is called before the first frame update
    void Start()
    {
        //GetMaterial
        mr = GetComponentInChildren<MeshRenderer>();
        // Renderer.material gives this renderer its own material instance, so property changes
        // affect only this shield.
        mat = mr.material;
        effects = mr.gameObject.GetComponentsInChildren<ParticleSystem>();
        fresnelColor = mat.GetColor("_FresnelColor");
        normalTurbulence = mat.GetFloat("_ReflectionTurbulence");

        StartCoroutine(GrowShield());

        golpeEscudoAudio = GetComponents<AudioSource>()[0];
        splashAudio = GetComponents<AudioSource>()[0];
    }

    // Update is called once per frame
    void Update()
    {
        
        if(hit)
        {
            GetHit();
            hit = false;
        }

    }

    public void GetHit()
    {
        // With numGolpes 3, hits one and two deform the bubble, hit three bursts it, and any later
        // hit returns here.
        if (currentHitCount >= numGolpes || !hasGrown) return;
        
        currentHitCount++;

        //audio
        if (golpeEscudoAudio)
        {
            AudioController.current.audioPSW(golpeEscudoAudio, true);
        }

        //check if shield explodes or changes color
        if (currentHitCount == numGolpes)
        {
            ExplodeBubble();
            return;
        }

        // Cancels a deformation still in progress so a new hit restarts the animation from its
        // beginning. GrowShield has already finished at this point, because hasGrown is true.
        StopAllCoroutines();

        StartCoroutine(DeformBubble());

    }

    private void ExplodeBubble()
    {
        //exploding effect
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Play();
        }

        //audio
        if (splashAudio)
        {
            AudioController.current.audioPSW(splashAudio, true);
        }

        // Detached so the burst particles stay where the shield was; the mesh is hidden and the
        // object is removed 3 seconds later.
        transform.SetParent(null);
        mr.enabled = false;

        Destroy(gameObject, 3f);
    }

    private IEnumerator DeformBubble()
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / hitEffectDuration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat("_AmplitudeMult", deformStrenghtCurve.Evaluate(currentTime));
            mat.SetColor("_FresnelColor", Color.Lerp(fresnelColor, hitColor, hitColorCurve.Evaluate(currentTime)));
            // Colour and turbulence share one curve, so they flash together, while deformation
            // strength follows its own curve.
            mat.SetFloat("_ReflectionTurbulence", Mathf.Lerp(normalTurbulence,onHitTurbulence, hitColorCurve.Evaluate(currentTime)));

            yield return null;
        }

        // Writes the resting values explicitly, since the curves' end values need not return to
        // them.
        mat.SetFloat("_AmplitudeMult", 0f);
        mat.SetColor("_FresnelColor", fresnelColor);
        mat.SetFloat("_ReflectionTurbulence", normalTurbulence);
    }

    private IEnumerator GrowShield()
    {
        float currentTime = 0f;
        float timeMultiplier = 1f / growDuration;
        // Only the x component is read, so the shield grows uniformly to that size from zero.
        float scale = mr.transform.localScale.x;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mr.transform.localScale = Vector3.one * scale * currentTime;

            yield return null;
        }

        mr.transform.localScale = Vector3.one * scale;
        hasGrown = true;
    }

}
