/*
 * Parents the player or the dummy to this platform while they touch it, so they ride its motion.
 * When contact ends, it moves them under the SceneContainer object.
 */
using UnityEngine;

public class GearPlatformCollider : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "GaliboorDummie")
        {
            other.transform.SetParent(this.transform);
        }
    }
    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "GaliboorDummie")
        {
            other.transform.SetParent(GameObject.Find("SceneContainer").transform);
        }
    }

}
