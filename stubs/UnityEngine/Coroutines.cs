// Stand-in for Unity's coroutine types: Coroutine, YieldInstruction, WaitForSeconds(Realtime), WaitUntil,
// CustomYieldInstruction, AsyncOperation. Engine.Step advances them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double resumeAt;
        internal int lastFrame = -1;
        internal bool done;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double until = -1;
        readonly float waitTime;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeD + waitTime;
                if (Time.realtimeD + 1e-5 < until) return true;
                until = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal float progressValue;
        internal bool doneFlag;
        /// <summary>
        /// Unity's AsyncOperation has a public progress value and a completed event. This stub
        /// offers neither, so no code here subscribes to completedHandlers, and Finish only sets
        /// progress and the done flag.
        /// </summary>
        Action<AsyncOperation> completedHandlers;

        public virtual bool isDone { get { return doneFlag; } }
        public bool allowSceneActivation { get; set; } = true;


        internal void Finish()
        {
            progressValue = 1f;
            doneFlag = true;
            completedHandlers?.Invoke(this);
        }
    }
}
