/*
 * Pops up a "Wave N" banner that shrinks by 0.2 and springs back over 0.4 seconds. One second
 * after Show it fades its CanvasGroup to zero over 0.5 seconds, then deactivates itself.
 */
using UnityEngine;
using TMPro;

namespace GauntletSmash {
    public class WaveText : MonoBehaviour {

        private TMP_Text text;
        private float currentAlpha = 10f;

        private void Awake() {
            text = GetComponent<TMP_Text>();
        }

        public void Show(int waveNumber) {
            gameObject.SetActive(true);
            gameObject.GetComponent<CanvasGroup>().alpha = 1f;
            text.text = "Wave " + waveNumber;
            // Scale is offset from whatever it currently is, so the tween returns to the scale
            // Show started from.
            gameObject.transform.localScale -= new Vector3(0.2f, 0.2f);
            LeanTween.scale(gameObject, gameObject.transform.localScale + new Vector3(0.2f, 0.2f), 0.4f).setEaseOutElastic();
            LeanTween.delayedCall(1, StartFade);
        }

        private void StartFade() {
            LeanTween.alphaCanvas(gameObject.GetComponent<CanvasGroup>(), 0, 0.5f).setOnComplete(AfterTween);
        }

        private void AfterTween() {
            gameObject.SetActive(false);
        }
    }
}
