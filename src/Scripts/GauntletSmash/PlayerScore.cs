/*
 * Keeps the running score, tickets and enemies defeated, and spawns floating score text at each
 * kill. AddScore adds to the wave totals, and NewWave folds the wave's tickets into the overall
 * count.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace GauntletSmash
{
    public interface IPlayerScore : global::IPlayerScore
    {
        int GetWaveScore();

        int GetWaveTickets();

        int GetScore();

        int GetTickets();

        int GetEnemiesDefeated();

        void AddScore(int score,Vector2 position,int enemies);
    }
    public class PlayerScore:MonoBehaviour, IPlayerScore
    {
        public GameObject scoreTextPrefab;
        public GameObject comboTextPrefab;
        public GameObject canvasObject;
        public TMP_Text scoreLabel;
        /// <summary>
        /// Only AddScore changes this, and it only adds, so the value keeps growing across waves.
        /// </summary>
        private int waveScore;
        private int waveTickets;
        private int score;
        private int tickets;
        private int enemiesDefeated;
        public int GetWaveScore()
        {
            return waveScore;
        }

        public int GetWaveTickets()
        {
            return waveTickets;
        }

        public int GetScore()
        {
            return score;
        }

        public int GetTickets()
        {
            return tickets;
        }

        public int GetEnemiesDefeated()
        {
            return enemiesDefeated;
        }

        public void NewWave()
        {
            // The overall score is set to the running wave score, not added to it.
            score = waveScore;
            tickets += waveTickets;
            waveTickets = 0;
            scoreLabel.text = "Score: " + waveScore;
        }


		public void AddScore(int score,Vector2 position,int enemies)
		{
            waveScore += score;
            // Integer division: a 100-point kill gives 100 / 35 = 2, so 4 tickets.
            waveTickets += 2*Mathf.FloorToInt(score / 35);
            enemiesDefeated += enemies;
			scoreLabel.text = "Score: " + waveScore;
			Vector3 scorePosition = position;

			scorePosition.y += 200.0f;
			// If another score text already sits in the 667 × 80 box at that spot, this one is
			// lifted another 100 units.
			if(Physics2D.OverlapBox(scorePosition,new Vector2(667,80),0.0f,(1 << LayerMask.NameToLayer("ScoreText"))))
			{
				scorePosition.y += 100.0f;
			}
			GameObject scoreObject = null;
			// A punch that kills several enemies at once uses the combo text.
			if(enemies > 1)
			{
				scoreObject = ObjectPool.SpawnGameObject(comboTextPrefab, scorePosition);
			}else
			{
				scoreObject = ObjectPool.SpawnGameObject(scoreTextPrefab,scorePosition);
			}
			scoreObject.transform.SetParent(canvasObject.transform);
			// Index 0 draws the text behind the canvas's other children.
			scoreObject.transform.SetSiblingIndex(0);
			ScoreText scoreText = scoreObject.GetComponent<ScoreText>();
			scoreText.SetScore(score,enemies);
		}
    }
}
