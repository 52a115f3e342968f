// Stand-in for DOTween's static DOTween and DOVirtual classes (DG.Tweening), and for its hidden updater: the
// running tweens advance by Time.deltaTime in the Update of a hidden object kept across scene loads, from the
// frame after the one they were made in; a finished tween is killed (OnComplete, then OnKill).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence()
        {
            var s = new Sequence();
            TweenManager.Add(s, null, 0f);
            return s;
        }

        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
            // Both counts only pre-size the one list of running tweens, and that list still grows
            // past them; DOTween itself keeps separate capacities for tweeners and sequences.
            TweenManager.SetCapacity(tweenersCapacity + sequencesCapacity);
        }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            var t = new Tweener();
            t.apply = f => onVirtualUpdate(from + (to - from) * f);
            TweenManager.Add(t, null, duration);
            return t;
        }
    }

    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenUpdater updater;

        static TweenManager()
        {
            Player.Resetting += () =>
            {
                tweens.Clear();
                updater = null;
            };
        }

        internal static void SetCapacity(int capacity)
        {
            if (tweens.Capacity < capacity) tweens.Capacity = capacity;
        }

        internal static T Add<T>(T t, object target, float duration) where T : Tween
        {
            t.target = target;
            t.duration = duration;
            t.createdFrame = Time.frameCount;
            tweens.Add(t);
            if (updater == null)
            {
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            return t;
        }

        internal static void Remove(Tween t) => tweens.Remove(t);

        internal static void Kill(Tween t, bool complete)
        {
            if (t == null || !t.isActive) return;
            if (complete && t.loops >= 0) t.SetElapsed(t.FullDuration);
            t.isActive = false;
            tweens.Remove(t);
            if (t is Sequence s) s.KillChildren();
            t.onKill?.Invoke();
        }

        internal static List<Tween> WithTarget(object target)
        {
            var found = new List<Tween>();
            foreach (var t in tweens)
                if (t.isActive && ReferenceEquals(t.target, target)) found.Add(t);
            return found;
        }

        internal static void Update()
        {
            int frame = Time.frameCount;
            // Every tween here advances by scaled Time.deltaTime, since the stub has no
            // DOTween.timeScale, per-tween time scale or unscaled and fixed update types, all of
            // which DOTween offers.
            float dt = Time.deltaTime;
            foreach (var t in tweens.ToArray())
            {
                if (!t.isActive || t.createdFrame == frame) continue;
                if (t.TargetDestroyed)
                {
                    Kill(t, false);
                    continue;
                }
                try
                {
                    if (t.isPlaying && !t.isComplete) t.SetElapsed(t.elapsed + dt);
                    if (t.isComplete) Kill(t, false);
                }
                catch (Exception e)
                {
                    // A failing tween is dropped, so it does not fail again every frame.
                    Debug.LogException(e);
                    t.isActive = false;
                    tweens.Remove(t);
                }
            }
        }
    }

    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update();
        }
    }
}
