// Stand-in for the Unity engine (UnityEngine.AudioClip, AudioSource): keeps play state and time, makes no sound; not Unity's code.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency = 44100;

        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_Samples = lengthSamples;
            c.m_Frequency = frequency;
            return c;
        }
    }

    // Time runs on unscaled time (sound keeps going when Time.timeScale is 0, as in Unity) while playing and not paused.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public float spatialBlend;

        private bool playing;
        private bool paused;
        private float position;
        private float delay;

        public bool isPlaying { get { return playing && !paused; } }
        public float time { get { return position; } set { position = Mathf.Max(0f, value); } }

        private void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        private void OnDisable()
        {
            playing = false;
            paused = false;
        }

        public void Play()
        {
            if (clip == null) return;
            if (playing && !paused) position = 0f;
            playing = true;
            paused = false;
            delay = 0f;
            if (position >= clip.length) position = 0f;
        }

        public void PlayDelayed(float seconds)
        {
            Play();
            delay = Mathf.Max(0f, seconds);
        }

        public void Stop()
        {
            playing = false;
            paused = false;
            position = 0f;
            delay = 0f;
        }

        public void Pause() { if (playing) paused = true; }

        private void Update()
        {
            if (!playing || paused) return;
            float dt = Time.unscaledDeltaTime;
            if (delay > 0f)
            {
                delay -= dt;
                if (delay > 0f) return;
                dt = -delay;
                delay = 0f;
            }
            if (clip == null) { Stop(); return; }
            float len = clip.length;
            // Negative pitch still moves time forward in this stub, while Unity plays the clip
            // backwards, so a looping source with negative pitch wraps forward from the end here.
            position += dt * Mathf.Abs(pitch);
            if (position < len) return;
            if (loop && len > 0f) position %= len;
            else Stop();
        }
    }
}
