// Stand-in for Unity's MonoBehaviour, its coroutines (Coroutine, YieldInstruction, WaitForSeconds,
// WaitForEndOfFrame, AsyncOperation) and Invoke: the messages are found by name and called by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var it = (IEnumerator)m.Invoke(this, Engine.Args(m, value == null ? new object[0] : new[] { value }));
            return Engine.StartRoutine(this, it, methodName);
        }
        public void StopCoroutine(string methodName)
        {
            foreach (var c in Engine.coroutines) if (c.owner == this && c.methodName == methodName) c.done = true;
        }
        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines) if (c.owner == this) c.done = true;
        }
        public void Invoke(string methodName, float time)
        {
            Engine.AddTimer(this, time, () => Engine.Call(this, methodName, new object[0]));
        }

        internal void Activate()
        {
            if (!awoken) { awoken = true; Engine.Call(this, "Awake", new object[0]); }
            if (enabled && !destroyed && gameObject.activeInHierarchy) Engine.Call(this, "OnEnable", new object[0]);
        }
        internal void Deactivate()
        {
            if (awoken && enabled) Engine.Call(this, "OnDisable", new object[0]);
            StopAllCoroutines();
        }
        internal void EnabledChanged(bool value)
        {
            if (!awoken || ReferenceEquals(gameObject, null) || !gameObject.activeInHierarchy) return;
            Engine.Call(this, value ? "OnEnable" : "OnDisable", new object[0]);
        }
        internal void Destroying()
        {
            if (awoken)
            {
                if (enabled && gameObject.activeInHierarchy) Engine.Call(this, "OnDisable", new object[0]);
                Engine.Call(this, "OnDestroy", new object[0]);
            }
            StopAllCoroutines();
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>A running coroutine: a stack of iterators (nested IEnumerators run first) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        int waitFrame;
        double waitUntil;

        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                wait = y;
                waitFrame = Engine.frameCount;
                if (y is WaitForSeconds w) waitUntil = Engine.time + w.seconds;
                return;
            }
        }

        internal bool Ready()
        {
            if (Engine.frameCount <= waitFrame) return false;
            if (wait is Coroutine c) return c.done;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is WWW www) return www.isDone;
            // WaitForEndOfFrame falls through to true here, so the coroutine resumes on a later
            // frame, unlike Unity, which resumes it at the end of the same frame it yielded in.
            return !(wait is WaitForSeconds) || Engine.time + 1e-6 >= waitUntil;
        }
    }
}
