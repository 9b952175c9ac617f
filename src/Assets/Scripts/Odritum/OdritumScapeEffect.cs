/*
 * Destroys itself after 10 seconds, or, when interrupted, stops its particle systems and is
 * destroyed 2 seconds later.
 */
using UnityEngine;

public class OdritumScapeEffect : MonoBehaviour {
	public ParticleSystem[] effects;
	bool hasBeenInterrupted;

	// Use this for initialization
	void Start () {
		hasBeenInterrupted = false;
		Invoke("EndEffect",10f);
	}

	public void InterruptEffect () {
		for(int i=0;i<effects.Length;i++) {
			effects[i].Stop();
		}
		hasBeenInterrupted = true;
		Destroy(gameObject,2f);
	}

	void EndEffect () {
		// After an interruption the delayed destroy is already scheduled, so returning here keeps
		// the stopped particles from being cut off early.
		if(hasBeenInterrupted) return;
		Destroy(gameObject);
	}
}
