// Stands in for DOTween's Ease (in DOTween's order, which the ADV scripts' EasingType copies), LoopType and RotateMode,
// with the curves computed: Penner's In/Out/InOut families, Unset as DOTween's default OutQuad, and the Flash eases
// swinging between start and end (ending on the end after an odd count of flashes).
using System;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease
	{
		Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart,
		InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic,
		InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
	}

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	static class EaseCurve
	{
		const float Overshoot = 1.70158f, Period = 0.3f;

		internal static float Evaluate(Ease ease, float time, float duration)
		{
			float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
			if (ease == Ease.Unset) ease = Ease.OutQuad;
			if (ease == Ease.Linear) return t;
			if (ease >= Ease.Flash)
			{
				int flashes = Mathf.CeilToInt(Overshoot), step = Mathf.Min((int)(t * flashes), flashes - 1);
				float f = t * flashes - step;
				if (ease != Ease.Flash) f = Shape(x => x * x, ease - Ease.InFlash, f);
				return step % 2 == 0 ? f : 1f - f;
			}
			int family = (ease - Ease.InSine) / 3;
			return Shape(Ins[family], (ease - Ease.InSine) % 3, t);
		}

		static float Shape(Func<float, float> easeIn, int kind, float t)
		{
			if (kind == 0) return easeIn(t);
			if (kind == 1) return 1f - easeIn(1f - t);
			return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
		}

		static readonly Func<float, float>[] Ins =
		{
			t => 1f - Mathf.Cos(t * Mathf.PI / 2f),
			t => t * t,
			t => t * t * t,
			t => t * t * t * t,
			t => t * t * t * t * t,
			t => t == 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f)),
			t => 1f - Mathf.Sqrt(1f - t * t),
			t => t == 0f || t == 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1f - Period / 4f) * 2f * Mathf.PI / Period),
			t => t * t * ((Overshoot + 1f) * t - Overshoot),
			t => 1f - OutBounce(1f - t),
		};

		static float OutBounce(float t)
		{
			if (t < 1f / 2.75f) return 7.5625f * t * t;
			if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}
