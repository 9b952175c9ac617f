/*
 * Raises or sinks the first child between its local origin and yDownPos units below, while turning
 * it around Y by curve-weighted anglesToRotate. Copies that are not the real one rise on Start;
 * the real one stays put until Appear is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoruncShadow : MonoBehaviour
{

    public bool isRealLorunc;
    public float yDownPos;
    Transform childHolder;

    [Header("Animation")]
    [Space(5)]
    public float timeToReachDestination;
    public float timeToReachDownDestination;
    public AnimationCurve upMovement;
    public AnimationCurve downMovement;
    [Space(5)]
    public float anglesToRotate;
    public AnimationCurve upRotationCurve;
    public AnimationCurve downRotationCurve;

    [Space(5f)]
    [Header("Testing")]
    [Space(5)]
    public bool goUp;
    public bool getHit;

    void Start()
    {
        childHolder = transform.GetChild(0);

        if (isRealLorunc)
            return;

        Appear();
    }

    /// <summary>
    /// Inspector flags act as one-shot test triggers: each runs its action once and is then
    /// cleared.
    /// </summary>
    void Update()
    {
        // Normal MODE TESTING
        if(goUp)
		{
            Appear();
            goUp = false;
		}

        if(getHit)
		{
            GetHit();
            getHit = false;
		}
    }

    public void Disappear()
    {
        // With yDownPos 2 the hidden position is (0, -2, 0) in the parent's space.
        Vector3 finalPos = Vector3.down * yDownPos;
        // Stopping running moves first keeps an earlier Appear or Disappear from writing the same
        // child at the same time.
        StopAllCoroutines();
        StartCoroutine(Move(timeToReachDownDestination, Vector3.zero, finalPos, upMovement, downRotationCurve));
    }

    public void GetHit()
	{
        if (isRealLorunc)
		{
            GetComponent<LoruncSkillsVFX>().TransformToNormal();
        }
		else
		{
            GetComponent<DissapearingShadow>().Dissolve();
        }
    }

    public void Appear()
    {
        Vector3 initialPos = Vector3.down * yDownPos;

        StopAllCoroutines();
        StartCoroutine(Move(timeToReachDestination, initialPos, Vector3.zero, downMovement, upRotationCurve));
    }

    IEnumerator Move(float duration, Vector3 startingPos, Vector3 destinationPos, AnimationCurve movementCurve, AnimationCurve rotationCurve)
    {
         // Rotation offsets are added to the yaw held at the start. At the end the child snaps to
         // the exact destination and identity rotation, because the last time step can overshoot
         // 1.
         Vector3 currentRot = childHolder.localRotation.eulerAngles;
        
        float currentTime = 0f;
        float timeMultiplier = 1f / duration;

        while (currentTime < 1f)
        {
            currentTime += Time.deltaTime * timeMultiplier;

            childHolder.localPosition = Vector3.Lerp(startingPos, destinationPos, movementCurve.Evaluate(currentTime));
            childHolder.localRotation = Quaternion.Euler(new Vector3(currentRot.x, currentRot.y + rotationCurve.Evaluate(currentTime) * anglesToRotate, currentRot.z));

            yield return null;
        }

        childHolder.localPosition = destinationPos;
        childHolder.localRotation = Quaternion.identity;
    }
}
