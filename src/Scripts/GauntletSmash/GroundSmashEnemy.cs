/*
 * Sets up an enemy that waits off-screen for a random 8 to 20 seconds, then sweeps across the map
 * and back. When it dies, it kills every enemy within 1000 units horizontally. Init must run
 * first: it picks the side and schedules StartMoving, which schedules the single return pass.
 */
using UnityEngine;

namespace GauntletSmash
{
	public class GroundSmashEnemy : Enemy
	{
		private float time;
		private float spawnTime;
		private bool tweenActive;

		public void Init()
		{
			spawnTime = Random.Range(8.0f, 20.0f);
			// Either side with equal odds, 200 units beyond the map edge.
			transform.position = new Vector2(Random.Range(0.0f, 1.0f) > 0.5f ? GameManager.instance.GetMapSize().max.x + 200.0f : GameManager.instance.GetMapSize().min.x - 200.0f, -400.0f);
			gameObject.SetActive(false);
			LeanTween.delayedCall(spawnTime, StartMoving);
		}

		public override void Die ()
		{
			base.Die ();
			foreach(Enemy enemy in FindObjectsOfType(typeof(Enemy)) as Enemy[])
			{
				if(Mathf.Abs(enemy.transform.position.x - transform.position.x) < 1000)
				{
					enemy.Die();
				}
			}
		}

		private void OnTriggerEnter2D(Collider2D other)
		{
		}

		private void StartMoving()
		{
			gameObject.SetActive(true);
			// Negative x counts as the left side, so the enemy crosses to the right in 3 s.
			if(transform.position.x < 0)
			{
				LeanTween.moveX(gameObject, GameManager.instance.GetMapSize().max.x + 200.0f, 3.0f);
			} else
			{
				LeanTween.moveX(gameObject, GameManager.instance.GetMapSize().min.x - 200.0f, 3.0f);
			}
			
			// The return pass starts 5 s after the first one began, which is 2 s after the first
			// finishes.
			LeanTween.delayedCall(5.0f, MoveAgain);
		}

		private void MoveAgain()
		{
			
			if(transform.position.x < 0)
			{
				LeanTween.moveX(gameObject, GameManager.instance.GetMapSize().max.x + 200.0f, 3.0f);
			} else
			{
				LeanTween.moveX(gameObject, GameManager.instance.GetMapSize().min.x - 200.0f, 3.0f);
			}
		}
	}
}
