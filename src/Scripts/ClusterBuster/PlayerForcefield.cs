/*
 * The player's forcefield. Holding the button grows a circle and starts its sound. Releasing
 * destroys each Enemy tagged Bad within the circle's current radius, plays the end animation and
 * locks the button for a four-second cooldown shown by a bar. It registers with GameManager as
 * pauseable, so its looping sound stops and resumes with the game. Awake reads
 * GameManager.instance, so the manager must exist first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace ClusterBuster
{
    public class PlayerForcefield : MonoBehaviour, IPauseable
    {
        public Button button;
        public Transform circle;
        public Collider2D circleCollider;
        public Image cooldownBar;
        private bool holding;
        private float cooldownTime;
        /// <summary>
        /// Cooldown length in seconds. Release sets cooldownTime to this value and Update counts it
        /// down.
        /// </summary>
        private float totalCooldown = 4.0f;

        [SerializeField]
        private AudioClip damageEnemyClip;
        [SerializeField]
        private AudioClip forcefieldStartClip;
        [SerializeField]
        private AudioClip forcefieldLoopClip;
        [SerializeField]
        private AudioClip forcefieldEndClip;

        private AudioClip loopingClip;
        private AudioSource forcefieldLoopSource;

        public void ResetCooldown()
        {
            cooldownTime = 0.0f;
        }

        private void Awake()
        {
            GameManager.instance.AddPauseable(this);
        }

        public void Pause()
        {
            if (forcefieldLoopSource != null) forcefieldLoopSource.Stop();
        }

        public void Resume()
        {
            // The loop resumes only while the button is still held. The source stays null until
            // the one-second start delay has finished.
            if (holding && forcefieldLoopSource != null)
            {
                forcefieldLoopSource.Play();
            }
        }

        System.Collections.IEnumerator StartForcefield()
        {
            circle.GetComponent<AnimationLayer>().Play("cluster_forcefeild_cycle", true, true);
            SoundManager.PlaySFXSound(forcefieldStartClip);

            // If the button is released during this wait, no loop starts.
            yield return new CustomWaitForSeconds(1.0f, GameManager.instance);

            if (holding)
            {
                forcefieldLoopSource = SoundManager.PlaySFXSound(forcefieldLoopClip);
                forcefieldLoopSource.loop = true;
            }
        }

        public void Holding()
        {
            // Input is ignored while paused, except during the tutorial, and no hold starts during
            // cooldown.
            if (GameManager.instance.IsPaused() && !GameManager.instance.TutorialActive()) return;

            if (cooldownTime > 0.0f)
                return;

            StartCoroutine(StartForcefield());
            holding = true;
        }

        public void Release()
        {
            // Releasing without an active hold does nothing, so the cooldown only follows a real
            // hold.
            if (GameManager.instance.IsPaused() && !GameManager.instance.TutorialActive() || !holding) return;

            if (cooldownTime > 0.0f)
                return;

            SoundManager.PlaySFXSound(forcefieldEndClip);
            if (forcefieldLoopSource) forcefieldLoopSource.Stop();
            forcefieldLoopSource = null;
            // Enemies are checked against the circle's size at the moment of release.
            KillStuff();

            holding = false;
            cooldownTime = totalCooldown;
            if (button)
                button.interactable = false;
            circle.GetComponent<AnimationLayer>().Play("cluster_forcefeild_end", false, true);
            StartCoroutine(RemoveWhenAnimationIsDone());
        }

        System.Collections.IEnumerator RemoveWhenAnimationIsDone()
        {
            while (circle.GetComponent<AnimationLayer>().IsCurrentAnimationPlaying())
            {
                yield return null;
            }
            // Hides the circle until the next hold grows it again from zero.
            circle.localScale = new Vector3(0, 0, 0);
        }

        public float GetCooldown()
        {
            return cooldownTime;
        }

        void Update()
        {
            if (holding)
            {
                if (circle.transform.localScale.x < 1.06f)
                {
                    // The tutorial uses Unity's frame time and the game otherwise uses its own
                    // deltaTime. At 3 units per second, the circle grows from 0 to its 1.06 cap in
                    // about 0.35 s.
                    if (GameManager.instance.TutorialActive())
                        circle.localScale += new Vector3(3.0f, 3.0f, 0.0f) * Time.deltaTime;
                    else
                        circle.localScale += new Vector3(3.0f, 3.0f, 0.0f) * GameManager.instance.deltaTime;
                }
                if (circle.localScale.x > 1.06f)
                {
                    circle.localScale = new Vector3(1.06f, 1.06f, 1.0f);
                }
            }
            if (cooldownTime > 0.0f)
            {
                cooldownTime -= GameManager.instance.deltaTime;
                // The bar fills as the cooldown drains. With 3 s left of 4, it is a quarter wide.
                cooldownBar.transform.localScale = new Vector3(1.0f - cooldownTime / totalCooldown, 1.0f, 1.0f);
            }
            else
            {
                // Runs once after the cooldown ends: it re-enables the button and fills the bar.
                if (button && button.interactable == false)
                {
                    button.interactable = true;
                    cooldownBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                }
            }
        }

        void KillStuff()
        {
            // The radius scales with growth relative to the 1.06 cap. A fully grown circle uses
            // the collider's radius and a half-grown one uses half of it. The search is centred on
            // this object.
            var enemies = Physics2D.OverlapCircleAll(transform.position, circle.GetComponent<CircleCollider2D>().radius * circle.localScale.x / 1.06f).Where(c => c.tag == "Bad" && c.GetComponent<Enemy>() != null).ToArray();
            foreach (var i in enemies)
            {
                i.GetComponent<Enemy>().HitByForcefield();
            }
        }

        private void OnDestroy()
        {
            button = null;
        }
    }
}
