/*
 * Hides all child balls at Start, then after timeToGrow seconds scales them linearly back up to
 * the first child's original x scale over growDuration seconds. Needs at least one child; all
 * children share one uniform scale.
 */
using UnityEngine;
using System.Collections;

public class QuivaluinSyncBalls : MonoBehaviour
{
    public float timeToGrow;
    public float growDuration;

    private float maxScale;

    private Transform[] childs;

    void Start()
    {
        childs = new Transform[transform.childCount];
        
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i);
        }

        maxScale = childs[0].transform.localScale.x;
        
        SetScale(0);
        
        Invoke("StartGrowingBalls", timeToGrow);
    }

    void StartGrowingBalls()
    {
        StartCoroutine(GrowBalls());
    }

    IEnumerator GrowBalls()
    {
        float t = 0;
        float tMult = 1f / growDuration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;
            SetScale(maxScale * t);
            yield return null;
        }

        // Snaps to the exact size, since the last frame's t usually overshoots 1.
        SetScale(maxScale);
    }

    void SetScale(float value)
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i].localScale = Vector3.one * value;
        }
    }

}
