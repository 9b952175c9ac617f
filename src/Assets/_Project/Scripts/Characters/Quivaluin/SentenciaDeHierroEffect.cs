/*
 * Thrusts each sword along its own forward axis by distance, shaped by curve, and plays that
 * sword's impact effect once on the way. It then fades all swords out and destroys the object.
 * impactEffects and swordEffects are read with the sword's index, so they must be at least as long
 * as swords.
 */
using System.Collections;
using UnityEngine;
using Random = UnityEngine.Random;

public class SentenciaDeHierroEffect : MonoBehaviour
{
    public Transform[] swords;
    public ParticleSystem[] impactEffects;
    public ParticleSystem[] swordEffects;
    public float duration;
    public float distance;
    public float fadeDuration;
    [Range(0f, 1f)]
    public float hitThreshold;
    public AnimationCurve curve;

    void Start()
    {
        for (int i = 0; i < swords.Length; i++)
        {
            StartCoroutine(MoveSword(i));
        }

        // Each sword takes a random time between half and all of duration, so with duration 2 they
        // land within 1 to 2 seconds and the fade starts at 2.5.
        Invoke("FadeSwords", duration + 0.5f);
    }

    void FadeSwords()
    {
        StartCoroutine(FadeSword());
    }

    IEnumerator MoveSword(int index)
    {
        bool hasImpacted = false;
        
        float t = 0;
        float tMult = 1f / Random.Range(duration * 0.5f, duration);
        Vector3 initialPos = swords[index].position;
        Vector3 forwardAxis = swords[index].forward.normalized;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            swords[index].position = initialPos + forwardAxis * distance * curve.Evaluate(t);

            // Fires on the first frame t reaches hitThreshold, a fraction of that sword's travel.
            if (!hasImpacted && t >= hitThreshold)
            {
                impactEffects[index].Play();
                hasImpacted = true;
            }

            yield return null;
        }

        // Snaps to the full distance whatever the curve's last value.
        swords[index].position = initialPos + forwardAxis * distance;
    }

    IEnumerator FadeSword()
    {
        float t = 1;
        float tMult = 1f / fadeDuration;
        
        Material[] swordMaterials = new Material[swords.Length];
        for (int i = 0; i < swords.Length; i++)
        {
            swordMaterials[i] = swords[i].GetComponent<MeshRenderer>().material;
            swordEffects[i].Stop();
        }
        
        while (t > 0)
        {
            t -= Time.deltaTime * tMult;
            
            for (int i = 0; i < swordMaterials.Length; i++)
            {
                swordMaterials[i].SetFloat("_Opacity", t);
            }
            yield return null;
        }

        for (int i = 0; i < swordMaterials.Length; i++)
        {
            swordMaterials[i].SetFloat("_Opacity", 0);
        }
        Destroy(this.gameObject, 2f);
    }
}
