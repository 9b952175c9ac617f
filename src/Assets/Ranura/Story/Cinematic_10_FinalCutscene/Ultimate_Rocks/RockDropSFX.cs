using UnityEngine;

public class RockDropSFX : MonoBehaviour
{
    public AudioSource[] randomClips;
    AudioSource fuente;

    int numClip;   //El que ha sido elegido en la lista
    int lastClip;  //El anterior para evitar que salgan dos iguales seguidas

    // Use this for initialization
    void Start ()
    {
        fuente = GetComponent<AudioSource>();
        PlayRandomSFX();
    }

    void PlayRandomSFX()
    {
        // The upper bound is exclusive for ints, so the range is 0 to Length - 1.
        numClip = UnityEngine.Random.Range(0, randomClips.Length);

        // A repeat is bumped to the next index and wraps to 0. lastClip starts at 0, so a first
        // pick of 0 becomes 1. With a single clip, the same one always plays.
        if (numClip == lastClip)
        {
            numClip++;
        }
        if (numClip > (randomClips.Length - 1))
        {
            numClip = 0;
        }

        lastClip = numClip;

        // Only the clip is taken from the array entry; it plays through this object's AudioSource.
        fuente.clip = randomClips[numClip].clip;
        fuente.mute = false;
        fuente.Play();
    }


}
