using UnityEngine;

/// <summary>
/// Each method plays one fixed entry of AudioController.trapSounds.
/// </summary>
public class TrapControllerSFX : MonoBehaviour
{
    public void trapIdleSFX()
    {
        AudioController.current.trapSounds(0); //Lamp idle sound
    }

    public void trapFailSFX()
    {
        AudioController.current.trapSounds(1); //Trap sad sound
    }

    public void trapSuccessSFX()
    {
        AudioController.current.trapSounds(2); //Trap success sound
    }
}
