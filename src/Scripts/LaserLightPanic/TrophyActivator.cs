/*
 * Gives the LaserLightPanic player each trophy's effect. ActivateTrophy1, 4 and 5 change the
 * player: one adds a heart, and the other two set the costume prefix on PlayerInput. UseTrophy2
 * and UseTrophy3 switch on the axe and floor-plating power-ups. Each override calls its base
 * method first.
 */
using UnityEngine;

namespace LaserLightPanic
{
    public class TrophyActivator : AbstractTrophyActivator
    {
        [SerializeField]
        private GameObject extraHeart;
        [SerializeField]
        private AxeThrower axeThrower;
        [SerializeField]
        private FloorPlating floorPlating;

        //Rose's Tears: one extra heart
        protected override void ActivateTrophy1()
        {
            base.ActivateTrophy1();
            PlayerHealth health = GameManager.instance.player.GetComponent<PlayerHealth>();
            extraHeart.SetActive(true);
            health.hearts.Add(extraHeart);
            health.maxLives++;
            health.AddHealth(1);
        }

        //Stevonnie
        protected override void ActivateTrophy4()
        {
            base.ActivateTrophy4();
            // ActivateTrophy5 writes the same field, so if both trophies are active, whichever
            // runs last picks the costume.
            GameManager.instance.player.GetComponent<PlayerInput>().costumePrefix = "stevonnie";
        }

        //Armor of the Fallen
        protected override void ActivateTrophy5()
        {
            base.ActivateTrophy5();
            GameManager.instance.player.GetComponent<PlayerInput>().costumePrefix = "armor";
        }

        //Bismuth: the axes power-up
        public override void UseTrophy2()
        {
            base.UseTrophy2();
            axeThrower.gameObject.SetActive(true);
        }

        //1800s Rose: the floor plating power-up
        public override void UseTrophy3()
        {
            base.UseTrophy3();
            floorPlating.gameObject.SetActive(true);
            floorPlating.StartPowerup();
        }
    }
}
