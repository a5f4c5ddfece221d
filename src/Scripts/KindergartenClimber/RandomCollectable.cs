/*
 * Chooses spawn index 1 or 0, or -1 for none; at runningTime 0 each index has a 25% chance, and
 * from 100 on both thresholds sit at 0.5, so -1 almost never comes.
 */
using System;
using UnityEngine;

namespace KindergartenClimber
{
    public class RandomCollectable : RandomSpawn
    {
        TrophyActivator trophy;

        private void OnEnable() {
            trophy = GameManager.instance.GetComponent<TrophyActivator>();
        }

        public override int GetSpawn()
        {
            float randomRange = UnityEngine.Random.Range(0f,1);

            if (randomRange > 0.75f - (Mathf.Min(1, GameManager.instance.runningTime / 100) * 0.25f)) {
                return 1;
            }
            else if (randomRange < 0.25f + (Mathf.Min(1, GameManager.instance.runningTime / 100) * 0.25f)) {
                return 0;
            }
            return -1;
        }
    }
}
