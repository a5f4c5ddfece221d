/*
 * A pickup that, on player contact, plays its sound, starts trophy 3 through the game manager's
 * TrophyActivator and returns itself to the pool.
 */
using UnityEngine;
using GAF.Core;

namespace ClusterBuster
{
    public class CatHandsPowerUp : Entity
    {
        [SerializeField]
        private AudioClip pickupClip;

        public override void OnPlayerCollision(GameObject player)
        {
            SoundManager.PlaySFXSound(pickupClip);

            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy3();
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
