/*
 * Base behaviour for scrolling map objects. Each unpaused frame it moves the object left. Once the
 * object's x is more than 400 units left of the map's minimum, OnExitingMap returns it to the
 * object pool.
 */
using UnityEngine;

namespace SkySwimmer {
    public class Entity : MonoBehaviour {

        protected virtual void MoveEntity() {
            transform.Translate(-GameManager.instance.GetSpeed() * GameManager.instance.deltaTime, 0, 0, Space.World);
        }

        public virtual void OnCollisionWithPlayer(GameObject player) {
        }

        public virtual void OnExitingMap() {
            ObjectPool.RemoveObject(gameObject);
        }

        public virtual void OnDeath() {
            ObjectPool.RemoveObject(gameObject);
        }

        protected virtual void Update() {
            if (!GameManager.instance.IsPaused()) {
                if (GetComponent<Collider2D>())
                {
                    // While the collider is still right of the map's right edge, the object moves
                    // at a fixed 200 units per second regardless of map speed, so it approaches
                    // even while GetSpeed returns 0. Once inside, it moves at map speed.
                    if (GetComponent<Collider2D>().bounds.min.x <= GameManager.instance.GetMapSize().max.x) {
                        MoveEntity();
                    } else {
                        transform.Translate(-200f * GameManager.instance.deltaTime, 0, 0, Space.World);
                    }
                }
                else
                {
                    transform.Translate(-200f * GameManager.instance.deltaTime, 0, 0, Space.World);
                }
            }
            // This exit check runs even while the game is paused.
            if (transform.position.x +400 < GameManager.instance.GetMapSize().min.x)
            {
                OnExitingMap();
            }
        }

        public virtual void ResetEntity() {
        }
    }
}
