// Stand-in for Unity's coroutine scheduler: Coroutine handles, nested IEnumerators, yield
// instructions (WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction...) and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Headless;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour _owner;
        internal IEnumerator _routine;
        internal string _methodName;
        internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal bool _done;
        internal int _resumeFrame;
        internal float _resumeTime = -1f;
        internal bool _endOfFrame;
        internal Coroutine _waitFor;
        internal readonly List<Coroutine> _waiters = new List<Coroutine>();

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current { get { return null; } }

        public bool MoveNext() { return keepWaiting; }

        public virtual void Reset() { }
    }

    public sealed class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private readonly float _until;

        public WaitForSecondsRealtime(float time)
        {
            _until = Time.realtimeSinceStartup + time;
        }

        public override bool keepWaiting { get { return Time.realtimeSinceStartup < _until; } }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting { get { return !_predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitWhile(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting { get { return _predicate(); } }
    }

    internal static class Coroutines
    {
        private sealed class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public float Repeat;
        }

        private static readonly List<Coroutine> _running = new List<Coroutine>();
        private static readonly List<Timer> _timers = new List<Timer>();

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c._owner = owner;
            c._routine = routine;
            c._methodName = methodName;
            c._stack.Push(routine);
            _running.Add(c);
            Step(c);
            return c;
        }

        // Runs the coroutine until it yields something that waits.
        private static void Step(Coroutine c)
        {
            c._resumeTime = -1f;
            c._endOfFrame = false;
            c._waitFor = null;
            while (!c._done)
            {
                if (c._stack.Count == 0)
                {
                    Finish(c);
                    return;
                }
                IEnumerator top = c._stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.ReportException(e, "coroutine " + (c._owner == null ? "" : c._owner.GetType().Name + ".") + (c._methodName ?? c._routine.GetType().Name));
                    Finish(c);
                    return;
                }
                if (c._done) { return; }
                if (!moved)
                {
                    c._stack.Pop();
                    continue;
                }
                object current = top.Current;
                if (current is WaitForSeconds)
                {
                    c._resumeTime = Time.time + ((WaitForSeconds)current)._seconds;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    c._endOfFrame = true;
                    return;
                }
                Coroutine other = current as Coroutine;
                if (other != null)
                {
                    if (other._done || other == c) { continue; }
                    c._waitFor = other;
                    other._waiters.Add(c);
                    return;
                }
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    c._stack.Push(nested);
                    continue;
                }
                // Everything not matched above resumes on the next frame: null, WaitForFixedUpdate
                // and any other object. So WaitForFixedUpdate waits only one frame here. Unity
                // resumes it after the next physics step.
                c._resumeFrame = Time.frameCount + 1;
                return;
            }
        }

        private static void Finish(Coroutine c)
        {
            if (c._done) { return; }
            c._done = true;
            c._stack.Clear();
            _running.Remove(c);
            Coroutine[] waiters = c._waiters.ToArray();
            c._waiters.Clear();
            foreach (Coroutine waiter in waiters)
            {
                if (!waiter._done && waiter._waitFor == c) { Step(waiter); }
            }
        }

        public static void RunFrame()
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (c._done || c._endOfFrame || c._waitFor != null) { continue; }
                if (c._resumeTime >= 0f)
                {
                    if (Time.time >= c._resumeTime - 0.00001f) { Step(c); }
                }
                else if (Time.frameCount >= c._resumeFrame)
                {
                    Step(c);
                }
            }
        }

        public static void RunEndOfFrame()
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (!c._done && c._endOfFrame) { Step(c); }
            }
        }

        public static void Stop(Coroutine c)
        {
            Finish(c);
        }

        public static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (c._owner == owner && c._routine == routine) { Finish(c); }
            }
        }

        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (c._owner == owner && c._methodName == methodName) { Finish(c); }
            }
        }

        public static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in _running.ToArray())
            {
                if (ReferenceEquals(c._owner, owner)) { Finish(c); }
            }
        }

        public static void Invoke(MonoBehaviour owner, string methodName, float time, float repeat)
        {
            _timers.Add(new Timer { Owner = owner, Method = methodName, Time = UnityEngine.Time.time + time, Repeat = repeat });
        }

        public static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            _timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (methodName == null || t.Method == methodName));
        }

        public static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return _timers.Exists(t => ReferenceEquals(t.Owner, owner) && (methodName == null || t.Method == methodName));
        }

        public static void RunInvokes()
        {
            foreach (Timer timer in _timers.ToArray())
            {
                if (timer.Owner._destroyed)
                {
                    _timers.Remove(timer);
                    continue;
                }
                if (UnityEngine.Time.time < timer.Time - 0.00001f || !Engine.IsRunning(timer.Owner)) { continue; }
                if (timer.Repeat > 0f) { timer.Time += timer.Repeat; }
                else { _timers.Remove(timer); }
                Engine.Call(timer.Owner, timer.Method);
            }
        }

        public static void Clear()
        {
            foreach (Coroutine c in _running.ToArray())
            {
                c._done = true;
            }
            _running.Clear();
            _timers.Clear();
        }
    }
}
