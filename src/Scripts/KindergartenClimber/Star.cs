/*
 * A star pickup: the first player hit plays its sound, flies it to the score's star container over
 * 0.4 seconds, and adds one boost 0.9 seconds later.
 */
using UnityEngine;

namespace KindergartenClimber
{
    //A star for the boost meter: enough of them start the boost
    public class Star : Entity
    {
        [SerializeField] AudioClip onPickupClip;

        bool pickedUp;

        /// <summary>
        /// Pooled stars are enabled again for reuse, so the pickup flag has to be cleared here.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            pickedUp = false;
        }

        public override void OnHit(PlayerController player) {
            if (pickedUp) {
                return;
            }
            pickedUp = true;

            SoundManager.PlaySFXSound(onPickupClip);

            PlayerScore score = player.GetComponent<PlayerScore>();
            CollectibleFlying flying = GetComponent<CollectibleFlying>();
            flying.StartFlying(gameObject, score.starContainer.gameObject, 0.4f);
            LeanTween.delayedCall(0.9f, ()=>{
                score.AddBoost(1);
            });
        }
    }
}
