/*
 * Applies trophy rewards for this game: each activation sets a costume, and some also grant a
 * boost to health, drawing time, or damage and block.
 */
using UnityEngine;

namespace SwordTraining
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        public PlayerController player;
        protected override void ActivateTrophy1()
        {
            // Adds 50 to maximum health and refills health to the new maximum.
            player.GetComponent<PlayerHealth>().AddHealth(50);
            playerCostume.SetCostume("overallsconnie",true);
        }

        protected override void ActivateTrophy2()
        {
            // Doubles the time allowed per shape through IncreaseTime.
            FindObjectOfType<ShapeController>().IncreaseTime(2);
            playerCostume.SetCostume("lisaconnie", true);
        }

        protected override void ActivateTrophy3()
        {
            // Adds 25 to each non-critical AddDamage hit and takes 10 off every incoming hit
            // before it reaches health.
            player.AddBonusDamage(25);
            player.GetComponent<PlayerHealth>().AddBlock(10);
            playerCostume.SetCostume("stevonnie", true);
        }

        protected override void ActivateTrophy4()
        {
            playerCostume.SetCostume("gemhuntconnie", true);
        }

        protected override void ActivateTrophy5()
        {
            playerCostume.SetCostume("originalconnie", true);
        }

        public override void UseTrophy1()
        {

        }

        public override void UseTrophy2()
        {

        }

        public override void UseTrophy3()
        {

        }
    }
}
