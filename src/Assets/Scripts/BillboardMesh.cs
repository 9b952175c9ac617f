/*
 * Turns the object each frame to face the active main camera, keeping only the Euler axes whose
 * flags are set and restoring the others.
 */
using UnityEngine;

public class BillboardMesh : MonoBehaviour { 

    public bool xBillboard = false;
    public bool yBillboard = false;
    public bool zBillboard = false;

    void Update()
    {
        if (MainCameraController.mainCam.activeCam == null)
        {
            return;
        }

        Vector3 oldRotation = this.transform.eulerAngles;

		// For example, with only yBillboard set, the new y angle is kept and x and z are restored,
		// so the object turns only about the vertical axis.
		this.transform.LookAt(MainCameraController.mainCam.activeCam.transform);

		Vector3 newRotation = this.transform.eulerAngles;
        

		Vector3 final = newRotation;

        if (!xBillboard)
        {
            final.x = oldRotation.x;
        }

        if (!yBillboard)
        {
            final.y = oldRotation.y;
        }

        if (!zBillboard)
        {
            final.z = oldRotation.z;
        }

		this.transform.rotation = Quaternion.Euler(final);
    }
}
