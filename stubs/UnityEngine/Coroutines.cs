// Stand-in for the Unity engine: coroutines (Coroutine, yield instructions) run by EngineLoop over virtual time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine; yielding it waits for it to end.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, Realtime, EndOfFrame, Custom, Coroutine, Async }

        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal string m_methodName;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal bool m_done;
        internal Wait m_wait;
        internal double m_until;
        internal int m_frame;          // frame in which it yielded (or, for EndOfFrame, the frame whose end it waits for)
        internal object m_waitFor;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>Yield one: the coroutine resumes once keepWaiting is false (checked each frame after Update).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    /// <summary>
    /// Unity takes the wait time in a constructor, but this stub has only the parameterless one, so
    /// waitTime must be set before yielding. Left at zero, the deadline is already met when the
    /// yield is made, and the coroutine goes on in the next frame's pass.
    /// </summary>
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float m_waitUntil = -1f;

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (m_waitUntil < 0f) m_waitUntil = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < m_waitUntil - 1e-5f) return true;
                m_waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    /// <summary>The coroutine scheduler (used by MonoBehaviour and EngineLoop).</summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static void LogInactive(MonoBehaviour owner) =>
            Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");

        /// <summary>Runs the first step at once (as Unity does), then leaves the rest to EngineLoop.</summary>
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (owner.m_destroyed || owner.m_gameObject is null || !owner.m_gameObject.activeInHierarchy)
            {
                LogInactive(owner);
                return null;
            }
            var co = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
            co.m_stack.Push(routine);
            s_all.Add(co);
            Step(co);
            return co;
        }

        internal static void Finish(Coroutine co)
        {
            co.m_done = true;
            co.m_stack.Clear();
            co.m_waitFor = null;
        }

        internal static void Stop(Coroutine co)
        {
            if (co != null) Finish(co);
        }

        internal static void StopByRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_all.ToArray())
                if (!co.m_done && ReferenceEquals(co.m_owner, owner) && ReferenceEquals(co.m_routine, routine))
                    Finish(co);
        }

        internal static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in s_all.ToArray())
                if (!co.m_done && ReferenceEquals(co.m_owner, owner) && co.m_methodName == name)
                    Finish(co);
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_all.ToArray())
                if (!co.m_done && ReferenceEquals(co.m_owner, owner))
                    Finish(co);
        }

        private static int FrameOfNow => Time.frameCount;

        /// <summary>Advances the coroutine until it yields something that waits, or ends.</summary>
        internal static void Step(Coroutine co)
        {
            bool childJustPushed = false;
            while (!co.m_done)
            {
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    return;
                }
                if (co.m_done) return;

                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0)
                    {
                        Finish(co);
                        ResumeWaiters(co);
                        return;
                    }
                    if (childJustPushed)
                    {
                        // A nested routine that ended without ever waiting: the parent goes on next frame.
                        WaitNextFrame(co);
                        return;
                    }
                    continue;
                }

                childJustPushed = false;
                object y = top.Current;
                co.m_frame = FrameOfNow;
                co.m_waitFor = y;
                switch (y)
                {
                    case null:
                        co.m_wait = Coroutine.Wait.NextFrame;
                        return;
                    case WaitForSeconds w:
                        co.m_wait = Coroutine.Wait.Seconds;
                        co.m_until = Time.s_time + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _:
                        co.m_wait = Coroutine.Wait.EndOfFrame;
                        co.m_frame = EngineLoop.s_inFrame && !EngineLoop.s_inEndOfFrame ? FrameOfNow : FrameOfNow + 1;
                        return;
                    case Coroutine c:
                        co.m_wait = Coroutine.Wait.Coroutine;
                        return;
                    case AsyncOperation _:
                        co.m_wait = Coroutine.Wait.Async;
                        return;
                    case CustomYieldInstruction cy:
                        co.m_wait = Coroutine.Wait.Custom;
                        if (cy is WaitForSecondsRealtime) { bool _ = cy.keepWaiting; }
                        return;
                    case IEnumerator nested:
                        co.m_stack.Push(nested);
                        childJustPushed = true;
                        continue;
                    default:
                        co.m_wait = Coroutine.Wait.NextFrame;
                        return;
                }
            }
        }

        /// <summary>Coroutines that yielded this one go on at once when it ends (in a later frame than their yield).</summary>
        private static void ResumeWaiters(Coroutine finished)
        {
            foreach (Coroutine co in s_all.ToArray())
                if (!co.m_done && co.m_wait == Coroutine.Wait.Coroutine && ReferenceEquals(co.m_waitFor, finished) &&
                    co.m_frame < FrameOfNow && OwnerAlive(co))
                    Step(co);
        }

        private static void WaitNextFrame(Coroutine co)
        {
            co.m_wait = Coroutine.Wait.NextFrame;
            co.m_waitFor = null;
            co.m_frame = FrameOfNow;
        }

        private static bool OwnerAlive(Coroutine co) =>
            !co.m_owner.m_destroyed && !(co.m_owner.m_gameObject is null) && !co.m_owner.m_gameObject.m_destroyed && co.m_owner.m_gameObject.activeInHierarchy;

        private static bool Ready(Coroutine co)
        {
            if (co.m_frame >= FrameOfNow) return false;
            switch (co.m_wait)
            {
                case Coroutine.Wait.NextFrame:
                    return true;
                case Coroutine.Wait.Seconds:
                    return Time.s_time >= co.m_until - 1e-5;
                case Coroutine.Wait.Coroutine:
                    return ((Coroutine)co.m_waitFor).m_done;
                case Coroutine.Wait.Async:
                    return ((AsyncOperation)co.m_waitFor).isDone;
                case Coroutine.Wait.Custom:
                    return !((CustomYieldInstruction)co.m_waitFor).keepWaiting;
                default:
                    return false;
            }
        }

        /// <summary>The coroutine pass after Update: every coroutine whose wait is over takes a step.</summary>
        internal static void RunPass()
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (co.m_done) continue;
                if (!OwnerAlive(co)) { Finish(co); continue; }
                if (co.m_wait == Coroutine.Wait.EndOfFrame) continue;
                bool ready;
                try
                {
                    ready = Ready(co);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish(co);
                    continue;
                }
                if (ready) Step(co);
            }
            s_all.RemoveAll(c => c.m_done);
        }

        /// <summary>The end-of-frame pass: coroutines that yielded WaitForEndOfFrame for this frame go on.</summary>
        internal static void RunEndOfFrame()
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (co.m_done || co.m_wait != Coroutine.Wait.EndOfFrame || co.m_frame > FrameOfNow) continue;
                if (!OwnerAlive(co)) { Finish(co); continue; }
                Step(co);
            }
            s_all.RemoveAll(c => c.m_done);
        }
    }
}
