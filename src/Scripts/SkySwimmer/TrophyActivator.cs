/*
 * Trophy effects for this mode. Trophy 1 raises max lives by one, fills it and shows an extra
 * heart image; trophies 4 and 5 apply costumes. Using trophy 2 shakes the camera for 1.5 seconds
 * and kills every active Enemy. Using trophy 3 spawns the mega wave 300 units ahead of the player.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SkySwimmer
{
    public class TrophyActivator : AbstractTrophyActivator
    {

        [SerializeField]
        Image newHeart;

        [SerializeField]
        GameObject megaWave;

        protected override void Awake() {
            base.Awake();
            // Presets each since-use counter to 15; RandomCollectible rejects these power-ups
            // while a counter is 20 or below.
            timeSinceUseTrophy1 = 15;
            timeSinceUseTrophy2 = 15;
            timeSinceUseTrophy3 = 15;
        }

        protected override void ActivateTrophy1() {
            PlayerHealth health = FindObjectOfType<PlayerHealth>();
            health.maxLives += 1;
            health.AddHealth(1);
            newHeart.enabled = true;
        }

        protected override void ActivateTrophy2() {
            base.ActivateTrophy2();
        }

        protected override void ActivateTrophy3() {
            base.ActivateTrophy3();
        }

        protected override void ActivateTrophy4() {
            playerCostume.SetCostume("sky_baseball", true);
        }

        protected override void ActivateTrophy5() {
            playerCostume.SetCostume("sky_waterdup", true);
        }

        public override void UseTrophy1() {
            base.UseTrophy1();
        }

        public override void UseTrophy2() {
            base.UseTrophy2();
            Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(1.5f, 1.5f), 1.5f);
            // FindObjectsOfType returns only active objects, so disabled pooled enemies are
            // untouched.
            Enemy[] enemies = FindObjectsOfType<Enemy>();
            foreach (Enemy enemy in enemies) {
                enemy.OnDeath();
            }
        }

        public override void UseTrophy3() {
            base.UseTrophy3();
            ObjectPool.SpawnGameObject(megaWave, GameManager.instance.player.transform.position + new Vector3(300, 0));
        }
    }
}
