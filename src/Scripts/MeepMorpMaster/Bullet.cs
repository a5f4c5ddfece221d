/*
 * Moves straight toward its target each unpaused frame, covering speed world units per second of
 * game time. It goes back to the pool when the target is gone or inactive.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    /// <summary>
    /// Angry Peridot's shot: flies to a bad object and zaps it away
    /// </summary>
    public class Bullet : MonoBehaviour
    {
        public float speed = 2000f;

        GameObject target;

        public void SetTargetObject(GameObject target)
        {
            this.target = target;
        }

        void Update()
        {
            if (GameManager.instance.IsPaused())
                return;

            if (target == null || !target.activeInHierarchy)
            {
                ObjectPool.RemoveObject(gameObject);
                return;
            }

            Vector3 toTarget = target.transform.position - transform.position;
            toTarget.z = 0;
            float step = speed * GameManager.instance.deltaTime;
            // When the remaining distance is within this frame's step, it counts as a hit. For
            // example, speed 2000 and a delta of 0.016 give a step of 32 units.
            if (toTarget.magnitude > step)
            {
                transform.position += toTarget.normalized * step;
                return;
            }

            // Hit, unless the object is already zapped, caught or on the ground
            FallingObject obj = target.GetComponent<FallingObject>();
            // An enabled collider marks an object that has not been hit yet. Disabling it keeps a
            // second bullet from zapping the same object.
            if (obj.GetComponent<Collider2D>().enabled)
            {
                obj.SetFallSpeed(0);
                obj.GetComponent<Collider2D>().enabled = false;
                obj.StartCoroutine(obj.HitByGreenItem());
            }
            target = null;
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
