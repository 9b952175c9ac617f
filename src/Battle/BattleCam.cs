/*
 * Drives the battle camera. CameraStart binds it to the battle board and the perspective camera.
 * CameraUpdate then runs every frame: it attaches a shared target object to the board's current
 * character, eases the camera rig toward that target, steps the field of view toward one of three
 * zoom levels and restores the position after a shake. The target object is created on demand and
 * handed to NodeWorldCam, MenuCam and WheelMenuCam on the same GameObject, so every camera mode
 * moves one shared anchor. Following pauses whenever GameInfo.current.isCameraOverridden is set,
 * and CamShake and StopShake also toggle that flag.
 */
using UnityEngine;

public class BattleCam : CamSystem
{
	public Transform cameraTarget;    // The target that this camera will follow
	public float offsetY;
    GameObject battleGO;
    /// <summary>
    /// Used as the per-second Lerp factor in FollowTarget, not as a duration, so larger values
    /// catch up faster.
    /// </summary>
    public float smoothTime = 0.3f;
    public float smoothSynchModeTime = 4.0f;
    public float smoothCombatModeTime = 1.0f;
    public Vector3 offset = new Vector3(14, 0, -15);
    /// <summary>
    /// Field of view written to the camera on each followed frame; the FOV methods move it by
    /// zoomSpeed per second toward the zoom levels below.
    /// </summary>
    public float perspectiveFOV;
    /// <summary>
    /// False until SetTarget finds a character, and while it is false CameraUpdate retries
    /// SetTarget every frame instead of following. CameraEnds clears it so the next battle
    /// reacquires a character.
    /// </summary>
    public bool cameraSet;
    BoardController thisBoard;
    GameObject targetOLD;
    public BoardController board;    // reference to the board
    [HideInInspector]  
    [Space(10)]
    public float dampTime = 0.2f;
    Vector3 velocity = Vector3.zero;
    public bool zoomAmplio;
    [Space(10)]
    [Header("Editor settings"), Tooltip("ACTIVA EL TARGET ADECUADO DEL PERSONAJE SELECCIONADO")]
    public bool noEmpezo;
    [Tooltip("NO HAY NINGÚN PERSONAJE ACTIVO")]
    public bool noActiveCharacter;
    public int zoomMinValue;                    
    public int zoomMedValue;                    
    public int zoomMaxValue;                    
    float cooldownEmpiezaCombate;
    Animator scrollCam;
    Transform battleCamTarget;
    
    public float shakeOnHitTime;
    float shakeTimer;

    public bool zoomIn;
    public bool zoomOut;

    Vector3 oldPosition;
    public float zoomSpeed;
    /// <summary>
    /// Dead band around zoomMedValue inside which FOVToMed snaps to the rest value instead of
    /// stepping, so a step larger than the gap cannot overshoot back and forth.
    /// </summary>
    public float zoomRadius;

    public bool shake;
    bool shakeOnHit;
    public float shakeAmount;
    /// <summary>
    /// World position captured when a shake starts; each shake frame jitters around it and
    /// StopShake puts the camera back there.
    /// </summary>
    Vector3 shakePosition;
    /// <summary>
    /// positionSet marks a shake in progress with a valid shakePosition; shakeFree marks that
    /// StopShake has already restored, so the restore runs once per shake.
    /// </summary>
    bool positionSet;
    bool shakeFree;
    /// <summary>
    /// Countdown that limits board.signArea calls in sync mode to one every 0.5 seconds.
    /// </summary>
    float signAreaTime;

    public bool overrideLimits;
    /// <summary>
    /// When set, CameraUpdate follows the target without selecting a character;
    /// SetTarget(Transform) with null turns it off.
    /// </summary>
    public bool testMode;
    public Transform testTarget;
    public Transform camTransform;
    /// <summary>
    /// Follow point: target position plus camPosition plus offsetY upward, recomputed whenever a
    /// target exists.
    /// </summary>
    Vector3 currentCamPosition;
    public float timeMoving;
    public GameObject pressStartCanvas;



