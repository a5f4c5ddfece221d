using UnityEngine;

namespace LaserLightPanic
{
    public class AxesPowerUp : Entity
    {

        //Speed that the power up falls at
        [SerializeField]
        private float fallSpeed;

        #region Public Functions

        public override void OnPlayerCollision(GameObject player)
        {
            // Grants the trophy 2 effect rather than a weapon, then returns itself to the pool.
            GameManager.instance.GetComponent<TrophyActivator>().UseTrophy2();
            ObjectPool.RemoveObject(gameObject);
        }

        //Pretty much a customised move entity, but will put the AOW on screen if not already with a faster move speed
        public override void MoveEntity()
        {
            base.MoveEntity();
            MapSize mapSize = GameManager.instance.GetMapSize();
            // Below the map's top edge it falls at fallSpeed; above it, it drops at 200 per second
            // to reach the screen quickly.
            if(mapSize.max.y > transform.position.y)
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
