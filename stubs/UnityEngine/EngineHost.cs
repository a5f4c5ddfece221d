// Stand-in for the Unity engine (the player host: app start, scene registry, frame stepping, input feed): plain, host-driven; not Unity's code.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame here lasts exactly 1/30 s, so Run(1) is always 30 frames. Unity's frame time
        /// varies from frame to frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        internal static bool s_Quit;
        internal static readonly List<string> s_Urls = new List<string>();

        public static bool QuitRequested => s_Quit;
        public static List<string> OpenedUrls => s_Urls;

        // Other stand-ins (LeanTween, audio...) may hook their own static state here; called at the end of Reset.
        public static event Action OnReset;

        public static void Reset(string persistentDataPath)
        {
            Rt.ForgetAll();
            Rt.s = new RtState();
            Object.ResetIds();
            SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Physics2D.Reset();
            Random.Reset();
            Application.Reset(persistentDataPath);
            PlayerPrefs.Load();
            s_Quit = false;
            s_Urls.Clear();
            OnReset?.Invoke();
        }

        public static void RegisterScene(string name, Action builder)
        {
            for (int i = 0; i < SceneManager.s_Registered.Count; i++)
                if (SceneManager.s_Registered[i].Key == name) { SceneManager.s_Registered[i] = new KeyValuePair<string, Action>(name, builder); return; }
            SceneManager.s_Registered.Add(new KeyValuePair<string, Action>(name, builder));
        }

        // Loads a registered scene at once (as at app start or the editor's play button), outside the frame loop.
        public static void LoadSceneNow(string name)
        {
            int idx = SceneManager.s_Registered.FindIndex(kv => kv.Key == name);
            if (idx < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
            SceneManager.DoLoad(idx, LoadSceneMode.Single);
        }

        public static void SetLayerName(int layer, string name) => LayerMask.SetName(layer, name);
        public static void SetScreen(int width, int height) => Screen.SetSize(width, height);
        public static void SetDeviceOrientation(DeviceOrientation o) { Input.s_Device = o; }
        public static void SetInternetReachable(bool reachable) =>
            Application.internetReachability = reachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        public static void Step() => Rt.Frame();
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            if (frames < 1 && seconds > 0) frames = 1;
            for (int i = 0; i < frames; i++) Step();
        }

        public static void TouchDown(Vector2 screenPos) => Input.s_Queue.Add(new Input.Event { kind = Input.Ev.Down, pos = screenPos });
        public static void TouchMove(Vector2 screenPos) => Input.s_Queue.Add(new Input.Event { kind = Input.Ev.Move, pos = screenPos });
        public static void TouchUp(Vector2 screenPos) => Input.s_Queue.Add(new Input.Event { kind = Input.Ev.Up, pos = screenPos });
        public static void PressKey(KeyCode key) => Input.s_Queue.Add(new Input.Event { kind = Input.Ev.Key, key = key });

        public static GameObject MakePrefab(GameObject go) => Rt.MakePrefab(go);

        public static void SendApplicationFocus(bool focused) => Rt.Broadcast(m => m.AppFocus, focused, true);

        // Every GameObject in the loaded scenes (incl. DontDestroyOnLoad ones), active or not, in creation order.
        public static List<GameObject> AllObjects() { var l = new List<GameObject>(); foreach (var g in Rt.s.objects) if (Rt.Live(g)) l.Add(g); return l; }
    }
}
