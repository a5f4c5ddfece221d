/*
 * Moves a projectile each frame along a fixed direction and returns it to the pool when it hits an
 * opposing target or leaves the map. Friendly bullets are used up by objects tagged "Bad" unless
 * indestructable is set, and hostile bullets are used up by the player.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class Bullet : Entity {

        public float speed;
        public Vector3 direction;
        public bool isFriendly;
        public bool indestructable = false;

        protected AnimationLayer animationLayer;

        void Start() {
            animationLayer = GetComponent<AnimationLayer>();
            GAF.Core.GAFBakedMovieClip clip = GetComponentInChildren<GAF.Core.GAFBakedMovieClip>();
            if (clip != null) {
                animationLayer.SetBakedMovieClip(clip);
            }
        }

        public override void MoveEntity() {
            // Normalizing makes speed the distance per second whatever the length of direction.
            // Translate works in the bullet's local axes, so the bullet's rotation affects its
            // path.
            transform.Translate(direction.normalized * speed * GameManager.instance.deltaTime);
        }

        public override void OnOtherCollision(GameObject other) {
            if (isFriendly && other.tag == "Bad") {
                if (!indestructable) {
                    ObjectPool.RemoveObject(gameObject);
                }
            }
        }

        public override void OnPlayerCollision(GameObject player) {
            if (!isFriendly) {
                ObjectPool.RemoveObject(gameObject);
            }
        }

        protected override void OnMapExit() {
            ResetObject();
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
