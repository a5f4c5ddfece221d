/*
 * Singleton manager for this mode. Awake registers the instance, and Start scales the map's
 * vertical bounds by mapScale and begins the countdown. When the countdown ends, the player is
 * enabled and, unless the tutorial is running, the Spawner starts. The map scrolls only after
 * StartMoving, since GetSpeed returns 0 until then. Losing plays a sound and waits 0.8 seconds
 * before the base loss handling. Continuing after an ad refills health, grants invulnerability and
 * resumes after a fresh countdown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SkySwimmer {
    public class GameManager : AbstractGameManager {

        public static GameManager instance = null;

        public PlayerInput player;
        public AudioClip gameOverClip;

        public float mapSpeed;

        public float mapScale;

        bool moving;

        void Awake () {
            if (instance == null)
				instance = this;
			else
				Debug.LogError("Multiple GameManagers");
            SetOrientation(ScreenOrientation.LandscapeLeft);

        }

        void OnDestroy () {
            instance = null;
        }

        void Start () {
            MapSize size = GetMapSize();
            // Both y bounds are scaled; e.g. max 500 and min -500 with a mapScale of 0.8 become
            // 400 and -400.
            size.max.y *= mapScale;
            size.min.y *= mapScale;
            SetMapSize(size);
            moving = false;
            ActivateTrophies();
            CheckTutorial();
            countdownText.DoNotDestroy();
            InitCountdown();
        }

        protected override void CountdownOver() {
            base.CountdownOver();
            player.enabled = true;
            if (!instance.TutorialActive())
            {
                FindObjectOfType<Spawner>().StartSpawning();
            }
        }

        public float GetSpeed() {
            if (moving) {
                return mapSpeed;
            }
            return 0;
        }

        public void StartMoving() {
            moving = true;
        }

        public override void ContinueAfterAd() {
            player.GetComponent<PlayerHealth>().AddHealth(100);
            player.GetComponent<PlayerHealth>().SetInvulnerability(1);
            countdownText.StartCountdown();
            countdownText.countDownOver += AfterAdCountdown;
        }

        void AfterAdCountdown() {
            Resume(false);
            // Unsubscribing keeps handlers from piling up, so a later ad continue does not call
            // Resume more than once.
            countdownText.countDownOver -= AfterAdCountdown;
        }

        public override void Lost() {
            SoundManager.PlaySFXSound(gameOverClip);
            StartCoroutine(WaitForAnimation());
        }

        IEnumerator WaitForAnimation() {
            yield return new WaitForSeconds(0.8f);
            base.Lost();
        }

        public override void DoAchievementCalls() {
            AchievementController.CalculateProgressAndReport(AchievementController.SKY_ACHIEV_ID, player.GetComponent<PlayerScore>().GetCloseCalls(), AchievementController.SKY_VALUES);
        }
    }
}
