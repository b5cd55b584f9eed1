// Stands in for UniRx's Unity side of Observable: frame streams on the stand-in's PlayerLoop (EveryUpdate, TimerFrame, NextFrame,
// DelayFrame), coroutines on the MainThreadDispatcher (FromCoroutine, a coroutine's ToObservable, ToYieldInstruction, StartAsCoroutine).
// As UniRx's micro coroutines do, a frame stream whose subscriber throws is logged and stopped.
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<long> EveryUpdate()
		{
			return Rx.Create<long>(observer =>
			{
				var count = 0L;
				Action tick = null;
				tick = () =>
				{
					try { observer.OnNext(count++); }
					catch (Exception e) { PlayerLoop.Update -= tick; Debug.LogException(e); }
				};
				PlayerLoop.Update += tick;
				return () => PlayerLoop.Update -= tick;
			});
		}

		/// <summary>
		/// frameCountType is ignored, and frames are always counted on the loop's Update; UniRx can
		/// also count FixedUpdate or end-of-frame.
		/// </summary>
		public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Select(Rx.Take(Rx.Skip(EveryUpdate(), Math.Max(dueTimeFrameCount, 1) - 1), 1), _ => 0L);
		}

		public static IObservable<Unit> NextFrame(FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.Select(TimerFrame(1, frameCountType), _ => Unit.Default);
		}

		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.SelectMany(source, x => Rx.Select(TimerFrame(frameCount, frameCountType), _ => x));
		}

		public static IObservable<T> DelayFrameSubscription<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update)
		{
			return Rx.SelectMany(TimerFrame(frameCount, frameCountType), _ => source);
		}

		public static IObservable<T> ObserveOnMainThread<T>(this IObservable<T> source) { return Rx.ObserveOn(source, Scheduler.MainThread.Rx()); }
		public static IObservable<T> SubscribeOnMainThread<T>(this IObservable<T> source) { return Rx.SubscribeOn(source, Scheduler.MainThread.Rx()); }

		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, IEnumerator> coroutine)
		{
			return FromCoroutine<T>((observer, token) => coroutine(observer));
		}

		public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
		{
			return Rx.Create<T>(observer =>
			{
				var cancel = new CancellationDisposable();
				MainThreadDispatcher.StartCoroutine(coroutine(observer, cancel.Token));
				return cancel;
			});
		}

		public static IObservable<Unit> ToObservable(this IEnumerator coroutine)
		{
			return Rx.Create<Unit>(observer =>
			{
				var running = MainThreadDispatcher.StartCoroutine(RunToEnd(coroutine, observer));
				return () => MainThreadDispatcher.StopCoroutine(running);
			});
		}

		static IEnumerator RunToEnd(IEnumerator coroutine, IObserver<Unit> observer)
		{
			yield return coroutine;
			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source, CancellationToken cancel = default(CancellationToken))
		{
			return new ObservableYieldInstruction<T>(source, true, cancel);
		}

		public static Coroutine StartAsCoroutine<T>(this IObservable<T> source, CancellationToken cancel = default(CancellationToken))
		{
			return MainThreadDispatcher.StartCoroutine(source.ToYieldInstruction(cancel));
		}
	}

	/// <summary>
	/// Only completion, error and cancellation are tracked here; UniRx's instruction also exposes
	/// Result, HasResult, Error, HasError, IsCanceled and IsDone.
	/// </summary>
	public class ObservableYieldInstruction<T> : IEnumerator
	{
		readonly IDisposable subscription;
		readonly bool reThrowOnError;
		readonly CancellationToken cancel;
		bool moveNext = true;
		Exception error;

		public ObservableYieldInstruction(IObservable<T> source, bool reThrowOnError, CancellationToken cancel)
		{
			this.reThrowOnError = reThrowOnError;
			this.cancel = cancel;
			subscription = source.Subscribe(_ => { }, e => { error = e; moveNext = false; }, () => moveNext = false);
		}

		public object Current { get { return null; } }

		public bool MoveNext()
		{
			if (!moveNext)
			{
				if (reThrowOnError && error != null) throw error;
				return false;
			}
			if (cancel.IsCancellationRequested)
			{
				subscription.Dispose();
				return false;
			}
			return true;
		}

		public void Reset() { throw new NotSupportedException(); }
	}
}
