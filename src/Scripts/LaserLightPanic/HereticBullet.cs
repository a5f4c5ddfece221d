using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Class that implements Heretic Bullets
    /// </summary>
    public class HereticBullet : Bullet
    {
        #region Public Functions

        /// <summary>
        /// Overriden move entity that checks backwards and invert direction
        /// </summary>
        public override void MoveEntity()
        {
            base.MoveEntity();
            // Bounces off the left and right map edges by flipping the x direction.
            if (transform.position.x >= GameManager.instance.GetMapSize().max.x || transform.position.x <= GameManager.instance.GetMapSize().min.x)
            {
                direction = new Vector3(-direction.x, direction.y);
            }
        }

        public override void OnOtherCollision(GameObject other)
        {
            // A friendly bullet hitting a "Bad" object reverses its x direction; nothing is
            // removed in this override.
            if (isFriendly == true && other.tag == "Bad")
            {
                direction = new Vector3(direction.x * -1, direction.y);
            }
        }

        #endregion
    }
}
