/*
 * Ticket pickup that reacts to touching the player by spawning particles, playing a pickup line
 * and sound, and flying toward the score's ticket counter.
 */
using UnityEngine;

namespace SkySwimmer {
    public class CollectibleTicket : Entity {

        [SerializeField]
        private AudioClip pickupSound;

        [SerializeField]
        private GameObject pickupParticles;

        public override void OnCollisionWithPlayer(GameObject player)
        {
            // Credits 10 tickets 0.9 seconds after pickup, not at once; the object is not removed
            // here but handed to CollectibleFlying.
            LeanTween.delayedCall(0.9f, () => player.GetComponent<PlayerScore>().AddTickets(10));
            ObjectPool.SpawnGameObject(pickupParticles, transform.position);
            GameManager.instance.player.PickupUpLine();
            SoundManager.PlaySFXSound(pickupSound);
            CollectibleFlying flying = GetComponent<CollectibleFlying>();
            flying.StartFlying(gameObject, player.GetComponent<PlayerScore>().ticketContainer.gameObject);
        }
    }
}
