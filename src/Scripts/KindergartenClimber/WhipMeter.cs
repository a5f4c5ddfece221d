/*
 * Drives a charge-and-release whip that pulls the player upward. While input is held, Holding adds
 * up time and, past a short threshold, UpdateSize swings the meter length along a sine wave.
 * TryActivate then fixes the length, shortened to any KinderWalls hit above, and starts the arm
 * animation. Update follows the player, and when that animation stops it sets whipShotOut, which
 * lets GetWhipSpeed return an upward velocity each frame while the whip retracts. StopWhipMotion
 * and ResetWhip return the meter, mask and holding time to rest.
 */
using UnityEngine;

namespace KindergartenClimber {
    public class WhipMeter : MonoBehaviour {
        /// <summary>
        /// Seconds input must be held before a press counts as a charge rather than a tap;
        /// IsHolding, Holding and TryActivate all compare against it.
        /// </summary>
        private float whipHoldingTime = 0.25f;
        public float whipSpeed;
        public int maxSize;
        public float period;

        /// <summary>
        /// Current whip reach in world units, set by the meter swing and possibly cut down by the
        /// wall raycast in TryActivate.
        /// </summary>
        private float size = 0f;
        private float rollbackSize = 0f;
        private float holdingTime = 0f;
        private float targetPositionY = 0f;
        private bool whipping = false;
        /// <summary>
        /// Starts true, is cleared by TryActivate and is set again by Update, so GetWhipSpeed only
        /// does work after an arm animation has finished.
        /// </summary>
        private bool whipShotOut = true;
        private float whipTime = 0f;
        private float whipDuration = 0f;

        public GameObject whipTop;
        public GameObject whipObject;
        public RectTransform uiMeter;
        public GameObject whipMask;
        private GAF.Core.GAFBakedMovieClip whipArm;

        private string prefix;

        public GameObject dirtParticlePrefab;
        [SerializeField]
        private AudioClip powerClip;
        private AudioSource powerSource;

        private float canvasScale;

        void Start() {
            // The canvas scale is read once so meter sizes can be divided by it.
            canvasScale = GameObject.FindObjectOfType<Canvas>().transform.localScale.y;
        }

        public void UpdateSize(float time) {
            // |sin(π·t/period)| rises from 0 to maxSize at t = period/2 and falls back to 0 at t =
            // period; e.g. maxSize 500, period 1, t 0.25 gives about 354.
            size = maxSize * Mathf.Abs(Mathf.Sin(Mathf.PI * 2 * time / (2f * period)));
            uiMeter.sizeDelta = new Vector2(200, size) * 1f / canvasScale;

            // Restarts the charge sound only when none is playing, so calling this every frame
            // does not stack copies.
            if (powerSource == null || !powerSource.isPlaying) {
                powerSource = SoundManager.PlaySFXSound(powerClip, 1);
            }
        }

        public bool IsHolding() {
            return holdingTime >= whipHoldingTime;
        }

        public void Holding() {
            // Once the whip fires, further holding is ignored until whipping is cleared.
            if (whipping) {
                return;
            }
            holdingTime += GameManager.instance.deltaTime;

            if (holdingTime >= whipHoldingTime) {
                // Passing only the time beyond the threshold makes the meter start at size 0.
                UpdateSize(holdingTime - whipHoldingTime);
            }
        }

        public bool TryActivate() {
            if (holdingTime >= whipHoldingTime) {
                whipping = true;
                if (powerSource != null) {
                    powerSource.Stop();
                }
                powerSource = null;
            } else {
                // A release before the threshold is treated as a tap: the hold is discarded and
                // false is returned.
                holdingTime = 0;
                whipping = false;
                return whipping;
            }
            // Casts upward from 200 units above this object over the charged length; a hit on the
            // KinderWalls layer shortens size to the wall distance.
            RaycastHit2D hit = Physics2D.Raycast(transform.position + new Vector3(0, 200), new Vector2(0, 1), size, 1 << LayerMask.NameToLayer("KinderWalls"));
            if (hit) {
                size = hit.distance;
            }
            uiMeter.sizeDelta = new Vector2(200, 0) * 1f / canvasScale;
            targetPositionY = size;
            // Duration is reach divided by speed, e.g. 400 units at 800 per second gives 0.5 s.
            whipDuration = Mathf.Abs(targetPositionY) / whipSpeed;
            // Stays false until Update sees the arm animation finish, so GetWhipSpeed returns zero
            // during the animation.
            whipShotOut = false;
            ResetWhip();
            whipArm.gameObject.SetActive(true);
            // The kinder_smokey costume reuses the amethyst whip animation; every other costume
            // uses its own prefix + "_whipanim".
            if (prefix == "kinder_smokey") {
                whipArm.setSequence("kinder_amethyst_whipanim", true);
            } else {
                whipArm.setSequence(prefix + "_whipanim", true);
            }
            return whipping;
        }

