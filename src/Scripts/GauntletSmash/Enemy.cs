/*
 * Walks a pooled enemy from a map edge toward the middle, takes hits with a short invincibility
 * and knockback, and plays a death animation before returning to the object pool. OnEnable resets
 * state on each reuse, Start sets the walk animation, and Update handles knockback, re-entry from
 * off screen and walking. TakeDamage or a player collision leads to Die, which runs
 * RemoveAfterDeath as a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace GauntletSmash
{
    public class Enemy : MonoBehaviour
    {
        public Vector2 speed = Vector2.zero;
        public int startHealth = 1;
        private int health;
        private bool invincible;
        private int invincibleTime;
        /// <summary>
        /// Counted in Update calls, not seconds, so invincibility lasts 25 frames.
        /// </summary>
        private int invincibleTimeTotal = 25;
        /// <summary>
        /// Reset to 500 on each hit and lowered by 25 per frame, reaching 0 after 20 frames.
        /// </summary>
        private int knockbackSpeed = 500;

        [SerializeField] private AudioClip[] damageClips;

        public GameObject particlePrefab;
        public Vector3 particleOffset;
        public uint particleFrame;


        private AnimationLayer animationLayer;

        private string animationName;

        private bool dying;

        private float deathDelay;

        // Use this for initialization
        protected virtual void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetDefaultAnimation(animationName + "_walk");
            // Random.Range with ints gives -20 to 19 extra x speed; this runs once per object, not
            // on each reuse from the pool.
            speed += Vector2.right * Random.Range(-20, 20);
        }

        private void OnEnable()
        {
            dying = false;
            invincible = false;
            invincibleTime = 0;
            health = startHealth;

            // The animation prefix is the first child's name up to its first underscore; the name
            // must contain one, since IndexOf returns -1 otherwise and Substring throws.
            animationName = transform.GetChild(0).name.Substring(0, transform.GetChild(0).name.IndexOf("_"));

            // On the first enable Start has not fetched the layer yet, so Start sets the default
            // animation instead.
            if (animationLayer != null)
            {
                animationLayer.SetDefaultAnimation(animationName + "_walk");
            }
        }

        public void SetSpeed(Vector2 speed)
        {
            this.speed = speed;
        }

        public Vector2 GetSpeed()
        {
            return speed;
        }

        public void FaceCorrectWay()
        {
            // Flips the sprite to face the middle, then reverses the whole speed vector if its x
            // does not point toward x = 0; Mathf.Sign(0) is 1, so a zero speed on the right side
            // is negated too.
            if (transform.position.x > 0)
            {
                transform.localScale = new Vector2(-1, transform.localScale.y);
            }
            else
            {
                transform.localScale = new Vector2(1, transform.localScale.y);
            }
            if ((transform.position.x > 0 && Mathf.Sign(GetSpeed().x) != -1) || (transform.position.x < 0 && Mathf.Sign(GetSpeed().x) != 1))
            {
                SetSpeed(new Vector2(-GetSpeed().x, -GetSpeed().y));
            }
        }

        public virtual void Die()
        {
            dying = true;
            StartCoroutine(RemoveAfterDeath());
        }

        private IEnumerator RemoveAfterDeath()
        {
            bool particles = false;
            float time = 0.0f;

            // Waits deathDelay of game time before the death animation starts.
            while(time < deathDelay)
            {
                time += GameManager.instance.deltaTime;
                yield return null;
            }

            animationLayer.Play(animationName + "_death", false, false);

            if (name == "EnemySlow")
            {
                animationLayer.GetBakedMovieClip().settings.targetFPS = 18;
            }

            // Keeps waiting while the game is paused; the particle spawns once, at the first frame
            // at or past particleFrame, and a frame number of int.MaxValue is ignored.
            while (animationLayer.IsCurrentAnimationPlaying() || GameManager.instance.IsPaused())
            {
                if (animationLayer.GetBakedMovieClip().currentFrameNumber >= particleFrame && !particles && animationLayer.GetBakedMovieClip().currentFrameNumber != int.MaxValue)
                {
                    ObjectPool.SpawnGameObject(particlePrefab, transform.position + particleOffset);
                    particles = true;
                }
                yield return null;
            }

            // Returns to the pool and detaches from its parent; EnemySlow's frame rate goes back
            // to 12 for its next use.
            ObjectPool.RemoveObject(gameObject);
            transform.SetParent(null);
            if (name == "EnemySlow")
            {
                animationLayer.GetBakedMovieClip().settings.targetFPS = 12;
            }
        }

        public void TakeDamage(int damage = 1, float delay = 0.0f)
        {
            if (!invincible)
            {
                // Hits land only while not invincible; the delay given here is kept for
                // RemoveAfterDeath.
                health -= damage;
                SoundManager.PlaySFXSound(damageClips[UnityEngine.Random.Range(0, damageClips.Length)]);
                invincible = true;
                knockbackSpeed = 500;
                deathDelay = delay;
                if (health <= 0)
                {
                    Die();

                }
            }
        }

        public bool IsDead()
        {
            return dying;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (dying)
            {
                return;
            }
            if (other.tag == "Player")
            {
                // The player's EnemyHit result decides whether contact kills the enemy.
                if (other.GetComponent<PlayerInput>().EnemyHit(this.gameObject))
                {
                    Die();
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            if (invincible)
            {
                invincibleTime++;
                if (invincibleTime >= invincibleTimeTotal)
                {
                    invincible = false;
                    invincibleTime = 0;
                }
                // While invincible the enemy is pushed opposite its walking direction.
                transform.position = new Vector3(transform.position.x - Mathf.Sign(speed.x) * knockbackSpeed * GameManager.instance.deltaTime, transform.position.y, transform.position.z);
                knockbackSpeed = Mathf.Max(0, knockbackSpeed -= 25);
            }
            else if (!dying)
            {
                // Beyond the map edge plus 200 the enemy walks in at 150 units per second; inside,
                // it moves at full speed only until it crosses x = 0 in its travel direction, then
                // stands still.
                if (Mathf.Abs(transform.position.x) > Mathf.Abs(GameManager.instance.GetMapSize().max.x) + 200.0f)
                {
                    transform.Translate(150.0f * Mathf.Sign(speed.x) * GameManager.instance.deltaTime, 0.0f, 0.0f);
                }
                else if (Mathf.Sign(transform.position.x) != Mathf.Sign(speed.x))
                {
                    transform.Translate(speed.x * GameManager.instance.deltaTime,
                   speed.y * GameManager.instance.deltaTime, 0.0f);
                }
            }
        }
    }
}
