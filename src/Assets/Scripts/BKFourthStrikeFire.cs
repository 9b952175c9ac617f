/*
 * Plays a staged ground-crack effect. A fire crack ramps in first. It is then swapped for a deeper
 * crack with magma rocks while a fire effect rises. Finally the fire fades, the deep crack
 * dissolves and the object destroys itself. Each stage starts the next through Invoke or the end
 * of a coroutine, so the whole sequence runs from Start with no outside calls, and all visuals go
 * through the _Evolution and _FireEvolution shader floats.
 */
using UnityEngine;
using System.Collections;

public class BKFourthStrikeFire : MonoBehaviour {

    public MeshRenderer depthCrack;
    public MeshRenderer fireEffect;
    public MeshRenderer fireCrack;
    public GameObject mamgaRocks;

    [Header("Fire Crack")]
    [Space(5)]
    public float timeToAppearFireCrack;
    public float timeAfterAppearToCrack;

    [Header("Depth Crack")]
    [Space(5)]
    public float timeToDisapear;
    public float disappearDuration;

    [Header("Fire Walls")]
    [Space(5)]
    public float fireAppearsDuration;
    public float fireDisapperDuration;

	// Use this for initialization
	void Start () {
        // The deep crack is set fully evolved but hidden, so it appears complete at Crack while
        // the fire crack grows from 0.
        depthCrack.material.SetFloat("_Evolution",1);
        fireCrack.material.SetFloat("_Evolution",0);

        depthCrack.gameObject.SetActive(false);
        mamgaRocks.SetActive(false);

        fireCrack.gameObject.SetActive(true);

        StartCoroutine(FireCrackApears(timeToAppearFireCrack));
	}

    void EndFire ()
    {
        // Halts a fire fade-in that is still running, which happens when fireAppearsDuration
        // outlasts the wait, so two ramps never write _FireEvolution at once.
        StopAllCoroutines();
        StartCoroutine(FireDisappears(fireDisapperDuration));
    }

    void EndEffect ()
    {
        StartCoroutine(CrackDisappears(disappearDuration));
    }

    void Crack ()
    {
        StartCoroutine(FireAppears(fireAppearsDuration));

        depthCrack.gameObject.SetActive(true);
        mamgaRocks.SetActive(true);

        fireCrack.gameObject.SetActive(false);

        Invoke("EndEffect", timeToDisapear);
        // EndFire is timed so the fire reaches 0 just as the crack starts to fade: with
        // timeToDisapear 4 and fireDisapperDuration 1, the fire fades over seconds 3 to 4.
        Invoke("EndFire",timeToDisapear - fireDisapperDuration );
    }

    IEnumerator CrackDisappears (float duration)
    {

        float currentTime = 1;
        float timeMultiplier = 1 / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            depthCrack.material.SetFloat("_Evolution", currentTime);

            yield return null;
        }

        depthCrack.material.SetFloat("_Evolution", 0);
        Destroy(this.gameObject);
    }

    IEnumerator FireDisappears(float duration)
    {

        // Starts from the current value rather than 1, so an interrupted fade-in carries on
        // downward without a jump.
        float currentTime = fireEffect.material.GetFloat("_FireEvolution");
        float timeMultiplier = 1f / duration;

        while (currentTime > 0)
        {
            currentTime -= Time.deltaTime * timeMultiplier;
            fireEffect.material.SetFloat("_FireEvolution", currentTime);

            yield return null;
        }

        fireEffect.material.SetFloat("_FireEvolution", 0);
    }

    IEnumerator FireAppears(float duration)
    {

        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        fireEffect.material.SetFloat("_FireEvolution", 0);

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            fireEffect.material.SetFloat("_FireEvolution", currentTime);

            yield return null;
        }

        fireEffect.material.SetFloat("_FireEvolution", 1);
    }

    IEnumerator FireCrackApears(float duration)
    {

        float currentTime = fireCrack.material.GetFloat("_Evolution");
        float timeMultiplier = 1 / duration;

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            fireCrack.material.SetFloat("_Evolution", currentTime);

            yield return null;
        }

        // Snaps to exactly 1, since the last frame's step usually overshoots slightly.
        fireCrack.material.SetFloat("_Evolution", 1);
        Invoke("Crack", timeAfterAppearToCrack);
    }

}
