/*
 * Turns a finger drag into a lasso. The touch-begin handler starts a line and a looping sound, and
 * each move adds a point and rebuilds a thin polygon strip around the stroke in lineCollider. The
 * stroke closes when a new segment's ray hits that strip or when the finger lifts near the start.
 * CatchBugs then reuses lineCollider with the raw stroke points as its outline, collects every
 * registered entity inside it and passes the counts to PlayerScore. StopDrawing resets the
 * per-stroke state, after which Update fades the line out.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace BugHunt
{
    public class PlayerInput : InputController, IPauseable
    {
        #region Variables
        AnimationLayer animationLayer;
        List<Vector2> positions = new List<Vector2>();

        public PolygonCollider2D lineCollider;
        public LineRenderer line;
        public float minLength = 0;

        /// <summary>
        /// Offset points on either side of the stroke: left grows at the end and right at the
        /// front, so left followed by right walks one side forward and the other side back, forming
        /// a closed strip.
        /// </summary>
        LinkedList<Vector2> leftPoints = new LinkedList<Vector2>();
        LinkedList<Vector2> rightPoints = new LinkedList<Vector2>();

        public ParticleSystem drawParticles;
        [SerializeField]
        AudioClip[] voiceOvers;

        [SerializeField]
        AudioClip drawingClip;

        AudioSource drawingSound;
        #endregion

        void Start()
        {
            animationLayer = GetComponent<AnimationLayer>();
            animationLayer.SetDefaultAnimation("idle");
            GameManager.instance.AddPauseable(this);
        }

        #region Pause
        /// <summary>
        /// Stops the drawing sound and particles and empties the line so no stroke stays visible
        /// while paused.
        /// </summary>
        public void Pause()
        {
            if(drawingSound)
            {
                drawingSound.Stop();
            }
            drawParticles.Pause();
            line.SetPositions(new Vector3[0]);
            line.positionCount = 0;

        }

        public void Resume()
        {
            drawParticles.Play();
        }
        #endregion
        void Update()
        {
            if (GameManager.instance.IsPaused()) { return; }
            ProcessTouches();
            // A visible line with a disabled collider means the stroke has ended, so its alpha
            // drops by 1.5 per second of game time and fades from full in about 0.67 seconds.
            if(line.enabled && !lineCollider.enabled)
            {
                Color fadeColor = line.startColor;
                fadeColor.a -= 1.5f * GameManager.instance.deltaTime;
                line.startColor = fadeColor;
                line.endColor = line.startColor;
            }
            
        }
        #region Drawing
        /// <summary>
        /// Only startColor is set here; Update copies it to endColor on the next frame. Disabling
        /// the collider is what starts that fade and stops further strip hit tests.
        /// </summary>
        void StopDrawing(Color fadeColor)
        {
            line.startColor = fadeColor;

            lineCollider.enabled = false;
            positions.Clear();
            leftPoints.Clear();
            rightPoints.Clear();
        }

        void CatchBugs()
        {
            int bugsCaught = 0;
            int airplanes = 0;
            // Replaces the strip outline with the stroke points themselves, so the polygon becomes
            // the area the player enclosed.
            lineCollider.SetPath(0, positions.ToArray());

            List<Entity> entities = new List<Entity>();
            // Tests each registered entity's position against that polygon, keeping
            // GameManager.entities order, which is the order PlayerScore's match bonus walks.
            Entity[] ents = GameManager.instance.entities.Where<Entity>(e => lineCollider.OverlapPoint(e.transform.position)).ToArray();
            for (int i = 0; i < ents.Length; i++)
            {
                // Every enclosed entity is collected, but only harmful airplanes and bugs are
                // counted and passed on; harmless airplanes and other entities add nothing.
                ents[i].OnCollection(gameObject);
                if (ents[i] is Airplane && !(ents[i] as Airplane).IsHarmless())
                {
                    airplanes++;
                    entities.Add(ents[i]);
                }
                if (ents[i] is Bug)
                {
                    bugsCaught++;
                    entities.Add(ents[i]);
                }
            }

            GetComponent<PlayerScore>().AddScore(bugsCaught, airplanes, entities);

            // An airplane inside the loop outweighs any bugs caught with it.
            if (airplanes > 0)
            {

                Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(1.5f, 1.5f), 0.5f, null);
                // Random.Range with integers excludes the maximum, so this picks "lose1" or
                // "lose2".
                animationLayer.Play("lose" + UnityEngine.Random.Range(1, 3), false, true);
                StopDrawing(Color.red);
            }
            else if (bugsCaught > 0)
            {

                animationLayer.Play("win" + UnityEngine.Random.Range(1, 3), false, true);
                SoundManager.PlaySFXSound(voiceOvers.SelectRandom(), 1, null, 0.33f);
                StopDrawing(Color.green);
            }
            else
            {
                StopDrawing(Color.red);
            }
        }

        protected override void OnTouchAnywhereBegan(TouchInfo info)
        {
            // Clears the previous path first so the strip from an earlier stroke cannot be hit by
            // the new one.
            lineCollider.SetPath(0, new Vector2[0]);
            lineCollider.enabled = true;
            positions = new List<Vector2>();
            positions.Add(info.position);
            drawingSound = SoundManager.PlaySFXSound(drawingClip);
            drawingSound.loop = true;
            line.enabled = true;
            line.startColor = new Color(1, 1, 1, 1);
            line.endColor = line.startColor;
            line.positionCount = positions.Count;
            line.SetPositions(new Vector3[] { new Vector3(info.position.x, info.position.y, -10) });
            drawParticles.Play();

        }

        

        protected override void OnTouchAnywhere(TouchInfo info)
        {
            // Moves that arrive after a stroke has been cleared are ignored until the next touch
            // begins.
            if(positions.Count == 0) { return; }
            drawParticles.transform.position = info.position;
            // Points closer than minLength to the last one are skipped, which limits how many
            // strip vertices the collider gets.
            if (Vector2.Distance(positions.Last(), info.position) > minLength)
            {
                Vector2 segment = new Vector2(info.position.x - positions.Last().x, info.position.y - positions.Last().y);

                List<Vector2> linePositions = new List<Vector2>();

                float angle = Mathf.Atan2(segment.y, segment.x);

                // The two points sit 10 units on either side of the previous stroke point,
                // perpendicular to the new segment; for a segment along +x the angle is 0, giving
                // left = last + (0, -10) and right = last + (0, 10).
                Vector2 leftPoint = new Vector2(positions.Last().x + Mathf.Sin(angle) * 10, positions.Last().y - Mathf.Cos(angle) * 10);
                Vector2 rightPoint = new Vector2(positions.Last().x - Mathf.Sin(angle) * 10, positions.Last().y + Mathf.Cos(angle) * 10);

                leftPoints.AddLast(leftPoint);
                rightPoints.AddFirst(rightPoint);

                linePositions.AddRange(leftPoints);
                linePositions.AddRange(rightPoints);

                lineCollider.SetPath(0, linePositions.ToArray());

                positions.Add(new Vector3(info.position.x, info.position.y, -10));

                line.positionCount = positions.Count;
                line.SetPositions(positions.Select(p => (Vector3)p).ToArray());

                // Casts from one unit past the previous point along the new segment for twice its
                // length; hitting the strip means the new segment has run into the path already
                // drawn, which closes the loop early.
                RaycastHit2D hit = Physics2D.Raycast(positions[positions.Count-2] + segment.normalized, segment, 2 * segment.magnitude);
                if (hit.collider == lineCollider)
                {
                    CatchBugs();
                }
            }
        }

        protected override void OnTouchAnywhereEnded(TouchInfo info)
        {
            if (drawingSound)
            {
                drawingSound.Stop();
            }
            drawParticles.Stop();
            if (positions.Count > 1)
            {
                // Only the second half of the stroke is searched, newest point first; with 10
                // points, indices 9 down to 5 are tested, and any point within 200 units of the
                // first point counts as a closed loop.
                for (int i = positions.Count - 1; i >= positions.Count / 2; i--)
                {
                    if (new Vector2(positions[i].x - positions[0].x, positions[i].y - positions[0].y).magnitude < 200)
                    {
                        CatchBugs();
                        return;
                    }
                }
                StopDrawing(Color.red);
            }
        }
        #endregion
        /// <summary>
        /// Any collider entering this object's trigger is treated as an airplane hit: the stroke
        /// ends, the entity is collected and PlayerScore gets one airplane with an empty list,
        /// which applies the 2-second penalty. The other object must carry an Entity component.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D other)
        {
            StopDrawing(Color.red);
            animationLayer.Play("lose" + UnityEngine.Random.Range(1, 3), false, true);
            drawParticles.Stop();
            other.GetComponent<Entity>().OnCollection(gameObject);
            GetComponent<PlayerScore>().AddScore(0, 1, new List<Entity>());
            Camera.main.GetComponent<ScreenShake>().StartShake(new Vector2(1.5f, 1.5f), 0.5f, null);
        }
    }
}
