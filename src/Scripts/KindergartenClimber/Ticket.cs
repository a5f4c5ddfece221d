using System;
using UnityEngine;

namespace KindergartenClimber
{
    public class Ticket : Entity
    {
        [SerializeField] AudioClip onPickupClip;
        [SerializeField] AudioClip onPickupVoiceOver;

        [SerializeField] GameObject pickupParticleSystem;

        bool pickedUp;

        protected override void OnEnable()
        {
            pickedUp = false;
        }

        public override void OnHit(PlayerController player) {
            // Stops a ticket from counting twice while it is still flying.
            if (pickedUp) {
                return;
            }
            pickedUp = true;

            SoundManager.PlaySFXSound(onPickupClip);

            if (UnityEngine.Random.Range(0f, 1f) > 0.75f) {
                SoundManager.PlaySFXSound(onPickupVoiceOver);
            }

            CollectibleFlying flying = GetComponent<CollectibleFlying>();
            flying.StartFlying(gameObject, player.GetComponent<PlayerScore>().ticketContainer.gameObject, 0.4f);
            // Tickets are added 0.9 s after pickup, after the 0.4 s flight ends.
            LeanTween.delayedCall(0.9f, ()=>{
                player.GetComponent<PlayerScore>().AddTickets(10);
            });
            ObjectPool.SpawnGameObject(pickupParticleSystem, transform.position);
        }
    }
}
