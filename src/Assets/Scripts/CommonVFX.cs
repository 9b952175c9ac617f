/*
 * Only holds references: footstep effect objects and the left and right foot transforms.
 */
using UnityEngine;

public class CommonVFX : MonoBehaviour
{
    public GameObject[] footStepsVFX;

    public Transform leftFoot;
    public Transform rightFoot;
}
