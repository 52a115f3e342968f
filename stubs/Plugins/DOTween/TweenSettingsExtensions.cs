// Stand-in for DOTween's TweenSettingsExtensions and TweenExtensions (DG.Tweening): the chained settings
// (ease, loops, relative, callbacks) and the controls (Kill, Play, Pause, Goto, IsPlaying, ElapsedPercentage).
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.hasEase = true;
            t.ease = ease;
            t.easeCurve = null;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.easeCurve = animCurve;
            return t;
        }

        // -1 loops forever; 0 plays once, as 1 does.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return t.SetLoops(loops);
        }

        // The end value is read as an offset from the value the tween starts from.
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onKill = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        // With complete, the tween first jumps to its end (and raises OnComplete); OnKill follows.
        public static void Kill(this Tween t, bool complete = false)
        {
            TweenManager.Kill(t, complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.isActive) t.isPlaying = true;
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t.isActive) t.isPlaying = false;
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t.isActive && t.isPlaying && !t.isComplete;
        }

        // Puts the tween at the given time (seconds, loops counted) at once; it plays on only with andPlay.
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (!t.isActive) return;
            t.isPlaying = andPlay;
            t.SetElapsed(to);
        }

        public static float ElapsedPercentage(this Tween t, bool includeLoops = true)
        {
            if (t.duration <= 0f) return t.isComplete ? 1f : 0f;
            if (includeLoops && t.loops > 0) return Mathf.Clamp01(t.elapsed / t.FullDuration);
            if (t.isComplete) return 1f;
            float inLoop = t.elapsed % t.duration;
            return inLoop / t.duration;
        }
    }
}
