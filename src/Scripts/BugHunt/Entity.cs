/*
 * Base class for everything that moves on the map. Update calls MoveEntity each frame, and the
 * base MoveEntity only checks whether the entity has left the map. Leaving the map and being
 * collected both drop the entity from GameManager.entities, return it to ObjectPool and clear
 * endPoint, so a reused object starts with no target.
 */
using UnityEngine;

namespace BugHunt {
    public class Entity : MonoBehaviour {
        public Sprite[] spriteArray;
        protected bool endPoint = false;
        protected Vector2 endPosition;

        public virtual void FaceCorrectWay(Vector2 pos) {}

        /// <summary>
        /// Uses a random sprite from spriteArray; subclasses that animate by name override this.
        /// </summary>
        protected virtual void SetRandomGraphic() { GetComponent<SpriteRenderer>().sprite = spriteArray[Random.Range(0, spriteArray.Length)]; }

        /// <summary>
        /// Subclasses steer toward endPosition while endPoint is set.
        /// </summary>
        public virtual void MoveTo(Vector2 position) {
            this.endPosition = position;
            this.endPoint = true;
        }

        public virtual void MoveEntity() {
            // The map bounds are padded by 250 units horizontally and 100 vertically. Example:
            // with map max.x 1000, an exit fires once x passes 1250.
            if(transform.position.x - 250 > GameManager.instance.GetMapSize().max.x || transform.position.x + 250 < GameManager.instance.GetMapSize().min.x || transform.position.y - 100 > GameManager.instance.GetMapSize().max.y || transform.position.y + 100 < GameManager.instance.GetMapSize().min.y)
                OnMapExit();
        }

        protected virtual void Update() {
            MoveEntity();
        }

        protected virtual void OnMapExit() {
            GameManager.instance.entities.Remove(this);
            ObjectPool.RemoveObject(gameObject);
            this.endPoint = false;
        }

        public virtual void OnCollection(GameObject collector) {
            GameManager.instance.entities.Remove(this);
            ObjectPool.RemoveObject(gameObject);
            this.endPoint = false;
        }
    }
}
