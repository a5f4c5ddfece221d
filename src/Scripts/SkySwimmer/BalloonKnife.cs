/*
 * Enemy variant whose MoveEntity override only calls the base movement, so it moves like any other
 * Enemy.
 */
using UnityEngine;
using GAF.Core;

namespace SkySwimmer
{
    public class BalloonKnife : Enemy
    {
        [SerializeField] private float speed;
        [SerializeField] private float rotationFrom;
        [SerializeField] private float rotationTo;

        private float time;

        private bool directionForward = true;

        protected override void MoveEntity()
        {
            base.MoveEntity();
        }
    }
}
