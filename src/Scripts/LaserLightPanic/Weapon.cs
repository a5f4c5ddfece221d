using System;
using UnityEngine;

namespace LaserLightPanic
{
    /// <summary>
    /// A way of firing: how, how often and for how long (the player's weapon and the power-up upgrades)
    /// </summary>
    [Serializable]
    public class Weapon
    {
        //Seconds between two shots
        public float shootInterval;
        //Seconds the weapon lasts, -1 is forever
        public float weaponTimer = -1;
        public AudioClip shootClip;

        public Action<GameObject> fireWeapon;
        //Called when weaponTimer runs out
        public Action weaponDisappearCallback;

        private float shootTimer;

        /// <summary>
        /// shootTimer is not copied, so a copy is ready to fire at once.
        /// </summary>
        public Weapon(Weapon other)
        {
            shootInterval = other.shootInterval;
            weaponTimer = other.weaponTimer;
            shootClip = other.shootClip;
            fireWeapon = other.fireWeapon;
            weaponDisappearCallback = other.weaponDisappearCallback;
        }

        /// <summary>
        /// A negative duration, such as -1, makes the weapon permanent.
        /// </summary>
        public Weapon(Action<GameObject> fire, float interval, float duration)
        {
            fireWeapon = fire;
            shootInterval = interval;
            weaponTimer = duration;
        }

        /// <summary>
        /// The player goes back to the starting weapon
        /// </summary>
        public static void DefaultCallback()
        {
            GameManager.instance.player.GetComponent<PlayerInput>().ResetWeapon();
        }

        /// <summary>
        /// Fires if the weapon is ready, returns true if it fired
        /// </summary>
        public bool Fire(GameObject shooter)
        {
            // Fires only once shootTimer reaches zero. Without a fire action it never fires.
            if (shootTimer > 0 || fireWeapon == null)
            {
                return false;
            }
            fireWeapon(shooter);
            shootTimer = shootInterval;
            return true;
        }

        /// <summary>
        /// Counts down until the next shot and until the weapon disappears
        /// </summary>
        public void Update()
        {
            float deltaTime = GameManager.instance.deltaTime;
            // Keeps falling below zero until the next Fire resets it.
            shootTimer -= deltaTime;
            if (weaponTimer < 0)
            {
                return;
            }
            weaponTimer -= deltaTime;
            if (weaponTimer <= 0)
            {
                // Set before the callback so expiry runs once, even when the callback replaces
                // this weapon.
                weaponTimer = -1;
                if (weaponDisappearCallback != null)
                {
                    weaponDisappearCallback();
                }
            }
        }

        //Ready to fire at once
        public void ResetShootTimer()
        {
            shootTimer = 0;
        }
    }
}
