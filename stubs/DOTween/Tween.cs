// Stand-in for DOTween's Tween, Tweener and Sequence: plain tweens that advance on Engine.Ticked.
// A tween takes its start value when it starts (after its delay), moves with its ease and loops, and when
// its time is up sets its end value and fires OnUpdate then OnComplete. Kill stops it silently
// (Kill(true) completes it first); tweens of a destroyed target stop. A Sequence runs its children and
// callbacks in time order (sequences themselves don't loop).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        /// <summary>
        /// The ease and overshoot defaults are fixed here, where DOTween takes them from
        /// DOTween.defaultEaseType and DOTween.defaultEaseOvershootOrAmplitude, whose own defaults
        /// are these same values.
        /// </summary>
        internal Ease ease = Ease.OutQuad;
        internal float overshoot = 1.70158f;
        internal bool isRelative, independent;
        internal bool active = true, playing = true, started, inSequence;
        internal float elapsed;
        internal TweenCallback onComplete, onUpdate;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Finish();
            active = false;
        }

        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        // Advances by dt seconds (delay first).
        internal void Step(float dt)
        {
            if (!active || !playing) return;
            if (TargetGone) { active = false; return; }
            elapsed += dt;
            if (elapsed < delay) return;
            float t = elapsed - delay;
            if (!started) { started = true; Startup(); }
            if (loops >= 0 && t >= duration * Math.Max(loops, 1)) { Finish(); return; }
            Goto(t);
            if (onUpdate != null) onUpdate();
        }

        // Sets the end value and fires the callbacks.
        internal void Finish()
        {
            if (!active) return;
            if (TargetGone) { active = false; return; }
            if (!started) { started = true; Startup(); }
            GotoEnd();
            active = false;
            if (onUpdate != null) onUpdate();
            if (onComplete != null) onComplete();
        }

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : delay + duration * Math.Max(loops, 1); }
        }

        internal virtual void Startup() { }
        internal abstract void Goto(float t);
        internal abstract void GotoEnd();
    }

    public class Tweener : Tween
    {
        internal Action setup;
        internal Action<float> apply;

        internal override void Startup()
        {
            if (setup != null) setup();
        }

        internal override void Goto(float t)
        {
            float p = 1f;
            if (duration > 0f)
            {
                int loop = (int)(t / duration);
                p = (t - loop * duration) / duration;
                // LoopType.Incremental is played like Restart here: each loop starts again from
                // the start value and the tween ends at the end value, whereas in DOTween each
                // Incremental loop goes on from where the last one ended.
                if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            }
            apply(EaseCurve.Evaluate(ease, p, overshoot));
        }

        internal override void GotoEnd()
        {
            float p = loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0f : 1f;
            apply(EaseCurve.Evaluate(ease, p, overshoot));
        }

        // A tween of a value read by getter and written by setter; relative adds the start value to the end.
        internal static Tweener To<T>(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            var tw = new Tweener { target = target, duration = duration };
            T start = default(T), end = endValue;
            tw.setup = () =>
            {
                start = getter();
                end = tw.isRelative ? add(start, endValue) : endValue;
            };
            tw.apply = p => setter(lerp(start, end, p));
            return tw;
        }
    }

    public sealed class Sequence : Tween
    {
        class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }

        readonly List<Item> items = new List<Item>();
        float last;

        internal Sequence() { }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            t.inSequence = true;
            Add(new Item { at = atPosition, tween = t });
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return InsertCallback(duration, callback);
        }

        public Sequence InsertCallback(float atPosition, TweenCallback callback)
        {
            Add(new Item { at = atPosition, callback = callback });
            duration = Math.Max(duration, atPosition);
            return this;
        }

        void Add(Item item)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > item.at) i--;
            items.Insert(i, item);
        }

        internal override void Goto(float t)
        {
            foreach (var item in items.ToArray())
            {
                if (item.done || t < item.at) continue;
                if (item.callback != null)
                {
                    item.done = true;
                    item.callback();
                    continue;
                }
                item.tween.Step(t - Math.Max(last, item.at));
                item.done = !item.tween.active;
            }
            last = t;
        }

        internal override void GotoEnd()
        {
            foreach (var item in items.ToArray())
            {
                if (item.done) continue;
                item.done = true;
                if (item.callback != null) item.callback();
                else item.tween.Finish();
            }
            last = duration;
        }
    }

    // Keeps the running tweens and steps them each frame; Engine.Reset drops them.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.Ticked += Update;
                Engine.Resetting += tweens.Clear;
            }
            tweens.Add(t);
        }

        static void Update(float deltaTime)
        {
            // Ticked gives the scaled delta; independent tweens (DelayedCall) take the unscaled one.
            foreach (var t in tweens.ToArray())
            {
                if (t.active && !t.inSequence) t.Step(t.independent ? Time.unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => !t.active || t.inSequence);
        }

        internal static int Kill(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.inSequence || !ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }
    }
}
