using UnityEngine;
using UnityEngine.Audio;

public class MusicController : MonoBehaviour {

	public PCController currentPlayer;
	public AudioSource playingMusic;
	public int playingBlock;

	private bool firstPlay, stingerPlay;
	public AudioSource[] musicBlocks;
	public AudioSource[] stingerBlocks;
	public bool[]	stingerBools; //True if should be PlayOneShot, false,if will be part of music

	// Use this for initialization
	void Start () {																      

			firstPlay = false;																
			// Needs a scene object tagged "Player" that carries a PCController.
			currentPlayer = GameObject.FindWithTag("Player").GetComponent<PCController>();	 
			AudioController.current.worldMusic = playingMusic;								

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Meant to be polled every frame: the fade starts only in the frame whose playback time falls
	/// in [time, time + deltaTime), e.g. 30 to about 30.016 at 60 fps.
	/// </summary>
	public void fadeOutAt(float time, AudioSource audioSource, float FadeTime){
		if(audioSource.isPlaying && audioSource.time >= time && audioSource.time < time + Time.deltaTime){ 
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		} 
	}
}
