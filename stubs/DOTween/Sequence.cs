// Stands in for DOTween's Sequence: tweens placed on one timeline (Append after the last, Join beside it) and played
// together as one tween; a tween put in a sequence is played by it, no longer on its own.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public sealed class Sequence : Tween
	{
		readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();
		internal float lastAt;
		float applied;

		internal Sequence() { ease = Ease.Linear; }

		internal void Add(float at, Tween tween)
		{
			TweenManager.Remove(tween);
			tween.sequenced = true;
			items.Add((at, tween));
			lastAt = at;
			duration = Mathf.Max(duration, at + tween.FullDuration);
		}

		internal override void Startup() { }

		internal override void Apply(float time)
		{
			float p = duration > 0f ? EaseCurve.Evaluate(ease, time, duration) * duration : 0f;
			bool back = p < applied;
			applied = p;
			for (int i = 0; i < items.Count; i++)
			{
				var (at, tween) = items[back ? items.Count - 1 - i : i];
				float local = p - at - tween.delay;
				if (local >= 0f || tween.startupDone) tween.Goto(local);
			}
		}

		internal override void Killed()
		{
			base.Killed();
			foreach (var item in items) if (item.tween.active) item.tween.Killed();
		}
	}
}
