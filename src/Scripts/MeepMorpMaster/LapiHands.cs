/*
 * A power-up effect that plays an intro and then loops, and turns off its own object once the
 * outro has finished. While it is active, any Bad-tagged object entering its trigger is passed to
 * FallingObject.HitByLapis and a catch sound plays.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    public class LapiHands : MonoBehaviour
    {
        public ParticleSystem lapiParticles;

        [SerializeField]
        AudioClip catchObjectClip;

        AnimationLayer animationLayer;
        void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetDefaultAnimation("mm_lapispowerup_loop");
            animationLayer.Play("mm_lapispowerup_intro", false, true);
        }

        /// <summary>
        /// On the first enable animationLayer is still null, because OnEnable runs before Start, so
        /// Start plays the intro then; later enables replay it here.
        /// </summary>
        void OnEnable()
        {
            if (animationLayer != null)
                animationLayer.Play("mm_lapispowerup_intro", false, true);
        }

        public void PlayOutro()
        {
            lapiParticles.gameObject.SetActive(true);
            animationLayer.Play("mm_lapispowerup_end", false, true);
        }

        void Update()
        {
            if(animationLayer.GetCurrentSequenceName().Equals("mm_lapispowerup_end") && !animationLayer.IsCurrentAnimationPlaying())
            {
                gameObject.SetActive(false);
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if(other.tag == "Bad")
            {
                other.gameObject.GetComponent<FallingObject>().HitByLapis();
                SoundManager.PlaySFXSound(catchObjectClip, 1f);
            }
        }

    }
}
