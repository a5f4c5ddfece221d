using UnityEngine;

namespace KindergartenClimber
{
    //Base of everything in the shaft: walls, enemies and pickups. The world scrolls instead of the camera.
    public class Entity : MonoBehaviour
    {
        protected bool entered = false;
        private int enabledFrame = -1;

        protected virtual void OnEnable()
        {
            // Records the enabling frame so the spawner's placement is not scrolled a second time
            // in that frame.
            enabledFrame = Time.frameCount;
        }

        private void OnDisable()
        {
            // Cleared so a pooled object fires OnEnterPlayArea again when reused.
            entered = false;
        }

        public virtual bool CheckSpawnRate()
        {
            return true;
        }

        public virtual void FaceCorrectWay()
        {
        }

        public virtual void OnHit(PlayerController player)
        {
        }

        protected virtual void OnEnterPlayArea()
        {
        }

        protected virtual void OnExitingMap()
        {
            // Skips removal of an object that is already inactive.
            if (gameObject.activeSelf)
                ObjectPool.RemoveObject(gameObject);
        }

        protected virtual void Update()
        {
            // Nothing moves until a manager exists.
            if (GameManager.instance == null)
                return;

            //Placed by the spawner this frame, in this frame's scrolled world
            if (enabledFrame != Time.frameCount)
                transform.position -= new Vector3(0f, GameManager.instance.GetWorldScroll(), 0f);

            MapSize mapSize = GameManager.instance.GetMapSize();
            float extent = GetExtentY();

            // Counts as entered as soon as any part of its vertical extent overlaps the map.
            if (!entered && transform.position.y - extent < mapSize.max.y && transform.position.y + extent > mapSize.min.y)
            {
                OnEnterPlayArea();
                entered = true;
            }

            //The world can scroll back up while the player slides down, so keep what is just below the screen
            if (transform.position.y + extent < mapSize.min.y - (mapSize.max.y - mapSize.min.y) * 1.25f)
            {
                // Example: a map from 0 to 1000 drops the entity once its top edge is below -1250.
                OnExitingMap();
            }
        }

        float GetExtentY()
        {
            Collider2D col = GetComponent<Collider2D>();
            if (col != null && col.enabled)
                return col.bounds.extents.y;
            // Without an enabled collider the entity is treated as a point.
            return 0f;
        }
    }
}
