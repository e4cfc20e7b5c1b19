// Stand-in for DOTween Pro's DOTweenAnimation and DOTweenPath components. Plain: the inspector settings
// are public fields; Start (or the first DOPlay) makes the tween, playing if autoPlay, DOPlay/DOPause/DOKill act on it.
// DOTweenAnimation moves, rotates or scales its transform; DOTweenPath runs straight lines through wps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Each component turns its public settings into at most one tween, gated by the created flag:
    /// the subclass's MakeTween builds it, then delay, ease, loops, relativity and play state are
    /// copied onto it. A path's points and length come from the tween's setup, using the position
    /// at that moment. Apply then walks the segments by distance to place the transform.
    /// </summary>
    public enum DOTweenAnimationType { None, Move, LocalMove, Rotate, LocalRotate, Scale }

    public abstract class ABSAnimationComponent : MonoBehaviour
    {
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool autoPlay = true;
        public Tween tween;

        bool created;

        // Unity makes the tween in Awake; here the fields are set after AddComponent, so it is made
        // at Start or at the first DOPlay, whichever comes first.
        protected void Start()
        {
            Create(autoPlay);
        }

        void Create(bool play)
        {
            if (created) return;
            created = true;
            tween = MakeTween();
            if (tween == null) return;
            tween.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType);
            tween.isRelative = isRelative;
            tween.playing = play;
        }

        internal abstract Tween MakeTween();

        // Makes the tween again, also after a DOKill.
        public void CreateTween()
        {
            created = false;
            Create(autoPlay);
        }

        public void DOPlay()
        {
            Create(true);
            if (tween != null) tween.playing = true;
        }

        public void DOPause()
        {
            if (tween != null) tween.playing = false;
        }

        public void DOKill()
        {
            created = true;
            if (tween != null) tween.Kill();
            tween = null;
        }
    }

    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType;
        public Vector3 endValueV3;

        internal override Tween MakeTween()
        {
            var t = transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move: return t.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove:
                    return Lerps.Vec3(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration);
                case DOTweenAnimationType.Rotate: return t.DORotate(endValueV3, duration);
                case DOTweenAnimationType.LocalRotate:
                    return Lerps.Vec3(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValueV3, duration);
                case DOTweenAnimationType.Scale: return t.DOScale(endValueV3, duration);
                default: return null;
            }
        }
    }

    public class DOTweenPath : ABSAnimationComponent
    {
        public List<Vector3> wps = new List<Vector3>();

        internal override Tween MakeTween()
        {
            var t = transform;
            var tw = new Tweener { target = t, duration = duration };
            var points = new List<Vector3>();
            float length = 0f;
            tw.setup = () =>
            {
                points.Add(t.position);
                foreach (var w in wps) points.Add(tw.isRelative ? Lerps.Add(t.position, w) : w);
                for (int i = 1; i < points.Count; i++) length += Dist(points[i - 1], points[i]);
            };
            tw.apply = p =>
            {
                float d = p * length;
                for (int i = 1; i < points.Count; i++)
                {
                    float seg = Dist(points[i - 1], points[i]);
                    if (d <= seg || i == points.Count - 1)
                    {
                        t.position = Lerps.V3(points[i - 1], points[i], seg > 0f ? Math.Min(d / seg, 1f) : 1f);
                        return;
                    }
                    d -= seg;
                }
            };
            return tw;
        }

        static float Dist(Vector3 a, Vector3 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        }
    }
}
