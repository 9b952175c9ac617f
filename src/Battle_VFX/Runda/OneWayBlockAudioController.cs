/*
 * Plays the gate opening and closing sounds through AudioController, using the first and second
 * AudioSource on this object. Start needs at least two AudioSources on the object.
 */
using UnityEngine;

public class OneWayBlockAudioController : MonoBehaviour
{
    AudioSource verjaONsfx;
    AudioSource verjaOFFsfx;

    void Start()
    {
        verjaONsfx = GetComponents<AudioSource>()[0];
        verjaOFFsfx = GetComponents<AudioSource>()[1];
    }

    public void AperturaVerjaSFX()
    {
        if (verjaONsfx)
            AudioController.current.audioPS(verjaONsfx);
    }

    public void CierreVerjaSFX()
    {
        if (verjaOFFsfx)
            AudioController.current.audioPS(verjaOFFsfx);
    }
}
