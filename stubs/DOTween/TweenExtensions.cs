// Stands in for DOTween's TweenSettingsExtensions and TweenExtensions: the settings, callbacks and controls the game chains on a tween.
namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		/// <summary>
		/// DOTween's settings return a null or killed tween unchanged. These setters write to any
		/// tween they get, and they throw on null.
		/// </summary>
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
		public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }

		public static Sequence Append(this Sequence s, Tween t) { s.Add(s.duration, t); return s; }
		public static Sequence Join(this Sequence s, Tween t) { s.Add(s.lastAt, t); return s; }
	}

	public static class TweenExtensions
	{
		public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
		public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
		public static bool IsPlaying(this Tween t) { return t.active && t.playing && !t.completed; }

		public static void Complete(this Tween t)
		{
			if (t == null || !t.active || t.sequenced || t.loops < 0) return;
			t.delayElapsed = t.delay;
			t.Goto(t.duration * t.loops);
		}

		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active || t.sequenced) return;
			if (complete) t.Complete();
			if (t.active) t.Killed();
		}
	}
}
