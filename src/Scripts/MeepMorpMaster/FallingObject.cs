/*
 * A pooled falling item that picks a random sprite, falls and spins each frame on the game
 * manager's clock, and ends in one of several timed removal sequences. Awake and OnEnable prepare
 * it for each reuse. A single sprite index selects the sprite, the glow sprite and the top and
 * bottom offsets, so those four lists must line up by index. Landing on a Ground-tagged trigger
 * stops it, hurts the player if it is tagged Good, shakes it and fades it out. LapiHands and other
 * scripts trigger the other exits through HitByLapis, Collected and the coroutines. Pause and
 * Resume only freeze its particle system, and Update checks the manager's pause flag itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MeepMorpMaster
{
    public class FallingObject : MonoBehaviour, IPauseable
    {
        /// <summary>
        /// Indexed by currentSprite, so each entry belongs to the sprite at the same position in
        /// spriteArray.
        /// </summary>
        public List<float> bottomOffsets = new List<float>();
        public List<float> topOffsets = new List<float>();
        public GameObject disappearParticles;
        public GameObject hitGroundParticle;
        public Material androidMaterial;
        public Material normalMaterial;
        public List<Sprite> spriteArray;
        /// <summary>
        /// Read with the same currentSprite as spriteArray, so it needs at least as many entries as
        /// spriteArray.
        /// </summary>
        public List<Sprite> glowSpriteArray;
        /// <summary>
        /// Set in RandomizeGraphic and shared by the sprite, glow sprite and offset lookups.
        /// </summary>
        protected int currentSprite;
        /// <summary>
        /// While true, Update skips both rotation and falling; OnEnable clears it.
        /// </summary>
        public bool stopMoving;
        float fallSpeed;
        float rotationSpeed;
        bool glowing;
        /// <summary>
        /// Starts true and is cleared only in OnEnable, so the object counts as collected until it
        /// has been enabled.
        /// </summary>
        bool collected = true;
        ParticleSystem particles;

        /// <summary>
        /// Elapsed time of the landing bounce; Shake resets it to zero at the end so the next
        /// bounce starts fresh.
        /// </summary>
        protected float shakeTime;
        protected Vector2 shakeStartPos;

        void Awake()
        {
            // The sprite must be chosen before it is measured, because the collider is sized from
            // this sprite's bounds.
            RandomizeGraphic();
            Vector2 size = GetComponent<SpriteRenderer>().sprite.bounds.size;

            particles = GetComponentInChildren<ParticleSystem>();
            GetComponent<SpriteRenderer>().material = androidMaterial;

            GameManager.instance.AddPauseable(this);
            if (gameObject.GetComponent<BoxCollider2D>() == null)
            {
                // The circle radius is a quarter of width plus height: a 100 by 60 sprite gives
                // (100 + 60) / 4 = 40.
                gameObject.GetComponent<CircleCollider2D>().radius = (size.x + size.y) / 4f;
                gameObject.GetComponent<CircleCollider2D>().offset = new Vector2(0, 0);
            }
            else
            {
                gameObject.GetComponent<BoxCollider2D>().size = size;
                gameObject.GetComponent<BoxCollider2D>().offset = new Vector2(0, 0);
            }
        }

        /// <summary>
        /// Runs on every reuse from the pool. It undoes what the removal paths changed: scale from
        /// FlashOut, the flash value, alpha from RemoveAfter, the disabled collider, and the stop
        /// and collected flags.
        /// </summary>
        void OnEnable()
        {
            transform.localScale = Vector3.one; 
            
            GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0f);
 
 
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

            // A new sprite is drawn on each reuse, while the collider keeps the size set in Awake.
            RandomizeGraphic();
            
            gameObject.GetComponent<Collider2D>().enabled = true;
            // The magnitude is 15 to 60 degrees per second. Random.Range(0, 2) gives 0 or 1, and
            // (n - 0.5) * 2 maps that to -1 or +1, so the spin direction is random.
            rotationSpeed = Random.Range(15f, 60f) * ((Random.Range(0, 2) - 0.5f) * 2f);
            stopMoving = false;
            collected = false;


            // A hit particle attached by HitByLapis or on landing would otherwise stay on the
            // reused object, so it is detached and returned to the pool.
            var hitParticle = transform.Find("hitParticle");
            if (hitParticle != null)
            {
                hitParticle.parent = null;
                ObjectPool.RemoveObject(hitParticle.gameObject);

            }


        }

        public void Pause()
        {
            if (particles)
            {
                var main = particles.main;
                main.simulationSpeed = 0;

            }
        }

        public void Resume()
        {
            if (particles)
            {
                var main = particles.main;
                main.simulationSpeed = 1;

            }
        }


        protected virtual void RandomizeGraphic()
        {
            currentSprite = Random.Range(0, spriteArray.Count);
            GetComponent<SpriteRenderer>().sprite = spriteArray[currentSprite];
        }

        public void SetFallSpeed(float speed)
        {
            fallSpeed = speed;
        }

        public void ShouldRotate(bool rotate)
        {
            // Passing true keeps the current speed rather than drawing a new one, so a spin set to
            // 0 stays off until the next OnEnable.
            rotationSpeed = rotate ? rotationSpeed : 0;
        }

        public bool IsCollected()
        {
            return collected;
        }

        /// <summary>
        /// Stops the fall and disables the collider so no more triggers fire; subclasses can extend
        /// it.
        /// </summary>
        public virtual void Collected()
        {
            SetFallSpeed(0);
            gameObject.GetComponent<Collider2D>().enabled = false;
            collected = true;
        }

        public float GetBottomOffset()
        {
            return bottomOffsets[currentSprite];
        }

        public float GetTopOffset()
        {
            return topOffsets[currentSprite];
        }

        /// <summary>
        /// Each call shifts the object a tenth of the horizontal gap toward a point 50 units left
        /// of the player, capped at 15 units: a gap of 80 moves 8 and a gap of 400 moves 15. A
        /// stopped object, with fallSpeed 0, is not moved but still starts glowing.
        /// </summary>
        public void MoveToPlayer()
        {
            if (fallSpeed != 0)
            {
                var x = GameManager.instance.player.transform.position.x - 50 - transform.position.x;
                transform.position += new Vector3(Mathf.Min(15f, Mathf.Abs(x) / 10f) * Mathf.Sign(x), 0);
            }

            if (!glowing)
            {
                StartGlowing();
            }
        }

        public void StartGlowing()
        {
            glowing = true;
            GetComponent<SpriteRenderer>().sprite = glowSpriteArray[currentSprite];
        }

        public void StopGlowing()
        {
            glowing = false;
            GetComponent<SpriteRenderer>().sprite = spriteArray[currentSprite];
        }



        void Update()
        {
            if (GameManager.instance.IsPaused() || stopMoving)
            {
                return;
            }

            transform.Rotate(0, 0, rotationSpeed * GameManager.instance.deltaTime);

            transform.position = new Vector3(transform.position.x, transform.position.y - (fallSpeed * GameManager.instance.deltaTime), transform.position.z);
        }

        /// <summary>
        /// Pushes Bad objects sideways away from Good ones within 350 units. A Good object asks
        /// each nearby Bad one to move itself. A Bad object near a Good one moves only while at or
        /// above the map's top edge, then checks again from its new place, down to a depth of six
        /// calls.
        /// </summary>
        public void MoveCloseColliders(int recursions = 0)
        {
            float range = 350;
            if (recursions > 5)
            {
                return;
            }

            var colliders = Physics2D.OverlapCircleAll(transform.position, range);
            for (int i = 0; i < colliders.Length; i++)
            {
                //do not collide with itself
                if (colliders[i].gameObject == gameObject)
                {
                    continue;
                }

                var xDistance = transform.position.x - colliders[i].transform.position.x;

                if (tag == "Good" && colliders[i].tag == "Bad")
                {
                    colliders[i].GetComponent<FallingObject>().MoveCloseColliders();
                }
                else if (tag == "Bad" && colliders[i].tag == "Good")
                {
                    // A Bad object below the top edge stays where it is, and the return also ends
                    // the scan of the remaining colliders.
                    if (transform.position.y < GameManager.instance.GetMapSize().max.y)
                    {
                        return;
                    }
                    // Moves at least 50 units away from the Good object. With the Good one 100
                    // units to the left (xDistance 100), the move is max(50, 385 - 100) = 285 to
                    // the right, which leaves the two 385 units apart.
                    transform.Translate(Mathf.Max(50f, 1.1f * range - Mathf.Abs(xDistance)) * Mathf.Sign(xDistance), 0, 0);
                    // The assignment also raises the local counter, so later iterations of this
                    // loop that meet another Good object recurse from a greater depth.
                    MoveCloseColliders(recursions = recursions + 1);
                }
            }
        }


        /// <summary>
        /// Runs in three phases. First the object slides over 0.4 s from where it is to a random
        /// point within 150 units of the world origin. Next it toggles the flash value every 0.1 s
        /// for the whole tenths of hangTime, then waits out the remainder. Last it shrinks toward
        /// 0.2 scale while moving to 250 units inside the map's top-right corner over 0.6 to 1 s,
        /// and then returns itself to the pool.
        /// </summary>
        public IEnumerator FlashOut(float hangTime)
        {
            Vector3 startingPosition = transform.position;
            Vector3 waitingPosition = Random.insideUnitCircle * 150f;
            float movementTimeDuration = 0.4f;
            float movementTimeLeft = movementTimeDuration;
            while (true)
            {
                if (movementTimeLeft > 0)
                {
                    movementTimeLeft -= GameManager.instance.deltaTime;
                    // The fraction runs from 1 down to 0, so Lerp moves from startingPosition
                    // toward waitingPosition.
                    transform.position = Vector3.Lerp(waitingPosition, startingPosition, movementTimeLeft / movementTimeDuration);
                    yield return null;
                }
                else
                {
                    movementTimeLeft = 0.0f;
                    transform.position = Vector3.Lerp(waitingPosition, startingPosition, movementTimeLeft / movementTimeDuration);
                    break;
                }
            }

            bool lastState = false;
            // For hangTime 0.35 this runs 3 toggles, ending with the flash on, and the wait below
            // covers the leftover 0.05 s.
            for (int i = 0; i < Mathf.Floor(hangTime / 0.1f); i++)
            {
                movementTimeLeft = 0.1f;
                while (true)
                {
                    movementTimeLeft -= GameManager.instance.deltaTime;
                    if (movementTimeLeft < 0.0f)
                    {
                        lastState = !lastState;
                        GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", lastState?1:0);
                        break;
                    }
                    yield return null;
                }
            }
            yield return new CustomWaitForSeconds(hangTime - Mathf.Floor(hangTime / 0.1f) * 0.1f, GameManager.instance);
            // Clears the flash however many toggles ran.
            transform.GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", 0);


            startingPosition = transform.position;
            waitingPosition = GameManager.instance.GetMapSize().max - new Vector2(250f, 250f);
            movementTimeDuration = Random.Range(0.6f, 1f);
            movementTimeLeft = movementTimeDuration;

            while (true)
            {
                if (movementTimeLeft > 0)
                {
                    movementTimeLeft -= GameManager.instance.deltaTime;

                    // Uses the same fraction as the movement, so the object shrinks from full size
                    // to 0.2 as it travels.
                    transform.localScale = Vector3.Lerp(new Vector3(0.2f, 0.2f, 0.2f), Vector3.one, movementTimeLeft / movementTimeDuration);

                    transform.position =  Vector3.Lerp(waitingPosition, startingPosition, movementTimeLeft / movementTimeDuration);
                    yield return null;
                }
                else
                {
                    ObjectPool.RemoveObject(gameObject);
                    break;
                }
            }
        }

        /// <summary>
        /// Stops spinning and flickers the flash value for about one second, switching it on while
        /// sin(25 t) is positive, which gives a period of about 0.25 s. It then hides the sprite,
        /// detaches from any parent and emits 50 particles from a pooled disappear effect. Once no
        /// particles remain, both objects go back to the pool.
        /// </summary>
        public IEnumerator HitByGreenItem()
        {
            rotationSpeed = 0;
            float time = 0f;

            while (time < 1.0f)
            {
                time += GameManager.instance.deltaTime;
                GetComponent<SpriteRenderer>().material.SetFloat("_FlashAmount", Mathf.Sin(25f*time) > 0f ? 1 : 0);
                yield return null;
            }
            GetComponent<SpriteRenderer>().enabled = false;

            transform.parent = null;
            GameObject particles = ObjectPool.SpawnGameObject(disappearParticles, transform.position);
            ParticleSystem system = particles.GetComponent<ParticleSystem>();
            system.Emit(50);
            while (system.particleCount > 0)
            {
                yield return null;
            }
            ObjectPool.RemoveObject(particles);
            ObjectPool.RemoveObject(gameObject);
            GetComponent<SpriteRenderer>().enabled = true;
        }

        /// <summary>
        /// Stops the fall but keeps the collider and spin. It attaches a pooled hit particle, which
        /// OnEnable later detaches, and fades the object out through RemoveAfter.
        /// </summary>
        public void HitByLapis()
        {
            SetFallSpeed(0);

            Transform instance = ObjectPool.SpawnGameObject(hitGroundParticle, transform.position).transform;
            instance.localRotation = Quaternion.identity;
            instance.parent = gameObject.transform;
            StartCoroutine(RemoveAfter(0.25f));
        }

        /// <summary>
        /// Only Ground contacts count. Landing stops the object and turns off its collider so it
        /// cannot trigger twice. A Good object costs the player 1 health, plays the hurt animation
        /// and shakes the camera, while any other object gets a hit particle instead.
        /// </summary>
        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Ground")
            {
                SetFallSpeed(0);
                GetComponent<Collider2D>().enabled = false;
                // Shake offsets every frame from this position, so it must be stored before Shake
                // starts.
                shakeStartPos = transform.position;
                rotationSpeed = 0;
                if (tag == "Good")
                {
                    GameManager.instance.player.GetComponent<PlayerHealth>().TakeDamage(1);
                    GameManager.instance.player.GetComponent<PlayerInput>().PlayHurtAnimation();
                    Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(2f, 2f), 0.5f);
                }
                else
                {
                    Transform instance = ObjectPool.SpawnGameObject(hitGroundParticle, transform.position).transform;
                    instance.localRotation = Quaternion.identity;
                    instance.parent = gameObject.transform;
                }

                StartCoroutine(Shake());
                StartCoroutine(RemoveAfter(0.25f));
            }
        }

        public virtual void OnHitBasket(BasketScript basket)
        {

        }

        /// <summary>
        /// Waits the given time on the manager's clock and starts a 0.25 s LeanTween alpha fade. It
        /// waits that fade out by counting on down to -0.25, then restores full alpha so the object
        /// is opaque when reused, and pools it.
        /// </summary>
        IEnumerator RemoveAfter(float seconds)
        {
            while (seconds > 0.0f)
            {
                seconds -= GameManager.instance.deltaTime;
                yield return null;
            }

            LeanTween.alpha(gameObject, 0.0f, 0.25f);

            while (seconds > -0.25f)
            {
                seconds -= GameManager.instance.deltaTime;
                yield return null;
            }

            gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            ObjectPool.RemoveObject(gameObject);
        }

        /// <summary>
        /// Bounces the object up by |sin(10 t)| times an amplitude that drops from 50 to 43.75 over
        /// 0.25 s. At t = 0.15 the lift is about 0.997 × 46.25 ≈ 46 units. Each frame sets the
        /// position from shakeStartPos, so offsets do not accumulate.
        /// </summary>
        IEnumerator Shake()
        {
            while (shakeTime < 0.25f)
            {
                transform.position = shakeStartPos + new Vector2(0, Mathf.Abs(Mathf.Sin(shakeTime * 10f) * (50f - shakeTime * 50f * .5f)));
                shakeTime += GameManager.instance.deltaTime;
                yield return null;
            }
            shakeTime = 0;
        }
    }
}
