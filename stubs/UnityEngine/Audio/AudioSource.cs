// Stand-in for UnityEngine.AudioSource (Unity engine): no sound, but a play clock: Play() starts it, isPlaying holds until
// the clip's length has passed (forever when looping), pitch scales the clock, Pause/UnPause hold it, Stop rewinds it.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour, ITickable
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;

        [NonSerialized] bool playing;
        [NonSerialized] bool paused;
        [NonSerialized] float position;

        public bool isPlaying => playing && !paused;

        // Seconds into the clip.
        public float time => position;

        public void Play()
        {
            if (clip == null) return;
            if (playing) position = 0f;
            playing = true;
            paused = false;
            Engine.AddTickable(this);
        }

        public void Stop() { playing = false; paused = false; position = 0f; }
        public void Pause() { if (playing) paused = true; }
        public void UnPause() { if (playing) paused = false; }

        internal override void OnStandInAttached()
        {
            if (playOnAwake && clip != null && isActiveAndEnabled) Play();
        }

        // Audio runs on its own clock: unscaled time, faster or slower by pitch.
        void ITickable.Tick()
        {
            if (!playing) { Engine.RemoveTickable(this); return; }
            if (!isActiveAndEnabled) { Stop(); return; }
            if (paused) return;
            float length = clip != null ? clip.length : 0f;
            // Negative pitch still moves the clock forward here; Unity plays the clip backwards.
            position += Time.unscaledDeltaTime * Math.Abs(pitch);
            if (position < length) return;
            if (loop && length > 0f) position %= length;
            else Stop();
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        // A placeholder clip lasts one second.
        public float length { get; } = 1f;
    }

    public class AudioListener : Behaviour { }
}
