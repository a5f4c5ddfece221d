/*
 * Scene-wide manager for this mode, which other scripts reach through the static instance field.
 * Awake registers the single instance, and Start narrows the playable map by 100 units on each
 * side before tutorial and countdown setup. When the countdown ends, the spawner starts unless a
 * tutorial is active. After an ad continue, the player is healed and made briefly invulnerable,
 * and play resumes only after a second countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MeepMorpMaster
{
    public class GameManager : AbstractGameManager
    {
        public static GameManager instance;
        public AudioClip gameOverClip;
        public Spawner spawner;
        public GameObject player;

        /// <summary>
        /// A second manager only logs an error, so instance keeps pointing to the first one.
        /// </summary>
        void Awake()
        {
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
            // Clearing the static reference lets the next scene's manager register itself in its
            // Awake.
            instance = null;
        }

        void Start()
        {
            var size = GetMapSize();
            // Only the horizontal span shrinks: a map from x 0 to 1000 becomes 100 to 900, and y
            // is untouched.
            size.min = new Vector2(GetMapSize().min.x + 100, GetMapSize().min.y);
            size.max = new Vector2(GetMapSize().max.x - 100, GetMapSize().max.y);
            SetMapSize(size);

            ActivateTrophies();

            CheckTutorial();
            countdownText.DoNotDestroy();
            InitCountdown();
        }

        protected override void CountdownOver()
        {
            base.CountdownOver();
            if (!instance.TutorialActive())
                spawner.StartSpawning();
        }

        public override void ContinueAfterAd()
        {
            player.GetComponent<PlayerHealth>().AddHealth(100);
            player.GetComponent<PlayerHealth>().SetInvulnerability(3f);
            // The handler is attached just for this countdown and removes itself in
            // AdCountdownOver, so repeated continues do not stack handlers.
            countdownText.countDownOver += AdCountdownOver;
            countdownText.StartCountdown();
        }

        void AdCountdownOver()
        {
            countdownText.countDownOver -= AdCountdownOver;
            Resume(false);
        }

        public override void Lost()
        {
            StartCoroutine(LostProcess());
        }

        IEnumerator LostProcess()
        {
            // The game-over sound and the base Lost call both run after a 0.15 s delay.
            yield return new WaitForSeconds(0.15f);
            SoundManager.PlaySFXSound(gameOverClip, 1f);
            base.Lost();
        }

        public override void DoAchievementCalls()
        {
            AchievementController.CalculateProgressAndReport(AchievementController.MEEP_ACHIEV_ID, player.GetComponent<PlayerScore>().GetMeepsCreated(), AchievementController.MEEP_VALUES);
        }
    }
}
