/*
 * Moves the player left and right from on-screen buttons or touches, speeding up while a direction
 * is held and easing to a stop otherwise. It keeps the body and face animations in step with
 * walking, damage and catches. A timed shooting mode fires a pooled bullet at a Bad falling object
 * once per cooldown. Movement and timers run in Update on the game manager's clock, while
 * FixedUpdate chooses animation changes. Pausing only freezes the two clips; Update checks the
 * manager's pause flag itself.
 */
using UnityEngine;
using UnityEngine.UI;
using GAF.Core;

namespace MeepMorpMaster
{
    public class PlayerInput : InputController, IPauseable
    {
        public Text shootingText;
        public GameObject bulletPrefab;

        public float acc = 5.0f;
        public float maxSpeed = 20.0f;
        float shootingCooldown = 1.0f;

        float currentSpeed = 0.0f;
        bool down = false;
        /// <summary>
        /// Holds -1 or 1 once a side is pressed. The Up handlers clear down only when the released
        /// side matches it, so letting go of the old side after pressing the new one keeps the
        /// player moving.
        /// </summary>
        int direction;

        bool shooting;
        float shootTime;
        float timeLeftShooting;

        BasketScript basketScript;

        /// <summary>
        /// Counts down every frame. While it is above 0, or while the basket reports capacity above
        /// 0, the face picks a positive sequence. PlayGetAnimation resets it to 5 s.
        /// </summary>
        float happyTimes = 5f;

        string animPrefix = "";
        GAFBakedMovieClip bodyClip;
        GAFBakedMovieClip faceClip;
        bool animPaused;

        [SerializeField]
        AudioClip[] excitedLines;
        [SerializeField]
        AudioClip[] neutralLines;
        [SerializeField]
        AudioClip zapClip;


         public void PlayExcitedLine()
        {
            SoundManager.PlaySFXSound(excitedLines.SelectRandom(), 1, null, 0.33f);
        }
       public void PlayNeutralLine()
        {
            SoundManager.PlaySFXSound(neutralLines.SelectRandom(), 1, null, 0.33f);
        }

        void Start()
        {
            GameManager.instance.AddPauseable(this);
            basketScript = GetComponentInChildren<BasketScript>();

            // The costume child is looked up by the name PlayerCostume returns, and its body and
            // face children must hold the baked clips.
            Transform costume = transform.Find(GetComponent<PlayerCostume>().GetCostume());

            animPrefix =  "mm_peridot";

            bodyClip = costume.Find("body").GetComponent<GAFBakedMovieClip>();
            faceClip = costume.Find("face").GetComponent<GAFBakedMovieClip>();
            
            bodyClip.setSequence(animPrefix + "_idle", true);
            faceClip.gameObject.SetActive(false);
        }

        public void LeftDown()
        {
            down = true;
            direction = -1;
        }
        public void RightDown()
        {
            down = true;
            direction = 1;
        }
        public void LeftUp()
        {
            if (direction == -1)
                down = false;
        }
        public void RightUp()
        {
            if (direction == 1)
                down = false;
        }

        public void Pause()
        {
            animPaused = true;
            bodyClip.pause();
            faceClip.pause();
        }

        public void Resume()
        {
            animPaused = false;
            bodyClip.play();
            faceClip.play();
        }

        /// <summary>
        /// Opens a 10 s shooting window. Update counts it down, shows the rounded seconds left
        /// above the player and calls DisableShooting at 0.
        /// </summary>
        public void EnableShooting()
        {
            shooting = true;
            timeLeftShooting = 10f;
            shootingText.text = (timeLeftShooting).ToString();
            shootingText.gameObject.SetActive(true);
        }

        public void DisableShooting()
        {
            shooting = false;
            shootingText.gameObject.SetActive(false);
        }


        /// <summary>
        /// A touch on an Oil-tagged collider does not steer, and no touch steers while the catch
        /// animation plays. Otherwise the side of the camera's x decides the direction, and a touch
        /// exactly at that x does nothing.
        /// </summary>
        protected override void OnTouchAnywhere(InputController.TouchInfo info)
        {
            Collider2D col = Physics2D.OverlapPoint(info.position);
            if (bodyClip.currentSequence.name == animPrefix + "_mmget")
                return;

            if (col == null || col.tag != "Oil")
            {
                if (info.position.x > Camera.main.transform.position.x)
                {
                    down = true;
                    direction = 1;
                }
                else if (info.position.x < Camera.main.transform.position.x)
                {
                    down = true;
                    direction = -1;
                }
            }
        }
        protected override void OnTouchAnywhereEnded(InputController.TouchInfo info)
        {
            // A release stops movement whichever side was held; it changes nothing only while
            // direction is still 0.
            if (direction == 1)
                down = false;
            if (direction == -1)
                down = false;
        }

