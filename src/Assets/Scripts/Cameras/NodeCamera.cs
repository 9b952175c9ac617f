/*
 * Follows a target with an isometric orthographic view. InitCam sets the size and a 30/45 degree
 * angle. Each frame, unless GameInfo marks the camera as overridden, the camera eases toward a
 * point derived from the target and looks at it.
 */
using UnityEngine;

public class NodeCamera : MonoBehaviour {
    public Transform cameraTarget;
    public float camSize;
    public float offsetY;
	public Camera thisCam;
    public float smoothSpeed = 0.3f;

    public void InitCam() {
        thisCam.orthographic = true;
        thisCam.orthographicSize = camSize;
        this.transform.localEulerAngles = new Vector3(30f, 45f, 0.0f);
        this.transform.position = new Vector3(1f, 2f, 3f);
    }

    // Update is called once per frame
    void Update () {

		FollowTarget(AcquireTarget(cameraTarget));
    }

	private void FollowTarget(Vector3 targetPosition) {

        if (GameInfo.current.isCameraOverridden == false) {


            // The lerp factor is deltaTime * smoothSpeed. At 60 fps and 0.3, the camera closes
            // about 0.5% of the remaining gap per frame, so it eases in rather than moving at a
            // fixed speed.
            this.transform.position = Vector3.Lerp(this.transform.position, targetPosition, Time.deltaTime * smoothSpeed);
            this.transform.LookAt(cameraTarget.position + new Vector3(0, this.offsetY, 0));

        }
	}

	private Vector3 AcquireTarget(Transform target) {
        
        Vector3 tempOffset = new Vector3 (0, this.offsetY, 0);

        Vector3 currentTargetPosition = (target.position + tempOffset);
		Vector3 viewportPoint = Camera.main.WorldToViewportPoint(currentTargetPosition);
        // Offset of the target from the world point at the centre of Camera.main's view at the
        // same depth. It is added to the target position again, then the result is pushed 15 units
        // back.
        Vector3 tempExtentsPos = currentTargetPosition - Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPoint.z));
        Vector3 test = currentTargetPosition + tempExtentsPos;
		return (test + (Vector3.back * 15));
	}
}
