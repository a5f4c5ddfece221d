/*
 * Holds running score and ticket totals. Its static helpers turn a shape-matching score, where a
 * lower value means a closer match, into a feedback message and a damage bonus.
 */
using UnityEngine;
using TMPro;

namespace SwordTraining
{
    public class PlayerScore : MonoBehaviour, IPlayerScore
    {
        private int score;
        private int tickets;

        public TMP_Text feedbackLabel;
        public int GetScore()
        {
            return score;
        }

        public int GetTickets()
        {
            return tickets;
        }

        public void AddTickets(int tickets)
        {
            this.tickets += tickets;
        }

        public void AddShapeScore(int score)
        {
            this.score += score;
        }

        public static string GetFeedback(int score, bool critical , GameManager.state currentState)
        {
            string result = string.Empty;
            string text = string.Empty;
            // -1 is the time-out score reported by ShapeController, so it gets its own message
            // with no bonus line.
            if (score == - 1)
            {
                return "Time's up!";
            }
            text = "Precision bonus: " + GetDamageBonus(score) + "\n";
            // Each threshold overwrites result, so the last one passed wins: in attack, 40 passes
            // >= 0, >= 15 and > 35 and gives "Beautiful!". A critical replaces the message, and
            // negative scores other than -1 leave it empty while the bonus line remains.
            if (currentState == GameManager.state.attack)
            {
                if (score >= 0) { result = "Sword Slinger!"; }
                if (score >= 15) { result = "Fantastic!"; }
                if (score > 35) { result = "Beautiful!"; }
                if (score > 50) { result = "Well played!"; }
                if (score > 70) { result = "Stay inside the lines!"; }
                if (score > 85) { result = "Control your weapon!"; }
                if (score > 100) { result = "Watch the sides!"; }
            }
            else
            {
                if (score >= 0) { result = "Defender Supreme!"; }
                if (score >= 15) { result = "Awesome"; }
                if (score > 35) { result = "Nice parry!"; }
                if (score > 50) { result = "Blocked!"; }
                if (score > 70) { result = "Nice work"; }
                if (score > 85) { result = "Well done"; }
                if (score > 100) { result = "OK"; }
            }
            
            if (critical) { result = "Critical Strike!"; }
            return text + result;
        }

        /// <summary>
        /// Scores of 100 or more give 0, 76–99 give 10, 51–75 give 25, 11–50 give 50, and 10 or
        /// less give 75; for example 60 returns 25.
        /// </summary>
        public static int GetDamageBonus(int score)
        {
            if (score >= 100)
            {
                return 0;
            }
            else if (score > 75)
            {
                return 10;
            }
            else if (score > 50)
            {
                return 25;
            }
            else if (score > 10)
            {
                return 50;
            }
            else
            {
                return 75;
            }
        }
    }
}
