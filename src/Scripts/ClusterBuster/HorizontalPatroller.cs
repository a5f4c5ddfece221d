/*
 * An enemy that scrolls with the map while swinging left and right around the x position it had
 * when it entered the map. It stops swinging once its death animation starts.
 */
using GAF.Core;
using UnityEngine;

namespace ClusterBuster
{
    public class HorizontalPatroller : Enemy
    {
        [SerializeField]
        private float patrolTime;
        [SerializeField]
        private float movement;
        private bool direction; // false Right, true - left
        [SerializeField]
        private float time;
        private Vector2 startPos;

        private void Awake()
        {
            time = 0.0f;
        }

        public override void OnEnterMap()
        {
            startPos = transform.position;
            time = 0.0f;
        }

        protected override void MoveEntity()
        {
            base.MoveEntity();

            if (deathAnimation)
            {
                return;
            }

            if (direction)
            {
                time -= GameManager.instance.enemyDeltaTime;
                // time bounces between −patrolTime and +patrolTime, reversing direction at each
                // end.
                if (time <= -patrolTime)
                {
                    direction = false;
                }
            }
            else
            {
                time += GameManager.instance.enemyDeltaTime;
                if (time >= patrolTime)
                {
                    direction = true;
                }
            }

            // Maps time onto 0..1, so x sweeps between startPos.x − movement and startPos.x +
            // movement. For example, patrolTime 2 and time 1 give 0.75, which is an offset of +0.5
            // × movement. Time 0 on entry keeps the enemy at startPos.x.
            transform.position = new Vector3(startPos.x + Mathf.Lerp(-movement, movement, (time / (patrolTime * 2.0f)) + 0.5f), transform.position.y);
        }
    }
}
