// Stand-in for UniRx's Observable (UniRx): the frame stream EveryUpdate and the operators the program chains on
// it (RepeatUntilDestroy, Where, Buffer, Throttle). Streams are driven by the engine's frames through a hidden
// updater (FrameLoop.cs); Throttle counts game time (Time.time).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        // Each subscriber gets its own count of frames: 0, 1, 2, ... once in every frame's Update.
        public static IObservable<long> EveryUpdate()
        {
            return new AnonymousObservable<long>(observer =>
            {
                long count = 0;
                return FrameLoop.Register(() =>
                {
                    observer.OnNext(count++);
                    return true;
                });
            });
        }

        // Subscribes again whenever the source completes, until the component's object is destroyed; then the
        // stream completes.
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return new AnonymousObservable<T>(observer =>
            {
                IDisposable current = null;
                bool done = false;
                IDisposable watch = null;
                Action subscribe = null;
                subscribe = () =>
                {
                    current = source.Subscribe(new AnonymousObserver<T>(observer.OnNext, observer.OnError, () =>
                    {
                        if (!done && target != null) subscribe();
                    }));
                };
                // The target's destruction is found by polling once a frame, so the stream
                // completes on the first frame loop after it; UniRx instead listens to the
                // object's OnDestroy and completes right then.
                watch = FrameLoop.Register(() =>
                {
                    if (target != null) return true;
                    done = true;
                    current?.Dispose();
                    observer.OnCompleted();
                    return false;
                });
                if (target == null)
                {
                    done = true;
                    watch.Dispose();
                    observer.OnCompleted();
                    return watch;
                }
                subscribe();
                return new ActionDisposable(() =>
                {
                    done = true;
                    watch.Dispose();
                    current?.Dispose();
                });
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(observer => source.Subscribe(new AnonymousObserver<T>(value =>
            {
                if (predicate(value)) observer.OnNext(value);
            }, observer.OnError, observer.OnCompleted)));
        }

        // Gathers the source's values and hands them on as one list each time the boundary stream fires.
        public static IObservable<IList<T>> Buffer<T, TWindowBoundary>(this IObservable<T> source, IObservable<TWindowBoundary> windowBoundaries)
        {
            return new AnonymousObservable<IList<T>>(observer =>
            {
                var list = new List<T>();
                IDisposable sourceSubscription = source.Subscribe(new AnonymousObserver<T>(value => list.Add(value), observer.OnError, () =>
                {
                    var last = list;
                    list = new List<T>();
                    observer.OnNext(last);
                    observer.OnCompleted();
                }));
                IDisposable boundarySubscription = windowBoundaries.Subscribe(new AnonymousObserver<TWindowBoundary>(_ =>
                {
                    var ready = list;
                    list = new List<T>();
                    observer.OnNext(ready);
                }, observer.OnError, () => { }));
                return new ActionDisposable(() =>
                {
                    sourceSubscription.Dispose();
                    boundarySubscription.Dispose();
                });
            });
        }

        // Hands on a value only once dueTime has passed without a newer one.
        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return new AnonymousObservable<T>(observer =>
            {
                bool pending = false;
                T latest = default;
                float deadline = 0f;
                IDisposable timer = FrameLoop.Register(() =>
                {
                    if (pending && Time.time >= deadline)
                    {
                        pending = false;
                        observer.OnNext(latest);
                    }
                    return true;
                });
                IDisposable subscription = source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    latest = value;
                    pending = true;
                    deadline = Time.time + (float)dueTime.TotalSeconds;
                }, observer.OnError, () =>
                {
                    timer.Dispose();
                    if (pending)
                    {
                        pending = false;
                        observer.OnNext(latest);
                    }
                    observer.OnCompleted();
                }));
                return new ActionDisposable(() =>
                {
                    timer.Dispose();
                    subscription.Dispose();
                });
            });
        }
    }

    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, e => throw e, () => { }));
        }
    }

    public static class ObserveExtensions
    {
        // Polls the selected value every frame: the current value at once, then each change. The stream
        // completes when the source is destroyed (an engine object) or collected.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector)
            where TSource : class
        {
            var unityObject = source as UnityEngine.Object;
            var weak = new WeakReference<TSource>(source);
            return new AnonymousObservable<TProperty>(observer =>
            {
                var comparer = EqualityComparer<TProperty>.Default;
                TSource current;
                if (!weak.TryGetTarget(out current) || (unityObject is object && unityObject == null))
                {
                    observer.OnCompleted();
                    return new ActionDisposable(() => { });
                }
                TProperty last = propertySelector(current);
                current = null;
                observer.OnNext(last);
                return FrameLoop.Register(() =>
                {
                    TSource alive;
                    if (!weak.TryGetTarget(out alive) || (unityObject is object && unityObject == null))
                    {
                        observer.OnCompleted();
                        return false;
                    }
                    TProperty value = propertySelector(alive);
                    if (!comparer.Equals(last, value))
                    {
                        last = value;
                        observer.OnNext(value);
                    }
                    return true;
                });
            });
        }
    }
}
