/*
 * Plays one of two clips through this object's single AudioSource by setting its clip and then
 * handing the source to AudioController.
 */
using UnityEngine;

public class LaushaniWorldSkills : MonoBehaviour
{
    public AudioClip impact;
    public AudioClip gong;

    public void AttackFirstImpact()
    {
        var audioSource = GetComponent<AudioSource>();
        audioSource.clip = impact;
        AudioController.current.audioPS(audioSource, true);
    }

    public void AttackGongImpact()
    {
        var audioSource = GetComponent<AudioSource>();
        audioSource.clip = gong;
        AudioController.current.audioPS(audioSource, true);
    }
}
