/*
 * Runs the queue of target shapes. It builds a row of small shapes, brings the front one to the
 * centre and places a large copy (middleShape) at the origin. That copy serves both for the
 * touch-inside test and as the reference outline for scoring. CompareDrawnShape scores a stroke
 * against middleShape, counts a score above 200 as a failure, removes the current shape from the
 * wave and reports through shapeCallback, while Update times the current shape and reports a
 * time-out. Because every result clears currentShape, MoveToNextShape must be called again before
 * another stroke is accepted.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

namespace SwordTraining
{
    public class ShapeController : MonoBehaviour
    {
        public GameObject[] shapePrefabs;
        private List<Shape> shapeWave;
        private Shape currentShape;
        private Shape middleShape;
        private List<Shape> blockWave = new List<Shape>();
        private List<Shape> attackWave = new List<Shape>();
        private int shapesPerWave = 2;
        private float timePerShape = 6f;
        private int waveDirection;
        public Text criticalText;

        public AudioClip drawFail;
        public AudioClip drawSuccess;
        public AudioClip drawPerfect;

        public Material maskedMaterial;
        public Material spritesMaterial;

        public delegate void ShapeCallback(bool success, int shapesLeft, int score, bool critical); 
        public event ShapeCallback shapeCallback;

        void Start()
        {
            // Maps the state's integer to a direction: 0 gives -1 and 1 gives +1, and queued
            // shapes are laid out 300 units apart that way.
            waveDirection = (int)GameManager.instance.GetState() * 2 - 1;
        }

        public void IncreaseTime(float pctExtra)
        {
            // Multiplies the time per shape, so a factor of 2 turns 6 s into 12 s.
            timePerShape *= pctExtra;   
        }

        public bool CanIDraw()
        {
            return false;
        }

        private Shape CreateShape(int shapeNumber)
        {
            GameObject shape = ObjectPool.SpawnGameObject(shapePrefabs[shapeNumber]);
            Shape shapecomponent = shape.GetComponent<Shape>();
            shapecomponent.SetShapeNum(shapeNumber);
            return shapecomponent;
        }

        private Shape CreateShape()
        {
            int shapeNumber = Random.Range(0, shapePrefabs.Length);
            return CreateShape(shapeNumber);
        }

        public void IncrementShapes(int enemiesDefeated)
        {
            if (enemiesDefeated % 1 == 0)
            {
                shapesPerWave++;
                // Shortens the time per shape by 0.5 s with a floor of 3: 6 becomes 5.5, and 3.2
                // becomes 3.
                timePerShape = Mathf.Max(timePerShape-=0.5f, 3);
            }
        }

        public void SpawnShapeWave(GameManager.state state, bool tutorial = false)
        {
            if (state == GameManager.state.attack)
            {
                // Attack and defense each keep their own list, so shapes left over from an earlier
                // wave of the same kind are kept and the list is only topped up.
                shapeWave = attackWave;
            }
            else if (state == GameManager.state.defense)
            {
                shapeWave = blockWave;
            }

            int shapesToSpawn = shapesPerWave;

            if (tutorial)
            {
                shapesToSpawn = 1;
            }
            waveDirection = (int)state*2-1;
            // Only the missing shapes are added, so a wave already holding 3 of 3 spawns none;
            // each new shape is placed by its index at 0, ±300, ±600 and so on.
            while(shapeWave.Count < shapesToSpawn)
            {
                Shape shape = CreateShape();
                shape.transform.localScale = new Vector2(.2f, .2f);
                shape.transform.SetParent(transform);
                shape.transform.localPosition = new Vector3(shapeWave.Count * 300 * waveDirection, 0);
                shape.GetComponent<SpriteRenderer>().material = maskedMaterial;
                shape.GetComponent<SpriteRenderer>().sortingOrder = 3;
                shape.DetermineColor(state);
                shape.DetermineCritical(state);
                shapeWave.Add(shape);
            }
        }

        public void ClearShapeWave()
        {
            foreach(Shape shape in shapeWave)
            {
                ObjectPool.RemoveObject(shape.gameObject); 
                LeanTween.cancel(shape.gameObject);
            }
            currentShape = null;
            shapeWave.Clear();
        }

        public void MoveToNextShape()
        {
            waveDirection = (int)GameManager.instance.GetState() * 2 - 1;
            // Needs a non-empty wave; the front shape grows from 0.2 to 0.5 and slides to x 0, and
            // then AfterNextShapeTween fades it out.
            currentShape = shapeWave[0];
            LeanTween.cancel(shapeWave[0].gameObject);
            LeanTween.moveX(currentShape.gameObject, 0, .3f).setEaseOutCubic().setOnComplete(AfterNextShapeTween);
            LeanTween.scale(currentShape.gameObject, new Vector3(.5f, .5f), .3f).setEaseOutCubic();
            for (int i = 1; i < shapeWave.Count; i++)
            {
                Shape shape = shapeWave[i];
                // Each of the other shapes slides one slot toward the centre over timePerShape
                // seconds.
                LeanTween.moveX(shape.gameObject, (i - 1) * 300*waveDirection, timePerShape);
            }
            // The middle copy uses the same prefab index, so its colliders match the queued shape.
            middleShape = CreateShape(currentShape.GetShapeNumber());
            middleShape.transform.position = new Vector3(0, 0, -1);
            middleShape.transform.localScale = new Vector2(1.5f, 1.5f);
            middleShape.GetComponent<SpriteRenderer>().color = currentShape.GetComponent<SpriteRenderer>().color;
            middleShape.GetComponent<SpriteRenderer>().sortingOrder = 0;
            middleShape.GetComponent<SpriteRenderer>().material = spritesMaterial;
            middleShape.SetCriticalShape(currentShape.GetCriticalShape());
            // Vertices are taken while the scale is 1.5, before the elastic tween grows it to 2.
            middleShape.CreateShapeFromCollider();
            LeanTween.scale(middleShape.gameObject, new Vector2(2f,2f), .4f).setEaseOutElastic();
            if (currentShape.GetCriticalShape())
            {
                criticalText.gameObject.SetActive(true); 
                LeanTween.scale(criticalText.gameObject,new Vector3(1, 1, 0), .5f).setEaseOutBack();
            }
        }

        private void AfterNextShapeTween()
        {
            // Fades whatever is at the front of the queue, so CompareDrawnShape calls this before
            // Success or Failed removes the current shape.
            shapeWave[0].Fade(shapeWave[0].GetComponent<SpriteRenderer>().color, .3f);
        }

        public bool IsPointWithinShape(Vector2 point)
        {
            // Both are null after a result until the next MoveToNextShape, so strokes cannot start
            // in between.
            if (middleShape == null || currentShape == null)
            {
                return false;
            }
            if (middleShape.GetComponent<PolygonCollider2D>().OverlapPoint(point))
            {
                return true;
            }
            return false;
        }

        public void CompareDrawnShape(Shape shape)
        {
            if (currentShape == null)
            {
                return;
            }
            float score = middleShape.Compare(shape);
            // If the stroke finishes before the front shape reaches the centre, its tween is cut
            // short and its fade starts at once.
            if (LeanTween.isTweening(currentShape.gameObject))
            {
                LeanTween.cancel(currentShape.gameObject);
                AfterNextShapeTween();
            }
            bool success;
            // Higher scores mean a worse fit, so an empty drawing, which scores 999, always fails.
            if (score > 200)
            {
                success = false;
                Failed();
            }
            else
            {
                success = true;
                Success();
            }
			// A critical counts only if something was actually drawn.
			bool critical = (shape == null) ? false : middleShape.GetCriticalShape();
            // shapesLeft is counted after the current shape has been removed from the wave.
            shapeCallback(success, shapeWave.Count, Mathf.FloorToInt(score), critical);

            LeanTween.scale(criticalText.gameObject, new Vector3(0, 0, 0), .3f).setEaseInBack();
        }

        private void Success()
        {
            shapeWave.Remove(currentShape);
            middleShape.Fade(Color.green, .3f);
            SoundManager.PlaySFXSound(drawSuccess, 1, null, 1);
            currentShape = null;
        }

        private void Failed(bool timeFail = false)
        {
            shapeWave.Remove(currentShape);
            middleShape.Fade(Color.red, .3f);
            SoundManager.PlaySFXSound(drawFail, 1, null, 1);
            currentShape = null;
        }

        void Update()
        {
            if (currentShape == null)
            {
                return;
            }
            currentShape.UpdateTime();
            // Time-outs fire only while more than one shape remains in the wave, so the last shape
            // is never timed out here; the score of -1 matches the time-up case in
            // PlayerScore.GetFeedback.
            if (currentShape.GetTime() > timePerShape && shapeWave.Count > 1)
            {
                Failed(true);
                shapeCallback(false, shapeWave.Count, -1, false);
            }
        }

        void OnDestroy()
        {
            shapePrefabs = null;
        }
    }
}
