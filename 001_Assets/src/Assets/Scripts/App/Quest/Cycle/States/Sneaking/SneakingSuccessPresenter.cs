/*
 * Runs the sneaking-success sequence. It plays the success jingle and, if the item was used, a
 * cut-in. It then applies the warning and SP bonuses, records drops and the result, and plays the
 * gimmick success together with the party's win animation. Last, it plays matching scenario
 * scripts and moves to WaveEnd. The exit hook hides the progress bar and clears InSneaking, as the
 * failure state does.
 */
using System.Collections;
using System.Linq;
using Jallalio.Quest.Model;
using UniRx;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>スニーク成功Presenter</summary>
    public class SneakingSuccessPresenter : QuestCyclePresenter
    {
        [Inject]
        public SneakingSuccessPresenter(FSM.FiniteStateMachine fsm) : base(fsm) { }

        protected override void OnEveryStateExit(FSM.State to, FSM.ITransition via)
        {
            base.OnEveryStateExit(to, via);

            view.GimmickUI.ProgressBar.gameObject.SetActive(false);
            model.InSneaking.Value = false;
        }

        protected override IEnumerator StateEnterCore()
        {
            updateTime = true;
            var sneakingModel = model.SneakingModel;
            model.Wave.IsClear = 1;

            // NOTE: 攻撃スキップと同時に再生したいのだがそういった仕組みが備わっていない
            SoundManager.Instance.PlaySE("Jingle_Success");

            // IsReleasedByItem is set only by the item button in SneakingStartPresenter, so a
            // sneak won by waiting skips the cut-in.
            if (sneakingModel.IsReleasedByItem)
            {
                yield return PlayCutIn();
            }

            ActorManager.Instance.MyActors.MainActors.ForEach(actor =>
            {
                actor.SetSpineAnimatorState(SpineAnimatorState.Idle.GetString(), true);
            });

            // The bonus is negated because UpdateGauge adds its argument; a bonus of 10 lowers the
            // gauge by 10.
            var warningValue = -sneakingModel.QuestGimmickDetail.success_warning_value_bonus;
            model.WarningModel.UpdateGauge(warningValue);

            foreach (var buddy in ActorManager.Instance.MyActors.Alives)
            {
                var value = sneakingModel.QuestGimmickDetail.success_sp_bonus;
                buddy.SpRecover(value);
            }

            // スニーク中に獲得したドロップアイテムの書き込み
            model.ItemDropModel.SetItemDropCount(model.Wave.Current.wave_id);
            ScoreEvent.Instance.SetGimmickResult(true);

            // 攻撃アニメーションとギミック再生
            var gimmickStream = model.CurrentStage.QuestGimmick.PlaySuccess();
            var actorStream = ActorManager.Instance.MyActors.SetSpineAnimatorStateObservable(SpineAnimatorState.Win);
            // Zipping the two streams makes the coroutine wait on both the gimmick effect and the
            // win animation before the scripts play.
            yield return Observable.Zip(gimmickStream, actorStream).StartAsCoroutine();

            yield return LoadAdv();

            model.TransitionState(QuestState.WaveEnd);
        }

        /// <summary>脱出成功演出再生</summary>
        private IEnumerator PlayCutIn()
        {
            // The footer and item UI stay hidden for the whole cut-in and are shown again after
            // it.
            view.FooterUI.SetActive(false);
            view.ItemUI.SetActive(false);

            // The cut-in shows the first living actor's character, in disguise when the release
            // motion is DISGUISE.
            var cutinActor = (MyActor) ActorManager.Instance.MyActors.Alives.First().MainActor;
            var unitId = cutinActor.UnitId;
            var isDisguised = model.SneakingModel.QuestGimmick.release_motion_id == (int) WaveGimmickReleaseMotionType.DISGUISE;

            var cutIn = OverlayEffectManager.Instance.GimmickReleaseCutIn;
            cutIn.SetChar(cutinActor.CharacterId, isDisguised);
            yield return cutIn.PlayAsCoroutine();

            view.FooterUI.SetActive(true);
            view.ItemUI.SetActive(true);
        }

        /// <summary>
        /// Plays, in priority order, the current wave's GimmickEnd scripts whose situation_val_2 is
        /// NORMAL. This is the success counterpart of the TIME_OVER filter in
        /// SneakingFailedPresenter.
        /// </summary>
        private IEnumerator LoadAdv()
        {
            var advModels = model.QuestAdvModels.Where(adv =>
                {
                    if (adv.SituationType != AdvSituationType.GimmickEnd)
                        return false;
                    if (adv.QuestAdv.situation_val_1 != model.Wave.Current.wave_id)
                        return false;
                    if (adv.QuestAdv.situation_val_2 != (int) SneakingFailedType.NORMAL)
                        return false;

                    return true;
                })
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
