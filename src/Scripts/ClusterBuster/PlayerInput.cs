/*
 * Drives the player's dig. Touch drags set a smoothed rotation speed, and Update turns the player
 * within ±81 degrees and moves it sideways along its tilted up axis. GetMovement gives the
 * per-frame motion, and PlayerScore and Spawner also read its y part. Nothing moves until
 * StartMoving sets started. A boost is a countdown on boostTime that ActivateBoost starts, AddFuel
 * tops up and Update ends, while OnHitRock starts a knockback that scales speed down and back up.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ClusterBuster
{
    public class PlayerInput : InputController, IPauseable
    {
        [SerializeField] private AudioClip idleSound;
        [SerializeField] private AudioClip idleLoopSound;
        [SerializeField] private AudioClip boostSound;
        [SerializeField] private AudioClip boostEndSound;
        [SerializeField] private AudioClip boostLoopSound;
        [SerializeField] private AudioClip deathSound;
        /// <summary>
        /// Multiplier on normal and knockback speed, 0 to 1; a knockback drops it toward 0 and
        /// Update raises it by 2 per second afterwards, so recovery from 0 takes 0.5 s.
        /// </summary>
        private float currentSpeed = 1.0f;
        [SerializeField]
        private float speedY;
        /// <summary>
        /// Tilt limit in degrees either side of upright, applied in Update after the z angle is
        /// mapped into -180..180.
        /// </summary>
        private float maxRotation = 81.0f;
        [SerializeField]
        private float maxSpeed = 1000.0f;
        [SerializeField]
        private float digHoleDelay;
        private float digHoleTimer;
        [SerializeField] private GameObject digHoleObject;
        private GameObject lastDigHole;
        public GameObject explosionPrefab;

        /// <summary>
        /// Degrees per second of tilt change, set from the averaged drag speed in OnTouchAnywhere
        /// and multiplied by 0.7 each frame once the touch is released.
        /// </summary>
        private float rotationSpeed;
        [SerializeField]
        private float rotationDamping;
        private Vector2 mouseDeltaPos;
        private Vector2 mouseLastPos;
        public float boostDuration = 10.0f;
        public bool boosting;
        public float boostTime;
        private int blueTime;

        /// <summary>
        /// Added to -speedY during a boost: with speedY 300, normal motion is 300 units per second
        /// along -up and boosted motion is 800.
        /// </summary>
        private float boostSpeed = -500.0f;

        [SerializeField]
        private float shakeAmount;
        [SerializeField]
        private float totalShakeTime;
        private Vector2 shakeDirection;
        private float shakeTimer;

        private AudioClip loopingClip;
        private ScreenShake shake;
        private Vector2 lastShake;

        private bool holding;

        private int deltaIndex;
        /// <summary>
        /// Ring buffer of the last five horizontal drag speeds; deltaIndex is the next slot to
        /// overwrite.
        /// </summary>
        private float[] deltaPositions = new float[5];

        private AnimationLayer animationLayer;

        private AudioSource currentLoopingSound;

        private bool started = false;

        /// <summary>
        /// Remembers the clip of the looping sound so Resume can restart it; one-shot sounds are
        /// not tracked here.
        /// </summary>
        public void Pause()
        {
            if(currentLoopingSound != null)
            {
                loopingClip = currentLoopingSound.clip;
                currentLoopingSound.Stop();
            }
        }

        public void Resume()
        {
            if(loopingClip != null)
            {
                // SoundManager hands back a new AudioSource, so looping has to be set on it again.
                currentLoopingSound = SoundManager.PlaySFXSound(loopingClip);
                currentLoopingSound.loop = true;
            }
        }

        private void Awake()
        {
            animationLayer = GetComponent<AnimationLayer>();
        }

        // Use this for initialization
        void Start()
        {
            shake = Camera.main.GetComponent<ScreenShake>();
            GetComponent<PlayerHealth>().onTakeDamage += OnTakeDamage;

            animationLayer.SetDefaultAnimation("idle");
            animationLayer.Pause();
            // Registering here is what lets GameManager call Pause and Resume.
            GameManager.instance.AddPauseable(this);
        }

        public void AddFuel(int amount)
        {
            // Fuel uses the same units as the boost countdown and is capped at boostDuration, e.g.
            // 8 remaining plus 5 gives 10 with the default duration.
            boostTime += amount;
            if(boostTime > boostDuration)
            {
                boostTime = boostDuration;
            }
        }

        private void OnTakeDamage(object sender, System.EventArgs args)
        {
            // Death effects fire only when health is exactly 0; the camera shake plays on every
            // hit.
            if (GetComponent<PlayerHealth>().GetHealth() == 0)
            {
                ObjectPool.SpawnGameObject(explosionPrefab, transform.position);
                SoundManager.PlaySFXSound(deathSound);
                currentLoopingSound.Stop();
            }
            shake.StartShake(new Vector2(2.0f, 2.0f), 0.7f, shake.GetShakeObject());
        }

        public void StartMoving()
        {
            started = true;

            StartCoroutine(StartIdleSound());
        }

        /// <summary>
        /// Plays the intro clip, waits frame by frame until it ends, then replaces any running loop
        /// with the idle loop; StartBoostingSound follows the same pattern with the boost clips.
        /// </summary>
        private IEnumerator StartIdleSound()
        {
            AudioSource startSound = SoundManager.PlaySFXSound(idleSound);

            while(startSound.isPlaying)
            {
                yield return null;
            }
            if (currentLoopingSound != null)
            {
                currentLoopingSound.Stop();
            }
            currentLoopingSound = SoundManager.PlaySFXSound(idleLoopSound);
            currentLoopingSound.loop = true;
        }

        private IEnumerator StartBoostingSound()
        {
            AudioSource startSound = SoundManager.PlaySFXSound(boostSound);

            while (startSound.isPlaying)
            {
                yield return null;
            }
            if (currentLoopingSound != null)
            {
                currentLoopingSound.Stop();
            }
            currentLoopingSound = SoundManager.PlaySFXSound(boostLoopSound);
            currentLoopingSound.loop = true;
        }

        protected override void OnTouchAnywhereBegan(TouchInfo info)
        {
            mouseLastPos = (info.position - (Vector2)Camera.main.transform.position);
            // Clearing the samples keeps speeds from an earlier drag out of the new drag's
            // average.
            deltaPositions = new float[5];
            deltaIndex = 0;
            holding = true;
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            holding = false;
        }

        protected override void OnTouchAnywhere(TouchInfo info)
        {
            mouseDeltaPos = mouseLastPos - (info.position - (Vector2)Camera.main.transform.position);
            // Skipping zero delta time avoids dividing by zero while the game is paused;
            // mouseLastPos is left unchanged, so the next frame measures from the earlier point.
            if (GameManager.instance.deltaTime == 0)
            {
                return;
            }
            // Horizontal drag converted to units per second, positive for rightward movement.
            deltaPositions[deltaIndex] = (-mouseDeltaPos.x) * (1.0f / GameManager.instance.deltaTime);
            float deltaSpeed = 0.0f;
            foreach (float delta in deltaPositions)
            {
                deltaSpeed += delta;
            }
            // Averaging over all five slots, including empty ones after a new touch, softens the
            // start: moving 4 units in a 0.02 s frame gives 200, which averages to 40 until more
            // samples arrive.
            deltaSpeed /= deltaPositions.Length;
            rotationSpeed = deltaSpeed * rotationDamping;
            rotationSpeed = Mathf.Clamp(rotationSpeed, -maxSpeed, maxSpeed);
            deltaIndex++;
            if (deltaIndex >= deltaPositions.Length)
            {
                deltaIndex = 0;
            }
            mouseLastPos = (info.position - (Vector2)Camera.main.transform.position);
        }

        // Update is called once per frame
        void Update()
        {
            if (!started)
            {
                return;
            }
            ProcessTouches();
            digHoleTimer -= GameManager.instance.deltaTime;

            // A new hole is laid when the delay runs out or when the player is more than 50 units
            // from the previous hole.
            if (digHoleTimer <= 0 || Vector2.Distance(lastDigHole.transform.position, transform.position) > 50.0f)
            {
                lastDigHole = ObjectPool.SpawnGameObject(digHoleObject, transform.position + new Vector3(0.0f, 0.0f, 1.0f));
                lastDigHole.transform.rotation = transform.rotation;
                // Adding the delay instead of resetting the timer keeps the overshoot, so holes
                // average one per digHoleDelay.
                digHoleTimer += digHoleDelay;
            }
            if (boostTime > 0)
            {
                boostTime -= GameManager.instance.deltaTime;
                // Invulnerability is refreshed to one second on every boosted frame, so it can
                // outlast the boost by up to one second.
                GetComponent<PlayerHealth>().SetInvulnerability(1.0f);

                shake.SetShake(Random.insideUnitCircle * 0.15f * GameManager.instance.deltaTime, false);
                // The boost ends in the frame the countdown crosses zero: sound switches back to
                // the idle loop and the camera shake is cleared.
                if (boostTime <= 0)
                {
                    boosting = false;
                    SoundManager.PlaySFXSound(boostEndSound);
                    StartCoroutine(StartIdleSound());
                    shake.SetShake(Vector2.zero, true);
                }
            }

            // Euler z comes back in 0..360; values above 180 are made negative, so 350 becomes -10
            // before clamping to ±maxRotation.
            float checkRot = transform.rotation.eulerAngles.z > 180 ? transform.rotation.eulerAngles.z - 360 : transform.rotation.eulerAngles.z;
            
            transform.rotation = Quaternion.Euler(0.0f, 0.0f,
                Mathf.Clamp(checkRot + rotationSpeed * GameManager.instance.deltaTime, -maxRotation, maxRotation));

            if (!holding)
            {
                // Decay is per frame: ten frames without a touch leave about 3% of the turn rate.
                rotationSpeed *= 0.7f;
            }

            if (shakeTimer > 0)
            {
                shakeTimer -= GameManager.instance.deltaTime;
                // During knockback speed follows the remaining fraction of shake time, e.g. 0.5
                // halfway through, and the jitter shrinks the same way.
                currentSpeed = (shakeTimer / totalShakeTime);
                lastShake = Random.insideUnitCircle * shakeAmount * (shakeTimer / totalShakeTime);
            }
            else
            {
                if (currentSpeed < 1.0f)
                {
                    currentSpeed = Mathf.Min(currentSpeed += (2.0f * GameManager.instance.deltaTime), 1.0f);
                }
            }
            // Only the x part is applied to the player here; the y part is what PlayerScore and
            // Spawner read.
            transform.Translate(GetMovement().x, 0.0f, 0.0f, Space.World);
        }

        private IEnumerator FlashBlue()
        {
            blueTime = 0;
            Material mat = GetComponent<PlayerCostume>().GetCostumeData().material;
            mat.SetColor("_FlashColor", new Color(81.0f / 0xFF, 81.0f / 0xFF, 0xFF / 0xFF));
            // While boosting, every 0.05 s blueTime rises by one and the flash follows |0.4
            // sin(blueTime/4)|, which repeats about every 12.6 steps, roughly 0.63 s.
            while (boostTime > 0)
            {
                blueTime++;
                mat.SetFloat("_FlashAmount", Mathf.Abs(0.4f * Mathf.Sin(blueTime / 4.0f)));

                yield return new CustomWaitForSeconds(0.05f, GameManager.instance);
            }
            // Puts the costume material back to white with no flash once boostTime has run out.
            mat.SetColor("_FlashColor", new Color(1.0f, 1.0f, 1.0f, 1.0f));
            mat.SetFloat("_FlashAmount", 0.0f);
        }

        public void ActivateBoost()
        {
            boosting = true;
            // A boost always restarts at the full duration instead of adding to what is left.
            boostTime = boostDuration;

            StartCoroutine(FlashBlue());
            shake.SetShake(Random.insideUnitCircle * 0.25f * GameManager.instance.deltaTime, true);
            if (currentLoopingSound != null)
            {
                currentLoopingSound.Stop();
            }

            StartCoroutine(StartBoostingSound());
        }

        public bool IsBoosting()
        {
            return boosting;
        }

        public int GetBlueTime()
        {
            return blueTime;
        }

        /// <summary>
        /// Returns this frame's displacement. During knockback it pushes along shakeDirection at up
        /// to 1000 units per second plus jitter; otherwise it runs along -transform.up, scaled by
        /// speedY or by the boost speed. The x part is then cut so the collider stops exactly at
        /// the map edge, and the y part is never clamped.
        /// </summary>
        public Vector2 GetMovement()
        {
            if (!started)
            {
                return Vector2.zero;
            }
            Vector2 movement;
            if (shakeTimer > 0)
            {
                movement = new Vector2();
                movement += lastShake * GameManager.instance.deltaTime;
                movement += new Vector2(shakeDirection.x * currentSpeed * 1000.0f * GameManager.instance.deltaTime,
                    shakeDirection.y * currentSpeed * 1000.0f * GameManager.instance.deltaTime);
            }
            else
            {
                if (boosting)
                {
                    movement = new Vector2(transform.up.x * (boostSpeed - speedY) * GameManager.instance.deltaTime,
                   transform.up.y * (boostSpeed - speedY) * GameManager.instance.deltaTime);
                }
                else
                {
                    movement = new Vector2(transform.up.x * currentSpeed * -speedY * GameManager.instance.deltaTime,
                   transform.up.y * currentSpeed * (-speedY * GameManager.instance.deltaTime));
                }
            }
            // Example: bounds max x at 495, map max at 500 and a planned step of 8 give a returned
            // step of 5.
            if(movement.x + GetComponent<Collider2D>().bounds.max.x > GameManager.instance.GetMapSize().max.x)
            {
                return new Vector2(GameManager.instance.GetMapSize().max.x - GetComponent<Collider2D>().bounds.max.x, movement.y);
            }
            if (movement.x + GetComponent<Collider2D>().bounds.min.x < GameManager.instance.GetMapSize().min.x)
            {
                return new Vector2(GameManager.instance.GetMapSize().min.x - GetComponent<Collider2D>().bounds.min.x, movement.y);
            }
            return movement;
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.GetComponent<Entity>())
            {
                collision.GetComponent<Entity>().OnPlayerCollision(gameObject);
                
            }
            if (collision.GetComponent<Rock>())
            {
                // Sparks appear 220 units behind the player along its up axis and are turned to
                // face the player.
                Vector3 sparkPosition = transform.position - transform.up.normalized * 220.0f;
                Instantiate(collision.GetComponent<Rock>().sparkParticle, sparkPosition,
                    Quaternion.LookRotation(transform.position - sparkPosition));
            }
        }

        public void DamageAnimation()
        {
            animationLayer.Play("damage");
        }

        public float GetSpeed()
        {
            return speedY;
        }

        public void OnHitRock()
        {
            // Knockback points opposite the current motion; if the player is not moving, the
            // normalized direction is zero and only the jitter remains.
            shakeDirection = -GetMovement().normalized;
            shakeTimer = totalShakeTime;
        }

        public void StopShaking()
        {
            shakeTimer = 0;
        }

        private void OnDestroy()
        {
            explosionPrefab = null;
            digHoleObject = null;
        }
    }
}
