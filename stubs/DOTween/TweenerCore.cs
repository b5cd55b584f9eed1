// Stands in for DOTween's TweenerCore and its plug-ins: reads the start value when the tween starts and sets the value
// between start and end along the ease.
using System;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	sealed class TweenerCore<T> : Tweener
	{
		readonly DOGetter<T> getter;
		readonly DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, T> add;
		T start, end;

		internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.getter = getter;
			this.setter = setter;
			this.end = end;
			this.duration = duration;
			this.lerp = lerp;
			this.add = add;
		}

		internal override void Startup()
		{
			start = getter();
			if (relative) end = add(start, end);
		}

		internal override void Apply(float time)
		{
			setter(lerp(start, end, EaseCurve.Evaluate(ease, time, duration)));
		}
	}
}
