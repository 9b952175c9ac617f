/*
 * Each frame, copies this object's position onto the assigned platform, but not its rotation.
 */
using UnityEngine;

public class PlatformGearFix : MonoBehaviour
{
    public GameObject platform;
    
    private void Update()
    {
        platform.transform.position = transform.position;        
    }
}
