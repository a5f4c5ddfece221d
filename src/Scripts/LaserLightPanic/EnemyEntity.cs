/*
 * Drives an enemy that first flies in along a curved tween to endPosition, and only after that
 * moves and shoots each frame. OnEnable resets the clock and the shot delay, Init starts the entry
 * tween, and the tween's completion sets entered, which gates Update. Leaving the map sends the
 * enemy back above the top edge to fly in again. A player hit or a scoring bullet hit runs
 * OnDeath, which spawns effects, may drop a powerup and returns the object to the pool.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class EnemyEntity : Entity {
        [SerializeField]
        private AudioClip damageClip;
        [SerializeField]
        private AudioClip fireClip;

        public float enterSpeed = 400f;
        protected float time;
        public float speed = 400f;
        public Vector3 endPosition;
        public Material endPositionMaterial;

        public GameObject bulletPrefab;
        public float shotsPerSecond;
        private float shootingDelay;
        private float shootingRandomness = 0.25f;
        public GameObject explosionPrefab;
        private bool entered;

        void Start() {
            RandomizeZPos();
        }

        void OnEnable() {
            time = 0f;
            // The first shot comes after a random delay shorter than one period, so enemies
            // spawned together don't fire in step. For example, shotsPerSecond 2 gives a delay of
            // 0 to 0.5 seconds.
            shootingDelay = UnityEngine.Random.Range(0f, 1f / shotsPerSecond);
            entered = false;
        }

        protected void RandomizeZPos() {
            transform.position = transform.position + new Vector3(0, 0, .001f * Random.Range(1f, 1000f));
        }

        /// <summary>
        /// This replaces Entity.Update, so the base map-bounds check does not run here. time keeps
        /// advancing even during the entry tween.
        /// </summary>
        protected override void Update() {
            if (entered) {
                MoveEntity();
                DoShooting();
            }
            time += GameManager.instance.deltaTime;
        }

        private void DoShooting() {
            if (shootingDelay <= 0f) {
                ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(transform.position.x, GetComponent<Collider2D>().bounds.min.y));
                // The rate is jittered by up to 0.25 shots per second. With shotsPerSecond 2, the
                // next gap falls between 1/2.25 ≈ 0.44 and 1/1.75 ≈ 0.57 seconds.
                shootingDelay = 1f / (shotsPerSecond + UnityEngine.Random.Range(-shootingRandomness, shootingRandomness));
                SoundManager.PlaySFXSound(fireClip, 1);
            } else {
                shootingDelay -= GameManager.instance.deltaTime;
            }
        }

        public virtual void Init() {
            DoEnterTween();
        }

        private void DoEnterTween() {
            endPosition.z = transform.position.z;
            float distance = (endPosition - transform.position).magnitude;
            // Both inner control points sit above endPosition at the top of the map, so the curve
            // swings up there and then drops onto the target. The duration is distance divided by
            // enterSpeed: 800 units at 400 takes 2 seconds.
            LTBezierPath path = new LTBezierPath(new Vector3[4] {transform.position,
                                                                 new Vector3(endPosition.x, GameManager.instance.GetMapSize().max.y, endPosition.z),
                                                                 new Vector3(endPosition.x, GameManager.instance.GetMapSize().max.y, endPosition.z),
                                                                 endPosition });
            LeanTween.move(gameObject, path, distance / enterSpeed)
                .setOrientToPath2d(true, Mathf.PI * .5f)
                .setOnComplete(AfterEnter);
        }

        protected void AfterEnter() {
            entered = true;
            time = 0f;
        }

        protected override void OnMapExit() {
            entered = false;
            transform.position = new Vector2(transform.position.x, GameManager.instance.GetMapSize().max.y + 100);
            DoEnterTween();
        }

        protected virtual void OnDeath() {
            // Cancelling without calling onComplete stops a running entry tween, so AfterEnter
            // cannot later mark this object as entered.
            LeanTween.cancel(gameObject, false);
            transform.SetParent(null);
            
            ObjectPool.SpawnGameObject(this.explosionPrefab, transform.position);
            PowerupDrop();
            ResetObject();
            SoundManager.PlaySFXSound(damageClip, 1);
            ObjectPool.RemoveObject(gameObject);
        }

        public override void OnPlayerCollision(GameObject player) {
            GameManager.instance.player.GetComponent<PlayerHealth>().TakeDamage(1);
            OnDeath();
        }

        public override void OnOtherCollision(GameObject other) {
            if (other.GetComponent<Bullet>()) {
                if (other.GetComponent<Bullet>().isFriendly) {
                    // Only hits where the bullet's bottom edge is below the top of the map score a
                    // point and kill the enemy.
                    if (other.GetComponent<Collider2D>().bounds.min.y < GameManager.instance.GetMapSize().max.y) {
                        GameManager.instance.player.GetComponent<PlayerScore>().AddScore(1);
                        OnDeath();
                    }
                }
            }
        }

        private void PowerupDrop() {
            if (GameManager.instance.GetPowerUpDropChance()) {
                ObjectPool.SpawnGameObject(GameManager.instance.powerups[UnityEngine.Random.Range(0, GameManager.instance.powerups.Count)], transform.position);
            }
        }
    }
}
