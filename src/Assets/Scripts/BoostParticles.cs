using UnityEngine;

namespace KindergartenClimber
{
    //The rocket trail of the boost: plays while active, Stop() lets the last particles die out, then hides it
    public class BoostParticles : MonoBehaviour
    {
        [SerializeField] private float fadeOutTime = 1f;

        private ParticleSystem[] systems;
        private float stopTimer = 0f;

        void OnEnable()
        {
            stopTimer = 0f;
            systems = GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
                ps.Play();
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in systems)
                ps.Stop();
            stopTimer = fadeOutTime;
        }

        void Update()
        {
            if (stopTimer > 0f)
            {
                stopTimer -= GameManager.instance.deltaTime;
                if (stopTimer <= 0f)
                    gameObject.SetActive(false);
            }
        }
    }
}
