/*
 * Keeps the player's score. Distance builds from the y part of PlayerInput.GetMovement each frame
 * and is shown with the enemy count, while collected gems fill the boost bar until the tenth
 * starts a boost.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
namespace ClusterBuster
{
    public class PlayerScore : MonoBehaviour, IPlayerScore
    {
        public TMP_Text distanceField;
        public TMP_Text enemyField;
        public BoostDurationBar boostBar;
        private int tickets;
        private int gems;
        private int maxGems = 10;
        private float distance;
        private int kills;

        private PlayerInput player;

        private void Awake()
        {
            player = GetComponent<PlayerInput>();
        }

        public void AddTickets(int amount)
        {
            tickets += amount;
        }

        public void AddGem(int amount)
        {
            // During a boost a gem adds amount as fuel; otherwise it counts as one gem whatever
            // amount is, and the bar pops up by 0.25 and eases back over 0.5 s.
            if (player.IsBoosting())
            {
                player.AddFuel(amount);
            }
            else
            {
                gems++;
                boostBar.UpdateBoostBar((float)gems / (float)maxGems);
                boostBar.transform.localScale = boostBar.transform.localScale + new Vector3(0.25f, 0.25f);
                LeanTween.scale(boostBar.gameObject, boostBar.transform.localScale - new Vector3(0.25f, 0.25f), 0.5f).setEaseOutQuad();
                if (gems % maxGems == 0)
                {
                    player.ActivateBoost();
                    gems = 0;
                }
            }
        }

        public void AddEnemyKill()
        {
            kills++;
            // Any integer modulo 1 is 0, so each kill awards 10 tickets.
            if (kills % 1 == 0)
            {
                AddTickets(10);
            }
        }

        private void Update()
        {
            // A frame with movement y of -300 adds 3 to distance; positive y lowers it.
            distance -= player.GetMovement().y / 100.0f;
            distanceField.text = "Distance: " + Mathf.RoundToInt(distance);

            enemyField.text = "Enemies: " + kills;
        }

        public int GetTickets()
        {
            return tickets;
        }

        public int GetScore()
        {
            return Mathf.RoundToInt(distance);
        }
    }
}
