/*
 * Ends a tornado effect after duration seconds by playing both tornado animators' "Out", stopping
 * all child particles, detaching, and destroying itself 4 seconds later.
 */
using UnityEngine;

public class OjoDelHuracanController : MonoBehaviour {
	public float duration;
	public Animator[] tornadoAnims;
	// Use this for initialization
	void Start () {
		Invoke("EndEffect",duration);
	}
	
	void EndEffect () {
		// Needs at least two animators in tornadoAnims.
		tornadoAnims[0].SetBool("Out",true);
		tornadoAnims[1].SetBool("Out",true);
		ParticleSystem[] PSs = GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem PS in PSs) {
			PS.Stop();
		}
		transform.SetParent(null);
		Destroy(gameObject,4f);
	}
}
