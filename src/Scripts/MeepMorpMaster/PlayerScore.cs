/*
 * Keeps the score, tickets and a count of scoring events, and shows each award as a pooled
 * floating text on the canvas. Each AddScore call gives the square of the object count times 10,
 * plus one point per two seconds played. A fifth of the object points, without the time bonus, is
 * added as tickets.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    public class PlayerScore : MonoBehaviour, IPlayerScore
    {
        public TMPro.TMP_Text scoreField;
        public TicketText ticketText;
        public GameObject canvasObject;
        public GameObject scoreTextPrefab;

        int score;
        int tickets;
        int meepsCreated;

        // time running, used to increase score based on time too
        float runningTime;

        void Start()
        {
            score = 0;
            tickets = 0;
            meepsCreated = 0;
        }

        public int GetScore()
        {
            return score;
        }

        public int GetTickets()
        {
            return tickets;
        }

        public int GetMeepsCreated()
        {
            return meepsCreated;
        }

        public void AddScore(int objects)
        {
            // For 3 objects after 25 s, this is 3 × 3 × 10 = 90 points plus floor(12.5) = 12, so
            // score rises by 102 and tickets by 18. meepsCreated goes up by one per call whatever
            // the count.
            int objectPoints = objects * objects * 10;
            int timeBonus = Mathf.FloorToInt(runningTime/2f);
            score += objectPoints+timeBonus;
            tickets += objectPoints/5;
            meepsCreated++;

            ticketText.SetTickets(tickets);

            scoreField.text = "Score: " + score;

            GameObject scoreObj = ObjectPool.SpawnGameObject(scoreTextPrefab);
            scoreObj.transform.SetParent(canvasObject.transform);
            ScoreText scoreText = scoreObj.GetComponent<ScoreText>();
            scoreText.SetScore(objectPoints, timeBonus);

        }

        private void Update()
        {
            // Runs on the manager's clock, which feeds the time bonus in AddScore.
            runningTime += GameManager.instance.deltaTime;
        }
    }
}
