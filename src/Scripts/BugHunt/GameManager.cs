/*
 * Runs one timed bug-hunt round as a scene singleton. Awake publishes the instance that the other
 * BugHunt scripts read, Start arms trophies, the tutorial and the countdown, and Update drains the
 * remaining time until Lost ends the round. The deltaTime override is the shared clock for the
 * spawner, input and trophies, so pausing or slow motion here slows all of them at once. Spawner
 * registers spawned entities in entities, which the input and tutorial query, and PlayerScore
 * feeds time gains or penalties back through AddTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BugHunt
{
	public class GameManager : AbstractGameManager
    {
		#region Variables
        public static GameManager instance;
		public Spawner spawner;
		public PlayerScore playerScore;
        public Text timeText;
        public CountdownClock clock;
        public ParticleSystem drawSystem;


        /// <summary>
        /// Pooled objects, such as floating score texts, that are returned to the pool when the
        /// round is lost.
        /// </summary>
        public List<GameObject> removeOnCompletion = new List<GameObject>();

        public List<Entity> entities = new List<Entity>();

        private float timeLeft = 30;
        private float slowMotionTimer = 0;

        [SerializeField]
        AudioClip timeUpClip;

        #endregion
        #region Setup

        /// <summary>
        /// Update counts this timer down with the already halved deltaTime, so StartSlowMotion(5)
        /// lasts about 10 real seconds.
        /// </summary>
        public void StartSlowMotion(float time)
        {
            slowMotionTimer = time;
        }

        public void SpawnFlower()
        {
            spawner.SpawnFlower();
        }

        /// <summary>
        /// Returns 0 while paused, half the frame time while slow motion runs, and Unity's frame
        /// time otherwise.
        /// </summary>
        public override float deltaTime
        {
            get
            {
                if (IsPaused())
                {
                    return 0;
                }
                if (slowMotionTimer > 0)
                {
                    return Time.deltaTime * 0.5f;
                }
                return Time.deltaTime;
                
            }
        }
        void Awake()
		{
            // Only the first manager becomes the instance; a second one logs an error but keeps
            // running.
            if(GameManager.instance == null)
            {
                GameManager.instance = this;
               
            }
            else { 
                Debug.LogError("Multiple GameManagers");
            }
			SetOrientation(ScreenOrientation.Portrait);
		}

		void OnDestroy()
		{
            ClearPauseables();
            instance.entities.Clear();
            instance.entities = null;
            instance = null;
		}

		void Start()
		{
            ActivateTrophies();
            CheckTutorial();

            InitCountdown();
            countdownText.DoNotDestroy();
		}

        protected override void CountdownOver()
        {
            base.CountdownOver();
            FindObjectOfType<PlayerInput>().enabled = true;
        }
        #endregion

        #region Update Methods
        // Update is called once per frame
        void Update()
		{
            if(countdownText != null)
            {
                // StartSpawning only sets a flag, so calling it on every frame while the countdown
                // is active has no further effect.
                if (countdownText.CountdownActive())
                {
                    spawner.StartSpawning();
                }
            }

			// While a tutorial runs, the round timer does not drain and slow motion is not counted
			// down.
			if (TutorialActive()) { return; }
            timeLeft -= deltaTime;
			if (timeLeft <= 0)
            {
                Lost();
            }

            if (slowMotionTimer > 0)
            {
                slowMotionTimer -= deltaTime;
            }
            
		}

        public void AddTime(float time)
        {
            timeLeft += time;
            clock.AddTime(time);
        }
		#endregion
        #region End Game
        public float GetTimeLeft() { return timeLeft; }

        public override void Lost()
        {
            drawSystem.Stop();
            drawSystem.transform.position = new Vector3(-100000, 0);


            removeOnCompletion.ForEach(g => { ObjectPool.RemoveObject(g);  });

            Pause(false);
            SoundManager.PlaySFXSound(timeUpClip);
            gameOverPanel.GetComponent<GameOverUI>().SetScoreAndTickets(playerScore.GetScore(), playerScore.GetTickets(), true);
            gameOverPanel.SetActive(true);
            // Leaves a small positive value so the check in Update does not call Lost again on
            // later frames; ContinueAfterAd then adds 20 seconds, giving 20.1.
            timeLeft = 0.1f;
        }

        public override void ContinueAfterAd()
        {
            timeLeft = timeLeft + 20;
            countdownText.gameObject.SetActive(true);
            InitCountdown();
            countdownText.ReadyCountdown();
        }

        public override void DoAchievementCalls()
        {
            AchievementController.CalculateProgressAndReport(AchievementController.ONION_ACHIEV_ID, playerScore.GetScore(), AchievementController.BUGHUNT_VALUES);
        }
        #endregion
    }
}
