// Stand-in for Unity's coroutines (UnityEngine): YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction,
// AsyncOperation, and the scheduler that resumes each running routine once a frame, after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Routine routine;
        internal Coroutine(Routine r) { routine = r; }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Waits while keepWaiting is true (WWW derives from it).
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    // A scene load started by Application.LoadLevelAdditiveAsync: done once the scene is built.
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public bool isDone { get { return done; } }
    }

    internal sealed class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;       // what it waits for: null (a frame), WaitForSeconds, Coroutine, AsyncOperation, CustomYieldInstruction
        internal int frame;         // the frame it yielded in
        internal double until;      // for WaitForSeconds
        internal bool done;
        internal Coroutine handle;
    }

    internal static class Scheduler
    {
        internal static readonly List<Routine> running = new List<Routine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = new Routine { owner = owner, root = e };
            r.handle = new Coroutine(r);
            r.stack.Push(e);
            running.Add(r);
            Advance(r);
            return r.handle;
        }

        // Runs the routine up to its next wait.
        static void Advance(Routine r)
        {
            while (!r.done)
            {
                IEnumerator top = r.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Finish(r); return; }
                if (r.done) return;   // stopped from inside
                if (!moved)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0) { Finish(r); return; }
                    continue;
                }
                object y = top.Current;
                r.frame = Time.frameCount;
                if (y is CustomYieldInstruction c) { r.wait = c; return; }   // a later frame at the earliest, as in Unity
                if (y is IEnumerator sub) { r.stack.Push(sub); continue; }
                if (y is Coroutine co) { if (co.routine.done) continue; r.wait = co; return; }
                if (y is AsyncOperation op) { if (op.isDone) continue; r.wait = op; return; }
                if (y is WaitForSeconds w) { r.wait = w; r.until = Time.now + w.seconds; return; }
                r.wait = null;
                return;
            }
        }

        static void Finish(Routine r)
        {
            Kill(r);
            // Routines waiting for this one go on at once.
            foreach (Routine w in running.ToArray())
                if (!w.done && w.wait is Coroutine co && co.routine == r) Advance(w);
        }

        static void Kill(Routine r) { r.done = true; running.Remove(r); }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case null: return Time.frameCount > r.frame;
                case WaitForSeconds _: return Time.frameCount > r.frame && Time.now >= r.until - 1e-6;
                case Coroutine co: return co.routine.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction c: return Time.frameCount > r.frame && !c.keepWaiting;
            }
            return true;
        }

        // Once a frame, after Update: every routine whose wait is over goes on.
        internal static void Tick()
        {
            foreach (Routine r in running.ToArray())
                if (!r.done && Ready(r)) Advance(r);
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator e)
        {
            Routine r = running.Find(x => x.owner == (object)owner && x.root == e);
            if (r != null) Kill(r);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine c) { if (!c.routine.done) Kill(c.routine); }
        internal static void StopAll(MonoBehaviour owner) { foreach (Routine r in running.FindAll(x => x.owner == (object)owner)) Kill(r); }
        internal static void Clear() { running.Clear(); }
    }
}
