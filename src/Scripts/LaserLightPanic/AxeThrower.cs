/*
 * Throws pooled axes upward, alternating left and right, for `time` seconds after being enabled,
 * then disables itself; OnEnable restarts both timers.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class AxeThrower : MonoBehaviour {
        public GameObject axe;
        public float time;
        public float axesPerSecond;
        private float timer;
        private float shootTimer;
        private bool throwRight = false;

        [SerializeField]
        private AudioClip axeClip;

        void OnEnable() {
            timer = time;
            shootTimer = 1f / axesPerSecond;
        }

        void Update() {

            timer -= GameManager.instance.deltaTime;
            shootTimer -= GameManager.instance.deltaTime;

            if (timer <= 0) {
                gameObject.SetActive(false);
            }

            if (shootTimer <= 0) {
                Bullet axe = ObjectPool.SpawnGameObject(this.axe, transform.position).GetComponent<Bullet>();
                axe.direction = new Vector3(throwRight ? 0.6f : -.6f, 1);
                // Adding the interval rather than resetting keeps leftover time, so e.g. 4 axes
                // per second fires every 0.25 s without drift.
                shootTimer += 1f / axesPerSecond;
                throwRight = !throwRight;

                SoundManager.PlaySFXSound(axeClip, 1);
            }

        }

    }
}
