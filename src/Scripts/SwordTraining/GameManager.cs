/*
 * Runs the sword-training match as a singleton. After the countdown it alternates between attack
 * and block phases, and each phase spawns a wave of shapes through ShapeController. Each finished
 * shape reports back through shapeCallback, and ShapeDown then has the player strike the enemy or
 * the enemy strike the player. After that it moves to the next shape, the next phase, or EnemyDown
 * when the enemy's health is gone. EnemyDown awards tickets, shows the tally and brings in the
 * next enemy before the phase changes again.
 */
using System.Collections;
using UnityEngine;
using TMPro;

namespace SwordTraining
{
    public class GameManager : AbstractGameManager
    {
        public static GameManager instance;
        public ShapeController shapeController;
        public EnemyController enemyController;
        public PlayerController playerController;

        public GameObject enemyDownPanel;

        public enum state {attack, defense };

        public TMP_Text stateField;
        public TMP_Text feedbackField;

        public AudioClip successClip;
        public AudioClip lostClip;

        public RectTransform enemyHealth;
        public RectTransform playerHealth;

        private int rounds;

        void Awake()
        {
            // A later manager in the scene logs an error and leaves the first as instance.
            if (instance == null)
                instance = this;
            else
                Debug.LogError("Multiple GameManagers");

            SetOrientation(ScreenOrientation.LandscapeLeft);
        }

        /// <summary>
        /// Starts in defense so the first ChangeState flips to attack.
        /// </summary>
        private state currentState = state.defense;

        void OnDestroy()
        {
            // Drops the subscription made in Start and frees the singleton slot for the next
            // scene's manager.
            shapeController.shapeCallback -= ShapeCallback;
            instance = null;
        }

        // Use this for initialization
        public Camera cam;
        void Start()
        {
            // The aspect ratio relative to 4:3 sets the zoom. At 4:3 the factor is 0 and the size
            // stays 900; at 16:9 the factor is 1/3, giving 900 − 132 = 768.
            cam.orthographicSize = 900 - 396 * ((float)Screen.width / (float)Screen.height / 1.33333333f - 1);

            // The same factor pushes the health bars outward, by 100 units at 16:9, which puts the
            // enemy bar at −750 and the player bar at 250.
            var barOffset = ((float)Screen.width / (float)Screen.height / 1.33333333f - 1) * 300;
            enemyHealth.anchoredPosition = new Vector2(-650 - barOffset, enemyHealth.anchoredPosition.y);
            playerHealth.anchoredPosition = new Vector2(150 + barOffset, playerHealth.anchoredPosition.y);
            enemyController.SpawnEnemy();
            ActivateTrophies();
            CheckTutorial();
            
            InitCountdown();
            
            // Subscribe to shape completed event
            shapeController.shapeCallback += ShapeCallback;
        }

        /// <summary>
        /// Starts the loop of getting attacked or defending
        /// </summary>
        public void StartSpawning()
        {
            // Without a tutorial the "Ready?" prompt is skipped; with one it is shown.
            StartCoroutine(ChangeState(!TutorialActive()));
        }

        protected override void CountdownOver()
        {
            base.CountdownOver();

            // Play begins one second after the countdown, but only when no tutorial is running.
            if (!instance.TutorialActive())
                LeanTween.delayedCall(1.0f, StartSpawning);
        }

        // Shape fall complete (with Shape argument)
        void ShapeCallback(bool success, int shapesLeft, int score, bool critical)
        {
            if (success)
            {
                // Score bonus text
                if (GetState() == state.attack)
                {
                    // In the attack phase, a successful shape adds its damage bonus both to the
                    // player's next strike and to the shape score. Block-phase results are handled
                    // in ShapeDown.
                    playerController.AddDamage(PlayerScore.GetDamageBonus(score));
                    playerController.GetComponent<PlayerScore>().AddShapeScore(PlayerScore.GetDamageBonus(score));
                }
            }

            StartCoroutine(ShapeDown(success, score, shapesLeft, critical));
        }

        /// <summary>
        /// A sword swings when the sword hits the shape
        /// </summary>
        private IEnumerator ShapeDown(bool success, int score, int shapesLeft, bool critical)
        {
            ShowFeedbackText(score, critical, currentState);

            // A half-second pause lets the feedback text appear before the strike.
            yield return new CustomWaitForSeconds(0.5f, this);

            if (GetState() == state.attack)
            {
                playerController.Attack(enemyController.GetCurrentEnemy(), critical);
                // The enemy's block animation plays only when the shape failed.
                enemyController.GetCurrentEnemy().Block(!success);
            }
            else if (GetState() == state.defense)
            {
                // Block damage comes from the score. A score of -1 gives the full 35; otherwise
                // (score − 45) / 50 × 35 is clamped to 0–35 and truncated. So 45 or less gives 0,
                // 70 gives 17, and 95 or more gives 35.
                int damage = score == -1 ? 35 : (int) Mathf.Max(0, Mathf.Min(35, ((score - 45) / 50f * 35)));

                // The block counts as successful only at zero damage, overriding the callback's
                // flag.
                success = damage == 0 ? true : false;
                enemyController.GetCurrentEnemy().Attack(playerController, !success, damage, critical);
                playerController.Block(success, enemyController.GetEnemyIndex());
            }

            // Two seconds let the attack animations and damage play out before the next step.
            yield return new CustomWaitForSeconds(2.0f, this);

            // Return if tutorial is active
            if (TutorialActive())
                yield break;
            
            // Enemy still not dead
            if (enemyController.GetCurrentEnemy().GetPercentHP() > 0)
            {
                // A finished wave switches phase with the "Ready?" prompt; otherwise the next
                // shape in the wave starts.
                if (shapesLeft == 0)
                    StartCoroutine(ChangeState(false));
                else
                    shapeController.MoveToNextShape();
            }
            else
            {
                StartCoroutine(EnemyDown());
            }
        }

