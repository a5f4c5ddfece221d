/*
 * Spawns falling objects above the map on independent timers while started: good objects, bad
 * objects that are sometimes swapped for a power-up, and a swipe object. The good and bad
 * intervals shrink with every spawn down to fixed floors. All spawns go through ObjectPool. The
 * tutorial calls the public spawn methods directly, which works even while Update is idle.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    public class Spawner : MonoBehaviour
    {
        public GameObject[] goodObjects;
        public GameObject[] badObjects;
        public GameObject swipeObject;
        public GameObject powerUpObject;
        public float startSpawnTime;
        public float startFallSpeed;

        float currentFallSpeed;
        /// <summary>
        /// These are the floors for the intervals. Since SpawnGoodObject clamps with Mathf.Max, a
        /// startSpawnTime below 2 jumps up to 2 after the first good spawn.
        /// </summary>
        float minSpawnTimeGood = 2;
        float minSpawnTimeBad = 0.8f;

        private float spawnTimeGood, spawnTimeBad;
        private float goodTimer, badTimer, swipeTimer;
        private bool started;

        TrophyActivator trophyActivator;

        private void Awake()
        {
            spawnTimeGood = startSpawnTime;
            // Example with startSpawnTime 3: the good interval is 3 and its timer starts full, so
            // a good object spawns on the first started frame. The bad interval is 2.25 with its
            // timer at 1.125, so the first bad object comes about 1.125 s later. The swipe timer
            // starts at −6 and fires when it reaches twice the good interval.
            spawnTimeBad = startSpawnTime * 0.75f;
            goodTimer = spawnTimeGood;
            badTimer = spawnTimeBad * 0.5f;
            swipeTimer = -spawnTimeGood * 2;
            currentFallSpeed = startFallSpeed;

            trophyActivator = GameManager.instance.GetComponent<TrophyActivator>();
        }

        // Update is called once per frame
        void Update()
        {
            if (!started)
                return;

            goodTimer += GameManager.instance.deltaTime;
            badTimer += GameManager.instance.deltaTime;
            swipeTimer += GameManager.instance.deltaTime;
            if (goodTimer >= spawnTimeGood)
            {
                // Subtracting the interval instead of zeroing keeps any overshoot, so the average
                // rate holds even with uneven frame times.
                goodTimer -= spawnTimeGood;
                SpawnGoodObject();
            }
            if (badTimer >= spawnTimeBad)
            {
                badTimer -= spawnTimeBad;
                SpawnBadObject();
            }
            if (swipeTimer >= spawnTimeGood * 2)
            {
                swipeTimer -= spawnTimeGood * 2;
                SpawnSwipeObject();
            }
        }

        public void StartSpawning()
        {
            started = true;
        }

        public void StopSpawning()
        {
            started = false;
        }

        // Spawn a good object
        public GameObject SpawnGoodObject()
        {
            spawnTimeGood -= 0.1f;
            spawnTimeGood = Mathf.Max(spawnTimeGood, minSpawnTimeGood);
            return SpawnObject(goodObjects[0]);
        }

        // Spawn a bad object
        public GameObject SpawnBadObject()
        {
            if(!GameManager.instance.TutorialActive())
            {
                if(trophyActivator.trophy1Active || trophyActivator.trophy2Active || trophyActivator.trophy3Active)
                {
                    // Outside the tutorial, and with any trophy active, a quarter of bad spawns
                    // become a power-up. Those return early without shortening the bad interval.
                    if (Random.Range(0.0f, 1.0f) > 0.75f)
                    {
                        GameObject spawnedObject = SpawnObject(powerUpObject);
                        spawnedObject.GetComponent<PowerUp>().ShouldRotate(false);
                        return spawnedObject;
                    }
                }
            }
            spawnTimeBad -= 0.05f;
            spawnTimeBad = Mathf.Max(spawnTimeBad, minSpawnTimeBad);
            return SpawnObject(badObjects[0]);
        }

        // Spawn the restart swipe object
        public GameObject SpawnSwipeObject()
        {
            Vector3 position;

            position = new Vector3(Random.Range(GameManager.instance.GetMapSize().min.x, GameManager.instance.GetMapSize().max.x), GameManager.instance.GetMapSize().max.y, -1);
            position.y += 250;
            return ObjectPool.SpawnGameObject(this.swipeObject, position);
        }

        private GameObject SpawnObject(GameObject obj)
        {
            GameObject newObject;

            Vector3 position = new Vector3(Random.Range(GameManager.instance.GetMapSize().min.x, GameManager.instance.GetMapSize().max.x), GameManager.instance.GetMapSize().max.y, -1);
            // Spawning 500 units above the map top (the swipe object uses 250) lets objects fall
            // in from off screen; x is uniform across the map width.
            position.y += 500;
            newObject = ObjectPool.SpawnGameObject(obj, position);
            newObject.GetComponent<FallingObject>().SetFallSpeed(currentFallSpeed);
            newObject.GetComponent<FallingObject>().MoveCloseColliders();

            return newObject;
        }
    }
}
