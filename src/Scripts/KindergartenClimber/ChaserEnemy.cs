/*
 * Enemy that clings to walls on the KinderWalls layer, climbs toward the player and leaps across
 * to the opposite side. Update finds a wall while direction is unset, then each frame either
 * counts down a jump or sets climbing or falling speed, runs the side, top and bottom rays, and
 * moves by speed scaled by the game's delta time. Wall contact goes through HitWall, which snaps
 * position, folds speed into vertical motion and marks the enemy grounded. Destroy works only
 * while airborne and defers pool removal until the death animation ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace KindergartenClimber
{
    public class ChaserEnemy : Enemy
    {
        /// <summary>
        /// Current velocity in units per second; while grounded only its y part is nonzero, because
        /// HitWall folds any horizontal part into y.
        /// </summary>
        Vector2 speed = new Vector2(0, 0);
        Vector2 moveSpeed = new Vector2(0, 300);

        /// <summary>
        /// Launch velocity of a jump; x is multiplied by direction (-1, 0 or 1), y always points
        /// up.
        /// </summary>
        Vector2 jumpSpeed = new Vector2(1400, 1300);
        float jumpDelayDuration = 0.75f;

        int gravity = 4000;

        PlayerController player;

        Vector2 playerDirection;
        Vector2 deltaPos;
        /// <summary>
        /// Side of the current wall, -1 for left or 1 for right; 0 means no wall found yet, which
        /// makes Update search for one.
        /// </summary>
        int direction = 0;

        /// <summary>
        /// Wall slope in radians from HitWall; its cosine shortens the x part of the side ray, and
        /// it resets to 0 when the side ray misses.
        /// </summary>
        float currentWallAngle = 0;
        GameObject currentWall;

        [SerializeField] AudioClip jumpClip;

        float spriteWidth;

        float jumpDelay;

        bool enteredMap = false;

        bool grounded = false;
        bool standing = false;

        AnimationLayer animationLayer;

        /// <summary>
        /// Set while the death animation runs; it freezes all movement in Update until
        /// CheckForRemoval clears it.
        /// </summary>
        bool deathAnimationPlaying = false;

        // Start is called before the first frame update
        void Start()
        {
            player = FindObjectOfType<PlayerController>();

            // Collider width is the length unit for every ray and for the wall search box.
            spriteWidth = GetComponent<BoxCollider2D>().size.x;

            animationLayer = GetComponent<AnimationLayer>();

            animationLayer.SetBakedMovieClip(GetComponentInChildren<GAF.Core.GAFBakedMovieClip>());
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            
            // Clearing these makes a reused pooled instance search for a wall again on its next
            // Update.
            grounded = false;
            direction = 0;
        }

        public override bool CheckSpawnRate()
        {
            // Always spawns, skipping the random roll in Enemy.
            return true;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            if (GameManager.instance.IsPaused() || deathAnimationPlaying)
                return;

            if (direction == 0) {
                // Searches a square 1.5 sprite widths across around the centre; with spriteWidth
                // 100 that is a 150 by 150 box.
                Collider2D collider = Physics2D.OverlapBox(transform.position, new Vector2(spriteWidth * 1.5f, spriteWidth * 1.5f), 0, 1 << LayerMask.NameToLayer("KinderWalls"));

                if (collider) {
                    direction = (int)Mathf.Sign(collider.transform.position.x - transform.position.x);

                    DoSideRays();
                }
            }

            if (entered) {
                // Consider the case where our player is in a pretty radical direction:

                deltaPos = player.transform.position - transform.position;

                playerDirection = deltaPos.normalized;

                // Jumps only when the player is more than 100 units away sideways and less than
                // 700 vertically, and both are on walls; deltaPos (-600, 200) qualifies, and after
                // 0.75 s of standing still the enemy jumps left.
                if (Mathf.Abs(deltaPos.x) > 100 && Mathf.Abs(deltaPos.y) < 700 && grounded && player.IsGrounded()) {
                    jumpDelay -= GameManager.instance.deltaTime;
                    speed = Vector2.zero;

                    animationLayer.GetBakedMovieClip().stop();

                    if (jumpDelay <= 0) {
                        Jump();
                    }
                } else {
                    // Any frame that fails the jump test restarts the full delay, so the 0.75 s
                    // must pass without a break.
                    jumpDelay = jumpDelayDuration;
                    if (grounded) {
                        // Climbs toward the player's height: a player at offset (300, 400) gives
                        // normalized y 0.8, so 240 units per second upward.
                        speed = new Vector2(0, moveSpeed.y * playerDirection.y);

                        animationLayer.Play("kinder_chomper_walk");
                    }
                    else {
                        speed.y -= gravity * GameManager.instance.deltaTime;

                        // Lets the non-looping prejump clip started by Jump finish before
                        // switching to the airborne clip.
                        if (!animationLayer.IsCurrentAnimationPlaying()) {
                            animationLayer.Play("kinder_chomper_jump");
                        }
                    }
                }

                DoSideRays();
            
                // standing is recomputed every frame; a wall touched by either vertical ray stops
                // a grounded climber.
                standing = false;
                TopRay();
                BotRay();
                if (standing && grounded) {
                    animationLayer.GetBakedMovieClip().stop();
                    speed = Vector2.zero;
                }

                transform.Translate(speed.x * GameManager.instance.deltaTime, speed.y * GameManager.instance.deltaTime, 0);
            }

            // Leaves the map once it is more than two portrait screen heights below the camera.
            if (Camera.main.transform.position.y - transform.position.y > ScreenConstants.TOP_PORTRAIT * 2) {
                OnExitingMap();
            }
        }

        void Jump() {
            SoundManager.PlaySFXSound(jumpClip);

            grounded = false;

            jumpDelay = jumpDelayDuration;
            // Any nonzero x rounds up to magnitude 1, so direction becomes -1 or 1; an x of 0
            // gives 0 and a straight-up jump.
            direction = (int)(Mathf.Ceil(Mathf.Abs(playerDirection.x)) * Mathf.Sign(playerDirection.x));
            speed = new Vector2(direction * jumpSpeed.x, jumpSpeed.y);

            animationLayer.Play("kinder_chomper_prejump", false);
        }

        void DoSideRays() {
            // Probes toward the current wall for the sprite width plus this frame's horizontal
            // travel; a miss means the wall ended, so the enemy detaches, resets its rotation and
            // starts falling.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(direction * Mathf.Cos(currentWallAngle), 0), spriteWidth + Mathf.Abs(speed.x) * GameManager.instance.deltaTime, 1 << LayerMask.NameToLayer("KinderWalls"));

            if (hit) {
                if (hit.collider) {
                    HitWall(hit.collider.gameObject, hit.point, hit.normal);
                }
            } else {
                grounded = false;
                currentWall = null;
                currentWallAngle = 0;
                transform.rotation = Quaternion.identity;
            }

            // While airborne, a second fixed-length probe catches a wall ahead; Mathf.Sign(0) is
            // 1, so with direction 0 it looks right.
            if (!grounded) {
                RaycastHit2D hit2 = Physics2D.Raycast(transform.position, new Vector2(Mathf.Sign(direction), 0), spriteWidth, 1 << LayerMask.NameToLayer("KinderWalls"));

                if (hit2 && hit2.collider) {
                    // direction is taken from the horizontal jump velocity before HitWall, so the
                    // angle and the facing use the new side.
                    direction = Mathf.RoundToInt(Mathf.Sign(speed.x));
                    HitWall(hit2.collider.gameObject, hit2.point, hit2.normal);
                }
            }
        }

        void TopRay() {
            // Reaches two sprite widths plus speed.y upward; with spriteWidth 100 and speed.y 300
            // the ray is 500 long.
            RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(0, 1), Mathf.Max(0, 2 * spriteWidth + speed.y), 1 << LayerMask.NameToLayer("KinderWalls"));

            if (hit && hit.collider) {
                standing = true;
            }
        }

        void BotRay() {
            // Mirror of TopRay: falling lengthens the downward ray, rising shortens it, clamped at
            // 0 (2 * 100 - 300 gives 0).
            RaycastHit2D hit = Physics2D.Raycast(transform.position, new Vector2(0, -1), Mathf.Max(0, 2 * spriteWidth - speed.y), 1 << LayerMask.NameToLayer("KinderWalls"));

            if (hit && hit.collider) {
                standing = true;
            }
        }

        void HitWall(GameObject wall, Vector2 hitPoint, Vector2 normal) {
            // Runs only on landing or on switching to another wall, so staying on the same wall
            // doesn't re-snap each frame.
            if (!grounded || currentWall != wall) {
                // Angle between the wall normal and the horizontal pointing back from the wall, in
                // radians, signed by the wall's x scale so mirrored walls tilt the other way.
                float angle = Vector2.Angle(normal, new Vector2(-direction, 0)) * Mathf.Deg2Rad * Mathf.Sign(wall.transform.localScale.x);

                // Places the enemy 15 percent of a sprite width off the hit point, on the normal's
                // side.
                transform.position = new Vector2(hitPoint.x + (spriteWidth * 0.15f) * Mathf.Sign(normal.x), transform.position.y);

                // Cancels horizontal speed and keeps its size as vertical speed: speed (1400, 500)
                // against normal (-0.8, 0.6) becomes (280, 500), then (0, about 573).
                speed = speed + new Vector2(normal.x * Mathf.Abs(speed.x), 0);
                speed = new Vector2(0, speed.magnitude * Mathf.Sign(speed.y));

                if (Mathf.Sign(transform.localScale.x) != Mathf.Sign(direction)) {
                    transform.localScale = new Vector2(transform.localScale.x * -1, transform.localScale.y);
                }

                currentWall = wall;
                currentWallAngle = angle;
                grounded = true;
            }
        }

        public override void Destroy() {
            // A chaser on a wall can't be destroyed; base.Destroy is never called, so removal
            // waits for the death animation.
            if (grounded) {
                return;
            }

            deathAnimationPlaying = true;

            animationLayer.Play("kinder_chomper_death", false);

            StartCoroutine(CheckForRemoval());
        }

        IEnumerator CheckForRemoval() {
            // Polls each frame until the death clip ends, then returns the object to the pool and
            // clears the flag so a reused instance moves again.
            while (animationLayer.IsCurrentAnimationPlaying()) {
                yield return null;
            }

            ObjectPool.RemoveObject(gameObject);

            deathAnimationPlaying = false;
        }
    }
}
