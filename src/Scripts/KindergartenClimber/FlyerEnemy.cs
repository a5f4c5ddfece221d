/*
 * Flying enemy that waits until it is below 1.2 times the map's top, then flies sideways and
 * reverses when it meets Ground ahead. It carries a looping flight sound whose volume fades with
 * vertical distance to the player, and is registered with GameManager so Pause and Resume stop and
 * restart that sound. Destroy halts movement, plays a death clip and returns the object to the
 * pool once it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KindergartenClimber
{
    public class FlyerEnemy : Enemy, IPauseable
    {
        private static int flyerEnemyCount = 0;

        private int flySpeed = 500;
        private int direction = 1;

        private bool startMoving;

        [SerializeField] AudioClip flyClip;
        AudioSource flyerLoopSound;

        AnimationLayer animationLayer;

        void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();

            GameManager.instance.AddPauseable(this);

            animationLayer.Play("kinder_bat_idle", true, true);
        }

        public override void FaceCorrectWay() {
            //do nothing
        }

        protected override void OnEnable()
        {
            // Pooled instances re-run Start on each enable, repeating the pauseable registration;
            // before GameManager exists, Unity's own Start call does it.
            if (GameManager.instance != null) {
                Start();
            }

            startMoving = false;

            base.OnEnable();
        }

        private void OnDisable() {
            Pause();
        }

        public void Pause() {
            if (flyerLoopSound != null) {
                flyerLoopSound.Stop();
            }
        }

        public void Resume() {
            if (flyerLoopSound != null) {
                flyerLoopSound.Play();
            }
        }

        protected override void Update()
        {
            base.Update();
            
            // The sound is created on the first Update and kept across pooling; OnDisable only
            // stops it.
            if (flyerLoopSound == null) {
                flyerLoopSound = SoundManager.PlaySFXSound(flyClip, 1, gameObject);
                flyerLoopSound.loop = true;
            }

            float distance = Mathf.Abs(transform.position.y - GameManager.instance.player.transform.position.y);

            // Linear fade over 2000 units: 500 units away gives 0.75 of SFX volume, 2000 or more
            // gives silence.
            flyerLoopSound.volume = (1 - (Mathf.Min(distance, 2000) / 2000)) * SoundManager.GetSFXVolume();

            MapSize mapSize = GameManager.instance.GetMapSize();

            if (transform.position.y < mapSize.max.y * 1.2f) {
                startMoving = true;
            }

            if (startMoving) {
                transform.Translate(new Vector3(flySpeed * (direction) * GameManager.instance.deltaTime, 0));
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            if (other.gameObject.tag == "Ground") {
                // Turns only if the Ground collider lies on the side it is heading toward, so
                // touching ground behind it doesn't flip it back.
                if (Mathf.Sign(direction) == Mathf.Sign(other.transform.position.x - transform.position.x)) {
                    transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);

                    direction *= -1;
                }
            }
        }

        public override void Destroy() {
            startMoving = false;

            animationLayer.Play("kinder_bat_death", false);

            StartCoroutine(CheckForRemoval());
        }

        IEnumerator CheckForRemoval() {
            while (animationLayer.IsCurrentAnimationPlaying()) {
                yield return null;
            }

            ObjectPool.RemoveObject(gameObject);
        }
    }
}
