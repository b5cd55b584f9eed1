// Stands in for UniRx's UnityEvent and uGUI extensions: UnityEvents as streams (AsObservable, OnClickAsObservable,
// OnValueChangedAsObservable starting with the current value, OnEndEditAsObservable) and SubscribeToText.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
		{
			return Rx.Create<Unit>(observer =>
			{
				UnityAction call = () => observer.OnNext(Unit.Default);
				unityEvent.AddListener(call);
				return () => unityEvent.RemoveListener(call);
			});
		}

		public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
		{
			return Rx.Create<T>(observer =>
			{
				UnityAction<T> call = observer.OnNext;
				unityEvent.AddListener(call);
				return () => unityEvent.RemoveListener(call);
			});
		}

		public static IObservable<Unit> OnClickAsObservable(this Button button) { return button.onClick.AsObservable(); }

		public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
		{
			return Rx.Defer(() => Rx.StartWith(slider.onValueChanged.AsObservable(), slider.value));
		}

		public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
		{
			return Rx.Defer(() => Rx.StartWith(inputField.onValueChanged.AsObservable(), inputField.text));
		}

		public static IObservable<string> OnEndEditAsObservable(this InputField inputField) { return inputField.onEndEdit.AsObservable(); }

		public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text, Func<T, string> selector)
		{
			return source.Subscribe(x => text.text = selector(x));
		}
	}
}
