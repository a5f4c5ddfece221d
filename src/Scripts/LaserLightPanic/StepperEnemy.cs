/*
 * Moves an enemy in discrete steps through a repeating seven-entry pattern of left, right and down
 * moves, pausing for delayTime between steps. Each step lasts until moved reaches stepSize; then
 * the delay counts down and the index advances, wrapping back to the start. Within 300 units of
 * the map bottom the enemy moves down instead of following the pattern. It also keeps its collider
 * inside the map horizontally.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class StepperEnemy : EnemyEntity {
        private enum movement { down, left, right};
        private readonly movement[] pattern = { movement.left, movement.right, movement.right, movement.down, movement.right, movement.left, movement.left };

        private int movementIndex;
        private float moved;
        [SerializeField]
        private float stepSize;
        [SerializeField]
        private float delayTime;
        private float delayTimer;

        void Awake() {
            delayTimer = delayTime;
        }

        public override void ResetObject() {
            movementIndex = 0;
            delayTimer = delayTime;
        }

        public override void MoveEntity() {
            // A step can overshoot by up to one frame's motion. With stepSize 100, speed 400 and
            // 0.1-second frames, moved goes 40, 80, 120, so the step covers 120 units.
            if (moved >= stepSize) {
                if (delayTimer <= 0) {
                    movementIndex++;
                    moved = 0;
                    delayTimer = delayTime;
                    if (movementIndex == pattern.Length) {
                        movementIndex = 0;
                    }
                }
                else {
                    delayTimer -= GameManager.instance.deltaTime;
                }
            } else {
                moved += speed * GameManager.instance.deltaTime;

                if (transform.position.y < GameManager.instance.GetMapSize().min.y + 300) {
                    transform.Translate(0, -speed * GameManager.instance.deltaTime, 0);
                } else {
                    switch (pattern[movementIndex]) {
                        case movement.down:
                            transform.Translate(0, -speed * GameManager.instance.deltaTime, 0);
                            break;
                        case movement.left:
                            transform.Translate(-speed * GameManager.instance.deltaTime, 0, 0);
                            break;
                        case movement.right:
                            transform.Translate(speed * GameManager.instance.deltaTime, 0, 0);
                            break;
                    }
                }

                // This check runs only while stepping, so an enemy that is waiting between steps
                // never reaches OnMapExit here.
                if (transform.position.y < GameManager.instance.GetMapSize().min.y - 100 || !GameManager.instance.GetMapSize().IsInsideMap(transform.position, 100)) {
                    OnMapExit();
                }
            }

            // Clamping runs every frame, including during delays. It sets the position half the
            // collider's width inside whichever side edge was crossed.
            if (GetComponent<Collider2D>().bounds.max.x > GameManager.instance.GetMapSize().max.x) {
                transform.position = new Vector3(GameManager.instance.GetMapSize().max.x - GetComponent<Collider2D>().bounds.extents.x, transform.position.y);
            } else if (GetComponent<Collider2D>().bounds.min.x < GameManager.instance.GetMapSize().min.x) {
                transform.position = new Vector3(GameManager.instance.GetMapSize().min.x + GetComponent<Collider2D>().bounds.extents.x, transform.position.y);
            }
        }
    }
}
