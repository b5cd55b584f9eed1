/*
 * Runs a timed branch choice. It shows the branch UI, preselects a default destination, and then
 * waits frame by frame until BranchModel.SelectLimitTimer is no longer positive. OnStateUpdate
 * counts that timer down. Auto mode and the two buttons call Finish instead, and the buttons also
 * write the shared selectedDestination field. When the wait ends, the choice decides the wave
 * result and the next wave. It then switches flagged background layers, plays one animation per
 * buddy, and moves to WaveEnd.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UniRx;
using UnityEngine;
using Presenter = Zenject.IInitializable;

namespace Jallalio.Quest
{
    public class BranchStartPresenter : QuestCyclePresenter
    {
        /// <summary>分岐先</summary>
        StageBranchDestination selectedDestination;

        public BranchStartPresenter([Zenject.Inject] Jallalio.FSM.FiniteStateMachine fsm) : base(fsm)
        {
        }

        /// <summary>
        /// The button subscriptions are made here instead of in StateEnterCore and are tied to
        /// LifecycleDisposable.
        /// </summary>
        protected override void OnFirstStateEnter(Jallalio.FSM.State from, Jallalio.FSM.ITransition via)
        {
            base.OnFirstStateEnter(from, via);

            SetDestSelectButton();
        }

        public override void OnStateUpdate()
        {
            base.OnStateUpdate();

            BranchModel method =  model.BranchModel;

            // In auto mode Finish is called every frame and the timer is not decremented, so the
            // auto default decides the branch.
            if(model.IsAuto.Value)
            {
                method.Finish();
                return;
            }

            // Counts down by TimeEx.unscaledDeltaTime. For example, a 5-second limit ends after
            // roughly 5 seconds of frames, and then StateEnterCore's wait loop exits.
            method.SelectLimitTimer -= TimeEx.unscaledDeltaTime;
    }

        protected override IEnumerator StateEnterCore()
        {
            // 分岐で止まってても経過時間は動かないとだめ
            updateTime = true;
            // Quest and Wave passives and status effects keep ticking during the choice, with
            // isBattleAction left false.
            updateStatus = true;
            passiveActiveFlag = PassiveActiveFlag.Quest | PassiveActiveFlag.Wave;

            BranchModel branchModel = model.BranchModel;
            QuestBranchUI branchUI = view.BranchUI;

            branchUI.SetArrowRotation(model.CurrentStage.BranchType);
            branchUI.gameObject.SetActive(true);

            // Whether the success-direction button can be pressed follows IsBranchable.
            branchUI.SetButtonInteractable(branchModel.SuccessDestination, (bool)branchModel.IsBranchable);
            selectedDestination = GetAutoDestination();

            while(branchModel.SelectLimitTimer > 0)
                yield return null;

            branchUI.gameObject.SetActive(false);

            var wave = model.Wave;
            // Success means the chosen side equals SuccessDestination. For example, with success
            // Up, choosing Up gives IsClear 1 and SuccessWaveId, while Down gives 0 and
            // FailedWaveId.
            var isSuccess = selectedDestination == branchModel.SuccessDestination;
            wave.IsClear = isSuccess ? 1 : 0;

            int nextWaveId = isSuccess ? branchModel.SuccessWaveId : branchModel.FailedWaveId;
            wave.OverrideNextWave(nextWaveId);
            // A null Next only logs an error; the state still goes on to WaveEnd.
            if(wave.Next == null)
                Debug.LogError("最終waveに分岐が設定されている.");

            // 背景の切り替え
            var backgrounds = model.CurrentStage.GetComponentsInChildren<StageBackground>();
            foreach(var background in backgrounds)
            {
                // Only flagged backgrounds change layer: Up picks DestUpLayer and anything else
                // picks DestDownLayer.
                if (background.IsChangeLayerWhenBranch)
                {
                    StageLayer nextLayer = selectedDestination == StageBranchDestination.Up ? background.DestUpLayer : background.DestDownLayer;
                    background.Layer = nextLayer;
                }
            }

            var currentBranchType = model.CurrentStage.BranchType;

            var buddies = ActorManager.Instance.MyActors.AlivesAfterDeads;
            for (var i = 0; i < buddies.Count; ++i)
            {
                var buddy = (MyBuddy) buddies[i];
                // The state name combines the branch type number, the destination number and the
                // buddy's index in AlivesAfterDeads, so the first buddy's name ends in _0.
                buddy.BuddyAnimator.Play($"Branch_{(int) currentBranchType}_{(int) selectedDestination}_{i}");
            }
            // Gives the branch animations half a second before the transition.
            yield return new WaitForSeconds(0.5f);



            model.TransitionState(QuestState.WaveEnd);
        }

        /// <summary>
        /// A branchable stage returns the success side. Otherwise it returns the opposite side, so
        /// if success is Up the default is Down and the wave ends with IsClear 0.
        /// </summary>
        private StageBranchDestination GetAutoDestination()
        {
            BranchModel method = model.BranchModel;
            if((bool) method.IsBranchable)
                return model.BranchModel.SuccessDestination;

            return method.SuccessDestination == StageBranchDestination.Up ? StageBranchDestination.Down : StageBranchDestination.Up;
        }

        /// <summary>
        /// Each click records the side first and then calls Finish.
        /// </summary>
        private void SetDestSelectButton()
        {
            var branchModel = model.BranchModel;
            view.BranchUI.UpButtonOnClickAsObservable.Subscribe(_ =>
            {
                selectedDestination = StageBranchDestination.Up;
                branchModel.Finish();
            }).AddTo(LifecycleDisposable);

            view.BranchUI.DownButtonOnClickAsObservable.Subscribe(_ =>
            {
                selectedDestination = StageBranchDestination.Down;
                branchModel.Finish();
            }).AddTo(LifecycleDisposable);
        }
    }
}
