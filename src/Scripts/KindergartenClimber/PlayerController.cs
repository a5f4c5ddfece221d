/*
 * Drives the climbing player. A tap release fires a charged whip meter or, if the whip isn't
 * ready, jumps off the wall to the other side, while holding a tap on a vertical wall charges the
 * whip. Each frame Update applies gravity, casts side, top and bottom rays against the
 * "KinderWalls" layer and then moves the transform. HitWall is the one place that attaches the
 * player to a wall: it snaps position and rotation and turns the speed along the surface, and
 * DoSideRays detaches the player after several missed frames. Vertical motion is split with the
 * camera, with GetMovement reporting the scrolled share and Update moving the player by the rest,
 * while boost, shield and falling flags override normal motion.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace KindergartenClimber
{
    public class PlayerController : InputController
    {
        public WhipMeter whipMeter;
        public DirtParticles dirtParticlePrefab;
        public BoostParticles boostParticles;

        private float spriteWidth;
        private float spriteHeight;
        /// <summary>
        /// Horizontal facing, +1 or -1; the side ray is cast this way and a jump flips it.
        /// </summary>
        private int direction = 1;
        private bool started = false;

        private Vector2 startPos;

        private bool grounded = true;
        private Vector2 currentSpeed = Vector2.zero;
        private bool falling = false;
        /// <summary>
        /// A jump is allowed only while this is 0; it becomes 1 after a jump or after leaving a
        /// wall.
        /// </summary>
        private int jumps = 0;
        private GameObject currentWall = null;
        private float currentWallAngle = 0f;
        /// <summary>
        /// Consecutive frames in which the side ray missed; the player detaches once this exceeds
        /// 2.
        /// </summary>
        private int timeOffWall = 0;
        private bool onAngledWall = false;
        private bool standing = false;

        [SerializeField] private float jumpForce = 0f;
        [SerializeField] private float gravity = 0f;
        [SerializeField] private float maxSlidingSpeed = 0f;
        [SerializeField, Range(0, 1)] private float upwardsDampning = 0.5f;
        [SerializeField, Range(0, 1)] private float whipSlideSpeed = 0.5f;

        private bool boost = false;
        private float boostTime = 0f;
        private float boostSpeed = 5000f;
        private float boostDuration = 3f;

        /// <summary>
        /// distanceFallen is clamped to 0..distanceToFall and sets cameraFollowPct while
        /// descending.
        /// </summary>
        private float distanceToFall = 5000f;
        private float distanceFallen;
        /// <summary>
        /// Counts overlapped "Oil" triggers so overlapping zones stack; while above 0 and grounded,
        /// vertical speed is zeroed.
        /// </summary>
        private int onSticky = 0;

        /// <summary>
        /// Share of vertical speed, 0 to 1, handed to the camera through GetMovement; the player
        /// itself moves by the remaining share.
        /// </summary>
        private float cameraFollowPct = 0f;

        public Sprite standingSprite;
        public Sprite onWallSprite;
        public Sprite jumpingSprite;

        private DirtParticles lastDirtParticles;

        private bool shield = false;
        private float shieldTime;

        [SerializeField] private AudioClip damageClip = null;
        [SerializeField] private AudioClip jumpClip = null;
        [SerializeField] private AudioClip landClip = null;
        [SerializeField] private AudioClip slideClip = null;
        [SerializeField] private AudioClip whipClip = null;
        [SerializeField] private AudioClip boostStartClip = null;
        private AudioSource boostLoopSource;
        [SerializeField] private AudioClip boostLoopClip = null;
        [SerializeField] private AudioClip boostEndClip = null;
        private AudioSource slideSource;
        private AudioSource landSource;
        [SerializeField] private AudioClip fallOutClip = null;
        [SerializeField] private AudioClip[] fallVoiceOver;
        public AudioClip[] landVoiceOver;
        [SerializeField] private AudioClip[] actionVoiceOver;

        void ActionVoiceOver()
        {
            // Random.Range with ints excludes 100, so values 0 to 35 pass: a 36 in 100 chance.
            if (UnityEngine.Random.Range(0, 100) > 35) return;
            SoundManager.PlaySFXSound(actionVoiceOver.SelectRandom(), 1f, null, 0.33f);
        }

        public void SetStarted(bool started)
        {
            this.started = started;
        }

        public void Reset()
        {
            this.GetComponent<Blinking>().StartBlinking();

            SetStarted(false);
            jumps = 0;
            distanceFallen = 0f;
            currentSpeed = Vector2.zero;
            falling = false;
            grounded = true;
            standing = false;
            // Direction points toward the screen side the player is on and the sprite scale is
            // made opposite to it, so the DoSideRays call below can attach to a wall on that side.
            if (transform.position.x > 0f)
            {
                direction = 1;
                if (Mathf.Sign(transform.localScale.x) == Mathf.Sign(direction))
                    transform.localScale = new Vector2(transform.localScale.x * -1f, transform.localScale.y);
            }
            else
            {
                direction = -1;
                if (Mathf.Sign(transform.localScale.x) == Mathf.Sign(direction))
                    transform.localScale = new Vector2(transform.localScale.x * -1f, transform.localScale.y);
            }
            DoSideRays();

            // Restarts the looping slide sound at volume 0; Update raises its volume only while
            // sliding.
            slideSource = SoundManager.PlaySFXSound(slideClip, 0f);
            slideSource.loop = true;
        }

        public Vector2 GetStartPos()
        {
            return startPos;
        }

        void Awake()
        {
            // Extents are half sizes, so these are the offsets from the centre to a touching
            // surface.
            spriteWidth = GetComponent<Collider2D>().bounds.extents.x;
            spriteHeight = GetComponent<Collider2D>().bounds.extents.y;
            falling = false;
            started = false;
            standing = true;
            // Reference height for the camera split in GetMovement and CalculateCameraFollowPct.
            startPos = transform.position;
        }

        void Start()
        {
            slideSource = SoundManager.PlaySFXSound(slideClip, 0f);
            slideSource.loop = true;
        }

        //Returns the movement of the player
        public Vector2 GetMovement()
        {
            // While dead or before the first release the world does not scroll.
            if (falling || !started)
                return Vector2.zero;

            // Below the start height only the camera's share is reported: speed.y -1000 with
            // cameraFollowPct 0.5 reports -500, and Update moves the player by the other -500.
            if (startPos.y - transform.position.y > 0f)
                return new Vector2(currentSpeed.x, currentSpeed.y * cameraFollowPct);

            return currentSpeed;
        }

        public bool IsBoostActive()
        {
            return boost;
        }

        public void ActivateBoost()
        {
            boost = true;
            boostTime = 0f;
            SoundManager.PlaySFXSound(boostStartClip);
            boostLoopSource = SoundManager.PlaySFXSound(boostLoopClip, true);
            boostParticles.gameObject.SetActive(true);
            // Sprite layer is raised to 7 for the boost and the clip reloaded; DoBoost sets it
            // back to 1 when the boost ends.
            GetComponent<AnimationLayer>().GetBakedMovieClip().settings.spriteLayerValue = 7;
            GetComponent<AnimationLayer>().GetBakedMovieClip().reload();
        }

        void DoBoost()
        {
            // Vertical speed is forced to boostSpeed each frame; Update returns right after this,
            // so the transform isn't moved and the speed acts only through GetMovement.
            currentSpeed = new Vector2(currentSpeed.x, boostSpeed);
            boostTime += GameManager.instance.deltaTime;
            boostParticles.transform.position = transform.position;
            Camera.main.GetComponent<ScreenShake>().SetShake(UnityEngine.Random.insideUnitCircle * 0.5f * GameManager.instance.deltaTime, true);
            // The boost ends only once the player's position is outside every wall collider, so it
            // can run past boostDuration.
            if (boostTime >= boostDuration)
            {
                var coll = Physics2D.OverlapPoint(transform.position, 1 << LayerMask.NameToLayer("KinderWalls"));

                if (coll == null)
                {
                    boostTime = 0f;
                    boost = false;
                    // Leaving the boost gives a kick of 1600 horizontally in the facing direction
                    // plus jumpForce upward.
                    currentSpeed = new Vector2(1600 * direction, jumpForce);
                    boostLoopSource.Stop();
                    SoundManager.PlaySFXSound(boostEndClip);
                    boostParticles.Stop();
                    Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(0.5f, 0.5f), 0.5f);
                    GetComponent<AnimationLayer>().GetBakedMovieClip().settings.spriteLayerValue = 1;
                }
            }
        }

        public void IncreaseBoostDuration()
        {
            // Doubles per call: 3 s becomes 6 s, then 12 s.
            boostDuration *= 2;
        }

        /// <summary>
        /// The default float.MaxValue keeps the countdown in Update from practically ending, so the
        /// shield lasts until used.
        /// </summary>
        public void ActivateShield(float time = float.MaxValue)
        {
            shield = true;
            shieldTime = time;
        }

        public bool UseShield()
        {
            // Consumes the shield once and reports whether there was one; FallDown clears the
            // shield itself without this call.
            if (shield)
            {
                shield = false;
                Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(0.5f, 0.5f), 0.5f);
                return true;
            }

            return false;
        }

        public bool IsGrounded()
        {
            return grounded;
        }

        public bool IsOnAngledWall()
        {
            return onAngledWall;
        }

        public bool IsDead()
        {
            return falling;
        }

        public bool IsStanding()
        {
            return standing;
        }

        protected override void OnTouchAnywhere(TouchInfo info)
        {
            // The whip meter charges only while attached to a vertical wall (angle 0) and not
            // falling.
            if (grounded && currentWallAngle == 0f && !falling)
                whipMeter.Holding();
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            // Releases are ignored while dead or during a whip.
            if (falling || whipMeter.WhipActive())
                return;

            // A charged whip takes priority over jumping.
            if (whipMeter.TryActivate())
            {
                standing = false;
                ActionVoiceOver();
                SoundManager.PlaySFXSound(whipClip);
            }
            else if (jumps == 0)
            {
                // Jump: reverse facing, set horizontal speed 1300 that way, keep only upward
                // vertical speed, add jumpForce and clamp to at most 1.5 jumpForce; jumpForce 1000
                // with y 800 gives 1800, clamped to 1500.
                direction *= -1;
                transform.rotation = Quaternion.identity;
                currentSpeed = new Vector2(1300 * direction, Mathf.Max(0f, currentSpeed.y));

                currentSpeed += new Vector2(0f, jumpForce);
                currentSpeed.y = Mathf.Clamp(currentSpeed.y, -maxSlidingSpeed, 1.5f * jumpForce);
                SoundManager.PlaySFXSound(jumpClip);
                ActionVoiceOver();
                jumps += 1;
                grounded = false;
                currentWallAngle = 0f;
                onAngledWall = false;
            }

            // Any release, even one that neither whips nor jumps, starts the run.
            started = true;
        }


        void Update()
        {
            // Zeroed every frame so the slide loop is silent when paused, boosting, not started or
            // falling; only the sliding branch below raises it.
            slideSource.volume = 0f;
            if (GameManager.instance.IsPaused()) return;

            // During a boost, touches aren't processed and no gravity, collision or movement runs.
            if (!boost)
                ProcessTouches();
            else
            {
                DoBoost();
                return;
            }

            if (!started) return;

            // Timed shields count down in game time and are removed through UseShield on expiry.
            if (shieldTime > 0f)
            {
                shieldTime -= GameManager.instance.deltaTime;
                if (shieldTime <= 0f)
                    UseShield();
            }

            // Speed and collisions are resolved before the transform moves.
            SpeedCalculations();

            if (falling)
            {
                //Player is falling the other way
                transform.Translate(new Vector2(currentSpeed.x * GameManager.instance.deltaTime, currentSpeed.y * GameManager.instance.deltaTime));
            }
            else
            {
                //Player is falling with the screen
                CalculateCameraFollowPct();

                // Volume rises with downward speed: speed.y -500 with maxSlidingSpeed 1000 gives
                // half the SFX volume, capped at the full SFX volume and 0 while moving up.
                slideSource.volume = Mathf.Min(SoundManager.GetSFXVolume(), Mathf.Max(0f, -currentSpeed.y / maxSlidingSpeed * SoundManager.GetSFXVolume()));
                // Only (1 - cameraFollowPct) of vertical speed moves the player; the world scrolls
                // the rest through GetMovement.
                transform.Translate(new Vector2(currentSpeed.x * GameManager.instance.deltaTime, (1f - cameraFollowPct) * currentSpeed.y * GameManager.instance.deltaTime));
            }

            // The run is lost when well below the screen bottom, or when falling while standing on
            // a floor.
            if (transform.position.y < ScreenConstants.BOTTOM_PORTRAIT - 200 || (standing && falling))
            {
                SoundManager.PlaySFXSound(fallOutClip);
                GameManager.instance.Lost();
                slideSource.loop = false;
                slideSource.Stop();
            }

            // Keeps the sign of localScale.x opposite to the horizontal speed, so the sprite
            // mirrors with the direction of motion.
            if (currentSpeed.x != 0f)
            {
                if (Mathf.Sign(transform.localScale.x) == Mathf.Sign(currentSpeed.x))
                    transform.localScale = new Vector2(transform.localScale.x * -1f, transform.localScale.y);
            }
        }

        /// <summary>
        /// Calculate the speed of the player without checking for world collisions
        /// </summary>
        void SpeedCalculations()
        {
            if (boost) return;

            //Collisions without gravity
            if (!falling)
                DoSideRays();

            // An active whip replaces the speed entirely, skipping gravity and every cap.
            if (whipMeter.WhipActive())
            {
                currentSpeed = whipMeter.GetWhipSpeed();
            }
            else
            {
                //Gravity
                currentSpeed += GameManager.instance.deltaTime * gravity * new Vector2(Mathf.Sin(-currentWallAngle), Mathf.Cos(currentWallAngle));

                // Kept squared so it can be compared with sqrMagnitude without a square root.
                float maxSpeedSqrMagnitud = Mathf.Pow(maxSlidingSpeed, 2);

                // On a wall, any upward speed scales the whole vector by upwardsDampning each
                // frame, halving it at the default 0.5.
                if (grounded && !falling)
                {
                    //We are grounded, calculate velocity restrictions if grounded
                    //If we are slowly going up, slow it down
                    if (currentSpeed.y > 0f)
                        currentSpeed *= upwardsDampning;

                    //Cap max speed
                    if (currentSpeed.sqrMagnitude > maxSpeedSqrMagnitud)
                    {
                        // Rescales to length maxSlidingSpeed: magnitude 2000 with a max of 1000
                        // gives factor 0.5.
                        float newFactor = 1f / Mathf.Sqrt(currentSpeed.sqrMagnitude / maxSpeedSqrMagnitud);
                        currentSpeed *= newFactor;
                    }

                    //Do sticky effects
                    if (onSticky > 0)
                        currentSpeed = new Vector2(currentSpeed.x, 0);
                    // Holding to charge the whip slows sliding by whipSlideSpeed, applied after
                    // the cap.
                    if (whipMeter.IsHolding())
                        currentSpeed *= whipSlideSpeed;
                }
                else
                {
                    //Restrict falling speed
                    maxSpeedSqrMagnitud = 3f * maxSlidingSpeed;
                    // In the air only downward speed is limited, to 3 × maxSlidingSpeed; a max of
                    // 1000 floors speed.y at -3000.
                    currentSpeed.y = Mathf.Clamp(currentSpeed.y, -maxSpeedSqrMagnitud, float.MaxValue);
                }
            }

            //Check for floor (if we are not on an angled wall)
            if (!onAngledWall && !whipMeter.WhipActive() && !falling)
            {
                // The roof check runs before the floor check, so a ceiling bounce is already
                // applied.
                TopRay();
                BotRay();
            }
        }

        /// <summary>
        /// Called when we hit a wall with our sides
        /// </summary>
        /// <param name="wall">The wall we hit</param>
        /// <param name="hitPoint">The position where we hit</param>
        /// <param name="normal">Normal vector that applies to the wall tangent</param>
        void HitWall(GameObject wall, Vector2 hitPoint, Vector2 normal)
        {
            //Only activate if this is a new wall, or if we are colliding with a wall and we are not standing on the ground
            if (!grounded || currentWall != wall)
            {
                // Vector2.Angle is unsigned, 0 to 180 degrees from +x; the folding below turns
                // vertical wall normals (0 or 180) and a flat floor normal (90) into 0, keeps
                // angles under 90 and makes larger ones negative, 135 degrees giving -45.
                float rotation = Vector2.Angle(normal, new Vector2(1f, 0f)) * Mathf.Deg2Rad;
                rotation = rotation == Mathf.PI ? 0f : rotation;
                rotation = rotation >= Mathf.PI / 2f ? Mathf.PI / 2f - rotation : rotation;

                // While on a slope, vertical-wall or flat hits are ignored so the player stays on
                // the slope.
                if (onAngledWall && rotation == 0)
                    return;

                // The landing sound plays only when arriving from no wall, not when switching
                // walls.
                if (currentWall == null)
                    landSource = SoundManager.PlaySFXSound(landClip);

                onAngledWall = rotation != 0f && rotation != Mathf.PI / 2;

                //Adjust the point we are colliding with to the end of the wall
                if (!onAngledWall && wall.GetComponent<BoxCollider2D>())
                {
                    var bounds = wall.GetComponent<BoxCollider2D>().bounds;
                    float minWall = bounds.center.x - bounds.extents.x;
                    float maxWall = bounds.center.x + bounds.extents.x;

                    // Set X to the close side of the wall when the hitpoint is regarding the X
                    if (hitPoint.x > minWall && normal.x < 0)
                        hitPoint.x = minWall;
                    if (hitPoint.x < maxWall && normal.x > 0)
                        hitPoint.x = maxWall;
                }

                //Apply the rotations and positions
                transform.rotation = Quaternion.Euler(0f, 0f, -rotation * Mathf.Rad2Deg);
                // Offset from the face by half the collider width, on the side the normal points.
                transform.position = new Vector2(hitPoint.x + spriteWidth * Mathf.Sign(normal.x), transform.position.y);
                if (onAngledWall)
                {
                    // On slopes the player is lifted onto the surface and any whip motion stops.
                    transform.position = new Vector2(transform.position.x, hitPoint.y + spriteWidth);
                    whipMeter.StopWhipMotion();
                }

                // Facing turns toward the wall, opposite its normal.
                direction = (int)Mathf.Sign(-normal.x);


                bool stopParticles = false;
                // Dirt particles are skipped if any wall within a 102 by 102 box around the
                // contact has a name starting with "Glue".
                Collider2D[] colliders = Physics2D.OverlapBoxAll(hitPoint, new Vector2(102, 102), 0f, (1 << LayerMask.NameToLayer("KinderWalls")));
                foreach(Collider2D col in colliders)
                {
                    if (col.gameObject.name.StartsWith("Glue"))
                    {
                        stopParticles = true;
                        break;
                    }
                }

                if (!stopParticles)
                {
                    DirtParticles particles = ObjectPool.SpawnGameObject(dirtParticlePrefab.gameObject).GetComponent<DirtParticles>();
                    // Particle count scales with horizontal impact speed: 1300 gives 65.
                    particles.Emit((int)(Mathf.Abs(currentSpeed.x) * 0.05f));
                    particles.transform.position = hitPoint;
                }

                //Speed calculation
                currentSpeed += new Vector2(normal.x * Mathf.Abs(currentSpeed.x), 0);

                // The added normal component first cancels speed into the wall (normal.x -1 and
                // speed.x 1300 give 0); the magnitude is then turned along the wall with the
                // vertical sign, all of it vertical on a vertical wall, and since Mathf.Sign(0) is
                // 1, zero vertical speed goes upward.
                currentSpeed = new Vector2(
                    currentSpeed.magnitude * Mathf.Sin(-rotation) * Mathf.Sign(currentSpeed.y),
                    currentSpeed.magnitude * Mathf.Cos(rotation) * Mathf.Sign(currentSpeed.y));

                // Recording the wall makes later HitWall calls for it do nothing while grounded.
                currentWall = wall;
                currentWallAngle = rotation;
                SoundManager.PlaySFXSound(landVoiceOver.SelectRandom(), 1f, null, 0.33f);
                standing = false;

                // Attaching restores the jump and resets the missed-frame count.
                grounded = true;
                timeOffWall = 0;
                jumps = 0;

                //* Rotations applied after geometry calculations so they don't conflict *
                if (currentSpeed.x == 0)
                {
                    // With no horizontal speed Update won't flip the sprite, so scale.x takes the
                    // sign of normal.x here, the facing Update gives when moving into the wall.
                    if (Mathf.Sign(transform.localScale.x) == Mathf.Sign(-normal.x))
                        transform.localScale = new Vector2(transform.localScale.x * -1f, transform.localScale.y);
                }
            }
        }

        /// <summary>
        /// Calculate collisions on the sides
        /// </summary>
        void DoSideRays()
        {
            //If grounded then we are going in the current wall angle direction, otherwise we are always pointing left or right
            RaycastHit2D hit;
            // Ray length adds this frame's horizontal travel, so fast motion doesn't pass a wall
            // between frames.
            float rayDist = spriteWidth * 1.5f + Mathf.Abs(currentSpeed.x) * GameManager.instance.deltaTime;
            // On a slope the ray follows the slope angle; otherwise the angle is 0 and it points
            // straight along direction.
            hit = Physics2D.Raycast(transform.position, new Vector2(direction * Mathf.Cos(currentWallAngle), direction * Mathf.Sin(currentWallAngle)), rayDist, 1 << LayerMask.NameToLayer("KinderWalls"));
            if (hit)
            {
                if (hit.collider)
                    HitWall(hit.collider.gameObject, hit.point, hit.normal);
            }
            else
            {
                // Detaching waits for three missed frames in a row, tolerating brief gaps.
                timeOffWall += 1;

                if (timeOffWall > 2)
                {
                    grounded = false;
                    currentWall = null;
                    currentWallAngle = 0f;
                    onAngledWall = false;
                    // Set to 1 so no jump is possible in mid-air.
                    jumps = 1;
                    transform.rotation = Quaternion.identity;
                    whipMeter.StopWhipMotion();
                    // Leaving a wall while moving straight up keeps only a tenth of the upward
                    // speed.
                    if (currentSpeed.y > 0f && currentSpeed.x == 0f)
                        currentSpeed = new Vector2(0f, currentSpeed.y * 0.1f);
                }
            }

            //Also cast a perpendicular ray if we are falling to the ground
            if (!grounded)
            {
                // In the air a second ray follows the horizontal motion to catch walls the facing
                // ray misses.
                RaycastHit2D side;
                side = Physics2D.Raycast(transform.position,
                                         new Vector2(Mathf.Sign(currentSpeed.x), 0),
                                         spriteWidth + Mathf.Abs(currentSpeed.x) * GameManager.instance.deltaTime,
                                         1 << LayerMask.NameToLayer("KinderWalls"));
                if (side)
                {
                    if (side.collider)
                        HitWall(side.collider.gameObject, side.point, side.normal);
                }
            }
        }

        // Cast a ray from the top to see if we hit a roof
        void TopRay()
        {
            //The player determines if he falls or what does but this only happens if he's going up...
            RaycastHit2D hit;
            // The ray reaches past the top by this frame's upward travel.
            hit = Physics2D.Raycast(transform.position,
                                    new Vector2(0f, 1f),
                                    spriteHeight + currentSpeed.y * GameManager.instance.deltaTime,
                                    1 << LayerMask.NameToLayer("KinderWalls"));
            //...we hit the roof
            if (hit && hit.collider && currentSpeed.y > 0f)
            {
                // Hitting the roof while rising reverses vertical speed at a tenth, 1000 becoming
                // -100, and places the player just under the hit point.
                currentSpeed = new Vector2(currentSpeed.x, currentSpeed.y * -0.1f);
                transform.position = new Vector3(hit.point.x, hit.point.y - spriteHeight, 0f);
                whipMeter.StopWhipMotion();
            }
        }

        //Cast a ray from the bottom to see if we hit the ground
        void BotRay()
        {
            // The floor check is skipped once the player is more than two half-heights below the
            // map's minimum y.
            float rayRange = transform.position.y + 2f * spriteHeight;
            MapSize mapSize = GameManager.instance.GetMapSize();

            if(rayRange < mapSize.min.y)
            {
                return;
            }

            RaycastHit2D hit;
            // The ray reaches the feet plus this frame's fall distance, since speed.y is negative
            // when falling.
            hit = Physics2D.Raycast(transform.position,
                                    new Vector2(0f, -1f),
                                    spriteHeight - currentSpeed.y * GameManager.instance.deltaTime,
                                    1 << LayerMask.NameToLayer("KinderWalls"));
            if (hit)
            {
                if (hit.collider)
                {
                    float angle = Vector2.Angle(hit.normal, new Vector2(1f, 0f)) * Mathf.Deg2Rad;
                    // Only a falling player meeting an upward normal (90 degrees) lands; anything
                    // else is handled as a wall hit.
                    if (currentSpeed.y < 0f && (angle == Mathf.PI / 2 || angle == -Mathf.PI / 2))
                    {
                        //Is safe to land
                        currentSpeed = new Vector2(0f, 0f);
                        // Stops and rests on top, half the height above the hit point.
                        transform.position = new Vector2(transform.position.x, hit.point.y + spriteHeight);
                        standing = true;
                        jumps = 0;
                        grounded = true;
                    }
                    else
                    {
                        //Is not safe, so its like you hit a wall in free fall
                        HitWall(hit.collider.gameObject, hit.point, hit.normal);
                    }
                }
            }
        }   //!Func BotRay

        void CalculateCameraFollowPct()
        {
            // How far below the start height the player is.
            float distanceFromStart = startPos.y - transform.position.y;
            // Accumulates downward travel, clamped to 0..distanceToFall.
            distanceFallen -= currentSpeed.y * GameManager.instance.deltaTime;
            distanceFallen = Mathf.Clamp(distanceFallen, 0f, distanceToFall);

            // Rising, the camera share drops from 1 at the start height to 0 at 300 below it, 150
            // below giving 0.5; falling, it drops as distanceFallen grows, 2500 of 5000 giving
            // 0.5.
            if (currentSpeed.y > 0f)
                cameraFollowPct = Mathf.Min(1f, Mathf.Max(1f - distanceFromStart / 300f, 0f));
            else
                cameraFollowPct = 1f - distanceFallen / distanceToFall;
        }

        //Called when we enter a trigger zone (hit an enemy)
        void OnTriggerEnter2D(Collider2D other)
        {
            Entity entity = other.GetComponent<Entity>();
            if (entity != null)
            {
                // The entity reacts first, whatever its tag.
                entity.OnHit(this);

                // Oil zones entered during a boost aren't counted, though leaving one still lowers
                // the count.
                if (entity.tag == "Oil" && !boost)
                    onSticky++;
                else if (entity.tag == "Bad")
                    SoundManager.PlaySFXSound(fallVoiceOver.SelectRandom(), 1f, null, 0.33f);

            }
        }

        //Called when we exit a trigger zone
        void OnTriggerExit2D(Collider2D other)
        {
            Entity entity = other.GetComponent<Entity>();

            // Leaving an oil zone lowers the sticky count, never below 0.
            if (entity != null && entity.tag == "Oil")
                    onSticky = Mathf.Max(0, onSticky -= 1);
        }

        public void FallDown()
        {
            // A shield absorbs one fall entirely.
            if (shield)
            {
                shield = false;
                return;
            }

            // Repeated calls while already falling do nothing.
            if (falling) return;
            falling = true;
            // Falling cancels any boost, so Update resumes touch processing.
            boost = false;

            grounded = false;
            Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(0.5f, 0.5f), 0.5f);
            SoundManager.PlaySFXSound(damageClip);

            // Knocked away from the wall at 500 with no vertical speed; gravity then pulls the
            // player down, GetMovement reports zero and Update moves it by the full speed.
            currentSpeed = new Vector2(500f * -direction, 0);
            whipMeter.StopWhipMotion();
        }
    }
}
