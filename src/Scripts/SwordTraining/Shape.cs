/*
 * Represents either a target or a drawn shape. It is a pooled sprite with a timer, an index into
 * the controller's prefab list, a critical flag shown by a blinking material effect, and a vertex
 * list. Vertices come either from a player's stroke or from an EdgeCollider2D. Compare scores a
 * drawn shape against this one, with lower values meaning a closer fit, and Fade tints the sprite,
 * fades it out and returns it to the object pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace SwordTraining
{
    public class Shape : MonoBehaviour
    {
        private List<Vector2> vertices;
        private SpriteRenderer shapeRenderer;
        private float time;
        private int shapeNumber;
        private bool critical;
        private Color normalColor;
        private Material material;

        void Awake()
        {
            shapeRenderer = GetComponent<SpriteRenderer>();
            if (shapeRenderer)
            {
                // Reading .material gives this renderer its own material instance, so blink
                // changes to _FlashAmount affect only this shape.
                material = shapeRenderer.material;
            }
        }
        void OnEnable()
        {
            // The timer and colour are reset here because pooled shapes are re-enabled rather than
            // created anew.
            time = 0;
            if (shapeRenderer)
            {
                shapeRenderer.color = new Color(1, 1, 1, 1f);
            }
        }

        public void SetShapeNum(int number)
        {
            shapeNumber = number;
        }

        public int GetShapeNumber()
        {
            return shapeNumber;
        }

        public void DetermineColor(GameManager.state state)
        {
            if (state == GameManager.state.attack)
            {
                shapeRenderer.color = new Color(255f / 255f, 227f / 255f, 0, 1);
            }
            else
            {
                shapeRenderer.color = new Color(98f / 255f, 230f / 255f, 1, 1f);
            }
            normalColor = shapeRenderer.color;
        }

        public void DetermineCritical(GameManager.state state)
        {
            // A critical has a 25% chance in attack and a 15% chance in defense.
            if (state == GameManager.state.attack && Random.Range(0f, 1f) < .25f)
            {
                critical = true;
            }
            else if (state == GameManager.state.defense && Random.Range(0f, 1f) < .15f)
            { 
                critical = true;
            }
            else
            {
                critical = false;
            }
            SetCriticalShape(critical);
        }

        public bool GetCriticalShape()
        {
            return critical;
        }

        public void SetCriticalShape(bool crit)
        {
            critical = crit;
            // Cancels every tween on this object, including a running blink, before a new blink
            // may start.
            LeanTween.cancel(gameObject);
            if (critical)
            {
                StartBlinkTween();
            }
        }

        public List<Vector2> GetVertices()
        {
            return vertices;
        }

        public float GetTime()
        {
            return time;
        }

        public void UpdateTime()
        {
            time += GameManager.instance.deltaTime;
        }

        public void CreateShape(List<Vector2> positions)
        {
            // Stores the caller's list by reference, not a copy.
            vertices = positions;
        }

        public void CreateShapeFromCollider()
        {
            if (GetComponent<EdgeCollider2D>() != null)
            {
                vertices = new List<Vector2>(GetComponent<EdgeCollider2D>().points);
                for (int i = 0; i < vertices.Count; i++)
                {
                    // Points are scaled by the x scale alone, as it is at the moment of the call.
                    vertices[i] = vertices[i] * transform.localScale.x;
                }
            }
        }

        public void Fade(Color color, float fadeTime)
        { 
            if (shapeRenderer)
            { 
                shapeRenderer.color = color;
            }
            LeanTween.alpha(gameObject, 0, fadeTime).setOnComplete(Remove);
        }

        void StartBlinkTween()
        {
            // Ping-pongs between 0.25 and 0.5 once per second with no loop limit, until it is
            // cancelled.
            LeanTween.value(gameObject, UpdateBlink, 0.25f, 0.5f, 1f).setEaseInOutCubic().setLoopPingPong(-1);
        }

        void UpdateBlink(float val)
        {
            material.SetFloat("_FlashAmount", val);
        }

        void Remove()
        {
            ObjectPool.RemoveObject(gameObject);
        }

        public float Compare(Shape s)
        {
            if (s == null)
            {
                // Player didn't draw anything, return the highest value
                return 999f;
            }
            List<Vector2> drawnVertices = s.GetVertices();
            // For each line segment, create a distance variable with the highest value
            List<float> minDistances = Enumerable.Repeat<float>(float.MaxValue, vertices.Count - 1).ToList<float>();
            // Sum of the squared distances from each drawn point to its nearest line
            float totalDistance = 0;
            for (int i = 0; i < drawnVertices.Count; i++)
            {
                // This value will store the distance from the point to each line
                float distance = 0;
                // The distance we use for a point will be its distance to the NEAREST line
                float minDistance = float.MaxValue;
                // Loop over all the lines formed by the vertices
                for (int j = 0; j < vertices.Count - 1; j++)
                {
                    float dx = vertices[j + 1].x - vertices[j].x;
                    float dy = vertices[j + 1].y - vertices[j].y;

                    // This is the perpendicular distance from the drawn point to the infinite line
                    // through the segment, computed as |cross product| / segment length: for the
                    // segment (0,0)–(10,0) and the point (5,3), dx = 10 and dy = 0, giving |0 − 10
                    // × 3| / 10 = 3.
                    distance = Mathf.Abs(dy * (drawnVertices[i].x - vertices[j].x) - dx * (drawnVertices[i].y - vertices[j].y)) / Mathf.Sqrt(dx * dx + dy * dy);

                    if (distance < minDistance)
                    {
                        minDistance = distance;
                    }

                    if (distance < minDistances[j])
                    {
                        minDistances[j] = distance;
                    }
                }
                totalDistance += (minDistance * minDistance);
            }

            float totalMinDistance = 0f;
            // Sum the lowest distance (for every linesegment) from each point
            foreach (float distance in minDistances)
            {
                totalMinDistance += distance;
            }
            // The result is the RMS of the per-point nearest distances plus the sum of the
            // per-segment closest approaches, so it also grows when part of the outline was never
            // traced; for example, two points at distances 3 and 4 give sqrt((9 + 16) / 2) ≈ 3.54
            // for the first term.
            return Mathf.Sqrt(totalDistance / drawnVertices.Count) + totalMinDistance;
        }
    }
}
