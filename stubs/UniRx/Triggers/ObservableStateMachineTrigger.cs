// Stands in for UniRx.Triggers.ObservableStateMachineTrigger: an Animator state machine behaviour whose state enters and exits are streams.
using System;
using UnityEngine;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx.Triggers
{
	public class ObservableStateMachineTrigger : StateMachineBehaviour
	{
		/// <summary>
		/// Holds only StateInfo here; UniRx's OnStateInfo also carries the Animator and the layer
		/// index.
		/// </summary>
		public class OnStateInfo
		{
			public AnimatorStateInfo StateInfo { get; private set; }

			public OnStateInfo(AnimatorStateInfo stateInfo) { StateInfo = stateInfo; }
		}

		readonly RxSubjects.Subject<OnStateInfo> onStateEnter = new RxSubjects.Subject<OnStateInfo>();
		readonly RxSubjects.Subject<OnStateInfo> onStateExit = new RxSubjects.Subject<OnStateInfo>();

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { onStateEnter.OnNext(new OnStateInfo(stateInfo)); }
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { onStateExit.OnNext(new OnStateInfo(stateInfo)); }

		public IObservable<OnStateInfo> OnStateEnterAsObservable() { return onStateEnter; }
		public IObservable<OnStateInfo> OnStateExitAsObservable() { return onStateExit; }
	}
}
