/*
 * A falling pickup that shows one of several trophy sprites and, when collected, triggers the
 * matching trophy effect on the TrophyActivator held by the GameManager. At Awake it drops sprites
 * for trophies that are not active. RandomizeGraphic then rerolls away from trophies used too
 * recently, and gives the object back to the pool after repeated misses. Landing on the ground
 * stops the fall and runs a bounce-and-fade coroutine that ends by returning the object to the
 * pool.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MeepMorpMaster
{
    public class PowerUp : FallingObject
    {

        private TrophyActivator trophyActivator;
        private string trophy1Name = "mm_powerup_peridot";
        private string trophy2Name = "mm_powerup_pumpkin";
        private string trophy3Name = "mm_powerup_lapis";
        /// <summary>
        /// Counts consecutive rerolls in RandomizeGraphic; it is reset to 0 whenever a sprite is
        /// accepted or the object is given up.
        /// </summary>
        int recursions;
        [SerializeField]
        AudioClip powerupClip;

        void Awake()
        {
            trophyActivator = GameManager.instance.GetComponent<TrophyActivator>();
            RemoveLockedTrophies();
        }

        protected override void RandomizeGraphic()
        {
            // Each call draws one index. The sixth call in a row without an accepted sprite hits
            // the limit below before testing, so at most five draws are tested.
            currentSprite = Random.Range(0, spriteArray.Count);
            recursions++;
            if (recursions > 5)
            {
                recursions = 0;
                ObjectPool.RemoveObject(this.gameObject); // If it's not possible to show a trophy, this prevents an infinite loop
                return;
            }

            // A trophy sprite is rejected while its timeSinceUse value is 15 or less;
            // TrophyActivator starts these at 10.
            if (spriteArray[currentSprite].name == trophy1Name && trophyActivator.timeSinceUseTrophy1 <= 15)
            {
                RandomizeGraphic();
            }
            else if (spriteArray[currentSprite].name == trophy2Name && trophyActivator.timeSinceUseTrophy2 <= 15)
            {
                RandomizeGraphic();
            }
            else if (spriteArray[currentSprite].name == trophy3Name && trophyActivator.timeSinceUseTrophy3 <= 15)
            {
                RandomizeGraphic();
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = spriteArray[currentSprite];
                recursions = 0;
            }
        }

        void RemoveLockedTrophies()
        {
            // Removing from the list invalidates this enumerator, so each removal breaks out at
            // once and the recursive call restarts the scan on the shortened list, until a pass
            // finds nothing to remove.
            foreach (Sprite sprite in spriteArray)
            {
                if (sprite.name == trophy1Name && !trophyActivator.trophy1Active)
                {
                    spriteArray.Remove(sprite);
                    RemoveLockedTrophies();
                    break;
                }
                else if (sprite.name == trophy2Name && !trophyActivator.trophy2Active)
                {
                    spriteArray.Remove(sprite);
                    RemoveLockedTrophies();
                    break;
                }
                else if (sprite.name == trophy3Name && !trophyActivator.trophy3Active)
                {
                    spriteArray.Remove(sprite);
                    RemoveLockedTrophies();
                    break;
                }
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.tag == "Ground")
            {
                SetFallSpeed(0);
                shakeStartPos = this.transform.position;
                StartCoroutine(Shake());
            }
        }

        public override void Collected()
        {
            // The effect is chosen by the displayed sprite's name, so sprite names must match the
            // trophy name fields exactly.
            if (spriteArray[currentSprite].name == trophy1Name)
            {
                trophyActivator.UseTrophy1();
            }
            else if (spriteArray[currentSprite].name == trophy2Name)
            {
                trophyActivator.UseTrophy2();
            }
            else if (spriteArray[currentSprite].name == trophy3Name)
            {
                trophyActivator.UseTrophy3();
            }
            else
            {
                Debug.LogWarning("Trophy caught but no effect! Maybe sprite names have been changed. Update in PowerUp.cs. \nActual name: " + spriteArray[currentSprite].name);
            }

            SoundManager.PlaySFXSound(powerupClip);

            SetFallSpeed(0);
            ObjectPool.RemoveObject(gameObject);
        }

        IEnumerator Shake()
        {
            while (shakeTime < 0.25f)
            {
                // Bounce height is |sin(10t)·(35 − 35t)|; at t = 0.1 that is about 0.84 × 31.5 ≈
                // 26.5 units above the landing point.
                this.transform.position = shakeStartPos + new Vector2(0, Mathf.Abs(Mathf.Sin(shakeTime * 10) * (35 - shakeTime * 35)));
                shakeTime += GameManager.instance.deltaTime;
                yield return null;
            }

            // After 0.25 s the sprite fades out over 0.25 s, then the loop waits until 1.25 s in
            // total before the object is pooled.
            LeanTween.alpha(this.gameObject, 0, 0.25f);
            while (shakeTime < 1.25f)
            {
                shakeTime += GameManager.instance.deltaTime;
                yield return null;
            }
            shakeTime = 0;
            ObjectPool.RemoveObject(this.gameObject);
            // The fade left alpha at 0, so the colour is restored to opaque white for the next
            // time this pooled instance is shown.
            this.gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        }
    }
}
