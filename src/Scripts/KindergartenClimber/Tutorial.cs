/*
 * Runs the tutorial through five steps: step 0 waits for a tap release and more than 3 seconds,
 * step 2 for a press held longer than 0.25 seconds and then released, and the others just wait 3
 * or 5 seconds. Touches are processed only in steps 0 and 2.
 */
using UnityEngine;

namespace KindergartenClimber
{
    public class Tutorial : TutorialController
    {
        private float touchTime = 0f;
        public PlayerController player;

        private bool jumped;

        protected override void Init()
        {
            jumped = false;
        }

        protected override void DoStep()
        {
            switch (currentStep)
            {
                case 0:
                    ProcessTouches();
                    if (jumped && timeThisStep > 3f) NextStep();
                    break;
                case 1:
                    if (timeThisStep > 3f) NextStep();
                    break;
                case 2:
                    ProcessTouches();   //Tap once
                    break;
                case 3:
                    if (timeThisStep > 3f) NextStep();
                    break;
                case 4:
                    if (timeThisStep > 5f) NextStep();
                    break;
            }
        }

        protected override void OnTouchAnywhereBegan(TouchInfo info)
        {
            touchTime = 0f;
        }

        protected override void OnTouchAnywhere(TouchInfo info)
        {
            // Press length is summed in scaled frame time and reset at each new press.
            touchTime += Time.deltaTime;
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            if (currentStep == 0)
                jumped = true;

            if (currentStep == 2 && touchTime > 0.25)
                NextStep();
        }
    }
}
