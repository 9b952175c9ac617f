/*
 * Prepares the world camera for menus. It creates its own audio-listening target if none was
 * shared, places the camera at the fixed camPosition and camRotation, and starts the fade out of
 * black. CameraUpdate does nothing, and CameraEnds raises the override flag and detaches the
 * target.
 */
using UnityEngine;

public class MenuCam : CamSystem {

    public override void CameraStart()
    {
        Animator fadeImageAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();

        if (target == null)
        {
            GameObject targetGO = new GameObject("Target-MenuCam");
            targetGO.AddComponent<AudioListener>();
            targetGO.AddComponent<DontDestroy>();
            target = targetGO.transform;
        }

        thisCam = MainCameraController.mainCam.cam_World.GetComponent<Camera>();
        this.enabled = true;
        thisCam.transform.localPosition = camPosition;
        thisCam.transform.localRotation = Quaternion.Euler(camRotation);

        if (fadeImageAnim.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
        {
            fadeImageAnim.SetTrigger("fundidoDNegro");
        }
    }

    public override void CameraUpdate()
    {

    }

    public override void CameraEnds()
    {
        GameInfo.current.isCameraOverridden = true;
        target.SetParent(transform.parent);
    }
}
