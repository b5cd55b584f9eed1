// Stands in for DOTween's DOTween class and its TweenManager: DOTween.To/ToAlpha/Sequence, and the list of playing tweens
// that the frame loop's Update advances (by unscaled time for SetUpdate(true) ones).
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return new TweenerCore<int>(getter, setter, endValue, duration, (a, b, t) => Mathf.RoundToInt(a + (b - a) * t), (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return new TweenerCore<Color>(getter, setter, endValue, duration,
				(a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t), (a, b) => a + b);
		}

		public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
		{
			return To(() => getter().a, a => { var c = getter(); c.a = a; setter(c); }, endValue, duration);
		}

		public static Sequence Sequence() { return new Sequence(); }
	}

	static class TweenManager
	{
		static readonly List<Tween> playing = new List<Tween>();

		static TweenManager() { PlayerLoop.Update += Update; }

		internal static void Add(Tween tween) { playing.Add(tween); }
		internal static void Remove(Tween tween) { playing.Remove(tween); }

		static void Update()
		{
			// Only Unity's Update drives tweens here, by deltaTime or unscaled deltaTime alone;
			// DOTween also runs Late, Fixed and Manual update types and multiplies deltas by
			// DOTween.timeScale.
			foreach (var tween in playing.ToArray())
				if (tween.active && !tween.sequenced) tween.Update(tween.independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
		}
	}
}
