/*
 * Blocks hostile bullets: a non-friendly Bullet entering this trigger is pooled, the plate hides
 * itself, and the parent plating's blocked sound plays.
 */
using UnityEngine;

namespace LaserLightPanic
{
	public class FloorPlate : MonoBehaviour
	{
		[SerializeField] private FloorPlating powerupParent;

		private void OnTriggerEnter2D(Collider2D col)
		{
			var bullet = col.GetComponent<Bullet>();
			if (bullet != null && bullet.isFriendly == false)
			{
				ObjectPool.RemoveObject(bullet.gameObject);
				gameObject.SetActive(false);
				SoundManager.PlaySFXSound(powerupParent.blockedClip);
			}
		}
	}
}
