/*
 * Power-up that, on touching the player, calls TrophyActivator.UseTrophy2, which shakes the camera
 * and kills every active Enemy. It then spawns particles, plays a sound and pickup line, and
 * returns itself to the pool.
 */
using UnityEngine;

namespace SkySwimmer {
    public class MalachitePowerUp : Entity {
        [SerializeField]
        private AudioClip pickupSound;

        [SerializeField]
        private GameObject pickupParticles;
        public override void OnCollisionWithPlayer(GameObject player)
        {
            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy2();
            ObjectPool.SpawnGameObject(pickupParticles, this.transform.position);
            SoundManager.PlaySFXSound(pickupSound);
            GameManager.instance.player.PickupUpLine();
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
