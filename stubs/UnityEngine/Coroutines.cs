// Stands in for Unity coroutines and their yield instructions: Coroutine, YieldInstruction,
// WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil, WaitWhile,
// CustomYieldInstruction. A yielded IEnumerator or Coroutine is waited for; null waits one frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Start runs a routine at once up to its first yield. After that, RunPhase resumes each
    /// waiting coroutine whose wait is over: it runs end-of-frame waits when passed true and all
    /// other waits when passed false. A coroutine keeps a stack of enumerators, so a yielded
    /// IEnumerator runs inside it. When a coroutine finishes, any coroutine waiting on it resumes
    /// immediately. An exception ends only the coroutine that threw it and goes to
    /// Engine.ReportException.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    /// <summary>
    /// Step has no case for this type, so yielding it only waits one frame, like null, whereas
    /// Unity resumes the routine after the next FixedUpdate.
    /// </summary>
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_until = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_until < 0f) m_until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_until) return true;
                m_until = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitUntil(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return !m_pred(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_pred;
        public WaitWhile(Func<bool> predicate) { m_pred = predicate; }
        public override bool keepWaiting { get { return m_pred(); } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_root;
        internal string m_method;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal bool m_running;
        // what it waits for
        internal int m_kind;            // 0 next frame, 1 scaled seconds, 2 end of frame, 3 coroutine, 4 async operation
        internal int m_frame;
        internal float m_until;
        internal object m_target;
        internal Coroutine() { }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (owner.m_go != null && !owner.m_go.IsLiveActive)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_root = routine, m_method = method };
            c.m_stack.Push(routine);
            s_all.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_all.ToArray())
                if (ReferenceEquals(c.m_owner, owner) && !c.m_done && which(c))
                {
                    c.m_done = true;
                    s_all.Remove(c);
                }
        }

        internal static void Clear() { s_all.Clear(); }

        // Runs every waiting coroutine whose wait is over: the end-of-frame ones, or all the others.
        internal static void RunPhase(bool endOfFrame)
        {
            foreach (Coroutine c in s_all.ToArray())
            {
                if (c.m_done || c.m_running) continue;
                if ((c.m_kind == 2) != endOfFrame) continue;
                if (!Ready(c)) continue;
                Step(c);
            }
            s_all.RemoveAll(c => c.m_done);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_kind)
            {
                case 0: return Time.frameCount > c.m_frame;
                case 1: return Time.frameCount > c.m_frame && Time.time >= c.m_until;
                case 2: return Time.frameCount >= c.m_frame;
                case 3: return ((Coroutine)c.m_target).m_done;
                case 4: return ((AsyncOperation)c.m_target).isDone;
            }
            return true;
        }

        // Runs the coroutine to its next wait.
        static void Step(Coroutine c)
        {
            c.m_running = true;
            try
            {
                while (!c.m_done)
                {
                    if (c.m_stack.Count == 0) { c.m_done = true; break; }
                    IEnumerator top = c.m_stack.Peek();
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e)
                    {
                        c.m_done = true;
                        Engine.ReportException(e);
                        break;
                    }
                    if (c.m_done) break;
                    if (!more) { c.m_stack.Pop(); continue; }
                    object y = top.Current;
                    c.m_frame = Time.frameCount;
                    c.m_target = y;
                    if (y is Coroutine co)
                    {
                        if (co.m_done) continue;
                        c.m_kind = 3;
                    }
                    else if (y is WaitForSeconds ws) { c.m_kind = 1; c.m_until = Time.time + ws.m_Seconds; }
                    else if (y is WaitForEndOfFrame) c.m_kind = 2;
                    else if (y is AsyncOperation op)
                    {
                        if (op.isDone) { c.m_kind = 0; }
                        else c.m_kind = 4;
                    }
                    else if (y is IEnumerator nested) { c.m_stack.Push(nested); continue; }
                    else c.m_kind = 0;
                    break;
                }
            }
            finally
            {
                c.m_running = false;
            }
            if (!c.m_done) return;
            s_all.Remove(c);
            // Whoever waits for this coroutine goes on at once.
            foreach (Coroutine w in s_all.ToArray())
                if (!w.m_done && !w.m_running && w.m_kind == 3 && ReferenceEquals(w.m_target, c)) Step(w);
        }
    }
}
