// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): a tween moves its target's value from the
// value it finds when it starts to its end value over game time, as the engine's frames run (see DOTween.cs).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool isRelative;
        internal bool hasEase;
        internal Ease ease;
        internal AnimationCurve easeCurve;
        internal TweenCallback onComplete, onUpdate, onKill;
        internal bool isActive = true, isPlaying = true, isComplete, started;
        internal float elapsed;
        internal Sequence sequenceParent;
        internal int createdFrame;

        // Time of all loops together; infinite loops never end.
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        // Reads the start values from the target (once, when the tween first runs).
        internal abstract void Startup();

        // Shows the tween at fraction t (0..1, not eased) of its current loop.
        internal abstract void Render(float t);

        internal float EaseValue(float t)
        {
            if (easeCurve != null) return easeCurve.Evaluate(t);
            return hasEase ? EaseFunctions.Evaluate(ease, t) : EaseFunctions.Default(t);
        }

        // Puts the tween at the given time (all loops counted), renders it and raises its callbacks.
        internal void SetElapsed(float time)
        {
            if (!isActive) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            bool finite = loops >= 0;
            float full = FullDuration;
            if (time < 0f) time = 0f;
            bool completes = finite && time >= full;
            if (completes) time = full;
            elapsed = time;

            int loop;
            float t;
            if (completes || duration <= 0f)
            {
                loop = finite ? Math.Max(loops - 1, 0) : 0;
                t = 1f;
            }
            else
            {
                loop = (int)(time / duration);
                t = (time - loop * duration) / duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;

            Render(t);
            onUpdate?.Invoke();
            if (completes && !isComplete)
            {
                isComplete = true;
                onComplete?.Invoke();
            }
            else if (!completes)
            {
                isComplete = false;
            }
        }

        // A tween whose engine object is gone is killed, as DOTween's safe mode does.
        internal virtual bool TargetDestroyed => target is UnityEngine.Object o && o == null;
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float> apply;

        internal override void Startup() => startup?.Invoke();

        internal override void Render(float t) => apply(EaseValue(t));
    }

    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        // Adds the tween at the end of the sequence; from now on the sequence drives it.
        public Sequence Append(Tween t)
        {
            if (t == null || !t.isActive || t.sequenceParent != null) return this;
            TweenManager.Remove(t);
            t.sequenceParent = this;
            items.Add(new KeyValuePair<float, Tween>(duration, t));
            if (t.loops >= 0) duration += t.FullDuration;
            return this;
        }

        internal override void Startup() { }

        internal override bool TargetDestroyed
        {
            get
            {
                if (base.TargetDestroyed) return true;
                foreach (var item in items)
                    if (item.Value.TargetDestroyed) return true;
                return false;
            }
        }

        // Tweens behind the time are put at their end, the one at the time at its point, and the ones ahead,
        // if they had run, back at their start.
        internal override void Render(float t)
        {
            float time = (hasEase || easeCurve != null ? EaseValue(t) : t) * duration;
            for (int i = 0; i < items.Count; i++)
            {
                Tween child = items[i].Value;
                float start = items[i].Key;
                if (time < start || !child.isActive) continue;
                float local = Math.Min(time - start, child.FullDuration);
                if (!child.started || child.elapsed != local) child.SetElapsed(local);
            }
            for (int i = items.Count - 1; i >= 0; i--)
            {
                Tween child = items[i].Value;
                if (time < items[i].Key && child.isActive && child.started && child.elapsed != 0f) child.SetElapsed(0f);
            }
        }

        internal void KillChildren()
        {
            foreach (var item in items)
            {
                Tween child = item.Value;
                if (!child.isActive) continue;
                child.isActive = false;
                if (child is Sequence s) s.KillChildren();
                child.onKill?.Invoke();
            }
        }
    }
}
