using UnityEngine;

public class MapIconSetRotation : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Sets an absolute world rotation once, overwriting whatever rotation the object spawned
        // with.
        transform.rotation = Quaternion.Euler(90, 0, 0);
	}
}
