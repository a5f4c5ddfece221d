/*
 * Fixed wall at the top or bottom of the map. If placed above y 0, Start snaps it 60 units inside
 * the upper bound; if below, 60 units inside the lower bound. Its empty Update keeps it from
 * scrolling or exiting. Touching it costs one health, and while the player overlaps it, a heading
 * toward the wall is reversed.
 */
using UnityEngine;

namespace SkySwimmer {
    public class MapBoundsEntity : Entity {

        void Start () {
            if (transform.position.y > 0) {
                transform.position = new Vector3(transform.position.x, GameManager.instance.GetMapSize().max.y - 60, transform.position.z);
            }
            if (transform.position.y < 0) {
                transform.position = new Vector3(transform.position.x, GameManager.instance.GetMapSize().min.y + 60, transform.position.z);
            }
        }

        protected override void Update() {

        }

        public override void OnCollisionWithPlayer(GameObject player) {
            player.GetComponent<PlayerHealth>().TakeDamage(1);
            if (player.gameObject.GetComponent<PlayerInput>()) {
                // Mathf.Sign of the wall's y is 1 for the top wall and -1 for the bottom, so the
                // player is turned only when heading into this wall, not when already moving away.
                if (player.gameObject.GetComponent<PlayerInput>().GetDirection() == Mathf.Sign(transform.position.y)) {
                    player.gameObject.GetComponent<PlayerInput>().ChangeDirection();
                }
            }
        }

        public void OnTriggerStay2D(Collider2D collider) {
            if (collider.gameObject.GetComponent<PlayerInput>()) {
                if (collider.gameObject.GetComponent<PlayerInput>().GetDirection() == Mathf.Sign(transform.position.y)) {
                    collider.gameObject.GetComponent<PlayerInput>().ChangeDirection();
                }
            }
        }
    }
}
