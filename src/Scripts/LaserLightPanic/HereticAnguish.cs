/*
 * A falling pickup that swaps the player's weapon for a copy of weaponUpgrade whose fire action is
 * HerectictFire. The bullet prefab is kept in a static field so the static fire method can still
 * spawn bullets after this pickup has been pooled. Bullets leave from the top of the shooter's
 * collider, aimed upward with a random sideways tilt.
 */
using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Class that implements HereticPowerUp
    /// </summary>
    public class HereticAnguish : Entity
    {
        //Speed that the power up falls at
        [SerializeField]
        private float fallSpeed;
        [SerializeField]
        private GameObject bullet;
        private static GameObject bulletPrefab;
        [SerializeField]
        private Weapon weaponUpgrade;

        /// <summary>
        /// Only the first instance to wake sets the shared prefab; later instances leave it
        /// unchanged.
        /// </summary>
        void Awake()
        {
            if (bulletPrefab == null)
            {
                bulletPrefab = bullet;
            }
        }

        public override void OnDestroy()
        {
            bullet.GetComponent<AnimationLayer>().OnDestroy();
        }

        #region Public Functions

        //Pretty much a customised move entity, but will put the AOW on screen if not already with a faster move speed
        public override void MoveEntity()
        {
            base.MoveEntity();
            MapSize mapSize = GameManager.instance.GetMapSize();
            if (mapSize.max.y > transform.position.y)
            {
                transform.Translate(0, -fallSpeed * GameManager.instance.deltaTime, 0, Space.World);
            }
            else
            {
                transform.Translate(0, -200 * GameManager.instance.deltaTime, 0, Space.World);
            }
        }

        public override void OnPlayerCollision(GameObject player)
        {
            player.GetComponent<PlayerInput>().weapon = new Weapon(weaponUpgrade);
            player.GetComponent<PlayerInput>().weapon.fireWeapon = HerectictFire;
            player.GetComponent<PlayerInput>().weapon.weaponDisappearCallback = Weapon.DefaultCallback;
            ObjectPool.RemoveObject(gameObject);
        }

        /// <summary>
        /// xDir is drawn from -2 to 2 while y stays 1, so for example xDir 1.5 sends the bullet up
        /// and to the right at a slant steeper than 45 degrees sideways.
        /// </summary>
        private static void HerectictFire(GameObject shooter)
        {
            float xDir = Random.Range(-2f, 2f);
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(shooter.transform.position.x, shooter.GetComponent<Collider2D>().bounds.max.y)).GetComponent<Bullet>().direction =
                new Vector3(xDir, 1);
        }
        #endregion
    }
}
