/*
 * A powerup that activates every plate when StartPowerup runs. It then deactivates its own object
 * once time seconds of game delta time have passed.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class FloorPlating : MonoBehaviour {
        public float time;
        private float timer;

        public AudioClip blockedClip;

        [SerializeField]
        private GameObject[] plates;

        public void StartPowerup() {
            timer = time;
            foreach (GameObject plate in plates) {
                plate.SetActive(true);
            }
        }

        void Update() {
            timer -= GameManager.instance.deltaTime;
            if (timer <= 0) {
                gameObject.SetActive(false);
            }
        }

        private void OnTriggerEnter2D(Collider2D col) {
        }
    }
}
