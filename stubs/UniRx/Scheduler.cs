// Stands in for UniRx's IScheduler and Scheduler: MainThread (Unity's scaled Time) and MainThreadIgnoreTimeScale (unscaled) are
// Rx virtual-time schedulers advanced on the stand-in's frame loop, so timers and delays run on the frame thread in Time's order.
using System;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
	public interface IScheduler
	{
		DateTimeOffset Now { get; }
		IDisposable Schedule(Action action);
		IDisposable Schedule(TimeSpan dueTime, Action action);
	}

	public static class Scheduler
	{
		public static readonly IScheduler MainThread = new FrameScheduler(() => Time.time);
		public static readonly IScheduler MainThreadIgnoreTimeScale = new FrameScheduler(() => Time.unscaledTime);

		internal static System.Reactive.Concurrency.IScheduler Rx(this IScheduler scheduler) { return ((FrameScheduler)scheduler).rx; }

		sealed class FrameScheduler : IScheduler
		{
			internal readonly HistoricalScheduler rx;
			readonly Func<float> time;

			internal FrameScheduler(Func<float> time)
			{
				this.time = time;
				rx = new HistoricalScheduler(At(time()));
				PlayerLoop.Update += Advance;
			}

			static DateTimeOffset At(float seconds) { return DateTimeOffset.UnixEpoch + TimeSpan.FromSeconds(seconds); }

			void Advance()
			{
				var to = At(time());
				rx.AdvanceTo(to > rx.Clock ? to : rx.Clock.AddTicks(1));
			}

			public DateTimeOffset Now { get { return rx.Now; } }
			public IDisposable Schedule(Action action) { return rx.Schedule(action); }
			public IDisposable Schedule(TimeSpan dueTime, Action action) { return rx.Schedule(dueTime, action); }
		}
	}
}
