// Stand-in for the Unity engine (UnityEngine Time, Debug, Application, PlayerPrefs, JsonUtility, Resources, Handheld, Social, Gizmos, Random, LayerMask, attributes): plain, host-driven; not Unity's code.
#pragma warning disable SYSLIB0050
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_Unscaled, s_Real, s_Delta, s_UnscaledDelta, s_LevelStart;
        internal static int s_Frame;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f;
        static double d_Time, d_Unscaled;   // accumulated in double so thousands of frames stay exact enough
        internal static void Reset() { s_Time = s_Unscaled = s_Real = s_Delta = s_UnscaledDelta = s_LevelStart = 0f; d_Time = d_Unscaled = 0; s_Frame = 0; s_TimeScale = 1f; s_InFixed = false; }
        internal static void BeginFrame()
        {
            s_Frame++;
            s_UnscaledDelta = EngineHost.FrameTime;
            s_Delta = EngineHost.FrameTime * s_TimeScale;
            d_Time += (1.0 / 30.0) * s_TimeScale; d_Unscaled += 1.0 / 30.0;
            s_Time = (float)d_Time; s_Unscaled = s_Real = (float)d_Unscaled;
        }
        public static float deltaTime => s_Delta;
        public static float smoothDeltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float fixedDeltaTime { get { return EngineHost.FrameTime; } set { } }
        public static float fixedUnscaledDeltaTime => EngineHost.FrameTime;
        public static float fixedTime => s_Time;
        public static float time => s_Time;
        public static float unscaledTime => s_Unscaled;
        public static float realtimeSinceStartup => s_Real;
        public static float timeSinceLevelLoad => s_Time - s_LevelStart;
        public static int frameCount => s_Frame;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static float timeScale { get { return s_TimeScale; } set { if (value < 0) throw new ArgumentException("Time.timeScale must be >= 0"); s_TimeScale = value; } }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        static void W(string s) { Console.Out.WriteLine(s); }
        public static void Log(object message) => W(message == null ? "Null" : message.ToString());
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => W(string.Format(format, args));
        public static void LogWarning(object message) => W("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => W("Warning: " + string.Format(format, args));
        public static void LogError(object message) => W("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => W("Error: " + string.Format(format, args));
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
        public static void Assert(bool condition) { if (!condition) W("Error: Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) W("Error: Assertion failed: " + message); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float duration = 0f) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void DrawRay(Vector3 a, Vector3 d, Color c, float duration = 0f) { }
        public static void Break() { }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { English = 10, Unknown = 43 }

    public static class Application
    {
        internal static string s_Path = "";
        public static string persistentDataPath => s_Path;
        public static string dataPath => s_Path;
        public static string temporaryCachePath => s_Path;
        public static string streamingAssetsPath => Path.Combine(s_Path, "StreamingAssets");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isFocused { get; internal set; } = true;
        public static string installerName { get; set; } = "com.android.vending";
        public static string version => "1.0";
        public static string identifier => "com.cartoonnetwork.dreamlandarcade";
        public static string productName => "Dreamland Arcade";
        public static string companyName => "Cartoon Network";
        public static string unityVersion => "stand-in";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = 30;
        public static bool runInBackground { get; set; }
        internal static void Reset(string path)
        {
            s_Path = path ?? ""; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = RuntimePlatform.Android; installerName = "com.android.vending"; isFocused = true; targetFrameRate = 30;
        }
        public static void OpenURL(string url)
        {
            EngineHost.s_Urls.Add(url);
            Debug.Log("OpenURL: " + url);
        }
        public static void Quit()
        {
            if (EngineHost.s_Quit) return;
            EngineHost.s_Quit = true;
            Debug.Log("Application.Quit");
            Rt.Broadcast(m => m.AppQuit, null, true);
        }
        public static void Quit(int exitCode) => Quit();
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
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
        static void Set(string key, object v) { s_Data[key] = v; Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => s_Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => s_Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => s_Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => s_Data.ContainsKey(key);
        public static void DeleteKey(string key) { s_Data.Remove(key); Save(); }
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
        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json) || objectToOverwrite == null) return;
            JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings);
        }
    }

    public static class Resources
    {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => (T[])Rt.ToArray(Rt.FindAll(typeof(T)), typeof(T));
        public static Object[] FindObjectsOfTypeAll(Type type) => (Object[])Rt.ToArray(Rt.FindAll(type), type);
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Complete(); return op; }
        public static T Load<T>(string path) where T : Object => null;
        public static Object Load(string path) => null;
        public static void UnloadAsset(Object asset) { }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawCube(Vector3 c, Vector3 s) { }
        public static void DrawWireCube(Vector3 c, Vector3 s) { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawSphere(Vector3 c, float r) { }
        public static void DrawWireSphere(Vector3 c, float r) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
    }

    public static class Random
    {
        static System.Random s_Rng = new System.Random(12345);
        internal static void Reset() { s_Rng = new System.Random(12345); }
        public static void InitState(int seed) { s_Rng = new System.Random(seed); }
        [Obsolete] public static int seed { set { InitState(value); } }
        public static float value => (float)s_Rng.NextDouble();
        public static float Range(float min, float max) => min + (float)s_Rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max <= min ? min : s_Rng.Next(min, max);
        public static Vector2 insideUnitCircle
        {
            get { double a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Rng.NextDouble()); return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r)); }
        }
        public static Vector3 onUnitSphere
        {
            get { double z = s_Rng.NextDouble() * 2 - 1, a = s_Rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(1 - z * z); return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z); }
        }
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(s_Rng.NextDouble(), 1.0 / 3.0);
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => new Color(value, value, value, 1f);
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField] int m_Mask;
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>
        { { 0, "Default" }, { 1, "TransparentFX" }, { 2, "Ignore Raycast" }, { 4, "Water" }, { 5, "UI" } };
        internal static void SetName(int layer, string name) { if (string.IsNullOrEmpty(name)) s_Names.Remove(layer); else s_Names[layer] = name; }
        public int value { get { return m_Mask; } set { m_Mask = value; } }
        public static implicit operator int(LayerMask m) => m.m_Mask;
        public static implicit operator LayerMask(int i) => new LayerMask { m_Mask = i };
        public static int NameToLayer(string layerName) { foreach (var kv in s_Names) if (kv.Value == layerName) return kv.Key; return -1; }
        public static string LayerToName(int layer) => s_Names.TryGetValue(layer, out var n) ? n : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public readonly float height; public SpaceAttribute() { height = 8; } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : Attribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteAlways : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class ContextMenuItemAttribute : Attribute { public ContextMenuItemAttribute(string name, string function) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } string userName { get; } string id { get; } void Authenticate(Action<bool> callback); }
    public interface IAchievement { string id { get; set; } double percentCompleted { get; set; } }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; set; }
            public string userName => "Player";
            public string id => "0";
            public void Authenticate(Action<bool> callback) { authenticated = true; Debug.Log("Social.Authenticate"); callback?.Invoke(true); }
        }
        static LocalUser s_User = new LocalUser();
        internal static void Reset() { s_User = new LocalUser(); }
        public static SocialPlatforms.ILocalUser localUser => s_User;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress);
            callback?.Invoke(true);
        }
        public static void ShowAchievementsUI() => Debug.Log("Social.ShowAchievementsUI");
        public static void ShowLeaderboardUI() => Debug.Log("Social.ShowLeaderboardUI");
        public static void ReportScore(long score, string board, Action<bool> callback) { Debug.Log("Social.ReportScore " + board + " " + score); callback?.Invoke(true); }
    }
}
