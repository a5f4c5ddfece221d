/*
 * Moves sideways at speed, going right first and reversing whenever cos(1.5 × time) changes sign:
 * first after about 1.05 seconds, then every 2.09 seconds.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class SingleMoveEnemy : EnemyEntity {
        
        private int direction;

        public override void MoveEntity() {
            direction = (int)Mathf.Sign(Mathf.Cos(1.5f * time));
            transform.position = transform.position + new Vector3(speed * direction * GameManager.instance.deltaTime, 0);
        }
    }
}
