// Stand-in for UnityEngine.Video.VideoPlayer, VideoClip and VideoSource (Unity engine): no picture, but a play clock:
// while playing, frame advances at the clip's frame rate (real time); at the end frame reaches frameCount and playback
// stops. A placeholder clip has 300 frames at 30 fps.
using System;
using UnityEngine.StandIn;

namespace UnityEngine.Video
{
    public enum VideoSource { }

    public class VideoClip : Object
    {
        internal VideoClip() { }
        public ulong frameCount { get; } = 300;
        public double frameRate { get; } = 30.0;
    }

    public class VideoPlayer : Behaviour, ITickable
    {
        public VideoClip clip;
        public Camera targetCamera;
        public bool playOnAwake = true;

        [NonSerialized] bool playing;
        [NonSerialized] double clock;
        [NonSerialized] long currentFrame;

        public bool isPlaying => playing;
        public ulong frameCount => clip != null ? clip.frameCount : 0;
        public long frame => currentFrame;

        public void Play()
        {
            if (clip == null) return;
            if (!playing) { clock = 0; currentFrame = 0; }
            playing = true;
            Engine.AddTickable(this);
        }

        public void Stop() { playing = false; clock = 0; currentFrame = 0; }

        internal override void OnStandInAttached()
        {
            if (playOnAwake && clip != null && isActiveAndEnabled) Play();
        }

        void ITickable.Tick()
        {
            if (!playing) { Engine.RemoveTickable(this); return; }
            if (!isActiveAndEnabled || clip == null) { Stop(); return; }
            clock += Time.unscaledDeltaTime;
            long frames = (long)clip.frameCount;
            currentFrame = Math.Min((long)(clock * clip.frameRate), frames);
            if (currentFrame >= frames) playing = false;
        }
    }
}
