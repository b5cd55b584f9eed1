/*
 * Handles the state entered after a battle is won. One coroutine, started by the base class, runs
 * each step in turn and waits for each yield to finish. It ends the battle, keeps or defaults the
 * wave result, and resets each buddy's change flag, skill-wait flags and battle passives. It then
 * clears queued skills and the timeline, releases item registrations, and plays the win animation.
 * Next it plays the unplayed battle-win ADVs for the current wave. Finally it disposes the battle
 * subscriptions and moves to WaveEnd.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Cysharp.Threading.Tasks;
using Jallalio.Master;
using Jallalio.Networking;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UniRx;
using UnityEngine;
using Presenter = Zenject.IInitializable;

namespace Jallalio.Quest
{
    /// <summary>
    ///     バトルに勝利下時の処理を担当
    /// </summary>
    public class BattleWinPresenter : QuestCyclePresenter
    {
        public BattleWinPresenter([Zenject.Inject] Jallalio.FSM.FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override IEnumerator StateEnterCore()
        {
            updateTime = true;
            model.InBattle.Value = false;
            // A result already recorded for this wave is kept. Only an unset result is defaulted
            // to cleared (1).
            if(!model.Wave.IsClear.HasValue)
                model.Wave.IsClear = 1;

            foreach(MyBuddy b in ActorManager.Instance.MyActors.Buddys.Values)
            {
                b.IsChange.Value = false;
                b.MainActor.ActiveSkill.IsWait.Value = false;
                b.MainActor.JallalioBurst.IsWait.Value = false;
                // Passives that were turned on under the Battle flag are turned off for each
                // buddy.
                b.InactivePassiveSkill(PassiveActiveFlag.Battle, reset: true);
            }

            SkillQueue.Instance.Clear();
            view.BattleUI.TimeLineUI.gameObject.SetActive(false);
            TimeLineManager.Instance.DestroyPinAll();

            UnRegisterItem();

            // Waits until the win animation observable completes before any ADV starts.
            yield return ActorManager.Instance.MyActors.SetSpineAnimatorStateObservable(SpineAnimatorState.Win).StartAsCoroutine();

            yield return LoadAdvAtBattleWin();

            // Battle subscriptions are disposed only after the win animation and the ADVs have
            // finished, right before leaving for WaveEnd.
            model.BattleModel.OnBattleDisposable.DisposeSafe();
            model.TransitionState(QuestState.WaveEnd);
        }

        /// <summary>
        ///     バトル勝利時のADVを再生する
        /// </summary>
        private IEnumerator LoadAdvAtBattleWin()
        {
            // Keeps BattleWin ADVs whose situation_val_1 equals the current wave_id and sorts them
            // by ascending priority. For example, priorities 2 and 1 play in the order 1, then 2.
            var advModels = model.QuestAdvModels
                                 .Where(adv => adv.SituationType == AdvSituationType.BattleWin)
                                 .Where(adv => adv.QuestAdv.situation_val_1 == model.Wave.Current.wave_id)
                                 .OrderBy(adv => adv.QuestAdv.priority);

            foreach(var adv in advModels)
            {
                // The flag is set only after LoadAdv returns, so a script that has finished is not
                // played again on a later win.
                if(adv.AlreadyPlaying) continue;
                yield return LoadAdv(adv.QuestAdv.script_file);
                adv.AlreadyPlaying = true;
            }
        }

        /// <summary>
        /// 使用したアイテムの登録を解除する
        /// </summary>
        private void UnRegisterItem()
        {
            // Every item model is unregistered, not only the ones that were used.
            foreach (var itemModel in model.ItemModelList)
            {
                itemModel.IsRegistered = false;
            }
        }
    }
}
