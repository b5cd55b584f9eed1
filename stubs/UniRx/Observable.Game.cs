// Stands in for the game's own additions to UniRx's Observable, written from their callers: Lerp, a number counted from one value
// to another over some seconds of the frame loop's Time (one value a frame, ending on the target; a property's Lerp counts to each
// new value), and a component's EveryUpdate, the frames while it lives.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static partial class Observable
	{
		public static IObservable<int> Lerp(int from, int to, float duration)
		{
			if (from == to) return Rx.Return(to);
			return Rx.Defer(() =>
			{
				var elapsed = 0f;
				var between = Rx.TakeWhile(Rx.Select(EveryUpdate(), _ => elapsed += Time.deltaTime), t => t < duration);
				return Rx.Concat(Rx.Select(between, t => (int)Mathf.Lerp(from, to, t / duration)), Rx.Return(to));
			});
		}

		public static IObservable<int> Lerp(this IReadOnlyReactiveProperty<int> property, float duration)
		{
			return Rx.Defer(() =>
			{
				var shown = property.Value;
				return Rx.Switch(Rx.Select(property, to => Rx.Do(Lerp(shown, to, duration), x => shown = x)));
			});
		}

		public static IObservable<long> EveryUpdate(this Component component)
		{
			return Rx.Create<long>(observer => EveryUpdate().Subscribe(observer).AddTo(component));
		}
	}
}
