/*
 * Pickup that grants an unlimited shield, calls UseTrophy2 on the TrophyActivator and returns to
 * the pool.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class ShieldPowerUp : Entity
    {
        public override void OnHit(PlayerController player) {
            FindObjectOfType<TrophyActivator>().UseTrophy2();

            player.ActivateShield(float.MaxValue);

            ObjectPool.RemoveObject(gameObject);
        }
    }
}
