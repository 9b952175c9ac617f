/*
 * On Awake, picks one entry of clips at random for this object's AudioSource and plays it when
 * playOnAwake is set; an empty or null array leaves the source unchanged.
 */
using UnityEngine;

public class RandomAudioClips : MonoBehaviour {

    public AudioClip[] clips;
    // Use this for initialization
    void Awake () {
        if (clips != null && clips.Length > 0) {
            AudioSource source = GetComponent<AudioSource>();
            source.clip = clips[Random.Range(0, clips.Length)];
            if(source.playOnAwake == true) source.Play();
        }
    }
}
