// Stand-in for the Unity engine (UnityEngine Time, Debug, Application, PlayerPrefs, JsonUtility, Resources, Handheld, Social, Gizmos, Random, LayerMask, attributes): plain, host-driven; not Unity's code.
#pragma warning disable SYSLIB0050
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_Real, s_Delta, s_UnscaledDelta;
        internal static int s_Frame;
        static float s_TimeScale = 1f;
        static double d_Time, d_Unscaled;   // accumulated in double so thousands of frames stay exact enough
        internal static void Reset() { s_Time = s_Real = s_Delta = s_UnscaledDelta = 0f; d_Time = d_Unscaled = 0; s_Frame = 0; s_TimeScale = 1f; }
        internal static void BeginFrame()
        {
            s_Frame++;
            s_UnscaledDelta = EngineHost.FrameTime;
            s_Delta = EngineHost.FrameTime * s_TimeScale;
            // Unity advances Time.time by each frame's real deltaTime. This stub adds a fixed 1/30
            // second, times timeScale, whatever EngineHost.FrameTime says, so time can drift from
            // the sum of deltaTime. realtimeSinceStartup likewise counts 1/30 second per frame,
            // not wall-clock time.
            d_Time += (1.0 / 30.0) * s_TimeScale; d_Unscaled += 1.0 / 30.0;
            s_Time = (float)d_Time; s_Real = (float)d_Unscaled;
        }
        public static float deltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float time => s_Time;
        public static float realtimeSinceStartup => s_Real;
        public static int frameCount => s_Frame;
        public static float timeScale { get { return s_TimeScale; } set { if (value < 0) throw new ArgumentException("Time.timeScale must be >= 0"); s_TimeScale = value; } }
    }

    public static class Debug
    {
        static void W(string s) { Console.Out.WriteLine(s); }
        public static void Log(object message) => W(message == null ? "Null" : message.ToString());
        public static void LogWarning(object message) => W("Warning: " + message);
        public static void LogError(object message) => W("Error: " + message);
        public static void LogException(Exception ex) => LogException(ex, null);
        public static void LogException(Exception ex, Object context)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("Exception: ").Append(ex.GetType().Name).Append(": ").Append(ex.Message);
            if (!ReferenceEquals(context, null)) sb.Append(" [in ").Append(context.GetType().Name).Append(" on '").Append(context.m_Destroyed ? "(destroyed)" : context.name).Append("']");
            var st = ex.StackTrace;
            if (st != null)
            {
                int n = 0;
                foreach (var line in st.Split('\n'))
                {
                    if (line.Contains("System.Reflection.") || line.Contains("InvokeStub_") || line.Contains("UnityEngine.Rt.Call")) continue;
                    if (n++ >= 8) break;
                    sb.Append('\n').Append("  ").Append(line.Trim());
                }
            }
            if (ex.InnerException != null) sb.Append("\n  inner: ").Append(ex.InnerException.GetType().Name).Append(": ").Append(ex.InnerException.Message);
            W(sb.ToString());
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static string s_Path = "";
        /// <summary>
        /// Unity's internetReachability and installerName are read-only. Here both can be set, and
        /// Reset puts them back to these defaults.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string installerName { get; set; } = "com.android.vending";
        internal static void Reset(string path)
        {
            s_Path = path ?? ""; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            installerName = "com.android.vending";
        }
        public static void OpenURL(string url)
        {
            // Unity opens the URL. This stub only records it in EngineHost.s_Urls and logs it.
            EngineHost.s_Urls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit()
        {
            if (EngineHost.s_Quit) return;
            EngineHost.s_Quit = true;
            Debug.Log("Application.Quit");
            // OnApplicationQuit goes right away to active, enabled behaviours, and the process
            // keeps running. A Unity player would shut down.
            Rt.Broadcast(m => m.AppQuit, null, true);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Data = new Dictionary<string, object>();
        static string FilePath => Path.Combine(Application.s_Path, "PlayerPrefs.json");
        internal static void Load()
        {
            s_Data = new Dictionary<string, object>();
            try
            {
                if (Application.s_Path.Length > 0 && File.Exists(FilePath))
                {
                    var raw = JsonConvert.DeserializeObject<Dictionary<string, Newtonsoft.Json.Linq.JToken>>(File.ReadAllText(FilePath));
                    foreach (var kv in raw)
                    {
                        var t = kv.Value;
                        if (t.Type == Newtonsoft.Json.Linq.JTokenType.Integer) s_Data[kv.Key] = (int)t;
                        else if (t.Type == Newtonsoft.Json.Linq.JTokenType.Float) s_Data[kv.Key] = (float)t;
                        else s_Data[kv.Key] = (string)t;
                    }
                }
            }
            catch (Exception ex) { Debug.LogWarning("PlayerPrefs could not be read: " + ex.Message); }
        }
        public static void Save()
        {
            if (Application.s_Path.Length == 0) return;
            Directory.CreateDirectory(Application.s_Path);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Data, Formatting.Indented));
        }
        /// <summary>
        /// Every SetInt, SetString or DeleteAll writes the whole file at once. Unity keeps changes
        /// in memory until Save or application quit.
        /// </summary>
        static void Set(string key, object v) { s_Data[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => s_Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => s_Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => s_Data.ContainsKey(key);
        public static void DeleteAll() { s_Data.Clear(); Save(); }
    }

    public static class JsonUtility
    {
        sealed class UnityRules : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var l = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) l.Add(f);
                    }
                return l;
            }
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization ms)
            {
                var p = base.CreateProperty(member, ms);
                p.Readable = true; p.Writable = true; p.Ignored = false;
                return p;
            }
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract && !objectType.IsInterface)
                    c.DefaultCreator = () => Cloner.NewInstance(objectType);
                return c;
            }
        }
        // Unity writes engine object references as {"instanceID":N}; here they are written so and read back as null.
        sealed class ObjectRef : JsonConverter
        {
            public override bool CanConvert(Type t) => typeof(Object).IsAssignableFrom(t);
            public override void WriteJson(JsonWriter w, object value, JsonSerializer s)
            { w.WriteStartObject(); w.WritePropertyName("instanceID"); w.WriteValue(value is Object o ? o.GetInstanceID() : 0); w.WriteEndObject(); }
            public override object ReadJson(JsonReader r, Type t, object existing, JsonSerializer s) { Newtonsoft.Json.Linq.JToken.Load(r); return null; }
        }
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            Converters = { new ObjectRef() },
            ContractResolver = new UnityRules(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        };
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])Rt.ToArray(Rt.FindAll(typeof(T)), typeof(T));
        /// <summary>
        /// Nothing is unloaded; the operation comes back already complete. Unity actually frees
        /// unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs, where Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Every Gizmos draw call has an empty body here, so nothing is drawn.
        /// </summary>
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts from the fixed seed 12345, so each run gives the same sequence.
        /// Unity seeds it differently at each startup.
        /// </summary>
        static System.Random s_Rng = new System.Random(12345);
        internal static void Reset() { s_Rng = new System.Random(12345); }
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        /// <summary>
        /// NextDouble never returns 1, so max itself is never produced. Unity's float Range
        /// includes max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get { double a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
    }

    [Serializable]
    public struct LayerMask
    {
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
        { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
        internal static void SetName(int layer, string name) { if (string.IsNullOrEmpty(name)) s_Names.Remove(layer); else s_Names[layer] = name; }
        public static int NameToLayer(string layerName) { foreach (var kv in s_Names) if (kv.Value == layerName) return kv.Key; return -1; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            // Always reports success at once without reaching any service. Unity passes the call
            // to the active social platform.
            callback?.Invoke(true);
        }
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
    }
}
