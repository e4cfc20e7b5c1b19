// Stand-in for the Task that the Firebase SDK's lookups return (GetValueAsync, CheckAndFixDependenciesAsync),
// written from the game's calls: the result is there at once, and ContinueWith runs the continuation on the
// engine's one thread at the next frame step, as an answer that comes back later. Plain: never faulted or canceled; a
// continuation left over from before Engine.Reset is dropped.
using System;
using UnityEngine;

namespace Firebase
{
    public class DoneTask<T>
    {
        public DoneTask(T result) { Result = result; }

        public T Result { get; private set; }
        public bool IsCompleted { get { return true; } }
        public bool IsFaulted { get { return false; } }
        public bool IsCanceled { get { return false; } }

        public DoneTask<T> ContinueWith(Action<DoneTask<T>> continuation)
        {
            int frame = Time.frameCount;
            Action<float> once = null;
            once = delta =>
            {
                if (Time.frameCount == frame) return;
                Engine.Ticked -= once;
                if (Time.frameCount < frame) return;
                try { continuation(this); }
                catch (Exception e) { Debug.LogException(e); }
            };
            Engine.Ticked += once;
            return this;
        }
    }
}
