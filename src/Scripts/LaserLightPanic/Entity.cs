/*
 * Base class for moving objects. Each frame, Update moves the entity and, when IsInsideMap with a
 * 350 margin reports it outside, calls OnMapExit, which by default returns the object to the pool.
 * Trigger contacts go to OnPlayerCollision for the "Player" tag and to OnOtherCollision for
 * anything else.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class Entity : MonoBehaviour {

        protected virtual void Update() {
            MoveEntity();

            if (!GameManager.instance.GetMapSize().IsInsideMap(transform.position, 350)) {
                OnMapExit();
            }
        }

        public virtual void MoveEntity() {

        }

        protected virtual void OnMapExit() {
            ObjectPool.RemoveObject(gameObject);
        }

        public virtual void ResetObject() {
        }

        public virtual void OnDestroy() {
        }

        public virtual void OnPlayerCollision(GameObject player) {

        }

        public virtual void OnOtherCollision(GameObject other) {
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            if (collision.tag == "Player") {
                OnPlayerCollision(collision.gameObject);
            } else {
                OnOtherCollision(collision.gameObject);
            }

        }



    }
}
