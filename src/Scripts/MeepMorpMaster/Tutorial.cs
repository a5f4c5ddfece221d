/*
 * Drives the tutorial as a step machine. DoStep checks the current step's condition each time the
 * base controller calls it, and calls NextStep when that condition is met. The steps wait for the
 * player to move, have them catch good objects into the basket and then empty it, and show one bad
 * object. Next comes a swipe object that must be thrown off screen, and finally normal spawning
 * starts.
 */
using UnityEngine;

namespace MeepMorpMaster
{
    public class Tutorial : TutorialController
    {
        public PlayerInput player;
        public BasketScript basket;
        public Spawner spawner;

        FallingObject goodObject;
        GameObject swipeObject;

        override protected void Init()
        {
            swipeObject = null;
        }

        override protected void DoStep()
        {
            switch (currentStep)
            {
                case 0:
                    if(timeThisStep > 0.10f)
                    {
                        NextStep();
                    }
                    break;
                case 1:
                    // Both conditions must hold at once: the player is more than 50 units from the
                    // centre and the step has lasted over 5 s.
                    if(player.transform.position.x > 50 || player.transform.position.x < -50)
                    {
                        if (timeThisStep > 5)
                        {
                            goodObject = spawner.SpawnGoodObject().GetComponent<FallingObject>();
                            NextStep();
                        }
                    }
                    break;
                case 2:
                    if (basket.GetCapacity() < 3)
                    {
                        // A new good object is spawned only when the last one was missed, pooled
                        // or caught, and only while the basket has room. The null test also covers
                        // a destroyed object.
                        if (goodObject == null || !goodObject.gameObject.activeInHierarchy || goodObject.IsCollected() == true)
                        {
                            goodObject = spawner.SpawnGoodObject().GetComponent<FallingObject>();
                        }
                    }
                    // Step 2 ends when one item has been caught and step 3 ends at two; step 4
                    // then waits for the basket to be emptied to 0.
                    if (basket.GetCapacity() == 1)
                    {
                        NextStep();
                    }
                    break;
                case 3:
                    if (basket.GetCapacity() < 3)
                    {
                        if (goodObject == null || !goodObject.gameObject.activeInHierarchy || goodObject.IsCollected() == true)
                        {
                            goodObject = spawner.SpawnGoodObject().GetComponent<FallingObject>();
                        }
                    }
                    if (basket.GetCapacity() == 2)
                    {
                        NextStep();
                    }
                    break;
                case 4:
                    if(basket.GetCapacity() == 0)
                    {
                        NextStep();
                    }
                    break;
                case 5:
                    if (timeThisStep >= 1.5f)
                    {
                        spawner.SpawnBadObject();
                        NextStep();
                        spawner.StopSpawning();
                    }
                    break;
                case 6:
                    if (timeThisStep >= 3)
                    {
                        swipeObject = spawner.SpawnSwipeObject();
                        spawner.StopSpawning();
                        NextStep();
                    }
                    break;
                case 7:
                    // The swipe step ends once the object leaves either side, rises more than 400
                    // above the top, drops below the bottom, or is deactivated, as
                    // ObjectPool.RemoveObject does.
                    if (swipeObject.transform.position.x < ScreenConstants.LEFT_PORTRAIT_MIN || swipeObject.transform.position.x > ScreenConstants.RIGHT_PORTRAIT_MAX)
                    {
                        NextStep();
                    }
                    else if(swipeObject.transform.position.y > ScreenConstants.TOP_PORTRAIT + 400 || swipeObject.transform.position.y < ScreenConstants.BOTTOM_PORTRAIT)
                    {
                        NextStep();
                    }
                    else if (!swipeObject.activeInHierarchy)
                    {
                        NextStep();
                    }
                    break;
                case 8:
                    if (timeThisStep > 1.0f)
                    {
                        NextStep();
                        // Normal spawning resumes only here, one second after the swipe step ends.
                        spawner.StartSpawning();
                    }
                    break;
            }
        }
    }
}
