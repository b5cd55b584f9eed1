// Stands in for UniRx's IScheduler and Scheduler: MainThread (Unity's scaled Time) and MainThreadIgnoreTimeScale (unscaled) are
// Rx virtual-time schedulers advanced on the stand-in's frame loop, so timers and delays run on the frame thread in Time's order;
// work scheduled from another thread (ObserveOnMainThread) waits in their queue for the next frame. As UniRx's dispatcher does,
// an exception thrown by scheduled work is logged and the frame goes on.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
	public interface IScheduler
	{
		DateTimeOffset Now { get; }
	}

	public static class Scheduler
	{
		public static readonly IScheduler MainThread = new FrameScheduler(() => Time.time);
		public static readonly IScheduler MainThreadIgnoreTimeScale = new FrameScheduler(() => Time.realtimeSinceStartup);

		internal static System.Reactive.Concurrency.IScheduler Rx(this IScheduler scheduler) { return ((FrameScheduler)scheduler).rx; }

		sealed class FrameClock : HistoricalScheduler
		{
			internal FrameClock(DateTimeOffset start) : base(start) { }

			public override IDisposable ScheduleAbsolute<TState>(TState state, DateTimeOffset dueTime, Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> action)
			{
				Func<System.Reactive.Concurrency.IScheduler, TState, IDisposable> logged = (self, s) =>
				{
					try { return action(self, s); }
					catch (Exception e) { Debug.LogException(e); return Disposable.Empty; }
				};
				lock (this) return base.ScheduleAbsolute(state, dueTime, logged);
			}
		}

		sealed class FrameScheduler : IScheduler
		{
			internal readonly FrameClock rx;
			readonly Func<float> time;

			internal FrameScheduler(Func<float> time)
			{
				this.time = time;
				rx = new FrameClock(At(time()));
				PlayerLoop.Update += Advance;
			}

			static DateTimeOffset At(float seconds) { return DateTimeOffset.UnixEpoch + TimeSpan.FromSeconds(seconds); }

			void Advance()
			{
				var to = At(time());
				lock (rx) rx.AdvanceTo(to > rx.Clock ? to : rx.Clock.AddTicks(1));
			}

			public DateTimeOffset Now { get { return rx.Now; } }
		}
	}
}
