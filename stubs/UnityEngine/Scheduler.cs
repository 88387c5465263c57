// Stand-in for the Unity engine (UnityEngine): the coroutine and Invoke scheduler the frame runner drives.
// Written from the callers in src/, not from Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class Scheduler
    {
        internal enum Phase { Update, EndOfFrame, Fixed }

        sealed class InvokeEntry { public MonoBehaviour owner; public string name; public float time; public float repeat; public bool dead; }

        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        static long s_tick;

        internal static void Clear() { s_coroutines.Clear(); s_invokes.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started: the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            s_coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            while (true)
            {
                bool more;
                try { more = co.m_routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (co.m_done) return;
                if (!more) { Finish(co); return; }
                object y = co.m_routine.Current;
                co.m_waitTick = s_tick;
                co.m_waitFrame = Time.frameCount;
                Coroutine child = y as Coroutine;
                if (child == null && y is IEnumerator && !(y is CustomYieldInstruction))
                {
                    child = Start(co.m_owner, (IEnumerator)y, null);
                    if (child == null) { co.m_wait = null; return; }
                }
                if (child != null)
                {
                    if (child.m_done) continue;
                    child.m_parent = co;
                    co.m_wait = child;
                    return;
                }
                WaitForSeconds ws = y as WaitForSeconds;
                if (ws != null) co.m_resumeTime = Time.time + ws.m_seconds;
                co.m_wait = y;
                return;
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            Coroutine parent = co.m_parent;
            if (parent != null && !parent.m_done && parent.m_wait == co && parent.m_owner != null)
            {
                parent.m_wait = null;
                Step(parent);
            }
        }

        static bool Ready(Coroutine co, Phase phase, long passTick)
        {
            object w = co.m_wait;
            if (w is WaitForEndOfFrame) return phase == Phase.EndOfFrame && co.m_waitTick < passTick;
            if (w is WaitForFixedUpdate) return phase == Phase.Fixed && co.m_waitTick < passTick;
            if (phase != Phase.Update) return false;
            Coroutine c = w as Coroutine;
            if (c != null) return c.m_done;
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (co.m_waitFrame >= Time.frameCount) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_resumeTime;
            if (w is CustomYieldInstruction) return !((CustomYieldInstruction)w).keepWaiting;
            return true;
        }

        internal static void Run(Phase phase)
        {
            long passTick = ++s_tick;
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done) continue;
                // Run ends a coroutine here only when its owner compares equal to null, while
                // Unity also stops all of an object's coroutines when that object is deactivated.
                if (co.m_owner == null) { co.m_done = true; continue; }
                if (!Ready(co, phase, passTick)) continue;
                co.m_wait = null;
                Step(co);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine, Coroutine handle, string methodName)
        {
            foreach (Coroutine co in s_coroutines)
            {
                if (co.m_done || !ReferenceEquals(co.m_owner, owner)) continue;
                if ((routine != null && co.m_routine == routine) || (handle != null && co == handle) || (methodName != null && co.m_methodName == methodName))
                    co.m_done = true;
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
                if (ReferenceEquals(co.m_owner, owner)) co.m_done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string name, float delay, float repeat = 0f)
        {
            s_invokes.Add(new InvokeEntry { owner = owner, name = name, time = Time.time + delay, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            foreach (InvokeEntry e in s_invokes)
                if (ReferenceEquals(e.owner, owner) && (name == null || e.name == name)) e.dead = true;
        }

        internal static void RunInvokes()
        {
            foreach (InvokeEntry e in s_invokes.ToArray())
            {
                if (e.dead) continue;
                if (e.owner == null) { e.dead = true; continue; }
                if (Time.time < e.time) continue;
                // A repeat of zero or less makes a single call here, while Unity's InvokeRepeating
                // does not accept a repeat rate that small.
                if (e.repeat > 0f) e.time += e.repeat; else e.dead = true;
                EngineStandIn.Call(e.owner, e.name, null, false);
            }
            s_invokes.RemoveAll(e => e.dead);
        }
    }
}
