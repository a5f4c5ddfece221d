/*
 * Runs a round of the game as a singleton: it starts spawning after the countdown or tutorial,
 * advances waves when the Spawner raises WaveOver, and handles lives, loss and continuing after an
 * ad. NextWave, Lost and ContinueAfterAd share the lostProcessRunning flag, so a wave change waits
 * until a loss sequence ends or the player continues. pauseTimer drives the public paused flag,
 * and Update restarts spawning when it runs out. Power-up prefabs in powerups are filtered by
 * trophy state in Start, and GetPowerUpDropChance decides when enemies may drop one.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
//Namespace
namespace LaserLightPanic
{
    /// <summary>
    /// Manages the game status
    /// </summary>
    public class GameManager : AbstractGameManager
    {
        public GauntletSmash.WaveText waveText;
        /// <summary>
        /// Extra lives that Lost spends before the real loss sequence begins.
        /// </summary>
        public int livesLeft = 0;
        [SerializeField]
        private Text livesLeftText;
        public ScoreTally waveSeperator;

        /// <summary>
        /// Handles global access, do not access any variables except deltaTime and scale factors
        /// </summary>
        public static GameManager instance;
        /// <summary>
        /// The game object that is the player
        /// </summary>
        public GameObject player;

        public List<GameObject> powerups;

        public AudioClip successClip;
        public AudioClip lostClip;

        public bool paused
        {
            get
            {
                return pauseTimer > 0;
            }
        }

        /// <summary>
        /// Set to 0.5 after each wave; Update counts it down, and paused stays true until it
        /// reaches zero.
        /// </summary>
        private float pauseTimer = 0;

        private bool randomSpawning;
        /// <summary>
        /// Grows every frame in Update and is reset by GetPowerUpDropChance to space out power-up
        /// rolls.
        /// </summary>
        private float timeSincePowerUp = 0;


        public override void TutorialOver()
        {
            TutorialActive();
            Spawner.instance.StartSpawning();
            SpawnWaveText();
        }

        /// <summary>
        /// Called on Awake
        /// </summary>
        void Awake()
        {
            //Handle GameManager being a singleton
            if (instance == null)
            {
                // Only the first GameManager becomes the instance; any later one only logs an
                // error.
                instance = this;
            }
            else
            {
                Debug.LogError("Multiple GameManagers");
            }

            SetOrientation(ScreenOrientation.LandscapeLeft);
            ActivateTrophies();
        }

        /// <summary>
        /// On destruction, clear game status
        /// </summary>
        void OnDestroy()
        {
            instance = null;
            foreach(var powerup in powerups)
            {
                // Gives each power-up prefab a chance to release what it holds; HereticAnguish and
                // LaserLightCannonPowerup use this to tear down an AnimationLayer.
                powerup.GetComponent<Entity>().OnDestroy();
            }
        }
        #region Public Functions

        public void NextWave(Spawner spawner)
        {
            StartCoroutine(NextWaveDelay(spawner));
        }
        private bool lostProcessRunning = false;
        IEnumerator NextWaveDelay(Spawner spawner)
        {
            // If the player is mid-loss, the wave change is held until LostProcess finishes or
            // ContinueAfterAd clears the flag.
            while (lostProcessRunning)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.35f);

            // Bullets left from the finished wave are pooled so none carry into the tally screen
            // or the next wave.
            var bullets = FindObjectsOfType<Bullet>().Select(b => b.gameObject);
            foreach(var bullet in bullets)
            {
                ObjectPool.RemoveObject(bullet);
            }
            Spawner.instance.IncrementWave();
            Pause(false);
            SoundManager.PlaySFXSound(successClip);
            waveSeperator.gameObject.SetActive(true);
            waveSeperator.TweenIn();
            waveSeperator.Reset();
            // CalculateTickets adds the score to the ticket total before the tally reads both
            // values.
            player.GetComponent<PlayerScore>().CalculateTickets();
            waveSeperator.SetScoreAndTickets(player.GetComponent<PlayerScore>().GetScore(),
                player.GetComponent<PlayerScore>().GetTickets(), false);
            player.GetComponent<PlayerInput>().RemovePowerup();
            // The 3.6 second wave text call lands just after the 3.5 second resume and countdown.
            pauseTimer = 0.5f;
            LeanTween.delayedCall(3.5f, ContinueSpawning);
            LeanTween.delayedCall(3.5f, countdownText.ReadyCountdown);
            LeanTween.delayedCall(3.6f, SpawnWaveText);
        }

        void Update()
        {
            if (pauseTimer > 0)
            {
                pauseTimer -= deltaTime;
                if(pauseTimer <= 0)
                {
                    // Spawning restarts only on the frame the timer crosses zero, not on every
                    // later frame.
                    Spawner.instance.StartSpawning();
                }
            }
            timeSincePowerUp += instance.deltaTime;
        }

        #endregion

        public void SpawnWaveText()
        {
            // currentWave starts at 0, so the first wave is shown as 1.
            waveText.Show(Spawner.instance.currentWave + 1);
            waveText.gameObject.SetActive(true);
        }

        public void ContinueSpawning()
        {
            waveSeperator.gameObject.SetActive(false);
            Resume(false);
        }

        void Start()
        {
            countdownText.DoNotDestroy();
            CheckTutorial();
            InitCountdown();
            // With the trophy inactive, the first entry carrying an AxesPowerUp is removed; break
            // leaves the loop right after Remove so the Where enumeration never advances over the
            // changed list.
            if (!GetComponent<TrophyActivator>().trophy2Active)
            foreach (var powerup in powerups.Where(o => o.GetComponent<AxesPowerUp>() != null).Select(o => o.gameObject))
            {
                powerups.Remove(powerup);
                break;
            }
            if (!GetComponent<TrophyActivator>().trophy3Active)
                foreach (var powerup in powerups.Where(o => o.GetComponent<FloorPlatingPowerUp>() != null).Select(o => o.gameObject))
                {
                    powerups.Remove(powerup);
                    break;
                }
        }

        protected override void CountdownOver()
        {
            base.CountdownOver();
            PlayerInput input = player.GetComponent<PlayerInput>();
            input.enabled = true;
            input.RemovePowerup();
            if (!instance.TutorialActive())
            {
                Spawner.instance.StartSpawning();
                SpawnWaveText();
            }
        }

        public override void Lost()
        {
            if(livesLeft > 0)
            {
                // For example, with 2 lives left a hit that would end the game leaves 1 life,
                // shows "x 1" and restores 3 health.
                livesLeft--;
                livesLeftText.text = "x " + livesLeft;
                player.GetComponent<PlayerHealth>().AddHealth(3);
            }
            else
            {
                SoundManager.PlaySFXSound(lostClip);
                player.GetComponent<PlayerInput>().StopSupershot();
                lostProcessRunning = true;
                // Explode hides the player and returns the explosion; LostProcess waits until that
                // explosion deactivates, then 0.2 seconds more, before the base loss handling
                // runs.
                StartCoroutine(LostProcess(player.GetComponent<PlayerInput>().Explode()));
            }
        }

        IEnumerator LostProcess(GameObject explosion)
        {
            while (explosion.gameObject.activeSelf)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.2f);
            base.Lost();
        }

        /// <summary>
        /// Returns true if the PowerUp should drop on this enemy death - There is a 1 in 6 chance
        /// </summary>
        /// <returns></returns>
        public bool GetPowerUpDropChance()
        {
            // Waves 0 to 2 never drop, and at least 15 seconds must pass between rolls; the timer
            // resets even when the roll fails, so at most one roll is made per 15 seconds, each
            // with a 1 in 6 chance.
            if (Spawner.instance.currentWave < 3 || timeSincePowerUp < 15)
            {
                return false;
            }
            timeSincePowerUp = 0;
            return UnityEngine.Random.Range(0, 6) == 0;
        }

        public override void ContinueAfterAd()
        {
            player.gameObject.SetActive(true);
            player.GetComponent<PlayerHealth>().AddHealth(100);
            // Clearing the flag lets a NextWaveDelay coroutine that was waiting on the loss
            // continue.
            lostProcessRunning = false;
            countdownText.ReadyCountdown();
            StartCoroutine(AddImmunityAfterFrame());
        }

        IEnumerator AddImmunityAfterFrame()
        {
            yield return null; //Have to wait a single frame so the health can update before we add immunity
            player.GetComponent<PlayerHealth>().SetInvulnerability(1);
        }

        public override void DoAchievementCalls()
        {
            AchievementController.CalculateProgressAndReport(AchievementController.LASERLIGHT_ACHIEV_ID, player.GetComponent<PlayerScore>().GetScore(), AchievementController.LASER_VALUES);
        }


    }
}
