using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// This controller is the one that manages all Cameras.
/// It is just a reference class for all cameras to know which ones we are currently using.
/// It reduces the amount of time we pass, interchanging one camera into another one.
/// </summary>
public class MainCameraController : MonoBehaviour {

    /// <summary>
    /// Our Singleton
    /// </summary>
    public static MainCameraController mainCam;            // singleton

    public CamSystem currentCamera;                        // the current system being used

    public Camera activeCam;

    public BattleCamera battleCam;                         //Ardalias's battleCam
    
    /// <summary>
    /// The Camera System for the World
    /// </summary>
    public Transform cam_World;

    /// <summary>
    /// The Camera System for Battle
    /// </summary>
    public Transform cam_Battle;
    
    /// <summary>
    /// The Camera System for the Wheel
    /// </summary>
    public Transform cam_Wheel;
    
    /// <summary>
    /// The Camera System for the Map
    /// </summary>
    public Transform cam_Map;

    /// <summary>
    /// A reference to the Battle Cameras.
    /// These are only used on battles, and by default they are disabled.
    /// </summary>
    public Transform battleCamGroup;

    /// <summary>
    /// The current camera we are focusing on
    /// the types are enums.
    /// </summary>
    private GameInfo.CameraType currentCam;

    /// <summary>
    /// Only one should exist at a time.
    /// This is a singleton.
    /// </summary>
    private void Awake() {

        // if the singleton hasn't been initialized.
        if (mainCam == null){
            
            // enter data
            mainCam = this;

            // Kept across scene loads so the static mainCam reference stays valid after a scene
            // change.
            DontDestroyOnLoad(this.gameObject);

        // if one already exists, we destroy it.
        } else if (mainCam != this) {
            // A second controller, for example from a reloaded scene, removes its own GameObject,
            // so the first instance stays as mainCam.
            Destroy (this.gameObject);
        }
    }

    private void Start() {
        
    }
    /// <summary>
    /// It is called every Frame
    /// </summary>
    private void Update() {
        // currentCamera must be assigned before the first frame, because it is called every frame
        // with no null check.
        currentCamera.CameraUpdate();
    }
	
    public void disableCameras() {
        
    }

    #region FADING CAMERAS

    public void fadeinWhite() {
        // All four fades find "_Fades/FadeImage" under cam_World by name on each call, so renaming
        // that hierarchy breaks every fade.
        cam_World.transform.Find ("_Fades").Find ("FadeImage").GetComponent<Animator> ().SetTrigger ("fundidoABlanco");
    }

    public void fadeinBlack() {
        cam_World.transform.Find ("_Fades").Find ("FadeImage").GetComponent<Animator> ().SetTrigger ("fundidoANegro");
    }

    public void fadeoutWhite() {
        cam_World.transform.Find ("_Fades").Find ("FadeImage").GetComponent<Animator> ().SetTrigger ("fundidoDBlanco");
    }
    
    public void fadeoutBlack() {
        cam_World.transform.Find ("_Fades").Find ("FadeImage").GetComponent<Animator> ().SetTrigger ("fundidoDNegro");
    }

    #endregion

    /// <summary>
    /// Used to change between cameras
    /// that use CamSystem as a parameter class
    /// </summary>
    /// <param name="newCamera">New camera.</param>
    public void ChangeCamera (CamSystem newCamera) {

        // The outgoing system is ended before the new one starts, so currentCamera must already
        // hold a system here.
        currentCamera.CameraEnds();

        //we can just do a GetType comparison to figure out the type of the new camera and proceed accordingly
        if(newCamera.GetType() == typeof(NodeWorldCam)){
            activeCam = SetActiveCam(this.cam_World);
            // Battle cameras are children of battleCamGroup named after the first party member
            // plus "Cam". An empty party or a missing child throws here.
            cam_Battle = this.battleCamGroup.Find(GameInfo.current.currentParty.partyMembers[0] + "Cam");
            cam_Battle.gameObject.SetActive(false);

            // Every battle camera is switched off, not only the lead member's.
            for(int i = 0; i < battleCamGroup.childCount; i++){
                battleCamGroup.GetChild(i).gameObject.SetActive(false);
            }
        }
        else if(newCamera.GetType() == typeof(BattleCam)){
            cam_Battle = this.battleCamGroup.Find(GameInfo.current.currentParty.partyMembers[0] + "Cam");
            // The battle camera is enabled before its Camera is taken as activeCam.
            cam_Battle.gameObject.SetActive(true);
            activeCam = SetActiveCam(cam_Battle);
        }
        else if(newCamera.GetType() == typeof(MenuCam)) {
            activeCam = SetActiveCam (this.cam_World);
            cam_Battle = this.battleCamGroup.Find (GameInfo.current.currentParty.partyMembers [0] + "Cam");
            cam_Battle.gameObject.SetActive (false);

            for (int i = 0; i < battleCamGroup.childCount; i++) {
                battleCamGroup.GetChild (i).gameObject.SetActive (false);
            }
        }

        // sets the new camera as the current one
        currentCamera = newCamera;
        // calls the CameraStart of that camera
        currentCamera.CameraStart();
    }

    /// <summary>
    /// Changes the active camera.
    /// We just have to pass the camera object as a parameter
    /// and take its Unity Camera component
    /// to set that it as the active one and return it to the CamSystem typed object
    /// that will use it as Unity Camera.
    /// </summary>
    /// <returns>The active camera.</returns>
    /// <param name="camera">Camera.</param>
    public Camera SetActiveCam(Transform camera) {

        Camera activeCamera = null;

        // Returns null when the transform has no Camera component.
        activeCamera = camera.GetComponent<Camera>();

        return activeCamera;
    }
}
