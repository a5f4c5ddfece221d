/*
 * Turns a press-and-hold into a dash punch. Holding charges an oscillating range meter. Releasing
 * dashes the player toward the touched side and places the PunchScript at the end point. Update
 * notices when the dash tween ends, triggers the punch and sends the player back to x = 0. The
 * moving flag ties these steps together: it blocks new presses while a dash runs and tells
 * PlayReadyLine when to voice the hit. GameManager can disable punching between waves, and
 * EnemyHit cancels a dash when the player is struck.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

namespace GauntletSmash
{
    public class PlayerInput : InputController
    {
        [SerializeField]
        private AudioClip[] lightPunchLine = null;
        [SerializeField]
        private AudioClip[] mediumPunchLine = null;
        [SerializeField]
        private AudioClip[] hardPunchLine = null;
        [SerializeField]
        private AudioClip[] readyLine = null;
        [SerializeField]
        private AudioClip strongReadyLine = null;
        public RectTransform rangeMeterLeft;
        public RectTransform rangeMeterRight;
        public RectTransform shilouetteLeft;
        public RectTransform shilouetteRight;
        /// <summary>
        /// Sign of the charge clock's change; it flips at each end of the oscillation.
        /// </summary>
        private int direction = 1;
        private bool holdingDisabled = false;
        public PunchScript punchObject;
        [SerializeField]
        private int maxRange = 800;
        [SerializeField]
        private float tweenDuration = 1.5f;
        [SerializeField]
        private float moveSpeed = 1500.0f;
        private bool holding;
        private float range;
        /// <summary>
        /// 1 when the touch was right of x = 0, otherwise -1.
        /// </summary>
        public int punchDirection;
        /// <summary>
        /// Charge clock, bounced between 0.25 and tweenDuration while the touch is held.
        /// </summary>
        private float tweenTime = 0.0f;
        private bool moving = false;
        private float moveDuration;
        private float targetX;
        private bool linear = false;
        private AnimationLayer animationLayer;
        private GafAfterImage afterImage;

        // Use this for initialization
        private void Awake()
        {
            holdingDisabled = false;
        }

		private void Start()
		{
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetDefaultAnimation("idle");
            afterImage = GetComponentInChildren<GafAfterImage>();
		}

        public void DisablePunching()
        {
            // Clearing holding stops a charge in progress; after EnablePunching a new touch is
            // needed.
            holding = false;
            holdingDisabled = true;
        }

        public void EnablePunching()
        {
            holdingDisabled = false;
        }

        public void IncreaseRange()
        {
			// Each upgrade adds 300 units and widens both silhouettes to the new maximum.
			maxRange += 300;
            shilouetteLeft.sizeDelta = new Vector2(maxRange,shilouetteLeft.sizeDelta.y);
            shilouetteRight.sizeDelta = new Vector2(maxRange,shilouetteRight.sizeDelta.y);
        }

        public void UseLinear()
        {
            linear = true;
        }

        protected override void OnTouchAnywhereBegan(TouchInfo info)
        {
			// Presses during a dash are ignored.
			if (moving)
			{
				return;
			}
            holding = true;
            if (info.position.x > 0.0f)
            {
                punchDirection = 1;
            }
            else
            {
                punchDirection = -1;
            }
			// Flips the sprite to face the punch side.
			transform.localScale = new Vector3(punchDirection * -1.0f, 1,1);
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            if (!holding)
                return;
            holding = false;
            // A release with almost no charge only resets the meter.
            if (range > 5.0f)
            {
                moving = true;
            // Example: from x = 0 with range 800 to the right, targetX is 850 and moveDuration is
            // (850 - 100) / 1500 = 0.5 s.
            targetX = transform.position.x + (range+50) * punchDirection;
            moveDuration = (Mathf.Abs(targetX) - 100.0f) / moveSpeed;
                afterImage.StartSpawning();
                float rodAdjust = 0;
                if(animationLayer.GetPrefix() == "gauntlet_sardonyx_")
                {
                    rodAdjust = 250;
                }
            // The player stops short of the target: 850 - 100 - 200 gives 550, or 300 with the
            // "gauntlet_sardonyx_" prefix. Max keeps it from crossing 0 to the other side.
            float referenceX = Mathf.Max(0,Mathf.Abs(targetX) - 100.0f - 200 - rodAdjust) * Mathf.Sign(targetX);
            
            LeanTween.moveX(gameObject, referenceX, moveDuration);
                punchObject.transform.position = new Vector2(targetX, transform.position.y);
                punchObject.SetTarget(targetX);

                StartCoroutine(PlayReadyLine(moveDuration));

                // Long dashes delay the attack animation so it starts 0.36 s before arrival.
                if(moveDuration > 0.36f)
                {
                    animationLayer.DelayedPlay("attack", moveDuration - 0.36f, false);
                }
                else
                {
                    // Short dashes instead skip ahead in the attack clip: a 0.216 s dash gives 31
                    // - 3 = frame 28, and frame 23 with that prefix.
                    int start = 31 - Mathf.RoundToInt((5.0f * moveDuration / 0.36f));
                    if(animationLayer.GetPrefix() == "gauntlet_sardonyx_")
                    {
                        start -= 5;
                    }
                    animationLayer.Play("attack", false);
                    animationLayer.StartAtFrame((uint)start);
                }
            }
            // Both meters reset whether or not a dash started.
            range = 0.0f;
            tweenTime = 0.0f;
            rangeMeterLeft.sizeDelta = new Vector2(0, rangeMeterLeft.sizeDelta.y);
            rangeMeterRight.sizeDelta = new Vector2(0, rangeMeterRight.sizeDelta.y);
        }

        public IEnumerator PlayReadyLine(float moveDuration)
        {
            // Ratio of this dash's time to a full-range dash's time. With maxRange 800 and
            // moveSpeed 1500 a full dash takes about 0.533 s, so a 0.5 s dash (ratio about 0.94)
            // gets the strong ready line.
            if(moveDuration / (maxRange / moveSpeed) > 0.9f)
            {
                SoundManager.PlaySFXSound(strongReadyLine,volume:0.33f);
            }
            else
            {
                SoundManager.PlaySFXSound(readyLine.SelectRandom(),volume:0.33f);
            }
            // Waits for the dash to end, which Update or EnemyHit signals by clearing moving.
            while (moving)
                yield return null;
            // A ratio above 0.9 plays a hard line, above 0.65 a medium line, and otherwise a light
            // line.
            float multiplier = moveDuration / (maxRange / moveSpeed);
            if (multiplier > 0.9f)
            {
                SoundManager.PlaySFXSound(hardPunchLine.SelectRandom(),volume:0.33f);
            }
            else if (multiplier > 0.65f)
            {
                SoundManager.PlaySFXSound(mediumPunchLine.SelectRandom(),volume:0.33f);
            }
            else
            {
                SoundManager.PlaySFXSound(lightPunchLine.SelectRandom(),volume:0.33f);
            }
        }

        // Update is called once per frame
        private void Update()
        {
            if (GameManager.instance.IsPaused())
                return;
            if(!holdingDisabled)
            ProcessTouches();

            if (holding && !holdingDisabled)
            {       
                // The charge ping-pongs: it rises to tweenDuration, falls back to 0.25 and rises
                // again, so holding too long loses range.
                if (tweenTime >= tweenDuration)
                {
                    direction = -1;
                }
                if (tweenTime <= 0.25f)
                {
                    direction = 1;
                }
                // Uses the manager's scaled time, so slow motion slows charging.
                tweenTime += GameManager.instance.deltaTime*direction;
                if (linear)
                {
                    // Min clamps the last frame's overshoot past tweenDuration.
                    range = LinearTween(Mathf.Min(tweenTime, tweenDuration), tweenDuration, maxRange);
                }
                else
                {
                    // Cubic curve: with tweenDuration 1.5 and maxRange 800, half the time (0.75 s)
                    // gives only 800 × 0.125 = 100.
                    range = CubicTween(Mathf.Min(tweenTime, tweenDuration), tweenDuration, maxRange);
                }
                if (punchDirection < 0)
                {
                    rangeMeterLeft.sizeDelta = new Vector2(range, rangeMeterLeft.sizeDelta.y);
                }
                else
                {
                    rangeMeterRight.sizeDelta = new Vector2(range, rangeMeterRight.sizeDelta.y);
                }
            }
            // The dash tween has finished. The player returns home after a 0.2 s pause, taking as
            // long as the dash took, and the punch lands at the target.
            if (moving && !LeanTween.isTweening(gameObject))
            {
                LeanTween.cancel(gameObject);
                LeanTween.moveX(gameObject, 0.0f, moveDuration).setDelay(0.2f);
                punchObject.Punch();
                moving = false;
                afterImage.StopSpawning();
                GetComponent<Collider2D>().enabled = false;
                GetComponent<Collider2D>().enabled = true;
            }

        }

        private float CubicTween(float time, float duration, float target, float startVal = 0.0f)
        {
            time /= duration;
            return target * time * time * time + startVal;
        }

        private float LinearTween(float time, float duration, float target, float startVal = 0.0f)
        {
            time /= duration;
            return target * time + startVal;
        }

        public bool EnemyHit(GameObject enemy)
        {
            // While mid-dash, the hit is ignored if the punch zone already covers this enemy, so
            // an enemy being punched cannot hurt the player first.
            if (punchObject.IsThisEnemyGettingKilled(enemy))
            {
                if (transform.position.x != 0.0f)
                    return false;
            }
            GetComponent<PlayerHealth>().TakeDamage(1);
            animationLayer.Play("damage", false);
            // Cancels a pending attack animation queued by DelayedPlay.
            animationLayer.CancelLastDelayedPlay();
            Camera.main.GetComponent<ScreenShake>().StartShake(2 * Random.insideUnitCircle, 1.0f);
            moving = false;
            LeanTween.cancel(gameObject);
            // Return time scales with distance at moveSpeed; for example, 750 units takes 0.5 s.
            LeanTween.moveX(gameObject, 0.0f, Mathf.Abs(transform.position.x) / moveSpeed).setDelay(0.2f);
            // true tells the caller that damage was dealt.
            return true;
        }
    }
}
