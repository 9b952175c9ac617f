/*
 * Holds the object at its Awake rotation by restoring it in LateUpdate, after that frame's Update
 * calls have run.
 */
using UnityEngine;

public class PlatformEngranajeRotation : MonoBehaviour
{
    Quaternion fixedRotation;
   
    private void Awake()
    {
        fixedRotation = transform.rotation;
    }
    private void LateUpdate()
    {
        transform.rotation = fixedRotation;
    }
}
