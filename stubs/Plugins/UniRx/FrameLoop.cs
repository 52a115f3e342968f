// Stand-in for UniRx's main-thread dispatcher (UniRx), with the small observable and observer helpers its
// operators are built from: registered steps run once in every frame's Update of a hidden object kept across
// scene loads, made again when the host's reset has destroyed it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

namespace UniRx
{
    internal static class FrameLoop
    {
        private class Step
        {
            public Func<bool> Run;
            public bool Removed;
        }

        private static readonly List<Step> steps = new List<Step>();
        private static FrameLoopUpdater updater;

        static FrameLoop()
        {
            // On the host's Player.Resetting every step is flagged removed and dropped, and the
            // updater reference is cleared so the next Register builds a new dispatcher object;
            // UniRx itself has no such reset.
            Player.Resetting += () =>
            {
                foreach (var step in steps) step.Removed = true;
                steps.Clear();
                updater = null;
            };
        }

        // The step runs every frame until it returns false or the returned handle is disposed.
        internal static IDisposable Register(Func<bool> run)
        {
            var step = new Step { Run = run };
            steps.Add(step);
            if (updater == null)
            {
                var go = new GameObject("[UniRx MainThreadDispatcher]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<FrameLoopUpdater>();
            }
            return new ActionDisposable(() =>
            {
                step.Removed = true;
                steps.Remove(step);
            });
        }

        internal static void Update()
        {
            foreach (var step in steps.ToArray())
            {
                if (step.Removed) continue;
                bool keep;
                try
                {
                    keep = step.Run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    keep = false;
                }
                if (!keep)
                {
                    step.Removed = true;
                    steps.Remove(step);
                }
            }
        }
    }

    internal sealed class FrameLoopUpdater : MonoBehaviour
    {
        private void Update()
        {
            FrameLoop.Update();
        }
    }

    internal sealed class AnonymousObservable<T> : IObservable<T>
    {
        private readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe)
        {
            this.subscribe = subscribe;
        }

        public IDisposable Subscribe(IObserver<T> observer) => subscribe(observer);
    }

    internal sealed class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> onNext;
        private readonly Action<Exception> onError;
        private readonly Action onCompleted;
        private bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!stopped) onNext(value);
        }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            onError(error);
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            onCompleted();
        }
    }

    internal sealed class ActionDisposable : IDisposable
    {
        private Action dispose;

        public ActionDisposable(Action dispose)
        {
            this.dispose = dispose;
        }

        public void Dispose()
        {
            var d = dispose;
            dispose = null;
            d?.Invoke();
        }
    }
}
