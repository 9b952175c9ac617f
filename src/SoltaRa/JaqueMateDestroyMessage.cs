/*
 * Spawns the audio banner unparented on start; DestroyMessage removes this object.
 */
using UnityEngine;

public class JaqueMateDestroyMessage : MonoBehaviour {

	public GameObject audioBanner;

	public void Start(){

		Instantiate( audioBanner, null);

	}

	public void DestroyMessage(){
		Destroy(gameObject);
	}

	public void OnDestroy(){
	}
}