        public bool WhipActive() {
            return whipping;
        }

        public bool WhipShotOut() {
            return whipShotOut;
        }

        public void StopWhipMotion() {
            whipping = false;
            whipTime = 0;
            // Cancels any LeanTween tweens on this object and on the mask before resetting.
            LeanTween.cancel(gameObject);
            LeanTween.cancel(whipMask);
            ResetWhip();
        }

        public void ResetWhip() {
            holdingTime = 0;
            // holdingTime is cleared above, so the ResetWhip call inside TryActivate leaves a
            // fresh hold for the next charge.
            whipObject.transform.position = GameManager.instance.player.transform.position;
            whipMask.transform.localScale = new Vector2(whipMask.transform.localScale.x, 0);
            whipMask.transform.localPosition = new Vector2(0, 0);
            uiMeter.sizeDelta = new Vector2(75, 0) * 1f / canvasScale;
        }

        public Vector2 GetWhipSpeed() {
            if (whipShotOut && whipping) {
                whipTime += GameManager.instance.deltaTime;

                // With targetPositionY positive this equals whipSpeed, since whipDuration was
                // derived from it.
                Vector2 output = new Vector2(0, targetPositionY * 1f / whipDuration);

                // The remaining length shrinks linearly to 0 over whipDuration; with target 400
                // and duration 0.5, whipTime 0.25 gives 200, so the mask scale becomes 1 + 200/102
                // ≈ 2.96 and its centre sits at 300.
                rollbackSize = targetPositionY * (1f - whipTime / whipDuration);
                whipObject.transform.localPosition = new Vector3(0, rollbackSize + 200, 0);
                whipMask.transform.localScale = new Vector2(whipMask.transform.localScale.x, 1f + rollbackSize / 102f);
                whipMask.transform.localPosition = new Vector2(whipMask.transform.localPosition.x, rollbackSize / 2f + 200);
                // Ends at full duration or once the length drops to 80 or less (whipTime 0.4 in
                // the example); returning here also keeps 35 / rollbackSize below 1 for Asin.
                if (whipTime >= whipDuration || rollbackSize <= 80) {
                    whipping = false;
                    whipTime = 0f;
                    whipMask.transform.localScale = new Vector2(whipMask.transform.localScale.x, 0);
                    whipArm.gameObject.SetActive(false);
                    return output;
                }
                // Tilts by asin(35 / length) toward the facing side; a length of 200 gives about
                // 10 degrees.
                float angleOffset = Mathf.Sign(-transform.localScale.x) * Mathf.Asin(35 / rollbackSize) * Mathf.Rad2Deg;
                transform.rotation = Quaternion.Euler(new Vector3(0, 0, angleOffset));

                return output;
            }
            return Vector2.zero;
        }

        void Update() {
            if (whipArm == null) {
                // The arm clip is looked up once, as the child named after the player's costume.
                prefix = GameManager.instance.player.GetComponent<PlayerCostume>().GetCostume();
                whipArm = transform.Find(prefix).GetComponent<GAF.Core.GAFBakedMovieClip>();
            }
            transform.position = GameManager.instance.player.transform.position + new Vector3(0, 80);
            // Faces opposite to the sign of the player's x scale; the z scale is set to 0.
            gameObject.transform.localScale = new Vector3(-Mathf.Sign(GameManager.instance.player.transform.localScale.x), 1, 0);
            uiMeter.transform.position = GameManager.instance.player.transform.position + new Vector3(0, 200);
            // Runs once per shot, on the first frame after TryActivate's arm animation stops
            // playing.
            if (!whipShotOut && !whipArm.isPlaying()) {
                whipArm.gameObject.SetActive(false);
                whipShotOut = true;
                whipTop.GetComponent<GAF.Core.GAFMovieClip>().gotoAndStop(2);

                DirtParticles particle = ObjectPool.SpawnGameObject(dirtParticlePrefab.gameObject).GetComponent<DirtParticles>();
                // Emits one particle per 100 units of reach, truncated, e.g. size 350 emits 3.
                particle.Emit((int)(size * 0.01f));
                particle.transform.position = transform.position + new Vector3(25 * Mathf.Sign(transform.localScale.x), targetPositionY);
            }
        }
    }
}
