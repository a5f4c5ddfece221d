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
        public int handle => m_Data?.handle ?? 0;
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

        public static Scene GetActiveScene() => new Scene(Rt.s.active);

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
            var op = new AsyncOperation { m_SceneIndex = index, m_Mode = mode };
            if (!async) op.m_Progress = 0.9f;
            Rt.s.loads.Add(op);
            return op;
        }
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Request(IndexOf(sceneName), sceneName, mode, false);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => Request(IndexOf(sceneName), sceneName, mode, true);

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
                foreach (var old in s_Loaded.ToArray()) sceneUnloaded?.Invoke(new Scene(old));
                Rt.DestroySceneObjects(g => g.m_Scene != Rt.s.ddol);
                s_Loaded.Clear();
            }
            var data = new SceneData(reg.Key, index);
            s_Loaded.Add(data);
            var prevActive = Rt.s.active;
            if (mode == LoadSceneMode.Single) Rt.s.active = data;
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
