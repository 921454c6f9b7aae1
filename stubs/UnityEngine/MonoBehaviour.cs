// Stands in for the engine's MonoBehaviour with its coroutines and yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> routines = new List<Coroutine>();
        internal bool awoken, started, live;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            routines.Add(co);
            co.Advance();
            return co;
        }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, EngineLoop.AnyInstance);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopAllCoroutines() { foreach (var co in routines.ToArray()) co.Stop(); }

        /// <summary>
        /// The delayed call runs as one of this behaviour's coroutines, so StopAllCoroutines
        /// cancels it here, unlike Unity, where Invoke is not a coroutine and only CancelInvoke
        /// stops it.
        /// </summary>
        public void Invoke(string methodName, float time) => StartCoroutine(DelayedCall(methodName, time));
        IEnumerator DelayedCall(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            GetType().GetMethod(methodName, EngineLoop.AnyInstance).Invoke(this, null);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal bool done, atEndOfFrame;
        float waitUntil = -1;
        int frame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Add(routine); }

        Coroutine waiter;
        internal void Stop()
        {
            if (done) return;
            done = true;
            owner.routines.Remove(this);
            if (waiter != null && waiter.waitFor == this && !waiter.done) waiter.Advance();
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (atEndOfFrame) return endOfFrame;
            if (endOfFrame || frame >= Time.frameCount) return false;
            if (waitFor != null && !waitFor.done) return false;
            return waitUntil < 0 || Time.time >= waitUntil;
        }

        internal void Advance()
        {
            waitFor = null; waitUntil = -1; atEndOfFrame = false; frame = Time.frameCount;
            while (!done)
            {
                var top = stack[stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Stop(); EngineLoop.Report(e); return; }
                if (done) return;
                if (!more)
                {
                    stack.RemoveAt(stack.Count - 1);
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                switch (top.Current)
                {
                    case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
                    case WaitForEndOfFrame _: atEndOfFrame = true; return;
                    case Coroutine c: if (c.done) continue; waitFor = c; c.waiter = this; return;
                    case IEnumerator e: stack.Add(e); continue;
                    default: return;
                }
            }
        }
    }
}
