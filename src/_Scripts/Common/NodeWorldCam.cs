/*
 * Follows the party leader on the world map with a perspective camera. Awake subscribes Init to
 * NodeWorldState.CharacterLoaded. Init and CameraStart both attach the shared target to the
 * leader's world object, or to PlayingCharacterISO when none exists, then place the camera and
 * lift the override flag. Init also sets per-scene clear flags and the near clip plane, then
 * raises CameraLoaded. CameraUpdate eases toward the target, keeps the UI camera's FOV matched and
 * publishes fade and movement state to GameInfo.current.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class NodeWorldCam : CamSystem {

    public Transform cameraTarget;

    public GameObject targetPrefab;
    public GameObject targetGO;
    public float offsetY;
    public float isometricSize;

    /// <summary>
    /// Name of the party member the target is attached to. It is empty when the target is on
    /// PlayingCharacterISO or a shown object, which makes CameraUpdate reattach it through
    /// GetPartyLeader.
    /// </summary>
    string targetCharacter;

    public float smoothValue;

    public bool camShowingSomething;    

    public Camera uiCam;

    /// <summary>
    /// isCamOnPosition gates the easing in FollowTarget and stays false while CameraStart is
    /// placing the camera.
    /// </summary>
    public bool isCamOnPosition;
    public bool isCamMoving;

    Animator fadeAnim;
    // Distance between cam.target and target.position
    public float distanceToTargetPoint;

    public override void CameraStart()
    {
        fadeAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        isCamOnPosition = false;
        // The override flag is held for the whole setup so the follow code leaves the camera alone
        // while it is placed.
        GameInfo.current.isCameraOverridden = true;
        GetComponent<MainCameraController>().currentCamera = this;
        uiCam = thisCam.transform.Find("Camera_UI").GetComponent<Camera>();

        if (target == null)
        {
            CreateTarget();
        }

        targetCharacter = GameInfo.current.currentParty.partyMembers[0];

        // The leader's world object is found by name: the first party member plus World(Clone).
        if (GameObject.Find(targetCharacter + "World(Clone)") != null){
            targetCharacter = GameInfo.current.currentParty.partyMembers[0];
            cameraTarget = GameObject.Find(targetCharacter + "World(Clone)").transform;
        }
        else{
            targetCharacter = string.Empty;
            cameraTarget = GameObject.Find("PlayingCharacterISO").transform;            
        }


        target.SetParent(cameraTarget);
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.Euler(camRotation);


        thisCam.fieldOfView = isometricSize;
        thisCam.transform.localRotation = Quaternion.Euler(camRotation);
        // Placed directly at the follow point rather than eased.
        thisCam.transform.localPosition = target.position + camPosition + Vector3.up * offsetY;          

        GameInfo.current.isCameraOverridden = false;

        // Either black state triggers the fade out.
        if (fadeAnim.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack") || fadeAnim.GetCurrentAnimatorStateInfo(0).IsName("blackFadeIN"))
        {
            fadeAnim.SetTrigger("fundidoDNegro");
        }

        isCamOnPosition = true;
    }

    void Awake()
    {
        NodeWorldState.CharacterLoaded += Init;
    }
  
    void Init()
    {
        // Setup runs only while the scene is not yet marked loaded, so CharacterLoaded events
        // after that are ignored.
        if (!SceneController.scene.sceneLoaded) // NO ENTRA OTRA VEZ
        {
        
        if (GameInfo.current.gameState == GameInfo.GameState.World)
        {
            GameInfo.current.isCameraOverridden = true;
            thisCam = MainCameraController.mainCam.cam_World.GetComponent<Camera>();
            MainCameraController.mainCam.activeCam = MainCameraController.mainCam.SetActiveCam(MainCameraController.mainCam.cam_World);
            GetComponent<MainCameraController>().currentCamera = this;

            if (target == null)
            {
                CreateTarget();
            }

            targetCharacter = GameInfo.current.currentParty.partyMembers[0];

            if (GameObject.Find(targetCharacter + "World(Clone)") != null)
            {
                targetCharacter = GameInfo.current.currentParty.partyMembers[0];
                cameraTarget = GameObject.Find(targetCharacter + "World(Clone)").transform;
            }
            else
            {
                targetCharacter = string.Empty;
                cameraTarget = GameObject.Find("PlayingCharacterISO").transform;
            }


            target.SetParent(cameraTarget);
            target.localPosition = Vector3.zero;
            target.localRotation = Quaternion.Euler(camRotation);


            thisCam.fieldOfView = isometricSize;
            thisCam.transform.localRotation = Quaternion.Euler(camRotation);
            thisCam.transform.localPosition = target.position + camPosition + Vector3.up * offsetY;

            isCamOnPosition = true;
            GameInfo.current.isCameraOverridden = false;
        }
        if (GameInfo.current.dungeonSceneName.Contains("Ranura_PT"))
        {
            thisCam.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            thisCam.clearFlags = CameraClearFlags.Color;
        }
        
        if(GameInfo.current.dungeonSceneName =="UltimaDefensa") // the active scene is set only at the end of the load
            thisCam.nearClipPlane = 14.4f;
        else if(GameInfo.current.dungeonSceneName == "GaleriasDelReto_PT2")
            thisCam.nearClipPlane = 35f;
        else
        {
            thisCam.nearClipPlane = 0.3f;
        }
        // Listeners to CameraLoaded run only after the camera has been placed and its clip plane
        // set.
        if (CameraLoaded != null)
        {
            CameraLoaded();
        }
        }
    }

    void SetTarget(Transform newCamTarget)
    {
        target.SetParent(newCamTarget);
        target.localPosition = Vector3.zero;
        target.localRotation = Quaternion.Euler(camRotation);
    }

    public override void CameraUpdate()
    {
        fadeAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();
        // Any fade state other than nofade sets GameInfo.current.waitingForFade; the flag is
        // recomputed every frame.
        if (!fadeAnim.GetCurrentAnimatorStateInfo(0).IsName("nofade"))
        {
            GameInfo.current.waitingForFade = true;
        }
        else
        {
            GameInfo.current.waitingForFade = false;
        }

        if (!GameInfo.current.isCameraOverridden) {
            
            if (uiCam != null)
            {
                uiCam.fieldOfView = thisCam.fieldOfView;
            }
            else {
                uiCam = thisCam.transform.Find("Camera_UI").GetComponent<Camera>();
            }

            if(target == null)
            {
                CreateTarget();
            }

            // A leader differing from targetCharacter, including an empty targetCharacter after
            // ShowSomething or the fallback, reattaches the target through GetPartyLeader.
            if(targetCharacter != GameInfo.current.currentParty.partyMembers[0])
            {
                GetPartyLeader();
            }

            // The isometric FOV is enforced only in the node-world state and not during a ZoomTo
            // transition, so a zoom is not undone midway.
            if(FSM.currentState.activeState == FSM.currentState.GetComponent<NodeWorldState>() && !onTransition)
            {
                thisCam.fieldOfView = isometricSize;
            }

            // ACTUALIZA LA POSICIÓN DE LA CÁMARA
            FollowTarget(AcquireTarget(target));
        }
        else if (camShowingSomething)
        {
            // While showing something the camera keeps following, even though the override flag is
            // set.
            FollowTarget(AcquireTarget(target));
        }

        if (uiCam != null)
        {
            uiCam.fieldOfView = thisCam.fieldOfView;
        }
    }

    public override void CameraEnds()
    {
        GameInfo.current.isCameraOverridden = true;
        target.SetParent(transform.parent);
    }

    public static event mydelegate CameraLoaded;
    public delegate void mydelegate();

    // Métodos propios de la clase
    private void CreateTarget()
    {
        var newGO = new GameObject("Target");
        newGO.AddComponent<DontDestroy>();
        newGO.AddComponent<AudioListener>();
        target = newGO.transform;
        // Shares the new target with the other camera components on this GameObject, as BattleCam
        // does.
        gameObject.GetComponent<BattleCam>().target = newGO.transform;
        gameObject.GetComponent<MenuCam>().target = newGO.transform;
        gameObject.GetComponent<WheelMenuCam>().target = newGO.transform;
    }

    public void GetPartyLeader()
    {
        targetCharacter = string.Empty;
        cameraTarget = GameObject.Find("PlayingCharacterISO").transform;



        SetTarget(cameraTarget);
    }
    
    Vector3 AcquireTarget(Transform myTarget)
    {

        // Example: a target at (10, 0, 4) with camPosition (0, 12, -12) and offsetY 2 gives (10,
        // 14, -8).
        Vector3 newCenterPos = myTarget.position + camPosition + Vector3.up * offsetY;
        return newCenterPos;
    }

    void FollowTarget(Vector3 targetPosition)
    {
        if (isCamOnPosition)
        {
            thisCam.transform.localPosition = Vector3.Lerp(thisCam.transform.localPosition, targetPosition, Time.deltaTime * smoothValue);
        }

        // camIsMoving stays true until the camera is within 0.1 units of the follow point.
        distanceToTargetPoint = Vector3.Distance(thisCam.transform.localPosition, targetPosition);

        if(distanceToTargetPoint > 0.1f)
        {
            GameInfo.current.camIsMoving = true;
        }
        else
        {
            GameInfo.current.camIsMoving = false;
        }
    }

    /// <summary>
    /// Shows something to the player and then returns it to the target.
    /// </summary>
    /// <param name="something">Transform of the new target.</param>
    public void ShowSomething(Transform something, float waitTime = -1)
    {
        GameInfo.current.isCameraOverridden = true;
        // Clearing targetCharacter makes CameraUpdate reattach the target to the player once the
        // override is lifted.
        targetCharacter = string.Empty;
        camShowingSomething = true;
        cameraTarget = something;
        target.position = cameraTarget.position;
        target.parent = cameraTarget;

        // The default -1 keeps showing with no timeout. Any other value blocks input and hands
        // control back after that many seconds.
        if(waitTime != -1)
        {
            GameInfo.current.isInputOverridden = true;
            StartCoroutine(WaitAndReturn(waitTime));
        }
    }
    
    IEnumerator WaitAndReturn(float time)
    {
        yield return new WaitForSeconds(time);

        NodeWorldCam nodeCam = MainCameraController.mainCam.GetComponent<NodeWorldCam>();
        
        GameInfo.current.isCameraOverridden = false;
        GameInfo.current.isInputOverridden = false;
        nodeCam.camShowingSomething = false;
    }
}
