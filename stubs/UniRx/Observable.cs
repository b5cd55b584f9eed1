// Stands in for UniRx's Observable: its factories and operators, handing each on to System.Reactive's (run on the frame-loop
// scheduler where time is involved); UniRx's own forms (ThrottleFirst, OnErrorRetry, AsSingleUnitObservable, ...) are composed here.
using System;
using System.Collections.Generic;
using System.Linq;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	/// <summary>
	/// This interface has no Connect, so a Publish or PublishLast result only starts through
	/// RefCount. UniRx's IConnectableObservable declares Connect.
	/// </summary>
	public interface IConnectableObservable<T> : IObservable<T>
	{
	}

	public static partial class Observable
	{
		sealed class Connectable<T> : IConnectableObservable<T>
		{
			internal readonly System.Reactive.Subjects.IConnectableObservable<T> inner;
			internal Connectable(System.Reactive.Subjects.IConnectableObservable<T> inner) { this.inner = inner; }
			public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
		}

		// factories
		public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe) { return Rx.Create(subscribe); }
		public static IObservable<T> Return<T>(T value) { return Rx.Return(value); }
		public static IObservable<Unit> ReturnUnit() { return Rx.Return(Unit.Default); }
		public static IObservable<T> Empty<T>() { return Rx.Empty<T>(); }
		public static IObservable<T> Never<T>() { return Rx.Never<T>(); }
		public static IObservable<T> Throw<T>(Exception error) { return Rx.Throw<T>(error); }
		public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory) { return Rx.Defer(observableFactory); }

		// combining
		public static IObservable<T> Merge<T>(params IObservable<T>[] sources) { return Rx.Merge(sources); }
		public static IObservable<T> Merge<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Merge(sources); }
		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds) { return Rx.Merge(seconds.Prepend(first)); }
		public static IObservable<T> Concat<T>(this IObservable<T> first, params IObservable<T>[] seconds) { return Rx.Concat(seconds.Prepend(first)); }
		public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources) { return Rx.Zip(sources); }
		public static IObservable<IList<T>> Zip<T>(this IEnumerable<IObservable<T>> sources) { return Rx.Zip(sources); }
		public static IObservable<R> Zip<L, T, R>(this IObservable<L> left, IObservable<T> right, Func<L, T, R> selector) { return Rx.Zip(left, right, selector); }
		public static IObservable<IList<T>> CombineLatest<T>(params IObservable<T>[] sources) { return Rx.CombineLatest(sources); }
		public static IObservable<R> CombineLatest<L, T, R>(this IObservable<L> left, IObservable<T> right, Func<L, T, R> selector) { return Rx.CombineLatest(left, right, selector); }
		public static IObservable<R> CombineLatest<T1, T2, T3, T4, R>(this IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, IObservable<T4> source4, Func<T1, T2, T3, T4, R> selector)
		{
			return Rx.CombineLatest(source1, source2, source3, source4, selector);
		}
		public static IObservable<T> Switch<T>(this IObservable<IObservable<T>> sources) { return Rx.Switch(sources); }
		public static IObservable<T> StartWith<T>(this IObservable<T> source, T value) { return Rx.StartWith(source, value); }

		// projecting and filtering
		public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return Rx.Select(source, _ => Unit.Default); }
		public static IObservable<Unit> AsSingleUnitObservable<T>(this IObservable<T> source)
		{
			return Rx.Concat(Rx.Select(Rx.IgnoreElements(source), _ => Unit.Default), Rx.Return(Unit.Default));
		}
		public static IObservable<R> Select<T, R>(this IObservable<T> source, Func<T, R> selector) { return Rx.Select(source, selector); }
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return Rx.Where(source, predicate); }
		public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, Func<T, IObservable<R>> selector) { return Rx.SelectMany(source, selector); }
		public static IObservable<R> SelectMany<T, R>(this IObservable<T> source, IObservable<R> other) { return Rx.SelectMany(source, other); }
		public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source) { return Rx.DistinctUntilChanged(source); }
		public static IObservable<A> Scan<T, A>(this IObservable<T> source, A seed, Func<A, T, A> accumulator) { return Rx.Scan(source, seed, accumulator); }
		public static IObservable<Pair<T>> Pairwise<T>(this IObservable<T> source)
		{
			return Rx.Select(Rx.Where(Rx.Buffer(source, 2, 1), b => b.Count == 2), b => new Pair<T>(b[0], b[1]));
		}

		// taking and skipping
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, count); }
		public static IObservable<T> TakeUntil<T, O>(this IObservable<T> source, IObservable<O> other) { return Rx.TakeUntil(source, other); }
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) { return Rx.Skip(source, count); }
		public static IObservable<T> First<T>(this IObservable<T> source) { return Rx.FirstAsync(source); }

		// side effects and errors
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
		public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) { return Rx.Do(source, _ => { }, onCompleted); }
		public static IObservable<T> DoOnSubscribe<T>(this IObservable<T> source, Action onSubscribe)
		{
			return Rx.Defer(() => { onSubscribe(); return source; });
		}
		public static IObservable<T> Finally<T>(this IObservable<T> source, Action finallyAction) { return Rx.Finally(source, finallyAction); }
		public static IObservable<T> Catch<T, E>(this IObservable<T> source, Func<E, IObservable<T>> errorHandler) where E : Exception
		{
			return Rx.Catch(source, errorHandler);
		}
		public static IObservable<T> OnErrorRetry<T, E>(this IObservable<T> source, Action<E> onError, int retryCount, TimeSpan delay) where E : Exception
		{
			return Rx.Defer(() =>
			{
				var count = 0;
				IObservable<T> self = null;
				self = Rx.Catch(source, (E e) =>
				{
					onError(e);
					if (++count >= retryCount) return Rx.Throw<T>(e);
					return delay == TimeSpan.Zero ? self : Rx.DelaySubscription(self, delay, Scheduler.MainThread.Rx());
				});
				return self;
			});
		}

		// time on the frame loop
		public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, Scheduler.MainThread.Rx()); }
		public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) { return Rx.Timer(dueTime, scheduler.Rx()); }
		public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, Scheduler.MainThread.Rx()); }
		public static IObservable<long> Interval(TimeSpan period) { return Rx.Interval(period, Scheduler.MainThread.Rx()); }
		public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, Scheduler.MainThread.Rx()); }
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) { return ThrottleFirst(source, dueTime, Scheduler.MainThread); }
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime, IScheduler scheduler)
		{
			return Rx.Create<T>(observer =>
			{
				var open = DateTimeOffset.MinValue;
				return source.Subscribe(x =>
				{
					var now = scheduler.Now;
					if (now < open) return;
					open = now + dueTime;
					observer.OnNext(x);
				}, observer.OnError, observer.OnCompleted);
			});
		}

		// sharing
		public static IConnectableObservable<T> Publish<T>(this IObservable<T> source) { return new Connectable<T>(Rx.Publish(source)); }
		public static IConnectableObservable<T> PublishLast<T>(this IObservable<T> source) { return new Connectable<T>(Rx.PublishLast(source)); }
		/// <summary>
		/// Only connectables made by Publish or PublishLast here get through this cast; any other
		/// implementation of the interface throws an invalid cast, while UniRx's RefCount takes any
		/// connectable.
		/// </summary>
		public static IObservable<T> RefCount<T>(this IConnectableObservable<T> source) { return Rx.RefCount(((Connectable<T>)source).inner); }

		// subscribing
		public static IDisposable Subscribe<T>(this IObservable<T> source) { return ObservableExtensions.Subscribe(source); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return ObservableExtensions.Subscribe(source, onNext); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError) { return ObservableExtensions.Subscribe(source, onNext, onError); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return ObservableExtensions.Subscribe(source, onNext, onCompleted); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
		{
			return ObservableExtensions.Subscribe(source, onNext, onError, onCompleted);
		}
	}

	public struct Pair<T>
	{
		public T Previous { get; }
		public T Current { get; }
		public Pair(T previous, T current) { Previous = previous; Current = current; }
	}
}
