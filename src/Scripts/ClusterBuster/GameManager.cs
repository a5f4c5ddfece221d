/*
 * Scene-wide manager for this mode, reachable through a static instance. Awake fixes portrait
 * orientation and the map bounds. It then runs the start countdown and drives slow motion through
 * enemyDeltaTime. It also routes continue-after-ad, loss and achievement reporting to the player's
 * components. Other scripts read instance in their own Awake, so this Awake must run first.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ClusterBuster
{
    public class GameManager : AbstractGameManager
    {
        public static GameManager instance = null;

        public PlayerInput playerInput;

        public AudioClip successClip;

        [SerializeField]
        public float mapSizeX;

        /// <summary>
        /// Gets the delta time for enemies: zero while paused, halved while slow motion is running.
        /// </summary>
        /// <value>The enemy delta time.</value>
        public float enemyDeltaTime
        {
            get
            {
                if (IsPaused())
                {
                    return 0.0f;
                }
                if (slowMotionTimer > 0.0f)
                {
                    return deltaTime * 0.5f;
                }
                return deltaTime;
            }
        }

        private Vector3 GizmosPos;
        private float slowMotionTimer;

        public void StartSlowMotion(float time)
        {
            slowMotionTimer = time;
        }

        private void Awake()
        {
            if (instance == null)
            {
                // A second manager only logs an error; the first one stays as instance.
                instance = this;
            }
            else
                Debug.LogError("Multiple GameManagers");

            SetOrientation(ScreenOrientation.Portrait);

            // Horizontal bounds come from mapSizeX, so 1080 gives −540 to 540. The vertical bounds
            // from the base class are multiplied by 1.35, so a max.y of 1000 becomes 1350.
            MapSize mapSize = GetMapSize();
            mapSize.max.x = mapSizeX * 0.5f;
            mapSize.min.x = -mapSizeX * 0.5f;

            mapSize.max.y = mapSize.max.y * 1.35f;
            mapSize.min.y = mapSize.min.y * 1.35f;
            mapSize.isSet = true;

            SetMapSize(mapSize);
            GizmosPos = Camera.main.transform.position;
        }

        private void OnDestroy()
        {
            // Clearing the static lets a reloaded scene register its own manager.
            instance = null;
        }

        private void Update()
        {
            if (slowMotionTimer > 0.0f)
            {
                // Counts down in game time. enemyDeltaTime stays halved until the timer reaches
                // zero or below.
                slowMotionTimer -= deltaTime;
            }
        }

        private void Start()
        {
            ActivateTrophies();
            if (CheckTutorial())
            {
                // During the tutorial, the forcefield button starts hidden.
                playerInput.GetComponent<PlayerForcefield>().button.gameObject.SetActive(false);
            }

            countdownText.DoNotDestroy();
            InitCountdown();
        }

        protected override void CountdownOver()
        {
            base.CountdownOver();

            // Player movement begins only after the countdown ends.
            playerInput.StartMoving();
        }

        /// <summary>
        /// Calls after the player watched an ad in the end of the race
        /// </summary>
        public override void ContinueAfterAd()
        {
            // Heals by 100, grants 0.25 s of invulnerability and makes the forcefield ready before
            // a fresh countdown.
            playerInput.GetComponent<PlayerHealth>().AddHealth(100);
            playerInput.GetComponent<PlayerHealth>().SetInvulnerability(0.25f);
            playerInput.GetComponent<PlayerForcefield>().ResetCooldown();

            countdownText.ReadyCountdown();
        }

        private void OnDrawGizmos()
        {
            Gizmos.DrawWireCube(GizmosPos, new Vector3(mapSizeX, Camera.main.orthographicSize * 2f, 1.0f));
        }

        /// <summary>
        /// Called when the player loses in the game.
        /// </summary>
        public override void Lost()
        {
            playerInput.StopShaking();
            SoundManager.PlaySFXSound(successClip);
            StartCoroutine(LostProcess());
        }

        //little bit of suspense
        System.Collections.IEnumerator LostProcess()
        {
            // WaitForSeconds uses scaled time, so the base loss handling follows the sound by 0.2
            // scaled seconds.
            yield return new WaitForSeconds(0.2f);
            base.Lost();
        }
        
        public override void DoAchievementCalls()
        {
            // Reports the player's final score against the cluster achievement values.
            AchievementController.CalculateProgressAndReport(AchievementController.CLUSTER_ACHIEV_ID, playerInput.GetComponent<PlayerScore>().GetScore(), AchievementController.CLUSTER_VALUES);
        }
    }
}
