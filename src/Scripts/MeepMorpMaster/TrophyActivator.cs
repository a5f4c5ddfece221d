/*
 * Adds game-specific trophy effects on top of AbstractTrophyActivator. Trophy 1 enables player
 * shooting, trophy 2 pulls good objects toward the player for 5 seconds with start, loop and end
 * sounds, and trophy 3 shows the hands object for 6 seconds before its outro. Trophies 4 and 5
 * only set player costumes. Effect durations are counted with GameManager.instance.deltaTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MeepMorpMaster
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        public GameObject trophy2;
        public GameObject trophy3;
        public GameObject lapiHands;

        [SerializeField]
        AudioClip pumpkinStartClip;
        [SerializeField]
        AudioClip pumpkinLoopClip;
        [SerializeField]
        AudioClip pumpkinEndClip;
        [SerializeField]
        AudioClip lapisStartClip;

        float attractTime, lapisTime;

        protected override void Awake()
        {
            base.Awake();
            // PowerUp rejects a trophy sprite while its value is 15 or less, so starting at 10
            // keeps power-ups off those trophies until the value passes 15.
            timeSinceUseTrophy1 = 10;
            timeSinceUseTrophy2 = 10;
            timeSinceUseTrophy3 = 10;
        }

        protected override void ActivateTrophy1()
        {
            base.ActivateTrophy1();
        }

        protected override void ActivateTrophy2()
        {
            base.ActivateTrophy2();
        }

        protected override void ActivateTrophy3()
        {
            base.ActivateTrophy3();
        }

        protected override void ActivateTrophy4()
        {
            playerCostume.SetCostume("mm_betaperidot", true);
        }

        protected override void ActivateTrophy5()
        {
            playerCostume.SetCostume("mm_squaridot", true);
        }

        public override void UseTrophy1()
        {
            base.UseTrophy1();
            FindObjectOfType<PlayerInput>().EnableShooting();
        }

        public override void UseTrophy2()
        {
            base.UseTrophy2();
            // attractTime is a shared field, so resetting it on a repeat use also extends a
            // coroutine that is already running.
            attractTime = 0;
            StartCoroutine(AttractObjects());
        }

        public override void UseTrophy3()
        {
            base.UseTrophy3();
            lapisTime = 0;
            StartCoroutine(StopBadObjects());
        }

        IEnumerator AttractObjects()
        {
            SoundManager.PlaySFXSound(pumpkinStartClip);
            AudioSource loopSource = null;
            while (attractTime < 5f)
            {
                // The loop sound starts only once, after the start clip has had 0.9 s; a null
                // loopSource at the end means it never started.
                if (attractTime > 0.9f && loopSource == null)
                {
                    loopSource = SoundManager.PlaySFXSound(pumpkinLoopClip);
                }
                // Objects are searched for again each frame, so good objects spawned during the
                // effect are pulled in too.
                FallingObject[] objs = FindObjectsOfType<FallingObject>();
                foreach (FallingObject obj in objs)
                {
                    if (obj.tag == "Good")
                    {
                        obj.MoveToPlayer();
                    }
                }
                attractTime += GameManager.instance.deltaTime;
                yield return null;
            }
            if(loopSource != null)
            {
                loopSource.Stop();
            }
            SoundManager.PlaySFXSound(pumpkinEndClip);
            foreach (FallingObject obj in FindObjectsOfType<FallingObject>())
            {
                if (obj.tag == "Good")
                {
                    obj.StopGlowing();
                }
            }
        }

        IEnumerator StopBadObjects()
        {
            lapiHands.SetActive(true);
            SoundManager.PlaySFXSound(lapisStartClip);

            // lapisTime is reset in UseTrophy3, so the hands stay up for 6 s after the latest use.
            while (lapisTime < 6f)
            {
                lapisTime += GameManager.instance.deltaTime;
                yield return null;
            }
            lapiHands.GetComponent<LapiHands>().PlayOutro();
        }
    }
}
