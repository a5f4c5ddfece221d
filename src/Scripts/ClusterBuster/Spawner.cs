/*
 * Spawns a random pattern each time the player's accumulated y movement covers
 * distanceBeforeSpawn, with patterns placed relative to the map's bottom edge. Spawning stays off
 * during the tutorial until StartSpawning is called.
 */
using UnityEngine;
namespace ClusterBuster
{
    public class Spawner : PatternSpawner
    {
        private float distanceTimer;
        [SerializeField]
        private float distanceBeforeSpawn;

        private bool spawning = true;
        // Use this for initialization
        protected override void Start()
        {
            
            base.Start();
            
            MapSize size = GameManager.instance.GetMapSize();

            SetPositionOffset(new Vector2(0.0f, size.min.y));
            distanceTimer = 0;

            if (GameManager.instance.TutorialActive())
            {
                spawning = false;
            }
        }

        public void StartSpawning()
        {
            spawning = true;
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();
            // Called before the spawning check, so it runs even while spawning is off.
            CheckForEarlyPatternRemoval();
            if (!spawning)
            {
                return;
            }
            // distanceTimer starts at 0, so the first spawning frame spawns at once; after that,
            // with distanceBeforeSpawn 1000 and movement y of -10 per frame, a pattern comes every
            // 100 frames.
            distanceTimer += GameManager.instance.playerInput.GetMovement().y;
            if (distanceTimer <= 0)
            {
                distanceTimer += distanceBeforeSpawn;
                SpawnRandomPattern();
            }
        }

        private void OnDrawGizmos()
        {
            if (GameManager.instance != null)
            {
                Gizmos.DrawLine(new Vector3(-GameManager.instance.mapSizeX / 2.0f, -distanceBeforeSpawn),
                    new Vector3(GameManager.instance.mapSizeX / 2.0f, -distanceBeforeSpawn));
            }
        }
    }
}
