/*
 * Returns this particle object to the object pool once its particle system has no live particles.
 */
using UnityEngine;

namespace GauntletSmash
{
	public class EnemyParticles : MonoBehaviour 
	{
		private ParticleSystem ps;

		void Awake()
		{
			ps = GetComponent<ParticleSystem>();
		}

		void Update()
		{
			if(ps.particleCount == 0)
			{
				ObjectPool.RemoveObject(gameObject);
			}
		}
	}
}
