/*
 * Drives the gauntlet tutorial as a step machine polled through DoStep. It waits for the player to
 * move, pauses, spawns one pooled practice enemy, then waits for that enemy to go inactive.
 */
using UnityEngine;

namespace GauntletSmash {
    public class Tutorial : TutorialController {

        // Vars
        public GameObject player;
        public GameObject tutorialEnemy;
        private GameObject enemy;

        protected override void Init() {
        }

        protected override void DoStep() {
            switch (currentStep) {
                case 0:
                    NextStep();
                    break;
                case 1:
                    // Passes once the player is more than 100 units from x = 0 on either side.
                    if (player.transform.position.x > 100 || player.transform.position.x < -100) NextStep();
                    break;
                case 2:
                    if (timeThisStep > 2) NextStep();
                    break;
                case 3:
                    enemy = ObjectPool.SpawnGameObject(tutorialEnemy, new Vector2(-1500f, -400f));
                    NextStep();
                    break;
                case 4:
                    // Needs both the enemy inactive and at least 5 seconds spent in this step.
                    if (!enemy.activeInHierarchy && timeThisStep > 5) NextStep();
                    break;
                default:
                    break;
            }
        }

    }
}
