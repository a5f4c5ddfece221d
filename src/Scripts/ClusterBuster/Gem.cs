/*
 * A gem pickup that, on player contact, plays a sound and a pickup effect. It flies toward the
 * score's boost bar and credits one gem 0.55 s later.
 */
using UnityEngine;
using GAF.Core;

namespace ClusterBuster
{
    public class Gem : Entity
    {
        [SerializeField]
        private AudioClip pickupClip;

        [SerializeField]
        private GameObject pickupEffect;

        private GAFBakedMovieClip clip;
        private AnimationLayer animLayer;

        private void Start()
        {
            animLayer = GetComponent<AnimationLayer>();
            clip = GetComponentInChildren<GAFBakedMovieClip>();
            animLayer.SetBakedMovieClip(clip);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The clip is null on the first activation because OnEnable runs before Start. On
            // later reuses, the clip starts at a random frame from 0 to 39, so gems do not animate
            // in step.
            if (clip)
            {
                clip.gotoAndPlay((uint)Random.Range(0, 40));
            }
        }

        public override void OnPlayerCollision(GameObject player)
        {
            SoundManager.PlaySFXSound(pickupClip);
            ObjectPool.SpawnGameObject(pickupEffect, transform.position);
            // The credit is delayed through LeanTween rather than given on contact.
            LeanTween.delayedCall(0.55f, ()=>player.GetComponent<PlayerScore>().AddGem(1));
            CollectibleFlying flying = GetComponent<CollectibleFlying>();
            flying.StartFlying(gameObject, player.GetComponent<PlayerScore>().boostBar.gameObject, 0.3f);
        }
    }
}
