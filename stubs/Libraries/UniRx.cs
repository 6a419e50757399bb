// Stand-in for UniRx: Observable.Timer over the engine stand-in's game time (Host.Ticked),
// Subscribe with an Action, ReactiveProperty<T>, and Subject<T>.
// Written from the callers in src/ and the library's public docs; built on System.IObservable<T>.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        // Cold, as in UniRx: each subscription waits dueTime of game time, then sends 0 and completes.
        public static IObservable<long> Timer(TimeSpan dueTime) => new TimerObservable(dueTime);

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
            => source.Subscribe(new ActionObserver<T>(onNext));
    }

    internal sealed class ActionObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;

        public ActionObserver(Action<T> onNext) => this.onNext = onNext;

        public void OnNext(T value) => onNext(value);

        // UniRx's default error handler rethrows.
        public void OnError(Exception error) => throw error;

        public void OnCompleted() { }
    }

    internal sealed class Disposer : IDisposable
    {
        Action onDispose;

        public Disposer(Action onDispose) => this.onDispose = onDispose;

        public void Dispose()
        {
            var action = onDispose;
            onDispose = null;
            action?.Invoke();
        }
    }

    internal sealed class TimerObservable : IObservable<long>
    {
        sealed class Pending
        {
            public double remaining;
            public IObserver<long> observer;
        }

        static readonly List<Pending> pending = new List<Pending>();

        static TimerObservable()
        {
            Host.Ticked += Tick;
            Host.Reset += () => pending.Clear();
        }

        readonly TimeSpan dueTime;

        public TimerObservable(TimeSpan dueTime) => this.dueTime = dueTime;

        public IDisposable Subscribe(IObserver<long> observer)
        {
            var entry = new Pending { remaining = dueTime.TotalSeconds, observer = observer };
            pending.Add(entry);
            return new Disposer(() => pending.Remove(entry));
        }

        static void Tick()
        {
            double dt = Time.deltaTime;
            foreach (var entry in pending.ToArray())
            {
                if (!pending.Contains(entry))
                    continue;   // disposed by an earlier callback in this frame
                entry.remaining -= dt;
                // Float frame steps rarely sum exactly to the due time, so a hair short counts.
                if (entry.remaining > 1e-6)
                    continue;
                pending.Remove(entry);
                try
                {
                    entry.observer.OnNext(0L);
                    entry.observer.OnCompleted();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped;
        Exception error;

        public void OnNext(T value)
        {
            if (stopped)
                return;
            foreach (var observer in observers.ToArray())
                observer.OnNext(value);
        }

        public void OnError(Exception error)
        {
            if (stopped)
                return;
            stopped = true;
            this.error = error;
            var list = observers.ToArray();
            observers.Clear();
            foreach (var observer in list)
                observer.OnError(error);
        }

        public void OnCompleted()
        {
            if (stopped)
                return;
            stopped = true;
            var list = observers.ToArray();
            observers.Clear();
            foreach (var observer in list)
                observer.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (stopped)
            {
                // A late subscriber to a finished subject only hears how it ended.
                if (error != null)
                    observer.OnError(error);
                else
                    observer.OnCompleted();
                return new Disposer(null);
            }
            observers.Add(observer);
            return new Disposer(() => observers.Remove(observer));
        }
    }

    public class ReactiveProperty<T> : IObservable<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        T value;

        // Subscribers hear only real changes.
        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value))
                    return;
                this.value = value;
                foreach (var observer in observers.ToArray())
                    observer.OnNext(value);
            }
        }

        // A new subscriber gets the current value at once.
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            observer.OnNext(value);
            return new Disposer(() => observers.Remove(observer));
        }
    }
}
