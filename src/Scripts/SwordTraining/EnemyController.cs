/*
 * Spawns opponents one at a time from a pool, walking through enemyArray and raising hit points
 * after a set number of defeats. It mirrors the current enemy's remaining health on a bar,
 * rescaling the bar and shaking its parent on each change. Overlapping shakes share one recorded
 * resting position. A smoke effect is shown on each spawn and defeat, pauses with the game, and is
 * hidden once its particles are gone.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
namespace SwordTraining
{
    public class EnemyController : MonoBehaviour
    {
        public RectTransform healthBar;
        public GameObject[] enemyArray;
        private int currentEnemyIndex;
        public TMP_Text damageText;
        public int enemiesBeforeIncrease = 1;
        public int startHealth = 800;
        public int healthIncrease = 200;

        private int currentHealth;

        private Enemy currentEnemy;
        private int enemiesDefeated;

        private ParticleSystem smokeParticles;

        private int shakes;
        private Vector2 shakeStartPos;

        void Awake()
        {
            currentHealth = startHealth;
            smokeParticles = GetComponentInChildren<ParticleSystem>();
            smokeParticles.gameObject.SetActive(false);
        }

        /// <summary>
        /// Gets a new Enemy from an object pool.
        /// </summary>
        public void SpawnEnemy()
        {
            // Uses the current prefab and health level; both advance only in EnemyDefeated.
            currentEnemy = ObjectPool.SpawnGameObject(enemyArray[currentEnemyIndex]).GetComponent<Enemy>();
            currentEnemy.transform.SetParent(transform);
            currentEnemy.SetHP(currentHealth);
            currentEnemy.SetDamageText(damageText);

            // The fade-in coroutine runs on the enemy itself, so it stops if that enemy is
            // deactivated.
            currentEnemy.StartCoroutine(currentEnemy.Enter());
            smokeParticles.gameObject.SetActive(true);
        }

        public void EnemyDefeated()
        {
            enemiesDefeated++;

            // Every enemiesBeforeIncrease defeats, the next prefab comes up with more hp. With 1,
            // 800 and 200, the second enemy has 1000 hp, and the index wraps to 0 after the last
            // prefab.
            if (enemiesDefeated % enemiesBeforeIncrease == 0)
            {
                currentEnemyIndex++;
                currentHealth += healthIncrease;

                if (currentEnemyIndex > enemyArray.Length - 1)
                    currentEnemyIndex = 0;
            }

            smokeParticles.gameObject.SetActive(true);
        }

        /// <summary>
        /// Returns how many enemies have been defeated.
        /// </summary>
        public int GetDefeatedEnemies()
        {
            return enemiesDefeated;
        }

        public Enemy GetCurrentEnemy()
        {
            return currentEnemy;
        }

        public int GetEnemyIndex()
        {
            return currentEnemyIndex;
        }

        void Update()
        {
            // Only a change in the enemy's hp fraction rescales the bar and starts a shake; going
            // from 800 to 600 hp sets x to 0.75.
            if (!Mathf.Approximately(healthBar.transform.localScale.x, currentEnemy.GetPercentHP()))
            {
                healthBar.transform.localScale = new Vector2(currentEnemy.GetPercentHP(), healthBar.transform.localScale.y);
                StartCoroutine(ShakeBar(healthBar.transform.parent.gameObject));
            }
            
            if (smokeParticles.gameObject.activeInHierarchy)
            {
                // While paused the smoke freezes, and once unpaused Play resumes it. A playing
                // system with no particles left is hidden.
                if (GameManager.instance.IsPaused())
                {
                    smokeParticles.Pause();
                }
                else if (smokeParticles.isPlaying)
                {
                    if (smokeParticles.particleCount == 0)
                        smokeParticles.gameObject.SetActive(false);
                }
                else
                    smokeParticles.Play();
            }
        }

        private IEnumerator ShakeBar(GameObject healthBar)
        {
            float time = 1.0f;

            // The first of overlapping shakes records the resting position, and later ones reuse
            // it, so the bar returns to that spot rather than to a shaken one.
            if (shakes++ == 0)
                shakeStartPos = healthBar.transform.position;
            Vector2 startPos = shakeStartPos;
            while (time > 0.0f)
            {
                if (!GameManager.instance.IsPaused())
                {
                    // The offset radius shrinks with the remaining time, from 25 units to 0 over
                    // one second of unpaused game time.
                    healthBar.transform.position = startPos + UnityEngine.Random.insideUnitCircle * time / 1.0f * 25.0f;
                    time -= GameManager.instance.deltaTime;
                }

                yield return null;
            }

            // Each shake ends at the shared resting position and releases its count.
            healthBar.transform.position = startPos;
            shakes--;
        }

        void OnDestroy()
        {
            // Clean up the temp arrays if the gameobjects are still in the pool
            for (int i = 0; i < enemyArray.Length; ++i)
            {
                // Before the array reference is dropped, each entry that carries an AnimationLayer
                // has that layer's OnDestroy called directly.
                AnimationLayer animationLayer = enemyArray[i].GetComponent<AnimationLayer>();
                if (animationLayer)
                    animationLayer.OnDestroy();
            }
            enemyArray = null;
        }
    }
}
