// Stands in for DOTween's DOVirtual: a call after a delay, as a tween of the interval that calls back at its end (its own OnComplete stays free).
namespace DG.Tweening
{
	public static class DOVirtual
	{
		public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
		{
			var s = DOTween.Sequence().SetUpdate(ignoreTimeScale);
			s.duration = delay;
			s.onStepComplete = callback;
			return s;
		}
	}
}
