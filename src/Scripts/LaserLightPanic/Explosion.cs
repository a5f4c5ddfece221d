/*
 * Plays one of four randomly chosen explosion animations, with suffix 1 to 4, and returns the
 * object to the pool once that animation stops playing.
 */
using UnityEngine;

namespace LaserLightPanic {
    public class Explosion : MonoBehaviour {
        private AnimationLayer animationLayer;

        [SerializeField]
        private string animationPrefix;

        /// <summary>
        /// On the first enable animationLayer is still null, so Start plays the animation instead.
        /// Later enables rewind the clip and pick a new variant.
        /// </summary>
        private void OnEnable() {
            if (animationLayer != null) {
                animationLayer.GetBakedMovieClip().gotoAndStop(1);
                animationLayer.Play(animationPrefix + "_0" + Random.Range(1, 5), false, false);
            }
        }

        void Start() {
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.Play(animationPrefix + "_0" + Random.Range(1, 5), false, false);
        }

        void Update() {
            if (!animationLayer.IsCurrentAnimationPlaying()) {
                ObjectPool.RemoveObject(gameObject);
            }
        }
    }
}
