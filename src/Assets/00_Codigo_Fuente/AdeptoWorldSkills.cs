/*
 * Makes an idle crowd character act and sound on its own. Update counts timeClip down, and when it
 * reaches zero HablarAdepto draws a new delay between minTime·min and maxTime·max and fires the
 * Animator trigger that matches tipoAdepto. ImpactoAdepto plays a clip taken from randomClips, at
 * a random pitch, through the object's own AudioSource.
 */
using UnityEngine;

public class AdeptoWorldSkills : MonoBehaviour {

	public enum adeptoType{talk, kick, punch};

	public AudioSource[] randomClips;

	public adeptoType tipoAdepto;

	int numClip;
	int lastClip;
	float pitchClip;

	public float timeClip;
	public float minTime;
	public float maxTime;


	// Use this for initialization
	void Start () {
		timeClip = Random.Range (minTime*1f, maxTime*3f);
	}
	
	// Update is called once per frame
	void Update () {

		if (timeClip > 0) {
			timeClip -= Time.deltaTime;
		} else {
			HablarAdepto (3 , 5);
		}
	}

	public void HablarAdepto(float min, float max){
		timeClip = Random.Range (minTime*min, maxTime*max);
		switch (tipoAdepto) {
		case adeptoType.talk:
			GetComponent<Animator>().SetTrigger("talk");
			break;
		case adeptoType.kick:
			GetComponent<Animator>().SetTrigger("kick");
			break;
		case adeptoType.punch:
			GetComponent<Animator>().SetTrigger("punch");
			break;
		}
	}

	public void ImpactoAdepto(){
		// Integer Random.Range excludes its upper bound, so this draws 0 to Length-2. A draw equal
		// to the last index is bumped by one: with 4 clips and lastClip 2, a draw of 2 becomes 3,
		// and an index past the end wraps to 0.
		numClip = Random.Range (0, randomClips.Length -1);

		if (numClip == lastClip) {
			numClip ++;
		}

		if (numClip > randomClips.Length - 1) {
			numClip = 0;
		}

		lastClip = numClip;

		pitchClip = Random.Range (0.5f, 1.5f);

		GetComponent<AudioSource> ().clip = randomClips [numClip].clip;
		GetComponent<AudioSource> ().pitch = pitchClip;
		GetComponent<AudioSource> ().mute = false;

		GetComponent<AudioSource> ().Play ();
	}
}
