// Stand-in for the Unity engine (the native player loop: object lifetime, messages, frame loop): plain, host-driven; not Unity's code.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name; public int handle;
        static int s_Handle;
        public SceneData(string name, int index) { this.name = name; handle = ++s_Handle; }
    }

    internal sealed class Msg
    {
        public MethodInfo Method; public int Params;
        public Msg(MethodInfo m) { Method = m; Params = m.GetParameters().Length; }
    }

    // Per-type message table: the most-derived declaration of each name wins.
    internal sealed class Msgs
    {
        static readonly Dictionary<Type, Msgs> s_Cache = new Dictionary<Type, Msgs>();
        readonly Type type;
        readonly Dictionary<string, Msg> byName = new Dictionary<string, Msg>();
        public Msg Awake, Start, Update, FixedUpdate, LateUpdate, OnEnable, OnDisable, OnDestroy,
            TriggerEnter, TriggerStay, TriggerExit,
            AppFocus, AppQuit, LevelLoaded;
        public bool PerFrame;

        public static Msgs Get(Type t)
        {
            if (!s_Cache.TryGetValue(t, out var m)) { m = new Msgs(t); s_Cache[t] = m; }
            return m;
        }
        Msgs(Type t)
        {
            type = t;
            Awake = ByName("Awake"); Start = ByName("Start"); Update = ByName("Update"); FixedUpdate = ByName("FixedUpdate");
            LateUpdate = ByName("LateUpdate"); OnEnable = ByName("OnEnable"); OnDisable = ByName("OnDisable"); OnDestroy = ByName("OnDestroy");
            TriggerEnter = ByName("OnTriggerEnter2D"); TriggerStay = ByName("OnTriggerStay2D"); TriggerExit = ByName("OnTriggerExit2D");
            AppFocus = ByName("OnApplicationFocus"); AppQuit = ByName("OnApplicationQuit");
            LevelLoaded = ByName("OnLevelWasLoaded");
            PerFrame = Update != null || FixedUpdate != null || LateUpdate != null;
        }
        static bool IsBase(Type x) => x == null || x == typeof(MonoBehaviour) || x == typeof(Behaviour) || x == typeof(Component) || x == typeof(Object) || x == typeof(object);
        public Msg ByName(string name)
        {
            if (byName.TryGetValue(name, out var r)) return r;
            for (var x = type; !IsBase(x) && r == null; x = x.BaseType)
            {
                MethodInfo best = null;
                foreach (var m in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > 1) continue;
                    if (best == null || n > best.GetParameters().Length) best = m;
                }
                if (best != null) r = new Msg(best);
            }
            byName[name] = r;
            return r;
        }
    }

    internal sealed class RtState
    {
        public List<GameObject> objects = new List<GameObject>();      // every GameObject in a loaded scene (incl. DontDestroyOnLoad)
        public List<GameObject> assets = new List<GameObject>();       // prefab roots (outside scenes)
        public List<Component> perFrame = new List<Component>();       // components with Update/FixedUpdate/LateUpdate
        public List<Collider2D> colliders = new List<Collider2D>();
        public List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        public List<Camera> cameras = new List<Camera>();
        public List<Component> pendingStart = new List<Component>();
        public List<Coroutine> coroutines = new List<Coroutine>();
        public List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        public Dictionary<long, KeyValuePair<Collider2D, Collider2D>> triggerPairObjs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();
        public List<AsyncOperation> loads = new List<AsyncOperation>();
        public SceneData active = new SceneData("", -1);
        public SceneData ddol = new SceneData("DontDestroyOnLoad", -1);
        public SceneData building;
        public int buildDepth;
        public bool objectsDirty;
        public string phase = "";
    }

    internal static class Rt
    {
        internal static RtState s = new RtState();
        internal static bool Live(GameObject g) => !g.m_Destroyed && g.m_Scene != null;
        internal static bool Building => s.buildDepth > 0;

        // ---------- exceptions ----------
        internal static void Call(Component c, Msg m, object arg = null)
        {
            if (m == null) return;
            try
            {
                var r = m.Method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.Params == 0 ? null : new[] { arg }, null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex, c); }
        }

        // ---------- creation ----------
        internal static void OnNewGameObject(GameObject g)
        {
            g.m_Scene = s.building ?? s.active;
            s.objects.Add(g);
        }

        internal static Component AddComponent(GameObject g, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            { Debug.LogError("AddComponent asking for invalid type " + type); return null; }
            if (type == typeof(Transform)) return g.m_Transform;
            if (type == typeof(RectTransform) && !(g.m_Transform is RectTransform))
            {
                var old = g.m_Transform; var rt = new RectTransform();
                rt.m_GameObject = g;
                if (old != null)
                {
                    rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
                    rt.m_Parent = old.m_Parent; rt.m_Children = old.m_Children;
                    foreach (var ch in rt.m_Children) ch.m_Parent = rt;
                    if (old.m_Parent != null) { int i = old.m_Parent.m_Children.IndexOf(old); old.m_Parent.m_Children[i] = rt; }
                    g.m_Components[g.m_Components.IndexOf(old)] = rt;
                    old.m_Destroyed = true;
                }
                else g.m_Components.Insert(0, rt);
                g.m_Transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            g.Attach(c);
            if (g.m_Scene != null) { Register(c); if (!Building) Sync(c); }
            return c;
        }

        internal static void Register(Component c)
        {
            if (c.m_Registered) return;
            c.m_Registered = true;
            c.m_Msgs = Msgs.Get(c.GetType());
            if (c.m_Msgs.PerFrame) s.perFrame.Add(c);
            if (c is Collider2D col) s.colliders.Add(col);
            else if (c is Rigidbody2D rb) s.bodies.Add(rb);
            else if (c is Camera cam) s.cameras.Add(cam);
        }

        // ---------- activation ----------
        internal static void Sync(Component c)
        {
            var g = c.m_GameObject;
            if (g == null || g.m_Scene == null || c.m_Destroyed || Building) return;
            if (c.m_Msgs == null) c.m_Msgs = Msgs.Get(c.GetType());
            if (g.m_AIH && !c.m_Awoken)
            {
                c.m_Awoken = true;
                Call(c, c.m_Msgs.Awake);
                if (c.m_Destroyed) return;
            }
            bool on = g.m_AIH && c.m_Awoken && (!(c is Behaviour b) || b.m_Enabled);
            if (on && !c.m_On)
            {
                c.m_On = true;
                if (!c.m_Started && !c.m_StartQueued) { c.m_StartQueued = true; s.pendingStart.Add(c); }
                Call(c, c.m_Msgs.OnEnable);
            }
            else if (!on && c.m_On)
            {
                c.m_On = false;
                Call(c, c.m_Msgs.OnDisable);
            }
        }

        internal static void SyncTree(GameObject g)
        {
            if (g.m_Destroyed) return;
            var comps = g.m_Components.ToArray();
            foreach (var c in comps) Sync(c);
            if (!g.m_AIH) foreach (var c in comps) if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            foreach (var ch in g.m_Transform.m_Children.ToArray()) SyncTree(ch.m_GameObject);
        }

        static void ComputeAIH(GameObject g)
        {
            var p = g.m_Transform.m_Parent;
            g.m_AIH = g.m_ActiveSelf && (p == null || p.m_GameObject.m_AIH);
            foreach (var ch in g.m_Transform.m_Children) ComputeAIH(ch.m_GameObject);
        }

        internal static void RefreshActive(GameObject g)
        {
            ComputeAIH(g);
            if (g.m_Scene != null && !Building) SyncTree(g);
        }

        internal static void OnParentChanged(Transform t, Transform oldParent)
        {
            var g = t.m_GameObject;
            if (g == null) return;
            if (t.m_Parent != null)
            {
                var ps = t.m_Parent.m_GameObject.m_Scene;
                if (ps != g.m_Scene) SetScene(g, ps);
            }
            RefreshActive(g);
        }

        static void SetScene(GameObject g, SceneData sc)
        {
            bool wasIn = g.m_Scene != null;
            g.m_Scene = sc;
            if (sc != null && !wasIn) { if (!s.objects.Contains(g)) s.objects.Add(g); foreach (var c in g.m_Components) Register(c); }
            foreach (var ch in g.m_Transform.m_Children) SetScene(ch.m_GameObject, sc);
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var g in s.objects) { if (g.m_Transform == t) return i; if (g.m_Transform.m_Parent == null && !g.m_Destroyed) i++; }
            return 0;
        }
        internal static void SetRootIndex(Transform t, int index)
        {
            var g = t.m_GameObject; s.objects.Remove(g);
            int i = 0, pos = s.objects.Count;
            for (int k = 0; k < s.objects.Count; k++)
            {
                var o = s.objects[k];
                if (o.m_Transform.m_Parent == null && !o.m_Destroyed) { if (i == index) { pos = k; break; } i++; }
            }
            s.objects.Insert(pos, g);
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.m_GameObject;
            if (g == null || g.m_Scene == null) return;
            SetScene(g.m_Transform.root.m_GameObject, s.ddol);
        }

        // ---------- prefabs ----------
        internal static GameObject MakePrefab(GameObject g)
        {
            if (g == null) return null;
            MarkAsset(g);
            var t = g.m_Transform;
            if (t.m_Parent != null)
            {
                Vector3 wp = t.position, ws = t.lossyScale; Quaternion wr = t.rotation;
                t.m_Parent.m_Children.Remove(t); t.m_Parent = null;
                t.m_LocalPosition = wp; t.m_LocalRotation = wr; t.m_LocalScale = ws;
                ComputeAIH(g);
            }
            if (!s.assets.Contains(g)) s.assets.Add(g);
            s.objectsDirty = true;
            return g;
        }
        static void MarkAsset(GameObject g)
        {
            g.m_Scene = null;
            s.objects.Remove(g);
            foreach (var c in g.m_Components)
            {
                c.m_Registered = false; c.m_On = false; c.m_StartQueued = false;
                if (c is MonoBehaviour mb) StopCoroutines(mb, null);
            }
            foreach (var ch in g.m_Transform.m_Children) MarkAsset(ch.m_GameObject);
        }

        // ---------- find ----------
        internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            var r = new List<Object>();
            bool wantGo = type == typeof(GameObject);
            foreach (var g in s.objects)
            {
                if (!Live(g) || (!includeInactive && !g.m_AIH)) continue;
                if (wantGo) { r.Add(g); if (firstOnly) break; continue; }
                foreach (var c in g.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { r.Add(c); if (firstOnly) return r; }
            }
            return r;
        }
        internal static Array ToArray(IList list, Type elem)
        {
            var a = Array.CreateInstance(elem, list.Count);
            for (int i = 0; i < list.Count; i++) a.SetValue(list[i], i);
            return a;
        }
        internal static List<Object> FindAll(Type type)
        {
            var r = new List<Object>();
            void Add(GameObject g)
            {
                if (type.IsInstanceOfType(g)) r.Add(g);
                foreach (var c in g.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) r.Add(c);
            }
            foreach (var g in s.objects) if (!g.m_Destroyed) Add(g);
            foreach (var a in s.assets) if (!a.m_Destroyed) a.Walk(true, Add);
            return r;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            foreach (var g in s.objects)
            {
                if (!Live(g) || !g.m_AIH) continue;
                if (slash < 0) { if (g.name == name) return g; continue; }
                if (g.m_Transform.m_Parent != null && name.StartsWith("/")) continue;
                if (g.name != first) continue;
                var t = g.m_Transform.Find(path.Substring(slash + 1));
                if (t != null && t.m_GameObject.m_AIH) return t.m_GameObject;
            }
            return null;
        }

        internal static bool SendMessage(GameObject g, string method, object value)
        {
            if (!g.m_AIH && g.m_Scene != null) return false;
            bool any = false;
            foreach (var c in g.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                var m = Msgs.Get(c.GetType()).ByName(method);
                if (m != null) { any = true; Call(c, m, value); }
            }
            return any;
        }

        // ---------- instantiate ----------
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.m_GameObject;
            if (src == null) return original.ShallowClone();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneSkeleton(src, map, pairs);
            foreach (var p in pairs) Cloner.CopyFields(p.Key, p.Value, map);
            root.name = src.name + "(Clone)";
            var rt = root.m_Transform;
            rt.m_LocalPosition = src.m_Transform.position; rt.m_LocalRotation = src.m_Transform.rotation; rt.m_LocalScale = src.m_Transform.m_LocalScale;
            SceneData scene = s.building ?? s.active;
            if (parent != null)
            {
                scene = parent.m_GameObject.m_Scene;
                if (pos.HasValue || worldStays) { rt.m_Parent = null; rt.SetParentRaw(parent); rt.position = src.m_Transform.position; rt.rotation = src.m_Transform.rotation; }
                else rt.SetParentRaw(parent);   // the clone's root values (the original's world ones) become local
            }
            if (pos.HasValue) rt.position = pos.Value;
            if (rot.HasValue) rt.rotation = rot.Value;
            PlaceInScene(root, scene);
            if (original is Component oc) return (Object)map[oc];
            return root;
        }

        static void PlaceInScene(GameObject g, SceneData scene)
        {
            void Set(GameObject x)
            {
                x.m_Scene = scene;
                if (scene != null) { s.objects.Add(x); foreach (var c in x.m_Components) Register(c); }
                foreach (var ch in x.m_Transform.m_Children) Set(ch.m_GameObject);
            }
            Set(g);
            ComputeAIH(g);
            if (scene != null && !Building) SyncTree(g);
        }

        static GameObject CloneSkeleton(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(src.name, false, false);
            g.m_Tag = src.m_Tag; g.m_Layer = src.m_Layer; g.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = g;
            foreach (var c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                var n = (Component)Cloner.NewInstance(c.GetType());
                g.Attach(n);
                if (n is Transform nt) g.m_Transform = nt;
                if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = CloneSkeleton(ch.m_GameObject, map, pairs);
                cg.m_Transform.m_Parent = g.m_Transform;
                g.m_Transform.m_Children.Add(cg.m_Transform);
            }
            return g;
        }

        // ---------- destroy ----------
        internal static void QueueDestroy(Object o, float t)
        {
            s.destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.s_Time + t));
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject g) DestroyGameObject(g);
            else if (o is Transform t) { Debug.LogError("Destroying the transform component is not allowed."); }
            else if (o is Component c)
            {
                if (c.m_On) { c.m_On = false; Call(c, c.m_Msgs?.OnDisable); }
                if (c.m_Awoken) Call(c, c.m_Msgs?.OnDestroy);
                KillComponent(c);
                c.m_GameObject?.m_Components.Remove(c);
                s.objectsDirty = true;
            }
            else o.m_Destroyed = true;
        }

        static void KillComponent(Component c)
        {
            c.m_Destroyed = true; c.m_On = false;
            if (c is MonoBehaviour mb) StopCoroutines(mb, null);
        }

        static void DestroyGameObject(GameObject g)
        {
            var all = new List<GameObject>();
            g.Walk(true, all.Add);
            foreach (var x in all)
                foreach (var c in x.m_Components.ToArray())
                    if (c.m_On && !c.m_Destroyed) { c.m_On = false; Call(c, c.m_Msgs?.OnDisable); }
            foreach (var x in all)
                foreach (var c in x.m_Components.ToArray())
                    if (c.m_Awoken && !c.m_Destroyed) Call(c, c.m_Msgs?.OnDestroy);
            foreach (var x in all)
            {
                x.m_Destroyed = true;
                foreach (var c in x.m_Components) KillComponent(c);
            }
            var p = g.m_Transform.m_Parent;
            if (p != null) p.m_Children.Remove(g.m_Transform);
            s.objectsDirty = true;
        }

        // ---------- coroutines ----------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            var c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s.coroutines.Add(c);
            c.Resume();
            return c;
        }
        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in s.coroutines) if (!c.m_Done && c.m_Owner == (object)owner && (match == null || match(c))) c.m_Done = true;
        }

        // App restart: every object of the old run counts as destroyed (== null), without messages.
        internal static void ForgetAll()
        {
            void Kill(GameObject g) { g.m_Destroyed = true; foreach (var c in g.m_Components) { c.m_Destroyed = true; c.m_On = false; } }
            foreach (var g in s.objects) Kill(g);
            foreach (var a in s.assets) a.Walk(true, Kill);
            foreach (var c in s.coroutines) c.m_Done = true;
        }

        // ---------- frame ----------
        internal static void Frame()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            Screen.BeginFrame();

            s.phase = "Start";
            while (s.pendingStart.Count > 0)
            {
                var list = s.pendingStart.ToArray(); s.pendingStart.Clear();
                foreach (var c in list)
                {
                    c.m_StartQueued = false;
                    if (c.m_Destroyed || !c.m_On || c.m_Started) continue;
                    c.m_Started = true;
                    Call(c, c.m_Msgs.Start);
                }
            }

            // FixedUpdate runs exactly once per frame here, and only when timeScale is above zero,
            // and Physics2D then steps by that frame's deltaTime. Unity instead runs FixedUpdate
            // and the physics step zero or more times per frame, each at Time.fixedDeltaTime.
            if (Time.timeScale > 0f)
            {
                s.phase = "FixedUpdate";
                RunPerFrame(m => m.FixedUpdate);
                // Coroutines waiting on a fixed update resume here, before the physics step. Unity
                // resumes a WaitForFixedUpdate only after the physics step and its trigger and
                // collision messages.
                RunCoroutines(Coroutine.Wait.Fixed);
                s.phase = "Physics";
                Physics2D.Simulate(Time.deltaTime);
            }

            s.phase = "Update";
            RunPerFrame(m => m.Update);
            s.phase = "Coroutines";
            RunCoroutines(Coroutine.Wait.Frame);
            s.phase = "LateUpdate";
            RunPerFrame(m => m.LateUpdate);
            s.phase = "EndOfFrame";
            RunCoroutines(Coroutine.Wait.EndOfFrame);
            s.phase = "Destroy";
            RunDestroys();
            s.phase = "Load";
            SceneManagement.SceneManager.ProcessLoads();
            Compact();
            s.phase = "";
        }

        static void RunPerFrame(Func<Msgs, Msg> pick)
        {
            int n = s.perFrame.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s.perFrame[i];
                if (!c.m_On || !c.m_Started || c.m_Destroyed || c.m_GameObject.m_Scene == null) continue;
                var m = pick(c.m_Msgs);
                if (m != null) Call(c, m);
            }
        }

        internal static void RunCoroutines(Coroutine.Wait phase)
        {
            int n = s.coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = s.coroutines[i];
                if (c.m_Done) continue;
                if (c.m_Owner != null && (c.m_Owner.m_Destroyed)) { c.m_Done = true; continue; }
                if (c.Ready(phase)) c.Resume();
            }
        }

        static void RunDestroys()
        {
            if (s.destroyQueue.Count == 0) return;
            var due = new List<Object>();
            s.destroyQueue.RemoveAll(kv => { if (kv.Value <= Time.s_Time + 1e-6f) { due.Add(kv.Key); return true; } return false; });
            foreach (var o in due) if (!ReferenceEquals(o, null)) DestroyNow(o);
        }

        static void Compact()
        {
            s.coroutines.RemoveAll(c => c.m_Done);
            if (!s.objectsDirty) return;
            s.objectsDirty = false;
            s.objects.RemoveAll(g => g.m_Destroyed || g.m_Scene == null);
            s.perFrame.RemoveAll(c => c.m_Destroyed || !c.m_Registered);
            s.colliders.RemoveAll(c => c.m_Destroyed || !c.m_Registered);
            s.bodies.RemoveAll(c => c.m_Destroyed || !c.m_Registered);
            s.cameras.RemoveAll(c => c.m_Destroyed || !c.m_Registered);
            s.assets.RemoveAll(g => g.m_Destroyed);
        }

        // ---------- scenes ----------
        internal static void DestroySceneObjects(Func<GameObject, bool> which)
        {
            foreach (var g in s.objects.ToArray())
                if (!g.m_Destroyed && g.m_Transform.m_Parent == null && g.m_Scene != null && which(g)) DestroyGameObject(g);
            s.objectsDirty = true;
            Compact();
        }

        internal static void Build(SceneData scene, Action builder)
        {
            var prev = s.building;
            s.building = scene; s.buildDepth++;
            try { builder(); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { s.buildDepth--; s.building = prev; }
            if (Building) return;
            // everything the builder made (incl. objects it moved to DontDestroyOnLoad) wakes now
            foreach (var g in s.objects.ToArray())
                if (Live(g) && g.m_Transform.m_Parent == null) { ComputeAIH(g); SyncTree(g); }
        }

        internal static void Broadcast(Func<Msgs, Msg> pick, object arg, bool onlyActive)
        {
            foreach (var g in s.objects.ToArray())
            {
                if (!Live(g) || (onlyActive && !g.m_AIH)) continue;
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c.m_Destroyed || (onlyActive && c is Behaviour b && !b.m_Enabled)) continue;
                    var m = pick(Msgs.Get(c.GetType()));
                    if (m != null) Call(c, m, arg);
                }
            }
        }
    }

    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly s_Stubs = typeof(Object).Assembly;

        internal static object NewInstance(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            var ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) { try { return ctor.Invoke(null); } catch (Exception) { } }
            return RuntimeHelpers.GetUninitializedObject(t);
        }

        static bool IsBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object) || t == typeof(ValueType);

        static FieldInfo[] Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && !IsBase(t); t = t.BaseType)
            {
                bool stub = t.Assembly == s_Stubs;
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || f.IsLiteral) continue;
                    if (stub) { l.Add(f); continue; }
                    if (f.IsInitOnly) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!Serializable(f.FieldType, 0)) continue;
                    l.Add(f);
                }
            }
            r = l.ToArray();
            s_Fields[type] = r;
            return r;
        }

        static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return true;
            if (depth == 0 && t.IsArray && t.GetArrayRank() == 1) return Serializable(t.GetElementType(), 1);
            if (depth == 0 && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0], 1);
            if (t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && ((t.Attributes & TypeAttributes.Serializable) != 0 || IsEventType(t))) return true;
            return false;
        }
        static bool IsEventType(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine.Events");

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (depth > 10) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t, src.Count);
                foreach (var x in src) nl.Add(CopyValue(x, map, depth + 1));
                return nl;
            }
            if (v is Delegate d)
            {
                Delegate res = null;
                foreach (var part in d.GetInvocationList())
                {
                    var nd = part;
                    if (part.Target is Object to && map.TryGetValue(to, out var nt))
                        try { nd = Delegate.CreateDelegate(part.GetType(), nt, part.Method); } catch (Exception) { }
                    res = Delegate.Combine(res, nd);
                }
                return res;
            }
            if (t.IsClass && ((t.Attributes & TypeAttributes.Serializable) != 0 || IsEventType(t)))
            {
                var n = NewInstance(t);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
