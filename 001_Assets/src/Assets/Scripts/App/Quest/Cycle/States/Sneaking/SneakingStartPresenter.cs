/*
 * Drives an active sneak. On entry it sets up the item menu and scenario scripts, starts the
 * release motion on the first living buddy, and after one second sets isRelease. From then on
 * OnStateUpdate advances ReleaseTimer and the warning gauge each frame. The ReleaseTimer
 * subscription made on first entry compares the timer with ReleaseTime and ReleaseLimitTime and
 * calls Finish. OnFinish then closes the progress bar and moves to SneakingSuccess or
 * SneakingFailed. Using the gimmick item jumps the timer straight to ReleaseTime, so it ends
 * through the same success path.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Jallalio.Model;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>スニーク開始Presenter</summary>
    public class SneakingStartPresenter : QuestCyclePresenter
    {
        /// <summary>
        /// Set false at entry and true one second later. Until then, the timer and warning gauge
        /// stand still and the gimmick menu's open button is ignored.
        /// </summary>
        private bool isRelease;

        [Inject]
        public SneakingStartPresenter(FSM.FiniteStateMachine fsm) : base(fsm) { }

        protected override void OnFirstStateEnter(FSM.State from, FSM.ITransition via)
        {
            base.OnFirstStateEnter(from, via);

            var sneakingModel = model.SneakingModel;
            var gimmickUI = view.GimmickUI;

            // These subscriptions are made only on the first entry and are bound to
            // LifecycleDisposable, so they serve every later entry into this state.
            sneakingModel.OnFinish
                .Subscribe(value =>
                {
                    if (value)
                    {
                        gimmickUI.ProgressBar.ExitAnalyzing(value);
                        model.TransitionState(QuestState.SneakingSuccess);
                    }
                    else
                    {
                        gimmickUI.ProgressBar.ExitAnalyzing(value);
                        model.TransitionState(QuestState.SneakingFailed);
                    }
                })
                .AddTo(LifecycleDisposable);
            sneakingModel.ReleaseTimer
                .Subscribe(value =>
                {
                    var progressUI = gimmickUI.ProgressBar;
                    progressUI.SetProgressGauge(value, sneakingModel.ReleaseTime);
                    progressUI.SetLimitGauge(value, sneakingModel.ReleaseLimitTime);

                    // Success is tested first, so if both thresholds are reached in the same step
                    // the sneak succeeds. For example, with ReleaseTime 5 and ReleaseLimitTime 4
                    // the timer reaches 4 first and the sneak fails. With ReleaseTime 3 and
                    // ReleaseLimitTime 6 it succeeds at 3.
                    if (value >= sneakingModel.ReleaseTime)
                        sneakingModel.Finish(true);
                    else if (value >= sneakingModel.ReleaseLimitTime)
                        sneakingModel.Finish(false);
                })
                .AddTo(LifecycleDisposable);

            // UI初回生成
            CreateItemMenu();
        }

        protected override IEnumerator StateEnterCore()
        {
            updateTime = true;
            updateStatus = true;
            passiveActiveFlag = PassiveActiveFlag.Quest | PassiveActiveFlag.Wave;

            var gimmickUI = view.GimmickUI;
            var sneakingModel = model.SneakingModel;
            model.InSneaking.Value = true;
            // Resetting isRelease here keeps a re-entry from advancing the timer before the
            // release motion starts.
            isRelease = false;

            // UI更新
            SetItemMenu();

            yield return LoadAdvAtGimmickStart();

            // チュートリアル時はルールを表示しておく
            if (model.IsTutorial)
            {
                foreach (var ev in model.TutorialData.WaveEvents)
                {
                    if (ev.WaveId != model.Wave.Current.wave_id)
                        continue;
                    if (ev.HowToPlayType != Tutorial.TutorialQuestWave.QuestHowToPlayType.WaveEventStart)
                        continue;

                    OpenHowToPlayPopup(ev.HowToPlayId);
                }
            }

            // The first living actor is treated as a MyBuddy; it performs the release motion,
            // anchors the progress bar and is used again for the item voice.
            var buddy = ActorManager.Instance.MyActors.Alives.First() as MyBuddy;

            var motionId = sneakingModel.QuestGimmick.release_motion_id;
            if (motionId != (int) WaveGimmickReleaseMotionType.NONE)
            {
                var tool = buddy.CreateGimmickTool(motionId);
                if (motionId == (int) WaveGimmickReleaseMotionType.DISGUISE)
                {
                    // The disguise tool is moved to the disguise bone every frame. Tying the
                    // subscription to the tool's GameObject ends it when that object is destroyed.
                    buddy.UpdateAsObservable().Subscribe(_ =>
                    {
                        // 若干追従が遅れて見えるので
                        tool.transform.position = buddy.MainActor.GetBoneWorldPosition(Constants.SPINE_BORN_DISGUISE_POINT);
                    }).AddTo(tool.gameObject);
                }
            }

            // The animator state name is built from the motion id, so the NONE id still plays its
            // own Gimmick_ state.
            buddy.BuddyAnimator.Play($"Gimmick_{motionId}");

            // NOTE: 影で半透明にしてる間にメニューを閉じる
            yield return new WaitForSeconds(1.0f);
            isRelease = true;

            // NOTE: メニューの表示はwave_popで行われており、除去されるタイミングが合わないためここで行う
            var itemUI = view.ItemUI;
            if (itemUI.QuestMenu.IsOpen)
            {
                // When the quest menu is open, the gimmick menu is swapped in only after the close
                // callback runs. Otherwise the swap happens at once and the gimmick menu stays
                // closed.
                itemUI.QuestMenu.Close(() =>
                {
                    itemUI.QuestMenu.gameObject.SetActive(false);
                    itemUI.GimmickMenu.gameObject.SetActive(true);
                    itemUI.GimmickMenu.Open();
                });
            }
            else
            {
                itemUI.QuestMenu.gameObject.SetActive(false);
                itemUI.GimmickMenu.gameObject.SetActive(true);
            }

            var progressUI = gimmickUI.ProgressBar;

            // UI更新
            progressUI.SetPosition(buddy.MainActor.GetBoneWorldPosition(Constants.SPINE_BORN_HEAD_POINT));
            progressUI.gameObject.SetActive(true);
            // The warning flag is raised when the limit comes before the release time, meaning the
            // sneak will fail unless an item is used.
            var warning = sneakingModel.ReleaseLimitTime < sneakingModel.ReleaseTime;
            progressUI.SetWarningFlag(warning);
        }

        protected override void OnEveryStateExit(FSM.State to, FSM.ITransition via)
        {
            base.OnEveryStateExit(to, via);

            // NOTE: メニューの表示はwave_popで行われており、除去されるタイミングが合わないためここで行う
            var itemUI = view.ItemUI;
            if (itemUI.GimmickMenu.IsOpen)
            {
                itemUI.GimmickMenu.Close(() =>
                {
                    itemUI.GimmickMenu.gameObject.SetActive(false);
                    itemUI.QuestMenu.gameObject.SetActive(true);

                    // The quest menu is re-enabled but opened only if it has item buttons.
                    if (itemUI.QuestMenu.ItemButtonList.IsNullOrNotAny())
                        return;

                    itemUI.QuestMenu.Open();
                });
            }
            else
            {
                itemUI.GimmickMenu.gameObject.SetActive(false);
                itemUI.QuestMenu.gameObject.SetActive(true);
            }
        }

        public override void OnStateUpdate()
        {
            base.OnStateUpdate();

            // スニーク中の計算
            var deltaTime = TimeEx.deltaTime;

            if (isRelease)
            {
                var sneakingModel = model.SneakingModel;
                sneakingModel.ReleaseTimer.Value += deltaTime;

                var warningModel = model.WarningModel;
                // The gauge rises by its per-second gimmick rate scaled by the frame time, e.g. a
                // rate of 2 over a 0.016 s frame adds 0.032.
                warningModel.UpdateGauge(warningModel.Current.increase_value_gimmick * deltaTime);
            }
        }

        /// <summary>
        /// This extends the base status update with a floor update on the same delta time.
        /// </summary>
        protected override void UpdateStatus(float deltaTime, PassiveActiveFlag passiveActiveFlag, bool inBattleAction = false)
        {
            base.UpdateStatus(deltaTime, passiveActiveFlag, inBattleAction);

            model.CurrentStage.QuestFloor.UpdateFloor(deltaTime);
        }

        #region UI関連

        /// <summary>
        /// This runs once from the first entry. It adds the single item button that SetItemMenu
        /// later reads with First(), and it lets the open button work only after release.
        /// </summary>
        private void CreateItemMenu()
        {
            var itemMenuUI = view.ItemUI.GimmickMenu;

            itemMenuUI.OpenButtonOnClickAsObservable
                .Where(_ => isRelease)
                .Subscribe(_ => itemMenuUI.Open())
                .AddTo(LifecycleDisposable);

            itemMenuUI.CloseButtonOnClickAsObservable
                .Subscribe(_ => itemMenuUI.Close())
                .AddTo(LifecycleDisposable);

            var itemButton = QuestItemButton.Create(itemMenuUI.MenuBackgroundTransform);
            itemMenuUI.ItemButtonList.Add(itemButton);
        }

        private void SetItemMenu()
        {
            var itemUI = view.ItemUI;
            var sneakingModel = model.SneakingModel;
            var itemId = sneakingModel.QuestGimmick.item_id;
            var item = LocalUser.Instance.FindItem(itemId);

            // A missing item is replaced by a zero-amount model, so the button shows 0 and is not
            // interactable.
            item ??= new ItemModel(itemId, 0);

            // The tutorial always shows a count of 1, so the button is enabled even when the
            // player owns none.
            int? nullableItemCount = model.IsTutorial ? 1 : item.amount;
            var itemButton = itemUI.GimmickMenu.ItemButtonList.First();
            itemButton.SetTexture(itemId);
            itemButton.SetItemCount(nullableItemCount);
            itemButton.SetInteractable(nullableItemCount is > 0);
            // Clicking plays the item voice and decrements the stored amount. It sets the timer to
            // ReleaseTime, which makes the ReleaseTimer subscription report success, and it marks
            // IsReleasedByItem so the success state plays its cut-in. The use is also recorded for
            // scoring and written out. This subscription is added on every entry and bound to
            // OnStateDisposable.
            itemButton.OnClickAsObservable.Subscribe(_ =>
            {
                var buddy = ActorManager.Instance.MyActors.Alives.First() as MyBuddy;
                buddy.MainActor.PlayVoice(Actor.VoiceType.GimmickItem);

                item.Update(item.amount - 1);
                sneakingModel.ReleaseTimer.Value = sneakingModel.ReleaseTime;
                sneakingModel.IsReleasedByItem = true;

                ScoreEvent.Instance.SetUseGimmickItem(itemId);
                QuestUseItemManager.Instance.Write(ScoreEvent.Instance.GetUseItemList);
            }).AddTo(OnStateDisposable);
        }

        #endregion

        /// <summary>
        /// Plays the current wave's GimmickStart scripts in priority order, skipping any marked
        /// AlreadyPlaying and marking each after it completes.
        /// </summary>
        private IEnumerator LoadAdvAtGimmickStart()
        {
            var advModels = model.QuestAdvModels.Where(adv => adv.SituationType == AdvSituationType.GimmickStart)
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
