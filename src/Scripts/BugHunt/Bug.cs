/*
 * Base behaviour for animated bugs. On enable, subclasses choose animationName in
 * SetRandomGraphic. Their MoveEntity sets angle and then calls Steer, which eases velocity toward
 * that heading and turns the sprite along its motion. A Flower pulls the heading toward itself
 * through SteerToFlower. Collection freezes the bug, plays its caught animation and then returns
 * it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BugHunt {
    public class Bug : Entity {
        public float moveSpeed;
        protected float angle;
        protected float facingAngle;
        protected int facing;

        private Vector2 desiredVelocity;
        private Vector2 steering;
        protected Vector2 velocity;
        protected string bugType;
        protected string animationName;
        private AnimationLayer animationLayer;
        private bool caught = false;
        
        private Flower currentFlower;

        /// <summary>
        /// On first activation OnEnable runs before Start, so animationLayer is still null there;
        /// Start plays the clip then, and OnEnable replays it when the bug is reused from the pool.
        /// </summary>
        public virtual void Start() {
            animationLayer = GetComponent<AnimationLayer>();

            if(animationLayer) {
                animationLayer.Play(animationName, true);
            }
        }

        private void OnEnable() {
            SetRandomGraphic();
            this.caught = false;
            if (animationLayer != null) {
                animationLayer.Play(animationName, true);
            }
        }

        public override void FaceCorrectWay(Vector2 pos) {
            // The angle points from the bug toward the world origin. Heading left (|angle| > π/2)
            // flips y scale so the rotated sprite is not upside down.
            angle = Mathf.Atan2(-this.transform.position.y, -this.transform.position.x);
            if(Mathf.Abs(angle) > Mathf.PI/2f)
                transform.localScale = new Vector2(facing, -1);
            else
                transform.localScale = new Vector2(facing, 1);
        }

        /// <summary>
        /// Subclasses override ToString, so this returns their type label.
        /// </summary>
        public string GetBugType() {
            return this.ToString();
        }

        public void SteerToFlower(Flower flower) {
            this.currentFlower = flower;
        }

        protected void Steer(float steerDamping = 10f) {
            if(GameManager.instance.IsPaused())
                return;
            
            if(this.caught)
                return;

            if(this.currentFlower) {
                float desiredAngle = Mathf.Atan2(this.currentFlower.transform.position.y - this.transform.position.y, this.currentFlower.transform.position.x - this.transform.position.x);
                // Each call closes 1/30 of the gap to the flower's bearing. Example: angle 0 with
                // the flower at 0.3 rad gives 0.01 rad.
                this.angle += (desiredAngle - this.angle)/30f;
            }

            if(endPoint == true) {
                // Within 50 units of the target it returns before moving, so the bug parks there.
                if(Mathf.Abs((endPosition - (Vector2) transform.position).magnitude) < 50) {
                    return;
                }
            }

            desiredVelocity = new Vector2(Mathf.Cos(angle) * moveSpeed, Mathf.Sin(angle) * moveSpeed);
            steering = new Vector2(desiredVelocity.x - velocity.x, desiredVelocity.y - velocity.y);
            // Velocity closes 1/steerDamping of its gap per call. Example: damping 10, velocity 0
            // and desired (100,0) give 10, then 19, then 27.1.
            steering *= 1/steerDamping;

            velocity = new Vector2(velocity.x + steering.x, velocity.y + steering.y);
            transform.Translate(velocity.x * GameManager.instance.deltaTime, velocity.y * GameManager.instance.deltaTime, 0, Space.World);

            // Rotation follows the actual velocity rather than angle, so turns look smooth.
            facingAngle = Mathf.Atan2(velocity.y, velocity.x);
            transform.rotation = Quaternion.Euler(0f, 0f, facingAngle*Mathf.Rad2Deg);
        }

        protected void AvoidColliders() {
        }

        public override void OnCollection(GameObject collector) {
            GameManager.instance.entities.Remove(this);
            endPoint = false;
            // Caught makes Steer return early; the bug stays in the scene until the animation
            // finishes.
            this.caught = true;
            StartCoroutine(PlayCaughtAnimation());
        }

        private IEnumerator PlayCaughtAnimation() {
            this.velocity = Vector2.zero;
            animationLayer.Play(animationName + "_caught", false);

            // The caught clip plays at 12 fps, and 18 is set back after the bug is removed.
            animationLayer.GetBakedMovieClip().settings.targetFPS = 12;

            while(animationLayer.IsCurrentAnimationPlaying()) { yield return null; }

            ObjectPool.RemoveObject(gameObject);

            animationLayer.GetBakedMovieClip().settings.targetFPS = 18;
        }

        protected override void Update() {
            base.Update();

            // Forget a flower that was disabled, such as one returned to the pool.
            if(this.currentFlower && !this.currentFlower.isActiveAndEnabled)
                this.currentFlower = null;
        }
    }
}
