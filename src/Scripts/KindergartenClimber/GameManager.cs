using System.Collections;
using UnityEngine;

namespace KindergartenClimber
{
    public class GameManager : AbstractGameManager
    {
        public static GameManager instance;

        public PlayerController player;

        [HideInInspector]
        public float runningTime;

        private bool secondChance = false;
        private bool bouncingBack = false;

        private int scrollFrame = -1;
        private float scroll;

        void Awake()
        {
            // The first manager wins; a second one only logs, and instance still points at the
            // first.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Multiple GameManagers");
            }
            SetOrientation(ScreenOrientation.Portrait);
        }

        void OnDestroy()
        {
            // Cleared so entities stop updating once the manager is gone.
            instance = null;
        }

        void Start()
        {
            ActivateTrophies();
            CheckTutorial();

            InitCountdown();
            countdownText.DoNotDestroy();
        }

        void Update()
        {
            runningTime += deltaTime;
        }

        //How far the world moves down this frame (the same for every wall and entity of the frame)
        public float GetWorldScroll()
        {
            // Computed once per frame, so every wall and entity scrolls by the same amount
            // whatever order they call in, even after the player moves.
            if (scrollFrame != Time.frameCount)
            {
                scrollFrame = Time.frameCount;
                scroll = player.GetMovement().y * deltaTime;
            }
            return scroll;
        }

        //Trophy 3: one bounce back if the player falls or gets hit
        public void ActivateSecondChance()
        {
            secondChance = true;
        }

        public override void Lost()
        {
            // Extra Lost calls while a bounce back is pending neither spend the chance nor end the
            // game.
            if (bouncingBack)
                return;

            if (secondChance)
            {
                // The second chance is used up by the first loss.
                secondChance = false;
                StartCoroutine(BounceBackNextFrame());
                return;
            }

            base.Lost();
        }

        //The player stops his slide sound right after calling Lost, so put him back a frame later
        IEnumerator BounceBackNextFrame()
        {
            bouncingBack = true;
            yield return null;
            BounceBack();
            bouncingBack = false;
        }

        void BounceBack()
        {
            player.transform.position = player.GetStartPos();
            // Reset runs after moving to the start position, so its facing choice uses the start
            // x.
            player.Reset();
            player.SetStarted(true);
        }

        /// <summary>
        /// Calls after the player watched an ad in the end of the game
        /// </summary>
        public override void ContinueAfterAd()
        {
            BounceBack();
            // Play resumes only when the countdown ends.
            countdownText.countDownOver += AdCountdownOver;
            countdownText.StartCountdown();
        }

        void AdCountdownOver()
        {
            // Unsubscribed so a later countdown does not resume a second time.
            countdownText.countDownOver -= AdCountdownOver;
            Resume(false);
        }
    }
}
