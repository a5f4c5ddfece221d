// Stand-in for the Unity engine (UnityEngine.ParticleSystem): counts particles and their lifetimes, no drawing; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    // A Behaviour here (a Component in Unity) so that it steps itself in its own Update.
    public class ParticleSystem : Behaviour
    {
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        // Modules are views on the system, as in Unity: `var main = ps.main; main.simulationSpeed = 0;` changes the system.
        public struct MainModule
        {
            private ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public float duration { get { return ps.m_Duration; } set { ps.m_Duration = value; } }
            public bool loop { get { return ps.m_Loop; } set { ps.m_Loop = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
            public float simulationSpeed { get { return ps.m_SimulationSpeed; } set { ps.m_SimulationSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value.constant; } }
        }

        public struct EmissionModule
        {
            private ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get { return ps.m_EmissionEnabled; } set { ps.m_EmissionEnabled = value; } }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private bool m_PlayOnAwake = true;
        [SerializeField] private float m_SimulationSpeed = 1f;
        [SerializeField] private float m_StartLifetime = 1f;
        [SerializeField] private int m_MaxParticles = 1000;
        [SerializeField] private bool m_EmissionEnabled = true;
        [SerializeField] private float m_RateOverTime = 10f;

        private bool playing;
        private bool paused;
        private float elapsed;          // time since Play, in simulation seconds
        private float emitCarry;        // fraction of a particle owed by the emission rate
        private List<float> lifetimes = new List<float>();   // remaining life of each live particle; replaced, never changed in place (clones share it at first)

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        // As in Unity, a stopped system counts as playing until its last particle dies.
        public bool isPlaying { get { return (playing || lifetimes.Count > 0) && !paused; } }
        public bool isStopped { get { return !playing && !paused && lifetimes.Count == 0; } }
        public bool isEmitting { get { return playing && !paused; } }
        public int particleCount { get { return lifetimes.Count; } }

        // Unity restarts a play-on-awake system each time its object becomes active.
        private void OnEnable()
        {
            if (!m_PlayOnAwake) return;
            lifetimes = new List<float>();
            playing = false;
            paused = false;
            Play(false);
        }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (paused) { paused = false; playing = true; }
            else if (!playing)
            {
                // the first particle leaves at once, so a just-started system is not empty
                playing = true; elapsed = 0f; emitCarry = 0f;
                if (m_EmissionEnabled && m_RateOverTime > 0f) Emit(1);
            }
            if (withChildren) foreach (ParticleSystem c in Children()) c.Play(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            playing = false;
            paused = false;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Stop(false);
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            paused = true;
            if (withChildren) foreach (ParticleSystem c in Children()) c.Pause(false);
        }

        public void Emit(int count)
        {
            if (count <= 0) return;
            List<float> next = new List<float>(lifetimes);
            for (int i = 0; i < count && next.Count < m_MaxParticles; i++) next.Add(m_StartLifetime);
            lifetimes = next;
        }

        private IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem c in GetComponentsInChildren<ParticleSystem>(true))
                if (!ReferenceEquals(c, this)) yield return c;
        }

        private void Update()
        {
            if (paused) return;
            Advance(Time.deltaTime * m_SimulationSpeed);
        }

        private void Advance(float dt)
        {
            if (dt <= 0f) return;
            List<float> alive = new List<float>(lifetimes.Count);
            foreach (float life in lifetimes) if (life - dt > 0f) alive.Add(life - dt);
            lifetimes = alive;
            if (!playing) return;
            elapsed += dt;
            if (m_EmissionEnabled)
            {
                emitCarry += m_RateOverTime * dt;
                int n = (int)emitCarry;
                emitCarry -= n;
                Emit(n);
            }
            if (!m_Loop && elapsed >= m_Duration) playing = false;
        }
    }
}
