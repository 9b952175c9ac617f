using UnityEngine;

/// <summary>
/// Turns the damage text once so its forward axis points away from the active camera. After that,
/// it only pins the rotation.
/// </summary>
public class BattleMessageBillboard : MonoBehaviour
{
    private RectTransform myUI;
    private Vector3 eulerRot;
    private bool FirstTime = true;
    // Use this for initialization
    void Start()
    {
        //We get the RectTransform of the image
        myUI = GetComponent<RectTransform>();
        //The default rotation of the text
        eulerRot = transform.eulerAngles;
    }

    // LateUpdate is called once per frame, but after Update
    void LateUpdate()
    {
        //In the arsh frame run only
        if (FirstTime)
        {
            //Rotate to face the camera
            Vector3 targetRot = transform.position + (transform.position - MainCameraController.mainCam.activeCam.transform.position);
            //Rotate the text
            myUI.LookAt(targetRot);
            //Modify the y and z rotation values
            eulerRot.y = transform.eulerAngles.y;
            // Only the y angle from LookAt is kept, and x and z keep their starting values, so the
            // text turns about the vertical axis only.
            transform.rotation = Quaternion.Euler(eulerRot.x, eulerRot.y, eulerRot.z);
            //Stop this code from running a secound time
            FirstTime = false;
        }
        else
        {
            //Modify the y and z rotation values
            transform.rotation = Quaternion.Euler(eulerRot.x, eulerRot.y, eulerRot.z);
        }
    }
}
