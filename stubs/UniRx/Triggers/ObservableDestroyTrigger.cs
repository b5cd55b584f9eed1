// Stands in for UniRx.Triggers.ObservableDestroyTrigger: disposes what AddTo gave it when its GameObject is destroyed.
using System;
using UnityEngine;

namespace UniRx.Triggers
{
	[DisallowMultipleComponent]
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		readonly CompositeDisposable disposablesOnDestroy = new CompositeDisposable();
		bool awakeCalled;
		IDisposable activateMonitor;

		void Awake()
		{
			awakeCalled = true;
			activateMonitor?.Dispose();
		}

		void OnDestroy() { disposablesOnDestroy.Dispose(); }

		public void AddDisposableOnDestroy(IDisposable disposable)
		{
			disposablesOnDestroy.Add(disposable);
			if (awakeCalled || activateMonitor != null) return;
			activateMonitor = Observable.EveryUpdate().Subscribe(_ =>
			{
				if (this != null) return;
				activateMonitor.Dispose();
				OnDestroy();
			});
		}
	}
}
