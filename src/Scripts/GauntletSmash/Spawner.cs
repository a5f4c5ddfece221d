/*
 * Starts each wave either from a fixed pattern or by handing off to a sibling RandomSpawner. Every
 * spawned enemy is parented under this object, and WaveOver is raised when no children are left.
 */
using UnityEngine;

namespace GauntletSmash {
    public class Spawner : PatternSpawner {

        public delegate void WaveOverEventHandler(int waveNum);
        public event WaveOverEventHandler WaveOver;

        public int currentWave {
            // The wave counter lives on RandomSpawner; the setter does nothing.
            get { return randomSpawner ? randomSpawner.currentWave : currentWave; }
            set { }
        }

        public GameObject groundSmashEnemy;
        public bool useRandomSpawner = true;
        private RandomSpawner randomSpawner;

        private void Awake() {
            base.Awake();
            randomSpawner = GetComponent<RandomSpawner>();
        }

        public void StartSpawning() {
            // Waves below 2, or every wave when useRandomSpawner is false, use a pattern, and the
            // shared counter is bumped here by hand.
            if (useRandomSpawner && currentWave >= 2) {
                randomSpawner.StartSpawning();
            } else {
                SpawnPattern(currentWave, false);
                randomSpawner.currentWave++;
            }
        }

        protected override void SpawnObject(GameObject obj) {
            obj.transform.SetParent(transform);
            // Pushes the enemy half the map width outward on the side its x already lies on.
            float xTranslate = (GameManager.instance.GetMapSize().GetSize().x / 2) * Mathf.Sign(obj.transform.position.x);
            obj.transform.Translate(xTranslate, 0, 0, Space.World);

            obj.GetComponent<Enemy>().FaceCorrectWay();
        }
        protected override void Update() {
            base.Update();
            // Fires on every frame the spawner has no children, not just once per wave.
            if (transform.childCount == 0 && WaveOver != null) {
                WaveOver(currentWave);
            }
        }
    }
}
