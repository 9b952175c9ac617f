/*
 * Central audio singleton that survives scene loads. In Awake the first instance claims the static
 * `current` slot, gathers its AudioSource components into arrays and applies saved mixer levels
 * from PlayerPrefs. Scene scripts reach it through `current` and play sounds by casting enum
 * values to array indexes, so each enum's order must match the component order on its GameObject.
 * Mixer methods move the world, battle and general groups between their saved level and a lowered
 * one. The static coroutines fade single sources or exposed mixer parameters frame by frame, and
 * they do nothing unless started with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioController : MonoBehaviour {

	public LayerMask myLayer;

	// AudioController
	public static AudioController current;

	// AbstractAudioMixerGroup
	public AudioMixerGroup sfxBattleMixer;
	public AudioMixerGroup sfxWorldMixer;
	public AudioMixerGroup ambientBattleMixer;
	public AudioMixerGroup ambientWorldMixer;
	public AudioMixerGroup musicBattleMixer;
	public AudioMixerGroup musicWorldMixer;
	/// <summary>
	/// The general group is driven through its exposed parameter generalVolume, which MixerFadeOUT
	/// also lowers; the other six groups form battle/world pairs that share one saved level.
	/// </summary>
	public AudioMixerGroup generalMixer;

	// VAUDIO
	// 0.1 DIFERENCIA WORLD-BATALLAS
	public float wmvalue = -0.1f;

	// 0.3 DIVISION GENERAL
	public float generalVolume;

	// 0.4.1 SFX
	public float sfxVolume;

	// 0.4.2 MUSIC
	public float musicVolume;
	/// <summary>
	/// Added to the saved music level whenever a world or battle mixer is switched on, so with
	/// musicVolume 0 the music parameter becomes -5.
	/// </summary>
	private const float decMusic = -5f;
	public bool gamemusicFadeout;
	public bool gamemusicFadeIn;

	// 0.4.3 AMBIENT
	public float ambientVolume;

	// 1. GENERALES
	public GameObject musicGameObject;
	/// <summary>
	/// Awake fills the matching AudioSource arrays from the traps, interface, effects, skills,
	/// dungeon and impacts objects and from musicGameObject, in their component order.
	/// </summary>
	public GameObject sfxTrapsGameObject;
	public GameObject sfxInterfaceGameObject;
	public GameObject sfxEffectsGameObject;
	public GameObject sfxSkillsGameObject;
	public GameObject sfxFootstepsGameObject;
	public GameObject sfxDungeonGameObject;
	public GameObject sfxImpactsGameObject;

	// 1.1 MUSICA
	public AudioSource[] musicAudio;
	// 1.2 SFX
	public AudioSource[] trapsAudio;
	public AudioSource[] interfaceAudio;
	public AudioSource[] effectsAudio;
	public AudioSource[] footstepsAudio;
	public AudioSource[] skillsAudio;
	public AudioSource[] dungeonAudio;
	public AudioSource[] impactsAudio;
	public AudioClip[] footStepsClips;

	RaycastHit hit;
	/// <summary>
	/// Shared by every footsteps call, so repeat avoidance spans all zones and sources.
	/// </summary>
	int numClip;
	int lastClip;

	// MUSICS
	public AudioSource worldMusic;

	// SFX

	public enum battleMusics {
		/// <summary>
		/// Each value is an index into musicAudio, so inserting or reordering values shifts later
		/// indexes; StopBattleMusics reaches index 17 (MBdojo), so musicAudio needs at least 18
		/// sources.
		/// </summary>
		pressStart,  // 0
		windyflame,  // 1
		MBboss,      // 2
		defeat,      // 3
		fanfare,     // 4
		MBLorunc,    // 5
		defeatLorunc,// 6
		MBProguros,  // 7
		MBArdalia,   // 8
		MBIvanquil,  // 9
		MBIvanquilST,//10
		MBQuivaluin1,
		MBQuivaluin1ST,
		
		MBQuivaluin2,
		MBQuivaluin2ST,

		windyflameBOX,
		fanfareBOX,

		MBdojo,

	}; public battleMusics battleMusic;
	/// <summary>
	/// Values index trapsAudio; trapSounds uses only trap_idle1, trap_activated and
	/// trap_deactivated.
	/// </summary>
	public enum trapSFXe {
		trap_tictac1,
		trap_tictac2,
		trap_tictac3,
		trap_idle1,
		trap_idle2,
		trap_activated,
		trap_deactivated,
		trap_failbutton,
		trapOK
	}; public trapSFXe trapSFX;
	public enum interfaceSFXe {
		accept, //0
		cancel, //1 
		cursor, //2
		desequip, //3
		equip, //4
		menuON, //5
		menuOFF, //6
		cursorEmpty ,//7
		dropObj ,//8
		emptySFX, //9
		numUP, //10
		levelUP, //11
		skillUP, //12
		completeText, //13
		nextText
	}; public interfaceSFXe interfaceSFX;
	/// <summary>
	/// Values index dungeonAudio, for example capsule_open from the capsule script.
	/// </summary>
	public enum dungeonSFXe {
		treasure_open,
		pressurePlate_on,
		pressurePlate_off,
		gorien_roar,
		door_opening,
		desprendimiento_leve,
		desprendimiento_fuerte,
		Berani_falls,
		capsule_open,
		extraction_liquid,
		extraction_mineral,
		extraction_plant,
		shatranj_treasure,
		battle_loot,
		puzzleDV_on,
		puzzleDV_win,
		verja_open,
		verja_close,
		item_floor,
		pzreloj_ok,
		pzreloj_move,
		pzreloj_moveIN,
		pzreloj_moveOUT

	}; public dungeonSFXe dungeonSFX;
	public enum skillsSFXe {
		kniffes,//0
		syncOn,//1
		syncOff,//2
		syncLoop,//3
		changePC,//4
		rush//5
	};  public skillsSFXe skillSFX;
	public enum effectsSFXe {
		catalyst,//0
		resurrectAllyB,//1
		battle_catalyst,//2
		battle_init//3
	};  public effectsSFXe effectSFX;

	/// <summary>
	/// The first instance becomes current and survives scene loads; a later one is scheduled for
	/// destruction, but Destroy only takes effect at the end of the frame, so LoadAudioPrefs still
	/// runs on it.
	/// </summary>
	private void Awake()
	{
		// CREAMOS AUDIO CONTROLLER
		if (current == null) {
			current = this;
			DontDestroyOnLoad(gameObject);
		} else if (current != this) {
			Destroy(gameObject);
		}
		
		// Only the surviving instance collects sources; GetComponents returns them in component
		// order, which is the order the enums index.
		if (current == this) {
			interfaceAudio = sfxInterfaceGameObject.GetComponents<AudioSource>();
			trapsAudio = sfxTrapsGameObject.GetComponents<AudioSource>();
			skillsAudio = sfxSkillsGameObject.GetComponents<AudioSource>();
			effectsAudio = sfxEffectsGameObject.GetComponents<AudioSource>();
			dungeonAudio = sfxDungeonGameObject.GetComponents<AudioSource>();
			impactsAudio = sfxImpactsGameObject.GetComponents<AudioSource>();

			musicAudio = musicGameObject.GetComponents <AudioSource>();
		}

		LoadAudioPrefs();
	}

	/// <summary>
	/// Each key is handled on its own: a missing key leaves both the field and the mixer untouched,
	/// and one saved SFX, music or ambient value is applied to both its battle and world
	/// parameters.
	/// </summary>
	public void LoadAudioPrefs()
	{
		if (PlayerPrefs.HasKey("GeneralMixerVolume"))
		{
			generalVolume = PlayerPrefs.GetFloat("GeneralMixerVolume");
			generalMixer.audioMixer.SetFloat("generalVolume", generalVolume);
		}

		if (PlayerPrefs.HasKey("SFXMixerVolume"))
		{
			sfxVolume = PlayerPrefs.GetFloat("SFXMixerVolume");
			sfxBattleMixer.audioMixer.SetFloat("sfxBattleVolume", sfxVolume);
			sfxWorldMixer.audioMixer.SetFloat("sfxWorldVolume", sfxVolume);
		}
		
		if (PlayerPrefs.HasKey("MusicMixerVolume"))
		{
			musicVolume = PlayerPrefs.GetFloat("MusicMixerVolume");
			musicBattleMixer.audioMixer.SetFloat("musicBattleVolume", musicVolume);
			musicWorldMixer.audioMixer.SetFloat("musicWorldVolume", musicVolume);
		}
		
		if (PlayerPrefs.HasKey("AmbientMixerVolume"))
		{
			ambientVolume = PlayerPrefs.GetFloat("AmbientMixerVolume");
			ambientBattleMixer.audioMixer.SetFloat("ambientBattleVolume", ambientVolume);
			ambientWorldMixer.audioMixer.SetFloat("ambientWorldVolume", ambientVolume);
		}
	}
	/// <summary>
	/// Resets to 0 only keys that already exist; it creates none and changes neither the fields nor
	/// the mixers, so LoadAudioPrefs must run before the reset takes effect.
	/// </summary>
	public void SetAudioPrefs()
	{
		if (PlayerPrefs.HasKey("GeneralMixerVolume"))
		{
			PlayerPrefs.SetFloat("GeneralMixerVolume", 0f);
		}
		
		if (PlayerPrefs.HasKey("SFXMixerVolume"))
		{
			PlayerPrefs.SetFloat("SFXMixerVolume", 0f);
		}
		
		if (PlayerPrefs.HasKey("MusicMixerVolume"))
		{
			PlayerPrefs.SetFloat("MusicMixerVolume", 0f);
		}
		
		if (PlayerPrefs.HasKey("AmbientMixerVolume"))
		{
			PlayerPrefs.SetFloat("AmbientMixerVolume", 0f);
		}

	}

	/// <summary>
	/// With musicVolume 0, sfxVolume -10 and the default wmvalue, music becomes -5 and sfx -10.1.
	/// </summary>
	public void WorldMixerPlay()
	{
		musicWorldMixer.audioMixer.SetFloat("musicWorldVolume", (musicVolume + decMusic));
		sfxWorldMixer.audioMixer.SetFloat("sfxWorldVolume", (sfxVolume + wmvalue));
		ambientWorldMixer.audioMixer.SetFloat("ambientWorldVolume", (ambientVolume + wmvalue));
	}
	/// <summary>
	/// Lowers each world parameter 100 below its saved level without touching the sources, so
	/// WorldMixerPlay brings them back without restarting playback.
	/// </summary>
	public void WorldMixerStop()
	{
		musicWorldMixer.audioMixer.SetFloat("musicWorldVolume", (musicVolume -100));
		sfxWorldMixer.audioMixer.SetFloat("sfxWorldVolume", (sfxVolume -100));
		ambientWorldMixer.audioMixer.SetFloat("ambientWorldVolume", (ambientVolume -100));
	}
	public void BattleMixerPlay()
	{
		musicBattleMixer.audioMixer.SetFloat("musicBattleVolume", (musicVolume + decMusic));
		sfxBattleMixer.audioMixer.SetFloat("sfxBattleVolume", (sfxVolume + wmvalue));
		ambientBattleMixer.audioMixer.SetFloat("ambientBattleVolume", (ambientVolume + wmvalue));
	}
	/// <summary>
	/// Besides lowering the battle parameters, fades out any battle music source still playing.
	/// </summary>
	public void BattleMixerStop()
	{
		musicBattleMixer.audioMixer.SetFloat("musicBattleVolume", (musicVolume - 100));
		sfxBattleMixer.audioMixer.SetFloat("sfxBattleVolume", (sfxVolume -100));
		ambientBattleMixer.audioMixer.SetFloat("ambientBattleVolume", (ambientVolume -100));
		StopBattleMusics();
	}

	public void GeneralMixerPlay()
	{
		generalMixer.audioMixer.SetFloat("generalVolume", generalVolume);
	}
	/// <summary>
	/// Lowers the general level 100 below the saved value; GeneralMixerPlay restores it exactly,
	/// with no offset.
	/// </summary>
	public void GeneralMixerStop()
	{
		generalMixer.audioMixer.SetFloat("generalVolume", generalVolume -100);
	}

	#region MANAGE AUDIO

	// MANAGE SFX
	public void audioPS(AudioSource clip, bool PS = true)
	{
		// Plays only if not already playing and stops only if playing, so repeated calls never
		// restart a sound; a null or destroyed source is ignored.
		if (clip) {
			if (PS)
			{
				if (!clip.isPlaying)
				{
					clip.mute = false;
					clip.Play();
				}
			} else {
				if (clip.isPlaying)
				{
					clip.mute = true;
					clip.Stop();
				}
			}
		}
	}
	/// <summary>
	/// Unlike audioPS, always restarts on true and always stops on false, whatever the current
	/// state.
	/// </summary>
	public void audioPSW(AudioSource clip, bool PS = true)
	{
		if (clip) {
			if (PS)
			{
				clip.mute = false;
				clip.Play();
			} else {
				clip.mute = true;
				clip.Stop();
			}
		}
	}
	/// <summary>
	/// Like audioPSW, but sets the volume before starting; the volume is left alone when stopping.
	/// </summary>
	public void audioPSWV(AudioSource clip, bool PS, float vol)
	{
		if (clip) {
			if (PS)
			{
				clip.volume = vol;
				clip.mute = false;
				clip.Play();
			} else {
				clip.mute = true;
				clip.Stop();
			}
		}
	}

	/// <summary>
	/// Each frame lowers the volume by a fixed share of the starting volume, so it reaches zero
	/// after about FadeTime seconds (start 0.8 and FadeTime 2 drop 0.4 per second). It then stops,
	/// mutes and restores the starting volume for the next play. Scaled Time.deltaTime is used, so
	/// with time scale 0 the fade does not advance.
	/// </summary>
	public static IEnumerator audioFadeOut(AudioSource audioSource, float FadeTime) {
		if (audioSource) {
			float startVolume = audioSource.volume;
			while (audioSource != null && audioSource.volume > 0) {
				audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}
			// The source can be destroyed mid-fade, hence the null checks before touching it.
			if (audioSource != null) {
				audioSource.Stop();
				audioSource.mute = true;
				audioSource.volume = startVolume;
			}
		}
	}
	/// <summary>
	/// Same fade as audioFadeOut but pauses instead of stopping, so audioFadeInFromPause can resume
	/// from the same position.
	/// </summary>
	public static IEnumerator audioFadeOutPause(AudioSource audioSource, float FadeTime) {
		if (audioSource) {
			float startVolume = audioSource.volume;
			while (audioSource != null && audioSource.volume > 0) {
				audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}
			if (audioSource != null) {
				audioSource.Pause();
				audioSource.mute = true;
				audioSource.volume = startVolume;
			}
		}
	}
	/// <summary>
	/// Stops at minVolume instead of zero and leaves the source playing; the final assignment
	/// corrects any step that lands below minVolume.
	/// </summary>
	public static IEnumerator audioFadeOutToMin(AudioSource audioSource, float FadeTime, float minVolume) {
		if (audioSource) {
			float startVolume = audioSource.volume;
			while (audioSource.volume > minVolume) {
				audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}
			audioSource.volume = minVolume;
		}
	}
	/// <summary>
	/// Starts from silence and raises the volume by 1 per FadeTime seconds whatever the target, so
	/// reaching maxVolume takes maxVolume × FadeTime; 0.15 over 2.5 takes 0.375 s.
	/// </summary>
	public static IEnumerator audioFadeIn(AudioSource audioSource, float FadeTime, float maxVolume) {
		if (audioSource) {
			float startVolume = 1f;
			audioSource.volume = 0f;
			audioSource.mute = false;
			audioSource.Play();
			while (audioSource != null && audioSource.volume < maxVolume) {
				audioSource.volume += startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}
			if (audioSource != null) {
				audioSource.volume = maxVolume;
			}
		}
	}
	/// <summary>
	/// Resumes a paused source with the same ramp as audioFadeIn instead of restarting it.
	/// </summary>
	public static IEnumerator audioFadeInFromPause(AudioSource audioSource, float FadeTime, float maxVolume) {
		if (audioSource) {
			float startVolume = 1f;
			audioSource.volume = 0f;
			audioSource.mute = false;
			audioSource.UnPause();
			while (audioSource != null && audioSource.volume < maxVolume) {
				audioSource.volume += startVolume * Time.deltaTime / FadeTime;
				yield return null;
			}
			if (audioSource != null) {
				audioSource.volume = maxVolume;
			}
		}
	}

	/// <summary>
	/// Counts scaled frame time until FromTime has passed, then fades like audioFadeOutToMin; with
	/// FromTime 3 no volume drops for about 3 s.
	/// </summary>
	public static IEnumerator audioFadeOutFromTimeToMin(AudioSource audioSource, float FromTime, float FadeTime, float minVolume) {
		if (audioSource) {
			float startVolume = audioSource.volume;
			float startTime = 0f;
			while (audioSource.volume > minVolume) {
				if (startTime >= FromTime) {
					audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
				} else {
					startTime += Time.deltaTime;
				}
				yield return null;
			}
			audioSource.volume = minVolume;
		}
	}
	/// <summary>
	/// Waits in real time, unaffected by Time.timeScale, then plays through current: funcPS skips a
	/// source already playing, funcPSW restarts it, and any other string does nothing.
	/// </summary>
	public static IEnumerator audioPlayWithDelay(AudioSource audioSource, string function, float waitTime) {
		if (audioSource) {
			yield return new WaitForSecondsRealtime(waitTime);
			switch (function) {
			case "funcPS":
				current.audioPS(audioSource, true);
				break;
			case "funcPSW":
				current.audioPSW(audioSource, true);
				break;
			}
		}
	}
	
	/// <summary>
	/// Fades every battleMusics source that is playing except pressStart: the fanfare and defeat
	/// variants over 0.5 s, the rest over 1 s.
	/// </summary>
	public void StopBattleMusics()
	{
		if (musicAudio[(int)battleMusics.windyflame] && musicAudio[(int)battleMusics.windyflame].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.windyflame], 1f)); }
		if (musicAudio[(int)battleMusics.windyflameBOX] && musicAudio[(int)battleMusics.windyflameBOX].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.windyflameBOX], 1f)); }
		if (musicAudio[(int)battleMusics.MBdojo] && musicAudio[(int)battleMusics.MBdojo].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBdojo], 1f)); }
		
		if (musicAudio[(int)battleMusics.fanfare] && musicAudio[(int)battleMusics.fanfare].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.fanfare], 0.5f)); }
		if (musicAudio[(int)battleMusics.fanfareBOX] && musicAudio[(int)battleMusics.fanfareBOX].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.fanfareBOX], 0.5f)); }
		
		if (musicAudio[(int)battleMusics.defeat] && musicAudio[(int)battleMusics.defeat].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.defeat], 0.5f)); }
		if (musicAudio[(int)battleMusics.defeatLorunc] && musicAudio[(int)battleMusics.defeatLorunc].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.defeatLorunc], 0.5f)); }

		if (musicAudio[(int)battleMusics.MBboss] && musicAudio[(int)battleMusics.MBboss].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBboss], 1f)); }
		if (musicAudio[(int)battleMusics.MBLorunc] && musicAudio[(int)battleMusics.MBLorunc].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBLorunc], 1f)); }

		if (musicAudio[(int)battleMusics.MBProguros] && musicAudio[(int)battleMusics.MBProguros].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBProguros], 1f)); }
		if (musicAudio[(int)battleMusics.MBArdalia] && musicAudio[(int)battleMusics.MBArdalia].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBArdalia], 1f)); }

		if (musicAudio[(int)battleMusics.MBIvanquil] && musicAudio[(int)battleMusics.MBIvanquil].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBIvanquil], 1f)); }

		if (musicAudio[(int)battleMusics.MBIvanquilST] && musicAudio[(int)battleMusics.MBIvanquilST].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBIvanquilST], 1f)); }

		if (musicAudio [(int)battleMusics.MBQuivaluin1] && musicAudio [(int)battleMusics.MBQuivaluin1].isPlaying) {
			StartCoroutine (audioFadeOut (musicAudio [(int)battleMusics.MBQuivaluin1], 1f));
		}

		if (musicAudio[(int)battleMusics.MBQuivaluin1ST] && musicAudio[(int)battleMusics.MBQuivaluin1ST].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBQuivaluin1ST], 1f)); }

		if (musicAudio[(int)battleMusics.MBQuivaluin2] && musicAudio[(int)battleMusics.MBQuivaluin2].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBQuivaluin2], 1f)); }

		if (musicAudio[(int)battleMusics.MBQuivaluin2ST] && musicAudio[(int)battleMusics.MBQuivaluin2ST].isPlaying) { 
			StartCoroutine(audioFadeOut(musicAudio[(int)battleMusics.MBQuivaluin2ST], 1f)); }
	}

	/// <summary>
	/// Treats the parameter's current value as the target, drops it to -80 and climbs 80 per
	/// FadeTime seconds, so a target of 0 with FadeTime 2 rises 40 per second. A target at or below
	/// -80 skips the loop and is set at once.
	/// </summary>
	public static IEnumerator MixerFadeIN(AudioMixerGroup mixer, string exposedVariable, float FadeTime) {
		if (mixer) {
			float startVolume = 80f;
			float maxVolume = 0; float exposedVolume= -80f;
			mixer.audioMixer.GetFloat(exposedVariable, out maxVolume);
			mixer.audioMixer.SetFloat(exposedVariable, exposedVolume);

			while (mixer != null && exposedVolume < maxVolume ) {
				exposedVolume += startVolume * Time.deltaTime / FadeTime;
				mixer.audioMixer.SetFloat(exposedVariable, exposedVolume);

				yield return null;
			}
			if (mixer != null) {
				mixer.audioMixer.SetFloat(exposedVariable, maxVolume);
			}
		}
	}
	/// <summary>
	/// Takes the general parameter from its current value down to -80 in constant steps over
	/// FadeTime seconds (from 0 over 4 s it drops 20 per second); current must already be set.
	/// </summary>
	public static IEnumerator MixerFadeOUT(float FadeTime) {
		if (current.generalMixer) {
			float startVolume ; current.generalMixer.audioMixer.GetFloat("generalVolume", out startVolume);
			float minVolume = -80f; float exposedVolume = startVolume;

			while (current.generalMixer != null && exposedVolume > minVolume) {
				exposedVolume -= (startVolume - minVolume) * Time.deltaTime / FadeTime;
				current.generalMixer.audioMixer.SetFloat("generalVolume", exposedVolume);
				
				yield return null;
			}
			if (current.generalMixer != null) {
				current.generalMixer.audioMixer.SetFloat("generalVolume", minVolume);
			}
		}
	}

	public void audioMute(AudioSource clip, bool mute)
	{
		if (clip) {
			clip.mute = mute;
		}
	}
	/// <summary>
	/// Covers only sources on this object and its active children, since GetComponentsInChildren
	/// skips inactive ones by default; sources held by scene scripts elsewhere keep playing.
	/// </summary>
	public void stopAllAudio() {
		AudioSource[] allAudios = GetComponentsInChildren<AudioSource>();
		foreach (AudioSource allAudio in allAudios) {
			if (allAudio) {
				allAudio.mute = true;
				allAudio.Stop();
			}
		}
	}
	/// <summary>
	/// Multiplies the current pitch, so repeated calls compound: two calls with 1.1 turn a pitch of
	/// 1 into 1.21.
	/// </summary>
	public void randomizePitch(AudioSource clip, float velMulti)
	{
		if (clip) {
			clip.pitch *= velMulti;
		}
	}

	/// <summary>
	/// Integer Random.Range excludes its upper bound, so the draw covers 0 to Length-2; a draw
	/// equal to lastClip moves up one, wrapping past the end to 0. With 3 clips and lastClip 1, a
	/// draw of 1 becomes 2; with 1 clip the result is always 0. An empty array plays nothing, and
	/// source must not be null.
	/// </summary>
	public void footsteps(MaterialZone mz, AudioSource source){
		if (mz.footstepsSFXs.Length > 0) {
			numClip = Random.Range (0, mz.footstepsSFXs.Length - 1);
			if (numClip == lastClip) {
				numClip++;
			}
			if (numClip > mz.footstepsSFXs.Length - 1) {
				numClip = 0;
			}
			lastClip = numClip;
			source.clip = mz.footstepsSFXs[numClip].clip;
			source.mute = false;
			source.Play();
		}
	}

	/// <summary>
	/// Chooses any clip uniformly, since the integer upper bound is exclusive, and restarts AS at
	/// its current volume; a null or empty array changes nothing.
	/// </summary>
	public void randomClips(AudioSource AS, AudioClip[] clips){
		if (clips != null && clips.Length > 0) {
			AS.clip = clips[Random.Range(0,clips.Length)];
			audioPSWV(AS, true, AS.volume);
		}
	}
	/// <summary>
	/// Codes 0, 1 and 2 map to idle, activated and deactivated; any other code plays nothing, and a
	/// sound already playing is not restarted.
	/// </summary>
	public void trapSounds(int whatSFX){
		switch (whatSFX){
		case 0:
			audioPS(trapsAudio[(int)trapSFXe.trap_idle1], true);			
			break;
		case 1:
			audioPS(trapsAudio[(int)trapSFXe.trap_activated], true);			
			break;
		case 2:
			audioPS(trapsAudio[(int)trapSFXe.trap_deactivated], true);			
			break;
		}
	}
	public void PlaySkill(string who, int what)
	{
			
	}
	public void effectAudio(CharacterConds.enumsStatus status, CharacterController attacker)
	{
		
	}
	/// <summary>
	/// Picks one of impactsAudio[1] to [3], since Random.Range(0, 3) yields 0 to 2 before adding 1;
	/// index 0 belongs to criticalImpactAudio.
	/// </summary>
	public void missImpactAudio () {

		audioPS(impactsAudio[Random.Range(0, 3) + 1], true);
	}
	public void criticalImpactAudio () {

		audioPS(impactsAudio[0], true);
	}

	#endregion



}
