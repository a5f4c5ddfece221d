/*
 * Base for hazards the player can hit: every hit destroys the enemy, and the player also falls
 * unless boosted or shielded.
 */
using System;
using UnityEngine;

namespace KindergartenClimber
{
    public class Enemy : Entity
    {
        [SerializeField] protected AudioClip onDamageClip;

        /// <summary>
        /// Rolls between min(0.4, runningTime / 100) and 1 and passes at 0.6 or more: about 40% at
        /// start, about 67% once runningTime reaches 40.
        /// </summary>
        public override bool CheckSpawnRate() {
            return UnityEngine.Random.Range(Mathf.Min(0.4f, GameManager.instance.runningTime / 100), 1f) >= 0.6f;
        }

        public override void FaceCorrectWay() {
            if ((transform.position.x < 0 && Mathf.Sign(transform.localScale.x) != -1) || (transform.position.x > 0 && Mathf.Sign(transform.localScale.x) != 1)) {
                transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
            }
        }

        public override void OnHit(PlayerController player) {
            // UseShield is called only when boost is off.
            if (player.IsBoostActive() || player.UseShield()) {
                Destroy();
            }
            else {
                Destroy();
                player.FallDown();
            }
        }


        public virtual void Destroy() {
            if (onDamageClip != null) {
                SoundManager.PlaySFXSound(onDamageClip);
            }

            ObjectPool.RemoveObject(gameObject);
        }
    }
}
