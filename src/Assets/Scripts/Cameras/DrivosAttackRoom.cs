/*
 * Points the dungeon camera at a temporary target between this object and the player. Start must
 * run first to cache the active camera's DungeonCamera.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DrivosAttackRoom : MonoBehaviour {

	private Camera cam;
	public Transform player;
	private DungeonCamera dunCam;
	private Vector3 v1, v2;
	public Transform target;


	void Start () {
		cam = MainCameraController.mainCam.activeCam;
		dunCam = cam.GetComponent<DungeonCamera> ();
	
	}

	public void SpecialCamActive () {
		// With room y 10, offsetY 2 and player y 4, the target y is Lerp(12, 4, 0.5) + 3 = 11. Its
		// x follows the player and its z stays at the camera's depth.
		Vector3 move = new Vector3 (player.transform.position.x, Mathf.Lerp(this.transform.position.y + dunCam.offsetY + 0, player.transform.position.y, 0.5f)+3, cam.transform.position.z);
		target.transform.position =  move; 
		dunCam.tempTarget = target;

		v1 = new Vector3(0f, this.transform.position.y, 0f);
		v2 = new Vector3(0f, player.transform.position.y + dunCam.offsetY, 0f);

		float x = Vector3.Distance (v1, v2) / 2;

	}
}
