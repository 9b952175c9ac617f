/*
 * Plays one random clip at a randomized pitch on this object's own AudioSource when the component
 * starts.
 */
using UnityEngine;
using UnityEngine.Audio;

public class RandomClipsPitchSFX : MonoBehaviour {

	public AudioSource[] randomClips;
	private int numClip;
	public float pitchClip;

	// Use this for initialization
	void Start () {

			PlayRandomClipPitch();
	
	}

	void PlayRandomClipPitch(){
			// Integer Random.Range excludes its upper bound, so any index it gives is valid;
			// randomClips must not be empty.
			numClip = Random.Range(0, randomClips.Length);
			
			pitchClip = Random.Range(0.9f, 1.1f);

			GetComponent<AudioSource>().clip = randomClips[numClip].clip;
			GetComponent<AudioSource>().pitch = pitchClip;
			GetComponent<AudioSource>().mute = false;
			GetComponent<AudioSource>().Play();
	}
}
