/*
 * Runs the sneaking-failure sequence: it applies the failure penalties, plays the gimmick's
 * failure effect, optionally applies a status effect, plays matching scenario scripts, and then
 * moves the quest on to a battle or to wave end. Which branch is taken comes from the gimmick
 * detail's effect_value_1. The meaning of effect_value_2 depends on that branch: it is an effect
 * type when a status effect is applied, and an encounter id when a battle follows. The exit hook
 * hides the progress bar and clears InSneaking, which SneakingSuccessPresenter also does, so
 * either outcome leaves sneaking off.
 */
using System.Collections;
using System.Linq;
using Jallalio.Model;
using Jallalio.Quest.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>スニーク失敗Presenter</summary>
    public class SneakingFailedPresenter : QuestCyclePresenter
    {
        [Inject]
        public SneakingFailedPresenter(FSM.FiniteStateMachine fsm) : base(fsm) { }

        protected override void OnEveryStateExit(FSM.State to, FSM.ITransition via)
        {
            base.OnEveryStateExit(to, via);

            view.GimmickUI.ProgressBar.gameObject.SetActive(false);
            model.InSneaking.Value = false;
        }

        protected override IEnumerator StateEnterCore()
        {
            updateTime = true;

            foreach (var buddy in ActorManager.Instance.MyActors.Buddys.Values)
            {
                // Buddies can only be kept from dying in the tutorial. The damage subscription
                // turns a fatal hit into the down state and any other hit into the looping Damage
                // animation, and it is bound to OnStateDisposable.
                buddy.IsNoDead = model.IsTutorial;
                buddy.OnDamageDisplay.Subscribe(value =>
                {
                    if (buddy.IsDead)
                    {
                        buddy.IsDown.Value = true;
                    }
                    else
                    {
                        buddy.SetSpineAnimatorState(SpineAnimatorState.Damage, true);
                    }
                }).AddTo(OnStateDisposable);
            }

            var sneakingModel = model.SneakingModel;

            // Zero marks the wave as not cleared; SneakingSuccessPresenter stores 1 here.
            model.Wave.IsClear = 0;

            ActorManager.Instance.MyActors.MainActors.ForEach(actor =>
            {
                actor.SetSpineAnimatorState(SpineAnimatorState.Idle.GetString(), true);
            });

            var warningValue = sneakingModel.QuestGimmickDetail.failed_warning_value_penalty;
            // A positive penalty raises the warning gauge, whereas the success path passes a
            // negated bonus.
            model.WarningModel.UpdateGauge(warningValue);

            foreach (var buddy in ActorManager.Instance.MyActors.Alives)
            {
                var value = sneakingModel.QuestGimmickDetail.failed_sp_penalty;
                buddy.SpDamage(value);
            }

            ScoreEvent.Instance.SetGimmickResult(false);

            // ギミック失敗演出
            model.CurrentStage.QuestGimmick.PlaySE();
            yield return model.CurrentStage.QuestGimmick.PlayFailed().StartAsCoroutine();

            var gimmickFailedType = sneakingModel.QuestGimmickDetail.effect_value_1;
            if (gimmickFailedType == (int) WaveGimmickFailedType.STATUS_EFFECT_APPLY)
            {
                var effectId = sneakingModel.QuestGimmickDetail.effect_value_3;
                var effectType = sneakingModel.QuestGimmickDetail.effect_value_2;
                var targets = ActorManager.Instance.MyActors.Alives.Select(buddy => buddy.MainActor).ToArray();

                var effectModel = new EffectModel(effectId, effectType);
                var effects = StatusEffectCreator.CreateEffect(effectModel, null, targets, SkillCategory.GimmickSkill);
                StatusEffectCreator.ApplyStatusEffect(effects, SkillCategory.GimmickSkill);

                // A zero-delta status update runs with the quest and wave passive flags so the
                // newly applied effects are evaluated at once, and the one-second wait gives them
                // time to be seen.
                UpdateStatus(0.0f, PassiveActiveFlag.Quest | PassiveActiveFlag.Wave);

                yield return new WaitForSeconds(1.0f);
            }

            yield return LoadAdv();

            switch (gimmickFailedType)
            {
                case (int) WaveGimmickFailedType.GO_TO_BATTLE:
                    var encounterId = sneakingModel.QuestGimmickDetail.effect_value_2;
                    model.BattleModel.Set(encounterId, BattleFactor.GimmickFailed);
                    model.TransitionState(QuestState.BattleStart);
                    break;

                case (int) WaveGimmickFailedType.STATUS_EFFECT_APPLY:
                    model.TransitionState(QuestState.WaveEnd);
                    break;

                // An unknown type only logs an error and calls no TransitionState, so the quest
                // stays in this state.
                default:
                    Debug.LogError($"ギミックタイプ{gimmickFailedType}は定義されていません");
                    break;
            }
        }

        /// <summary>
        /// Plays, in ascending priority, the GimmickEnd scripts for the current wave whose
        /// situation_val_2 is TIME_OVER. Each one is flagged AlreadyPlaying after its script
        /// finishes, so later passes skip it.
        /// </summary>
        private IEnumerator LoadAdv()
        {
            var advModels = model.QuestAdvModels.Where(adv =>
                {
                    if (adv.SituationType != AdvSituationType.GimmickEnd)
                        return false;
                    if (adv.QuestAdv.situation_val_1 != model.Wave.Current.wave_id)
                        return false;
                    if (adv.QuestAdv.situation_val_2 != (int) SneakingFailedType.TIME_OVER)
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
