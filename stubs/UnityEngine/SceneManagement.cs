// Stand-in for the Unity engine (UnityEngine.SceneManagement): plain, host-driven; not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal SceneData m_Data;
        internal Scene(SceneData d) { m_Data = d; }
        public string name => m_Data?.name ?? "";
        public int buildIndex => m_Data?.buildIndex ?? -1;
        public int handle => m_Data?.handle ?? 0;
        public bool isLoaded => m_Data != null && m_Data.loaded;
        public string path => m_Data == null ? "" : "Assets/Scenes/" + m_Data.name + ".unity";
        public bool IsValid() => m_Data != null;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects()
        {
            var l = new List<GameObject>();
            foreach (var g in Rt.s.objects) if (Rt.Live(g) && g.m_Scene == m_Data && g.m_Transform.m_Parent == null) l.Add(g);
            return l.ToArray();
        }
        public static bool operator ==(Scene a, Scene b) => a.m_Data == b.m_Data;
        public static bool operator !=(Scene a, Scene b) => a.m_Data != b.m_Data;
        public override bool Equals(object o) => o is Scene s && s.m_Data == m_Data;
        public override int GetHashCode() => handle;
    }

    public static class SceneManager
    {
        internal static readonly List<KeyValuePair<string, Action>> s_Registered = new List<KeyValuePair<string, Action>>();
        internal static readonly List<SceneData> s_Loaded = new List<SceneData>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Reset() { s_Loaded.Clear(); sceneLoaded = null; sceneUnloaded = null; activeSceneChanged = null; }

        public static int sceneCount => s_Loaded.Count;
        public static int sceneCountInBuildSettings => s_Registered.Count;
        public static Scene GetActiveScene() => new Scene(Rt.s.active);
        public static Scene GetSceneAt(int i) => new Scene(s_Loaded[i]);
        public static Scene GetSceneByName(string name) { foreach (var s in s_Loaded) if (s.name == name) return new Scene(s); return new Scene(null); }
        public static Scene GetSceneByBuildIndex(int i) { foreach (var s in s_Loaded) if (s.buildIndex == i) return new Scene(s); return new Scene(null); }
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data)) return false;
            var old = Rt.s.active; Rt.s.active = scene.m_Data;
            activeSceneChanged?.Invoke(new Scene(old), scene);
            return true;
        }

        static int IndexOf(string name)
        {
            for (int i = 0; i < s_Registered.Count; i++) if (s_Registered[i].Key == name) return i;
            // Unity also accepts a scene path ending in the name
            for (int i = 0; i < s_Registered.Count; i++) if (name != null && name.EndsWith("/" + s_Registered[i].Key + ".unity")) return i;
            return -1;
        }
        static AsyncOperation Request(int index, string label, LoadSceneMode mode, bool async)
        {
            if (index < 0 || index >= s_Registered.Count)
            {
                Debug.LogError("Scene '" + label + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return null;
            }
            var op = new AsyncOperation { m_Scene = s_Registered[index].Key, m_SceneIndex = index, m_Mode = mode };
            if (!async) op.m_Progress = 0.9f;
            Rt.s.loads.Add(op);
            return op;
        }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(IndexOf(sceneName), sceneName, mode, false);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex, "#" + sceneBuildIndex, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(IndexOf(sceneName), sceneName, mode, true);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Request(sceneBuildIndex, "#" + sceneBuildIndex, mode, true);
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            foreach (var s in s_Loaded.ToArray()) if (s.name == sceneName) Unload(s);
            op.Complete();
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            if (scene.m_Data != null) Unload(scene.m_Data);
            op.Complete();
            return op;
        }
        static void Unload(SceneData s)
        {
            Rt.DestroySceneObjects(g => g.m_Scene == s);
            s.loaded = false; s_Loaded.Remove(s);
            if (Rt.s.active == s) Rt.s.active = s_Loaded.Count > 0 ? s_Loaded[0] : new SceneData("", -1);
            sceneUnloaded?.Invoke(new Scene(s));
        }

        // Called at the end of each frame: async loads rise to 0.9, then activate (one at a time, in order).
        internal static void ProcessLoads()
        {
            var loads = Rt.s.loads;
            if (loads.Count == 0) return;
            foreach (var op in loads.ToArray())
                if (op.m_Progress < 0.9f) op.m_Progress = Math.Min(0.9f, op.m_Progress + 0.45f);
            var first = loads[0];
            if (first.m_Progress >= 0.9f && first.m_Allow)
            {
                loads.RemoveAt(0);
                DoLoad(first.m_SceneIndex, first.m_Mode);
                first.Complete();
            }
        }

        internal static void DoLoad(int index, LoadSceneMode mode)
        {
            var reg = s_Registered[index];
            if (mode == LoadSceneMode.Single)
            {
                foreach (var old in s_Loaded.ToArray()) { old.loaded = false; sceneUnloaded?.Invoke(new Scene(old)); }
                Rt.DestroySceneObjects(g => g.m_Scene != Rt.s.ddol);
                s_Loaded.Clear();
            }
            var data = new SceneData(reg.Key, index);
            s_Loaded.Add(data);
            var prevActive = Rt.s.active;
            if (mode == LoadSceneMode.Single) { Rt.s.active = data; Time.s_LevelStart = Time.s_Time; }
            Rt.Build(data, reg.Value);
            if (mode == LoadSceneMode.Single)
            {
                activeSceneChanged?.Invoke(new Scene(prevActive), new Scene(data));
                Rt.Broadcast(m => m.LevelLoaded, index, true);
            }
            sceneLoaded?.Invoke(new Scene(data), mode);
        }
    }
}
