/*
 * Turns the object about its Y axis in repeated cycles. Each cycle turns anglesToRotate degrees
 * over rotationTime seconds, with the motion shaped by rotationCurve. When one cycle ends, a new
 * coroutine starts the next cycle from the angle just reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RotatingGear : MonoBehaviour
{   
    public AnimationCurve rotationCurve;

    public float anglesToRotate;

    public float rotationTime;
    void Start()
    {
        Rotate();
    }

    void Rotate()
    {
        StartCoroutine(GirarSentidoHorario());
    }
    IEnumerator GirarSentidoHorario()
    {
        float oldAngle = transform.rotation.eulerAngles.y;
        Vector3 oldRotation = new Vector3(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, transform.rotation.eulerAngles.z);

        float curveTime = 0;
        // Converts seconds to curve time from 0 to 1; rotationTime 2 gives 0.5 per second.
        float tMult = 1.0f / rotationTime;
        float curveAmount = rotationCurve.Evaluate(curveTime);
        while (curveTime < 1f)
        {           
            curveTime += Time.deltaTime * tMult;
            curveAmount = rotationCurve.Evaluate(curveTime);
            
            // The curve value is negated, so with anglesToRotate 90 a curve value of 0.5 places
            // the gear 45 degrees below its starting angle.
            float currentAngle = (anglesToRotate * -curveAmount) + oldAngle;
            transform.localRotation = (Quaternion.Euler(transform.rotation.eulerAngles.x, currentAngle, transform.rotation.eulerAngles.z));            
            yield return null;
        }

        // Starts the next cycle, whose starting angle is the one this cycle ended on.
        Rotate();

    }
}
