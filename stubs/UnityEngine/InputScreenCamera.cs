// Stand-in for the Unity engine (UnityEngine Input, Touch, KeyCode, Screen, Camera): plain, host-driven; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306, RightAlt = 307, LeftAlt = 308,
        Mouse0 = 323, Mouse1 = 324, Mouse2 = 325, Menu = 319
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
        public float radius { get; set; }
    }

    public static class Input
    {
        internal enum Ev { Down, Move, Up, Key }
        internal struct Event { public Ev kind; public Vector2 pos; public KeyCode key; }
        internal static readonly List<Event> s_Queue = new List<Event>();
        static readonly List<Touch> s_Touches = new List<Touch>();
        static bool s_Down, s_Ended;
        static Vector2 s_Pos, s_LastPos;
        static float s_LastTapTime = -10f; static int s_TapCount;
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>(), s_KeyDown = new HashSet<KeyCode>(), s_KeyUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Release = new HashSet<KeyCode>();
        static bool s_MouseDown, s_MouseUp;
        internal static DeviceOrientation s_Device = DeviceOrientation.Portrait;

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported => true;
        public static bool mousePresent => false;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static DeviceOrientation deviceOrientation => s_Device;
        public static Vector3 acceleration => Vector3.zero;
        public static bool anyKey => s_Held.Count > 0 || s_Down;
        public static bool anyKeyDown => s_KeyDown.Count > 0 || s_MouseDown;
        public static string inputString => "";
        public static Vector2 mouseScrollDelta => Vector2.zero;

        internal static void Reset()
        {
            s_Queue.Clear(); s_Touches.Clear(); s_Held.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear(); s_Release.Clear();
            s_Down = s_Ended = s_MouseDown = s_MouseUp = false; s_Pos = s_LastPos = Vector2.zero;
            s_LastTapTime = -10f; s_TapCount = 0; s_Device = DeviceOrientation.Portrait; multiTouchEnabled = true;
        }

        internal static void BeginFrame()
        {
            s_KeyDown.Clear(); s_KeyUp.Clear();
            foreach (var k in s_Release) { s_Held.Remove(k); s_KeyUp.Add(k); }
            s_Release.Clear();
            s_MouseDown = s_MouseUp = false;
            Vector2 before = s_Pos;
            s_Ended = false;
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
                    if (Time.s_Unscaled - s_LastTapTime < 0.3f) s_TapCount++; else s_TapCount = 1;
                    break;
                }
                if (e.kind == Ev.Up)
                {
                    if (phase == TouchPhase.Began || moved) break;
                    s_Queue.RemoveAt(0);
                    if (!s_Down) continue;
                    if (e.pos != s_Pos) { s_Pos = e.pos; }
                    s_Down = false; phase = TouchPhase.Ended; s_Ended = true; s_MouseUp = true;
                    s_LastTapTime = Time.s_Unscaled;
                    break;
                }
            }
            s_Touches.Clear();
            if (s_Down || phase == TouchPhase.Ended)
            {
                if (phase == TouchPhase.Stationary && (moved || s_Pos != before)) phase = TouchPhase.Moved;
                s_Touches.Add(new Touch
                {
                    fingerId = 0, position = s_Pos, rawPosition = s_Pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : s_Pos - before,
                    deltaTime = Time.s_UnscaledDelta, tapCount = s_TapCount, phase = phase, pressure = 1f, radius = 1f
                });
            }
        }

        public static int touchCount => s_Touches.Count;
        public static Touch[] touches => s_Touches.ToArray();
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_Touches.Count) throw new ArgumentException("Index out of bounds.");
            return s_Touches[index];
        }
        public static Vector3 mousePosition => new Vector3(s_Pos.x, s_Pos.y, 0f);
        public static bool GetMouseButton(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_MouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_MouseUp;
        public static bool GetKey(KeyCode key) => s_Held.Contains(key) || (key == KeyCode.Mouse0 && GetMouseButton(0));
        public static bool GetKeyDown(KeyCode key) => s_KeyDown.Contains(key) || (key == KeyCode.Mouse0 && s_MouseDown);
        public static bool GetKeyUp(KeyCode key) => s_KeyUp.Contains(key) || (key == KeyCode.Mouse0 && s_MouseUp);
        public static bool GetKey(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKey(k);
        public static bool GetKeyDown(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyDown(k);
        public static bool GetKeyUp(string name) => Enum.TryParse<KeyCode>(name, true, out var k) && GetKeyUp(k);
        public static bool GetButton(string name) => false;
        public static bool GetButtonDown(string name) => name == "Cancel" ? GetKeyDown(KeyCode.Escape) : false;
        public static bool GetButtonUp(string name) => false;
        public static float GetAxis(string name) => 0f;
        public static float GetAxisRaw(string name) => 0f;
    }

    public static class Screen
    {
        internal static int s_W = 1536, s_H = 2048;
        static ScreenOrientation s_Requested = ScreenOrientation.Portrait, s_Actual = ScreenOrientation.Portrait;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static int width => s_W;
        public static int height => s_H;
        public static float dpi => 264f;
        public static int sleepTimeout { get; set; } = -2;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution => new Resolution { width = s_W, height = s_H, refreshRate = 30 };
        public static Rect safeArea => new Rect(0, 0, s_W, s_H);
        public static void SetResolution(int w, int h, bool full) { s_W = w; s_H = h; }

        internal static void Reset()
        {
            s_W = 1536; s_H = 2048; s_Requested = s_Actual = ScreenOrientation.Portrait;
            autorotateToPortrait = autorotateToPortraitUpsideDown = autorotateToLandscapeLeft = autorotateToLandscapeRight = true;
            sleepTimeout = -2;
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

    public struct Resolution { public int width, height, refreshRate; }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        public CameraClearFlags clearFlags = CameraClearFlags.SolidColor;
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
        public static Camera current => main;
        public static Camera[] allCameras
        {
            get { var l = new List<Camera>(); foreach (var c in Rt.s.cameras) if (!c.m_Destroyed && c.m_Registered && c.m_Enabled && c.m_GameObject.m_AIH) l.Add(c); return l.ToArray(); }
        }
        public static int allCamerasCount => allCameras.Length;

        public int pixelWidth => (int)(Screen.width * rect.width);
        public int pixelHeight => (int)(Screen.height * rect.height);
        public int scaledPixelWidth => pixelWidth;
        public int scaledPixelHeight => pixelHeight;
        public Rect pixelRect => new Rect(rect.x * Screen.width, rect.y * Screen.height, pixelWidth, pixelHeight);
        public float aspect { get { return m_Aspect > 0 ? m_Aspect : (float)pixelWidth / Math.Max(1, pixelHeight); } set { m_Aspect = value; } }
        public void ResetAspect() { m_Aspect = -1f; }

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
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z); }
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3((p.x - pixelRect.x) / pixelWidth, (p.y - pixelRect.y) / pixelHeight, p.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z);
        public Ray ScreenPointToRay(Vector3 p) { var w = ScreenToWorldPoint(p); return new Ray(new Vector3(w.x, w.y, transform.position.z), transform.forward); }
        public void Render() { }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }
}