    public override void CameraStart()
    {
        battleGO = GameObject.Find("NewBattle3D(Clone)");
        // The board comes from the current FSM state's battle prefab. CameraStart must run before
        // CameraUpdate, because the follow, zoom and shake code all use thisCam and board set
        // here.
        GameStateBattle gsb = FSM.currentState.gameObject.GetComponent<GameStateBattle>();
        board = gsb.battlePrefab.transform.Find("Board").GetComponent<BoardController>();
        thisCam = MainCameraController.mainCam.cam_Battle.GetComponent<Camera>();
        thisCam.orthographic = false;
        // Holds the rest zoom only until the first followed frame, which overwrites it with
        // perspectiveFOV.
        thisCam.fieldOfView = zoomMedValue;
        zoomIn = false;
        zoomOut = false;
        shake = false;

        camTransform.localRotation = Quaternion.Euler(camRotation);

        // Without a target, currentCamPosition keeps its previous value (Vector3.zero at first)
        // and the rig is placed there; SetTarget repositions it once a character is found.
        if (target != null)
        {
            currentCamPosition = target.position + camPosition + Vector3.up * offsetY;
        }

        Animator fadeImageAnim = MainCameraController.mainCam.cam_World.transform.Find("_Fades").Find("FadeImage").GetComponent<Animator>();

        // Only a fully black screen gets the fade-out trigger, so starting with no fade in
        // progress leaves the animator alone.
        if (fadeImageAnim.GetCurrentAnimatorStateInfo(0).IsName("cameraBlack"))
        {
            fadeImageAnim.SetTrigger("fundidoDNegro");
        }

        SetCamPosition(currentCamPosition);
        

    }

    void SetCamPosition(Vector3 position)
    {
        camTransform.localPosition = position;
    }

    public override void CameraUpdate()
    {
        #region NuevoBatalla
        // For battles started from the menu, the object named Canvas is looked up once, cached,
        // and kept hidden every frame.
        if (GameInfo.current.battleFromMenu)
        {
            if (pressStartCanvas == null)
            {
                pressStartCanvas = GameObject.Find("Canvas");
            }

            if (pressStartCanvas != null)
            {
                if (pressStartCanvas.activeSelf)
                {
                    pressStartCanvas.SetActive(false);
                }
            }
        }
        #endregion


        if (target != null)
        {
            currentCamPosition = target.position + camPosition + Vector3.up * offsetY;
        }


        if (!testMode)
        {
            if (!cameraSet)
            {
                SetTarget();
            }
            else
            {
                if (!GameInfo.current.isCameraOverridden)
                {
                    // Resets the battle camera's offset inside the rig, which clears any
                    // displacement a shake left on it, before the rig itself is moved.
                    MainCameraController.mainCam.cam_Battle.localPosition = Vector3.zero;

                    // This is the FOV the zoom block computed on the previous frame, since zooming
                    // runs after following.
                    thisCam.fieldOfView = perspectiveFOV;
                    FollowTarget(currentCamPosition);
                }
            }


        }
        else
        {
            if (!GameInfo.current.isCameraOverridden)
            {
                MainCameraController.mainCam.cam_Battle.localPosition = Vector3.zero;
                
                thisCam.fieldOfView = perspectiveFOV;
                FollowTarget(currentCamPosition);
            }
        }

        #region CamZooms
        // Exactly one of zoomIn and zoomOut picks a limit, and neither returns to rest. With both
        // set, perspectiveFOV is left unchanged this frame.
        if(zoomIn && !zoomOut){
            FOVToMin();
        }else if(zoomOut && !zoomIn){
            FOVToMax();
        }else if(!zoomIn && !zoomOut){
            FOVToMed(zoomRadius);
        }
        #endregion

        #region CamShake
        if (shakeOnHit)
        {
            CamShake();
            shakeOnHitTime = -Time.deltaTime;
            if (shakeOnHitTime <= 0)
            {
                shakeOnHit = false;
            }
        }
        else
        {
            // StopShake is called every frame while not shaking, but shakeFree lets it act only
            // once after each shake.
            StopShake();
        }
        #endregion
    }

    

