/*
 * A four-life enemy with the same sleep-then-charge movement, also held inside the horizontal map
 * bounds. Friendly bullets whose lower edge is below the map top cost one life, or two if the
 * bullet's name contains Super; each such hit swaps the health sprite and shakes the enemy, and at
 * zero or fewer lives it adds a point and dies. Touching the player deals one damage and kills it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LaserLightPanic {
    public class TankyEnemy : EnemyEntity {
        private float sleepTimer = 0f;
        [SerializeField]
        private int lives = 4;
        private float sleepRandomness = 5f;
        public float totalSleepTime = 10f;
        private float sleepTime;
        private Vector2 attackDirection = Vector2.zero;

        [SerializeField]
        private Sprite[] healthSprites;

        public override void ResetObject() {
            lives = 4;
            // healthSprites is indexed by lives - 1, so index 3 is full health.
            transform.GetComponent<SpriteRenderer>().sprite = healthSprites[3];
            attackDirection = Vector2.zero;
            sleepTimer = 0f;
            sleepTime = totalSleepTime + UnityEngine.Random.Range(-sleepRandomness, sleepRandomness);
        }

        public override void MoveEntity() {
            sleepTimer += GameManager.instance.deltaTime;
            if (sleepTimer >= sleepTime) {
                if (transform.position.y < GameManager.instance.GetMapSize().min.y - 100 ||
                    !GameManager.instance.GetMapSize().IsInsideMap(transform.position, 100)) {
                    sleepTimer = 0;
                    attackDirection = Vector2.zero;
                    OnMapExit();
                } else {
                    if (attackDirection == Vector2.zero) {
                        attackDirection = (GameManager.instance.player.transform.position - transform.position).normalized;
                    }
                    transform.Translate(attackDirection * speed * GameManager.instance.deltaTime);
                }
            }
            
            // After moving, pushes the collider back inside whichever horizontal map edge it
            // crossed, offset by its half-width.
            if(GetComponent<Collider2D>().bounds.max.x > GameManager.instance.GetMapSize().max.x) {
                transform.position = new Vector3(GameManager.instance.GetMapSize().max.x - GetComponent<Collider2D>().bounds.extents.x, transform.position.y);
            } else if (GetComponent<Collider2D>().bounds.min.x < GameManager.instance.GetMapSize().min.x) {
                transform.position = new Vector3(GameManager.instance.GetMapSize().min.x + GetComponent<Collider2D>().bounds.extents.x, transform.position.y);
            }
        }

        public override void OnPlayerCollision(GameObject player) {
            player.GetComponent<PlayerHealth>().TakeDamage(1);
            OnDeath();
        }

        public override void OnOtherCollision(GameObject other) {
            if (other.GetComponent<Bullet>()) {
                if (other.GetComponent<Bullet>().isFriendly) {
                    // Hits only count while the bullet's lower edge is below the map's top.
                    if (other.GetComponent<Collider2D>().bounds.min.y < GameManager.instance.GetMapSize().max.y) {
                        if (other.name.Contains("Super")) {
                            lives -= 2;
                        } else {
                            lives--;
                        }
                        if (lives != 0) {
                            // Max keeps the index at 0 or more; e.g. 4 lives minus one normal hit
                            // shows healthSprites[2].
                            transform.GetComponent<SpriteRenderer>().sprite = healthSprites[Mathf.Max(0, lives - 1)];
                            StartCoroutine(Shake());
                        }
                        // Checked separately from the sprite update, so a Super hit at 1 life,
                        // leaving -1, still scores and kills.
                        if (lives <= 0) {
                            GameManager.instance.player.GetComponent<PlayerScore>().AddScore(1);
                            OnDeath();
                        }
                    }
                }
            }
        }

        IEnumerator Shake() {
            float time = 0.3f;
            while(time > 0) {
                time -= GameManager.instance.deltaTime;
                // The jitter shrinks linearly with the remaining time: at 0.3 s a step can move up
                // to 15 units, falling toward 0.
                transform.Translate(Random.insideUnitCircle * time * 50);
                yield return null;
            }
        }
    }
}
