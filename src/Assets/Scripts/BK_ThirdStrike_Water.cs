/*
 * Grows a bubble through its _Evolution shader value, then at explodeDelay hides it and plays an
 * explosion particle system.
 */
using UnityEngine;
using System.Collections;

public class BK_ThirdStrike_Water : MonoBehaviour {

    public float explodeDelay;
    public float bubbleAppearingTime;

    public MeshRenderer bubble;
    public ParticleSystem explodePS;

	// Use this for initialization
	void Start () {
        // The two timers run independently: if explodeDelay is shorter than bubbleAppearingTime,
        // the bubble is hidden before it finishes growing while the ramp keeps writing to its
        // material.
        Invoke("Explode", explodeDelay);
        StartCoroutine(BubbleAppears(bubbleAppearingTime));
	}


    void Explode ()
    {
        bubble.enabled = false;
        explodePS.Play();
    }

    IEnumerator BubbleAppears(float duration)
    {
        float currentTime = 0;
        float timeMultiplier = 1 / duration;

        bubble.material.SetFloat("_Evolution", 0);

        while (currentTime < 1)
        {
            currentTime += Time.deltaTime * timeMultiplier;
            bubble.material.SetFloat("_Evolution", currentTime);

            yield return null;
        }

        bubble.material.SetFloat("_Evolution", 1);
    }

}
