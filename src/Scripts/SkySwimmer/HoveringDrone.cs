/*
 * Enemy that scrolls left like any Entity while bobbing vertically on a sine wave around the y it
 * had when last reset. Amplitude is in world units and speed in radians per second.
 */
using UnityEngine;
using System;
using Random = UnityEngine.Random;

namespace SkySwimmer {
    public class HoveringDrone : Enemy {

        float time = 0;
        [SerializeField]
        float speed;
        [SerializeField]
        float amplitude = 100;

        Vector3 startingPosition;

        AudioSource sound;
        [SerializeField]
        AudioClip clip;

        private void Awake() {
            startingPosition = transform.position;
        }

        public override void ResetEntity()
        {
            // A random starting phase keeps drones spawned together from bobbing in step.
            time = Random.Range(0f, 2f * Mathf.PI);

            startingPosition = transform.position;
        }

        protected override void MoveEntity() {
            base.MoveEntity();
            transform.position = new Vector3(transform.position.x, startingPosition.y + amplitude * Mathf.Sin(time), transform.position.z);

            time += GameManager.instance.deltaTime * speed;
            // Wrapping at 2π keeps the phase small, and sin(2π) equals sin(0), though any
            // overshoot past 2π is dropped.
            if (time >= 2f * Mathf.PI) {
                time = 0;
            }
        }

        public override void OnDeath() {
            base.OnDeath();
        }

        public override void OnExitingMap() {
            base.OnExitingMap();
        }

        void OnDisable() {
        }
    }
}
