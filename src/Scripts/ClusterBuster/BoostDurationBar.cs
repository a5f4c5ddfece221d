/*
 * Shows boost charge as the horizontal scale of a fill panel. UpdateBoostBar tweens to a given
 * fraction when not boosting. During a boost, Update sets the scale from the remaining boost time
 * and shows sparks.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClusterBuster
{
    public class BoostDurationBar : MonoBehaviour
    {
        [SerializeField]
        RectTransform fillPanel;

        ParticleSystem sparks;

        [SerializeField]
        PlayerInput player;


        float percentFilled;

        void Start()
        {
            sparks = fillPanel.GetComponentInChildren<ParticleSystem>();
            UpdateBoostBar(0);
        }

        public void UpdateBoostBar(float pct)
        {
            // During a boost the tween is skipped so it does not compete with the per-frame scale
            // set in Update, though the fraction is still stored.
            if (!player.boosting)
            {
                LeanTween.scaleX(fillPanel.gameObject, pct, 0.25f).setEaseOutCubic();
            }
            percentFilled = pct;
            if(transform.localScale.x > 1)
            {
                transform.localScale = Vector3.one;
                Debug.LogWarning("Saved blue screen of boost bar death (This is a temporary fix)");
            }

        }

        void Update()
        {
            if (player.boosting)
            {
                sparks.gameObject.SetActive(true);
                fillPanel.localScale = new Vector3(Mathf.Clamp(player.boostTime / player.boostDuration, 0, 1), 1, 1);
            }
            else
            {
                sparks.gameObject.SetActive(false);
            }
        }

    }
}
