/*
 * Drives a chain effect. Portals grow in, then each chain slides out along its own right axis and
 * can flash and ripple when hit. On EndChains the chains slide back before the portals shrink and
 * the object is destroyed. Chain meshes, portals and mask centres are matched by index, and their
 * positions go into each chain's material every frame so the shader follows moving portals.
 */
using UnityEngine;
using System.Collections;

public class CadenasDisruptivasEffect : MonoBehaviour {

    public Transform[] chains;
    public Transform[] portals;
    public MeshRenderer[] meshes;
    Material[] chainsMat;

    [Header("Portals")]
    public float portalsScale;
    public float portalsGrowingDuration;
    public AnimationCurve portalsAppearingCurve;
    public AnimationCurve portalsDissapearingCurve;

    [Header("Chains")]
    public float duration;
    public float distance;
    public AnimationCurve curve;

    [Header("Hit Effect")]
    public Color hitColor;
    public int numHits;
    public float hitDuration;
    public float hitPower;
    public AnimationCurve hitCurve;

    Coroutine hitCoroutine;

    public Transform[] chainsMaskCenter;
    public float hitDisplaceAmount;
    public AnimationCurve chainsHitCurve;
    int currentHitCount = 0;

    [Header("Testing")]
    public bool hit = false;

    // Use this for initialization
    void Start () {
        // Each chain gets its own material instance so per-chain portal and mask vectors don't
        // overwrite one another.
        chainsMat = new Material[chains.Length];

        for (int i = 0; i < meshes.Length; i++)
        {
            chainsMat[i] = meshes[i].material;
            chainsMat[i].SetFloat("_YPos", transform.position.y);
            chainsMat[i].SetColor("_EmissionColor", hitColor);
            chainsMat[i].SetVector("_PortalPosition", portals[i].position);
            chainsMat[i].SetVector("_PortalForwardVector", -portals[i].forward);

            chainsMat[i].SetVector("_DisplaceDirection", chainsMaskCenter[i].up);
            chainsMat[i].SetVector("_MaskCenter", chainsMaskCenter[i].position);


            meshes[i].transform.transform.gameObject.SetActive(true);
        }

        // A final multiplier of 1 leaves the portals at full portalsScale once grown.
        StartCoroutine(PortalsGrowing(portalsAppearingCurve, 1));

        // Chains start half a second after the portals finish growing.
        Invoke("AppearChains", portalsGrowingDuration + .5f);
    }

    private void Update()
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            chainsMat[i].SetVector("_PortalPosition", portals[i].position);
            chainsMat[i].SetVector("_PortalForwardVector", -portals[i].forward);
            chainsMat[i].SetVector("_DisplaceDirection", chainsMaskCenter[i].up);
            chainsMat[i].SetVector("_MaskCenter", chainsMaskCenter[i].position);
        }

        // hit acts as a testing trigger: setting it fires one hit effect on the next frame and
        // then clears itself.
        if (hit)
        {
            HitChains();
            hit = false;
        }
    }

    public void AppearChains ()
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            StartCoroutine(MoveChainIn(i));
        }
    }

    public void HitChains()
    {
        // A running hit effect is stopped before a new one starts, so two coroutines never write
        // the same shader values and each hit restarts from t = 0.
        if (hitCoroutine != null)
        {
            StopCoroutine(hitCoroutine);
        }
        hitCoroutine = StartCoroutine(HitChainsEffect());
    }

    public void EndChains()
    {
        for (int i = 0; i < meshes.Length; i++)
        {
            StartCoroutine(MoveChainOut(i));
        }

        // Unparented so the retracting chains and shrinking portals stay put in the world if the
        // former parent moves or is destroyed.
        transform.SetParent(null);
        // The portals wait the chains' move duration, so they shrink only after the chains are
        // back in.
        Invoke("DissapearPortals", duration);
    }

    void DissapearPortals() {
        StartCoroutine(PortalsGrowing(portalsDissapearingCurve, 0));
        Destroy(gameObject,3f);
    }

    IEnumerator MoveChainIn(int index)
    {
        float t = 0;
        float tMult = 1 / duration;
        // Start position and axis are read when the move begins, so MoveChainIn followed by
        // MoveChainOut returns a chain to its start as long as it has not rotated.
        Vector3 initialPos = chains[index].position;
        Vector3 forwardAxis = chains[index].right.normalized;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;
      
            chains[index].position = initialPos + forwardAxis * distance * curve.Evaluate(t);
            yield return null;
        }
        chains[index].position = initialPos + forwardAxis * distance;
    }

    IEnumerator MoveChainOut(int index)
    {
        float t = 0;
        float tMult = 1 / duration;
        Vector3 initialPos = chains[index].position;
        Vector3 forwardAxis = chains[index].right.normalized;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            
            chains[index].position = initialPos - forwardAxis * distance * curve.Evaluate(t);
            yield return null;
        }
        chains[index].position = initialPos - forwardAxis * distance;
    }

    IEnumerator HitChainsEffect ()
    {
        float t = 0;
        float tMult = 1 / hitDuration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            for (int i = 0; i < chainsMat.Length; i++)
            {
                // With hitPower 5 and hitCurve at 0.4, emission is 2; both values return to 0 when
                // the hit ends.
                chainsMat[i].SetFloat("_EmissionPower", hitCurve.Evaluate(t) * hitPower);
                chainsMat[i].SetFloat("_DisplaceAmount", chainsHitCurve.Evaluate(t) * hitDisplaceAmount);
            }

            yield return null;
        }

        for (int i = 0; i < chainsMat.Length; i++)
        {
            chainsMat[i].SetFloat("_EmissionPower", 0);
            chainsMat[i].SetFloat("_DisplaceAmount", 0);
        }
    }

    IEnumerator PortalsGrowing (AnimationCurve curve, float mult)
    {
        float t = 0;
        float tMult = 1 / portalsGrowingDuration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            for (int i = 0; i < portals.Length; i++)
            {
                // The curve shapes the size during the ramp, while mult sets the exact end scale:
                // 1 when appearing, 0 when disappearing.
                portals[i].localScale = Vector3.one * portalsScale * curve.Evaluate(t);
            }
            yield return null;
        }

        for (int i = 0; i < portals.Length; i++)
        {
            portals[i].localScale = Vector3.one * portalsScale * mult;
        }
    }

}
