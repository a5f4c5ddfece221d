/*
 * Butterfly bug in pink or orange. It flutters between random spots on the map, picking a new spot
 * every 2.5 seconds or when it gets within 50 units of the current one. It heads straight for the
 * MoveTo target when one is set. It uses softer steering damping than the other bugs for wide,
 * lazy turns.
 */
using UnityEngine;

namespace BugHunt {
    public class Butterfly : Bug {
        float time = 0f;
        Vector2 spot;
        float timePerSpot = 2.5f;
        
        public override void Start() {
            // Starting the timer full makes the first MoveEntity pick a spot right away.
            time = timePerSpot;
            base.Start();
        }

        protected override void SetRandomGraphic() {
            if (Random.Range(0f, 1f) > .5f) {
                animationName = "butterflyPink";
            } else {
                animationName = "butterflyOrange";
            }
            facing = 1;
        }

        public override void MoveEntity() {
            base.MoveEntity();
            if(GameManager.instance.IsPaused())
                return;
            
            if(endPoint == true) {
                angle = Mathf.Atan2(endPosition.y - this.transform.position.y, endPosition.x - this.transform.position.x);
            }
            else {
                time += GameManager.instance.deltaTime;
                if(time >= timePerSpot || Vector2.Distance(spot, transform.position) < 50f) {
                    Vector2 newSpot = spot;
                    // Keeps drawing random map points until one lies at least 200 units from the
                    // previous spot, so every hop is a real move.
                    while(Vector2.Distance(newSpot, spot) < 200f) {
                        newSpot = new Vector2(Random.Range(GameManager.instance.GetMapSize().min.x, GameManager.instance.GetMapSize().max.x), Random.Range(GameManager.instance.GetMapSize().min.y, GameManager.instance.GetMapSize().max.y));
                    }
                    spot = newSpot;

                    time = 0f;
                }
                angle = Mathf.Atan2(spot.y - this.transform.position.y, spot.x - this.transform.position.x);
            }
            AvoidColliders();
            // With damping 25, velocity closes only 4% of its gap per frame, against 10% for
            // damping 10.
            Steer(25f);
        }

        public override string ToString() {
            return "Butterfly";
        }
    }
}
