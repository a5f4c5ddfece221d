/*
 * Enemy that arcs across the screen. Each reset restores its upward speed and picks a spin of 90
 * to 179 degrees per second. Each move applies gravity to its vertical speed, adds a fixed 100
 * units per second leftward on top of the base scroll, and rotates it. It exits 400 units below
 * the map. It registers as pauseable so its death animation can be paused and resumed. The death
 * coroutine plays the idle clip, waits for it to finish, rewinds to frame 1 and returns the boot
 * to the pool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace SkySwimmer {

    public class ThrownBoot : Enemy, IPauseable {

        [SerializeField]
        float startSpeedY;
        float speedY;
        [SerializeField]
        float gravity;

        float rotationSpeed;

        bool playingDeathAnim;

        void Awake() {
            speedY = startSpeedY;
        }

        protected override void Start()
        {
            GameManager.instance.AddPauseable(this);
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetBakedMovieClip(GetComponentInChildren<GAF.Core.GAFBakedMovieClip>());
            animationLayer.GetBakedMovieClip().gotoAndStop(1);
        }

        protected override void OnEnable()
        {
            // The layer is null on the first enable, before Start sets it; later re-enables from
            // the pool rewind the clip to frame 1.
            if (animationLayer != null) {
                animationLayer.GetBakedMovieClip().gotoAndStop(1);
            }
        }

        public void Pause() {
            if (playingDeathAnim) {
                animationLayer.GetBakedMovieClip().pause();
            }
        }

        public void Resume() {
            if (playingDeathAnim) {
                animationLayer.GetBakedMovieClip().play();
            }
        }

        public override void ResetEntity()
        {
            speedY = startSpeedY;
            rotationSpeed = Random.Range(90, 180);
        }

        protected override void MoveEntity() {
            base.MoveEntity();
            //Set gravity
            speedY -= gravity * GameManager.instance.deltaTime;
            transform.Translate(-100f * GameManager.instance.deltaTime, speedY * GameManager.instance.deltaTime, 0, Space.World);

            transform.Rotate(0, 0, rotationSpeed * GameManager.instance.deltaTime);

            if (transform.position.y + 400f < GameManager.instance.GetMapSize().min.y) {
                OnExitingMap();
            }
        }

        protected override IEnumerator PlayDeathAnimation() {
            playingDeathAnim = true;
            animationLayer.Play(animationLayer.GetBakedMovieClip().gameObject.name + "_idle", false, true);
            while (animationLayer.IsCurrentAnimationPlaying()) {
                yield return null;
            }
            animationLayer.GetBakedMovieClip().gotoAndStop(1);

            ObjectPool.RemoveObject(gameObject);
            playingDeathAnim = false;
            yield return null;
        }
    }
}
