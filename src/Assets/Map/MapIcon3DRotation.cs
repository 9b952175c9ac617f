/*
 * Spins the object around its local Y axis at speed degrees per second.
 */
using UnityEngine;

public class MapIcon3DRotation : MonoBehaviour
{
    public float speed;

    private void Update()
    {
        transform.Rotate(0, speed * Time.deltaTime, 0);
    }
}
