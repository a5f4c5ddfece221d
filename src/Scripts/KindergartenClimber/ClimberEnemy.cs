/*
 * Enemy that crawls back and forth along its own vertical axis in pulses tied to its walk
 * animation, turning around after patrolDistance units. Update sets pctSpeed from the animation
 * state, moves by patrolSpeed times that fraction and tracks the travelled offset in distance.
 * Destroy plays a death clip and returns the object to the pool once it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KindergartenClimber
{
    public class ClimberEnemy : Enemy
    {
        public float patrolSpeed = 500.0f;
        public float patrolDistance = 800.0f;

        int direction = 1;

        float distance = 0.0f;

        AnimationLayer animationLayer;
        float pctSpeed = 0;

        float idleTimer;

        // Start is called before the first frame update
        void Start()
        {
            // Relies on OnEnable, which Unity runs before Start, having cached animationLayer.
            animationLayer.Play("kinder_worm_walk", false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            animationLayer = GetComponent<AnimationLayer>();
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (!animationLayer.IsCurrentAnimationPlaying()) {
                idleTimer -= GameManager.instance.deltaTime;

                // Eases speed out as the idle timer runs down: idleTimer 0.25 gives half speed; on
                // the first stop the timer starts at 0, so speed drops to 0 at once.
                pctSpeed = Mathf.Max(0, Mathf.Min(1, idleTimer / 0.5f));

                if (idleTimer <= 0) {
                    animationLayer.Play("kinder_worm_walk", false);

                    idleTimer = 0.5f;

                    pctSpeed = 0;
                }            
            } else if (animationLayer.GetBakedMovieClip().currentFrameNumber > 6 && animationLayer.GetBakedMovieClip().currentFrameNumber != int.MaxValue) {
                pctSpeed = 1;
            }

            transform.Translate(0, patrolSpeed * direction * GameManager.instance.deltaTime * pctSpeed, 0);

            distance += patrolSpeed * direction * GameManager.instance.deltaTime * pctSpeed;

            // Turns around past patrolDistance going up or below 0 going down, flipping the y
            // scale to mirror the sprite.
            if ((distance > patrolDistance && Mathf.Sign(direction) == 1f) || (distance < 0 && Mathf.Sign(direction) == -1f)) {
                direction *= -1;

                transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y * -1);
            }
        }

        public override void Destroy() {
            LeanTween.cancel(gameObject);

            animationLayer.Play("kinder_worm_death", false);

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
