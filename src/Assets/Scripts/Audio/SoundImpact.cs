/*
 * Plays one random entry of soundsToPlay through AudioController when spawned, then destroys its
 * own GameObject five seconds later.
 */
using UnityEngine;
using UnityEngine.Audio;

public class SoundImpact : MonoBehaviour {

	public AudioSource[] soundsToPlay;
	public int num;
	public int rnum;

	// Use this for initialization
	void Start () {
			num = soundsToPlay.Length;
			rnum = UnityEngine.Random.Range(0, num);

			AudioController.current.audioPS(soundsToPlay[rnum], true);

			Destroy(this.gameObject, 5.0f);
	}
}
