using UnityEngine;

namespace KindergartenClimber
{
    //The rocket trail of the boost: plays while active, Stop() hides it
    public class BoostParticles : MonoBehaviour
    {
        void OnEnable()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
                ps.Play();
        }

        public void Stop()
        {
            // Deactivating is what stops the trail; the next SetActive(true) replays every child
            // system through OnEnable.
            gameObject.SetActive(false);
        }
    }
}
