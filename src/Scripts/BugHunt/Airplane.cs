/*
 * Runs one airplane: on enable it picks a random sprite from spriteArray, sizes its box collider
 * to that sprite's pixel rect, randomizes its wobble phase and makes it dangerous again.
 * FaceCorrectWay may flip moveSpeed, and DetermineSpeed derives actualMovespeed from moveSpeed, so
 * the plane travels in the chosen direction only if DetermineSpeed runs after FaceCorrectWay. Each
 * frame MoveEntity translates along the plane's own tilted axes and swings its rotation on a sine.
 * Leaving the map or being collected tells GameManager's spawner through AirplaneRemoved.
 */
using UnityEngine;

namespace BugHunt {
    public class Airplane : Entity {
        public float moveSpeed;
        public float gravity;
        public float time;
        public Vector3 startingRotation;

        private float actualMovespeed;
        private bool harmless = false;
        private AirplaneTrail trail;

        private void OnEnable() {
            SetRandomGraphic();
            GetComponent<BoxCollider2D>().size = new Vector2(GetComponent<SpriteRenderer>().sprite.rect.width, GetComponent<SpriteRenderer>().sprite.rect.height);

            // A random phase in [0, π) keeps planes spawned together from wobbling in step.
            time = Random.Range(0f, Mathf.PI);
            this.harmless = false;
        }

        public void SetTrail(AirplaneTrail trail) {
            this.trail = trail;
        }

        /// <summary>
        /// A harmless plane is drawn at 35% alpha and its collider is off, so nothing can touch it;
        /// OnCollection ignores it as well.
        /// </summary>
        public void SetHarmless(bool harmless) {
            this.harmless = harmless;

            if(harmless) {
                GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, .35f);
                GetComponent<Collider2D>().enabled = false;
            } else {
                GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                GetComponent<Collider2D>().enabled = true;
            }
        }

        public bool IsHarmless() {
            return this.harmless;
        }

        /// <summary>
        /// Base speed plus 1.5 per second of running time (capped at 100, so at most +150) in
        /// moveSpeed's direction, plus up to ±50 random. Example: moveSpeed 100, runningTime 9
        /// gives 100 + 1.5·10 + r·50, which is 65 to 165.
        /// </summary>
        public void DetermineSpeed(float runningTime) {
            actualMovespeed = moveSpeed + 1.5f*Mathf.Min(runningTime + 1f, 100f)*Mathf.Sign(moveSpeed) + Random.Range(1f, -1f) * 50f;
        }

        public override void FaceCorrectWay(Vector2 pos) {
            // When the plane sits on the side its speed already points to, speed and x scale are
            // flipped. Example: pos.x 500 with moveSpeed 100 becomes −100, heading back across the
            // map.
            if(Mathf.Approximately(Mathf.Sign(pos.x), Mathf.Sign(moveSpeed))) {
                moveSpeed *= -1f;
                transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
            }

            // Random base z tilt; MoveEntity adds the sine wobble on top of it each frame.
            startingRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(.5f, -.5f) * Mathf.PI/2f)).eulerAngles;
        }

        public override void MoveEntity() {
            base.MoveEntity();
            // Space.Self makes both forward speed and gravity follow the plane's current tilt.
            transform.Translate(actualMovespeed * GameManager.instance.deltaTime, this.gravity * GameManager.instance.deltaTime, 0, Space.Self);
            this.time += GameManager.instance.deltaTime;
            // The wobble swings ±20 degrees around the base tilt.
            transform.rotation = Quaternion.Euler(this.startingRotation + new Vector3(0, 0, Mathf.Sin(this.time)*20f));
        }

        /// <summary>
        /// The base call removes the plane from entities and the pool before the spawner's count is
        /// updated.
        /// </summary>
        protected override void OnMapExit() {
            base.OnMapExit();
            GameManager.instance.spawner.AirplaneRemoved();
        }

        public override void OnCollection(GameObject collector) {
            if(!IsHarmless()) {
                base.OnCollection(collector);

                // Clearing the trail stops a leftover streak from hanging where the plane was
                // caught.
                GameManager.instance.spawner.AirplaneRemoved();
                this.trail.Clear();
            }
        }
    }
}
