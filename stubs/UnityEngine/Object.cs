// Stand-in for the Unity engine (UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject): plain, host-driven; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model on top of a host runtime reached through Rt. Object supplies
    /// an id and makes a destroyed object compare equal to null. Component and Behaviour tie
    /// themselves to an owning GameObject. MonoBehaviour starts coroutines through Rt. GameObject
    /// keeps its component list and answers component lookups by scanning that list and following
    /// the Transform parent and child links, passing over destroyed components.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Object
    {
        static int s_NextId = 1;
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal int m_Id = s_NextId++;
        [NonSerialized] internal string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }
        public int GetInstanceID() => m_Id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => m_Id;
        public override bool Equals(object other)
        {
            if (other == null) return m_Destroyed;
            return ReferenceEquals(this, other);
        }
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return b.m_Destroyed;
            if (ReferenceEquals(b, null)) return a.m_Destroyed;
            return false;
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        internal Object ShallowClone() { var c = (Object)MemberwiseClone(); c.m_Id = s_NextId++; c.m_Destroyed = false; c.m_Name = m_Name + "(Clone)"; return c; }
        internal static void ResetIds() { s_NextId = 1; }

        public static T Instantiate<T>(T original) where T : Object => (T)Rt.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Rt.Instantiate(original, null, true, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Rt.QueueDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub. In Unity that flag is what permits
        /// destroying asset objects, which Unity otherwise refuses to do.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (!IsNull(obj)) Rt.DestroyNow(obj); }
        public static void DontDestroyOnLoad(Object target) => Rt.DontDestroyOnLoad(target);

        public static T FindObjectOfType<T>() where T : Object { var a = Rt.FindObjects(typeof(T), false, true); return a.Count > 0 ? (T)a[0] : null; }
        public static Object FindObjectOfType(Type type) { var a = Rt.FindObjects(type, false, true); return a.Count > 0 ? a[0] : null; }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])Rt.ToArray(Rt.FindObjects(typeof(T), false, false), typeof(T));
        public static Object[] FindObjectsOfType(Type type) => (Object[])Rt.ToArray(Rt.FindObjects(type, false, false), type);
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;
        [NonSerialized] internal bool m_Awoken, m_On, m_Started, m_StartQueued, m_Registered;
        [NonSerialized] internal Msgs m_Msgs;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject != null ? m_GameObject.m_Transform : null;
        public override string name { get { return m_GameObject != null ? m_GameObject.name : m_Name; } set { if (m_GameObject != null) m_GameObject.name = value; else m_Name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => m_GameObject.GetComponentsInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { if (m_Enabled == value) return; m_Enabled = value; Rt.Sync(this); } }
        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_GameObject != null && m_GameObject.m_Scene != null && !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Rt.StartCoroutine(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Msgs.Get(GetType()).ByName(methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var e = m.Method.Invoke(this, m.Params == 0 ? null : new[] { value }) as IEnumerator;
            if (e == null) return null;
            return StartCoroutine(e);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> m_Components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true, m_AIH = true;
        [NonSerialized] internal SceneData m_Scene;
        [NonSerialized] internal string m_Tag = "Untagged";
        [NonSerialized] internal int m_Layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool withTransform, bool register = true)
        {
            m_Name = name;
            if (withTransform) { m_Transform = new Transform(); Attach(m_Transform); }
            if (register) Rt.OnNewGameObject(this);
        }
        internal void Attach(Component c) { c.m_GameObject = this; m_Components.Add(c); }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is stored here, and null becomes "Untagged". Unity instead throws for a tag
        /// that is not defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// Any int is stored here. Unity rejects a layer outside 0 to 31 with an error.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_AIH;
        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Rt.RefreshActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type) => Rt.AddComponent(this, type);

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() { var l = new List<T>(); GetComponents(l); return l.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) results.Add(t); }

        internal void Walk(bool includeInactive, Action<GameObject> f)
        {
            if (!includeInactive && !m_AIH) return;
            f(this);
            var ch = m_Transform.m_Children;
            for (int i = 0; i < ch.Count; i++) ch[i].m_GameObject.Walk(includeInactive, f);
        }
        internal Component FirstInChildren(Func<Component, bool> match, bool includeInactive)
        {
            if (!includeInactive && !m_AIH) return null;
            foreach (var c in m_Components) if (!c.m_Destroyed && match(c)) return c;
            var ch = m_Transform.m_Children;
            for (int i = 0; i < ch.Count; i++) { var r = ch[i].m_GameObject.FirstInChildren(match, includeInactive); if (r != null) return r; }
            return null;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var c = FirstInChildren(x => x is T, includeInactive); return c is T t ? t : default(T); }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); GetComponentsInChildren(includeInactive, l); return l.ToArray(); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            Walk(includeInactive, g => { foreach (var c in g.m_Components) if (c is T t && !c.m_Destroyed) result.Add(t); });
        }
        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var g = this; g != null; g = g.m_Transform.m_Parent != null ? g.m_Transform.m_Parent.m_GameObject : null)
                if (includeInactive || g.m_AIH) foreach (var c in g.m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default(T);
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            for (var g = this; g != null; g = g.m_Transform.m_Parent != null ? g.m_Transform.m_Parent.m_GameObject : null)
                if (includeInactive || g.m_AIH) foreach (var c in g.m_Components) if (c is T t && !c.m_Destroyed) l.Add(t);
            return l.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Rt.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name) => Rt.FindGameObject(name);
    }
}
