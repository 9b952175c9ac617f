/*
 * Plays the ice wall sound through AudioController; Start replaces the inspector value with this
 * object's AudioSource.
 */
using UnityEngine;

public class MuroHieloController : MonoBehaviour
{
    public AudioSource hieloSFX;

    void Start ()
    {
        hieloSFX = GetComponent<AudioSource>();
}

    public void MuroHieloSFX()
    {
        if (hieloSFX)
            AudioController.current.audioPS(hieloSFX);
    }
}
