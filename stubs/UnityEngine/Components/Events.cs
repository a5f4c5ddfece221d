// Stand-in for the Unity engine (UnityEngine.Events: UnityEvent, UnityAction): plain listener lists; not Unity's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase CopyListeners();

        // Instantiate copies components field by field, so a clone first shares its original's event object.
        // Own() gives each component its own event (with the listeners it had so far), as Unity's copy does.
        private static readonly ConditionalWeakTable<UnityEventBase, object> owners = new ConditionalWeakTable<UnityEventBase, object>();

        internal static T Own<T>(T ev, object owner) where T : UnityEventBase
        {
            if (ev == null) return null;
            object o;
            if (owners.TryGetValue(ev, out o))
            {
                if (ReferenceEquals(o, owner)) return ev;
                T copy = (T)ev.CopyListeners();
                owners.Add(copy, owner);
                return copy;
            }
            owners.Add(ev, owner);
            return ev;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        internal override UnityEventBase CopyListeners() { UnityEvent c = (UnityEvent)MemberwiseClone(); c.listeners = new List<UnityAction>(listeners); return c; }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        internal override UnityEventBase CopyListeners() { UnityEvent<T0> c = (UnityEvent<T0>)MemberwiseClone(); c.listeners = new List<UnityAction<T0>>(listeners); return c; }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}
