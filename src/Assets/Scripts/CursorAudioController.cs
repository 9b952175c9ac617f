/*
 * Drives one volume slider of the audio options menu. While selected, directional input nudges the
 * parent Slider, the value is turned into decibels, and the result goes to the AudioController
 * mixers and to PlayerPrefs. The slider is then read back from PlayerPrefs every frame. The parent
 * MenuStateOptions receives the horizontalMoving, EvalueAudioSelect and loadingAudioPresets
 * updates. A value of zero also acts as mute: the toggle mirrors it, and muteMixer swaps between
 * zero and the last level.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Audio;

public class CursorAudioController : MonoBehaviour
{
    private RectTransform myTransform;
    private bool selected;
    private Slider mySlider;
    /// <summary>
    /// Slider value saved by muteMixer so that the next call can restore it; it is reset to 0 after
    /// a restore.
    /// </summary>
    private float beforeMuteValue;
    public enum typeAudio { generalMix, sfxMix, musicMix, ambientMix};
    public typeAudio myType;
    public Toggle myToggle;
    private MenuStateOptions myFather;

    // Use this for initialization
    void Start ()
    {
        // The Slider and MenuStateOptions are looked up on parents, so this cursor must sit below
        // both in the hierarchy.
        mySlider = GetComponentInParent<Slider>();
        myTransform = GetComponent<RectTransform>();
        myFather = gameObject.GetComponentInParent<MenuStateOptions>();
    }

    // Update is called once per frame
    void Update ()
    {
        if(selected)
        {
            // Maps the slider's 0..1 to a local x from -116 to 114; for example, 0.5 gives -1,
            // near the middle of the track.
            myTransform.localPosition = new Vector3(230 * mySlider.value - 116, 0, 0);

            // Keeps the parent's horizontalMoving flag raised every frame while this cursor has
            // control.
            myFather.horizontalMoving = true;

            if (InputController.current.playerInput.characterMovement == InputController.InputDirection.Left ||
                InputController.current.playerInput.characterMovement == InputController.InputDirection.Up)
            {
                // Steps 0.015 per frame, so a full sweep from 1 to 0 takes about 67 frames, and
                // its speed depends on frame rate.
                mySlider.value -= 0.015f;
            }
            
            if(InputController.current.playerInput.characterMovement == InputController.InputDirection.Right ||
               InputController.current.playerInput.characterMovement == InputController.InputDirection.Down)
            {
                mySlider.value += 0.015f;
            }

            // Saves the new level before SetSliderValue below reads PlayerPrefs back; without this
            // the reload would undo the step.
            SetMixerVolume(myType, mySlider.value, myFather);
        }

        // The toggle follows the slider alone, so a value of exactly zero always shows as muted.
        if (mySlider.value == 0)
        {
            myToggle.isOn = true;
        }
        else
        {
            myToggle.isOn = false;
        }

        // Runs every frame, selected or not, so the slider always follows the stored preference.
        SetSliderValue();
    }

    public void selectThis(bool what)
    {
        selected = what;

        if (myFather)
        {
            myFather.horizontalMoving = true;
        }
    }
    public void muteMixer()
    {
        // The first call remembers the current level and drops to zero; a call while at zero
        // restores the remembered level.
        if (mySlider.value != 0)
        {
            beforeMuteValue = mySlider.value;
            mySlider.value = 0;
        }
        else
        {
            mySlider.value = beforeMuteValue;
            beforeMuteValue = 0;
        }

        // Saves the muted or restored level, so that the per-frame reload in Update keeps it.
        SetMixerVolume(myType, mySlider.value, myFather);

        if (myFather)
        {
            myFather.horizontalMoving = false;
        }

        myFather.UnpressAudioSelected();
    }

    public void SetMixerVolume(CursorAudioController.typeAudio myType, float mySliderValue, MenuStateOptions myFather)
    {
        // Turns 0..1 into decibels as (v*10-10)*3.5, so 1 gives 0 dB and 0.5 gives -17.5 dB.
        float auxVal = mySliderValue * 10 - 10;
        auxVal = auxVal * 3.5f;

        // Anything at or below -35 dB, which means a slider of 0 or less, jumps to -80 dB.
        if (auxVal <= -35)
        {
            auxVal = -80;
        }

        // Caps the level at 0 dB if the slider reports more than 1.
        if (auxVal > 0)
        {
            auxVal = 0;
        }

        // Each case stores the level on AudioController, sets the mixer parameter, reports it to
        // the parent under that cursor's name, and saves it; sfx, music and ambient each set both
        // a battle and a world mixer.
        switch (myType)
        {
            case typeAudio.generalMix:
                AudioController.current.generalVolume = auxVal;
                AudioController.current.generalMixer.audioMixer.SetFloat("generalVolume", AudioController.current.generalVolume);
                myFather.EvalueAudioSelect("GeneralCursor", AudioController.current.generalVolume);
                PlayerPrefs.SetFloat("GeneralMixerVolume", auxVal);
                break;

            case typeAudio.sfxMix:
                AudioController.current.sfxVolume = auxVal;
                AudioController.current.sfxBattleMixer.audioMixer.SetFloat("sfxBattleVolume", AudioController.current.sfxVolume);
                AudioController.current.sfxWorldMixer.audioMixer.SetFloat("sfxWorldVolume", AudioController.current.sfxVolume);
                myFather.EvalueAudioSelect("SFXCursor", AudioController.current.sfxVolume);
                PlayerPrefs.SetFloat("SFXMixerVolume", auxVal);
                break;

            case typeAudio.musicMix:
                AudioController.current.musicVolume = auxVal;
                AudioController.current.musicBattleMixer.audioMixer.SetFloat("musicBattleVolume", AudioController.current.musicVolume);
                AudioController.current.musicWorldMixer.audioMixer.SetFloat("musicWorldVolume", AudioController.current.musicVolume);
                myFather.EvalueAudioSelect("MusicCursor", AudioController.current.musicVolume);
                PlayerPrefs.SetFloat("MusicMixerVolume", auxVal);
                break;

            case typeAudio.ambientMix:
                AudioController.current.ambientVolume = auxVal;
                AudioController.current.ambientBattleMixer.audioMixer.SetFloat("ambientBattleVolume", AudioController.current.ambientVolume);
                AudioController.current.ambientWorldMixer.audioMixer.SetFloat("ambientWorldVolume", AudioController.current.ambientVolume);
                myFather.EvalueAudioSelect("AmbientCursor", AudioController.current.ambientVolume);
                PlayerPrefs.SetFloat("AmbientMixerVolume", auxVal);
                break;
        }
    }

    public void SetSliderValue()
    {
        switch (myType)
        {
            case typeAudio.generalMix:
                // Reverses SetMixerVolume: -17.5 dB gives (-5+10)/10 = 0.5. A missing key reads as
                // 0 and gives 1. The -80 dB level gives about -1.29, which the Slider clamps to
                // its minimum.
                mySlider.value = (PlayerPrefs.GetFloat("GeneralMixerVolume") / 3.5f + 10) / 10;
                break;

            case typeAudio.sfxMix:
                mySlider.value = (PlayerPrefs.GetFloat("SFXMixerVolume") / 3.5f + 10) / 10;
                break;

            case typeAudio.musicMix:
                mySlider.value = (PlayerPrefs.GetFloat("MusicMixerVolume") / 3.5f + 10) / 10;
                break;

            case typeAudio.ambientMix:
                mySlider.value = (PlayerPrefs.GetFloat("AmbientMixerVolume") / 3.5f + 10) / 10;
                break;
        }

        // Clears the parent's loadingAudioPresets flag after every reload.
        myFather.loadingAudioPresets = false;
    }
}
