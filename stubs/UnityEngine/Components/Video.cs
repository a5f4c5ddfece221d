// Stand-in for the Unity engine (UnityEngine.Video: VideoClip, VideoPlayer): a named clip with a length and a player keeping play state, nothing decoded or shown; not Unity's code.

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length;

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
        private bool playing;
        private double position;

        private void OnEnable() { if (playOnAwake && clip != null) Play(); }
        private void OnDisable() { playing = false; }

        public void Play() { if (clip != null) playing = true; }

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
