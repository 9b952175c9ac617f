/*
 * Controls the battle camera. InitCam resets the position, angle and field of view and arms the
 * Animator-driven intro. The next Update fires one intro trigger picked from board.battlePosition.
 * Once board.startCombatCDT reaches zero, the Animator is switched off and the camera is moved
 * every frame onto the active character, or onto board.syncModeCameraTarget in sync modes. Each
 * frame Update also eases the field of view toward a min, med or max value set by zoomIn and
 * zoomOut, and runs a timed hit shake; the shake sets GameInfo.current.isCameraOverridden, which
 * pauses the character follow until StopShake clears it.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BattleCamera : MonoBehaviour {

    GameObject target;
    /// <summary>
    /// Starting world position that InitCam writes to the transform.
    /// </summary>
    public Vector3 offset = new Vector3(14, 0, -15);
    public BoardController board;
    public float smoothTime = 0.3f;
    public float dampTime = 0f;
    Vector3 velocity = Vector3.zero;
    public bool zoomAmplio = false;
    /// <summary>
    /// Set by InitCam so the next Update fires one intro trigger, then cleared there.
    /// </summary>
    public bool noEmpezo = false;
    /// <summary>
    /// While true, Update follows a character every frame once the combat countdown has ended;
    /// nothing in this class clears it.
    /// </summary>
    public bool noActiveCharacter = false;

    public int zoomMinValue;
    public int zoomMedValue;
    public int zoomMaxValue;
    float cooldownEmpiezaCombate = 0;

    Animator scrollCam;
    Camera thisCam;
    Transform battleCamTarget = null;

    public float shakeOnHitTime;
    private float shakeTimer;

    public bool zoomIn = false;
    public bool zoomOut = false;
    Vector3 oldPosition;
    public float zoomSpeed;
    /// <summary>
    /// Half-width of the band around zoomMedValue inside which FOVToMed snaps straight to the med
    /// value.
    /// </summary>
    public float zoomRadius = 0;

    public bool shake = false;
    private bool shakeOnHit = false;
    public float shakeAmount;
    /// <summary>
    /// Position captured when a shake starts; jitter is applied around it and StopShake restores
    /// it.
    /// </summary>
    Vector3 shakePosition;
    /// <summary>
    /// positionSet and shakeFree make CamShake capture the position once per shake and StopShake
    /// restore it once after the shake.
    /// </summary>
    bool positionSet = false;
    bool shakeFree = false;
    /// <summary>
    /// Seconds left before the next board.signArea call in sync mode.
    /// </summary>
    private float signAreaTime;
    public bool overrideLimits;

    void Start() {
            InitCam();
    }

    private void Update() {

        if (board) {
            if (noEmpezo) {
                // Values -1, 0 and 1 pick a sweep or ambush intro; any other value fires no
                // trigger, but the flag is still cleared so nothing fires on later frames.
                if (board.battlePosition == -1) {
                    scrollCam.SetTrigger("camaraBarridoDerecha");
                } else if (board.battlePosition == 0) { 
                    scrollCam.SetTrigger("camaraEmboscada");
                } else if (board.battlePosition == 1) { 
                    scrollCam.SetTrigger("camaraBarridoIzquierda");
                }
                noEmpezo = false;
            }
            
            if (board.startCombatCDT <= 0 && noActiveCharacter && !GameInfo.current.isCameraOverridden) {
                // The Animator is disabled so it stops overwriting the transform that the follow
                // code now moves.
                scrollCam.enabled = false;
                transform.localEulerAngles = new Vector3(25, 0, 0);
                board.battleInit = true;
                selectActiveCharacter();
            }

            // When both flags are set, none of the branches match and the field of view is left
            // where it is.
            if (zoomIn && !zoomOut) {
                FOVToMin();
            } else if (zoomOut && !zoomIn) { 
                FOVToMax();
            } else if (!zoomIn && !zoomOut) {
                FOVToMed(zoomRadius);
            }

            // shakeTimer counts down from shakeOnHitTime, which ShakeOnHit sets; StopShake is
            // called on every non-shaking frame but acts only once after each shake.
            if (shakeOnHit) {
                CamShake();
                shakeTimer -= Time.deltaTime;
                if (shakeTimer <= 0) { 
                    shakeOnHit = false;
                }
            } else {
                StopShake();
            }
        }
    }

    public void cameraMovements(string trigger) { 
        // Saves the world position so cameraReturns can put the camera back; parenting to the
        // active character's aggro reference makes the triggered clip play relative to that
        // character.
        oldPosition = transform.position;
        int activeCharacter = board.activeCharacter;
        transform.SetParent(board.aggroReferences[activeCharacter].gameObject.transform);
        scrollCam.enabled = true;
        scrollCam.SetTrigger(trigger);
    }

    public void cameraReturns() {
        // Must follow cameraMovements, since oldPosition comes from it; SetParent(null) keeps the
        // restored world position.
        transform.position = oldPosition;
        scrollCam.enabled = false;
        transform.SetParent(null);
    }

    /// <summary>
    /// Steps the perspective field of view down by 1 per call toward zoomMedValue while zoomAmplio
    /// is false, and snaps it up to zoomMedValue if it is below; orthographic cameras are left
    /// alone.
    /// </summary>
    void corrigeZoom() {
        if (thisCam && !thisCam.orthographic) {
            if (thisCam.fieldOfView > zoomMedValue && !zoomAmplio) {
                thisCam.fieldOfView -= 1;
            } else if (thisCam.fieldOfView < zoomMedValue) {
                thisCam.fieldOfView = zoomMedValue;
            }
        }
    }

    /// <summary>
    /// Mirror of corrigeZoom: steps up by 1 toward zoomMaxValue while zoomAmplio is true, and snaps
    /// down if above it.
    /// </summary>
    void alejaZoom() {
        if (thisCam && !thisCam.orthographic) {
            if (thisCam.fieldOfView < zoomMaxValue && zoomAmplio) {
                thisCam.fieldOfView += 1;
            } else if (thisCam.fieldOfView > zoomMaxValue) {
                thisCam.fieldOfView = zoomMaxValue;
            }
        }
    }

    public void selectActiveCharacter() {
        if (board.boardMode == BoardController.syncMode.Off) {
            int activeCharacter = board.activeCharacter;
            string tagmio = board.playerCharacters[activeCharacter].tag;
            GameObject target = board.aggroReferences[activeCharacter].gameObject;
            if (!target.GetComponent<CharacterController>().moving.death) {
                Vector3 thisViewPoint = thisCam.WorldToViewportPoint(target.transform.position);

                // The viewport centre at depth 30 is a world point on the camera's centre line,
                // and adding the gap from it to the target moves the target onto that line. For
                // example, a target at (10,0,0) and a centre point at (8,0,2) give an offset of
                // (2,0,-2).
                Vector3 newPosition = target.transform.position - thisCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 30));

                Vector3 destination = transform.position + newPosition;

                // The velocity field is carried between frames, so repeated calls ease in; a
                // larger dampTime makes the approach slower.
                transform.position = Vector3.SmoothDamp(transform.position, destination, ref velocity, dampTime);
            }
        } else {
            int target = board.syncModeCameraTarget;

            // A missing sync target drops the board back to Off, so the next call follows the
            // active character instead.
            if (board.aggroReferences[target] != null) {
                GameObject tmpTarget = board.aggroReferences[target].gameObject;
                if (board.boardMode != BoardController.syncMode.Off && !tmpTarget.GetComponent<CharacterController>().moving.death) {
                    Vector3 tmpthisViewPoint = thisCam.WorldToViewportPoint(tmpTarget.transform.position);

                    Vector3 tmpnewPosition = tmpTarget.transform.position - thisCam.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 30));

                    Vector3 tmpdestination = transform.position + tmpnewPosition;

                    transform.position = Vector3.SmoothDamp(transform.position, tmpdestination, ref velocity, 0.1f);

                    CharacterController ccTarget = tmpTarget.GetComponent<CharacterController>();

                    // Every 1.5 seconds of calls, the target's tile area is marked on the board;
                    // the last argument is 1 for EnemyTargets and 0 for other sync modes. The
                    // countdown only advances while this branch runs.
                    if (signAreaTime <= 0) {
                        signAreaTime = 1.5f;
                        if (board.boardMode == BoardController.syncMode.EnemyTargets) {
                            board.signArea(ccTarget.moving.posX, ccTarget.moving.posY, 1.5f, 1);
                        } else {
                            board.signArea(ccTarget.moving.posX, ccTarget.moving.posY, 1.5f, 0);
                        }
                    } else {
                        signAreaTime -= Time.deltaTime;
                    }
                }
            } else {
                board.boardMode = BoardController.syncMode.Off;
            }
        }
    }

    /// <summary>
    /// Moves the camera to a fixed spot and opens the field of view to zoomMaxValue.
    /// </summary>
    void seleccionaCentro() {
        Vector3 destination = new Vector3(((board.tilesX - 0.9f) / 2) * board.udW, transform.position.y, (board.tilesY / 2) * board.udH);
        transform.position = new Vector3(14, 10, -25);
        thisCam.fieldOfView = zoomMaxValue;
    }

    /// <summary>
    /// Re-arms the whole camera for a new battle; scrollCam and thisCam are fetched here and Update
    /// relies on them. Start calls this method.
    /// </summary>
    public void InitCam() {
        if (GetComponent<Animator>() != null) {
            GetComponent<Animator>().enabled = true;
        }
        scrollCam = GetComponent<Animator>();
        if (!scrollCam.enabled) {
            scrollCam.enabled = true;
        }
        enabled = true;
        thisCam = GetComponent<Camera>();
        thisCam.orthographic = false;
        zoomAmplio = false;
        // These two flags make the next Update fire the intro trigger, and then start the follow
        // once the countdown ends.
        noEmpezo = true;
        noActiveCharacter = true;
        velocity = Vector3.zero;
        transform.position = offset;
        transform.localEulerAngles = new Vector3(25, 0, 0);
        thisCam.orthographic = false;
        thisCam.fieldOfView = zoomMedValue;
        zoomIn = false;
        zoomOut = false;
        shake = false;
    }

    /// <summary>
    /// Clamps x to 5.8..22 and z to -17.4..-11, leaving y untouched.
    /// </summary>
    private void cameraLimits() {
        if (transform.position.x < 5.8f) {
            transform.position = new Vector3(5.8f, transform.position.y, transform.position.z);
        } else if (transform.position.x > 22.0f) {
            transform.position = new Vector3(22.0f, transform.position.y, transform.position.z);
        }

        if (transform.position.z < -17.4f) {
            transform.position = new Vector3(transform.position.x, transform.position.y, -17.4f);
        } else if (transform.position.z > -11.0f) {
            transform.position = new Vector3(transform.position.x, transform.position.y, -11.0f);
        }
    }

    /// <summary>
    /// Checks before stepping, so it can end just under zoomMinValue: at 20.5 with a step of 1, it
    /// stops at 19.5.
    /// </summary>
    public void FOVToMin() {
        if (thisCam.fieldOfView > zoomMinValue) {
            thisCam.fieldOfView -= Time.deltaTime * zoomSpeed;
        }
    }

    /// <summary>
    /// Outside zoomMedValue ± radius, the field of view moves toward the med value at zoomSpeed per
    /// second; inside the band, it snaps. For example, with med 40 and radius 2, a FOV of 50
    /// shrinks until it is 42 or less, then becomes 40.
    /// </summary>
    public void FOVToMed(float radius) {
        if (thisCam.fieldOfView > zoomMedValue + radius) {
            thisCam.fieldOfView -= Time.deltaTime * zoomSpeed;
        } else if (thisCam.fieldOfView < zoomMedValue - radius) {
            thisCam.fieldOfView += Time.deltaTime * zoomSpeed;
        } else {
            thisCam.fieldOfView = zoomMedValue;
        }
    }

    /// <summary>
    /// Like FOVToMin, it can end one step past zoomMaxValue.
    /// </summary>
    public void FOVToMax() {

        if (thisCam.fieldOfView < zoomMaxValue) {
            thisCam.fieldOfView += Time.deltaTime * zoomSpeed;
        }

    }

    /// <summary>
    /// The first call of a shake stores the resting position and sets the override so Update stops
    /// repositioning. Each call then offsets x and y from that stored point by a random point in a
    /// circle of radius shakeAmount, so the offsets never pile up.
    /// </summary>
    public void CamShake() {
        if (!positionSet) {
            GameInfo.current.isCameraOverridden = true;
            shakePosition = transform.position;
            positionSet = true;
            shakeFree = false;
        }
        Vector2 randomvector = Random.insideUnitCircle * shakeAmount;
        thisCam.transform.position = new Vector3(shakePosition.x + randomvector.x, shakePosition.y + randomvector.y, shakePosition.z);
    }

    /// <summary>
    /// Releases the override and puts the camera back on the stored position, once per shake.
    /// </summary>
    public void StopShake() {
        if (!shakeFree) {
            GameInfo.current.isCameraOverridden = false;
            thisCam.transform.position = shakePosition;
            shakeFree = true;
            positionSet = false;
        }
    }

    /// <summary>
    /// Restarts the timer even while a shake is running, so repeated hits extend it.
    /// </summary>
    public void ShakeOnHit() {
        shakeTimer = shakeOnHitTime;
        shakeOnHit = true;
    }
}
