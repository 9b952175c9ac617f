/*
 * Controls a fire shield ringed by fire balls. The balls and the shield fade their emission in on
 * spawn. Each Explode removes the next ball and spawns a short-lived explosion, and removing the
 * last ball fades the shield out and destroys it. remainigBalls counts the balls already removed
 * and also indexes the next one to destroy, so balls go in array order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProgurosFireShieldPS : MonoBehaviour
{
    public GameObject fireExplosionPrefab;

    public GameObject[] fireBalls;
    public MeshRenderer fireShieldRenderer;

    public float ballsFadeInDuration;
    public float shieldFadeInDuration;
    public float shieldFadeOutDuration;

    private int remainigBalls;
    public bool noMoreFireBalls;

    [Header("Testing")]
    public bool explode;

    // Start is called before the first frame update
    void Start()
    {
        

        for (int i = 0; i < fireBalls.Length; i++)
        {
            MeshRenderer mr = fireBalls[i].GetComponentInChildren<MeshRenderer>();
            StartCoroutine(FadeInEffect(ballsFadeInDuration, mr.material));
        }

        StartCoroutine(FadeInEffect(shieldFadeInDuration, fireShieldRenderer.material));
    }

    // Update is called once per frame
    void Update()
    {

        if(explode)
        {
            Explode();
            explode = false;
        }
        

        
    }

    public void Explode()
    {
        // Once every ball is gone, further calls do nothing; setting noMoreFireBalls from outside
        // blocks them as well.
        if (noMoreFireBalls) return;

        // Must run before the increment. With 3 balls, calls one to three destroy indexes 0, 1 and
        // 2, and the third call sets noMoreFireBalls.
        RemoveBall();
        remainigBalls++;

        // Spawned at the shield's position, not at the removed ball's position.
        GameObject fireExplosion = Instantiate(fireExplosionPrefab, transform.position, Quaternion.identity);

        Destroy(fireExplosion, 4f);

        if (remainigBalls >= fireBalls.Length)
        {
            noMoreFireBalls = true;
            StopEffect();
        }

    }

    private void StopEffect()
    {
        StartCoroutine(FadeOutEffect(shieldFadeOutDuration, fireShieldRenderer.material));

        // The extra second keeps the object alive past the fade-out's last material write.
        Destroy(gameObject, shieldFadeOutDuration + 1f);
    }

    private void RemoveBall()
    {
        Destroy(fireBalls[remainigBalls]);
    }



    private IEnumerator FadeInEffect(float duration, Material mat)
    {
        // The emission authored on each material is the fade-in target, and the fade-out starts
        // from whatever emission is current.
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

    private IEnumerator FadeOutEffect(float duration, Material mat)
    {
        float initialEmission = mat.GetFloat("_EmissionPower");
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            mat.SetFloat("_EmissionPower", initialEmission * (1 - currentTime));

            yield return null;
        }

        mat.SetFloat("_EmissionPower", 0f);
    }

}
