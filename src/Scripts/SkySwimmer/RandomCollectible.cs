/*
 * Chooses what a random spawn slot produces: index 0, index 1 or 2 when the matching trophy is
 * active and not used recently, or -1.
 */
using UnityEngine;
using System;

namespace SkySwimmer {
    public class RandomCollectible : RandomSpawn {

        TrophyActivator trophy;

        void OnEnable () {
            trophy = GameManager.instance.GetComponent<TrophyActivator>();
        }

        public override int GetSpawn () {
            int randomValue = UnityEngine.Random.Range(0, 100);
            // Draws 0 to 99. Below 70 gives 0; 70 to 79 gives 1 if trophy2 is active; up to 89
            // gives 2 if trophy3 is active; anything else gives -1. For example, 75 with trophy2
            // inactive falls through to the trophy3 check.
            if (randomValue < 70) {
                return 0;
            } else if (trophy.trophy2Active && randomValue < 80) {
                // If the trophy's since-use counter is 20 or below, it redraws recursively
                // instead.
                if (trophy.timeSinceUseTrophy2 <= 20) { //This can't collide with itself
                    return GetSpawn();
                }
                return 1;
            } else if (trophy.trophy3Active && randomValue < 90) {
                if (trophy.timeSinceUseTrophy3 <= 20) { //This can't collide with itself
                    return GetSpawn();
                }
                return 2;
            }
            return -1;
        }

        public override Color GetGizmoColor () {
            return Color.yellow;
        }
    }
}
