/*
 * Plays the move between waves. After any wave-start scripts, each living buddy is put on its
 * action animation and the camera follows the lead actor with parallax. Status and warning updates
 * start after a fixed 0.75-second delay. OnStateUpdate then counts actionTimer down and moves to
 * WaveStart when it runs out, advancing the floor until then. The exit hook gives motion and depth
 * control back to every buddy.
 */
using System.Collections;
using System.Linq;
using Jallalio.Quest.Model;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>次Wave移動スタートPresenter</summary>
    public class ToNextWavePresenter : QuestCyclePresenter
    {
        /// <summary>
        /// Used both as the delay before status updates begin and as the amount trimmed from each
        /// animation length, so the delay and the countdown together last about as long as the
        /// longest animation.
        /// </summary>
        private const float OUT_SIDE_SCREEN_TIME = 0.75f;

        /// アクション時間
        private float actionTimer;

        /// <summary>
        /// The camera's local position at entry, used as the parallax baseline.
        /// </summary>
        private Vector3 startCameraPosition;

        [Inject]
        public ToNextWavePresenter(FSM.FiniteStateMachine fsm) : base(fsm) { }

        protected override void OnEveryStateExit(FSM.State to, FSM.ITransition via)
        {
            base.OnEveryStateExit(to, via);

            foreach (MyBuddy buddy in ActorManager.Instance.MyActors.Buddys.Values)
            {
                buddy.IsOverrideMotion = true;
                buddy.MainActor.Depth.IsUpdate = true;
            }
        }

        protected override IEnumerator StateEnterCore()
        {
            updateTime = true;

            yield return LoadAdvAtWaveStart();

            var wave = model.Wave;

            var actionId = wave.Current.action_id;

            var buddies = ActorManager.Instance.MyActors.AlivesAfterDeads;
            for (int i = 0; i < buddies.Count; i++)
            {
                var buddy = (MyBuddy) buddies[i];
                buddy.IsNoDead = true;
                buddy.IsOverrideMotion = false;
                // During the move, the animator owns the buddy's motion and depth, and buddies
                // cannot die; the exit hook restores motion override and depth updates.
                buddy.MainActor.Depth.IsUpdate = false;

                // The animator state name combines the wave's action id with the buddy's index in
                // AlivesAfterDeads, so each slot has its own clip.
                buddy.BuddyAnimator.Play($"Action_{model.Wave.Current.action_id}_{i}");
                // A zero-length Update makes the animator apply the state just played, so the
                // state info read next gives that clip's length.
                buddy.BuddyAnimator.Update(0.0f);
                buddy.WireObject.SetTarget(model.CurrentStage.ActionType);

                var animationTime = buddy.BuddyAnimator.GetCurrentAnimatorStateInfo(0).length - OUT_SIDE_SCREEN_TIME;
                if (actionTimer < animationTime)
                {
                    actionTimer = animationTime;
                }
            }

            // カメラ位置更新
            var questCamera = QuestCameraManager.Instance.QuestCamera;
            startCameraPosition = questCamera.transform.localPosition;

            model.CurrentStage.BackgroundsList.ForEach(bg => bg.SetInitPosition());
            // On every LateUpdate the camera follows the first living actor along the action path,
            // and the backgrounds shift by the camera's offset from its start position.
            questCamera.LateUpdateAsObservable()
                      .Subscribe(_ =>
                      {
                          questCamera.UpdatePosition(wave.Current.action_id, ActorManager.Instance.MyActors.Alives.First().transform.position);
                          model.CurrentStage.UpdateParallax(startCameraPosition, questCamera.transform.localPosition);
                      })
                      .AddTo(OnStateDisposable);

            // NOTE: 画面外に出てから移動開始するのを調整
            yield return new WaitForSeconds(OUT_SIDE_SCREEN_TIME);

            updateStatus = true;
            passiveActiveFlag = PassiveActiveFlag.Quest | PassiveActiveFlag.Wave;
        }

        public override void OnStateUpdate()
        {
            base.OnStateUpdate();

            // 個数や距離の更新
            var deltaTime = TimeEx.deltaTime;

            // updateStatus is set only after the initial delay, so the countdown and floor
            // movement wait for the buddies to leave the screen.
            if (updateStatus)
            {
                var warningModel = model.WarningModel;
                // The warning gauge rises at its per-second move rate scaled by the frame time.
                warningModel.UpdateGauge(warningModel.Current.increase_value_move * deltaTime);

                actionTimer -= deltaTime;
                if (actionTimer < 0.0f)
                {
                    model.TransitionState(QuestState.WaveStart);
                }
                else
                {
                    model.CurrentStage.QuestFloor.UpdateFloor(deltaTime);
                }
            }
        }

        /// <summary>
        /// Plays the current wave's WaveStart scripts in priority order, skipping any already
        /// flagged and marking each after it finishes.
        /// </summary>
        private IEnumerator LoadAdvAtWaveStart()
        {
            var advModels = model.QuestAdvModels.Where(adv => adv.SituationType == AdvSituationType.WaveStart)
                .Where(adv => adv.QuestAdv.situation_val_1 == model.Wave.Current.wave_id)
                .OrderBy(view => view.QuestAdv.priority);

            foreach (var adv in advModels)
            {
                if (adv.AlreadyPlaying)
                    continue;

                yield return LoadAdv(adv.QuestAdv.script_file);
                adv.AlreadyPlaying = true;
            }
        }
    }
}
