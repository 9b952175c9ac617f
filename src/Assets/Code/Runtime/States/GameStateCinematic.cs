/*
 * Plays one of the indexed cinematics through the VideoPlayer on the main camera. It adds voice
 * audio and subtitles chosen by the start menu settings, then returns to NodeWorld when the clip
 * ends or is skipped. The first update builds a skip prompt and hides it; any key fades it in, and
 * the world-skill button then stops the video. Stopping only sets a flag, and the next update
 * performs the state change, so exit cleanup runs through FSM.ChangeState. The public
 * PlayCinematic(int) entry sets the index and re-enters this state through the FSM. Reverb is
 * turned off during playback and restored on exit, and the final cinematic redirects the next zone
 * change to the credits.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityEngine.SceneManagement;

public class GameStateCinematic : GameState
{

    private GameObject thisCinematic;
    private float startTime;
    public string cinematicName;
    public VideoPlayer player;
    /// <summary>
    /// Set by StopCutscene; the following OnStateUpdate reads it and leaves the state.
    /// </summary>
    private bool currentCinematicIsOver = false;
    public VideoClip[] cinematics;
    public AudioClip[] audiosENG;
    public AudioClip[] audiosSPA;
    public AudioClip[] audiosJAP;
    public GameObject[] subtitles;
    public VideoSource video;
    public AudioSource audioSource;
    public GameObject subtitleSource;
    public GameObject helper;
    /// <summary>
    /// Guards HideHelper and AppearHelper, whose cached UI references are null until SetHelper
    /// runs.
    /// </summary>
    public bool helperSet      = false;
    public bool helperIsOn     = false;

    /// <summary>
    /// Prevents a second skip press from calling StopCutscene again before the state change
    /// happens.
    /// </summary>
    public bool goingOut = false;
    /// <summary>
    /// Selects the entry in cinematics, the audio arrays and subtitles; PlayCinematic clamps it to
    /// 0..5.
    /// </summary>
    public int cinematicIndex;

    UnityEngine.UI.Image buttonPlace;
    UnityEngine.UI.Text skipText;
    UnityEngine.UI.Image helperButton;
    UnityEngine.UI.Text buttonText;

    GameObject reverb;


    public override void OnStateEnter()
    {
        goingOut = false;
        // Expects a child named VP under the main camera that carries both the VideoPlayer and the
        // AudioSource used below.
        player = MainCameraController.mainCam.transform.Find ("VP").GetComponent < VideoPlayer>();
        GameInfo.current.gameState = GameInfo.GameState.Cinematic;

        if (audioSource != null)
        {
            // A skipped cinematic fades this source out, so the mute is cleared on entry; on the
            // very first entry the field is still null, and the check skips it.
            audioSource.mute = false;
        }
        // We reset the label if whe just come back from the battle
        if (helper==null)
        {
            // Created only when none is held; OnStateExit destroys it, so each entry builds a new
            // prompt. SetHelper later looks it up by this name.
            helper = Instantiate (Resources.Load ("Interface/SkipCinematicButton")) as GameObject;
            helper.name = "SkipCinematicButton";
        }
        AudioController.current.WorldMixerStop();
        PlayCinematic();

    }

    private void PlayCinematic()
    {
        //clamp the cinematic index becasue somewhere es undoing the previous clamp
        if (cinematicIndex < 0)
        {
            // Example: an index of -2 becomes 0 and an index of 9 becomes 5, so the cinematics
            // array needs at least six entries.
            cinematicIndex = 0;
        }
        
        if (cinematicIndex > 5)
        {
            cinematicIndex = 5;
        }

        player.clip = cinematics[cinematicIndex];
        currentCinematicIsOver = false;
        audioSource = player.GetComponent<AudioSource>();

        GameStateStartGame temp = FSM.currentState.GetComponent<GameStateStartGame>();

        // 1 means English, 2 Japanese and 3 Spanish audio. Any other value leaves the AudioSource
        // with whatever clip it already had.
        if(temp.selectedVideo > 0 && temp.selectedVideo < 4)
        {
            switch (temp.selectedVideo)
            {
                case 1:
                    audioSource.clip = audiosENG[cinematicIndex];
                    break;
                case 2:
                    audioSource.clip = audiosJAP[cinematicIndex];
                    break;
                case 3:
                    audioSource.clip = audiosSPA[cinematicIndex];
                    break;
            }
        }

        if (temp.selectedSubtitles == 0 || temp.selectedSubtitles == 1)
        {
            // Subtitles appear only when the setting is 1 and a prefab exists at this index. The
            // animation clip is picked by language name, and a selectedVideo outside 1..3 keeps
            // the prefab's default clip.
            if (temp.selectedSubtitles == 1 && subtitles[cinematicIndex])
            {
                subtitleSource = Instantiate (subtitles[cinematicIndex], Vector3.zero, Quaternion.identity, this.transform) as GameObject;
                switch (temp.selectedVideo)
                {
                    case 1:
                        subtitleSource.GetComponent<Animation>().clip = subtitleSource.GetComponent<Animation>().GetClip("ENG_timing");
                        break;
                    case 2:
                        subtitleSource.GetComponent<Animation>().clip = subtitleSource.GetComponent<Animation>().GetClip("JAP_timing");
                        break;
                    case 3:
                        subtitleSource.GetComponent<Animation>().clip = subtitleSource.GetComponent<Animation>().GetClip("SPA_timing");
                        break;
                }
                Debug.Log("------------------------------------------------------" + subtitleSource.GetComponent<Animation>().clip.name);
            } 
        }

        if (player.clip != null)
        {
            player.Play();
        }
        else
        {
            // Both branches play the clip that was set above.
            player.clip = cinematics[cinematicIndex];
            player.Play();
        }
        if (audioSource && audioSource.clip != null)
        {
            audioSource.Play();
        }
        
        // The first and last cinematics turn the world background sprite fully opaque black.
        if (cinematicIndex == 0 || cinematicIndex == 5)
        {
            MainCameraController.mainCam.transform.Find("Camera_World").Find("Background").GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);
        }
        TurnOffReverb();
    }

    private void SetHelper()
    {
        if (SceneManager.GetActiveScene().name == "CinematicScene")
        {

        }

        // Finds the button that OnStateEnter instantiated and named, since GameObject.Find matches
        // by name.
        helper = GameObject.Find("SkipCinematicButton");

        buttonPlace = helper.transform.Find("ButtonPlace").GetComponent<UnityEngine.UI.Image>();
        InputController.current.RemoveAllButtonImagesContaining("SkipButton");
        // Registers the prompt's button image for the world-skill input, which is the button that
        // skips in OnStateUpdate.
        InputController.current.SetPopupButtonImage("SkipButton", buttonPlace.gameObject, InputController.InputButtonType.WorldSkill, true, true);
        // A duration of 0 hides the element at once, so the prompt does not flash before
        // HideHelper runs.
        buttonPlace.CrossFadeAlpha(0, 0, true);

        skipText = helper.transform.Find("SkipText").GetComponent<UnityEngine.UI.Text>();
        skipText.text = LocalizedText.LocalizeCode("MN_SKIP");
        skipText.CrossFadeAlpha(0, 0, true);

        GameObject thisTempoObj = buttonPlace.transform.GetChild(0).gameObject;
        helperButton = thisTempoObj.GetComponentInChildren<UnityEngine.UI.Image>();
        helperButton.CrossFadeAlpha(0, 0, true);

        // The button may have no text child, so every later fade on buttonText is null-checked.
        buttonText = helperButton.gameObject.GetComponentInChildren<UnityEngine.UI.Text>();

        if (buttonText != null)
        {
            buttonText.CrossFadeAlpha(0, 0, true);
        }
        helperSet = true;
    }

    private void HideHelper()
    {
        if (helperSet)
        {
            // Fades out over 0.3 seconds, ignoring timeScale because the last argument is true.
            buttonPlace.CrossFadeAlpha(0, 0.3f, true);
            skipText.CrossFadeAlpha(0, 0.3f, true);
            helperButton.CrossFadeAlpha(0, 0.3f, true);

            if (buttonText != null)
            {
                buttonText.CrossFadeAlpha(0, 0.3f, true);
            }

            helperIsOn = false;
        }

    }

    private void AppearHelper()
    {
        if (helperSet)
        {
            buttonPlace.CrossFadeAlpha(1, 0.3f, true);
            skipText.CrossFadeAlpha(1, 0.3f, true);
            helperButton.CrossFadeAlpha(1, 0.3f, true);

            if (buttonText != null)
            {
                buttonText.CrossFadeAlpha(1, 0.3f, true);
            }

            helperIsOn = true;
        }
    }

    public override void OnStateUpdate()
    {

        if (!helperSet)
        {
            // Done on the first update, not in OnStateEnter, so the prompt is built and hidden
            // once per entry.
            SetHelper();
            HideHelper();
        }

        // Checked before CheckOver, so the state change happens on the frame after StopCutscene
        // sets the flag.
        if (currentCinematicIsOver)
        {
            LoadGameScene();
        }

        CheckOver();

        // The first key press only reveals the prompt; skipping needs a second, world-skill press
        // while it is visible.
        if (!helperIsOn )
        {
            if (InputController.current.playerInput.anyKey.buttonDown)
            {
                AppearHelper();
            }
        }
        else
        {
            if (InputController.current.playerInput.worldSkill.buttonDown && !goingOut)
            {
                Debug.Log("B pulsado");
                HideHelper();
                //PARAR
                StopCutscene();
            }
        }
    }

    public override void OnStateExit()
    {
        AudioController.current.WorldMixerPlay();
        // Destroying subtitleSource also covers the case where no subtitles were created, since it
        // is then null or left from an earlier run.
        Destroy (subtitleSource);
        GameInfo.current.lastState = GameInfo.GameState.Cinematic;

        // If we're in a zone event we need to end it
        if (NodeEventController.eventController.executingEvent)
        {
            NodeEventController.eventController.EndOfEventExecution(true);
        }

        TurnOnReverb();

        // After the last cinematic, the next zone change loads EndCredits at node (0,0,0) facing
        // Back.
        if (cinematicIndex == 5)
        {
            GameInfo.current.dungeonSceneName = "EndCredits";
            GameInfo.current.zoneLinkNodePosition = new IntVector3(0, 0, 0);
            GameInfo.current.zoneLinkFacing = NodeDirection.Back;
            SceneController.scene.changeZone = true;
        }
        // Cleared so the next entry runs SetHelper again on the new helper instance.
        helperSet = false;
        helperIsOn = false;
        goingOut = false;

        if (helper != null)
        {
            Destroy(helper);
        }

        Debug.Log("-------------------- EXIT ----------------- " + goingOut);
    }

    void StopCutscene()
    {
        goingOut = true;
        Debug.Log("---------------- PUESTO A " + goingOut + " ------------------------");
        player.Stop();
        // Fades the voice over 0.4 seconds as a coroutine on this component instead of cutting it
        // off.
        StartCoroutine(AudioController.audioFadeOut(audioSource, .4f));
        currentCinematicIsOver = true;
    }

    void CheckOver()
    {
        long current = player.frame;
        // frameCount is unsigned, so it is converted to long to compare with frame. Once frame
        // reaches frameCount, the clip counts as finished.
        long total = System.Convert.ToInt64(player.frameCount);

        if (current < total)
        {
        } else
        {
            StopCutscene();
        }
    }

    void LoadGameScene()
    {
        FSM.currentState.ChangeState(FSM.State.NodeWorld);
    }

    public void PlayCinematic(int index)
    {
        // Writes the index to the component on the FSM object, then ChangeState exits the current
        // state and enters this one, where PlayCinematic clamps the index.
        FSM.currentState.gameObject.GetComponent<GameStateCinematic>().cinematicIndex = index;
        FSM.currentState.ChangeState(FSM.State.Cinematic);
    }

    void TurnOffReverb()
    {
        // The reference is cached because GameObject.Find does not return inactive objects, so
        // TurnOnReverb could not find it again.
        reverb = GameObject.Find("ReverbZoneSFX");
        if (reverb != null)
        {
            reverb.SetActive(false);
        }
    }
    void TurnOnReverb()
    {
        if (reverb != null)
        {
            reverb.SetActive(true);
        }
    }
}
