/*
 * A spawn point that chooses what to spawn from a roll of 0 to 99. Power-ups are offered only
 * while their trophy is active and at least 20 seconds have passed since its last use.
 */
using UnityEngine;
using GAF.Core;

namespace ClusterBuster
{
    public class RandomCollectible : RandomSpawn
    {
        private TrophyActivator trophy;

        private void OnEnable()
        {
            trophy = GameManager.instance.GetComponent<TrophyActivator>();
        }
        /// <summary>
        /// 0 - not spawn anything
        /// 1 - Roadies
        /// 2 - Cat hands
        /// 3 - Heart
        /// -1 - Enemy
        /// </summary>
        /// <returns></returns>
        public override int GetSpawn()
        {
            // Half the rolls spawn nothing. With both trophies active, 50–54 gives Roadies, 55–59
            // cat hands, 60–64 a heart and 65–99 an enemy. An inactive trophy lets its range fall
            // through to the next test. A power-up still inside its 20 s wait rerolls the whole
            // choice.
            int rand = Random.Range(0, 100);

            if (rand < 50)
            {
                return 0;
            }
            else if (trophy.trophy1Active && rand < 55)
            {
                if (trophy.timeSinceUseTrophy1 >= 20.0f)
                    return 1;
                else
                    return GetSpawn();
            }
            else if (trophy.trophy3Active && rand < 60)
            {
                if (trophy.timeSinceUseTrophy3 >= 20.0f)
                    return 2;
                else
                    return GetSpawn();
            }
            else if (rand < 65)
            {
                return 3;
            } else
            {
                return -1;
            }
        }

        public override Color GetGizmoColor()
        {
            return Color.yellow;
        }
    }
}
