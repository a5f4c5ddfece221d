using System;
using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// Customised implementation of SpawnPattern for LLP
    /// </summary>
    public class Spawner : PatternSpawner
    {
        public static Spawner instance;

        public int currentWave = 0;
        private float waveTimer = 0;
        private int subwave = 0;
        private int spawnedSubwaves = 0;
        private bool started = false;
        /// <summary>
        /// Determines how many parts of the wave will spawn during a level
        /// </summary>
        private int wavesTogether = 2;

        public delegate void WaveOverEventHandler(Spawner spawner);

        /// <summary>
        /// Event handler that calls when preceding status updaters are done
        /// </summary>
        public event WaveOverEventHandler WaveOver;

        /// <summary>
        /// True until the first spawn, so no WaveOver fires before a wave has started.
        /// </summary>
        private bool hasCalledWaveOver = true;

        protected override void Awake()
        {
            base.Awake();
            if(instance == null)
            {
                instance = this;
            }
        }

        protected override void OnDestroy()
        {
            instance = null;
            base.OnDestroy();
        }

        #region PUBLIC

        public void IncrementWave()
        {
            started = false;
            currentWave++;
            // With 5 patterns and 2 together, wave 4 gives 6 > 5, so play goes back to 0 with 3
            // together.
            if (currentWave + wavesTogether > spawnPatterns.Count)
            {
                currentWave = 0;
                //  Increment waves together every time we reach the end of the spawns
                if (wavesTogether < spawnPatterns.Count)
                {
                    wavesTogether++;
                }
                Debug.Log("Reached end of waves. Going to 0 with " + wavesTogether + " waves together.");
            }
        }
        #endregion

        public void SpawnWave(int waveNumber)
        {
            SpawnPattern(waveNumber, true);
            hasCalledWaveOver = false;
            // A wave ends only once this reaches wavesTogether and the board is clear.
            spawnedSubwaves++;
        }

        protected override void SpawnObject(GameObject obj)
        {
            if (obj.GetComponent<Entity>())
            {
                
                Entity entity = obj.GetComponent<Entity>();
                entity.ResetObject();
                if (entity is EnemyEntity)
                {
                    EnemyEntity enemy = (EnemyEntity)entity;
                    enemy.Init();
                    // Enemies become children of the spawner, so childCount counts the living
                    // ones.
                    enemy.transform.SetParent(this.transform);
                }
            }
        }

        public void StartSpawning()
        {
            // Added on each start and removed after firing, so NextWave runs once per wave.
            WaveOver += GameManager.instance.NextWave;
            spawnedSubwaves = 0;
            waveTimer = 0;
            subwave = currentWave;

            //Get the current wave from the game progress and spawn it
            if(forcePattern != null)
            {
                // A forced pattern replaces the first wave once, then is cleared.
                subwave = forcePattern[0];
                currentWave = forcePattern[0];
                forcePattern = null;
            }
            SpawnWave(currentWave);
            started = true;
        }

        protected override void Update()
        {
            base.Update();
            if (!started)
                return;

            waveTimer += GameManager.instance.deltaTime;
            // Each further subwave waits for its own delay and wraps to pattern 0 after the last.
            if (waveTimer >= spawnPatternDelay[subwave] && spawnedSubwaves < wavesTogether)
            {
                if (subwave + 1 >= spawnPatterns.Count)
                {
                    subwave = 0;
                }
                else
                {
                    subwave++;
                }
                SpawnWave(subwave);
                waveTimer = 0;
            }

            //Check that the level is over - Make sure we do not call this if the level is over
            //We check that the spawned enemies is also being called, incase we call this twice
            if (transform.childCount == 0 && hasCalledWaveOver == false)
            {
                // When the board is cleared early, the next subwave spawns on the next frame
                // instead of waiting.
                if (spawnedSubwaves != wavesTogether)
                {
                    //Keep wave timer at max
                    waveTimer = spawnPatternDelay[subwave];
                }
                else
                {
                    if(WaveOver != null)
                        WaveOver(this);
                    hasCalledWaveOver = true;
                    WaveOver -= GameManager.instance.NextWave;
                }

            }
        }
    }
}
