/*
 * Hazard that cycles on a timer: idle, a flickering warning in the last 0.75 s before timeToShock,
 * then beam, collider, particles and zap sound on for shockActiveTime, after which the timer
 * resets. The cycle advances only once the enemy has entered the play area, and entering
 * re-enables the object so OnEnable restarts the timer at 0. Destroy puts everything back to idle
 * and stops the particles.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class ShockEnemy : Enemy
    {
        [SerializeField] AudioClip zapClip;
        AudioSource zapSource;

        public GAF.Core.GAFBakedMovieClip zapLeft;
        public GAF.Core.GAFBakedMovieClip zapRight;

        public GameObject beam;

        ParticleSystem particles;

        ParticleSystem.EmissionModule emissionModule;

        float time;

        public float timeToShock = 3;
        public float shockActiveTime = 1;

        Collider2D zapCollider;

        void Start()
        {
            
        }

        protected override void OnEnable()
        {
            // The timer restarts at 0 on every enable, so each entry into the play area begins
            // with a full idle period.
            time = 0;

            base.OnEnable();

            zapLeft.setSequence("kinder_electric_idle", true);
            zapRight.setSequence("kinder_electric_idle", true);

            beam.SetActive(false);
            zapCollider = GetComponent<BoxCollider2D>();
            zapCollider.enabled = false;

            particles = GetComponent<ParticleSystem>();

            // The emission module writes through to the particle system; particles keep playing
            // while bursts are switched by enabling emission.
            emissionModule = particles.emission;

            emissionModule.enabled = false;

            particles.Play();
        }

        protected override void OnEnterPlayArea() {
            gameObject.SetActive(false);
            gameObject.SetActive(true);         // i couldn't get the particles to play, especially for when you move to a new level, so thats why theres this

            base.OnEnterPlayArea();
        }

        // Update is called once per frame
        protected override void Update()
        {
            base.Update();

            time += GameManager.instance.deltaTime;

            if (!entered) {
                return;
            }
            
            if (time >= timeToShock) {
                beam.SetActive(true);

                zapLeft.setSequence("kinder_electric_attack", true);
                zapRight.setSequence("kinder_electric_attack", true);

                zapCollider.enabled = true;

                if (zapSource == null) {
                    zapSource = SoundManager.PlaySFXSound(zapClip);
                }

                float distance = Mathf.Abs(transform.position.y - GameManager.instance.player.transform.position.y);
                // Fades linearly to silence at 2000 units of vertical distance.
                zapSource.volume = (1 - (Mathf.Min(distance, 2000) / 2000)) * SoundManager.GetSFXVolume();

                emissionModule.enabled = true;
            }
            else if (time + 0.75f >= timeToShock) {
                // Flicker whose rate grows with time squared; with timeToShock 3 it runs from 2.25
                // s to 3 s.
                if (Mathf.Sin((time - timeToShock - 0.75f) * (25 * time * time)) > 0) { 
                    zapLeft.setSequence("kinder_electric_attack", true);
                    zapRight.setSequence("kinder_electric_attack", true);
                    emissionModule.enabled = true;
                }
                else {
                    zapLeft.setSequence("kinder_electric_idle", true);
                    zapRight.setSequence("kinder_electric_idle", true);
                    emissionModule.enabled = false;
                }
            } 

            // This check passes only after the shock branch has run in the same frame, since time
            // is then past timeToShock, so zapSource is set when stopped here.
            if (time >= timeToShock + shockActiveTime) {
                beam.SetActive(false);

                zapLeft.setSequence("kinder_electric_idle", true);
                zapRight.setSequence("kinder_electric_idle", true);

                zapCollider.enabled = false;
                
                time = 0;

                zapSource.Stop();
                zapSource = null;

                emissionModule.enabled = false;
            }
        }

        /// <summary>
        /// Does not call base.Destroy, so no damage clip plays and the object is not returned to
        /// the pool here.
        /// </summary>
        public override void Destroy() {
            beam.SetActive(false);

            zapLeft.setSequence("kinder_electric_idle", true);
            zapRight.setSequence("kinder_electric_idle", true);

            zapCollider.enabled = false;
            
            time = 0;

            if (zapSource != null) {
                zapSource.Stop();
                zapSource = null;
            }

            particles.Stop();
        }
    }
}
