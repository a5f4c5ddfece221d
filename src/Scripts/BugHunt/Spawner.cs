/*
 * Feeds the round with pooled bugs and airplanes from two vertical spawn strips just outside the
 * left and right map edges. Awake builds the strips from the map size and StartSpawning arms
 * Update. From then on, each frame can release at most one bug and one airplane, based on
 * accumulated game time. SpawnObject places a prefab and registers its Entity with GameManager,
 * which is how the input and tutorial find it. AirplaneRemoved lowers the airplane count that
 * Update checks.
 */
using System.Collections.Generic;
using UnityEngine;
using ClusterBuster;

namespace BugHunt
{
    public class Spawner : MonoBehaviour
    {
        #region Variables
        public GameObject[] bugPrefabs;
        public GameObject airplanePrefab;
        public GameObject airplaneTrailPrefab;
        public GameObject flowerPrefab;

        public float startBugs;
        public float bugsPerSecond;
        public float airplanesPerSecond;

        int airplanes = 0;

        float bugTimer;
        float airplaneTimer;

        List<Vector2> spawnPointLocations = new List<Vector2>();
        List<Vector2> spawnPointSizes = new List<Vector2>();
        #endregion
        #region Unity Methods
        void Awake()
        {
            // Prefills the bug timer so bugs appear at once: with startBugs 3 and bugsPerSecond 2
            // the timer starts at 6 against an interval of 0.5, releasing one bug per frame for 12
            // frames. GameManager.instance must already be assigned when this runs.
            bugTimer = startBugs * bugsPerSecond;
            // Each strip is 1 unit wide and twice the map's max y tall, centred on y 0 and 200
            // units outside the map edge.
            spawnPointLocations.Add(new Vector2(GameManager.instance.GetMapSize().max.x + 200, 0));
            spawnPointSizes.Add(new Vector2(1, GameManager.instance.GetMapSize().max.y * 2));

            spawnPointLocations.Add(new Vector2(GameManager.instance.GetMapSize().min.x - 200, 0));
            spawnPointSizes.Add(new Vector2(1, GameManager.instance.GetMapSize().max.y * 2));

        }
        #endregion
        #region Spawning

        public int forceBug = -1;
        float totalTime;
        bool started = false;
        bool harmless = false;

        public void StartSpawning()
        {
            started = true;
        }
        public void SetAirplanesHarmless(bool harmless)
        {
            this.harmless = harmless;
        }

        void Update()
        {
            if (!started) { return; }
            // Timers do not advance while the tutorial runs, and totalTime counts game time, so
            // pauses stop it and slow motion halves it.
            if (GameManager.instance.TutorialActive()) { return; }
            totalTime += GameManager.instance.deltaTime;
            bugTimer += GameManager.instance.deltaTime;
            airplaneTimer += GameManager.instance.deltaTime;
            if (bugTimer > 1 / bugsPerSecond)
            {
                int chosenBug = Random.Range(0, bugPrefabs.Length);
                // A forceBug other than -1 replaces the random choice with that prefab index.
                if (forceBug != -1)
                {
                    chosenBug = forceBug;
                }
                SpawnObject(bugPrefabs[chosenBug]);

                bugTimer -= 1 / bugsPerSecond;
            }
            // After 10 seconds, while fewer than three airplanes are counted, one airplane spawns
            // each frame regardless of the interval.
            if (airplaneTimer > 1 / airplanesPerSecond || (airplanes < 3 && totalTime > 10))
            {
                SpawnAirplane();
                airplaneTimer -= 1 / airplanesPerSecond;
                airplanes++;
            }
        }

        public void AirplaneRemoved()
        {
            airplanes--;
        }

        public void SpawnFlower()
        {
            ObjectPool.SpawnGameObject(flowerPrefab, Vector2.zero);
        }

        public void SpawnAirplane()
        {
            Entity airplane = SpawnObject(airplanePrefab);
            airplane.GetComponent<Airplane>().DetermineSpeed(totalTime);
            airplane.GetComponent<Airplane>().SetHarmless(harmless);
            AirplaneTrail trail = ObjectPool.SpawnGameObject(airplaneTrailPrefab).GetComponent<AirplaneTrail>();
            // The airplane and its trail are linked in both directions.
            trail.SetAirplane(airplane.GetComponent<Airplane>());
            airplane.GetComponent<Airplane>().SetTrail(trail);
        }

        public Entity SpawnObject(GameObject prefab)
        {
            int spawnNum = Random.Range(0, spawnPointLocations.Count);

            // Each offset component lies within ±0.5 of the strip size, so x varies by at most
            // half a unit and y spans the strip's full height.
            Vector2 pointMod = new Vector2(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
            Vector2 finalPoint = new Vector2(pointMod.x * spawnPointSizes[spawnNum].x, pointMod.y * spawnPointSizes[spawnNum].y) + spawnPointLocations[spawnNum];


            GameObject obj = ObjectPool.SpawnGameObject(prefab, finalPoint);
            Entity entity = obj.GetComponent<Entity>();
            entity.FaceCorrectWay(finalPoint);

            GameManager.instance.entities.Add(entity);
            return entity;
        }
        #endregion
        #region Gizmos
        private void OnDrawGizmosSelected()
        {
            // The strip lists are filled only in Awake, so the gizmos appear only while playing.
            if (spawnPointLocations != null)
            {
                for (int i = 0; i < spawnPointLocations.Count; i++)
                {
                    Gizmos.DrawCube(spawnPointLocations[i], spawnPointSizes[i]);
                }
            }
        }
        #endregion
        #region OnDestroy

        private void OnDestroy()
        {
            foreach(GameObject g in bugPrefabs)
            {
                AnimationLayer layer = g.GetComponent<AnimationLayer>();
                if(layer)
                {
                    layer.OnDestroy();
                }
            }
            bugPrefabs = null;
            airplanePrefab = null;
        }

        #endregion
    }
}
