using UnityEngine;
using GAF.Core;

namespace MeepMorpMaster
{
    /// <summary>
    /// An object the player grabs, drags and flings. The fling force comes from the latest few drag
    /// deltas.
    /// </summary>
    public class SwipeObject : MonoBehaviour, IPauseable
    {

        public Sprite brokenSprite;
        public Sprite tossSprite;
        public GameObject unbrokenClip;

        private Rigidbody2D body;

        // Store the first few deltaPositions so we can find an average later
        int deltaPositions = 5;
        /// <summary>
        /// A ring buffer of the last five touch deltas. arrIndex wraps to 0 at the end.
        /// </summary>
        private Vector2[] deltaPosArray;
        private int arrIndex;
        private Vector2 velocityBeforePause; // Store the velocity for if we should pause
        [SerializeField]
        AudioClip breakClip;
        [SerializeField]
        AudioClip squishClip;

        float timeToNextSquish;

        void Start()
        {
            deltaPosArray = new Vector2[deltaPositions];
            body = GetComponent<Rigidbody2D>();
            // Registered once in Start, so pooled reuse does not register it again.
            GameManager.instance.AddPauseable(this);
        }

        private void OnEnable()
        {
            // If unassigned, the animated clip is looked up among the children on first enable.
            if(!unbrokenClip)
            {
                unbrokenClip = GetComponentInChildren<GAFBakedMovieClip>().gameObject;
            }
            // Resets a reused instance to its unbroken state. The collider comes back on because a
            // throw turns it off.
            GetComponent<BoxCollider2D>().enabled = true;
            GetComponent<SpriteRenderer>().sprite = null;
            unbrokenClip.SetActive(true);
        }

        public void Pause()
        {
            // Pause keeps the velocity so Resume can restore it after gravity and motion were
            // zeroed.
            velocityBeforePause = body.velocity;
            body.velocity = Vector2.zero;
            body.gravityScale = 0;
            if (unbrokenClip.activeInHierarchy)
            {
                unbrokenClip.GetComponent<GAFBakedMovieClip>().pause();
            }
        }

        public void Resume()
        {
            body.gravityScale = 50;
            body.velocity = velocityBeforePause;
            if (unbrokenClip.activeInHierarchy)
            {
                unbrokenClip.GetComponent<GAFBakedMovieClip>().play();
            }
        }

        // Called from the touchController when the player is touching this object and dragging their finger
        public void OnTouch(InputController.TouchInfo info)
        {
            Vector3 movePos = transform.position;
            // Add our deltaPosition
            movePos.x += info.deltaPosition.x;
            movePos.y += info.deltaPosition.y;
            // Overwrites the oldest slot, so the buffer holds the most recent five deltas.
            deltaPosArray[arrIndex] = info.deltaPosition;
            arrIndex++;
            if (arrIndex == deltaPosArray.Length) arrIndex = 0;

            transform.position = movePos;
        }

        // Also called from the touchController when one is touching this object and has just pressed down their finger
        public void OnTouchBegan(InputController.TouchInfo info)
        {
            body.gravityScale = 0;
            body.velocity = Vector2.zero;
            GetComponent<SpriteRenderer>().sprite = tossSprite;
            unbrokenClip.SetActive(false);
        }

        // Called when the player has lifted their finger and we should stop holding the object.
        // Also throws the object, and uses the deltaPosition array to find out how fast. 
        public void OnTouchEnded(InputController.TouchInfo info)
        {
            // Reset our gravity so we don't slow as much
            body.gravityScale = 50;

            // Magnitude is the mean delta length × 1500, and direction is the normalized mean
            // delta. Five deltas of (0,10) give a force of (0,15000). Unwritten slots count as
            // zero, so two moves of (0,10) give only 6000.
            float magnitude = 0;
            Vector2 direction = Vector2.zero;

            // Get the average direction and magnitude from the array
            foreach (Vector2 vector in deltaPosArray)
            {
                direction.x += vector.x;
                direction.y += vector.y;
                magnitude += Mathf.Sqrt(Mathf.Pow(vector.x, 2) + Mathf.Pow(vector.y, 2));
            }
            magnitude /= deltaPosArray.Length;
            magnitude *= 1500;
            direction.x /= deltaPosArray.Length;
            direction.y /= deltaPosArray.Length;

            // A zero mean leaves a zero vector, so no force is added.
            direction.Normalize();

            direction.x *= magnitude;
            direction.y *= magnitude;

            // Reset our deltaPosArray
            deltaPosArray = new Vector2[deltaPositions];

            // Add the force in the correct direction then
            body.AddForce(direction);
            // With the collider off, ground triggers stop. The object falls until Update pools it
            // below the screen.
            GetComponent<Collider2D>().enabled = false;
        }

        // Remove the object when it is off-screen
        void Update()
        {
            // Objects leave through the pool rather than Destroy.
            if (transform.position.y < ScreenConstants.BOTTOM_PORTRAIT)
            {
                ObjectPool.RemoveObject(gameObject);
            }
        }

        // Turn off gravity and velocity if we hit the ground, so we don't skid
        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Ground")
            {
                body.gravityScale = 0;
                body.velocity = Vector2.zero;
                unbrokenClip.SetActive(false);
                GetComponent<SpriteRenderer>().sprite = brokenSprite;
                SoundManager.PlaySFXSound(breakClip);
                // The first squish can play 0.33 s after landing.
                timeToNextSquish = 0.33f;
            }
        }

        private void OnTriggerStay2D(Collider2D other)
        {
            if (other.tag == "Ground")
            {
                body.gravityScale = 0;
                body.velocity = Vector2.zero;
            }
            // Make a squishing sound only if we are being touched
            else if (other.tag == "Player")
            {
                // Counts down only while a Player collider stays in contact. FixedUpdate then
                // plays a squish and restarts the 0.33 s wait.
                timeToNextSquish -= GameManager.instance.deltaTime;
            }
        }

        private void FixedUpdate()
        {
            if (timeToNextSquish <= 0 && GetComponent<SpriteRenderer>().sprite == brokenSprite)
            {
                timeToNextSquish = 0.33f;
                SoundManager.PlaySFXSound(squishClip, Random.Range(0.8f, 1f));
            }
        }
    }
}
