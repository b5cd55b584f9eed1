// Stands in for UniRx.Triggers' frame and lifetime triggers (Update, LateUpdate, OnEnable) and the extensions that add them
// (with a GameObject's OnDestroyAsObservable): each is a MonoBehaviour that the stand-in's frame loop sends its message to.
using System;
using UnityEngine;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx.Triggers
{
	public abstract class ObservableTriggerBase : MonoBehaviour
	{
		internal readonly RxSubjects.Subject<Unit> raised = new RxSubjects.Subject<Unit>();

		protected void Raise() { raised.OnNext(Unit.Default); }

		void OnDestroy() { raised.OnCompleted(); }
	}

	[DisallowMultipleComponent]
	public class ObservableUpdateTrigger : ObservableTriggerBase
	{
		void Update() { Raise(); }
	}

	[DisallowMultipleComponent]
	public class ObservableLateUpdateTrigger : ObservableTriggerBase
	{
		void LateUpdate() { Raise(); }
	}

	[DisallowMultipleComponent]
	public class ObservableEnableTrigger : ObservableTriggerBase
	{
		void OnEnable() { Raise(); }
	}

	public static class ObservableTriggerExtensions
	{
		static IObservable<Unit> On<T>(Component component) where T : ObservableTriggerBase
		{
			if (component == null || component.gameObject == null) return Observable.Empty<Unit>();
			var trigger = component.GetComponent<T>();
			if (trigger == null) trigger = component.gameObject.AddComponent<T>();
			return trigger.raised;
		}

		public static IObservable<Unit> UpdateAsObservable(this Component component) { return On<ObservableUpdateTrigger>(component); }
		public static IObservable<Unit> LateUpdateAsObservable(this Component component) { return On<ObservableLateUpdateTrigger>(component); }
		public static IObservable<Unit> OnEnableAsObservable(this Component component) { return On<ObservableEnableTrigger>(component); }

		public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
		{
			if (gameObject == null) return Observable.Return(Unit.Default);
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			return trigger.OnDestroyAsObservable();
		}
	}
}
