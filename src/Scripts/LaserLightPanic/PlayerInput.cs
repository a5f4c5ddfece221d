/*
 * Moves and arms the player from touch input. Dragging sets a horizontal speed from the average of
 * the last five drag velocities, and releasing makes the speed decay while the edge checks in
 * Update stop it at the map bounds. Shooting has two modes chosen by shootNormal: while touching,
 * the current weapon fires on its own timer; after release, a super shot charges through the
 * superBulletCharger animation and fires when that animation stops. Power-up pickups replace
 * weapon, RemovePowerup restores the starting weapon, and enemy bullets hitting the player cause
 * damage.
 */
using System;
using System.Linq;
using UnityEngine;
//Namespace
namespace LaserLightPanic
{
    /// <summary>
    /// Input adapted for Laser Light Panic - Please refer to InputController for custom touch inputs
    /// </summary>
    public class PlayerInput : InputController, IPauseable
    {
        [SerializeField]
        private AudioClip[] autoFireClips;
        [SerializeField]
        private AudioClip superShotClip;
        private AudioSource superShotSource;
        /// <summary>
        /// Determines movement speed and sensitivity of movement
        /// </summary>
        [SerializeField]
        private float maxSpeed; //maxSpeed determines how fast the player can move
        /// <summary>
        /// Set from drag input, clamped to plus or minus maxSpeed, and scaled by deltaTime when the
        /// player is moved.
        /// </summary>
        private float speed; //Speed determines how quickly player accelerates
        //Acceleration determines how quickly speed can ramp up
        [SerializeField]
        private float acceleration;

        [SerializeField]
        private GameObject bulletPrefab;

        [SerializeField]
        private GameObject superBulletPrefab;

        [SerializeField]
        private GameObject laser;

        [HideInInspector]
        public Weapon weapon;

        [SerializeField]
        private Weapon startingWeapon;
        private Weapon superWeapon;

        [SerializeField]
        private GAF.Core.GAFBakedMovieClip superBulletCharger;
        private bool holding;

        //Used to keep track of speed while in motion
        private float[] deltaPositions = new float[5];
        /// <summary>
        /// Next slot in the five-sample ring buffer deltaPositions.
        /// </summary>
        private int deltaIndex;
        #region Animation Data

        //All Animations
        private AnimationLayer animationLayer;

        #endregion
        public string costumePrefix = "default";
        public GameObject explosionPrefab;
        public GameObject[] laserAccesories;
        /// <summary>
        /// Called by LaserLightCannon when it is enabled; Update clears the reference and hides the
        /// accessories again once the laser object goes inactive.
        /// </summary>
        public void SetLaserObject(GameObject laser)
        {
            this.laser = laser;
            laserAccesories.ForEach(g => g.SetActive(true));
        }

        /// <summary>
        /// Freezes the charge animation while the game is paused, so a super shot cannot complete
        /// during the pause.
        /// </summary>
        public void Pause()
        {
            if(superBulletCharger.gameObject.activeInHierarchy)
                superBulletCharger.pause();
        }

        public void Resume()
        {
            if(superBulletCharger.gameObject.activeInHierarchy)
                superBulletCharger.play();
        }

        //When the player drags the player
        protected override void OnTouchAnywhere(TouchInfo info)
        {
            // Returning early here prevents a division by zero when turning the drag distance into
            // a velocity.
            if (GameManager.instance.deltaTime == 0)
                return;
            //Calculate speed from delta position
            deltaPositions[deltaIndex] = info.deltaPosition.x * (1 / GameManager.instance.deltaTime);
            float avgSpeed = 0;
            foreach (float pos in deltaPositions)
            {
                avgSpeed += pos;
            }

            // All five slots are averaged, including zeros left after a touch begins, so for
            // example a first sample of 500 gives an average of 100 and speed ramps up over the
            // following frames.
            avgSpeed /= deltaPositions.Length;

            speed = avgSpeed * acceleration;
            deltaIndex++;
            if (deltaIndex >= deltaPositions.Length)
            {
                deltaIndex = 0;
            }

            //Clamp speed
            speed = Mathf.Clamp(speed, -maxSpeed, maxSpeed);
        }

        public void RemovePowerup()
        {
            // Any active laser cannon is pooled as well, so a laser does not outlast the power-up
            // that created it.
            weapon = startingWeapon;
            //When the powerup is removed, move the Laser Laser back if it's active
            LaserLightCannon laserCannon = FindObjectOfType<LaserLightCannon>();
            if(laserCannon != null)
            {
                ObjectPool.RemoveObject(laserCannon.gameObject);
            }
        }

        #region Private Function

        protected override void OnTouchAnywhereBegan(TouchInfo info)
        {
            // A new touch cancels any super shot charge and clears the velocity history so old
            // drags do not affect the new one.
            BackToNormalShooting();
            deltaPositions = new float[5];
            deltaIndex = 0;
            holding = true;
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            // Releasing the touch switches Shoot into its charging branch on the next update.
            shootNormal = false;
            superWeapon.ResetShootTimer();
            holding = false;
        }

        void Awake()
        {
            // The starting weapon fires through StandardFireMode, and Start and ResetWeapon make
            // copies of it for the player.
            startingWeapon.fireWeapon = StandardFireMode;
            startingWeapon.weaponTimer = -1; 
        }

        public void ResetWeapon()
        {
            weapon = new Weapon(startingWeapon);
        }

