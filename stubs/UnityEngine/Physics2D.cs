// Stand-in for the Unity engine (UnityEngine Physics2D, Collider2D family, Rigidbody2D): plain, host-driven; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's 2D physics. Rigidbody2D integrates its velocity straight into its
    /// transform. Each collider type builds a world-space Shape2D outline. Physics2D answers
    /// raycasts and overlap queries against the colliders the host keeps in Rt.s. On each Step it
    /// first integrates the bodies, then compares the overlapping trigger pairs with the previous
    /// step's set to send trigger enter, stay and exit messages.
    /// </summary>
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    /// <summary>
    /// Unity's enum also has None, FreezePosition and FreezeAll members. This stub has only the
    /// three single flags, so clearing all constraints needs default or a cast.
    /// </summary>
    [Flags] public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4 }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag, angularDrag = 0.05f;
        public RigidbodyType2D bodyType;
        public bool simulated = true;
        public RigidbodyConstraints2D constraints;
        [NonSerialized] internal Vector2 m_Force;

        public bool freezeRotation { get { return (constraints & RigidbodyConstraints2D.FreezeRotation) != 0; } set { if (value) constraints |= RigidbodyConstraints2D.FreezeRotation; else constraints &= ~RigidbodyConstraints2D.FreezeRotation; } }
        public void AddForce(Vector2 force) => AddForce(force, ForceMode2D.Force);
        /// <summary>
        /// An impulse changes velocity whatever the bodyType, and Integrate still moves Kinematic
        /// bodies by that velocity. In Unity, forces and impulses have no effect on Kinematic or
        /// Static bodies.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode) { if (mode == ForceMode2D.Impulse) velocity += force / Math.Max(mass, 1e-4f); else m_Force += force; }

        /// <summary>
        /// Moves the transform from velocity with no contact solving. In Unity, non-trigger
        /// colliders stop a body or push bodies apart, which never happens in this stub.
        /// </summary>
        internal void Integrate(float dt)
        {
            if (bodyType == RigidbodyType2D.Static) { m_Force = Vector2.zero; return; }
            if (bodyType == RigidbodyType2D.Dynamic)
            {
                velocity += (Physics2D.gravity * gravityScale + m_Force / Math.Max(mass, 1e-4f)) * dt;
                if (drag > 0) velocity *= 1f / (1f + drag * dt);
                if (angularDrag > 0) angularVelocity *= 1f / (1f + angularDrag * dt);
            }
            m_Force = Vector2.zero;
            if ((constraints & RigidbodyConstraints2D.FreezePositionX) != 0) velocity.x = 0;
            if ((constraints & RigidbodyConstraints2D.FreezePositionY) != 0) velocity.y = 0;
            if (velocity.x != 0 || velocity.y != 0) { var p = transform.position; transform.position = new Vector3(p.x + velocity.x * dt, p.y + velocity.y * dt, p.z); }
            if (angularVelocity != 0 && !freezeRotation) transform.Rotate(0, 0, angularVelocity * dt, Space.World);
        }
    }

    // World-space shape of a collider: a circle, closed loops (box/polygon), or an open polyline (edge).
    internal sealed class Shape2D
    {
        public int kind; // 0 circle, 1 loops, 2 polyline
        public Vector2 c; public float r;
        public List<Vector2[]> loops = new List<Vector2[]>();
        public float minX, minY, maxX, maxY;

        public static Shape2D Circle(Vector2 c, float r) { var s = new Shape2D { kind = 0, c = c, r = r }; s.minX = c.x - r; s.maxX = c.x + r; s.minY = c.y - r; s.maxY = c.y + r; return s; }
        public static Shape2D Loops(List<Vector2[]> loops, int kind, float radius = 0f)
        {
            var s = new Shape2D { kind = kind, loops = loops, r = radius };
            s.minX = s.minY = float.PositiveInfinity; s.maxX = s.maxY = float.NegativeInfinity;
            foreach (var l in loops) foreach (var p in l) { s.minX = Math.Min(s.minX, p.x); s.maxX = Math.Max(s.maxX, p.x); s.minY = Math.Min(s.minY, p.y); s.maxY = Math.Max(s.maxY, p.y); }
            if (float.IsInfinity(s.minX)) { s.minX = s.maxX = s.minY = s.maxY = 0; }
            s.minX -= radius; s.minY -= radius; s.maxX += radius; s.maxY += radius;
            return s;
        }
        public bool Empty => kind != 0 && loops.Count == 0;
        public bool AabbOverlaps(Shape2D o) => minX <= o.maxX && maxX >= o.minX && minY <= o.maxY && maxY >= o.minY;

        IEnumerable<KeyValuePair<Vector2, Vector2>> Segments()
        {
            foreach (var l in loops)
            {
                int n = l.Length;
                if (n == 1) yield return new KeyValuePair<Vector2, Vector2>(l[0], l[0]);
                for (int i = 0; i + 1 < n; i++) yield return new KeyValuePair<Vector2, Vector2>(l[i], l[i + 1]);
                if (kind == 1 && n > 2) yield return new KeyValuePair<Vector2, Vector2>(l[n - 1], l[0]);
            }
        }

        public bool Contains(Vector2 p)
        {
            if (p.x < minX || p.x > maxX || p.y < minY || p.y > maxY) return false;
            if (kind == 0) return (p - c).sqrMagnitude <= r * r;
            if (kind == 2) { foreach (var s in Segments()) if (SegDist(p, s.Key, s.Value) <= Math.Max(r, 1e-4f)) return true; return false; }
            bool inside = false;
            foreach (var l in loops)
                for (int i = 0, j = l.Length - 1; i < l.Length; j = i++)
                    if (((l[i].y > p.y) != (l[j].y > p.y)) && (p.x < (l[j].x - l[i].x) * (p.y - l[i].y) / (l[j].y - l[i].y) + l[i].x)) inside = !inside;
            return inside;
        }

        public bool Overlaps(Shape2D o)
        {
            if (!AabbOverlaps(o)) return false;
            if (kind == 0 && o.kind == 0) return (c - o.c).sqrMagnitude <= (r + o.r) * (r + o.r);
            if (kind == 0) return o.OverlapsCircle(c, r);
            if (o.kind == 0) return OverlapsCircle(o.c, o.r);
            foreach (var a in Segments()) foreach (var b in o.Segments()) if (SegSegDist(a.Key, a.Value, b.Key, b.Value) <= r + o.r) return true;
            if (kind == 1) foreach (var l in o.loops) if (l.Length > 0 && Contains(l[0])) return true;
            if (o.kind == 1) foreach (var l in loops) if (l.Length > 0 && o.Contains(l[0])) return true;
            return false;
        }
        bool OverlapsCircle(Vector2 cc, float rr)
        {
            if (kind == 1 && Contains(cc)) return true;
            foreach (var s in Segments()) if (SegDist(cc, s.Key, s.Value) <= rr + r) return true;
            return false;
        }

        // Ray cast: returns distance along unit dir (or -1), with normal.
        public float Ray(Vector2 o, Vector2 d, float max, out Vector2 normal)
        {
            normal = -d;
            if (kind != 2 && Contains(o)) return Physics2D.queriesStartInColliders ? 0f : -1f;
            float best = -1f;
            if (kind == 0)
            {
                Vector2 m = o - c; float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r;
                if (cc > 0 && b > 0) return -1f;
                float disc = b * b - cc; if (disc < 0) return -1f;
                float t = -b - (float)Math.Sqrt(disc); if (t < 0) t = 0;
                if (t > max) return -1f;
                normal = (o + d * t - c).normalized;
                return t;
            }
            foreach (var s in Segments())
            {
                Vector2 e = s.Value - s.Key; float den = d.x * e.y - d.y * e.x;
                if (Math.Abs(den) < 1e-9f) continue;
                Vector2 w = s.Key - o;
                float t = (w.x * e.y - w.y * e.x) / den, u = (w.x * d.y - w.y * d.x) / den;
                if (t < 0 || t > max || u < 0 || u > 1) continue;
                if (best < 0 || t < best)
                {
                    best = t;
                    var n = new Vector2(-e.y, e.x).normalized;
                    normal = Vector2.Dot(n, d) > 0 ? -n : n;
                }
            }
            return best;
        }

        internal static float SegDist(Vector2 p, Vector2 a, Vector2 b)
        {
            Vector2 ab = b - a; float l = ab.sqrMagnitude;
            float t = l < 1e-12f ? 0f : Mathf.Clamp01(Vector2.Dot(p - a, ab) / l);
            return (p - (a + ab * t)).magnitude;
        }
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;
        static float SegSegDist(Vector2 a, Vector2 b, Vector2 c, Vector2 d)
        {
            Vector2 r1 = b - a, r2 = d - c; float den = Cross(r1, r2);
            if (Math.Abs(den) > 1e-12f)
            {
                float t = Cross(c - a, r2) / den, u = Cross(c - a, r1) / den;
                if (t >= 0 && t <= 1 && u >= 0 && u <= 1) return 0f;
            }
            return Math.Min(Math.Min(SegDist(a, c, d), SegDist(b, c, d)), Math.Min(SegDist(c, a, b), SegDist(d, a, b)));
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        [SerializeField] Vector2 m_Offset;
        public Vector2 offset { get { return m_Offset; } set { m_Offset = value; } }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                    foreach (var c in t.m_GameObject.m_Components) if (c is Rigidbody2D rb && !rb.m_Destroyed) return rb;
                return null;
            }
        }
        internal abstract Shape2D WorldShape();
        internal bool Usable => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.m_AIH && !m_GameObject.m_Destroyed;
        public Bounds bounds
        {
            get
            {
                if (!Usable) return new Bounds(Vector3.zero, Vector3.zero);
                var s = WorldShape();
                float z = transform.position.z;
                var b = new Bounds(); b.SetMinMax(new Vector3(s.minX, s.minY, z), new Vector3(s.maxX, s.maxY, z));
                return b;
            }
        }
        public bool OverlapPoint(Vector2 point) => Usable && WorldShape().Contains(point);
        internal Vector2 W(Vector2 local) => transform.TransformPoint(new Vector3(local.x + m_Offset.x, local.y + m_Offset.y, 0));
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        internal override Shape2D WorldShape()
        {
            float hx = size.x / 2f, hy = size.y / 2f;
            var pts = new[] { W(new Vector2(-hx, -hy)), W(new Vector2(hx, -hy)), W(new Vector2(hx, hy)), W(new Vector2(-hx, hy)) };
            return Shape2D.Loops(new List<Vector2[]> { pts }, 1, edgeRadius);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override Shape2D WorldShape()
        {
            var s = transform.lossyScale;
            return Shape2D.Circle(W(Vector2.zero), radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] List<Vector2[]> m_Paths = new List<Vector2[]> { new[] { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) } };
        public int pathCount
        {
            get { return m_Paths.Count; }
            set { while (m_Paths.Count < value) m_Paths.Add(new Vector2[0]); while (m_Paths.Count > value && value >= 0) m_Paths.RemoveAt(m_Paths.Count - 1); }
        }
        public Vector2[] points { get { return m_Paths.Count > 0 ? (Vector2[])m_Paths[0].Clone() : new Vector2[0]; } set { pathCount = 1; m_Paths[0] = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        public void SetPath(int index, Vector2[] pts)
        {
            if (index >= m_Paths.Count) pathCount = index + 1;
            m_Paths[index] = pts == null ? new Vector2[0] : (Vector2[])pts.Clone();
        }
        internal override Shape2D WorldShape()
        {
            var loops = new List<Vector2[]>();
            foreach (var p in m_Paths)
            {
                if (p.Length == 0) continue;
                var w = new Vector2[p.Length];
                for (int i = 0; i < p.Length; i++) w[i] = W(p[i]);
                loops.Add(w);
            }
            return Shape2D.Loops(loops, 1);
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public float edgeRadius;
        public Vector2[] points { get { return (Vector2[])m_Points.Clone(); } set { m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }
        internal override Shape2D WorldShape()
        {
            var w = new Vector2[m_Points.Length];
            for (int i = 0; i < w.Length; i++) w[i] = W(m_Points[i]);
            return Shape2D.Loops(new List<Vector2[]> { w }, 2, edgeRadius);
        }
    }

    /// <summary>
    /// Unity's RaycastHit2D also carries fraction, centroid, rigidbody and transform. This stub has
    /// only point, normal, distance and collider.
    /// </summary>
    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public float distance;
        public Collider2D collider { get; internal set; }
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = -5;
        public static Vector2 gravity = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers = true;
        public static bool queriesStartInColliders = true;
        static readonly int[] s_IgnoreMatrix = new int[32];
        internal static void Reset()
        {
            gravity = new Vector2(0f, -9.81f); queriesHitTriggers = true; queriesStartInColliders = true;
            Array.Clear(s_IgnoreMatrix, 0, 32);
        }
        public static bool GetIgnoreLayerCollision(int a, int b) => (s_IgnoreMatrix[a] & (1 << b)) != 0;

        static bool Pass(Collider2D c, int mask, float minDepth, float maxDepth, bool triggers)
        {
            if (!c.Usable || c.m_GameObject.m_Scene == null) return false;
            if (((1 << c.m_GameObject.m_Layer) & mask) == 0) return false;
            if (c.isTrigger && !triggers) return false;
            if (minDepth != float.NegativeInfinity || maxDepth != float.PositiveInfinity)
            { float z = c.transform.position.z; if (z < minDepth || z > maxDepth) return false; }
            return true;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var all = RaycastAll(origin, direction, distance, layerMask, minDepth, maxDepth);
            return all.Length > 0 ? all[0] : new RaycastHit2D();
        }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
        {
            var hits = new List<RaycastHit2D>();
            var d = direction.normalized;
            if (d.sqrMagnitude == 0) return hits.ToArray();
            if (distance < 0) distance = 0;
            foreach (var c in Rt.s.colliders.ToArray())
            {
                if (!Pass(c, layerMask, minDepth, maxDepth, queriesHitTriggers)) continue;
                float t = c.WorldShape().Ray(origin, d, distance, out var n);
                if (t < 0) continue;
                hits.Add(new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t });
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        static List<Collider2D> Overlap(Shape2D shape, int layerMask, float minDepth, float maxDepth, bool first)
        {
            var r = new List<Collider2D>();
            foreach (var c in Rt.s.colliders.ToArray())
            {
                if (!Pass(c, layerMask, minDepth, maxDepth, queriesHitTriggers)) continue;
                if (shape.kind == 0 && shape.r == 0 ? c.WorldShape().Contains(shape.c) : c.WorldShape().Overlaps(shape)) { r.Add(c); if (first) break; }
            }
            return r;
        }
        static Shape2D Box(Vector2 point, Vector2 size, float angle)
        {
            var q = Quaternion.Euler(0, 0, angle); float hx = size.x / 2f, hy = size.y / 2f;
            Vector2 P(float x, float y) => point + (Vector2)(q * new Vector3(x, y, 0));
            return Shape2D.Loops(new List<Vector2[]> { new[] { P(-hx, -hy), P(hx, -hy), P(hx, hy), P(-hx, hy) } }, 1);
        }
        static Collider2D First(List<Collider2D> l) => l.Count > 0 ? l[0] : null;

        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => First(Overlap(Shape2D.Circle(point, 0), layerMask, minDepth, maxDepth, true));
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(Shape2D.Circle(point, radius), layerMask, minDepth, maxDepth, false).ToArray();
        public static Collider2D OverlapBox(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => First(Overlap(Box(point, size, angle), layerMask, minDepth, maxDepth, true));
        public static Collider2D[] OverlapBoxAll(Vector2 point, Vector2 size, float angle, int layerMask = DefaultRaycastLayers, float minDepth = float.NegativeInfinity, float maxDepth = float.PositiveInfinity)
            => Overlap(Box(point, size, angle), layerMask, minDepth, maxDepth, false).ToArray();

        public static bool Simulate(float step) { Step(step); return true; }

        // One physics step: integrate bodies, then trigger enter/stay/exit by overlap.
        internal static void Step(float dt)
        {
            var st = Rt.s;
            foreach (var rb in st.bodies.ToArray())
                if (!rb.m_Destroyed && rb.m_Registered && rb.simulated && rb.m_GameObject.m_AIH) rb.Integrate(dt);

            var cols = new List<Collider2D>(); var shapes = new List<Shape2D>(); var bodies = new List<Rigidbody2D>();
            foreach (var c in st.colliders)
            {
                if (!c.Usable || !c.m_Registered) continue;
                var rb = c.attachedRigidbody;
                if (rb != null && !rb.simulated) continue;
                var sh = c.WorldShape();
                if (sh.Empty) continue;
                cols.Add(c); shapes.Add(sh); bodies.Add(rb);
            }
            var now = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    // Pairs where neither collider is a trigger are skipped. So, unlike Unity,
                    // this step never sends OnCollisionEnter2D, OnCollisionStay2D or
                    // OnCollisionExit2D messages.
                    if (!a.isTrigger && !b.isTrigger) continue;
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    bool aMoves = ra != null && ra.bodyType != RigidbodyType2D.Static, bMoves = rb != null && rb.bodyType != RigidbodyType2D.Static;
                    if (!aMoves && !bMoves) continue;
                    if (ra != null && ra == rb) continue;
                    if (GetIgnoreLayerCollision(a.m_GameObject.m_Layer, b.m_GameObject.m_Layer)) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    long key = a.m_Id < b.m_Id ? ((long)a.m_Id << 32) | (uint)b.m_Id : ((long)b.m_Id << 32) | (uint)a.m_Id;
                    now[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                }
            var prev = st.triggerPairObjs;
            st.triggerPairObjs = now;
            foreach (var kv in prev)
                if (!now.ContainsKey(kv.Key)) Send(kv.Value.Key, kv.Value.Value, 2);
            foreach (var kv in now)
                Send(kv.Value.Key, kv.Value.Value, prev.ContainsKey(kv.Key) ? 1 : 0);
        }

        static void Send(Collider2D a, Collider2D b, int which)
        {
            Deliver(a, b, which);
            Deliver(b, a, which);
        }
        static void Deliver(Collider2D self, Collider2D other, int which)
        {
            if (self.m_Destroyed || self.m_GameObject == null || self.m_GameObject.m_Destroyed || self.m_GameObject.m_Scene == null) return;
            if (!self.m_GameObject.m_AIH) return;
            DeliverTo(self.m_GameObject, other, which);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.m_GameObject != self.m_GameObject) DeliverTo(rb.m_GameObject, other, which);
        }
        static void DeliverTo(GameObject g, Collider2D other, int which)
        {
            foreach (var c in g.m_Components.ToArray())
            {
                if (c.m_Destroyed || !c.m_Awoken) continue;
                var m = c.m_Msgs ?? Msgs.Get(c.GetType());
                Rt.Call(c, which == 0 ? m.TriggerEnter : which == 1 ? m.TriggerStay : m.TriggerExit, other);
            }
        }
    }
}
