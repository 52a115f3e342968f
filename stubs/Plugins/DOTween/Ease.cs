// Stand-in for DOTween's Ease (DG.Tweening): the easing curves the program names, as the usual easing equations
// over a tween's elapsed fraction. A tween with no ease set eases out quadratically, as DOTween's default does.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InOutSine,
        InBounce,
        OutBounce,
        OutBack,
        OutFlash
    }

    internal static class EaseFunctions
    {
        internal static float Default(float t) => 1f - (1f - t) * (1f - t);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -((float)Math.Cos(Math.PI * t) - 1f) / 2f;
                case Ease.InBounce:
                    return 1f - OutBounce(1f - t);
                case Ease.OutBounce:
                    return OutBounce(t);
                case Ease.OutBack:
                    {
                        const float c1 = 1.70158f, c3 = c1 + 1f;
                        float u = t - 1f;
                        return 1f + c3 * u * u * u + c1 * u * u;
                    }
                case Ease.OutFlash:
                    // A quick rise that slows down to its end.
                    return 1f - (1f - t) * (1f - t) * (1f - t);
                default:
                    return Default(t);
            }
        }

        private static float OutBounce(float t)
        {
            const float n1 = 7.5625f, d1 = 2.75f;
            if (t < 1f / d1) return n1 * t * t;
            if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
            if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
            t -= 2.625f / d1;
            return n1 * t * t + 0.984375f;
        }
    }
}
