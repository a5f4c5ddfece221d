/*
 * Power-up that, on touching the player, calls TrophyActivator.UseTrophy3 to spawn the mega wave,
 * then spawns particles, plays a pickup line and sound, and returns itself to the pool.
 */
using UnityEngine;

namespace SkySwimmer {
    public class HydrokenesisPowerUp : Entity {

        [SerializeField]
        private AudioClip pickupSound;

        [SerializeField]
        private GameObject pickupParticles;

        public override void OnCollisionWithPlayer(GameObject player)
        {
            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy3();
            ObjectPool.SpawnGameObject(pickupParticles, transform.position);
            GameManager.instance.player.PickupUpLine();
            SoundManager.PlaySFXSound(pickupSound);
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
