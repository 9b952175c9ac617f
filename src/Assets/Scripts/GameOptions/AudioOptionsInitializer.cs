/*
 * Restores saved volume settings from PlayerPrefs into AudioController.current on start. Each
 * missing key leaves that setting as it was.
 */
using UnityEngine;
using UnityEngine.Audio;

public class AudioOptionsInitializer : MonoBehaviour
{
	void Start() {

			if(PlayerPrefs.HasKey("GeneralMixerVolume")){
					// The general volume is only stored in the field here; this method sets no
					// mixer parameter for it.
					AudioController.current.generalVolume = PlayerPrefs.GetFloat("GeneralMixerVolume");
			}

			if(PlayerPrefs.HasKey("SFXMixerVolume")){
					AudioController.current.sfxVolume = PlayerPrefs.GetFloat("SFXMixerVolume");

					// One saved value drives both the battle and the world mixer, so both stay at
					// the same level for each category.
					AudioController.current.sfxBattleMixer.audioMixer.SetFloat("sfxBattleVolume", AudioController.current.sfxVolume);
					AudioController.current.sfxWorldMixer.audioMixer.SetFloat("sfxWorldVolume", AudioController.current.sfxVolume);
			}

			if(PlayerPrefs.HasKey("MusicMixerVolume")){
					AudioController.current.musicVolume = PlayerPrefs.GetFloat("MusicMixerVolume");

					AudioController.current.musicBattleMixer.audioMixer.SetFloat("musicBattleVolume", AudioController.current.musicVolume);
					AudioController.current.musicWorldMixer.audioMixer.SetFloat("musicWorldVolume", AudioController.current.musicVolume);
			}

			if(PlayerPrefs.HasKey("AmbientMixerVolume")){
					AudioController.current.ambientVolume = PlayerPrefs.GetFloat("AmbientMixerVolume");

					AudioController.current.ambientBattleMixer.audioMixer.SetFloat("ambientBattleVolume", AudioController.current.ambientVolume);
					AudioController.current.ambientWorldMixer.audioMixer.SetFloat("ambientWorldVolume", AudioController.current.ambientVolume);
			}
	}
}
