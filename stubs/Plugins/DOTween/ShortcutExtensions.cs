// Stand-in for DOTween's ShortcutExtensions (DG.Tweening): the Transform, Material and Component shortcuts the
// program calls. Each tween reads its start value when it starts and writes the eased value every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.position.x, x =>
            {
                Vector3 p = target.position;
                p.x = x;
                target.position = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.position.y, y =>
            {
                Vector3 p = target.position;
                p.y = y;
                target.position = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweens.Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = x;
                target.localPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweens.FloatTween(target, () => target.localPosition.y, y =>
            {
                Vector3 p = target.localPosition;
                p.y = y;
                target.localPosition = p;
            }, endValue, duration, snapping);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.RotationTween(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Tweens.RotationTween(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // Shakes the local position in the x/y plane: vibrato shakes a second, up to strength away, calming down
        // towards the end (fadeOut), and ends where it began.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            var t = new Tweener();
            Vector3 start = Vector3.zero;
            var points = new List<Vector3>();
            var random = new System.Random();
            t.startup = () =>
            {
                start = target.localPosition;
                int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
                double angle = random.NextDouble() * 2 * Math.PI;
                points.Add(Vector3.zero);
                for (int i = 0; i < shakes; i++)
                {
                    float fade = fadeOut ? 1f - (float)i / shakes : 1f;
                    points.Add(new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0f) * (strength * fade));
                    // The next shake turns round, give or take the randomness (in degrees).
                    angle += Math.PI + (random.NextDouble() * 2 - 1) * randomness * Math.PI / 180.0;
                }
                points.Add(Vector3.zero);
            };
            t.apply = f =>
            {
                float s = Mathf.Clamp01(f) * (points.Count - 1);
                int i = Math.Min((int)s, points.Count - 2);
                Vector3 offset = points[i] + (points[i + 1] - points[i]) * (s - i);
                Vector3 p = start + offset;
                if (snapping) p = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
                target.localPosition = p;
            };
            t.SetEase(Ease.Linear);
            return TweenManager.Add(t, target, duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return Tweens.ColorTween(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Kills the tweens whose target is this component; returns how many.
        public static int DOKill(this Component target, bool complete = false)
        {
            var found = TweenManager.WithTarget(target);
            foreach (var t in found) TweenManager.Kill(t, complete);
            return found.Count;
        }

        // Plays the tweens whose target is this component again from their start; returns how many.
        public static int DORestart(this Component target, bool includeDelay = true)
        {
            var found = TweenManager.WithTarget(target);
            foreach (var t in found)
            {
                // includeDelay is ignored, as this stub has no delays.
                t.isPlaying = true;
                t.SetElapsed(0f);
            }
            return found.Count;
        }
    }

    // Builds the value tweens the shortcuts share.
    internal static class Tweens
    {
        internal static Tweener FloatTween(object target, Func<float> get, Action<float> set, float endValue, float duration, bool snapping)
        {
            var t = new Tweener();
            float from = 0f, to = endValue;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = f =>
            {
                float v = from + (to - from) * f;
                set(snapping ? Mathf.Round(v) : v);
            };
            return TweenManager.Add(t, target, duration);
        }

        internal static Tweener Vector3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, bool snapping)
        {
            var t = new Tweener();
            Vector3 from = Vector3.zero, to = endValue;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = f =>
            {
                Vector3 v = from + (to - from) * f;
                set(snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v);
            };
            return TweenManager.Add(t, target, duration);
        }

        internal static Tweener Vector2Tween(object target, Func<Vector2> get, Action<Vector2> set, Vector2 endValue, float duration, bool snapping)
        {
            var t = new Tweener();
            Vector2 from = Vector2.zero, to = endValue;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = f =>
            {
                Vector2 v = from + (to - from) * f;
                set(snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v);
            };
            return TweenManager.Add(t, target, duration);
        }

        internal static Tweener ColorTween(object target, Func<Color> get, Action<Color> set, Color endValue, float duration)
        {
            var t = new Tweener();
            Color from = endValue, to = endValue;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + endValue : endValue;
            };
            t.apply = f => set(from + (to - from) * f);
            return TweenManager.Add(t, target, duration);
        }

        // Euler angles: Fast turns each axis the short way round; FastBeyond360 goes to the given angles as
        // written, so (0, 0, 360) relative is one full turn.
        internal static Tweener RotationTween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration, RotateMode mode)
        {
            var t = new Tweener();
            Vector3 from = Vector3.zero, to = endValue;
            t.startup = () =>
            {
                from = get();
                to = t.isRelative ? from + endValue : endValue;
                if (mode == RotateMode.Fast)
                {
                    to = new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y),
                        from.z + Mathf.DeltaAngle(from.z, to.z));
                }
            };
            t.apply = f => set(from + (to - from) * f);
            return TweenManager.Add(t, target, duration);
        }
    }
}
