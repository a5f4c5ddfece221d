/*
 * Renders a trail behind one airplane. It registers with GameManager as pauseable on Awake, then
 * copies the plane's position and rotation every frame. Once the plane is gone or inactive, it
 * waits as long as the trail's lifetime so the existing streak can fade, and then returns itself
 * to the pool.
 */
using UnityEngine;
using System.Collections;

namespace BugHunt {
    public class AirplaneTrail : Entity, IPauseable {
        private TrailRenderer trailRenderer;
        private Airplane airplane;
        /// <summary>
        /// Lifetime set in the inspector, read once in Awake; Resume and ResetTrail restore it.
        /// </summary>
        private float trailTime;
        private float disableTime;

        private void Awake() {
            this.trailRenderer = GetComponent<TrailRenderer>();
            this.trailTime = trailRenderer.time;
            GameManager.instance.AddPauseable(this);
        }

        public void SetAirplane(Airplane plane) {
            this.airplane = plane;
            // Resets the fade timer so a reused trail does not carry over time from its previous
            // plane.
            this.disableTime = 0f;
            StartCoroutine(ResetTrail());
        }

        public void Pause() {
            // An unbounded lifetime keeps every point from expiring during a pause.
            this.trailRenderer.time = float.MaxValue;
        }

        public void Resume() {
            this.trailRenderer.time = this.trailTime;
        }

        public void Clear() {
            this.trailRenderer.Clear();
        }

        /// <summary>
        /// Zero lifetime drops the old points for a frame, then the trail snaps to the plane, and
        /// one more frame passes before the lifetime is restored. Without this the reused trail
        /// would draw a line from its last plane to the new one.
        /// </summary>
        private IEnumerator ResetTrail() {
            this.trailRenderer.time = 0;
            yield return null;
            transform.position = airplane.transform.position;
            transform.rotation = airplane.transform.rotation;
            yield return null;
            this.trailRenderer.time = this.trailTime;
        }

        private void Update() {
            // Unity's bool check on a destroyed plane is false, and an inactive pooled plane also
            // counts as gone.
            if(!this.airplane || !this.airplane.gameObject.activeInHierarchy) {
                this.airplane = null;
                this.disableTime += GameManager.instance.deltaTime;
                // Example: with a trail time of 1, the object is pooled after just over 1 second
                // of game delta time.
                if(this.disableTime > this.trailTime)
                    ObjectPool.RemoveObject(gameObject);
            }
            else {
                transform.position = airplane.transform.position;
                transform.rotation = airplane.transform.rotation;
            }
        }
    }
}
