/*
 * Base behaviour for SkySwimmer enemies: idle and death animations, damage on contact, and a
 * close-call bonus. While the player's and the enemy's collider extents overlap horizontally,
 * Update adds up the centre-to-centre distance every frame. Once the player has fully passed, the
 * average of those distances decides whether to award 50 points and a floating text. Pooled
 * enemies reset the sums in OnEnable, and the death coroutine returns the object to the pool after
 * its animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;

namespace SkySwimmer
{
    public class Enemy : Entity
    {
        [SerializeField] private GameObject textPrefab;

        private bool closeCalled = false;

        protected AnimationLayer animationLayer;

        private float distanceSum = 0;
        private int distanceCount = 0;

        private float playerLength;
        private float myLength;

        private float playerHeight;
        private float myHeight;

        private float colliderMagnitude;
        
        protected virtual void Start() {
            animationLayer = GetComponent<AnimationLayer>();
            if (animationLayer != null) {
                animationLayer.SetBakedMovieClip(GetComponentInChildren<GAFBakedMovieClip>());
                animationLayer.Play(animationLayer.GetBakedMovieClip().gameObject.name + "_idle", true, true);
            }
            // Caches the half-widths and half-heights of both colliders once. They feed the pass
            // and overlap tests and the close-call margin.
            playerLength = GameManager.instance.player.GetComponent<Collider2D>().bounds.extents.x;
            myLength = GetComponent<Collider2D>().bounds.extents.x;
            playerHeight = GameManager.instance.player.GetComponent<Collider2D>().bounds.extents.y;
            myHeight = GetComponent<Collider2D>().bounds.extents.y;

            colliderMagnitude = GetComponent<Collider2D>().bounds.extents.magnitude;
        }

        protected virtual void OnEnable() {
            distanceCount = 0;
            distanceSum = 0;
            if (animationLayer != null) {
                animationLayer.Play(animationLayer.GetBakedMovieClip().gameObject.name + "_idle", true, true);
            }
        }

        protected override void Update() {
            base.Update();

            if (!closeCalled) {
                // If player has gone past the enemy, check distances y for close call
                if (GameManager.instance.player.transform.position.x - playerLength > transform.position.x + myLength) {
                    // The average distance minus both half-heights approximates the gap between
                    // the bodies. An average of 800 with half-heights 100 and 50 leaves 650, which
                    // is above 600, so there is no bonus. If no overlap frame was recorded, 0/0
                    // gives NaN and the comparison fails.
                    if (distanceSum / distanceCount - playerHeight - myHeight <= 600) {
                        // Add close call score
                        GameManager.instance.player.GetComponent<PlayerScore>().AddScore(50);
                        GameManager.instance.player.GetComponent<PlayerScore>().AddCloseCall();

                        GameObject text = ObjectPool.SpawnGameObject(textPrefab);
                        text.GetComponent<FloatingText>().SetText("Close call +50");

                        // Set after the award so the bonus is granted once per pass; any later
                        // overlap frame clears it again.
                        closeCalled = true;
                    }
                }
            }

            // Calculate average distance to player while hitboxes are overlapping
            if (GameManager.instance.player.transform.position.x - playerLength < transform.position.x + myLength) {
                if (GameManager.instance.player.transform.position.x + playerLength > transform.position.x - myLength) {
                    float distance = Vector2.Distance(transform.position, GameManager.instance.player.transform.position);
                    distanceSum += distance;
                    distanceCount++;
                    closeCalled = false;
                }
            }
        }

        public override void OnDeath() {
            StartCoroutine(PlayDeathAnimation());
        }

        public override void OnCollisionWithPlayer(GameObject player) {
            player.GetComponent<PlayerHealth>().TakeDamage(1);
            StartCoroutine(PlayDeathAnimation());
        }

        protected virtual IEnumerator PlayDeathAnimation() {
            animationLayer.Play(animationLayer.GetBakedMovieClip().gameObject.name + "_death", false, true);
            // Waits frame by frame for the non-looping death clip to finish before returning the
            // enemy to the pool, which requires an AnimationLayer.
            while (animationLayer.IsCurrentAnimationPlaying()) {
                yield return null;
            }
            ObjectPool.RemoveObject(gameObject);
        }
    }    
}
