using UnityEngine;

/// <summary>
/// While zapTimer runs, draws a jagged LineRenderer path from this transform to target. Otherwise
/// it shows a single point.
/// </summary>
public class Lightning : MonoBehaviour
{
    public Vector3 target;
    LineRenderer lineRend;
    float zapTimer;
    Color[] PossibleColors;

    float repeatingTime = 20f;

    /// <summary>
    /// Must be above zero. The path ends only once a step lands within this distance of target.
    /// </summary>
    public float maxDistToTarget = 0.1f;
    public float arcLength = 0.05f;         // Max zap size
    float arcVariation = 1;                 // Random differences applied to length of zaps
    public float inaccuracy = 0.5f;        // How accurate the arc will be, higher means lower accuracy
    float timeOfZap = 0.25f;                // How long each zap lasts

	void Start ()
    {
        lineRend = this.gameObject.GetComponent<LineRenderer>();
        zapTimer = 0f;

        //Set the positioncount to 1, because it will always have at least one position, 
        //the origin point
        lineRend.positionCount = 1;

        // Channels are given as 0–255 and scaled to 0–1. For example, 186 becomes 186 / 255 ≈
        // 0.729.
        PossibleColors = new Color[5]
        {
            new Color(RGBtoCode(186), RGBtoCode(145), RGBtoCode(238), RGBtoCode(30)),
            new Color(RGBtoCode(98), RGBtoCode(40), RGBtoCode(119), RGBtoCode(52)),
            new Color(RGBtoCode(40), RGBtoCode(50), RGBtoCode(146), RGBtoCode(255)),
            new Color(RGBtoCode(112), RGBtoCode(167), RGBtoCode(201), RGBtoCode(87)),
            new Color(RGBtoCode(198), RGBtoCode(88), RGBtoCode(45), RGBtoCode(42))
        };
    }
	
	void Update ()
    {
        if (!IsInvoking("ZapTarget"))
            InvokeRepeating("ZapTarget", 0, 40f);

        //If there is still some zap timer left, then some zap will execute
        if (zapTimer > 0)
        {
            Vector3 currentPosition = transform.position;

            // First position will always be the origin point
            int unvisitedPositionCount = 1;
            // The whole path is rebuilt every frame, so the bolt changes shape each frame while
            // the zap lasts.
            lineRend.SetPosition(0, transform.position);

            // We are executing the zap animation while the current position doesn't
            //enough close to the target
            while (Vector3.Distance(target, currentPosition) > maxDistToTarget)
            {
                // Need to add new position to the linerenderer
                lineRend.positionCount = unvisitedPositionCount + 1;

                // The direction of the zap (we stay static over the length of the new position of the lineRenderer)
                Vector3 direction = target - currentPosition;
                // Normalized first, so inaccuracy is measured against a unit vector. An inaccuracy
                // of 0.5 adds up to ±0.5 on each axis.
                direction.Normalize();

                // Randomize the direction
                direction = Randomize(direction, inaccuracy);

                // With arcVariation at 1, both bounds equal arcLength, so every step is exactly
                // 0.05. Values below 1 vary the step length.
                direction *= Random.Range(arcLength * arcVariation, arcLength);

                // Offset the new position from the current one
                direction = direction + currentPosition;

                // Add the new position to the line
                lineRend.SetPosition(unvisitedPositionCount, direction);

                // One more position to travel
                unvisitedPositionCount++;

                // Larger inaccuracy gives wilder steps and more of them before target is reached.
                currentPosition = direction;
            }

            // The last point is placed exactly on target, whatever distance remains.
            lineRend.positionCount = unvisitedPositionCount + 1;
            lineRend.SetPosition(unvisitedPositionCount, target);

            // Updates the zap timer
            zapTimer -= Time.deltaTime;
        }
        else
        {
            // Collapsing to the origin point hides the line between zaps.
            lineRend.positionCount = 1;
        }
    }

    Vector3 Randomize(Vector3 newVector, float devation)
    {
        // The result is normalized again, so step length comes only from the range applied after
        // this call.
        newVector += new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * devation;

        newVector.Normalize();

        return newVector;
    }

    public void ZapTarget()
    {
        zapTimer = timeOfZap;
    }

    float RGBtoCode (float currentChannel)
    {
        float convertedCode = currentChannel / 255;

        return convertedCode;
    }
}
