// Stand-in for DOTween's Ease: the usual curves (sine, power 2-5, back) as plain functions; others run linear.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// This stub's Ease has only these values. DOTween's own enum also holds expo, circ, elastic,
    /// bounce and flash eases, so code that uses those would not compile here.
    /// </summary>
    public enum Ease
    {
        Unset, Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InBack, OutBack, InOutBack
    }

    static class EaseCurve
    {
        internal static float Evaluate(Ease ease, float p, float s)
        {
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * p) - 1) / 2);
                case Ease.InQuad: return In(p, 2);
                case Ease.OutQuad: case Ease.Unset: return Out(p, 2);
                case Ease.InOutQuad: return InOut(p, 2);
                case Ease.InCubic: return In(p, 3);
                case Ease.OutCubic: return Out(p, 3);
                case Ease.InOutCubic: return InOut(p, 3);
                case Ease.InQuart: return In(p, 4);
                case Ease.OutQuart: return Out(p, 4);
                case Ease.InOutQuart: return InOut(p, 4);
                case Ease.InQuint: return In(p, 5);
                case Ease.OutQuint: return Out(p, 5);
                case Ease.InOutQuint: return InOut(p, 5);
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                case Ease.InOutBack:
                    s *= 1.525f;
                    if (p < 0.5f) { p *= 2; return p * p * ((s + 1) * p - s) / 2; }
                    p = p * 2 - 2; return (p * p * ((s + 1) * p + s) + 2) / 2;
                default: return p;
            }
        }

        static float In(float p, int n) { return (float)Math.Pow(p, n); }
        static float Out(float p, int n) { return 1f - (float)Math.Pow(1 - p, n); }
        static float InOut(float p, int n)
        {
            return p < 0.5f ? (float)Math.Pow(2 * p, n) / 2 : 1f - (float)Math.Pow(2 - 2 * p, n) / 2;
        }
    }
}
