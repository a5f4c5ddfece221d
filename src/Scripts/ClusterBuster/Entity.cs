/*
 * Base class for everything that scrolls down the map. On enable it picks a random sprite and
 * measures its collider. Each frame it moves opposite to the player's vertical movement. It fires
 * OnEnterMap once when it first reaches the map and returns to the pool after leaving it.
 * Subclasses override the move, collision and enter hooks.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class Entity : MonoBehaviour
    {
        public Sprite[] spriteArray;

        protected Vector2 colliderSize;
        protected bool entered = false;

        protected virtual void OnEnable()
        {
            entered = false;
            SetRandomGraphic();
            if (GetComponent<Collider2D>() != null)
            {
                colliderSize = GetComponent<Collider2D>().bounds.extents * 2.0f;
            }
            else
            {
                // Fallback size used by the enter and exit checks when there is no 2D collider.
                colliderSize = new Vector2(100.0f, 100.0f);
            }
        }

        protected virtual void SetRandomGraphic()
        {
            if (spriteArray.Length > 0)
            {
                GetComponent<SpriteRenderer>().sprite = spriteArray[Random.Range(0, spriteArray.Length)];

                Vector2 size = GetComponent<SpriteRenderer>().sprite.bounds.size;
                // The box collider is fitted to 90% of the chosen sprite's size and centred on it.
                gameObject.GetComponent<BoxCollider2D>().size = size * 0.9f;
                gameObject.GetComponent<BoxCollider2D>().offset = new Vector2(0.0f, 0.0f);
            }
        }

        protected virtual void MoveEntity()
        {
            transform.Translate(0, -GameManager.instance.playerInput.GetMovement().y, 0);
        }

        public virtual void OnPlayerCollision(GameObject player)
        { }

        protected void OnMapExit()
        {
            RemoveObject();
        }

        public virtual void RemoveObject()
        {
            ObjectPool.RemoveObject(gameObject);
        }

        public virtual void OnEnterMap()
        {
        }

        protected virtual void Update()
        {
            MoveEntity();

            float maxPos = transform.position.y + colliderSize.y;

            MapSize mapSize = GameManager.instance.GetMapSize();

            if (maxPos > mapSize.min.y && !entered)
            {
                OnEnterMap();
                entered = true;
            }

            // Exit is only checked once entered is set, so an object spawned beyond the map edge
            // is not pooled before it scrolls in. The margin passed is three collider heights.
            if (!GameManager.instance.GetMapSize().IsInsideMap(transform.position, colliderSize.y * 3.0f) && entered)
            {
                OnMapExit();
            }
        }
    }
}
