/*
 * A pooled score popup that animates itself on every enable and returns to the pool when its fade
 * finishes; SetScore fills the two labels.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    public class ScoreText : MonoBehaviour
    {
        public TMPro.TMP_Text timeBonusText;
        public TMPro.TMP_Text scoreTextComp;

        private void OnEnable()
        {
            // Alpha and scale are reset because a reused instance was left faded out. It then
            // grows in over 0.4 s, rises 100 units from 0.5 s, and fades between 1 s and 1.5 s.
            GetComponent<CanvasGroup>().alpha = 1f;
            transform.localScale = Vector3.zero;
            transform.position = new Vector2(0, ScreenConstants.TOP_PORTRAIT - 500);
            LeanTween.scale(gameObject, new Vector3(1f, 1f, 1f), 0.4f).setEaseOutBack();
            LeanTween.move(gameObject, transform.position + new Vector3(0, 100), 1.5f).setDelay(0.5f);
            LeanTween.alphaCanvas(GetComponent<CanvasGroup>(), 0, 0.5f).setDelay(1).setOnComplete(AfterFading);
        }

        private void AfterFading()
        {
            ObjectPool.RemoveObject(gameObject);
        }

        public void SetScore(int score, int timeBonus = 99)
        {
            scoreTextComp.text = "+" + score;
            timeBonusText.text = "Meep Morp Bonus +" + timeBonus;
        }
    }
}
