/*
 * Runs a pair of portals that teleport a transform from one to the other. Awake zeroes both portal
 * scales, then Start grows them along growCurve. SuckChar refuses calls while the portal is
 * closing, already busy or given null; otherwise SuckCharacter shrinks the target, moves it to the
 * other portal and grows it back, with portalMode tracking each phase. ClosePortal blocks new
 * teleports, shrinks both portals and schedules destruction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IvanquilPortal : MonoBehaviour
{

    public float targetShrinkDuration;
    public AnimationCurve targetShrinkCurve;
    public AnimationCurve targetGrowCurve;

    [Space(5)]
    public Transform[] portalTransform;
    public ParticleSystem[] disappearingEffects;
    public ParticleSystem[] appearingEffects;
    public bool portalBeingUsed;
    bool portalActive;

    public PortalActiveMode portalMode;

    public float growDuration;
    public AnimationCurve growCurve;

    public float portalDuration;

    public float shrinkDuration;
    public AnimationCurve shrinkCurve;

    [Header("Testing")]
    public Transform target;
    public int indexPortal;
    public bool teleport;
    [Space(5)]
    public float scale = 3.5f;
    // Start is called before the first frame update
    private void Awake()
    {
        portalTransform[0].localScale = Vector3.zero;
        portalTransform[1].localScale = Vector3.zero;
    }
    void Start()
    {
        portalActive = true;
        StartCoroutine(Grow(growCurve, growDuration, 1f));
        portalMode = PortalActiveMode.StandBy;
    }

    // Update is called once per frame
    void Update()
    {
        if (teleport) 
        {
            SuckChar(target, indexPortal);
            teleport = false;
        }
    }

    public void InitializePortals(Vector3[] positions)
    {
        portalTransform[0].position = positions[0];
        portalTransform[1].position = positions[1];
    }

    void ClosePortal()
    {
        portalActive = false;
        StartCoroutine(Grow(shrinkCurve, shrinkDuration, 0f));
        // The delay adds the portal shrink to both teleport phases, each lasting
        // targetShrinkDuration, which leaves time for a teleport already underway to complete.
        Destroy(gameObject, shrinkDuration + targetShrinkDuration + targetShrinkDuration);
    }

    public void SuckChar(Transform tr, int index)
    {
        if (!portalActive)
        {
            Debug.Log("Portal closing");
            return;
        }
        if (portalBeingUsed)
        {
            Debug.Log("Portal already in use");
            return;
        }
        if (tr == null)
        {
            Debug.LogError("Target Transform es null");
            return;
        }
        portalBeingUsed = true;
        disappearingEffects[index].Play();
        // The destination is the next portal, wrapping around: with two portals, index 0 sends to
        // 1 and index 1 sends back to 0.
        StartCoroutine(SuckCharacter(tr, (index + 1) % portalTransform.Length));
    }

    IEnumerator Grow(AnimationCurve curve, float duration, float mult)
    {
        float t = 0;
        float tMult = 1 / duration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            portalTransform[0].localScale = Vector3.one * scale * curve.Evaluate(t);
            portalTransform[1].localScale = Vector3.one * scale * curve.Evaluate(t);

            yield return null;
        }

        // The loop's last step can overshoot t = 1, so the scale is set exactly: mult 1 leaves the
        // portals at full scale and 0 closes them.
        portalTransform[0].localScale = Vector3.one * scale * mult;
        portalTransform[1].localScale = Vector3.one * scale * mult;
    }

    IEnumerator SuckCharacter(Transform tr, int targetPortal)
    {
        float t = 0;
        float tMult = 1 / targetShrinkDuration;

        Vector3 initialScale = tr.localScale;
        portalMode = PortalActiveMode.Sucking;
        
        //Agarrar al personaje
        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            tr.localScale = initialScale * targetShrinkCurve.Evaluate(t);
            yield return null;
        }

        // Pinned to zero so the character is fully hidden before it is moved.
        tr.localScale = Vector3.zero;

        //Movemos la posicion y encogemos al personaje
        tr.position = portalTransform[targetPortal].position;
        appearingEffects[targetPortal].Play();

        t = 0;
        portalMode = PortalActiveMode.Growing;
        //Regresamos la escala a la original
        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            tr.localScale = initialScale * targetGrowCurve.Evaluate(t);
            yield return null;
        }

        // Restores the exact original scale; only now can another teleport be accepted.
        tr.localScale = initialScale;
        portalBeingUsed = false;
        portalMode = PortalActiveMode.StandBy;
    }

    public enum PortalActiveMode { StandBy, Sucking, Growing }
}
