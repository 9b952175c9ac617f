/*
 * Chooses world music from musicBlocks by the music zone of the player's current node. Update
 * sends control to UpdateMusicBlock, which records a zone change, swaps playingMusic once the old
 * source has stopped, and lets MusicON start it. While narrativeMusic is set, one turnoffMusic
 * request fades the music to a pause and saves its volume, which the next UpdateMusicBlock uses to
 * fade back in.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ShinnMusics : MonoBehaviour {

	public PCController 	currentPlayer;
	public AudioSource		playingMusic;
	public int				playingBlock;
	public bool				playingMusicPause;
	public bool				playingMusicChange;
	public bool				playingClipIsNone;
	public AudioSource[]	musicBlocks;
	public float			blockInPauseVolume;

	// Use this for initialization
	void Start () {

				 currentPlayer = GameObject.FindWithTag("Player").GetComponent<PCController>();

		     AudioController.current.worldMusic = playingMusic;
		     MusicON();

		       StartCoroutine(AudioController.MixerFadeIN(AudioController.current.sfxWorldMixer, "sfxWorldVolume", 3.0f));

	}

	// Update is called once per frame
	void Update () {

		if(!GameInfo.current.narrativeMusic) {
				UpdateMusicBlock();
		} else if(GameInfo.current.turnoffMusic) { //If we arrive to a narrative
			blockInPauseVolume = playingMusic.volume; //For setting the fade in to the music volume that was running
			fadeOutToPause(playingMusic,1.0f);
			playingMusicPause = true;
			// Clearing the request makes this branch run once per narrative, even while
			// narrativeMusic stays true on later frames.
			GameInfo.current.turnoffMusic = false;
		}
	}

	public void fadeOutAt(float time, AudioSource audioSource, float FadeTime){
		// Fires only in the frame whose playback time falls in [time, time + deltaTime), so
		// calling it every frame starts one fade; with time 30 and a 0.02 s frame, the window is
		// 30 to 30.02.
		if(audioSource.isPlaying && audioSource.time >= time && audioSource.time < time + Time.deltaTime){
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		}
	}

	public void fadeOutInstant(AudioSource audioSource, float FadeTime){
		if(audioSource.isPlaying){
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		}
	}

	public void fadeOutToPause(AudioSource audioSource, float FadeTime){
		if(audioSource.isPlaying){
			StartCoroutine(AudioController.audioFadeOutPause(audioSource, FadeTime));
		}
	}

	public void MusicON(){
			if(FSM.currentState.current != FSM.State.Dialogue && FSM.currentState.current != FSM.State.Battle){
				if(!GameInfo.current.narrativeMusic){
					if(!playingMusic){
						if(playingBlock >= 0 && playingBlock < musicBlocks.Length){
							playingMusic = musicBlocks[playingBlock];
						}
					}

					if(!playingClipIsNone && playingMusic){
						if(!playingMusic.isPlaying) {
							AudioController.current.audioPS(playingMusic, true);
						}
					}
				}
			}
	}

	public void UpdateMusicBlock(){
			if(FSM.currentState.current != FSM.State.Dialogue && FSM.currentState.current != FSM.State.Battle){
				// musicZone is one-based, and 0 leaves the block unchanged: zone 3 selects
				// musicBlocks[2]. A null slot sets playingClipIsNone, which stops MusicON from
				// starting anything.
				if(playingBlock != currentPlayer.node.musicZone-1 && currentPlayer.node.musicZone != 0){
					playingBlock = currentPlayer.node.musicZone-1;

					if(playingBlock >= 0 && playingBlock < musicBlocks.Length) {

						if(musicBlocks[playingBlock] == null){
							playingClipIsNone = true;
						} else {
							if(playingMusic == null){
								playingMusic = musicBlocks[playingBlock];
							}

							playingClipIsNone = false;
							playingMusicChange = true;
						}
					}
				}

				if(playingMusicPause){
					if(!playingClipIsNone){
						if(playingMusic.clip != null) {
							StartCoroutine(AudioController.audioFadeInFromPause(playingMusic, 1.0f, blockInPauseVolume));
						}
						playingMusicPause = false;
					}
				} else {

					// A pending swap waits until the current source has stopped; audioPS then gets
					// the old source with false before playingMusic moves to the new block, which
					// MusicON below may start.
					if(playingMusicChange && !playingMusic.isPlaying){
						AudioController.current.audioPS(playingMusic, false);

						playingMusic = musicBlocks[playingBlock];

						playingMusicChange = false;
					}

					MusicON();
				}
			}
	}


}