        private void ShowFeedbackText(int score, bool critical, state currentState)
        {
            feedbackField.GetComponent<CanvasGroup>().alpha = 1;
            feedbackField.text = PlayerScore.GetFeedback(score, critical, currentState);
            // The text scales from 0.5 to 1.0 in 0.4 seconds, holds for 1.5 seconds, then fades
            // out over 0.5 seconds.
            feedbackField.transform.localScale = new Vector3(0.5f, 0.5f);
            LeanTween.scale(feedbackField.gameObject, feedbackField.transform.localScale + new Vector3(0.5f, 0.5f), 0.4f).setEaseOutBack();
            LeanTween.alphaCanvas(feedbackField.GetComponent<CanvasGroup>(), 0, 0.5f).setDelay(1.5f);
        }

        /// <summary>
        /// Changes the state of the game.
        /// </summary>
        private IEnumerator ChangeState(bool skipReady = false)
        {
            if (skipReady == false)
            {
                stateField.GetComponent<CanvasGroup>().alpha = 1;
                stateField.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 0) * 0.5f;
                LeanTween.scale(stateField.gameObject, stateField.transform.localScale + new Vector3(0.5f, 0.5f), 0.4f).setEaseOutBack();
                stateField.text = "Ready?";
                LeanTween.alphaCanvas(stateField.GetComponent<CanvasGroup>(), 0, 0.5f).setDelay(1.0f);

                // Waits until the "Ready?" fade has finished; that fade begins after one second
                // and lasts half a second.
                yield return new CustomWaitForSeconds(1.6f, this);
            }

            stateField.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 0) * 0.5f;
            LeanTween.scale(stateField.gameObject, stateField.transform.localScale + new Vector3(0.5f, 0.5f), 0.4f).setEaseOutBack();

            // Each call flips the phase, so phases strictly alternate, including across enemy
            // defeats.
            if (currentState == state.attack)
            {
                currentState = state.defense;
                stateField.text = "BLOCK";
            }
            else
            {
                currentState = state.attack;
                stateField.text = "ATTACK";
            }

            stateField.GetComponent<CanvasGroup>().alpha = 1;
            LeanTween.alphaCanvas(stateField.GetComponent<CanvasGroup>(), 0, 0.5f).setDelay(1.0f);

            yield return new CustomWaitForSeconds(1.5f, this);

            // Report the achievement when five rounds pass without losing health
            if (rounds == 5 && playerController.GetComponent<PlayerHealth>().GetCurrentHealth() == playerController.GetComponent<PlayerHealth>().totalHealth)
                AchievementController.CalculateProgressAndReport(AchievementController.SWORD_ACHIEV_ID, 1, 1);

            // rounds counts completed phase changes and is checked above before it is incremented.
            rounds++;
            // The wave matches the newly set phase, and its first shape starts at once.
            shapeController.SpawnShapeWave(GetState(), false);
            shapeController.MoveToNextShape();
        }

        /// <summary>
        /// Shows the score tally for the defeated enemy and brings in the next one.
        /// </summary>
        private IEnumerator EnemyDown()
        {
            playerController.WinAnimation();
            // EnemyDefeated runs before the next spawn, so the new enemy gets the next prefab and
            // the raised health.
            enemyController.EnemyDefeated();
            shapeController.ClearShapeWave();

            SoundManager.PlaySFXSound(successClip);

            yield return new CustomWaitForSeconds(1.5f, this);

            enemyDownPanel.SetActive(true);
            enemyDownPanel.GetComponent<ScoreTally>().Reset();
            enemyDownPanel.GetComponent<ScoreTally>().TweenIn();

            // Tickets are 20 for the kill plus 2 per 50 points of total score, truncated; a score
            // of 1000 adds 20 + 40 = 60. They are added before the tally reads the totals.
            IPlayerScore scoreKeeper = playerObject.GetComponent<IPlayerScore>();

            // Add tickets to socre screen
            (scoreKeeper as PlayerScore).AddTickets(20);
            (scoreKeeper as PlayerScore).AddTickets((int) (2 * scoreKeeper.GetScore() / 50.0f));

            enemyDownPanel.GetComponent<ScoreTally>().SetScoreAndTickets(scoreKeeper.GetScore(), scoreKeeper.GetTickets(), false);
            yield return new CustomWaitForSeconds(2.5f, this);

            enemyDownPanel.SetActive(false);

            // New enemy
            enemyController.SpawnEnemy();
            // The shape count grows with the number of enemies defeated.
            shapeController.IncrementShapes(enemyController.GetDefeatedEnemies());
            yield return new CustomWaitForSeconds(0.25f, this);

            // The phase after a new enemy still flips from the one in which the previous enemy
            // fell.
            StartCoroutine(ChangeState(false));
        }

        public state GetState()
        {
            return currentState;
        }

        public void SetState(state newState)
        {
            currentState = newState;
        }

        public override void ContinueAfterAd()
        {
            // Full health and the idle pose are restored before unpausing.
            playerController.GetComponent<PlayerHealth>().FullHealth();
            playerController.GetComponent<AnimationLayer>().Play("idle", true, true);
            Resume(false);
        }
        
        public override void Lost()
        {
            SoundManager.PlaySFXSound(lostClip);
            StartCoroutine(LostProcess()); 
        }

        private IEnumerator LostProcess()
        {
            // A plain WaitForSeconds gives the loss sound 0.3 seconds before the base loss
            // handling runs.
            yield return new WaitForSeconds(0.3f);
            base.Lost();
        }
    }
}
