// Stands in for UniRx's subjects (ISubject, Subject, ReplaySubject), handing on to System.Reactive's.
using System;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx
{
	public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult> { }
	public interface ISubject<T> : ISubject<T, T> { }

	public sealed class Subject<T> : ISubject<T>, IDisposable
	{
		readonly RxSubjects.Subject<T> inner = new RxSubjects.Subject<T>();

		public void OnNext(T value) { inner.OnNext(value); }
		public void OnError(Exception error) { inner.OnError(error); }
		public void OnCompleted() { inner.OnCompleted(); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
		public void Dispose() { inner.Dispose(); }
	}

	public sealed class ReplaySubject<T> : ISubject<T>
	{
		/// <summary>
		/// Replays every value it has received, with no limit; UniRx's ReplaySubject can also be
		/// limited by count or by time window.
		/// </summary>
		readonly RxSubjects.ReplaySubject<T> inner = new RxSubjects.ReplaySubject<T>();

		public void OnNext(T value) { inner.OnNext(value); }
		public void OnError(Exception error) { inner.OnError(error); }
		public void OnCompleted() { inner.OnCompleted(); }
		public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
	}
}
