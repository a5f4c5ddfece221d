/*
 * A pooled heart pickup that heals the player by one on contact. It then grows and fades out over
 * one second before going back to the pool.
 */
using UnityEngine;
using GAF.Core;

namespace ClusterBuster
{
    public class DroppedHeart : Entity
    {
        [SerializeField]
        private AudioClip pickupClip;

        private bool taken = false;

        /// <summary>
        /// Pooled objects come back with the scale and transparency left by the pickup tween, so
        /// both are restored here.
        /// </summary>
        private void OnEnable()
        {
            taken = false;
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }

        public override void OnPlayerCollision(GameObject player)
        {
            // This stops the heart from healing again while it is still fading and still touching
            // the player.
            if (!taken)
            {
                player.GetComponent<PlayerHealth>().AddHealth(1);
                if(pickupClip != null)
                    SoundManager.PlaySFXSound(pickupClip);
                taken = true;

                LeanTween.scale(gameObject, new Vector3(1.25f, 1.25f, 1.0f), 1.0f).setEaseOutBack();
                LeanTween.alpha(gameObject, 0.0f, 1.0f).setEaseOutQuad().setOnComplete(Remove);
            }
        }

        private void Remove()
        {
            ObjectPool.RemoveObject(gameObject);
        }
    }
}
