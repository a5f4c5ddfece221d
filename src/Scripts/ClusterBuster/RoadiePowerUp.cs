/*
 * A pickup that, on player contact, plays its sound, starts trophy 1 through the game manager's
 * TrophyActivator and returns itself to the pool.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class RoadiePowerUp : Entity
    {
        [SerializeField]
        private AudioClip pickupClip;

        public override void OnPlayerCollision(GameObject player)
        {
            SoundManager.PlaySFXSound(pickupClip);

            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy1();
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
