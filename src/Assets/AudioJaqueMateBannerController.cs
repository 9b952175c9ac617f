/*
 * Destroys its own GameObject five seconds after Start runs.
 */
using UnityEngine;

public class AudioJaqueMateBannerController : MonoBehaviour
{
	void Start ()
    {
        Destroy(this.gameObject, 5.0f);
	}
}
