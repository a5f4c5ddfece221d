/*
 * Tracks the player's health against a maximum, subtracting a flat block value from each hit.
 * After each hit it scales a health bar's x to the remaining fraction and shakes the bar's parent.
 * When health reaches zero it triggers PlayerController's lose animation and calls
 * GameManager.Lost 0.75 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SwordTraining
{
    public class PlayerHealth : MonoBehaviour
    {
        public int totalHealth;
        private int health;
        public RectTransform healthBar;
        private int block;
        private int shakes;
        private Vector2 shakeStartPos;
        [SerializeField]
        private AudioClip[] takeDamageLines;
        void Awake()
        {
            // Awake fills health to the maximum; AddHealth raises the maximum and refills, so a
            // boost applied later still starts at full health.
            health = totalHealth;
        }

        public void AddHealth(int extra)
        {
            totalHealth += extra;
            health = totalHealth;
        }
        public void AddBlock(int block)
        {
            this.block = block;
        }

        public int GetCurrentHealth()
        {
            return health;
        }

        public void FullHealth()
        {
            health = totalHealth;
            healthBar.localScale = new Vector3(Mathf.Max(0, (float)health / (float)totalHealth), healthBar.localScale.y);
        }
        public void TakeDamage(int damage)
        {
            SoundManager.PlaySFXSound(takeDamageLines.SelectRandom(), 1,null,1);
            // Block is subtracted and the result is floored at zero: damage 30 with block 10
            // removes 20, and damage 5 removes nothing.
            health -= Mathf.Max(0, damage - block);
            // The bar's x scale is health / totalHealth, clamped at 0, so 45 of 100 gives 0.45.
            healthBar.localScale = new Vector3(Mathf.Max(0, (float)health / (float)totalHealth), healthBar.localScale.y);
            StartCoroutine(ShakeBar(healthBar.parent.gameObject));
            if (health <= 0)
            {
                GetComponent<PlayerController>().LoseAnimation();
                LeanTween.delayedCall(.75f,GameManager.instance.Lost);
            }
        }

        IEnumerator ShakeBar(GameObject healthBar) {
            float time = 1;
            // shakes counts the running shakes, and only the first one records the resting
            // position, so overlapping shakes all return the bar to where it started rather than
            // to a shaken offset.
            if (shakes++ == 0)
                shakeStartPos = healthBar.transform.position;
            Vector2 startPos = shakeStartPos;
	        while (time > 0) {
                if (!GameManager.instance.IsPaused())
                {
                    // Uses a random offset of radius 25 × time, shrinking from 25 to 0 over one
                    // second of game time; paused frames neither move the bar nor use up time.
                    healthBar.transform.position = startPos + (UnityEngine.Random.insideUnitCircle * time / 1) * 25;
                    time -= GameManager.instance.deltaTime;
                }
		        yield return null;
	        }
	        healthBar.transform.position = startPos;
	        shakes--;
        }
    }
}
