/*
 * Spins this object about z by rotationVelocity degrees each frame. The step isn't scaled by
 * deltaTime, so the speed follows the frame rate.
 */
using UnityEngine;

public class Engranaje_rotation_cte : MonoBehaviour
{

    public float rotationVelocity = 0;

    public Transform chl1;
    public Transform chl2;
    public Transform chl3;
    public Transform chl4;
    public Transform chl5;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(0, 0, rotationVelocity);
    }
}
