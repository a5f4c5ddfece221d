/*
 * Background cloud that jumps to 800 units past the map's right edge at a random height each time
 * it is enabled, picks a random sprite, and drifts left at a fraction of the map speed. It moves
 * only while unpaused, and its Update replaces Entity's, so the collider check does not run here.
 */
using UnityEngine;
using System;

namespace SkySwimmer {
    public class Cloud : Entity {

        public Sprite[] spriteArray;

        float speed;

        void OnEnable () {
            transform.position = new Vector3(GameManager.instance.GetMapSize().max.x + 800, UnityEngine.Random.Range(GameManager.instance.GetMapSize().min.y, GameManager.instance.GetMapSize().max.y), 25);
            int spriteIndex = UnityEngine.Random.Range(0, spriteArray.Length);
            GetComponent<SpriteRenderer>().sprite = spriteArray[spriteIndex];
            // Sprite 0 drifts at 0.4 to 0.5 of map speed and the others at 0.9 to 1; e.g. a speed
            // of 0.45 with a map speed of 400 gives 180 units per second.
            if (spriteIndex == 0) {
                speed = UnityEngine.Random.Range(0.4f, 0.5f);
            }
            if (spriteIndex > 0)
            {
                speed = UnityEngine.Random.Range(0.9f, 1f);
            }
        }

        protected override void Update() {
            if (!GameManager.instance.IsPaused()) {
                MoveEntity();
            }
        }

        protected override void MoveEntity() {
            transform.Translate(-GameManager.instance.GetSpeed() * speed * GameManager.instance.deltaTime, 0, 0, Space.World);
        }

    }
}
