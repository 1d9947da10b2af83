// Stand-in for the Unity engine's MonoBehaviour: coroutines and Invoke. The engine's frame loop
// (Engine.cs) calls the message methods and resumes the coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        [NonSerialized] internal readonly List<Invocation> m_invokes = new List<Invocation>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine, owner = this };
            if (routine == null) { Debug.LogError("Coroutine couldn't be started: the routine is null"); c.done = true; return c; }
            m_coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in m_coroutines.ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_invokes.Add(new Invocation { method = methodName, due = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { m_invokes.Clear(); }

        /// <summary>Runs the due Invoke calls and resumes the coroutines whose wait is over.</summary>
        internal void Tick()
        {
            foreach (Invocation inv in m_invokes.ToArray())
            {
                if (Time.time < inv.due || !m_invokes.Contains(inv)) continue;
                if (inv.repeat > 0f) inv.due += inv.repeat; else m_invokes.Remove(inv);
                MethodInfo m = Engine.Message(GetType(), inv.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + inv.method + " couldn't be called.");
                else Engine.Call(this, m);
            }
            foreach (Coroutine c in m_coroutines.ToArray())
                if (!c.done && c.lastStep != Time.frameCount && c.Ready()) c.Step();
            m_coroutines.RemoveAll(c => c.done);
        }

        internal class Invocation { public string method; public float due, repeat; }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A yielded AsyncOperation resumes the coroutine on the next frame, as null does, because
    /// Ready has nothing to test on it; Unity waits until the operation is done.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    /// <summary>A running coroutine; a coroutine that yields it waits until it ends.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal bool done;
        internal int lastStep = -1;
        object m_wait;
        float m_resumeAt;

        internal bool Ready()
        {
            if (m_wait is WWW) return ((WWW)m_wait).isDone;
            if (m_wait is Coroutine) return ((Coroutine)m_wait).done;
            if (m_wait is WaitForSeconds) return Time.time >= m_resumeAt;
            return true;
        }

        internal void Stop() { done = true; }

        internal void Step()
        {
            lastStep = Time.frameCount;
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); more = false; }
            if (!more) { done = true; return; }
            m_wait = routine.Current;
            if (m_wait is WaitForSeconds) m_resumeAt = Time.time + ((WaitForSeconds)m_wait).seconds;
        }
    }
}
