/*
 * Maps each of five trophies to a bonus: longer boosts, a shield that lasts until used, a second
 * chance, or one of two costumes whose extra asset becomes the player's leg animation.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        public PlayerController player;

        protected override void ActivateTrophy1()
        {
            player.IncreaseBoostDuration();
        }

        protected override void ActivateTrophy2()
        {
            player.ActivateShield(float.MaxValue);
        }

        protected override void ActivateTrophy3()
        {
            GameManager.instance.ActivateSecondChance();
        }

        protected override void ActivateTrophy4()
        {
            // The leg asset is read from the costume data after the costume is set.
            playerCostume.SetCostume("kinder_smokey", true);
            player.GetComponent<PlayerAnimation>().SetLeg(playerCostume.GetCostumeData().extraAsset);
        }

        protected override void ActivateTrophy5()
        {
            playerCostume.SetCostume("kinder_puma", true);
            player.GetComponent<PlayerAnimation>().SetLeg(playerCostume.GetCostumeData().extraAsset);
        }
    }
}
