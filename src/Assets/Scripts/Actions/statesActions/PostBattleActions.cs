/*
 * Runs a post-battle cutscene as a series of steps. Each public method starts one movement by
 * setting a flag. Update advances every flagged movement each frame; when a movement gets near its
 * target, Update clears the flag and calls StopAction. CloseTrapdoor caches the camera, and
 * StalosMoves and RunAndFusion fetch the animators, that their branches of Update use. The camera
 * override set by StalosMoves is released only when Galina reaches Stalos.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PostBattleActions : DialogueActions {

	private bool closeDoor;
	public Transform door;
    public Transform doorPositionOpen;
	public Transform doorPositionClosed;
	public float doorSpeed;

	private bool stalosMoves;
	public Transform stalos;
	public Transform stalosMotionTarget;
	private Animator stalosAnim;
	public float stalosSpeed;

	private bool galinaMoves;
	public Transform galina;
	public float galinaSpeed;
	private Animator galinaAnim;

    private Transform cam;
    public float shakeAmount;

    void Update () {

		// Door movements
		if (closeDoor) {
			// doorSpeed grows by 0.05 every frame and keeps its value, so the Slerp factor
			// Time.deltaTime * doorSpeed rises and the door closes ever faster; at 60 fps with
			// doorSpeed 1 the first frame covers about 1.7% of the gap.
			doorSpeed += 1.0f * 0.05f;
			door.position = Vector3.Slerp(door.position, doorPositionClosed.position, Time.deltaTime * doorSpeed);

            Vector2 ShakePos = Random.insideUnitCircle * shakeAmount;
            var mycam = cam.GetComponent<DungeonCamera>();
            // The camera follows Stalos, raised by the DungeonCamera offsetY and shaken randomly;
            // the z term cancels Stalos's z, so the camera keeps its own depth, e.g. a camera z of
            // -10 stays -10.
            cam.position = stalos.position + Vector3.up * mycam.offsetY + new Vector3(ShakePos.x, ShakePos.y, cam.position.z - stalos.position.z);

            if (Vector3.Distance(door.position, doorPositionClosed.position) < 0.1f) {
				closeDoor = false;
                StopAction();
            }
		}

		// Stalos movements
		if (stalosMoves) {
			stalos.Translate(Vector3.right * stalosSpeed * Time.deltaTime);
			if (stalos.position.x > galina.position.x+0.5f) {
                galina.localEulerAngles = new Vector3(0, 90.0f, 0);
			}
			if (Vector3.Distance(stalos.position, stalosMotionTarget.position) < 0.2f) {
				stalosAnim.SetFloat("xVel", 0.0f);
				stalosMoves = false;
                StopAction();
            }
		}

		// Galina movements
		if (galinaMoves) {
			// Galina moves along her local forward, which RunAndFusion set to yaw 90 and lined up
			// with Stalos's z.
			galina.Translate(Vector3.forward * galinaSpeed * Time.deltaTime);
            if (Vector3.Distance(galina.position, stalos.position) < 0.2f)
            {
                galinaAnim.SetFloat("xVel", 0.0f);
                galinaMoves = false;
                galinaAnim.gameObject.SetActive(false);
                GameInfo.current.isCameraOverridden = false;
                StopAction();
            }
        }
	}

    public void CloseTrapdoor()
    {
        // The door branch of Update reads cam, so this must run before closeDoor is set.
        cam = Camera.main.transform;
        closeDoor = true;
    }

	public void GalinaTurns()
	{
        StopAction();
    }

	public void StalosMoves()
	{
        GameInfo.current.isCameraOverridden = true;
        stalosAnim = stalos.GetComponentInChildren<Animator>();
		stalosAnim.SetFloat("xVel", 0.2f);
		stalosMoves = true;
    }

	public void RunAndFusion()
	{
		galina.localEulerAngles = Vector3.up * 90.0f;
		galina.position = new Vector3(galina.position.x, galina.position.y, stalos.position.z);
		galinaAnim = galina.GetComponent<Animator>();
		galinaAnim.SetFloat("xVel", 0.7f);
		galinaMoves = true;
        GameInfo.current.currentParty.AddMember("Galina");
    }
}