        void Update()
        {
            if (GameManager.instance.IsPaused())
                return;

            ProcessTouches();
            happyTimes -= GameManager.instance.deltaTime;


            if (down)
            {
                // Speed changes by acc per frame, not per second. With the defaults of acc 5 and
                // maxSpeed 20, holding right reaches full speed on the fourth frame. After
                // release, 90% is kept each frame, so 20 falls to about 7 after ten frames.
                currentSpeed += acc * direction;
                currentSpeed = Mathf.Clamp(currentSpeed, -maxSpeed, maxSpeed);
                // The facing is flipped through x scale, so moving right gives a scale of -1.
                transform.localScale = new Vector3(-direction, 1, 1);

            }
            else
            {
                currentSpeed = currentSpeed * 0.9f;
                
            }

            if(shooting)
            {
                if(shootTime > 0)
                {
                    shootTime -= GameManager.instance.deltaTime;
                }

                timeLeftShooting -= GameManager.instance.deltaTime;
                if(timeLeftShooting <= 0)
                {
                    DisableShooting();
                }

                // A new shot is only armed when a Bad object exists. With none, shootTime stays at
                // or below 0 and the search runs again every frame. The first Bad object
                // FindObjectsOfType returns becomes the target.
                if (shootTime <= 0)
                {
                    FallingObject[] objects = FindObjectsOfType<FallingObject>();
                    foreach (var obj in objects)
                    {
                        if (obj.tag == "Bad")
                        {
                            shootTime = shootingCooldown;
                            var bullet = ObjectPool.SpawnGameObject(bulletPrefab);
                            bullet.transform.position = transform.position + new Vector3(0, 100);
                            bullet.GetComponent<Bullet>().SetTargetObject(obj.gameObject);
                            break;
                        }
                    }
                }
                shootingText.text = (Mathf.RoundToInt( timeLeftShooting)).ToString();
                shootingText.transform.position = transform.position + new Vector3(0, 400);
            }

            // Looks ahead by two full-speed frames in the direction of motion and stops the player
            // when that point is past a map edge. With maxSpeed 20 and deltaTime 0.02, the checked
            // point is 0.8 units past the current x.
            if (transform.position.x + 2f * Mathf.Sign(currentSpeed) * maxSpeed * GameManager.instance.deltaTime < GameManager.instance.GetMapSize().min.x)
            {
                currentSpeed = 0;
            }
            if (transform.position.x + 2f * Mathf.Sign(currentSpeed) * maxSpeed * GameManager.instance.deltaTime > GameManager.instance.GetMapSize().max.x)
            {
                currentSpeed = 0;
            }
            transform.position = new Vector3(transform.position.x + currentSpeed * GameManager.instance.deltaTime, transform.position.y, transform.position.z);
        }

        /// <summary>
        /// While moving, walk replaces idle or a finished damage clip but never the catch clip, and
        /// leaving a finished damage clip also picks a new face. When not moving, walk or a
        /// finished catch or damage clip goes back to idle. The face is shown once walking starts
        /// and hidden again at idle.
        /// </summary>
        void FixedUpdate()
        {
            if (animPaused)
                return;

             if (down)
            {
                if( (bodyClip.currentSequence.name.EndsWith("damage") && !bodyClip.isPlaying()) || 
                    (!bodyClip.currentSequence.name.EndsWith("damage") && !bodyClip.currentSequence.name.EndsWith("mmget"))
                     )
                {
                    if (bodyClip.currentSequence.name.EndsWith("mmget") || bodyClip.currentSequence.name.EndsWith("damage"))
                        UpdateFaceAnim();

                    bodyClip.setSequence(animPrefix + "_walk", true);
                    
                }
            }
            else if(bodyClip.currentSequence.name.EndsWith("idle") ||  
                ( bodyClip.currentSequence.name.EndsWith("damage") && !bodyClip.isPlaying() ||
                 bodyClip.currentSequence.name.EndsWith("mmget") && !bodyClip.isPlaying() || 
                bodyClip.currentSequence.name.EndsWith("walk")))
            {
               bodyClip.setSequence(animPrefix + "_idle", true);

            }

            // face sequences
            if (!faceClip.gameObject.activeInHierarchy)
            {
                // We don't activate face when we're the idle faces.
                if (bodyClip.currentSequence.name.EndsWith("walk"))
                    UpdateFaceAnim();
            }
            else if (bodyClip.currentSequence.name.EndsWith("idle"))
            {
                faceClip.gameObject.SetActive(false);
            }
        }


        public float GetSpeed()
        {
            return currentSpeed;
        }

        public void PlayHurtAnimation()
        {
            bodyClip.setSequence(animPrefix + "_damage", true);
            faceClip.gameObject.SetActive(false);
        }

        public void PlayGetAnimation()
        {
            bodyClip.setSequence(animPrefix + "_mmget", true);
            faceClip.gameObject.SetActive(false);
            happyTimes = 5f;
        }

        void OnTriggerStay2D(Collider2D other)
        {
            if (other.tag == "Oil")
            {
                // Each physics step inside an Oil trigger keeps only 10% of the speed.
                currentSpeed = currentSpeed * .1f;

            }
        }

        /// <summary>
        /// Does nothing during the catch animation. Otherwise it shows the face and picks variant 1
        /// or 2, since the integer Random.Range excludes its upper bound.
        /// </summary>
        public void UpdateFaceAnim()
        {
            if (bodyClip.currentSequence.name.EndsWith("_mmget"))
                return;

            if( !faceClip.gameObject.activeInHierarchy )
                faceClip.gameObject.SetActive(true);


            if (basketScript.GetCapacity() > 0 || happyTimes > 0 )
            {
                faceClip.setSequence(animPrefix + "face_positive" + Random.Range(1, 3), true);
            }
            else
            {
                faceClip.setSequence(animPrefix + "face_negative" + Random.Range(1, 3), true);
            }
        }
    }
}
