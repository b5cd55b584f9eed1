// Stands in for DOTween's Tween and Tweener: a timed change with delay, loops, ease, callbacks and the kill/complete
// rules of DOTween (auto-kill when done, OnComplete then OnKill), played on the frame loop by the TweenManager.
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		public TweenCallback onComplete;
		internal TweenCallback onKill, onStart, onStepComplete;
		internal float delay, duration, position, delayElapsed;
		internal int loops = 1, loopsDone;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool independentUpdate, relative, sequenced, started, startupDone, completed;
		internal bool active = true, playing = true;

		internal Tween() { TweenManager.Add(this); }

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		internal abstract void Startup();
		internal abstract void Apply(float time);

		/// <summary>
		/// The delta arrives with no per-tween scaling; DOTween would multiply it by the tween's
		/// own timeScale.
		/// </summary>
		internal void Update(float deltaTime)
		{
			if (!playing) return;
			if (delayElapsed < delay)
			{
				delayElapsed += deltaTime;
				if (delayElapsed < delay) return;
				deltaTime = delayElapsed - delay;
			}
			Goto(position + deltaTime);
		}

		internal void Goto(float to)
		{
			if (!startupDone) { startupDone = true; Startup(); }
			if (!started) { started = true; onStart?.Invoke(); }
			bool end = loops >= 0 && to >= duration * loops;
			position = end ? duration * loops : Mathf.Max(to, 0f);
			int loop = end ? loops - 1 : duration > 0f ? (int)(position / duration) : 0;
			float time = position - loop * duration;
			Apply(loopType == LoopType.Yoyo && loop % 2 == 1 ? duration - time : time);
			int done = end ? loops : loop;
			if (done > loopsDone) onStepComplete?.Invoke();
			loopsDone = done;
			if (!end) completed = false;
			else if (!completed)
			{
				completed = true;
				onComplete?.Invoke();
				if (!sequenced) this.Kill();
			}
		}

		internal virtual void Killed()
		{
			active = false;
			TweenManager.Remove(this);
			onKill?.Invoke();
		}
	}

	public abstract class Tweener : Tween { }
}