    public override void CameraEnds()
    {
        // Clearing cameraSet makes the next CameraUpdate reacquire a character. Reparenting the
        // shared target to the rig's parent stops it moving with the last character.
        cameraSet = false;
        target.SetParent(transform.parent);
    }


    #region CameraPositionandZoom

    public void SetTarget()
    {
        Debug.Log("SET TARGET START");

            // selectActiveCharacter also parents the shared target to the chosen character, so the
            // position read below already follows that character.
            cameraTarget = selectActiveCharacter();


        // The shared target is created here if no camera has made one yet. It is given to the
        // other three camera components on this GameObject, so every mode follows and listens from
        // the same object.
        if (target == null)
        {
            var newGO = new GameObject("Target");
            newGO.AddComponent<DontDestroy>();
            newGO.AddComponent<AudioListener>();
            target = newGO.transform;
            gameObject.GetComponent<NodeWorldCam>().target = newGO.transform;
            gameObject.GetComponent<MenuCam>().target = newGO.transform;
            gameObject.GetComponent<WheelMenuCam>().target = newGO.transform;
        }

        if (target != null)
        {
            currentCamPosition = target.position + camPosition + Vector3.up * offsetY;
        }

        SetCamPosition(currentCamPosition);

        // Only a found character locks the camera; otherwise cameraSet stays false and
        // CameraUpdate calls this again next frame.
        if (cameraTarget != null)
        {
            cameraSet = true;
        }
    
    }

    public void SetTarget(Transform targetCharacter)
    {
        // A non-null character becomes the follow target directly, bypassing board selection; this
        // is how test mode picks a target.
        if (targetCharacter != null)
        {
            cameraTarget = targetCharacter;
            testTarget = targetCharacter;

            if (target == null)
            {
                var newGO = new GameObject("Target");
                newGO.AddComponent<DontDestroy>();
                newGO.AddComponent<AudioListener>();
                target = newGO.transform;
                gameObject.GetComponent<NodeWorldCam>().target = newGO.transform;
                gameObject.GetComponent<MenuCam>().target = newGO.transform;
                gameObject.GetComponent<WheelMenuCam>().target = newGO.transform;
            }

            if (target != null)
            {
                // Parenting at local zero makes the target ride on the character's origin, so the
                // follow point tracks it without further updates.
                target.SetParent(targetCharacter);
                target.localPosition = Vector3.zero;
                currentCamPosition = target.position + camPosition + Vector3.up * offsetY;
            }

            SetCamPosition(currentCamPosition);

            if (cameraTarget != null)
            {
                cameraSet = true;
            }

        }
        else
        {
            // Null ends test mode, and CameraUpdate goes back to board-driven selection while
            // cameraSet is false.
            testTarget = null;
            testMode = false;
        }
    }

    public Transform GetActiveCharacter()
    {

        // Looks up the board child named after the first party member; Transform.Find returns null
        // when there is no such child.
        return board.transform.Find(GameInfo.current.currentParty.partyMembers[0]);
    }

