/*
 * Plays a staged ground-fire effect. Three crack objects switch on one after another, each ramping
 * its material emission up; then the floor particles start, and a second later every crack fades
 * its transparency out. Particle lifetimes are tied to fireDuration in Start, before the sequence
 * begins. Explode or Dissapear hides the floor particles and destroys the whole object four
 * seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LaushaniSueloArdiente : MonoBehaviour
{
    [Header("Grietas")]
    [Space(5)]
    public GameObject[] grietas;
    public float tGrieta2;
    public float tGrieta3;
    public float emissionFadeInDuration;
    public float fadeOutDuration;

    [Header("Fuego")]
    [Space(5)]
    public float tFire;
    public float fireDuration;
    public ParticleSystem floorEffect;
    public ParticleSystem fireEffect;
    public ParticleSystem explosionEffect;

    private void Start()
    {
        InitializeSystems();
        StartCoroutine(SpawnGrietas());
    }

    private void InitializeSystems()
    {
        var floorSys = floorEffect.main;
        floorSys.startLifetimeMultiplier = fireDuration;

        var fireSys = fireEffect.main;
        // The fire particles live half a second less than the floor ones, so fireDuration 3 gives
        // lifetimes of 3 and 2.5 seconds.
        fireSys.startLifetimeMultiplier = fireDuration - 0.5f;
    }

    private void EndEffect()
    {
        floorEffect.gameObject.SetActive(false);
        Destroy(gameObject, 4f);
    }

    public void Explode()
    {
        explosionEffect.Play();
        EndEffect();
    }

    public void Dissapear()
    {
        EndEffect();
    }

    IEnumerator SpawnGrietas()
    {
        //Grieta 1
        grietas[0].SetActive(true);
        // The grietas array needs at least three entries, and the waits add up: tGrieta2 0.2,
        // tGrieta3 0.3 and tFire 0.5 start the floor effect at 1 second.
        StartCoroutine(EmissionPower(grietas[0].GetComponent<MeshRenderer>().material));
        yield return new WaitForSeconds(tGrieta2);
        //Grieta 2
        grietas[1].SetActive(true);
        StartCoroutine(EmissionPower(grietas[1].GetComponent<MeshRenderer>().material));
        yield return new WaitForSeconds(tGrieta3);
        //Grieta 3
        grietas[2].SetActive(true);
        StartCoroutine(EmissionPower(grietas[2].GetComponent<MeshRenderer>().material));
        yield return new WaitForSeconds(tFire);

        floorEffect.Play();

        yield return new WaitForSeconds(1f);

        for (int i = 0; i < grietas.Length; i++)
        {
            StartCoroutine(FadeGrietasOut(grietas[i].GetComponent<MeshRenderer>().material));
        }
    }

    IEnumerator EmissionPower(Material mat)
    {
        float t = 0f;
        float tMult = 1f / emissionFadeInDuration;
        // The material's current value becomes the target, and the ramp climbs from zero up to it;
        // the final line snaps to it because t can pass 1 on the last frame.
        float initialEmission = mat.GetFloat("_EmissionPower");

        while (t < 1f)
        {
            t += Time.deltaTime * tMult;

            mat.SetFloat("_EmissionPower", (initialEmission * t));

            yield return null;
        }

        mat.SetFloat("_EmissionPower", initialEmission);
    }

    IEnumerator FadeGrietasOut(Material mat)
    {
        float initialAlpha = mat.GetFloat("_Transparency");

        float t = 1f;
        float tMult = 1f / fadeOutDuration;

        while (t > 0f)
        {
            mat.SetFloat("_Transparency", initialAlpha * t);

            t -= Time.deltaTime * tMult;

            yield return null;
        }

        mat.SetFloat("_Transparency", 0f);
    }
}
