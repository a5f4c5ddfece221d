// Stand-in for the Unity engine (UnityEngine coroutines and yield instructions): plain, host-driven; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Fixed, EndOfFrame }
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        object m_Yield;
        int m_YieldFrame;
        float m_ResumeTime;
        Wait m_Phase;

        internal bool Ready(Wait phase)
        {
            if (phase != m_Phase) return false;
            int frame = Time.frameCount;
            switch (m_Yield)
            {
                case null: return frame > m_YieldFrame;
                case WaitForSeconds _: return frame > m_YieldFrame && Time.s_Time >= m_ResumeTime - 1e-5f;
                case Coroutine c: return c.m_Done;
                case AsyncOperation op: return op.isDone;
                case WaitForEndOfFrame _: return frame >= m_YieldFrame;
                default: return frame > m_YieldFrame;
            }
        }

        internal void Resume()
        {
            while (!m_Done)
            {
                var top = m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex, m_Owner); m_Done = true; return; }
                if (m_Done) return;
                if (!more)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { m_Stack.Push(nested); continue; }
                m_Yield = y;
                m_YieldFrame = Time.frameCount;
                m_Phase = y is WaitForEndOfFrame ? Wait.EndOfFrame : y is WaitForFixedUpdate ? Wait.Fixed : Wait.Frame;
                if (y is WaitForFixedUpdate) m_Yield = null;
                if (y is WaitForSeconds ws) m_ResumeTime = Time.s_Time + ws.m_Seconds;
                if (y is WaitForEndOfFrame && Rt.s.phase == "EndOfFrame") m_YieldFrame = Time.frameCount + 1;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_Until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0f) m_Until = Time.realtimeSinceStartup + waitTime;
                bool r = Time.realtimeSinceStartup < m_Until - 1e-5f;
                if (!r) m_Until = -1f;
                return r;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Pred;
        public WaitUntil(Func<bool> predicate) { m_Pred = predicate; }
        public override bool keepWaiting => !m_Pred();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float m_Progress;
        internal bool m_Done;
        internal bool m_Allow = true;
        internal int m_SceneIndex = -1;
        internal SceneManagement.LoadSceneMode m_Mode;
        public bool isDone => m_Done;
        public float progress => m_Progress;
        public bool allowSceneActivation { get { return m_Allow; } set { m_Allow = value; } }
        /// <summary>
        /// In this stub, a handler added after Complete has run is never called. Unity, by
        /// contrast, calls a handler registered after completion right away.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            m_Progress = 1f; m_Done = true;
            try { completed?.Invoke(this); } catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
