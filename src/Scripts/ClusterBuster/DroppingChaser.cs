/*
 * Enemy that, on entering the map, snaps to the top edge and homes on the player for followTime
 * seconds. After that it keeps its last heading until it falls below the map.
 */
using UnityEngine;


namespace ClusterBuster
{
    public class DroppingChaser : Enemy
    {
		#region Variables
		[SerializeField]
		float followTime;
		float followTimer;

		[SerializeField]
		float speed;

		Vector2 direction;
		#endregion
		#region AI Methods

		protected override void MoveEntity()
		{
			base.MoveEntity();
			if(deathAnimation)
			{
				return;
			}
			if (followTimer <= 0)
			{
				// Uses the collider's top edge, so the exit fires only once the whole collider is
				// below the map.
				float yPosBelow = GetComponent<Collider2D>().bounds.max.y;
				if (yPosBelow < GameManager.instance.GetMapSize().min.y && entered)
				{
					OnMapExit();
				}
				transform.Translate(direction.normalized * GameManager.instance.enemyDeltaTime * speed);
			}
			else
			{
				followTimer -= GameManager.instance.enemyDeltaTime;
				// The direction is refreshed each frame while following and freezes once the timer
				// runs out.
				direction = (GameManager.instance.playerInput.transform.position - transform.position);
				transform.Translate(direction.normalized * GameManager.instance.enemyDeltaTime * speed * 2 / 2);
			}
		}

		public override void OnEnterMap()
		{
			followTimer = followTime;
			transform.position = new Vector3(transform.position.x, GameManager.instance.GetMapSize().max.y - colliderSize.y, transform.position.z);
		}
		#endregion
	}
}
