// Stand-in for the Unity engine (UnityEngine Input, Touch, KeyCode, Screen, Camera): plain, host-driven; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    /// <summary>
    /// Only Escape and Mouse0 are defined, with the same values as in Unity, whose KeyCode lists
    /// every key and mouse button.
    /// </summary>
    public enum KeyCode
    {
        Escape = 27, Mouse0 = 323
    }

    /// <summary>
    /// This Touch carries only finger id, position, delta and phase, while Unity's Touch also has
    /// tap count, delta time, pressure and more.
    /// </summary>
    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal enum Ev { Down, Move, Up, Key }
        internal struct Event { public Ev kind; public Vector2 pos; public KeyCode key; }
        internal static readonly List<Event> s_Queue = new List<Event>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static bool s_Down;
        static Vector2 s_Pos;
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_KeyDown = new HashSet<KeyCode>(), s_KeyUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Release = new HashSet<KeyCode>();
        static bool s_MouseDown, s_MouseUp;
        internal static DeviceOrientation s_Device = DeviceOrientation.Portrait;

        public static DeviceOrientation deviceOrientation => s_Device;

        internal static void Reset()
        {
            s_Queue.Clear(); s_Touches.Clear(); s_Held.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear(); s_Release.Clear();
            s_Down = s_MouseDown = s_MouseUp = false; s_Pos = Vector2.zero;
            s_Device = DeviceOrientation.Portrait;
        }

        internal static void BeginFrame()
        {
            s_KeyDown.Clear(); s_KeyUp.Clear();
            foreach (var k in s_Release) { s_Held.Remove(k); s_KeyUp.Add(k); }
            s_Release.Clear();
            s_MouseDown = s_MouseUp = false;
            Vector2 before = s_Pos;
            TouchPhase phase = TouchPhase.Stationary;
            bool moved = false;
            // consume events: any number of moves and keys, at most one down or up per frame
            while (s_Queue.Count > 0)
            {
                var e = s_Queue[0];
                if (e.kind == Ev.Key)
                {
                    if (s_KeyDown.Contains(e.key)) break;
                    s_KeyDown.Add(e.key); s_Held.Add(e.key); s_Release.Add(e.key);
                    s_Queue.RemoveAt(0); continue;
                }
                if (e.kind == Ev.Move) { s_Queue.RemoveAt(0); if (s_Down) { s_Pos = e.pos; moved = true; } continue; }
                if (e.kind == Ev.Down)
                {
                    if (s_Down) { s_Queue.RemoveAt(0); continue; }
                    if (phase == TouchPhase.Began) break;
                    s_Queue.RemoveAt(0);
                    s_Down = true; s_Pos = e.pos; before = e.pos; phase = TouchPhase.Began; s_MouseDown = true;
                    break;
                }
                if (e.kind == Ev.Up)
                {
                    if (phase == TouchPhase.Began || moved) break;
                    s_Queue.RemoveAt(0);
                    if (!s_Down) continue;
                    if (e.pos != s_Pos) { s_Pos = e.pos; }
                    s_Down = false; phase = TouchPhase.Ended; s_MouseUp = true;
                    break;
                }
            }
            s_Touches.Clear();
            if (s_Down || phase == TouchPhase.Ended)
            {
                if (phase == TouchPhase.Stationary && (moved || s_Pos != before)) phase = TouchPhase.Moved;
                s_Touches.Add(new Touch
                {
                    fingerId = 0, position = s_Pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : s_Pos - before,
                    phase = phase
                });
            }
        }

        public static int touchCount => s_Touches.Count;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
        public static Vector3 mousePosition => new Vector3(s_Pos.x, s_Pos.y, 0f);
        /// <summary>
        /// Only button 0 is tracked, so the right and middle buttons always read false here,
        /// whereas Unity reports all three.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButton(0));
        public static bool GetKeyDown(KeyCode key) => s_KeyDown.Contains(key) || (key == KeyCode.Mouse0 && s_MouseDown);
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height start at a fixed 1536 by 2048 and change only through SetSize or an
        /// orientation swap, unlike Unity, which reports the real display.
        /// </summary>
        internal static int s_W = 1536, s_H = 2048;
        static ScreenOrientation s_Requested = ScreenOrientation.Portrait, s_Actual = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int width => s_W;
        public static int height => s_H;

        internal static void Reset()
        {
            s_W = 1536; s_H = 2048; s_Requested = s_Actual = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
        }
        public static ScreenOrientation orientation
        {
            get { return s_Actual; }
            set
            {
                s_Requested = value;
                if (value == ScreenOrientation.AutoRotation) { FollowDevice(); return; }
                Apply(value);
            }
        }
        static void Apply(ScreenOrientation o)
        {
            if (o == ScreenOrientation.Unknown || o == ScreenOrientation.AutoRotation) return;
            s_Actual = o;
            bool portrait = o == ScreenOrientation.Portrait || o == ScreenOrientation.PortraitUpsideDown;
            if (portrait != (s_W < s_H) && s_W != s_H) { int t = s_W; s_W = s_H; s_H = t; }
        }
        static void FollowDevice()
        {
            switch (Input.s_Device)
            {
                case DeviceOrientation.Portrait: if (autorotateToPortrait) Apply(ScreenOrientation.Portrait); break;
                case DeviceOrientation.PortraitUpsideDown: if (autorotateToPortraitUpsideDown) Apply(ScreenOrientation.PortraitUpsideDown); break;
                case DeviceOrientation.LandscapeLeft: if (autorotateToLandscapeLeft) Apply(ScreenOrientation.LandscapeLeft); break;
                case DeviceOrientation.LandscapeRight: if (autorotateToLandscapeRight) Apply(ScreenOrientation.LandscapeRight); break;
            }
        }
        internal static void BeginFrame() { if (s_Requested == ScreenOrientation.AutoRotation) FollowDevice(); }
        internal static void SetSize(int w, int h)
        {
            s_W = w; s_H = h;
            if (w > h) s_Actual = s_Actual == ScreenOrientation.LandscapeRight ? ScreenOrientation.LandscapeRight : ScreenOrientation.LandscapeLeft;
            else if (w < h) s_Actual = s_Actual == ScreenOrientation.PortraitUpsideDown ? ScreenOrientation.PortraitUpsideDown : ScreenOrientation.Portrait;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public Rect rect = new Rect(0, 0, 1, 1);
        [NonSerialized] float m_Aspect = -1f;

        public static Camera main
        {
            get
            {
                foreach (var c in Rt.s.cameras)
                    if (!c.m_Destroyed && c.m_Registered && c.m_Enabled && c.m_GameObject.m_AIH && c.m_GameObject.m_Tag == "MainCamera") return c;
                return null;
            }
        }

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        public float aspect { get { return m_Aspect > 0 ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); } set { m_Aspect = value; } }

        /// <summary>
        /// Both conversions use an orthographic mapping around the camera position whatever the
        /// orthographic flag says and ignore the camera's rotation, unlike Unity, which applies the
        /// camera's full projection and transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            var pr = pixelRect;
            return new Vector3(c.x + ((p.x - pr.x) / pr.width - 0.5f) * w, c.y + ((p.y - pr.y) / pr.height - 0.5f) * h, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float h = orthographicSize * 2f, w = h * aspect;
            var pr = pixelRect;
            return new Vector3(pr.x + ((p.x - c.x) / w + 0.5f) * pr.width, pr.y + ((p.y - c.y) / h + 0.5f) * pr.height, p.z - c.z);
        }
    }
}
