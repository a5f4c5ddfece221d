/*
 * An enemy that flies in, waits, then charges once at the player in a straight line. Init and
 * FlyIn chain two LeanTween moves at enterSpeed before AfterEnter. MoveEntity counts the sleep,
 * locks a direction toward the player on the first charging frame, and calls OnMapExit once the
 * enemy leaves the map.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class RusherEnemy : EnemyEntity {
        private Vector3 flyInPoint;
        private float sleepTimer = 0f;
        private float sleepRandomness = 5f;
        public float totalSleepTime = 10f;
        private float sleepTime;
        
        private Vector2 attackDirection = Vector2.zero;

        public override void ResetObject() {
            attackDirection = Vector2.zero;
            sleepTimer = 0f;
            // Sleep varies randomly within ±5 s of totalSleepTime, e.g. 10 gives 5 to 15 s.
            sleepTime = totalSleepTime + UnityEngine.Random.Range(-sleepRandomness, sleepRandomness);
        }

        public override void Init() {
            // Jumps to x = ±(max.x + 100), with the sign taken from the current x, keeping y and
            // z.
            transform.position = new Vector3((GameManager.instance.GetMapSize().max.x + 100) * Mathf.Sign(transform.position.x), transform.position.y, transform.position.z);
            flyInPoint = new Vector3(gameObject.transform.position.x, GameManager.instance.GetMapSize().min.y, endPosition.z);
            float distance = (flyInPoint - transform.position).magnitude;
            // Duration is distance / enterSpeed, so each leg moves at the same speed whatever its
            // length.
            LeanTween.move(gameObject, flyInPoint, distance / enterSpeed).setOnComplete(FlyIn);
        }

        private void FlyIn() {
            float distance = (endPosition - transform.position).magnitude;
            LeanTween.move(gameObject, endPosition, distance / enterSpeed).setOnComplete(AfterEnter);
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
                    // The direction is chosen once per charge, so the enemy does not follow the
                    // player afterwards.
                    if (attackDirection == Vector2.zero) {
                        attackDirection = (GameManager.instance.player.transform.position - transform.position).normalized;
                    }
                    transform.Translate(attackDirection * speed * GameManager.instance.deltaTime);
                }
            }
        }
    }
}
