/*
 * Builds each wave by spending a budget that grows with the wave number on randomly chosen enemy
 * types. Each enemy is placed off-screen on a random side and spread apart where possible. Each
 * frame, if no living enemy is inside the map, the first living one moves to just beyond the edge.
 * currentWave is read in StartSpawning and advanced afterwards.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace GauntletSmash
{
    public class RandomSpawner:MonoBehaviour
    {
        public int currentWave;
        private float spawnBudget;
        private float maxDistance;
        private List<Enemy> enemies = new List<Enemy>();
        private List<float> enemyPositions = new List<float>();
        public GameObject slowPrefab1;
        public GameObject slowPrefab2;
        public GameObject fastPrefab;
        public GameObject toughPrefab;
        public GameObject tougherPrefab;
        /// <summary>
        /// Vertical jitter around y = -460.
        /// </summary>
        private float ySpread = 70.0f;
        private float slowPrice = 1.0f;
        private float fastPrice = 2.0f;
        private float toughPrice = 2.0f;
        private float tougherPrice = 2.5f;
        private float slowChance = 1.0f;
        private float fastChance = 0;
        private float toughChance = 0;
        private float tougherChance = 0;

        public void StartSpawning()
        {
            // Wave 0 gets a budget of 5 and wave 4 gets 21.
            spawnBudget = 4 * currentWave + 5.0f;
            maxDistance = 3000 + currentWave*250;
            // The slow share drops by half every 8 waves: wave 4 gives 0.75.
            slowChance = 1 - (currentWave / 8.0f)*0.5f;
            fastChance = currentWave * 0.01f;
            toughChance = currentWave * 0.01f;
            tougherChance = Mathf.Max(0, (currentWave * 0.01f) - 0.1f);
            // Rescales the other odds to share the rest. At wave 4, fast and tough are 0.04 each
            // and tougher is 0, so the divider is 0.25 / 0.08 = 3.125 and fast and tough each
            // become 0.125.
            float divider = (1.0f - slowChance) / (fastChance + toughChance + tougherChance);
            fastChance *= divider;
            toughChance *= divider;
            tougherChance *= divider;
            enemies.Clear();
            enemyPositions.Clear();
            // The last purchase may take the budget below zero, for example a fast enemy bought
            // with 1 left.
            while (spawnBudget > 0)
            {
                float random = Random.Range(0.0f, 1.0f);
                if (random < slowChance)
                {
                    if (Random.Range(0.0f, 1.0f) > 0.5f)
                    {
                        SpawnObject(slowPrefab1);
                    }
                    else
                    {
                        SpawnObject(slowPrefab2);
                    }
                    spawnBudget -= slowPrice;
                }
                else if (random < slowChance + fastChance)
                {
                    SpawnObject(fastPrefab);
                    spawnBudget -= fastPrice;
                }
                else if (random < slowChance + fastChance + toughChance)
                {
                    SpawnObject(toughPrefab);
                    spawnBudget -= toughPrice;
                }
                else if (random < slowChance + fastChance + toughChance + tougherChance)
                {
                    SpawnObject(tougherPrefab);
                    spawnBudget -= tougherPrice;
                }
                else
                {
                    // A roll beyond the summed odds ends spawning for this wave.
                    Debug.Log("NUMBER IS " + random + "ABORT");
                    spawnBudget = 0;
                }
            }
            // The next call builds the following wave.
            currentWave++;
        }

        private void SpawnObject(GameObject prefab)
        {
            // Up to three random spots are tried; if each is within 300 of an existing enemy, the
            // last one is used anyway.
            float tries = 3;
            float checkLimit = 300;
            float pos = 0;
            while (tries > 0)
            {
                bool restart = false;
                pos = GetRandomPos();
                foreach (float enemyPosition in enemyPositions)
                {
                    if (pos > enemyPosition - checkLimit && pos < enemyPosition + checkLimit)
                    {
                        restart = true;
                        break;
                    }
                }
                if (restart)
                {
                    tries--;
                }
                else
                {
                    tries = 0;
                }
            }
            GameObject prefabSpawn = ObjectPool.SpawnGameObject(prefab);
			prefabSpawn.transform.SetParent(transform);
            // y ranges from -530 to -390.
            prefabSpawn.transform.position = new Vector3(pos, -460 - Random.Range(-ySpread, ySpread), 0);
            // Depth follows y: (y + 390) / 20 gives -7 at the lowest and 0 at the highest.
            prefabSpawn.transform.Translate(0.0f, 0.0f, (prefabSpawn.transform.position.y+460-ySpread)/20.0f);
            prefabSpawn.GetComponent<Enemy>().FaceCorrectWay();
            enemies.Add(prefabSpawn.GetComponent<Enemy>());
            enemyPositions.Add(pos);
        }

        public float GetRandomPos()
        {
            // At least half the map width plus 250 from x = 0, on a random side.
            float pos = Random.Range(0.0f,maxDistance) + GameManager.instance.GetMapSize().GetSize().x / 2.0f + 250;
            pos *= Random.Range(0.0f, 1.0f) > 0.5f ? 1 : -1;
            return pos;
        }


        private void Update()
        {
			float onScreenCount = 0;
            foreach (Enemy enemy in enemies)
            {
                if (enemy.IsDead())
                    continue;
				// Counts living enemies within the map plus a 300-unit margin.
				if (GameManager.instance.GetMapSize().IsInsideMap(enemy.transform.position,300))
				{
                    onScreenCount++;
				}
            }
			if(enemies.Count > 0 && onScreenCount == 0)
			{
				Enemy otherEnemy = enemies.FirstOrDefault(o=>!o.IsDead());
                if (otherEnemy != null)
                {
                    // Places the enemy half a map width plus 250 from x = 0, on the side opposite
                    // the sign of its x scale, then FaceCorrectWay turns it.
                    otherEnemy.transform.position = new Vector3(
                        -Mathf.Sign(otherEnemy.transform.localScale.x) *
                        (GameManager.instance.GetMapSize().GetSize().x / 2.0f + 250), otherEnemy.transform.position.y,
                        otherEnemy.transform.position.z);
                    otherEnemy.FaceCorrectWay();
                }
			}
        }

        private void OnDestroy()
        {
            slowPrefab1.GetComponent<AnimationLayer>().OnDestroy();
            slowPrefab2.GetComponent<AnimationLayer>().OnDestroy();
            fastPrefab.GetComponent<AnimationLayer>().OnDestroy();
            toughPrefab.GetComponent<AnimationLayer>().OnDestroy();
            tougherPrefab.GetComponent<AnimationLayer>().OnDestroy();
            this.slowPrefab1 = null;
            this.slowPrefab2 = null;
            this.fastPrefab = null;
            this.toughPrefab = null;
            this.tougherPrefab = null;
        }
    }
}
