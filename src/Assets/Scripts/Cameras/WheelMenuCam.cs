using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// <para>  This script is for the Wheel Menu Camera,</para>  
/// <para>  it is the Camera that makes the 2.5D effect for the World</para>
/// <para>  and the changes between each part of the world</para>
/// </summary>
public class WheelMenuCam : CamSystem { // subclass of CamSystem

    public Transform cameraTarget;                // the Camera target to follow

    public float zoomInSize;                      // camera zoom in size on the world
    private float zoomOutSize;                    // camera zoom out size on the world
    
    public float smoothValue;

    // ------------ Camera Displacement Values ------------ \\

    public float offsetX;                         // the offset position in the X axis of the camera
    public float zoomSpeed;

    private float distanceCamTravelling;
    private bool transition;
    private NodeWorldCam worldCam;

    /// <summary>
    /// Needs a NodeWorldCam on this GameObject and a scene object named "PlayingCharacterISO", or
    /// this throws.
    /// </summary>
    public override void CameraStart() {
        thisCam = MainCameraController.mainCam.cam_Wheel.GetComponent <Camera>();

        this.worldCam = this.GetComponent<NodeWorldCam>();

        this.enabled = true;                        // activates this camera

            this.zoomOutSize = this.GetComponent<NodeWorldCam>().isometricSize;
            // Zoom travel is NodeWorldCam.isometricSize minus zoomInSize: for example 30 - 10 =
            // 20.
            this.distanceCamTravelling = this.zoomOutSize - this.zoomInSize;
            this.cameraTarget = GameObject.Find("PlayingCharacterISO").transform;

            // if we don't find a target in the References Variable, create a new Target GameObject and use that as the target.
            if (this.target == null) {
                // The fallback target carries an AudioListener and is shared with BattleCam,
                // MenuCam and NodeWorldCam on this GameObject. All three must exist.
                GameObject targetTemp = new GameObject("Target");

                //create an Audio Listener so that there's one by default
                targetTemp.AddComponent<AudioListener>();
                targetTemp.AddComponent<DontDestroy>();
                
                this.target = targetTemp.transform;

                this.gameObject.GetComponent<BattleCam>().target = targetTemp.transform;
                this.gameObject.GetComponent<MenuCam>().target = targetTemp.transform;
                this.gameObject.GetComponent<NodeWorldCam>().target = targetTemp.transform;
            }

            if (this.target != null) {
                // Parenting makes the target move with the character.
                this.target.parent = cameraTarget;      // we set the target to follow the camera target
            }

            GameInfo.current.isCameraOverridden = false;
    }
    
    // This method is called every Frame
    public override void CameraUpdate() {
    }

    public override void CameraEnds() {
        // Marks the camera as overridden. NodeCamera stops following while this flag is set.
        GameInfo.current.isCameraOverridden = true;
    }
	
    /// <summary>
    /// This is a coroutine that zooms the camera out over time.
    /// It is smooth.
    /// </summary>
    public IEnumerator _ZoomOutCam() { 

        // if we're at zoom-in size then, we zoom out.
        if (MainCameraController.mainCam.activeCam.fieldOfView == this.zoomInSize) {

            // Runs only when the FOV exactly equals zoomInSize. A FOV left partway through a zoom
            // skips the zoom entirely.
            onTransition = true;
            GameInfo.current.isCameraOverridden = true;

            // FOV goes from its start value to start + curve * distance. A curve ending at 1 with
            // distance 20 takes 10 to 30.
            float oldCamFOV = MainCameraController.mainCam.activeCam.fieldOfView;

            // sets the time to start from 0
            float curveTime = 0;

            // evaluates the curves
            float curveAmount = zoomInCurve.Evaluate(curveTime);

            // while the curve time hasn't reached 1, we zoom out
            while (curveTime < 1) {
                // sums the time of the camera travel
                curveTime += Time.deltaTime * this.zoomSpeed;

                // evaluates the curves
                curveAmount = zoomInCurve.Evaluate(curveTime);

                // we modify the field of View of the camera, so that it can zoom out
                MainCameraController.mainCam.activeCam.fieldOfView = oldCamFOV + (curveAmount * this.distanceCamTravelling);

                // we do this till the camera reaches the point it has to stop zooming out.
                yield return null;
            }
            onTransition = false;
        }

        // The state change happens only when the FOV is exactly 10 after the zoom step.
        if (MainCameraController.mainCam.activeCam.fieldOfView == 10) {
            FSM.currentState.ChangeState(FSM.State.NodeWorld);
        }
    }

    /// <summary>
    /// This is a coroutine that changes the camera zoom out 
    /// of the World to zoom in the world over time.
    /// It is smooth.
    /// </summary>
    /// <returns>The world camera.</returns>
    public IEnumerator _ZoomInCam() {

        // if we are at the Zoom-Out size then we zoom in
        if (MainCameraController.mainCam.activeCam.fieldOfView == this.zoomOutSize) {

            // Unlike zoom-out, this does not set isCameraOverridden.
            onTransition = true;

            // Here the travel is subtracted, so with distance 20 the FOV goes from 30 to 10.
            float oldCamFOV = MainCameraController.mainCam.activeCam.fieldOfView;

            // sets the time to start from 0
            float curveTime = 0;

            // evaluates the curves
            float curveAmount = zoomInCurve.Evaluate(curveTime);

            // while the curve time hasn't reached 1, we zoom in
            while (curveTime < 1) {

                // sums the time of the camera travel
                curveTime += Time.deltaTime * this.zoomSpeed;

                // evaluates the curves
                curveAmount = zoomInCurve.Evaluate(curveTime);

                // we modify the field of View of the camera, so that it can zoom in
                MainCameraController.mainCam.activeCam.fieldOfView = oldCamFOV + (curveAmount * this.distanceCamTravelling) * -1;

                // we do this till the camera reaches the point it has to stop zooming in.
                yield return null;
            }

            onTransition = false;
        }
    }
    
    /// <summary>
    /// Moves this Camera Position to the left
    /// </summary>
    public void MoveToLeft() {             // no lerp, just displacement
        // The override is set before displacing, so follow code does not pull the camera back.
        // ReturnToCenter subtracts the same vector, so the two cancel only if cam_World's rotation
        // is unchanged in between.
        GameInfo.current.isCameraOverridden = true;
        MainCameraController.mainCam.cam_World.localPosition += MainCameraController.mainCam.cam_World.right * this.offsetX;
    }
    
    /// <summary>
    /// Moves this Camera Position back to the center
    /// </summary>
    public void ReturnToCenter() {     // no lerp, just displacement 
        GameInfo.current.isCameraOverridden = true;        
        MainCameraController.mainCam.cam_World.localPosition -= MainCameraController.mainCam.cam_World.right * this.offsetX;
    }
}
