/*
 * Passive entity whose facing step does nothing, so the facing calls on start and on entering the
 * play area keep its placed orientation.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class Moss : Entity
    {
        public Sprite normalSprite;
        public Sprite onWallSprite;

        void Start()
        {
            FaceCorrectWay();
        }

        protected override void OnEnterPlayArea() {
            base.OnEnterPlayArea();

            FaceCorrectWay();
        }

        public override void FaceCorrectWay() {
            // do nothing
        }
    }
}
