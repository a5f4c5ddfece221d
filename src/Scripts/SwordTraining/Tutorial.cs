/*
 * Scripts a short opening sequence as a step machine. After one second it starts a single-shape
 * attack wave and waits for the first drawing result. It then waits three seconds and four seconds
 * before switching to defense and starting normal spawning.
 */
using UnityEngine;

namespace SwordTraining
{
    public class Tutorial : TutorialController
    {
        public ShapeController shapeController;

        protected override void Init()
        {

        }

        protected override void DoStep()
        {
            switch (currentStep)
            {
                case 0:
                    if (timeThisStep > 1.0f)
                    {
                        // Subscribes before spawning so the first result is caught; step 1 is left
                        // only through ShapeCallback.
                        shapeController.shapeCallback += ShapeCallback;
                        GameManager.instance.SetState(GameManager.state.attack);
                        shapeController.SpawnShapeWave(GameManager.state.attack, true);
                        shapeController.MoveToNextShape();
                        NextStep();
                    }
                    break;
                case 1:
                    // Attack
                    break;
                case 2:
                    if (timeThisStep > 3.0f)
                    {
                        NextStep();
                    }
                    break;
                case 3:
                    if (timeThisStep > 4.0f)
                    {
                        NextStep();
                        GameManager.instance.SetState(GameManager.state.defense);
                        GameManager.instance.StartSpawning();
                    }
                    break;
            }
        }

        private void ShapeCallback(bool success , int shapesLeft, int score, bool critical)
        {
            NextStep();
            // Unsubscribes after the first result so that later shapes do not keep advancing the
            // tutorial.
            shapeController.shapeCallback -= ShapeCallback;
        }
    }

}
