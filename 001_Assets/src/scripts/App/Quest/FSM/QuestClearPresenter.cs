/*
 * Runs the quest-clear sequence. It plays the clear BGM and a voice, hides the HUD and clears the
 * warning vignette. A tutorial plays the clear effect and the quest-clear ADVs, then calls the
 * tutorial clear API and stops without changing state. Otherwise it records clear stats in
 * ScoreEvent, totals the score points, and builds both the clear-API observable and the clear
 * effect. It zips them so the Result transition happens only after both have emitted. The API
 * observable builds the result model before it signals, so that model is ready when Result begins.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Cysharp.Threading.Tasks;
using Spy.Quest;
using Jallalio.Master;
using Jallalio.Networking;
using Jallalio.Quest.Model;
using Jallalio.Quest.Result;
using UniRx; using Unit = UniRx.Unit;
using UniRx.Triggers;
using UnityEngine;
using Presenter = Zenject.IInitializable;
using isClearMissionTuple = System.Tuple<bool, bool, bool>;

namespace Jallalio.Quest
{
    /// <summary>
    ///     クエスト終了時の処理を担当
    /// </summary>
    public class QuestClearPresenter : QuestCyclePresenter
    {
        public QuestClearPresenter([Zenject.Inject] Jallalio.FSM.FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override System.Collections.IEnumerator StateEnterCore()
        {
            SoundManager.Instance.PlayBGM(CueName.GetBGM(BGMType.Clear));
            // Needs at least one alive buddy, because First() throws on an empty sequence.
            ActorManager.Instance.MyActors.Alives.First().MainActor.PlayVoice(Actor.VoiceType.QuestClear);

            view.HeaderUI.gameObject.SetActive(false);
            view.FooterUI.gameObject.SetActive(false);
            view.ItemUI.SetActive(false);
            view.BattleUI.SetActiveEnemyHpGauge(false);
            // クエストクリアしたら警告を0にする
            view.HeaderUI.WarningUI.SetWarningVignette(0);

            // The tutorial branch ends with yield break, so no Result transition is started here.
            if(model.IsTutorial)
            {
                yield return QuestClearEffect().StartAsCoroutine();
                yield return LoadAdvAtQuestClear();
                QuestManager.TutorialClearAPI(model.TutorialData.NextStatus);
                yield break;
            }

            // These ScoreEvent values are written first because the mission result and the lists
            // passed to the API are read from ScoreEvent.
            ScoreEvent.Instance.SetClearTime(model.ElapsedTime.Value);
            int count = QuestMissionCalculator.GetMissionQuestSuccessCount(ScoreEvent.Instance, model.QuestId);
            ScoreEvent.Instance.SetClearQuestMissionCount(count);
            ScoreEvent.Instance.SetWarningLvWhenClear((int)model.WarningModel.WarningLv.Value);
            int scorePoint = 0;
            // Adds up the points for every score entry of the quest. For example, entries worth
            // 100 and 50 give 150.
            foreach(var questScore in QuestScore.Gets(model.Quest.quest_score_id))
                scorePoint += ScoreEvent.Instance.GetScorePoint(questScore);

            // No request is sent yet: Observable.Create defers the call until Zip subscribes
            // below.
            var api = QuestClearAPI(model.QuestId, (string) model.Token, model.Deck.id,
                                    ScoreEvent.Instance.GetWaveResultList.ToArray(),
                                    ScoreEvent.Instance.GetUseItemList.ToArray(),
                                    QuestMissionCalculator.GetMissionQuestResult(ScoreEvent.Instance, model.QuestId),
                                    ScoreEvent.Instance.GetUseActiveSkillList.Count,
                                    ScoreEvent.Instance.GetUseJallalioBurstList.Count,
                                    scorePoint);
            var clearEffect = QuestClearEffect();

            // QuestClear演出とQuestClearAPIの両方が終わるまでまつ
            Observable.Zip(api, clearEffect).Subscribe(_ =>
            {
                TouchGuard.Instance.Hide();
                model.TransitionState(QuestState.Result);
            }).AddTo(OnStateDisposable);
        }

        /// <summary>
        ///     クエストクリアAPIをReactiveに叩く
        /// </summary>
        private IObservable<Unit> QuestClearAPI(int questId, string token, int deckNo, Tuple<int, int>[] waveList,
                                                Tuple<int, int>[] useItemList, isClearMissionTuple isClearMissions,
                                                int activeSkillCount, int jallalioBurstCount, int score)
        {
            // The returned Subscribe handle becomes the subscription's disposable, so disposing it
            // also drops the API subscription.
            return Observable.Create((IObserver<Unit> observer) =>
            {
                return API.QuestClear(questId, token, deckNo, waveList, useItemList, isClearMissions, activeSkillCount, jallalioBurstCount, score)
                          .Take(1)  // 1回発行したら勝手に離脱する
                          .Subscribe((RequestObject<ResponseClear> res) =>
                          {
                              // Builds the result before signaling, so the Result state finds it
                              // ready.
                              model.CreateResult(res.Response);
                              observer.OnNext(Unit.Default);
                              observer.OnCompleted();
                          });
            });
        }

        /// <summary>
        ///     クエストクリア演出
        /// </summary>
        private IObservable<Unit> QuestClearEffect()
        {
            return OverlayEffectManager.Instance.QuestClearEffect.Play(null, null);
        }

        private IEnumerator LoadAdvAtQuestClear()
        {
            // Unlike battle-win ADVs, every QuestClear ADV plays regardless of wave, in ascending
            // priority.
            var advModels = model.QuestAdvModels
                                 .Where(adv => adv.SituationType == AdvSituationType.QuestClear)
                                 .OrderBy(view => view.QuestAdv.priority);

            foreach(var adv in advModels)
            {
                // Skips scripts that have already played and marks each one only after LoadAdv
                // returns.
                if(adv.AlreadyPlaying) continue;
                yield return LoadAdv(adv.QuestAdv.script_file);
                adv.AlreadyPlaying = true;
            }
        }
    }
}
