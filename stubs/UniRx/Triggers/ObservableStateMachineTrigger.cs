// Stands in for UniRx.Triggers.ObservableStateMachineTrigger: an Animator state machine behaviour whose state enters and exits are streams.
using System;
using UnityEngine;
using RxSubjects = System.Reactive.Subjects;

namespace UniRx.Triggers
{
	public class ObservableStateMachineTrigger : StateMachineBehaviour
	{
		public class OnStateInfo
		{
			public Animator Animator { get; private set; }
			public AnimatorStateInfo StateInfo { get; private set; }
			public int LayerIndex { get; private set; }

			public OnStateInfo(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
			{
				Animator = animator;
				StateInfo = stateInfo;
				LayerIndex = layerIndex;
			}
		}

		readonly RxSubjects.Subject<OnStateInfo> onStateEnter = new RxSubjects.Subject<OnStateInfo>();
		readonly RxSubjects.Subject<OnStateInfo> onStateExit = new RxSubjects.Subject<OnStateInfo>();

		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { onStateEnter.OnNext(new OnStateInfo(animator, stateInfo, layerIndex)); }
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { onStateExit.OnNext(new OnStateInfo(animator, stateInfo, layerIndex)); }

		public IObservable<OnStateInfo> OnStateEnterAsObservable() { return onStateEnter; }
		public IObservable<OnStateInfo> OnStateExitAsObservable() { return onStateExit; }
	}
}
