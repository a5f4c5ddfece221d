/*
 * Shows a floating score label for a hit. SetScore picks a phrase from the number of enemies hit
 * and the score, then nudges the label inward so it fits inside the map width. Each frame
 * afterwards the label rises and fades using the game manager's delta time. Once it is fully
 * transparent it goes back to the object pool with its alpha reset for reuse.
 */
using UnityEngine;
using TMPro;

namespace GauntletSmash {
    public class ScoreText : MonoBehaviour {

        private TMP_Text textComp;

        void Awake() {
            textComp = GetComponent<TMP_Text>();
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {
            // Rises 50 units and loses 0.5 alpha per second of the game manager's delta time, so
            // from alpha 1 it fades out in about two seconds.
            transform.position = new Vector3(transform.position.x, transform.position.y + (50 * GameManager.instance.deltaTime), 0);
            textComp.color = new Color(1, 1, 1, textComp.color.a - (0.5f * GameManager.instance.deltaTime));
            if (textComp.color.a <= 0) {
                ObjectPool.RemoveObject(gameObject);
                // Alpha is restored after removal so a pooled label used again starts opaque.
                textComp.color = new Color(1, 1, 1, 1);
            }
        }

        public void SetScore(int score, int enemies) {
            // The checks overwrite each other in order, so the last one that passes wins; with two
            // enemies and rand 0.5 the text ends as "Nailed 'em!".
            if (enemies > 1) {
                float rand = UnityEngine.Random.Range(0f, 1f);
                if (enemies == 2) {
                    if (rand < 1) textComp.text = "Double Whammy! +" + score;
                    if (rand < 0.66f) textComp.text = "Nailed 'em! +" + score;
                    if (rand < 0.33f) textComp.text = "Crushin' it! +" + score;
                }
                if (enemies == 3) {
                    if (rand < 1) textComp.text = "Triple threat! +" + score;
                    if (rand < 0.66f) textComp.text = "Perfect! +" + score;
                    if (rand < 0.33f) textComp.text = "Bam! +" + score;
                }
                if (enemies >= 4) {
                    textComp.text = "Knockout! +" + score;
                }
            } else {
                // Rising thresholds overwrite earlier text: score 50 gives "Nice hit!", 60 gives
                // "Fair", 120 gives "Smash!"; a negative score leaves the old text.
                if (score >= 0) {
                    textComp.text = "OK +" + score;
                }
                if (score >= 25) {
                    textComp.text = "Fair +" + score;
                }
                if (score == 50) {
                    textComp.text = "Nice hit! +" + score;
                }
                if (score >= 100) {
                    textComp.text = "Smash! +" + score;
                }
                if (score >= 150) {
                    textComp.text = "Great job! +" + score;
                }
                if (score >= 190) {
                    textComp.text = "Perfect! +" + score;
                }
            }

            // Example: x = 900, preferred width 400 and map max.x 1000 give 1100, so the label
            // moves 100 toward the centre to x = 800.
            float horizontalSize = Mathf.Abs(transform.position.x) + (textComp.preferredWidth * 0.5f);
            MapSize gameSize = GameManager.instance.GetMapSize();
            if (horizontalSize > gameSize.max.x) {
                transform.Translate((Mathf.Abs(transform.position.x) + (textComp.preferredWidth * 0.5f) - GameManager.instance.GetMapSize().max.x) * Mathf.Sign(-transform.position.x), 0, 0);
            }
        }
    }
}
