/*
 * At Start, plays the on sound and schedules growth and animation. After timeToStartEffect seconds
 * the flower grows from zero to flowerScale along growingCurve, and its opening animation is
 * triggered after timeToStartAnimation. StopEffect, which nothing in this class calls, plays the
 * off sound, resumes the animator, shrinks the flower along shrinkingCurve and destroys the object
 * two seconds after.
 */
using System.Collections;
using UnityEngine;

public class RecreacionCompletaEffect : MonoBehaviour
{
    public AudioSource recreON;
    public AudioSource recreOFF;
    
    public Transform flower;
    
    [Space(5)]
    public float timeToStartAnimation;
    public float timeToActivateGaliboor;
    public float timeToStartEffect;
    public float effectDuration;
    
    [Space(5)]
    public float flowerScale;
    public float growDuration;
    public AnimationCurve growingCurve;
    public float shrinkDuration;
    public AnimationCurve shrinkingCurve;

    void Start()
    {
        flower.localScale = Vector3.zero;
        Invoke("StartEffect", timeToStartEffect);
        // Fixed at two seconds regardless of the other timers; the animator then stays paused
        // until StopEffect sets its speed back to 1.
        Invoke("FreezeFlower", 2f);
        Invoke("StartAnimation", timeToStartAnimation);
        Invoke("ActivateGaliboor", timeToActivateGaliboor);
        AudioController.current.audioPS(recreON, true);
    }

    void StartAnimation()
    {
        flower.GetComponent<Animator>().SetTrigger("OpenFlower");
    }

    void StartEffect()
    {
        StartCoroutine(ScaleFlower(growingCurve, growDuration, 1, false));
    }

    public void FreezeFlower()
    {
        flower.GetComponent<Animator>().speed = 0;
    }

    public void StopEffect()
    {
        AudioController.current.audioPS(recreOFF, true);
        flower.GetComponent<Animator>().speed = 1;
        StartCoroutine(ScaleFlower(shrinkingCurve, shrinkDuration, 0, true));
    }

    IEnumerator ScaleFlower(AnimationCurve curve, float duration, float finishScaleMult, bool dest)
    {
        float t = 0;
        float tMult = 1f / duration;

        while (t < 1)
        {
            t += Time.deltaTime * tMult;

            flower.localScale = Vector3.one * curve.Evaluate(t) * flowerScale;
            
            yield return null;
        }

        // The final scale ignores the curve's end value: 1 times flowerScale when growing, 0 when
        // shrinking.
        flower.localScale = Vector3.one * finishScaleMult * flowerScale;
        
        if(dest) Destroy(this.gameObject, 2f);
    }
}
