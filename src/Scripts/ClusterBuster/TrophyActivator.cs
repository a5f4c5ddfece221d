/*
 * Applies this game's trophy rewards: trophy 2 gives the player an extra heart, trophies 4 and 5
 * switch costumes, and the usable trophies hit enemies with the forcefield or start slow motion.
 */
using UnityEngine;

namespace ClusterBuster
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        [SerializeField]
        private GameObject player;
        [SerializeField]
        private GameObject extraHeart;

        protected override void ActivateTrophy1()
        {
            base.ActivateTrophy1();
        }

        protected override void ActivateTrophy2()
        {
            base.ActivateTrophy2();
            // The extra heart is enabled, maxLives is raised and the heart joins the hearts list
            // before 4 health is added.
            extraHeart.SetActive(true);
            player.GetComponent<PlayerHealth>().maxLives++;
            player.GetComponent<PlayerHealth>().hearts.Add(extraHeart);
            player.GetComponent<PlayerHealth>().AddHealth(4);
        }

        protected override void ActivateTrophy3()
        {
            base.ActivateTrophy3();
        }

        protected override void ActivateTrophy4()
        {
            playerCostume.SetCostume("cluster_steven", true);
        }

        protected override void ActivateTrophy5()
        {
            playerCostume.SetCostume("cluster_peridot", true);
        }

        public override void UseTrophy1()
        {
            base.UseTrophy1();
            // The first two enemies returned get HitByForcefield(false) and all others get true;
            // which two depends on the order FindObjectsOfType returns.
            Enemy[] enemies = FindObjectsOfType<Enemy>();

            for(int i = 0; i < enemies.Length; i++)
            {
                if (i < 2)
                {
                    enemies[i].HitByForcefield(false);
                }
                else
                {
                    enemies[i].HitByForcefield(true);
                }
            }
        }

        public override void UseTrophy3()
        {
            base.UseTrophy3();
            GameManager.instance.StartSlowMotion(4.0f);
        }
    }
}
