/*
 * Shield made of stacked layers. Each GetHit stops the particles under the next layer in order,
 * and the object is destroyed two seconds after the numGolpes-th hit. Dissapear strips the
 * remaining layers half a second apart, and only its first call starts this.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CorrientesProtectorasEffect : MonoBehaviour {

	public Transform[] layers;
	public int numGolpes;
	int currentNumGolpes;

	bool hasDissapeared;

	// Use this for initialization
	void Start () {
		hasDissapeared = false;
		currentNumGolpes = 0;
	}
	
	public void GetHit(){
		// Hits past numGolpes are ignored, so Destroy is scheduled only once. layers needs at
		// least numGolpes entries.
		if (currentNumGolpes >= numGolpes) return;
		ParticleSystem[] psArray = layers [currentNumGolpes].gameObject.GetComponentsInChildren<ParticleSystem> ();
		foreach (ParticleSystem ps in psArray) {
			if (ps.isPlaying) ps.Stop ();
		}
		currentNumGolpes++;
		if (currentNumGolpes >= numGolpes) {
			Destroy (gameObject,2);
		}
	}

	public void Dissapear(){
		if(hasDissapeared) return;
		StartCoroutine (DissapearShield ());
	}

	IEnumerator DissapearShield(){
		hasDissapeared = true;
		while (currentNumGolpes < numGolpes) {
			GetHit ();
			yield return new WaitForSeconds (0.5f);
		}
	}

}
