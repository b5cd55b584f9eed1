// Stands in for DOTween's Ease, LoopType and RotateMode, with the ease curves computed (Robert Penner's equations;
// Unset is DOTween's default ease, OutQuad; a Flash ease swings between start and end, ending on the end after an odd count).
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Unset, Linear, InSine, OutQuad, InCubic, InOutExpo, InBack, OutBack, InOutFlash }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	static class EaseCurve
	{
		const float Overshoot = 1.70158f;

		internal static float Evaluate(Ease ease, float time, float duration)
		{
			float t = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
				case Ease.InCubic: return t * t * t;
				case Ease.InOutExpo:
					if (t == 0f || t == 1f) return t;
					return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : 1f - Mathf.Pow(2f, 10f - 20f * t) / 2f;
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
				case Ease.InOutFlash:
					int flashes = Mathf.CeilToInt(Overshoot), step = Mathf.Min((int)(t * flashes), flashes - 1);
					float f = t * flashes - step;
					f = f < 0.5f ? 2f * f * f : 1f - 2f * (1f - f) * (1f - f);
					return step % 2 == 0 ? f : 1f - f;
				default: return t * (2f - t);
			}
		}
	}
}
