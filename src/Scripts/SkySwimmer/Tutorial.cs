/*
 * Three-step tutorial. In step 0, touches are processed only after 4 seconds, and a touch then
 * advances it. Step 1 advances after 1 second and starts the Spawner. Step 2 advances after 5
 * seconds.
 */
using UnityEngine;

namespace SkySwimmer {
    public class Tutorial : TutorialController {

        protected override void Init() {
        }

        protected override void DoStep() {
            switch (currentStep) {
                case 0:
                if (timeThisStep > 4) {
                    ProcessTouches();
                }
                    break;
                case 1:
                if (timeThisStep > 1)
                {
                    NextStep();
                        // The Spawner starts here because CountdownOver skips it while the
                        // tutorial is active.
                        FindObjectOfType<Spawner>().StartSpawning();
                }
                    break;
                case 2:
                if (timeThisStep > 5) {
                    NextStep();
                }
                    break;
            }
        }

        protected override void OnTouchAnywhereBegan (TouchInfo info) {
            if (currentStep == 0) {
                NextStep();
            }
        }
    }
}
