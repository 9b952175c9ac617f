/*
 * Drives a cage effect through shader values on one renderer. Start fades _Apearance from 0 to 1,
 * and each GetHit restarts a flash that plays hitCurve into _HitStrength. StopEffect detaches the
 * object, fades _Apearance back to 0 and destroys it. Hit and disappear sounds play only while the
 * FSM is in the Battle state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JaulaDelTiempo : MonoBehaviour
{
    public Renderer rend;

    public float appearanceDuration;
    public float disappearanceDuration;

    public AnimationCurve hitCurve;
    public float hitEffectDuration;


    public int numhits;
    int elapsedHits;
    bool hasBeenBroken;

    IEnumerator hitCoroutine;

    private void Start()
    {
        // Creating the enumerator here gives the first GetHit's StopCoroutine an existing
        // reference to stop.
        hitCoroutine = HitEffect();
        StartCoroutine(Appear());
    }

    public void GetHit()
    {
        // Stopping first means overlapping hits never run two flashes at once, and each hit
        // replays the curve from its start.
        StopCoroutine(hitCoroutine);
        hitCoroutine = HitEffect();
        StartCoroutine(hitCoroutine);
        if (FSM.currentState.current == FSM.State.Battle)
        {
            QuivJaulaGolpeSFX();
        }
    }

    public void StopEffect()
    {
        // Once detached, destroying the former parent no longer takes the cage with it during the
        // fade-out.
        this.gameObject.transform.SetParent(null);
        StartCoroutine(Disappear());
        if (FSM.currentState.current == FSM.State.Battle)
        {
            QuivJaulaDesapareceSFX();
        }
    }

    IEnumerator HitEffect()
    {
        float t = 0;
        float tMult = 1 / hitEffectDuration;
        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            rend.material.SetFloat("_HitStrength", hitCurve.Evaluate(t));
            yield return null;
        }
        // Loop steps can overshoot, so the hit strength ends at exactly 0.
        rend.material.SetFloat("_HitStrength", 0);
    }

    IEnumerator Appear()
    {
        float t = 0;
        float tMult = 1 / appearanceDuration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            rend.material.SetFloat("_Apearance", t);
            yield return null;
        }
        rend.material.SetFloat("_Apearance", 1);
    }

    IEnumerator Disappear()
    {
        float t = 1;
        float tMult = 1 / disappearanceDuration;

        while (t > 0)
        {
            t -= Time.deltaTime * tMult;

            rend.material.SetFloat("_Apearance", t);
            yield return null;
        }
        rend.material.SetFloat("_Apearance", 0);
        Destroy(gameObject);
    }

    public void QuivJaulaGolpeSFX()
    {
        if (AudioBattle.baudio.quiv_jaula_golpe != null)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_jaula_golpe, true);
        }
    }
    public void QuivJaulaDesapareceSFX()
    {
        if (AudioBattle.baudio.quiv_jaula_desaparece != null)
        {
            AudioController.current.audioPSW(AudioBattle.baudio.quiv_jaula_desaparece, true);
        }
    }
}
