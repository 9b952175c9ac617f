using UnityEngine;

public class engranaje_rotation : MonoBehaviour {

    public float rotationVelocity;
    private float rotationInternal;

	// Use this for initialization
	void Start () {
        rotationInternal = rotationVelocity;
	}
	
	// Update is called once per frame
	void Update () {
        // Rotates by degrees per frame, not per second. Past 2.09 the speed snaps back to
        // rotationVelocity, and a start above 2.09 stays constant.
        transform.Rotate(0, 0, rotationInternal);
       
        if (rotationInternal <= 2.09f) { rotationInternal += 0.03f; }
        else {rotationInternal = rotationVelocity;}
    }
}
