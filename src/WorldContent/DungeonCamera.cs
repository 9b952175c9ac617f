/*
 * Keeps an orthographic isometric camera over the dungeon map. Each Update first checks whether
 * the camera's position overlaps a collider on CamLayr. With no target yet, it keeps calling
 * InitCam until a Player-tagged object exists. Otherwise it eases toward a point derived from the
 * target, or, inside a special area, activates that area's DrivosAttackRoom and eases toward
 * tempTarget instead. Easing pauses while GameInfo.current.isCameraOverridden is set.
 */
using UnityEngine;



public class DungeonCamera : MonoBehaviour
{
    float limiteXMin;   // Limite izquierdo del mapeado
    float limiteXMax;   // Limite derecho del mapeado
    float limiteYMin;   // Limite inferior del mapeado
    float limiteYMax;   // Limite superior del mapeado
    public Camera thisCam;
    public Camera cam3D;
    public Camera forCam;
    public Camera fogCam;
    public float smoothSpeed = 0.3f;
    [HideInInspector]
    public Transform cameraTarget;    // The target that this camera will follow
    [HideInInspector]
    public Transform tempTarget;
    public float camSize;
    public float offsetY;
    public bool onCameraSpecial;
    public LayerMask CamLayr;
    public DrivosAttackRoom specialCam;
    Vector3 velocity = Vector3.zero;


    void Start() {
        

    }
    // Update is called once per frame
    void Update()
    {
        // The overlap test uses only the x and y of the camera position, with a radius of 1.
        onCameraSpecial = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y), 1.0f, CamLayr);
  
        
        if (!cameraTarget)
        {
            InitCam();
        }
        else {

            if (!onCameraSpecial)
            {
                FollowTarget(AcquireTarget(cameraTarget));
            }
            else
            {
                // The same overlap is repeated to fetch the component, and SpecialCamActive is
                // called on every frame the camera stays inside the area.
                specialCam = Physics2D.OverlapCircle(new Vector2(transform.position.x, transform.position.y), 1.0f, CamLayr).GetComponent<DrivosAttackRoom>();
                specialCam.SpecialCamActive();
                FollowTarget(tempTarget.position);
            }

        }

        
    }

    void cameraSize(float size) {
        
    }




    Vector3 AcquireTarget(Transform target){
        Vector3 offset = new Vector3(0, offsetY, 0);
       
        Vector3 worldPos = target.position;
        Vector3 viewportPos = UnityEngine.Camera.main.WorldToViewportPoint(worldPos);
        // This is the offset from the main camera's view centre, at the target's depth, to the
        // target; adding it to the target again mirrors the target across that centre. Example: a
        // target at x 5 with the view centre at x 3 gives x 7, before the result steps 10 units
        // back along this camera's forward axis.
        Vector3 screenCenter = worldPos - UnityEngine.Camera.main.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, viewportPos.z));
        Vector3 newCenterPos = worldPos + screenCenter;
        return newCenterPos + transform.forward * -10;

    }

    void FollowTarget(Vector3 targetPosition)
    {

        if (!GameInfo.current.isCameraOverridden)
        {
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * smoothSpeed);
        }
    }

    /// <summary>
    /// Disables any Animator on the camera so it no longer drives the transform, then sets a fixed
    /// 30/45 degree isometric angle.
    /// </summary>
    public void InitCam() {

        if (GetComponent<Animator>() != null)
        {
            GetComponent<Animator>().enabled = false;
        }

        thisCam = GetComponent<Camera>();
        thisCam.orthographic = true;
        thisCam.orthographicSize = camSize;
        enabled = true;
        transform.localEulerAngles = new Vector3(30, 45, 0);
        thisCam.fieldOfView = 60;


        if (GameObject.FindGameObjectWithTag("Player"))
        {
            cameraTarget = GameObject.FindGameObjectWithTag("Player").transform;
            Vector3 offset = new Vector3(0, offsetY, 0);
            // Snaps straight onto the player instead of easing, with the override flag raised and
            // dropped around the move.
            GameInfo.current.isCameraOverridden = true;
            transform.position = cameraTarget.position;
            GameInfo.current.isCameraOverridden = false;
        }

    }

    void cameraLimits(){

        if(transform.position.x < 2.9f){
            transform.position = new Vector3(2.9f, transform.position.y, transform.position.z);
        }
        if(transform.position.x < 33){
            if(transform.position.y < -3.22f){
                transform.position = new Vector3(transform.position.x, -3.22f, transform.position.z);
            }
        }

        if(transform.position.x < 33){
            if(transform.position.y > 3.22f){
                transform.position = new Vector3(transform.position.x, 3.22f, transform.position.z);
            }
        }

        if (transform.position.x >= 303){
            if (transform.position.x <= 400)
                if(transform.position.y >= 16.63f){
                    transform.position = new Vector3(transform.position.x, 16.63f, transform.position.z);
            }
        }
        

    }
}
