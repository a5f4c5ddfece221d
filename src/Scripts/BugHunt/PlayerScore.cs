/*
 * Keeps the bug count for the round and turns each catch into a time change. AddScore is called by
 * PlayerInput after each closed loop or airplane hit; it shows a pooled floating ScoreText and
 * passes the time on to GameManager.AddTime. GetScore and GetTickets feed the game-over panel.
 */
using System.Linq;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace BugHunt
{
    public class PlayerScore : MonoBehaviour, IPlayerScore
    {
        #region Variables
        public TMP_Text scoreText;
        public GameObject scoreTextPrefab;
        public GameObject canvasObject;

        [SerializeField]
        AudioClip[] catchClips;
        [SerializeField]
        AudioClip failClip;
        [SerializeField]
        AudioClip hitPlaneClip;

        int score = 0;
        #endregion
        #region GetMethods
        void Start()
        {
            scoreText.text = "Bugs: " + score;
        }

        public int GetTickets()
        {
            // Tickets are twice the bug count, so 7 bugs give 14.
            return Mathf.FloorToInt(score * 2);
        }

        public int GetScore() { return score; }
        #endregion
        #region AddMethods
        public void AddScore(int bugs, int airplanes, List<Entity> entities)
        {
            float time = 0;
            // An empty loop with no airplane returns before any sound, text or time change.
            if (airplanes == 0)
            {
                if (bugs == 0)
                {
                    return;
                }
                // Time grows faster than linearly: 3 bugs give 3^1.3 / 2, about 2.09 seconds.
                time += Mathf.Pow(bugs, 1.3f) / 2;
                SoundManager.PlaySFXSound(catchClips[UnityEngine.Random.Range(0, catchClips.Length)]);
                score += bugs;
            }
            else
            {
                SoundManager.PlaySFXSound(failClip);
                SoundManager.PlaySFXSound(hitPlaneClip);
                // Any airplane costs 2 seconds and zeroes bugs, so the floating text shows the
                // penalty instead of a multiplier.
                time = -2;
                bugs = 0;

            }
            scoreText.text = "Bugs: " + score;


            GameObject textObj = ObjectPool.SpawnGameObject(scoreTextPrefab);
            textObj.transform.SetParent(canvasObject.transform);
            textObj.transform.SetAsFirstSibling();
            // Pooled text objects come back reused, so this check keeps each one listed only once.
            if (!GameManager.instance.removeOnCompletion.Contains(textObj))
            {
                GameManager.instance.removeOnCompletion.Add(textObj);
            }

            ScoreText text = textObj.GetComponent<ScoreText>();

            int bonus = GetBonus(entities);
            // A match of same-type bugs adds 4 seconds, so 3 matching bugs give about 6.09 seconds
            // in total.
            if (bonus != 0)
            {
                time += 4;
                text.SetBonusText("Bug Match");
            }
            text.SetScore(bugs);
            text.StartCoroutine(text.StartTweening());

            GameManager.instance.AddTime(time);
		}

        /// <summary>
        /// Returns entities.Count - 1 when every entry is a Bug of the same type as its neighbour,
        /// and 0 otherwise; a single entity or any airplane in the list gives 0. The caller only
        /// checks for non-zero.
        /// </summary>
        int GetBonus(List<Entity> entities)
        {
            if (entities.Count < 2) { return 0; }
            int bonus = 0;

            for (int i = 1; i < entities.Count; i++)
            {
                if (!(entities[i] is Bug) || !(entities[i - 1] is Bug) || (entities[i] as Bug).GetBugType() != (entities[i - 1] as Bug).GetBugType())
                {
                    return 0;
                }
                bonus++;
            }

            return bonus;
        }
        #endregion
    }
}
