/*
 * Plays the shared capsule-open dungeon sound, without restarting one already playing.
 */
using UnityEngine;

public class CapsulaOpenSFX : MonoBehaviour {

	public void OpenCapsuleSFX() {
		AudioController.current.audioPS(AudioController.current.dungeonAudio[(int)AudioController.dungeonSFXe.capsule_open], true);
	}

}
