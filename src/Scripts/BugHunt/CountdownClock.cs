/*
 * Draws a pie-shaped countdown mesh that shrinks as GameManager's time left falls below 30
 * seconds. PrepareSlices builds the full triangle fan once in Start, and UpdateMesh shows a prefix
 * of it every frame. During the last 5 seconds the clock pops and shakes once per whole second.
 * AddTime gives feedback when time is gained or lost: a particle burst and bounce for a gain, a
 * shake for a loss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace BugHunt {
    public class CountdownClock : MonoBehaviour
    {
        [SerializeField]
        private AudioClip beepSound;
        private Mesh mesh;
        private MeshRenderer meshRenderer;
        private MeshFilter meshFilter;
        private Material material;
        private Vector3 originalScale;
        private Vector3 startPos;

        private ParticleSystem ps;

        private int beepSeconds;

        public float radius = 100f;
        /// <summary>
        /// One rim vertex per degree.
        /// </summary>
        private int circleDetail = 360;

        private List<int> circleTriangles = new List<int>();
        private List<Vector3> circleVertices = new List<Vector3>();

        public Color color;

        private void Start() {
            this.ps = GetComponent<ParticleSystem>();
            this.meshRenderer = GetComponent<MeshRenderer>();
            this.meshFilter = GetComponent<MeshFilter>();

            this.material = this.meshRenderer.material;

            this.mesh = new Mesh();

            this.originalScale = transform.localScale;

            PrepareSlices();
            UpdateMesh(360f);

            startPos = transform.position;
        }

        /// <summary>
        /// Vertex 0 is the centre and rim vertices follow around the circle. The first triangle is
        /// (0,1,2), and each later triangle reuses the previous rim vertex and the centre, for
        /// example (2,0,3).
        /// </summary>
        private void PrepareSlices() {
            circleVertices.Add(new Vector3(0, 0, 0));

            for(float angle = 0; angle < Mathf.PI * 2; angle += Mathf.PI * 2 / circleDetail) {
                if(circleTriangles.Count % 3 == 0) {
                    if(circleTriangles.Count != 0)
                        circleTriangles.Add(circleVertices.Count-1);
                    circleTriangles.Add(0);
                }

                circleVertices.Add(new Vector3(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle), 0));
                circleTriangles.Add(circleVertices.Count-1);
            }
        }

        public void AddTime(float time) {
            // Ignored while the clock is inactive or the tutorial is running.
            if(!gameObject.activeInHierarchy || GameManager.instance.TutorialActive())
                return;
            
            if(time > 0f) {
                this.ps.Emit(75);
                // A gain starts the clock at 1.2 scale and bounces it back to its original scale
                // over 0.5 s.
                this.transform.localScale = new Vector3(1.2f, 1.2f, 0);
                LeanTween.scale(this.gameObject, this.originalScale, 0.5f).setEaseOutBounce();
            }
            else {
                this.transform.localScale = new Vector3(1f, 1f, 0);
                LeanTween.scale(this.gameObject, this.originalScale, 0.5f).setEaseOutBounce();

                StartCoroutine(Shake());
            }
        }

        private void Update() {
            // Example: 15 seconds left shows 180 degrees; 30 or more shows the full circle.
            float circleToDisplay = 360f * Mathf.Min(1f, GameManager.instance.GetTimeLeft()/30f);
            UpdateMesh(circleToDisplay);
            if(GameManager.instance.GetTimeLeft() <= 5f) {
                // beepSeconds is reset to 5 whenever more than 5 seconds remain. Then at 5, 4, 3 …
                // seconds left, each crossing triggers one pop and shake and lowers the threshold
                // by one.
                if(GameManager.instance.GetTimeLeft() <= beepSeconds) {
                    this.transform.localScale = new Vector3(1.15f, 1.15f, 0);
                    LeanTween.scale(this.gameObject, this.originalScale, 0.5f).setEaseOutBounce();

                    StartCoroutine(Shake());

                    beepSeconds--;
                }
            }
            else {
                this.beepSeconds = 5;
            }
        }

        private void UpdateMesh(float degrees) {
            mesh.Clear();
            // At zero or below, the cleared mesh is left empty.
            if(degrees <= 0)
                return;

            // Example: 180 degrees takes 182 vertices (the centre plus rim 0–180) and 540 indices,
            // which make 180 triangles.
            List<Vector3> activeVertices = circleVertices.GetRange(0, Mathf.FloorToInt(circleDetail*degrees/360f) + 2);
            List<int> activeTriangles = circleTriangles.GetRange(0, Mathf.FloorToInt(circleDetail*degrees/360f) * 3);

            mesh.SetVertices(activeVertices);
            mesh.SetTriangles(activeTriangles, 0);

            this.material.color = this.color;

            meshFilter.mesh = mesh;
        }

        private IEnumerator Shake() {
            float shakeDuration = .5f;

            float shakeTime = shakeDuration;
            while(shakeTime > 0f) {
                shakeTime -= GameManager.instance.deltaTime;

                // The offset shrinks linearly to nothing. At 60 fps, halfway through the shake the
                // offset is up to 500/60·0.5 ≈ 4.2 units.
                transform.position = startPos + (Vector3)(Random.insideUnitCircle * 500f * GameManager.instance.deltaTime * shakeTime/shakeDuration);
                yield return null;
            }

            // Snaps back to the position captured in Start.
            transform.position = startPos;
        }
    }
}
