/*
 * Flower that lives for 5 seconds of game time and then returns to the pool. Every frame it is
 * active, it sets itself as the steering target of each Bug in GameManager.entities, so a flower
 * that updates later in the frame replaces one set earlier.
 */
using UnityEngine;

namespace BugHunt {
    public class Flower : Entity {
        private float time = 0;
        private int timeAlive = 5;

        protected override void Update() {
            if(time > timeAlive) {
                ObjectPool.RemoveObject(gameObject);
                // Resetting the timer gives a flower reused from the pool its full 5 seconds
                // again.
                time = 0;
            }
            else {
                time += GameManager.instance.deltaTime;
            }

            foreach(Entity entity in GameManager.instance.entities) {
                if(entity is Bug)
                    (entity as Bug).SteerToFlower(this);
            }
        }
    }
}
