/*
 * Bird enemy that flies left faster than the level scroll, by a random extra speed of 100 to 300
 * picked on each reset.
 */
using UnityEngine;
using GAF.Core;

namespace SkySwimmer
{
    public class Bird : Enemy
    {
        public float extraSpeed = 0;
        public override void ResetEntity()
        {
            extraSpeed = Random.Range(100, 301);
        }

        protected override void MoveEntity()
        {
            transform.Translate(-(GameManager.instance.GetSpeed() + extraSpeed) * GameManager.instance.deltaTime, 0, 0, Space.World);
        }
    }
}
