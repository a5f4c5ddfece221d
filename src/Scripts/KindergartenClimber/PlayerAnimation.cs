/*
 * Chooses the player's animation each frame from PlayerController state and shows a separate leg
 * overlay clip only while clinging or sliding.
 */
using UnityEngine;

using GAF.Core;

namespace KindergartenClimber
{
    public class PlayerAnimation : MonoBehaviour
    {
        public GameObject kinderLeg;
		AnimationLayer animationLayer;
		PlayerController controller;

		Transform animObject;
		public WhipMeter whipmeter;

		GAFBakedMovieClip legClip;

		bool isClinging;

		Vector2 angleOffset = new Vector2(0, 35);

        void Start()
        {
			animationLayer = GetComponent<AnimationLayer>();
			controller = GetComponent<PlayerController>();
			legClip = kinderLeg.GetComponent<GAFBakedMovieClip>();
        }

        /// <summary>
        /// Hides the current leg before swapping in the new one; Update shows the new one when
        /// needed.
        /// </summary>
        public void SetLeg(GameObject obj) {
            kinderLeg.SetActive(false);
            kinderLeg = obj;
            legClip = obj.GetComponent<GAFBakedMovieClip>();
        }

        void Update()
        {
			if (GameManager.instance.IsPaused())
				return;

			isClinging = false;

			// Checks run in priority order: boost, death, airborne, standing or angled wall, whip
			// shot out, then movement on the wall.
			if (controller.IsBoostActive()) {
				animationLayer.Play("attack");
			}
			else if (controller.IsDead()) {
				animationLayer.Play("damage");
			}
			else if (!controller.IsGrounded()) {
				animationLayer.Play("jump");
			}
			else if (controller.IsStanding() || controller.IsOnAngledWall()) {
				animationLayer.Play("idle");
			}
			else if (controller.whipMeter.WhipActive() && controller.whipMeter.WhipShotOut()) {
				animationLayer.Play("whipup");
			}
			else {
                if (controller.GetMovement().y < 0)
                {
                    // Movement y below 0 means sliding down; the prefix check keeps a running
                    // slide sequence from restarting every frame.
                    if (!animationLayer.GetCurrentSequenceName().StartsWith(animationLayer.GetPrefix() + "slide"))
                    {
                        animationLayer.Play("slideNOLOOP", false);

                        if (legClip)
                            legClip.setSequence(animationLayer.GetPrefix() + "slide_underlay");
                    }
                }
                else
                {

                    // Any cling sequence counts, so cling1 starts only when coming from another
                    // state.
                    if (!animationLayer.GetCurrentSequenceName().StartsWith(animationLayer.GetPrefix() + "cling"))
                        animationLayer.Play("cling1");

                    if (legClip)
                        legClip.setSequence(animationLayer.GetPrefix() + "cling_underlay");
                }

                isClinging = true;
			}

            // Activation changes only when it differs from the state, avoiding a SetActive call
            // every frame.
            if (isClinging && !kinderLeg.activeInHierarchy) {
                kinderLeg.SetActive(true);
            }
            else if (!isClinging && kinderLeg.activeInHierarchy) {
                kinderLeg.SetActive(false);
            } 
        }
    }
}
