/*
 * Wave that, each time it is enabled, plays its start animation before looping and plays a sound.
 * It then travels right at speed units per second, calling OnDeath on each Enemy whose collider it
 * enters. It adds a small random camera shake every frame. Once its collider is fully past the
 * map's right edge, it zeroes the shake and returns to the pool.
 */
using UnityEngine;
using System;

namespace SkySwimmer {
    public class HydrokinesisWave : MonoBehaviour {

        public float speed;

        public AudioClip sound;

        AnimationLayer animationLayer;

        ScreenShake shake;
        void Start () {
            shake = Camera.main.GetComponent<ScreenShake>();
        }

        void OnEnable () {
            // Cached on first enable, since OnEnable can run before Start.
            if (animationLayer == null) {
                animationLayer = GetComponent<AnimationLayer>();
            }
            animationLayer.SetDefaultAnimation("sky_hydrohand_loop");
            animationLayer.Play("sky_hydrohand_start", false, true);
            SoundManager.PlaySFXSound(sound);
        }

        void Update () {
            transform.Translate(speed * GameManager.instance.deltaTime, 0, 0, Space.World);

            shake.SetShake(UnityEngine.Random.insideUnitCircle * 1f * GameManager.instance.deltaTime);

            if (GetComponent<Collider2D>().bounds.min.x > GameManager.instance.GetMapSize().max.x) {
                shake.SetShake(new Vector2(0, 0));
                ObjectPool.RemoveObject(gameObject);
            }
        }

        void OnTriggerEnter2D(Collider2D col) {
            if (col.GetComponent<Enemy>()) {
                col.GetComponent<Enemy>().OnDeath();
            }
        }
    }
}
