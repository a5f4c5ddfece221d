/*
 * Drives Lapis. Each unpaused frame it handles touches and moves her vertically in world space by
 * direction times speed. On the first unpaused frame it tells the GameManager to start moving, and
 * any tap anywhere flips her between swimming up and down. Taking damage shakes the main camera,
 * and touching an Entity hands the player object to that entity.
 */
using UnityEngine;

namespace SkySwimmer {
    /// <summary>
    /// Lapis swims up or down; a tap turns her around. Please refer to InputController for the touch inputs
    /// </summary>
    public class PlayerInput : InputController {

        // Vertical swim speed
        public float speed;

        [SerializeField] private AudioClip[] pickupLines = new AudioClip[0];

        /// <summary>
        /// 1 swims up and -1 swims down; ChangeDirection only negates it.
        /// </summary>
        private int direction = 1;
        private bool started;

        private AnimationLayer animationLayer;

        void Start() {
            animationLayer = GetComponent<AnimationLayer>();
            if (animationLayer != null) {
                animationLayer.SetDefaultAnimation("idle");
            }
            GetComponent<PlayerHealth>().onTakeDamage += (sender, args) => {
                // The shake fades out over half a second, moving the camera by up to one unit on
                // each axis.
                Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(1, 1), 0.5f);
            };
        }

        void Update() {
            if (GameManager.instance.IsPaused()) {
                return;
            }
            // The world starts scrolling once the player can play
            if (!started) {
                started = true;
                GameManager.instance.StartMoving();
            }

            ProcessTouches();
            transform.Translate(0, direction * speed * GameManager.instance.deltaTime, 0, Space.World);
        }

        protected override void OnTouchAnywhereBegan(TouchInfo info) {
            ChangeDirection();
        }

        public int GetDirection() {
            return direction;
        }

        public void ChangeDirection() {
            direction = -direction;
        }

        public void PickupUpLine() {
            // With no clips set, no line is played.
            if (pickupLines.Length > 0) {
                SoundManager.PlaySFXSound(pickupLines.SelectRandom(), 1, null, 0.33f);
            }
        }

        private void OnTriggerEnter2D(Collider2D other) {
            Entity entity = other.GetComponent<Entity>();
            if (entity != null) {
                entity.OnCollisionWithPlayer(gameObject);
            }
        }
    }
}
