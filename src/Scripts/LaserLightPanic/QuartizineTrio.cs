/*
 * A falling pickup that gives the player a copy of weaponUpgrade whose fire action is TrioShot,
 * which fires three bullets in a spread. As with the other weapon pickups, the bullet prefab is
 * held in a static field because the static fire method runs after this pickup is pooled. Movement
 * matches the other pickups: a fast fixed drop above the map's top edge, and fallSpeed inside the
 * map.
 */
using UnityEngine;

namespace LaserLightPanic
{
    public class QuartizineTrio : Entity
    {
        //Speed that the power up falls at
        [SerializeField] private float fallSpeed;
        [SerializeField] private GameObject bullet;
        private static GameObject bulletPrefab;
        [SerializeField] private Weapon weaponUpgrade;

        /// <summary>
        /// The first instance to wake fixes the shared prefab, so every later TrioShot uses that
        /// one.
        /// </summary>
        void Awake()
        {
            if (bulletPrefab == null)
            {
                bulletPrefab = bullet;
            }
        }

        #region Public Functions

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
            player.GetComponent<PlayerInput>().weapon.weaponDisappearCallback = Weapon.DefaultCallback;
            player.GetComponent<PlayerInput>().weapon.fireWeapon = TrioShot;
            ObjectPool.RemoveObject(gameObject);
        }

        /// <summary>
        /// All three bullets start at the top of the shooter's collider; the centre bullet goes
        /// straight up, and the outer bullets start 10 units to either side, tilted by 0.3 sideways
        /// for each unit up.
        /// </summary>
        private static void TrioShot(GameObject shooter)
        {
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(shooter.transform.position.x,
                shooter.GetComponent<Collider2D>().bounds.max.y)).
                GetComponent<Bullet>().direction = Vector3.up ;
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(shooter.transform.position.x + 10,
                shooter.GetComponent<Collider2D>().bounds.max.y)).
                GetComponent<Bullet>().direction = new Vector3(0.3f, 1, 0);
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(shooter.transform.position.x - 10,
                shooter.GetComponent<Collider2D>().bounds.max.y)).
                GetComponent<Bullet>().direction = new Vector3(-0.3f, 1, 0);
        }
        #endregion
    }
}
