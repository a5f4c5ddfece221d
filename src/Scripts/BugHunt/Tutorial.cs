/*
 * Scripted two-step tutorial: Init places one bug at the centre, and DoStep waits for that bug to
 * go before adding three bugs and an airplane, then finishes by starting regular spawning.
 * Progress is read from GameManager.entities, so steps advance only as entities are removed from
 * that list.
 */
using UnityEngine;

namespace BugHunt
{
    public class Tutorial : TutorialController
    {

        public GameObject countDownClock;
        protected override void Init()
        {
            Entity bug = GameManager.instance.spawner.SpawnObject(GameManager.instance.spawner.bugPrefabs[0]);
            bug.MoveTo(new Vector2(0, 0));
        }

        protected override void DoStep()
        {
            switch (currentStep)
            {
                case 0:

                    // Step 0 waits until the first bug is gone from the entity list.
                    if (GameManager.instance.entities.Count == 0)
                    {
                        Entity firstBug = GameManager.instance.spawner.SpawnObject(GameManager.instance.spawner.bugPrefabs[UnityEngine.Random.Range(0, GameManager.instance.spawner.bugPrefabs.Length)]);
                        firstBug.MoveTo(new Vector2(100, 100));
                        Entity secondBug = GameManager.instance.spawner.SpawnObject(GameManager.instance.spawner.bugPrefabs[UnityEngine.Random.Range(0, GameManager.instance.spawner.bugPrefabs.Length)]);
                        secondBug.MoveTo(new Vector2(0, -100));
                        Entity thirdBug = GameManager.instance.spawner.SpawnObject(GameManager.instance.spawner.bugPrefabs[UnityEngine.Random.Range(0, GameManager.instance.spawner.bugPrefabs.Length)]);
                        thirdBug.MoveTo(new Vector2(-100, 100));

                        GameManager.instance.spawner.SpawnAirplane();
                        NextStep();
                    }
                    break;

                case 1:
                    // Step 1 ends once one entity or none remains, so the airplane may still be
                    // alive when spawning starts.
                    if (GameManager.instance.entities.Count <= 1)
                    {
                        NextStep();
                        GameManager.instance.spawner.StartSpawning();
                    }
                    break;
            }
        }

    }

}
