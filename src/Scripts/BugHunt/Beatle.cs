/*
 * Beetle bug that plays either the rhinobeetle or the ladybug animation. It wanders by nudging its
 * heading randomly each frame, or heads straight at the MoveTo target when one is set, then uses
 * Bug.Steer to move.
 */
using UnityEngine;

namespace BugHunt {
    public class Beatle : Bug {
        protected override void SetRandomGraphic() {
            if (Random.Range(0f, 1f) > .5f) {
                animationName = "rhinobeetle";
            } else {
                animationName = "ladybug";
            }
            // Bug.FaceCorrectWay uses facing as the sprite's x scale.
            facing = -1;
        }

        public override void MoveEntity() {
            base.MoveEntity();

            if(endPoint == false) {
                // Jitter of at most ±π/28 radians per frame gives a meandering walk.
                angle += Random.Range(-.5f, .5f) * Mathf.PI/14f;
            }
            else {
                angle = Mathf.Atan2(endPosition.y - this.transform.position.y, endPosition.x - this.transform.position.x);
            }

            Steer(10f);
        }

        public override string ToString() {
            return "Beatle";
        }
    }
}
