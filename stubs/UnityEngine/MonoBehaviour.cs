// Stand-in for the Unity engine (UnityEngine): MonoBehaviour with coroutines and Invoke timers,
// stepped by the frame loop in Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal object waitingOn;
        internal float resumeTime;
        internal int resumeFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }

        bool Ready()
        {
            switch (waitingOn)
            {
                case null: return Time.frameCount >= resumeFrame;
                case WaitForSeconds _: return Time.time >= resumeTime;
                case WWW w: return w.isDone;
                // A yielded Coroutine lands here and resumes on the next frame whether or not it
                // has ended, unlike Unity, which waits until that coroutine finishes.
                default: return Time.frameCount >= resumeFrame;
            }
        }

        /// <summary>Runs the routine until it waits or ends.</summary>
        internal void Step()
        {
            while (!done && Ready())
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    waitingOn = null;
                    resumeFrame = 0;
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested)
                {
                    stack.Push(nested);
                    waitingOn = null;
                    resumeFrame = 0;
                    continue;
                }
                waitingOn = y;
                resumeFrame = Time.frameCount + 1;
                if (y is WaitForSeconds w) resumeTime = Time.time + w.seconds;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<Engine.Timer> timers = new List<Engine.Timer>();

        public Coroutine StartCoroutine(IEnumerator routine) { return StartRoutine(routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartRoutine((IEnumerator)Engine.FindMethod(GetType(), methodName).Invoke(this, null), methodName);
        }

        Coroutine StartRoutine(IEnumerator routine, string methodName)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            coroutines.Add(c);
            Engine.Run(() => c.Step(), this);
            return c;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines) if (c.methodName == methodName) c.done = true;
            coroutines.RemoveAll(c => c.done);
        }
        public void StopAllCoroutines() { foreach (Coroutine c in coroutines) c.done = true; coroutines.Clear(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            timers.Add(new Engine.Timer { methodName = methodName, due = Time.time + time, repeatRate = repeatRate });
        }

        public void CancelInvoke(string methodName) { timers.RemoveAll(t => t.methodName == methodName); }
    }
}
