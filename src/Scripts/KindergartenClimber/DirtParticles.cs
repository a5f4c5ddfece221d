/*
 * Pooled particle burst: Emit fires a given count on demand, and Update returns the object to the
 * pool once the system stops emitting.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class DirtParticles : Entity
    {
        ParticleSystem ps;

        protected override void OnEnable()
        {
            ps = GetComponent<ParticleSystem>();
        }

        public void Emit(int num) {
            ps.Emit(num);
        }

        // Update is called once per frame
        protected override void Update()
        {
            if (!ps.isEmitting) {
                ObjectPool.RemoveObject(gameObject);
            }
        }
    }
}
