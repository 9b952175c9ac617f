/*
 * Switches zone-based world music for this level and fades in its ambient loop. Update records the
 * current block's playback time and calls UpdateMusicBlock, which runs outside Dialogue and
 * Battle, notes the block for the player's node music zone, and hands the current block to
 * audioFadeOut and the next to audioFadeIn at the cut point. MusicON starts a silent block only in
 * NodeWorld. A turnoffMusic request during narrative music saves the block's volume and fades it
 * to a pause.
 */
using UnityEngine;
using UnityEngine.Audio;

public class LaboratorioCristalAudioController : MonoBehaviour {

	public PCController 	currentPlayer;
	public AudioSource		playingAmbient;
	public int 				currentBlock;
	public int				nextBlock;
	public bool				playingMusicPause;
	public bool				playingMusicChange;
	public float			currentMusicTTime;
	public float			nextMusicTTime;
	public AudioSource[]	musicBlocks;
	public float[]			musicBlocksCuts;
	public float[]			musicBlocksTTime;
	public float			currentBlockTimeRunning;
	public float			blockInPauseVolume;

	// Use this for initialization
	void Start () {

			currentPlayer = GameObject.FindWithTag("Player").GetComponent<PCController>();

			// musicBlocks is indexed here before CheckBlockLimits clamps currentBlock, so the
			// inspector value must already be a valid index.
			AudioController.current.worldMusic = musicBlocks[currentBlock];

			CheckBlockLimits();
			MusicON();
			AmbientON();
			StartCoroutine(AudioController.MixerFadeIN(AudioController.current.sfxWorldMixer, "sfxWorldVolume", 2.0f));

	}

	// Update is called once per frame
	void Update () {

		if(!GameInfo.current.narrativeMusic) {
			currentBlockTimeRunning	= musicBlocks[currentBlock].time;
			UpdateMusicBlock();
		} else if(GameInfo.current.turnoffMusic && musicBlocks[currentBlock]) { //If we arrive to a narrative
			blockInPauseVolume = musicBlocks[currentBlock].volume; //For setting the fade in to the music volume that was running
			fadeOutToPause(musicBlocks[currentBlock],1.0f);
			playingMusicPause = true;
			GameInfo.current.turnoffMusic = false;
		}

	}

	public void fadeOutAt(float time, AudioSource audioSource, float FadeTime){
		if(audioSource && audioSource.isPlaying && audioSource.time >= time && audioSource.time < time + Time.deltaTime){
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		}
	}

	public void fadeOutInstant(AudioSource audioSource, float FadeTime){
		if(audioSource && audioSource.isPlaying){
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		}
	}

	public void fadeOutToPause(AudioSource audioSource, float FadeTime){
		if(audioSource && audioSource.isPlaying){
			StartCoroutine(AudioController.audioFadeOutPause(audioSource, FadeTime));
		}
	}

	public void MusicON(){
			if(FSM.currentState.current == FSM.State.NodeWorld && !GameInfo.current.narrativeMusic){
				if(!musicBlocks[currentBlock].isPlaying) {
					AudioController.current.audioPS(musicBlocks[currentBlock], true);
				}
			}
	}

	public void AmbientON(){
			if(FSM.currentState.current == FSM.State.NodeWorld || FSM.currentState.current == FSM.State.Dialogue){
				if(playingAmbient){
					if(!playingAmbient.isPlaying){
					   StartCoroutine(AudioController.audioFadeIn(playingAmbient, 2.5f, 0.15f));
					}
				}
			}
	}

	public void UpdateMusicBlock(){
			if(FSM.currentState.current != FSM.State.Dialogue && FSM.currentState.current != FSM.State.Battle){
				CheckBlockLimits();

				// musicZone is one-based and 0 means no zone: zone 2 targets block 1. Another zone
				// change before the swap overwrites nextBlock, so the latest zone is used.
				if(currentBlock != currentPlayer.node.musicZone-1 && currentPlayer.node.musicZone != 0){
					nextBlock = currentPlayer.node.musicZone-1;

					playingMusicChange = true;
				}

				if(playingMusicPause){
					StartCoroutine(AudioController.audioFadeInFromPause(musicBlocks[currentBlock], 1.0f, 1.0f));
					playingMusicPause = false;
				} else {

					// The swap begins a cut's length ahead of the block's transition time: with
					// TTime 64 and cut 4, both fades start once playback reaches 60, each given 4.
					if(playingMusicChange && musicBlocks[currentBlock].time >= musicBlocksTTime[currentBlock]-musicBlocksCuts[currentBlock]){

						StartCoroutine(AudioController.audioFadeOut(musicBlocks[currentBlock], musicBlocksCuts[currentBlock]));
						// blockInPauseVolume keeps its inspector value until the first narrative
						// pause stores the running volume, so earlier swaps fade in to that value;
						// resuming from a pause uses 1.0 instead.
						StartCoroutine(AudioController.audioFadeIn(musicBlocks[nextBlock], musicBlocksCuts[currentBlock], blockInPauseVolume));

						currentBlock = nextBlock;
						playingMusicChange = false;
					} 

					MusicON();
				}
			}

	}

	void CheckBlockLimits(){
		if(currentBlock < 0){
		  currentBlock = 0;
		}

		if(currentBlock > musicBlocks.Length-1){
		  currentBlock = musicBlocks.Length-1;
		}
	}
}
