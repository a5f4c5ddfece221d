/*
 * Base behaviour for hostile entities. Player contact either scores a kill while boosting or deals
 * one damage. Either outcome, like a forcefield hit, spawns an explosion and runs a death
 * animation before the enemy returns to the pool. Animations are looked up by the first child's
 * name plus a suffix. While the player boosts, the enemy's baked clip is tinted with a pulsing
 * blue.
 */
using GAF.Core;
using UnityEngine;

namespace ClusterBuster
{
    public class Enemy : Entity
    {
        public GameObject explosionPrefab;
        public GameObject droppedHeart;

        [SerializeField]
        private AudioClip onBoostingDeathClip;
        public AudioClip onNormalDeathClip;


        protected AnimationLayer animationLayer;
        protected string animationName;
        protected bool deathAnimation = false;

        private Color blueColor = new Color(81 / 255.0f, 81 / 255.0f, 1.0f);
        private bool flashBlue = false;
        private float blueTime = 0.0f;


        private void Start()
        {
            // Animation names are built from this name. A child named X gives X_idle and X_death,
            // and for throwers X_throw.
            animationName = transform.GetChild(0).name;
            animationLayer = GetComponent<AnimationLayer>();
            if (animationLayer != null)
            {
                animationLayer.SetDefaultAnimation(animationName + "_idle");
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            entered = false;
            if (animationLayer != null)
            {
                // Restarts the idle loop so that an enemy reused from the pool does not show the
                // death animation it ended on.
                animationLayer.Play(animationName + "_idle", true, true);
            }
        }

        public override void OnPlayerCollision(GameObject player)
        {
            // While the enemy is dying, further contacts neither damage the player nor score
            // again.
            if (deathAnimation)
            {
                return;
            }

            if (player.GetComponent<PlayerInput>().IsBoosting())
            {
                player.GetComponent<PlayerScore>().AddEnemyKill();
                SoundManager.PlaySFXSound(onBoostingDeathClip);
            }
            else
            {
                player.GetComponent<PlayerHealth>().TakeDamage(1);
                player.GetComponent<PlayerInput>().DamageAnimation();
                SoundManager.PlaySFXSound(onNormalDeathClip);
            }
            ObjectPool.SpawnGameObject(explosionPrefab, transform.position);

            StartCoroutine(PlayDeathAnimation());
        }

        public virtual void HitByForcefield(bool muteSound = false)
        {
            if (deathAnimation)
            {
                return;
            }

            if (!muteSound)
            {
                SoundManager.PlaySFXSound(onNormalDeathClip);
            }

            ObjectPool.SpawnGameObject(explosionPrefab, transform.position);

            StartCoroutine(PlayDeathAnimation());
        }

        public void FlashBlue(bool enabled)
        {
            flashBlue = enabled;
        }


        /// <summary>
        /// Slows the baked clip to 12 fps for the death sequence and waits for it to end. It then
        /// restores the previous rate and pools the object. Clearing deathAnimation last lets the
        /// reused instance die again. Without an animation layer, the enemy is pooled on the
        /// coroutine's first step.
        /// </summary>
        System.Collections.IEnumerator PlayDeathAnimation()
        {
            uint startFPS = 24;
            if (animationLayer != null && !deathAnimation)
            {
                deathAnimation = true;
                startFPS = animationLayer.GetBakedMovieClip().settings.targetFPS;
                animationLayer.GetBakedMovieClip().settings.targetFPS = 12;
                animationLayer.Play(animationName + "_death", false, false);
                while (animationLayer.IsCurrentAnimationPlaying())
                {
                    yield return null;
                }
            }
            if (animationLayer != null)
                animationLayer.GetBakedMovieClip().settings.targetFPS = startFPS;
            ObjectPool.RemoveObject(gameObject);
            deathAnimation = false;
        }

        protected override void Update()
        {
            base.Update();

            if (flashBlue)
            {
                blueTime = GameManager.instance.playerInput.GetBlueTime();

                // The flash amount pulses between 0 and 0.4 as the player's blue time advances.
                float flashAmount = 0.4f * Mathf.Abs(Mathf.Sin(blueTime / 4.0f));


                // Once boosting ends, the tint is written one last time at zero, which leaves the
                // clip white, and flashing switches off.
                if (GameManager.instance.playerInput.IsBoosting() == false)
                {
                    FlashBlue(false);
                    flashAmount = 0.0f;
                }

                // Moves each channel from white toward blueColor by flashAmount. At 0.4, red and
                // green become about 1 − 0.68 × 0.4 ≈ 0.73, while blue stays at 1.
                Color flashColor = Color.white + new Color((blueColor.r - 1.0f) * flashAmount, (blueColor.g - 1.0f) * flashAmount, (blueColor.b - 1.0f) * flashAmount, 1.0f);

                if (animationLayer != null)
                    animationLayer.GetBakedMovieClip().setColorAndOffset(flashColor, Vector4.zero);
            }
            else
            {
                // Flashing takes effect on the frame after boosting begins.
                if (GameManager.instance.playerInput.IsBoosting())
                {
                    FlashBlue(true);
                }
            }
        }

        private void OnDestroy()
        {
            explosionPrefab = null;
        }
    }
}
