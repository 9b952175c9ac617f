/*
 * Runs a timed effect: the parent starts at zero scale and grows along growingCurve to scaleMult
 * after timeToStartEffect seconds. After effectDuration, counted from the start of growth, it
 * stops all particles, fades the meshes and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class SangreOscuraEffectController : MonoBehaviour
{
    public float timeToStartEffect;
    public float effectDuration;
    public float fadeOutDuration;
    
    public float scaleMult;
    public float growDuration;
    public AnimationCurve growingCurve;
    
    public Transform effectParent;
    public ParticleSystem[] effects;
    public MeshRenderer[] meshes;

    private void Awake()
    {
        effectParent.localScale = Vector3.zero;
    }

    void Start()
    {
        Invoke("StartEffect", timeToStartEffect);
    }

    void StartEffect()
    {
        Invoke("StopEffect", effectDuration);
        StartCoroutine(GrowEffect());
    }

    void StopEffect()
    {
        for (int i = 0; i < effects.Length; i++)
        {
            effects[i].Stop();
        }

        for (int i = 0; i < meshes.Length; i++)
        {
            StartCoroutine(FadeOutMesh(meshes[i].material));
        }

        // Destroyed three seconds after stopping, so a fadeOutDuration longer than that is cut
        // short.
        Destroy(this.gameObject, 3);
    }

    IEnumerator GrowEffect()
    {
        float t = 0;
        float tMult = 1f / growDuration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            effectParent.localScale = Vector3.one * scaleMult * growingCurve.Evaluate(t);
            yield return null;
        }

        effectParent.localScale = Vector3.one * scaleMult;
        // Needs at least two effects; the last two are held back until growth ends.
        effects[effects.Length - 1].Play();
        effects[effects.Length - 2].Play();
    }

    IEnumerator FadeOutMesh(Material mat)
    {
        // Alpha restarts from 1 whatever the material's current alpha, falling linearly to 0 over
        // fadeOutDuration seconds.
        float t = 1;
        float tMult = 1f / fadeOutDuration;
        Color col = mat.GetColor("_TintColor");

        while (t > 0)
        {
            t -= Time.deltaTime * tMult;
            col.a = t;
            mat.SetColor("_TintColor", col);
            yield return null;
        }

        col.a = 0;
        mat.SetColor("_TintColor", col);
    }

}