    public Transform selectActiveCharacter()
    {
        // Scenes whose name contains Ranura_PT render a skybox behind the battle, and all others
        // clear to a solid colour.
        if (GameInfo.current.dungeonSceneName.Contains("Ranura_PT"))
        {
            thisCam.clearFlags = CameraClearFlags.Skybox;
        }
        else
        {
            thisCam.clearFlags = CameraClearFlags.Color;
        }

        if (board != null)
        {
            if (board.boardMode == BoardController.syncMode.Off)
            {
                // With sync mode off, the board's activeCharacter indexes aggroReferences. An
                // index at or beyond Count selects nothing and leaves the target where it was.
                int target = board.activeCharacter;
                GameObject targetCharacter = null;

                if (target < board.aggroReferences.Count)
                {
                    if (board.aggroReferences[target] != null)
                    {
                        targetCharacter = board.aggroReferences[target].gameObject;
                    }
                    else
                    { // Ha muerto anteriormente el personaje que estaba en target
                        // A null entry leaves no character to follow, so the target is created if
                        // needed and hung on the board itself as a fixed anchor.
                        if (this.target == null)
                        {
                            var newGO = new GameObject("Target");
                            newGO.AddComponent<DontDestroy>();
                            newGO.AddComponent<AudioListener>();
                            this.target = newGO.transform;
                            gameObject.GetComponent<NodeWorldCam>().target = newGO.transform;
                            gameObject.GetComponent<MenuCam>().target = newGO.transform;
                            gameObject.GetComponent<WheelMenuCam>().target = newGO.transform;
                        }
                        if (board != null)
                        {
                            this.target.parent = board.transform;
                        }
                    }
                }

                // Me aseguro de q el personaje no está muerto :D
                if (targetCharacter != null && !targetCharacter.GetComponent<CharacterController>().moving.death)
                {

                    // Reached only for a living character, so a dead character never pulls the
                    // camera onto itself.
                    if (this.target == null)
                    {
                        var newGO = new GameObject("Target");
                        newGO.AddComponent<DontDestroy>();
                        newGO.AddComponent<AudioListener>();
                        this.target = newGO.transform;
                        gameObject.GetComponent<NodeWorldCam>().target = newGO.transform;
                        gameObject.GetComponent<MenuCam>().target = newGO.transform;
                        gameObject.GetComponent<WheelMenuCam>().target = newGO.transform;
                    }

                    this.target.parent = targetCharacter.transform;
                    this.target.localPosition = Vector3.zero;    // Cojo la posición de abajo del personaje y añado el offset de CameraX
                }
            }
            else
            { //Synch o enemigos

                // In sync and enemy-target modes the board chooses whom to show through
                // syncModeCameraTarget, which indexes the same list.
                int target = board.syncModeCameraTarget;
                if (board.aggroReferences[target] != null)
                {
                    GameObject targetCharacter = board.aggroReferences[target].gameObject;
                    if (board.boardMode != BoardController.syncMode.Off)
                    {
                        
                        if (!targetCharacter.GetComponent<CharacterController>().moving.death)
                        { // NO TOCA LA CÁMARA SI HA MUERTO
                            
                        
                                this.target.parent = targetCharacter.transform;
                                this.target.localPosition = Vector3.zero;    // Cojo la posición de abajo del personaje y añado el offset de CameraX

                                // CUANDO MODO SINCRO MUESTRA LOS TARGETS DEL ENEMIGO
                                CharacterController targetControll = targetCharacter.GetComponent<CharacterController>();
                            
                            // signArea fires at most every 0.5 seconds; at 60 frames per second
                            // the countdown from 0.5 takes about 30 frames. Its last argument is 1
                            // in EnemyTargets mode and 0 in the other sync modes.
                            if (signAreaTime <= 0)
                            {
                                signAreaTime = 0.5f;
                                if (board.boardMode == BoardController.syncMode.EnemyTargets)
                                {
                                    board.signArea(targetControll.moving.posX, targetControll.moving.posY, 0.5f, 1);
                                }else
                                    board.signArea(targetControll.moving.posX, targetControll.moving.posY, 0.5f, 0);
                            }
                            else
                            {
                                signAreaTime -= Time.deltaTime;
                            }
                             
                        }
                    }

                }
                else
                {
                    // A null entry in sync mode drops the board back to normal mode, so the next
                    // selection uses activeCharacter.
                    board.boardMode = BoardController.syncMode.Off;
                }
            }

            // Returns whatever the target now hangs on: the chosen character, the board, or its
            // earlier parent if nothing changed.
            return target.parent;
        }

       return target;
        
        
    }

    public void FOVToMin()
    {
        // Steps down by zoomSpeed per second and stops once at or below zoomMinValue, so the last
        // step can land slightly past it.
        if (perspectiveFOV > zoomMinValue){
            perspectiveFOV -= Time.deltaTime * zoomSpeed;
        }
    }

    public void FOVToMed(float radius)
    {
        // Example: with zoomMedValue 40 and radius 2, a FOV of 50 steps down each frame until it
        // is at or under 42, and the next call snaps it to exactly 40. A FOV of 30 steps up until
        // it reaches 38.
        if(  perspectiveFOV > zoomMedValue + radius){
            perspectiveFOV -= Time.deltaTime * zoomSpeed;
        }
        else if (perspectiveFOV < zoomMedValue - radius )
        {
            perspectiveFOV += Time.deltaTime * zoomSpeed;
        }else{
            perspectiveFOV = zoomMedValue;
        }
    }

