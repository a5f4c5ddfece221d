using UnityEngine;

namespace KindergartenClimber
{
    /// <summary>
    /// Spawns the shaft pattern by pattern above the screen as the player climbs.
    /// A pattern's objects are placed relative to the pattern's middle; patterns are patternHeight tall.
    /// </summary>
    public class Spawner : PatternSpawner
    {
        [SerializeField] private float patternHeight = 2048f;
        [SerializeField] private float spawnMargin = 512f;
        [SerializeField] private float startOffset = 0f;
        [SerializeField] private string firstPattern = "";

        private float nextPatternBottom;
        private bool spawnedStart = false;

        protected override void Update()
        {
            base.Update();
            CheckForEarlyPatternRemoval();

            //The first patterns wait for the first frame, when the GameManager knows about the tutorial
            if (!spawnedStart)
            {
                spawnedStart = true;
                nextPatternBottom = GameManager.instance.GetMapSize().min.y + startOffset;

                if (!string.IsNullOrEmpty(firstPattern))
                {
                    SetPositionOffset(new Vector2(0f, nextPatternBottom + patternHeight / 2f));
                    SpawnPattern(firstPattern);
                    nextPatternBottom += patternHeight;
                }
            }
            else
            {
                nextPatternBottom -= GameManager.instance.GetWorldScroll();
            }

            FillScreen();
        }

        void FillScreen()
        {
            while (nextPatternBottom < GameManager.instance.GetMapSize().max.y + spawnMargin)
            {
                SetPositionOffset(new Vector2(0f, nextPatternBottom + patternHeight / 2f));
                SpawnRandomPattern();
                nextPatternBottom += patternHeight;
            }
        }

        protected override void SpawnObject(GameObject obj)
        {
            Entity entity = obj.GetComponent<Entity>();
            if (entity == null)
                return;

            //No enemies while the tutorial teaches the moves
            if (!entity.CheckSpawnRate() || (entity is Enemy && GameManager.instance.TutorialActive()))
            {
                ObjectPool.RemoveObject(obj);
                return;
            }

            entity.FaceCorrectWay();
        }
    }
}
