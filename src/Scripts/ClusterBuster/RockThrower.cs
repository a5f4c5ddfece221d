/*
 * An enemy that throws Bullet objects at the player's current position at shotsPerSecond. Its
 * timing uses enemy time, and it stops throwing once its death animation starts.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class RockThrower : Enemy
    {
        [SerializeField]
        private GameObject bullet;

        [SerializeField]
        private float shotsPerSecond;

        [SerializeField]
        private float bulletSpeed;

        private float shootTimer;

        private void Awake()
        {
            // The first throw comes one full interval after the object is created.
            shootTimer = 1.0f / shotsPerSecond;
        }

        protected override void MoveEntity()
        {
            base.MoveEntity();

            if (deathAnimation)
            {
                return;
            }

            shootTimer -= GameManager.instance.enemyDeltaTime;
            if (shootTimer <= 0.0f)
            {
                animationLayer.Play(animationName + "_throw", false, true);
                // The bullet starts 100 units above the thrower.
                GameObject obj = ObjectPool.SpawnGameObject(bullet, transform.position + new Vector3(0.0f, 100.0f, 0.0f));
                obj.GetComponent<Bullet>().SetDirectionAndSpeed(GameManager.instance.playerInput.transform.position - transform.position, bulletSpeed);
                // Adding the interval keeps any leftover time. At 2 shots per second, a timer at
                // −0.01 becomes 0.49, so the average rate holds.
                shootTimer += 1.0f / shotsPerSecond;
            }
        }
    }
}
