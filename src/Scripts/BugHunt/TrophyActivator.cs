/*
 * Maps the five trophy slots to this game: the first three activations show trophy objects and the
 * last two set costumes. The use handlers make airplanes harmless for 5 seconds, spawn a flower or
 * start slow motion. Update counts down the harmless period with GameManager's clock, so pausing
 * stops it and slow motion stretches it.
 */
using UnityEngine;

namespace BugHunt
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        #region Variables
        public GameObject trophy1;
        public GameObject trophy2;
        public GameObject trophy3;

        float time;
        #endregion
        #region Activate Trophy Functions

        protected override void ActivateTrophy1()
        {
            base.ActivateTrophy1();
            trophy1.SetActive(true);
        }

        protected override void ActivateTrophy2()
        {
            base.ActivateTrophy2();
            trophy2.SetActive(true);
        }

        protected override void ActivateTrophy3()
        {
            base.ActivateTrophy3();
            trophy3.SetActive(true);
        }

        protected override void ActivateTrophy4()
        {
            base.ActivateTrophy4();
            playerCostume.SetCostume("bug_goldnet", true);
        }

        protected override void ActivateTrophy5()
        {
            base.ActivateTrophy5();
            playerCostume.SetCostume("bug_headdress", true);
        }
        #endregion
        #region Effect Trophy Functions

        public override void UseTrophy1()
        {
            base.UseTrophy1();
            // The spawner flag covers airplanes spawned later; airplanes already present are
            // changed directly in the loop below.
            GameManager.instance.spawner.SetAirplanesHarmless(true);
            Airplane[] airplanes = FindObjectsOfType<Airplane>();
            foreach(Airplane a in airplanes)
            {
                a.SetHarmless(true);
            }
            time = 5;

        }

        public override void UseTrophy2()
        {
            base.UseTrophy2();
            GameManager.instance.SpawnFlower();
        }

        public override void UseTrophy3()
        {
            base.UseTrophy3();
            GameManager.instance.StartSlowMotion(5f);
        }

        void Update()
        {
            if (time > 0)
            {
                time -= GameManager.instance.deltaTime;
                if (time <= 0)
                {
                    time = 0;
                    // Only the spawner flag is reset here, so airplanes spawned afterwards are
                    // harmful again.
                    GameManager.instance.spawner.SetAirplanesHarmless(false);
                }
            }
        }
        #endregion
    }


}
