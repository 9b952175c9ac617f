/*
 * Each time the object is enabled, it turns in place by a random angle within plus or minus SRRO
 * about each flagged world axis.
 */
using UnityEngine;

public class StartingRandomRotation : MonoBehaviour
{
    public bool x, y, z;
    public Vector3 SRRO; // Starting Random Rotation Orientation

    void OnEnable()
    {
        if ( x || y || z)
        {
            if (x)
            {
                // Rotating around its own position changes only orientation. The X, Y and Z turns
                // apply in that order and add to each other on every enable.
                transform.RotateAround(transform.position, Vector3.right,
                    Random.Range(-SRRO.x, SRRO.x));
            }
            if (y)
            {
                transform.RotateAround(transform.position, Vector3.up,
                    Random.Range(-SRRO.y, SRRO.y));

            }
            if (z)
            {
                transform.RotateAround(transform.position, Vector3.forward,
                    Random.Range(-SRRO.z, SRRO.z));

            }

        }
    }
}
