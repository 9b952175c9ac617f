/*
 * Caches this object's AudioSource in Start; AudioPuenteCae, valid only after Start, unmutes and
 * plays it.
 */
using UnityEngine;

public class AudioLoruncPuenteCae : MonoBehaviour
{
    private AudioSource audiopuente;

    private void Start()
    {
        audiopuente = GetComponent<AudioSource>();

    }

    public void AudioPuenteCae()
    {
        audiopuente.mute = false;
        audiopuente.Play();
    }
}
