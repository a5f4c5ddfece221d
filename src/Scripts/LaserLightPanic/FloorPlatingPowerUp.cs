/*
 * A falling pickup that, when the player touches it, calls UseTrophy3 on the GameManager's
 * TrophyActivator and returns itself to the object pool.
 */
using UnityEngine;

namespace LaserLightPanic
{
    public class FloorPlatingPowerUp : Entity
    {
        //Speed that the power up falls at
        [SerializeField]
        private float fallSpeed;

        #region Public Functions

        public override void OnPlayerCollision(GameObject player)
        {
            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy3();
            ObjectPool.RemoveObject(gameObject);
        }

        public override void MoveEntity()
        {
            base.MoveEntity();
            MapSize mapSize = GameManager.instance.GetMapSize();
            // While above the map's top edge the pickup drops at a fixed 200 times deltaTime so it
            // enters the play area quickly; once inside it falls at fallSpeed instead.
            if (mapSize.max.y > transform.position.y)
            {
                transform.Translate(0, -fallSpeed * GameManager.instance.deltaTime, 0, Space.World);
            }
            else
            {
                transform.Translate(0, -200 * GameManager.instance.deltaTime, 0, Space.World);
            }
        }

        #endregion
    }
}
