/*
 * Runs the Gauntlet Smash round. A countdown enables punching and starts the spawner. Each
 * wave-over event shows the score tally panel and then starts another countdown. Losing, and
 * continuing after an ad, finish in the base manager. Awake sets a single static instance and
 * OnDestroy clears it, and other scripts read the player and a slow-motion time scale through that
 * instance. The WaveOver handler is attached when spawning starts and detached on the first
 * wave-over, so it runs once per wave.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

namespace GauntletSmash
{
    public class GameManager : AbstractGameManager
    {
        public static GameManager instance;
        public Spawner spawner;
        public PlayerInput player;
        public PlayerScore scoreKeeper;
        public GameObject waveClearPanel;
        public WaveText waveText;
        public AudioClip successClip;
        public AudioClip lostClip;
        /// <summary>
        /// Multiplier on the base deltaTime; 1 is normal speed, and the combo slow motion lowers it
        /// toward 0.
        /// </summary>
        public float timeScale;

        private void Awake()
        {
            // Only the first manager becomes the shared instance; a second one logs an error but
            // keeps running.
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Debug.LogError("Multiple GameManagers");
            }
            timeScale = 1.0f;
            SetOrientation(ScreenOrientation.LandscapeLeft);
        }

        private void OnDestroy()
        {
            instance = null;
        }
        
        /// <summary>
        /// PlayerInput reads this scaled frame time, so slow motion also slows the punch meter.
        /// Example: a base of 0.016 with timeScale 0.5 gives 0.008.
        /// </summary>
        public override float deltaTime
        {
            get{
                return base.deltaTime*timeScale;
            }
        }
		// Use this for initialization
		void Start ()
        {
            ActivateTrophies();
            countdownText.DoNotDestroy();
            CheckTutorial();
            InitCountdown();
        }

        protected override void CountdownOver()
        {
            base.CountdownOver();
            player.EnablePunching();
            // While the tutorial is active, spawning waits for TutorialOver instead.
            if (!instance.TutorialActive())
            {
                // The wave text appears 0.75 s after the countdown ends.
                LeanTween.delayedCall(0.75f, ShowWaveText);
                spawner.StartSpawning();
                spawner.WaveOver += WaveOver;
            }
        }

        private void ShowWaveText()
        {
            waveText.Show(spawner.currentWave);
        }

        public override void TutorialOver()
        {
            base.TutorialOver();
            spawner.StartSpawning();
            spawner.WaveOver += WaveOver;
        }

        private void WaveOver(int waveNum)
        {
            // Detaching first stops a second wave-over from running this again; the next
            // CountdownOver reattaches it.
            spawner.WaveOver -= WaveOver;
            // A wave that ends after the player has lost shows no tally.
            if (gameOverPanel.activeInHierarchy)
                return;
            SoundManager.PlaySFXSound(successClip);
            player.DisablePunching();
            waveClearPanel.SetActive(true);
            waveClearPanel.GetComponentInParent<ScoreTally>().Reset();
			waveClearPanel.GetComponentInParent<ScoreTally>().TweenIn();
            waveClearPanel.GetComponent<ScoreTally>().SetScoreAndTickets(scoreKeeper.GetWaveScore(), scoreKeeper.GetWaveTickets(), false);

            StartCoroutine(SpawnNextWave());
        }

        IEnumerator SpawnNextWave()
        {
			// The tally stays up for three seconds before the next wave's countdown begins.
			yield return new CustomWaitForSeconds(3.0f, this);
            scoreKeeper.NewWave();
            waveClearPanel.SetActive(false);
			// When this countdown ends, CountdownOver starts spawning the next wave.
			countdownText.countDownOver += CountdownOver;
			countdownText.StartCountdown();

			Pause(false);
        }

        public override void ContinueAfterAd()
        {
            // Continuing refills 100 health and gives one second of invulnerability before the
            // countdown resumes play.
            player.GetComponent<PlayerHealth>().AddHealth(100);
            player.GetComponent<PlayerHealth>().SetInvulnerability(1.0f);
			countdownText.countDownOver += AdCountdownOver;
			countdownText.StartCountdown();
			Pause(false);
        }

		private void AdCountdownOver()
		{
			// Unsubscribes so that later countdowns do not resume play a second time.
			countdownText.countDownOver -= AdCountdownOver;
			Resume(false);
		}

        public override void Lost()
        {
            SoundManager.PlaySFXSound(lostClip);
            StartCoroutine(LoseDelay());
        }

        private IEnumerator LoseDelay()
        {
            // Leaves 0.6 s for the lost sound before the base loss handling runs.
            yield return new WaitForSeconds(0.6f);
            base.Lost();
        }

        public override void DoAchievementCalls()
        {
            AchievementController.CalculateProgressAndReport(AchievementController.GAUNTLET_ACHIEV_ID,player.GetComponent<PlayerScore>().GetEnemiesDefeated(),AchievementController.GAUNTLET_VALUES);
        }

        public void SetTimeScale(float scale)
        {
            timeScale = scale;
            // Every animated object except the one named "Player" is slowed, so the player keeps
            // normal animation speed during slow motion.
            foreach (AnimationLayer layer in FindObjectsOfType<AnimationLayer>())
            {
                if(layer.gameObject.name=="Player")
                    continue;
                layer.SetSlowmotion(timeScale);
            }
        }
    }
}
