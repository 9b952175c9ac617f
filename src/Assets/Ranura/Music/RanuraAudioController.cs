/*
 * Runs the world's background music and ambient sound. Each frame outside dialogue and battle it
 * maps the musicZone of the player's current node to an index into musicBlocks. It swaps to the
 * new block's source only after the old one has stopped playing. The flags carry state between
 * frames: Update sets playingMusicPause when a narrative turn-off request arrives, and
 * UpdateMusicBlock clears it when it fades the track back in. Start finds the player, hands
 * playingMusic to AudioController.current.worldMusic, starts music and ambient, and fades in the
 * sfxWorld mixer.
 */
using UnityEngine;

public class RanuraAudioController : MonoBehaviour
{
    public PCController currentPlayer;

    public AudioSource playingAmbient;
    public AudioSource playingMusic;

    /// <summary>
    /// Zero-based index into musicBlocks; zone n selects block n - 1, so musicZone 3 gives
    /// playingBlock 2, and zone 0 means no zone.
    /// </summary>
    public int playingBlock = 0;
    public bool playingMusicPause = false;
    public bool playingMusicChange = false;
    public bool playingClipIsNone = false;
    bool firstPlay = false;
    bool stingerPlay = false;

    public AudioSource[] musicBlocks;
    public AudioSource[] stingerBlocks;
    public bool[] stingerBools;
    /// <summary>
    /// Volume saved just before a fade to pause, and used as the target when the track fades back
    /// in.
    /// </summary>
    public float blockInPauseVolume;    //Vbles music controller

    void Start()
    {
        currentPlayer = GameObject.FindWithTag("Player").GetComponent<PCController>();
        AudioController.current.worldMusic = playingMusic;

        MusicON();
        AmbientON();
        StartCoroutine(AudioController.MixerFadeIN(AudioController.current.sfxWorldMixer, "sfxWorldVolume", 2));
    }

    void Update()
    {
        if (!GameInfo.current.narrativeMusic)
        {
            UpdateMusicBlock();
        }
        else
        {
            // turnoffMusic is a one-shot request: it is reset here so the fade starts only once,
            // and the volume is stored first so the resume can restore it.
            if (GameInfo.current.turnoffMusic && playingMusic)
            {
                blockInPauseVolume = playingMusic.volume;
                fadeOutToPause(playingMusic, 1);
                playingMusicPause = true;
                GameInfo.current.turnoffMusic = false;
            }
        }
    }


    #region FADE IN+OUT Audio
        /// <summary>
        /// Fires only in the frame where playback time lies in [time, time + deltaTime), so calling
        /// it every frame starts one fade; with time 10 and deltaTime 0.02 it triggers when
        /// playback is between 10 and 10.02.
        /// </summary>
        public void fadeOutAt(float time, AudioSource audioSource, float FadeTime)
        {
            if (audioSource)
            {
                if (audioSource.isPlaying && audioSource.time >= time && audioSource.time < time + Time.deltaTime)
                {
                    StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
                }
            }
        }

        public void fadeOutInstant(AudioSource audioSource, float FadeTime)
        {
            if (audioSource)
            {
                if (audioSource.isPlaying)
                {
                    StartCoroutine(AudioController.audioFadeOut(audioSource, FadeTime));
                }
            }
        }

        public void fadeOutToPause(AudioSource audioSource, float FadeTime)
        {
            if (audioSource)
            {
                if (audioSource.isPlaying)
                {
                    StartCoroutine(AudioController.audioFadeOutPause(audioSource, FadeTime));
                }
            }
        }

        /// <summary>
        /// Acts only in NodeWorld with narrative music off; falls back to the current block if no
        /// source is set, and stays silent while the block has no clip.
        /// </summary>
        public void MusicON()
        {
            if (FSM.currentState.current == FSM.State.NodeWorld && !GameInfo.current.narrativeMusic)
            {
                if (!playingMusic)
                {
                    playingMusic = musicBlocks[playingBlock];
                }

                if (!playingClipIsNone)
                {
                    if (playingMusic && !playingMusic.isPlaying)
                    {
                        AudioController.current.audioPS(playingMusic, true);
                    }
                }
            }
        }

        public void AmbientON()
        {
            if (FSM.currentState.current == FSM.State.NodeWorld || FSM.currentState.current == FSM.State.Dialogue)
            {
                if (playingAmbient && !playingAmbient.isPlaying)
                {
                    StartCoroutine(AudioController.audioFadeIn(playingAmbient, 2.5f, 0.15f));
                }
            }
        }
    #endregion


    #region MUSIC CONTROLLER
        /// <summary>
        /// Skipped during Dialogue and Battle, so zone changes there are picked up once the state
        /// changes.
        /// </summary>
        public void UpdateMusicBlock()
        {
            if (FSM.currentState.current != FSM.State.Dialogue && FSM.currentState.current != FSM.State.Battle)
            {
                if(playingBlock != (int)currentPlayer.node.musicZone - 1 )
                {
                    // Zone 0 leaves playingBlock and every flag as they were, so the last track
                    // keeps going.
                    if (currentPlayer.node.musicZone != 0)
                    {
                        playingBlock = (int)currentPlayer.node.musicZone - 1;

                        if (playingBlock >= 0 && playingBlock < musicBlocks.Length)
                        {
                            // A null entry marks a silent zone; playingClipIsNone then blocks both
                            // MusicON and the resume from pause.
                            if (musicBlocks[playingBlock] == null)
                            {
                                playingClipIsNone = true;
                            }
                            else
                            {
                                // An existing source is not replaced here; playingMusicChange
                                // defers the swap until it stops playing.
                                if (playingMusic == null)
                                {
                                    playingMusic = musicBlocks[playingBlock];
                                }

                                playingClipIsNone = false;
                                playingMusicChange = true;
                            }
                        }
                    }
                }

                #region MUSIC CONTROLLER
                if (playingMusicPause)
                {
                    // While the zone is silent the pause flag stays set, so the resume waits for a
                    // zone that has music.
                    if (!playingClipIsNone)
                    {
                        if (playingMusic.clip != null)
                        {
                            StartCoroutine(AudioController.audioFadeInFromPause(playingMusic, 1, blockInPauseVolume)); // Mismo ammount que el Out
                        }

                        playingMusicPause = false;
                    }
                }
                else
                {
                    //Esto sucede cuando ya ha acabado el de pause y cuando ha estado de normal reproduciendose y cambias de zona de track.
                    if (playingMusicChange && !playingMusic.isPlaying)
                    {
                        AudioController.current.audioPS(playingMusic, false);
                        playingMusic = musicBlocks[playingBlock];
                        playingMusicChange = false;
                    }

                    // Called every frame, so it restarts the newly selected source as soon as the
                    // swap above has happened.
                    MusicON();
                }
                #endregion
            }
        }
    #endregion
}