        void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();
            // Registering as pauseable lets the GameManager call Pause and Resume on this
            // component.
            GameManager.instance.AddPauseable(this);
            animationLayer.SetDefaultAnimation("laser_player_" + costumePrefix + "_idle");
            weapon = new Weapon(startingWeapon); 

            superWeapon = new Weapon(FireSuper, 9999999, -1);

            GetComponent<PlayerHealth>().onTakeDamage += (x, y) =>
            {
                Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(1, 1), 0.5f);
            };
        }
        void Update()
        {
            ProcessTouches();
            // A pooled laser is deactivated rather than destroyed, so activeSelf is how its end is
            // detected.
            if(laser != null && laser.activeSelf == false)
            {
                laser = null;
                laserAccesories.ForEach(g => g.SetActive(false));
            }

            if (!GameManager.instance.paused)
            {
                Shoot();
            }
            else
            {
                BackToNormalShooting();
            }
            
            //Reset speed to 0 if not holding
            if (!holding)
                speed *= 0.75f;

            //Move player
            float move = transform.position.x + (Mathf.Sign(speed) * maxSpeed) * GameManager.instance.deltaTime;
            //Block from moving off-screen
            MapSize mapSize = GameManager.instance.GetMapSize();
            if (move < mapSize.min.x)
            {
                speed = 0;
            }
            // Each check tests a full maxSpeed step in the current direction and zeroes speed if
            // that step would cross the edge; Mathf.Sign gives 1 for zero, so after the first
            // check zeroes speed the second check tests a rightward step.
            float move2 = transform.position.x + (Mathf.Sign(speed) * maxSpeed) * GameManager.instance.deltaTime;
            //Block from moving off-screen
            if (move2 > mapSize.max.x)
            {
                speed = 0;
            }

            transform.Translate(speed * GameManager.instance.deltaTime, 0, 0);
        }

        private bool shootNormal = true;

        private void Shoot()
        {
            if (shootNormal)
            {
                // A leftover charging sound is stopped when normal fire resumes.
                if(superShotSource != null)
                {
                    superShotSource.Stop();
                    superShotSource = null;
                }
                //Fire weapon
                if (weapon.Fire(gameObject))
                {
                    // A sound is picked at random from autoFireClips only on frames where the
                    // weapon actually fired.
                    SoundManager.PlaySFXSound(autoFireClips[UnityEngine.Random.Range(0, autoFireClips.Length)]);
                }
                superBulletCharger.gameObject.SetActive(false);
                //Update weapon, this counts down until it can fire again
                weapon.Update();
            }
            else
            {
                // The charging sound and animation are started once, on the first frame of the
                // charge.
                if(superShotSource == null)
                {
                    superShotSource = SoundManager.PlaySFXSound(superShotClip);
                    superBulletCharger.gameObject.SetActive(true);
                    superBulletCharger.setSequence("laser_supershot_charging", true);
                }
                superWeapon.Update();
                // The shot fires when the non-looping charge sequence has finished playing, and
                // never while the game is paused.
                if(superBulletCharger.isPlaying() == false && !GameManager.instance.IsPaused())
                {
                    FireSuper(gameObject);
                    superBulletCharger.gameObject.SetActive(false);
                    superShotSource = null;
                }
                
            }
        }

        public GameObject Explode()
        {
            gameObject.SetActive(false);
            // The explosion object is returned so GameManager.LostProcess can wait for it to
            // deactivate.
            return ObjectPool.SpawnGameObject(explosionPrefab, transform.position);
        }
        private void OnTriggerEnter2D(Collider2D collision)
        {
            //Check the bullet is a bad bullet
            if (collision.GetComponent<Bullet>() && !collision.GetComponent<Bullet>().isFriendly)
            {
                GetComponent<PlayerHealth>().TakeDamage(1);
                animationLayer.Play("laser_player_" + costumePrefix + "_damage", false, true);
                //Remove the bullet
                ObjectPool.RemoveObject(collision.gameObject);
            }
            else if (collision.GetComponent<Entity>())
            {
                collision.GetComponent<Entity>().OnPlayerCollision(gameObject);
            }
        }

        public void BackToNormalShooting()
        {
            shootNormal = true;
            // Rewinding the charger to its first frame makes the next charge run its whole
            // sequence.
            superBulletCharger.gotoAndStop(1);
            weapon.ResetShootTimer();
        }

        /// <summary>
        /// Used when the game is lost; besides resetting the mode, it also hides the charger.
        /// </summary>
        public void StopSupershot()
        {
            superBulletCharger.gameObject.SetActive(false);
            BackToNormalShooting();
        }

        #endregion
        public void StandardFireMode(GameObject shooter)
        {
            // The bullet appears 50 units above the top of the player's collider and travels
            // straight up.
            ObjectPool.SpawnGameObject(bulletPrefab, new Vector3(transform.position.x,
                GetComponent<Collider2D>().bounds.max.y + 50)).
                GetComponent<Bullet>().direction = Vector3.up;
        }

        public void FireSuper(GameObject shooter)
        {
            // The super bullet starts at a fixed y of -375 under the player's x;
            // BackToNormalShooting then ends the charge cycle.
            Bullet bullet = ObjectPool.SpawnGameObject(superBulletPrefab, new Vector2(transform.position.x, -375)).GetComponent<Bullet>();
            bullet.direction = Vector3.up;
            BackToNormalShooting();
        }
    }
}
