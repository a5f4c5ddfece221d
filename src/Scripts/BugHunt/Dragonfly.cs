/*
 * Dragonfly or bumblebee that moves in bursts: it flies for 1.5 seconds, then brakes for 1 second.
 * While flying it wanders like the beetle, or heads for the MoveTo target. At the end of each
 * brake it aims at a random point on the map and the cycle restarts.
 */
using UnityEngine;

namespace BugHunt {
    public class Dragonfly : Bug {
        float time = 0f;
        float flyTime = 1.5f;
        float stopTime = 1f;

        protected override void SetRandomGraphic() {
            if (Random.Range(0f, 1f) > .5f) {
                animationName = "dragonfly";
                facing = -1;
            } else {
                animationName = "bumblebee";
                facing = 1;
            }
        }

        public override void MoveEntity() {
            base.MoveEntity();

            time += GameManager.instance.deltaTime;
            if(time < flyTime) {
                if(endPoint == false) {
                    angle += Random.Range(-.5f, .5f) * Mathf.PI/14f;
                }
                else {
                    angle = Mathf.Atan2(endPosition.y - this.transform.position.y, endPosition.x - this.transform.position.x);
                }

                Steer(10f);
            }
            else {
                // Shrinking velocity before Steer adds back 1/10 of the gap makes it hover. With
                // desired speed d, velocity settles near v = 0.09v + 0.1d, so about 11% of
                // moveSpeed.
                velocity *= .1f;

                Steer(10f);

                if(time > flyTime + stopTime) {
                    // Resetting the timer starts the next flight facing the new random point; the
                    // wander jitter then bends the heading from there.
                    time = 0;
                    Vector2 newSpot = new Vector2(Random.Range(GameManager.instance.GetMapSize().min.x, GameManager.instance.GetMapSize().max.x), Random.Range(GameManager.instance.GetMapSize().min.y, GameManager.instance.GetMapSize().max.y));
                    angle = Mathf.Atan2(newSpot.y - this.transform.position.y, newSpot.x - this.transform.position.x);
                }
            }
        }

        public override string ToString() {
            return "Dragonfly";
        }
    }
}
