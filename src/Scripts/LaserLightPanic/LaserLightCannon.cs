using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Method used by the player to clean enemies off the board
    /// </summary>
    public class LaserLightCannon : Bullet
    {
        private float timer;
        public float time;

        [SerializeField]
        private Transform maskTransform;
        [SerializeField]
        private BoxCollider2D boxCollider;

        public override void ResetObject()
        {
            base.ResetObject();
            transform.position = new Vector3(GameManager.instance.player.transform.position.x, 700, 90);
            timer = time;
        }

        void OnEnable()
        {
            // Registers with the player so the laser accessories show. PlayerInput hides them
            // again once this object is inactive.
            GameManager.instance.player.GetComponent<PlayerInput>().SetLaserObject(gameObject);
        }
        void Start()
        {
            timer = time;
        }
        #region Public Functions

        /// <summary>
        /// Custom move entity to always move the laser to the player and use a lerp on the Y-axis.
        /// When the timer is done, the object is deactivated
        /// </summary>
        public override void MoveEntity()
        {
            // Runs from 0 to (time + 2.5) / time. Lerp clamps above 1, so with time 2 the beam
            // rises to y 800 by timer 0 and stays there until -2.5.
            float percent = (time - timer) / time;
            transform.position = new Vector3(GameManager.instance.player.transform.position.x, Mathf.Lerp(-700, 800, percent), 90);

            //When the time is finished, let the laser disappear by pooling it
            if(timer > -2.5f)
            {
                timer -= GameManager.instance.deltaTime;
                if(timer <= - 2.5f)
                {
                    // Reset before pooling so the next spawn starts with a full timer at the
                    // player's x.
                    ResetObject();
                    ObjectPool.RemoveObject(gameObject);
                }
            }
        }

        protected override void Update()
        {
            MoveEntity();
        }

        /// <summary>
        /// Empty override that prevents the LLC from bouncing off any object
        /// </summary>
        public override void OnOtherCollision(GameObject other)
        {

        }
        public override void OnPlayerCollision(GameObject player)
        {
        }
        #endregion
    }
}
