/*
 * Tracks distance, tickets and boost stars and shows them in the UI. Distance grows each frame
 * from the vertical movement the player reports to the camera. Adding tickets or stars pulses
 * their container, and reaching the star target triggers the boost of the PlayerController on the
 * same GameObject. Start must run before any additions so the containers' rest scales are known.
 */
using UnityEngine;
using TMPro;

namespace KindergartenClimber
{
    //Class that handles the score
    public class PlayerScore : MonoBehaviour, IPlayerScore
    {
        public TMP_Text scoreText;
        public GameObject starMask;
        public RectTransform ticketContainer;
        public RectTransform starContainer;
        Vector3 originalScaleTicketContainer;
        Vector3 originalScaleStarContainer;

        private float score = 0;
        private int tickets = 0;
        private int boost = 0;
        private int totalBoost = 0;

        /// <summary>
        /// Stars needed for one boost; the counter resets to 0 when reached, discarding any excess.
        /// </summary>
        private int boostNeeded = 9;

        // Use this for initialization
        void Start()
        {
            originalScaleTicketContainer = ticketContainer.transform.localScale;
            originalScaleStarContainer = starContainer.transform.localScale;
        }

        public void AddTickets(int num)
        {
            tickets += num;
            LeanTween.cancel(ticketContainer);
            // Cancels any running tween, pops the container 0.25 larger and eases it back over
            // half a second.
            ticketContainer.transform.localScale = originalScaleTicketContainer + new Vector3(0.25f, 0.25f);
            LeanTween.scale(ticketContainer, originalScaleTicketContainer, 0.5f).setEaseOutQuad();
            ticketContainer.GetComponent<TicketText>().SetTickets(GetTickets());
        }

        public void AddBoost(int num)
        {
            boost += num;
            totalBoost += num;
            LeanTween.cancel(starContainer);
            starContainer.transform.localScale = originalScaleStarContainer + new Vector3(0.25f, 0.25f);
            LeanTween.scale(starContainer, originalScaleStarContainer, 0.5f).setEaseOutQuad();
            if (boost >= boostNeeded)
            {
                GetComponent<PlayerController>().ActivateBoost();
                boost = 0;
            }
        }

        public int GetTotalBoost()
        {
            return totalBoost;
        }

        public int GetTickets()
        {
            return tickets;
        }

        public int GetScore()
        {
            return Mathf.FloorToInt(score);
        }

        // Update is called once per frame
        void Update()
        {
            // Vertical scroll divided by 100: moving up at 1000 units per second for one second
            // adds 10, and downward movement lowers it.
            score += GameManager.instance.player.GetMovement().y * GameManager.instance.deltaTime / 100f;
            scoreText.text = "Distance: " + GetScore();


            // Star fill shows (boost + 1) / 9: 1/9 at zero stars, full at 8.
            starMask.transform.localScale = new Vector3(1, (float)(boost + 1) / (float)boostNeeded);
        }
    }
}
