/*
 * Plays world-map music from a set of blocks picked by the player's node musicZone, keeping one
 * reference, playingMusic, to the source in use. A zone change is queued and swapped in only once
 * the current source has stopped playing, with no cross-fade. A null slot for the zone marks
 * silence through playingClipIsNone. While narrative music runs, a one-shot turnoffMusic flag
 * fades the music to a pause, and the next regular update resumes it. Start registers playingMusic
 * as AudioController's worldMusic, starts music and ambient, and fades in the world SFX mixer.
 */
using UnityEngine;
using UnityEngine.Audio;

public class EntradaRuinosaAudioController : MonoBehaviour {

	public PCController currentPlayer;

	public AudioSource playingAmbient;

	public AudioSource playingMusic;
	public int playingBlock;
	public bool playingMusicPause;
	public bool playingMusicChange;
	/// <summary>
	/// True while the current zone's slot in musicBlocks is null; it blocks both MusicON and
	/// resuming from a pause.
	/// </summary>
	public bool playingClipIsNone;

	private bool firstPlay;
	private bool stingerPlay;

	public AudioSource[] musicBlocks;
	public AudioSource[] stingerBlocks;
	public bool[] stingerBools;

	/// <summary>
	/// Volume saved on pausing, used as the level to resume at.
	/// </summary>
	public float blockInPauseVolume;

	// Use this for initialization
	void Start () {
		// PLAYERS
		currentPlayer = GameObject.FindWithTag("Player").GetComponent<PCController> ();

		// MUSIC PLAYER
		AudioController.current.worldMusic = playingMusic;
		
		// MUSIC ON
		MusicON ();
		// AMBIENT ON
		AmbientON();
		
		// Ramps world SFX from -80 back to its current value over 2 s.
		StartCoroutine(AudioController.MixerFadeIN(AudioController.current.sfxWorldMixer, "sfxWorldVolume", 2f));
	}
	
	// Update is called once per frame
	void Update () {
		// Outside narrative music, block selection and playback run every frame.
		if (!GameInfo.current.narrativeMusic) {
			UpdateMusicBlock ();
		} else {
			if (GameInfo.current.turnoffMusic && playingMusic) {
				blockInPauseVolume = playingMusic.volume;
				fadeOutToPause (playingMusic, 1f);
				playingMusicPause = true;
				GameInfo.current.turnoffMusic = false;
			}
		}
	}
	
	public void fadeOutAt(float time, AudioSource audioSource, float FadeTime) {
		if (audioSource && audioSource.isPlaying) { 
			if (audioSource.time >= time && audioSource.time < time + Time.deltaTime) {
				StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
			}
		}
	}
	
	public void fadeOutInstant(AudioSource audioSource, float FadeTime) {
		if (audioSource && audioSource.isPlaying) { 
			StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
		}
	}
	
	public void fadeOutToPause(AudioSource audioSource, float FadeTime) {
		if (audioSource && audioSource.isPlaying) {
			StartCoroutine(AudioController.audioFadeOutPause(audioSource, FadeTime));
		}
	}
	
	/// <summary>
	/// Plays only outside Dialogue and Battle, and falls back to the zone's block when no source is
	/// set yet.
	/// </summary>
	public void MusicON(){
		if (FSM.currentState.current != FSM.State.Dialogue &&
			FSM.currentState.current != FSM.State.Battle && 
					!GameInfo.current.narrativeMusic) {
			if (!playingMusic) {
				playingMusic = musicBlocks [playingBlock];
			}

			if (!playingClipIsNone && playingMusic && !playingMusic.isPlaying) {
				AudioController.current.audioPS (playingMusic, true);
			}
		} 
	}
	
	public void AmbientON(){
		if (FSM.currentState.current == FSM.State.NodeWorld ||
			FSM.currentState.current == FSM.State.Dialogue) {
			if (playingAmbient && !playingAmbient.isPlaying) {
				StartCoroutine(AudioController.audioFadeIn (playingAmbient, 2.5f, 0.15f));
			}
		} 
	}
	
	public void UpdateMusicBlock(){
		// NO ACTUALIZAR EN LA BATALLA
		if (FSM.currentState.current != FSM.State.Dialogue &&
			FSM.currentState.current != FSM.State.Battle) {
			
			// CAMBIO DE BLOQUE
			if (playingBlock != currentPlayer.node.musicZone - 1 
				&& currentPlayer.node.musicZone != 0) {
				
				// Zone n maps to slot n-1; an out-of-range index still updates playingBlock but
				// leaves the music flags unchanged.
				playingBlock = currentPlayer.node.musicZone - 1;

				if (playingBlock >= 0 && playingBlock < musicBlocks.Length) {
					if (musicBlocks [playingBlock] == null) {
						playingClipIsNone = true;
					} else {
						// An existing playingMusic is kept so the old block can finish; the swap
						// happens further down.
						if (playingMusic == null) {
							playingMusic = musicBlocks [playingBlock];
						}
						playingClipIsNone = false;
						playingMusicChange = true;
					}
				}
			}

			// CONTROL DE MUSICA
			if (playingMusicPause) {
				// While the zone is silent the pause flag stays set, so resuming waits for a zone
				// with music.
				if (!playingClipIsNone) {
					if (playingMusic.clip != null) {
						StartCoroutine (AudioController.audioFadeInFromPause (playingMusic, 1f, blockInPauseVolume));
					}
					playingMusicPause = false;
				}
			} else { 
				// Swaps only after the current source stops playing, so the new block starts when
				// the old one ends rather than cutting it; MusicON then starts it.
				if (playingMusicChange && !playingMusic.isPlaying) {
					AudioController.current.audioPS(playingMusic, false);
					playingMusic = musicBlocks [playingBlock];
					playingMusicChange = false;
				}
				MusicON ();
			}
		}
	}
}
