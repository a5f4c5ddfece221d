/*
 * A projectile enemy that moves in a fixed direction on top of the shared downward scroll. It
 * hurts the player unless they are boosting. It returns to the object pool on any player contact,
 * on a forcefield hit, or when it leaves the play area.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class Bullet : Enemy
    {
        protected Vector2 direction;
        protected float speed;

        protected override void MoveEntity()
        {
            base.MoveEntity();
            // The movement is scaled by enemyDeltaTime, so a bullet stops while the game is paused
            // and moves at half speed during slow motion.
            transform.Translate(direction * speed * GameManager.instance.enemyDeltaTime);
        }

        public void SetDirectionAndSpeed(Vector2 direction, float speed)
        {
            // Normalising keeps speed in units per second, however far away the aim point is.
            this.direction = direction.normalized;
            this.speed = speed;
        }

        /// <summary>
        /// Unlike the base Enemy, a bullet spawns no explosion and plays no death animation. A
        /// boosting player simply absorbs it.
        /// </summary>
        public override void OnPlayerCollision(GameObject player)
        {
            if (player.GetComponent<PlayerInput>().IsBoosting())
            {
            }
            else
            {
                player.GetComponent<PlayerHealth>().TakeDamage(1);
                player.GetComponent<PlayerInput>().DamageAnimation();
            }
            ObjectPool.RemoveObject(gameObject);
        }

        public override void HitByForcefield(bool muteSound = false)
        {
            ObjectPool.RemoveObject(gameObject);
        }

        protected override void Update()
        {
            MoveEntity();
            // This replaces Enemy and Entity Update entirely, so flashing and enter/exit tracking
            // never run here. Vertically, the whole collider must be past the top or bottom
            // constant. Sideways, one edge crossing ±mapSizeX/2 is enough.
            if (
                GetComponent<Collider2D>().bounds.min.y > ScreenConstants.TOP_PORTRAIT ||
                GetComponent<Collider2D>().bounds.min.x < -GameManager.instance.mapSizeX / 2 || GetComponent<Collider2D>().bounds.max.x > GameManager.instance.mapSizeX / 2 ||
                GetComponent<Collider2D>().bounds.max.y < ScreenConstants.BOTTOM_PORTRAIT)
            {
                OnMapExit();
            }
        }
    }
}
