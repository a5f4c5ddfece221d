// Stand-in for the Unity engine (UnityEngine.Video: VideoClip, VideoPlayer): a named clip with a length and a player keeping play state, nothing decoded or shown; not Unity's code.
using System;

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;
        public uint width;
        public uint height;
        public double frameRate = 30.0;

        public VideoClip() { }

        public VideoClip(string name, double length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip;
        public bool isLooping = true;
        public bool playOnAwake = true;
        public float playbackSpeed = 1f;
        public Texture targetTexture;
        private bool playing;
        private double position;

        public bool isPlaying { get { return playing; } }
        public bool isPrepared { get { return clip != null; } }
        public double time { get { return position; } set { position = value; } }

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() { playing = false; }

        public void Prepare() { }
        public void Play() { if (clip != null) playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; position = 0; }

        private void Update()
        {
            if (!playing || clip == null) return;
            position += Time.deltaTime * playbackSpeed;
            if (position < clip.length) return;
            if (isLooping && clip.length > 0) position %= clip.length;
            else { playing = false; position = clip.length; }
        }
    }
}
