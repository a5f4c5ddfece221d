/*
 * Maps each of five trophy slots to a gauntlet costume on the player; trophies 2 and 3 also
 * strengthen the first PunchScript found in the scene.
 */
using UnityEngine;

namespace GauntletSmash {
    public class TrophyActivator : AbstractTrophyActivator {

        protected override void ActivateTrophy1() {
            playerCostume.SetCostume("guantlet_brassknuckles", true);
        }

        protected override void ActivateTrophy2() {
            playerCostume.SetCostume("guantlet_meatbeat", true);
            GameObject.FindObjectOfType<PunchScript>().IncreasePunchRadius(1.5f);
        }

        protected override void ActivateTrophy3() {
            playerCostume.SetCostume("gauntlet_sardonyx", true);
            // Trophy 3 combines double damage with a radius increase of 2, larger than trophy 2's
            // 1.5.
            GameObject.FindObjectOfType<PunchScript>().SetDoubleDamage();
            GameObject.FindObjectOfType<PunchScript>().IncreasePunchRadius(2);
        }

        protected override void ActivateTrophy4() {
            playerCostume.SetCostume("guantlet_answer", true);
        }

        protected override void ActivateTrophy5() {
            playerCostume.SetCostume("guantlet_1800s", true);
        }

    }
}
