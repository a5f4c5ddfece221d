/*
 * Tracks distance, tickets and close calls for the run. Distance grows by 10 per second of game
 * time and is shown rounded each frame. AddTickets also pulses the ticket counter 0.25 larger and
 * eases it back over half a second. GetScore truncates distance to an int.
 */
using UnityEngine;
using TMPro;

namespace SkySwimmer {
    public class PlayerScore : MonoBehaviour, IPlayerScore {

        public TMP_Text scoreText;
        public RectTransform ticketContainer;

        Vector3 originalScaleTicketContainer;

        float distance;
        int tickets;
        int closeCalls;
        
        void Start () {
            originalScaleTicketContainer = ticketContainer.transform.localScale;
        }

        void Update () {
            distance += 10 * GameManager.instance.deltaTime;
            scoreText.text = "Distance: " + Mathf.RoundToInt(distance);
        }

        public void AddTickets (int amount) {
            tickets += amount;
            // Cancelling first lets rapid pickups restart the pulse rather than stack tweens. The
            // pulse is always measured from the scale captured in Start.
            LeanTween.cancel(ticketContainer);
            ticketContainer.transform.localScale = originalScaleTicketContainer + new Vector3(0.25f, 0.25f);
            LeanTween.scale(ticketContainer, originalScaleTicketContainer, 0.5f).setEaseOutQuad();
            ticketContainer.GetComponent<TicketText>().SetTickets(tickets);
        }

        public void AddScore (int amount) {
            distance += amount;
            // This shows the unrounded float, and Update rewrites it rounded on the next frame.
            scoreText.text = "Distance: " + distance;
        }

        public void AddCloseCall() {
            closeCalls++;
        }

        public int GetScore() {
            return (int)distance;
        }

        public int GetTickets() {
            return tickets;
        }

        public int GetCloseCalls() {
            return closeCalls;
        }
    }
}