    public void FOVToMax()
    {
        // Mirror of FOVToMin, stepping up to zoomMaxValue.
        if (perspectiveFOV < zoomMaxValue){
            perspectiveFOV += Time.deltaTime * zoomSpeed;
        }
    }
          

    #endregion

    public void CamShake()
    {
        // The first shake frame saves the unshaken position and raises the override flag, which
        // stops FollowTarget from pulling the jitter back toward the target.
        if (!positionSet)
        {
            GameInfo.current.isCameraOverridden = true;
            shakePosition = thisCam.transform.position;
            positionSet = true;
            shakeFree = false;
        }
        // Each frame picks a fresh random point within shakeAmount of the saved position on x and
        // y only, while z stays fixed.
        Vector2 pos = Random.insideUnitCircle * shakeAmount;
        MainCameraController.mainCam.cam_Battle.transform.position = new Vector3(shakePosition.x + pos.x, shakePosition.y + pos.y, shakePosition.z);


    }

    public void StopShake()
    {
        // Restores the saved position and clears the override once, then stays idle until CamShake
        // starts a new shake.
        if (!shakeFree)
        {
            GameInfo.current.isCameraOverridden = false;
            MainCameraController.mainCam.cam_Battle.transform.position = shakePosition;
            shakeFree = true;
            positionSet = false;
            
        }
    }

    public void ShakeOnHit()
    {
    }

    //--------------- Camera methods
    void FollowTarget(Vector3 targetPosition)
    {
        
        if (!GameInfo.current.isCameraOverridden){
            // Time.deltaTime * smoothTime is the fraction of the remaining gap covered this frame.
            // With smoothTime 0.3 at 50 frames per second, the rig closes 0.6% of the gap per
            // frame, an easing that slows as it nears the target.
            camTransform.position = Vector3.Lerp(camTransform.position, targetPosition, Time.deltaTime * smoothTime);
        }
    }

    void ChangeTarget() // Cambia a la persona que tenemos seleccionada
    {
        GetActiveCharacter();
        Debug.Log("LLAMAR A SET TARGET DESDE CHANGETARGET");
        SetTarget();
    }

    int CountParty()
    {
        // Counts party entries matching any of three fixed character names; a name listed twice
        // counts twice.
        int cont = 0;

        for (int i = 0; i < GameInfo.current.currentParty.partyMembers.Length; i++)
        {
            if (GameInfo.current.currentParty.partyMembers[i] == "Galina")
            {
                cont += 1;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Berani")
            {
                cont += 1;
            }
            else if (GameInfo.current.currentParty.partyMembers[i] == "Stalos")
            {
                cont += 1;
            }
        }

        return cont;
    }

    public void ChangeCharacter(string character)
    {
        int cont = CountParty();

        // Camera switching only happens with more than one of those characters in the party;
        // otherwise the call does nothing.
        if (cont > 1)
        {
            MainCameraController.mainCam.cam_Battle.gameObject.SetActive(false);
            // The new battle camera is the camTransform child named after the first party member
            // with Cam appended. The old camera is deactivated first and activeCam is pointed at
            // the new one.
            MainCameraController.mainCam.cam_Battle = camTransform.Find(GameInfo.current.currentParty.partyMembers[0] + "Cam");
            MainCameraController.mainCam.activeCam = MainCameraController.mainCam.SetActiveCam(MainCameraController.mainCam.cam_Battle);
            MainCameraController.mainCam.cam_Battle.gameObject.SetActive(true);
            Camera castCam = MainCameraController.mainCam.cam_Battle.GetComponent<Camera>();
            // Same skybox-or-colour rule as selectActiveCharacter, applied to the newly activated
            // camera.
            if (GameInfo.current.dungeonSceneName.Contains("Ranura_PT"))
            {
                castCam.clearFlags = CameraClearFlags.Skybox;
            }
            else
            {
                castCam.clearFlags = CameraClearFlags.Color;
            }
            ChangeTarget();
        }
    }
}
