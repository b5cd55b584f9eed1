// Stands in for UniRx.Triggers.ObservableDestroyTrigger: disposes what AddTo gave it, and tells OnDestroyAsObservable's
// subscribers, when its GameObject is destroyed (an object never activated gets no OnDestroy, so it is watched from the frame loop).
using System;
using UnityEngine;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx.Triggers
{
	[DisallowMultipleComponent]
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		readonly CompositeDisposable disposablesOnDestroy = new CompositeDisposable();
		readonly RxSubjects.Subject<Unit> onDestroy = new RxSubjects.Subject<Unit>();
		bool awakeCalled, calledDestroy;
		IDisposable activateMonitor;

		void Awake()
		{
			awakeCalled = true;
			activateMonitor?.Dispose();
		}

		void OnDestroy()
		{
			if (calledDestroy) return;
			calledDestroy = true;
			disposablesOnDestroy.Dispose();
			onDestroy.OnNext(Unit.Default);
			onDestroy.OnCompleted();
		}

		void WatchUntilActivated()
		{
			if (awakeCalled || activateMonitor != null) return;
			activateMonitor = Observable.EveryUpdate().Subscribe(_ =>
			{
				if (this != null) return;
				activateMonitor.Dispose();
				OnDestroy();
			});
		}

		public IObservable<Unit> OnDestroyAsObservable()
		{
			if (calledDestroy) return Observable.Return(Unit.Default);
			WatchUntilActivated();
			return onDestroy;
		}

		public void AddDisposableOnDestroy(IDisposable disposable)
		{
			disposablesOnDestroy.Add(disposable);
			WatchUntilActivated();
		}
	}
}
