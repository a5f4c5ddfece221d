/*
 * Spawner for this mode, idle until StartSpawning. After that, each frame it runs the base pattern
 * logic and spawns a new random pattern when there is no last spawn, it is inactive, or it has
 * moved left of the map's right edge. On a separate timer, it spawns a cloud and, three times out
 * of four, two leaves.
 */
using UnityEngine;
using System;

namespace SkySwimmer {
    public class Spawner : PatternSpawner {

        public GameObject cloudPrefab;
        public GameObject leafPrefab;

        bool started;

        float time;
        float cloudSpawnTime = 4;

        public void StartSpawning () {
            started = true;
            SpawnRandomPattern();
        }

        protected override void Update () {
            if (!started)
                return;
            base.Update();
            CheckForEarlyPatternRemoval();

            if (lastSpawn == null || !lastSpawn.activeInHierarchy || lastSpawn.transform.position.x < GameManager.instance.GetMapSize().max.x) {
                SpawnRandomPattern();
            }

            time += GameManager.instance.deltaTime;
            if (time >= cloudSpawnTime) {
                ObjectPool.SpawnGameObject(cloudPrefab);
                // Restarting the timer at 0 to 1 rather than 0 makes the next cloud come after 3
                // to 4 seconds instead of exactly 4.
                time = UnityEngine.Random.Range(0f, 1f);
                if (UnityEngine.Random.Range(0f, 1f) > 0.25f) {
                    ObjectPool.SpawnGameObject(leafPrefab);
                    ObjectPool.SpawnGameObject(leafPrefab);
                }
            }
        }

        protected override void SpawnObject (GameObject obj) {
            // Shifts each pattern object right by the map's max x plus 200, keeping its offset
            // within the pattern.
            obj.transform.position = new Vector3(GameManager.instance.GetMapSize().max.x + obj.transform.position.x + 200, obj.transform.position.y);
            if (obj.GetComponent<Entity>() is Heart) {
                if (UnityEngine.Random.Range(0,2) != 0) { //50% chance of spawning heart
                    Destroy(obj);
                }
            }
            obj.GetComponent<Entity>().ResetEntity();
        }
    }
}
