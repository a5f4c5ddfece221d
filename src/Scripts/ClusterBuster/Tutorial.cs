/*
 * Runs the tutorial as a step machine in DoStep. The player first steers for over five seconds,
 * then the game pauses and a pulsing forcefield button appears. Once the forcefield has been used,
 * play resumes and the Spawner starts. Each step moves on through NextStep when its timeThisStep
 * or game-state condition is met.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ClusterBuster
{
    public class Tutorial : TutorialController
    {
        private PlayerForcefield forceField;

        private Vector3 originalBtnScale;

        private bool turned = false;

        private float newTime;

        public Spawner spawner;

        public Button forceFieldButton;

        protected override void Init()
        {
            turned = false;
            forceField = GameManager.instance.playerInput.GetComponent<PlayerForcefield>();
        }

        protected override void DoStep()
        {
            switch (currentStep)
            {
                case 0:
                    // Both conditions are needed: more than five seconds in this step and a touch
                    // recorded by OnTouchAnywhere.
                    if (timeThisStep > 5 && turned)
                    {
                        NextStep();
                    }
                    ProcessTouches();
                    break;
                case 1:
                    if(timeThisStep > 1.0f)
                    {
                        SetPaused(true);
                        NextStep();
                        forceFieldButton.gameObject.SetActive(true);
                        // The scale is saved before the ping-pong tween so step 2 can restore it
                        // exactly after cancelling.
                        originalBtnScale = forceFieldButton.transform.localScale;
                        LeanTween.scale(forceFieldButton.gameObject, originalBtnScale + new Vector3(0.1f, 0.1f), 0.75f).setEaseInOutQuad()
                            .setLoopPingPong();
                    }
                    break;
                case 2:
                    // A nonzero cooldown is taken as the sign that the forcefield has been used.
                    if (forceField.GetCooldown() != 0)
                    {
                        SetPaused(false);
                        spawner.StartSpawning();
                        NextStep();
                        LeanTween.cancel(forceFieldButton.gameObject);
                        forceFieldButton.transform.localScale = originalBtnScale;
                    }
                    break;
                case 3:
                    if(timeThisStep > 5)
                    {
                        NextStep();
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnTouchAnywhere(TouchInfo info)
        {
            // Any touch frame in step 0 whose movement is under 7.5 units sets turned.
            if(currentStep == 0 && info.deltaPosition.magnitude < 7.5f)
            {
                turned = true;
            }
        }
    }

}
