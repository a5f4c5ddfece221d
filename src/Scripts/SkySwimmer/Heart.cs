/*
 * Pickup that gives the player one health, plays a pickup line and sound, then returns itself to
 * the pool.
 */
using UnityEngine;

namespace SkySwimmer {
    public class Heart : Entity {

        public AudioClip pickupClip;

        public override void OnCollisionWithPlayer(GameObject player) {
            player.GetComponent<PlayerHealth>().AddHealth(1);
            GameManager.instance.player.PickupUpLine();
            SoundManager.PlaySFXSound(pickupClip);
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
