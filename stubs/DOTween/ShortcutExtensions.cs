// Stand-in for DOTween's shortcut extensions (Transform, RectTransform, UI Graphic/Image, SpriteRenderer,
// Material) that the game calls. Plain: each is a Tweener of one property, see Tween.cs.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    static class Lerps
    {
        internal static float F(float a, float b, float p) { return a + (b - a) * p; }
        internal static float Add(float a, float b) { return a + b; }
        internal static Vector2 V2(Vector2 a, Vector2 b, float p) { return new Vector2(F(a.x, b.x, p), F(a.y, b.y, p)); }
        internal static Vector2 Add(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        internal static Vector3 V3(Vector3 a, Vector3 b, float p) { return new Vector3(F(a.x, b.x, p), F(a.y, b.y, p), F(a.z, b.z, p)); }
        internal static Vector3 Add(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        internal static Color C(Color a, Color b, float p) { return new Color(F(a.r, b.r, p), F(a.g, b.g, p), F(a.b, b.b, p), F(a.a, b.a, p)); }
        internal static Color Add(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
        internal static float DeltaAngle(float a, float b) { return ((b - a) % 360f + 540f) % 360f - 180f; }
        internal static float Snap(float v, bool snapping) { return snapping ? (float)Math.Round(v) : v; }
        internal static Vector2 Snap(Vector2 v, bool snapping) { return snapping ? new Vector2(Snap(v.x, true), Snap(v.y, true)) : v; }
        internal static Vector3 Snap(Vector3 v, bool snapping) { return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v; }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return Tweener.To(target, get, set, end, duration, F, Add);
        }
        internal static Tweener Vec2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return Tweener.To(target, get, set, end, duration, V2, Add);
        }
        internal static Tweener Vec3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return Tweener.To(target, get, set, end, duration, V3, Add);
        }
        internal static Tweener Col(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return Tweener.To(target, get, set, end, duration, C, Add);
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            return Lerps.Col(target, () => target.GetColor(property), v => target.SetColor(property, v), endValue, duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Lerps.Vec3(target, () => target.position, v => target.position = Lerps.Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Lerps.Float(target, () => target.position.x, v => { var p = target.position; p.x = Lerps.Snap(v, snapping); target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Lerps.Float(target, () => target.position.y, v => { var p = target.position; p.y = Lerps.Snap(v, snapping); target.position = p; }, endValue, duration);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Lerps.Float(target, () => target.position.z, v => { var p = target.position; p.z = Lerps.Snap(v, snapping); target.position = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Lerps.Vec3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.localScale.x, v => { var s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.localScale.y, v => { var s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.localScale.z, v => { var s = target.localScale; s.z = v; target.localScale = s; }, endValue, duration);
        }

        // Turns each axis the short way round.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // This stub takes no RotateMode argument and always acts like DOTween's default fast
            // mode. Unless the tween is relative, an axis never turns more than 180 degrees, so
            // full spins past 360 that DOTween's other modes allow cannot be made here.
            var tw = new Tweener { target = target, duration = duration };
            Vector3 start = default(Vector3), end = endValue;
            tw.setup = () =>
            {
                start = target.eulerAngles;
                end = tw.isRelative ? Lerps.Add(start, endValue) : new Vector3(
                    start.x + Lerps.DeltaAngle(start.x, endValue.x),
                    start.y + Lerps.DeltaAngle(start.y, endValue.y),
                    start.z + Lerps.DeltaAngle(start.z, endValue.z));
            };
            tw.apply = p => target.eulerAngles = Lerps.V3(start, end, p);
            return tw;
        }

        // Moves straight to endValue while hopping numJumps arcs of height jumpPower.
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var tw = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            Vector3 start = default(Vector3);
            numJumps = Math.Max(numJumps, 1);
            tw.setup = () => start = target.position;
            tw.apply = p =>
            {
                var pos = Lerps.V3(start, endValue, p);
                float hop = p * numJumps - (float)Math.Floor(p * numJumps);
                // Each hop here is one parabola, 4·h·(1−h), peaking at jumpPower halfway through
                // the hop while the straight move stays linear. DOTween's own DOJump builds the
                // height from OutQuad yoyo loops and eases the whole sequence with its default
                // ease, so the arcs and pacing differ.
                if (p < 1f) pos.y += jumpPower * 4f * hop * (1f - hop);
                target.position = Lerps.Snap(pos, snapping);
            };
            return DOTween.Sequence().Append(tw).SetTarget(target);
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Lerps.Vec2(target, () => target.anchoredPosition, v => target.anchoredPosition = Lerps.Snap(v, snapping), endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Lerps.Float(target, () => target.anchoredPosition.x, v => { var a = target.anchoredPosition; a.x = Lerps.Snap(v, snapping); target.anchoredPosition = a; }, endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return Lerps.Float(target, () => target.anchoredPosition.y, v => { var a = target.anchoredPosition; a.y = Lerps.Snap(v, snapping); target.anchoredPosition = a; }, endValue, duration);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Lerps.Vec2(target, () => target.sizeDelta, v => target.sizeDelta = Lerps.Snap(v, snapping), endValue, duration);
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Lerps.Float(target, () => target.color.a, v => { var c = target.color; c.a = v; target.color = c; }, endValue, duration);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Lerps.Col(target, () => target.color, v => target.color = v, endValue, duration);
        }
    }
}
