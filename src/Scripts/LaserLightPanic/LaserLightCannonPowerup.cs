/*
 * A falling pickup that gives the player a copy of weaponUpgrade whose fire action spawns the
 * laser cannon bullet and plays the weapon's shoot sound. The prefab and the weapon settings are
 * stored statically on the first Awake, so the static LaserFire keeps working after this pickup
 * returns to the pool. The spawned LaserLightCannon registers itself with PlayerInput when enabled
 * and follows the player on its own.
 */
using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Class used for the Laser Light CannonPower up
    /// </summary>
    public class LaserLightCannonPowerup : Entity
    {
        //Speed that the power up falls at
        [SerializeField]
        private float fallSpeed;
        [SerializeField]
        private GameObject bullet;
        private static GameObject bulletPrefab;
        [SerializeField]
        private Weapon weaponUpgrade;
        private static Weapon weapon;

        /// <summary>
        /// The prefab and the weapon are set together and only once, by the first instance to wake.
        /// </summary>
        void Awake()
        {
            if(bulletPrefab == null)
            {
                bulletPrefab = bullet;
                weapon = weaponUpgrade;
            }
        }

        public override void OnDestroy()
        {
            // The null check skips the teardown when no instance ever woke to set the prefab.
            if(bulletPrefab)
                bulletPrefab.GetComponent<AnimationLayer>().OnDestroy();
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
            PlayerInput input = player.GetComponent<PlayerInput>();
            input.weapon = new Weapon(weaponUpgrade);
            input.weapon.fireWeapon = LaserFire;
            input.weapon.weaponDisappearCallback = Weapon.DefaultCallback;
            ObjectPool.RemoveObject(gameObject);
           
        }

        private static void LaserFire(GameObject shooter)
        {
            // The spawn position is only a starting point; the cannon's MoveEntity places it at
            // the player's x on every frame.
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(0, 0, -15));
            SoundManager.PlaySFXSound(weapon.shootClip);
        }
        #endregion
    }
}
