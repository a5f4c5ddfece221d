/*
 * Floating pooled label for one catch result: PlayerScore sets its texts and then runs
 * StartTweening, which pops the label in, fades it and returns it to the pool after 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace BugHunt
{

    public class ScoreText : MonoBehaviour
    {
        #region Variables
        TMP_Text textComp;
        TMP_Text bonusText;
        Vector3 startScale;
        Color startColor;
        #endregion
        #region Unity Methods
        private void Awake()
        {
            textComp = GetComponent<TMP_Text>();
            // The bonus label must be the first child, carrying a TMP_Text and, like the main
            // text, a CanvasGroup used by the fade.
            bonusText = transform.GetChild(0).GetComponent<TMP_Text>();
            startScale = transform.localScale;
        }

        void OnEnable()
        {
            // Runs on every reuse from the pool, so each label starts from the same position.
            transform.position = new Vector2(0, -ScreenConstants.TOP_PORTRAIT + 500);
        }
        #endregion
        #region SetterMethods
        public void SetScore(int score)
        {
            // Zero means the airplane penalty, because PlayerScore zeroes bugs in that case.
            textComp.text = score == 0 ? "-2 seconds!" : score+ "X TIME BONUS";
        }

        public void SetBonusText(string text)
        {
            bonusText.text = text + " Bonus!";
        }
        #endregion
        #region Tweening
        public IEnumerator StartTweening()
        {
            transform.localScale = new Vector3(0.75f, 0.75f, 0);
            textComp.GetComponent<CanvasGroup>().alpha = 1;
            bonusText.GetComponent<CanvasGroup>().alpha = 1;
            LeanTween.scale(gameObject, startScale, 0.5f).setEaseOutBack();
            LeanTween.alphaCanvas(textComp.GetComponent<CanvasGroup>(), 0, 1).setDelay(0.5f);
            LeanTween.alphaCanvas(bonusText.GetComponent<CanvasGroup>(), 0, 1).setDelay(0.5f);
            yield return new CustomWaitForSeconds(1.5f, GameManager.instance);
            ObjectPool.RemoveObject(gameObject);
            // Texts are cleared because SetBonusText is only called when there is a bonus, so a
            // reused label would otherwise keep an old bonus line.
            bonusText.text = string.Empty;
            textComp.text = string.Empty;
        }
        #endregion
    }
}
