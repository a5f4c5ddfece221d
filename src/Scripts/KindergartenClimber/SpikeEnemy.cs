/*
 * Static spike that flips its x scale by the side of the wall it overlaps and, when hit, plays its
 * damage sound at most once a second without being removed.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class SpikeEnemy : Enemy
    {
        bool doneFacing;

        float soundCooldown;

        void OnEnable()
        {
            doneFacing = false;
        }

        public override void FaceCorrectWay() {
            Collider2D hit = Physics2D.OverlapBox(transform.position, GetComponent<BoxCollider2D>().size, 0, 1 << LayerMask.NameToLayer("KinderWalls"));

            // With no wall found, doneFacing stays false, so Update retries each frame after
            // entering.
            if (hit == null) {
                return;
            }

            doneFacing = true;

            // A wall to the left gives a negative x scale, a wall to the right a positive one.
            if (Mathf.Sign(transform.localScale.x) != -Mathf.Sign(transform.position.x - hit.gameObject.transform.position.x)) {
                Vector3 scale = transform.localScale;

                scale.x *= -1;

                transform.localScale = scale;
            }
        }

        public override void Destroy() {
            // Play SFX

            if (soundCooldown <= 0) {
                if (onDamageClip != null) {
                    SoundManager.PlaySFXSound(onDamageClip);
                }

                // One-second cooldown, counted down in Update, limits repeated hits to one sound.
                soundCooldown = 1;
            }
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (entered && !doneFacing) {
                FaceCorrectWay();
            }

            if (soundCooldown > 0) {
                soundCooldown -= GameManager.instance.deltaTime;
            }
        }
    }
}
