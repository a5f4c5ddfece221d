/*
 * Falling-leaf decoration that reappears 800 units past the right edge at a random height on each
 * enable. It moves left at 1.25 to 2.5 times map speed while falling, and only while the game is
 * unpaused.
 */
using UnityEngine;
using System;

namespace SkySwimmer {
    public class Leaf : Entity {

        float speed;

        float ySpeed;

        AnimationLayer anim;

        void Start () {
            anim = GetComponent<AnimationLayer>();
            anim.SetBakedMovieClip(GetComponent<GAF.Core.GAFBakedMovieClip>());
        }

        void OnEnable () {
            transform.position = new Vector3(GameManager.instance.GetMapSize().max.x + 800, UnityEngine.Random.Range(GameManager.instance.GetMapSize().min.y, GameManager.instance.GetMapSize().max.y), 25);

            speed = UnityEngine.Random.Range(1.25f, 2.5f);
            // With int arguments, Random.Range yields a whole number from 100 to 499; it is
            // negated so the leaf falls.
            ySpeed = -UnityEngine.Random.Range(100, 500);
        }

        protected override void Update() {
            if (!GameManager.instance.IsPaused()) {
                MoveEntity();
            }
        }

        protected override void MoveEntity() {
            transform.Translate(-GameManager.instance.GetSpeed() * speed * GameManager.instance.deltaTime, ySpeed * GameManager.instance.deltaTime, 0, Space.World);
        }

    }
}
