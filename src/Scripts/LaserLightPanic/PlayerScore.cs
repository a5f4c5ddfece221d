/*
 * Keeps a kill score that AddScore raises and a ticket total; each CalculateTickets call adds the
 * current kill score to tickets, so calling it twice counts the same score twice.
 */
using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Simple class used to track the player's score
    /// </summary>
	public class PlayerScore : MonoBehaviour, IPlayerScore
	{
        private int killScore;
        private int tickets;

        public void AddScore(int amount)
        {
            killScore += amount;
        }

        public void CalculateTickets()
        {
            tickets += killScore;
        }

        public int GetScore()
        {
            return killScore;
        }

        public int GetTickets()
        {
            return tickets;
        }
    }
}
