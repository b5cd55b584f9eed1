/*
 * Builds the quest HUD and the player's party when the first quest state is entered, then plays
 * the quest opening. OnFirstStateEnter wires the header buttons, the reactive texts and gauges,
 * the failure and retry popup, the item menu, the party slots and their status panels. These are
 * subscriptions on model, actor and view observables, kept in LifecycleDisposable, a buddy's or
 * status UI's GameObject, or a buddy's OnChangeDisposable. StateEnterCore resets the shared
 * singletons, places the camera and buddies for the first wave, starts its BGM, fills the item
 * buttons and plays the start cut-in that moves the model to ToNextWave.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using Google.Protobuf;
using Pb;
using Jallalio.FSM;
using Jallalio.Model;
using Jallalio.Quest.Model;
using Jallalio.Quest.UI;
using Jallalio.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

namespace Jallalio.Quest
{
    /// <summary>
    /// Uses view, model, updateTime, bgmPlayback and LifecycleDisposable, which it does not declare
    /// itself.
    /// </summary>
    public class QuestStartPresenter : QuestCyclePresenter
    {
        public QuestStartPresenter([Inject]FiniteStateMachine fsm) : base(fsm)
        {
        }

        protected override void OnFirstStateEnter(State from, ITransition via)
        {
            base.OnFirstStateEnter(from, via);
            SetAutoButton();
            SetGameSpeedButton();
            SetPauseButton();
            SetItemDropText();
            SetElapsedTimeText();
            SetWarningGauge();
            SetQuestFailed();
            // Creates one button per item in list order, which SetItemMenu later pairs with
            // ItemModelList by index.
            CreateItemMenu();
            // Joins each buddy to ActorManager by slot, so it must run before CreateStatusUI,
            // which looks buddies up by slot index in Buddys.
            CreateMyActors();
            CreateStatusUI();
        }

        /// <summary>
        /// Coroutine that prepares the first wave and waits on the start cut-in before the quest
        /// leaves this state.
        /// </summary>
        protected override IEnumerator StateEnterCore()
        {
            // 経過時間を計りはじめる
            updateTime = true;

            // Empties the shared item-use record before SetScoreEventUseBoostItem and item presses
            // write to it again.
            QuestUseItemManager.Instance.Clear();

            // HUD表示
            view.HeaderUI.DefaultRightUIRoot.SetActive(!model.IsTutorial);
            view.HeaderUI.TutorialRightUIRoot.SetActive(false);
            // The footer and item menu stay hidden until the cut-in's second callback shows them
            // again.
            view.FooterUI.SetActive(false);
            view.ItemUI.SetActive(false);
            var wave = model.Wave;
            // Current and MaxWaveCount are read only after this call, which sets up the wave
            // sequence for this quest.
            wave.Init(model.QuestId, 1);
            view.HeaderUI.WaveProgressUI.Initialize(wave.MaxWaveCount);

            // The camera and every buddy take their start positions from the first wave's
            // action_id, cast to ActorActionType.
            QuestCameraManager.Instance.QuestCamera.InitPosition((ActorActionType)wave.Current.action_id);
            foreach (MyBuddy buddy in ActorManager.Instance.MyActors.Buddys.Values)
            {
                buddy.InitPosition((ActorActionType)model.Wave.Current.action_id);
            }

            // Plays BGM only when the first wave names a cue. Otherwise it logs an error and
            // bgmPlayback keeps its previous value.
            if (!String.IsNullOrEmpty(wave.Current.cue_name))
            {
                bgmPlayback = SoundManager.Instance.PlayBGM(wave.Current.cue_name);
            }
            else
            {
                Debug.LogError("最初のWaveにBGMが設定されていない QuestId : " + model.QuestId);
            }

            // Must come before SetScoreEventUseBoostItem, SetScoreEventCharacterPair and any item
            // use, which all write to ScoreEvent.Instance.
            ScoreEvent.InitInstance();

            // Clears queued skills so that reserved player skills start from an empty queue.
            SkillQueue.Instance.Clear();

            // Needs the buttons created by CreateItemMenu, since it indexes ItemButtonList by item
            // position.
            SetItemMenu();

            ActorManager.Instance.MyActors.ForEach((buddy) =>
            {
                buddy.ResetParameter();
            });

            model.CreateStage(QuestNodeManager.Instance.StageParent);
            SetScoreEventUseBoostItem();
            SetScoreEventCharacterPair();
            var cutIn = OverlayEffectManager.Instance.QuestStartEffect;
            // The first callback moves the model to ToNextWave. The second shows the footer and
            // item menu hidden above.
            yield return cutIn.PlayAsCoroutine(() =>
            {
                model.TransitionState(QuestState.ToNextWave);
            },
            () =>
            {
                view.FooterUI.SetActive(true);
                view.ItemUI.SetActive(true);
            });
        }

        #region 初期化関数
        /// <summary>
        /// Keeps IsAuto, the saved preference and the button image in step, and toggles IsAuto on
        /// each click.
        /// </summary>
        private void SetAutoButton()
        {
            var button = view.HeaderUI.AutoButton;
            model.IsAuto.Subscribe(value =>
            {
                // Stores true as 1 and false as 0 under KEY_IS_AUTO.
                var i = value ? 1 : 0;
                PlayerPrefs.SetInt(Constants.KEY_IS_AUTO, i);
                button.SetImage(value);
            }).AddTo(LifecycleDisposable);
            button.OnClickAsObservable.Subscribe(_ =>
            {
                var isAuto = !model.IsAuto.Value;
                model.IsAuto.Value = isAuto;
            }).AddTo(LifecycleDisposable);
        }

        /// <summary>
        /// Like the auto button, but a true IsRapid also sets the shared time scale to 1.5, and
        /// false sets it back to 1.
        /// </summary>
        private void SetGameSpeedButton()
        {
            var button = view.HeaderUI.GameSpeedButton;
            model.IsRapid.Subscribe(value =>
            {
                var i = value ? 1 : 0;
                // Stores rapid as 1 and normal as 0 under KEY_GAME_SPEED.
                PlayerPrefs.SetInt(Constants.KEY_GAME_SPEED, i);
                TimeManager.Instance.TimeScale = value
                ? 1.5f
                : 1f;
                button.SetImage(value);
            }).AddTo(LifecycleDisposable);
            button.OnClickAsObservable.Subscribe(_ =>
            {
                var isRapied = !model.IsRapid.Value;
                model.IsRapid.Value = isRapied;
            }).AddTo(LifecycleDisposable);
        }

        private void SetPauseButton()
        {
            // Opening the pause popup is left to QuestManager.
            view.HeaderUI.PauseButtonOnClickAsObservable.Subscribe(_ =>
            {
                QuestManager.Instance.OpenPausePopup();
            }).AddTo(LifecycleDisposable);
        }

        private void SetItemDropText()
        {
            // Mirrors the drop count and the elapsed time into the header texts as they change.
            model.ItemDropModel.ItemDropCount.Subscribe(value =>
            {
                view.HeaderUI.SetItemDropText(value);
            })
                .AddTo(LifecycleDisposable);
        }

        private void SetElapsedTimeText()
        {
            model.ElapsedTime.Subscribe(value =>
            {
                view.HeaderUI.SetTimeElapsedText(value);
            }).AddTo(LifecycleDisposable);
        }

        private void SetWarningGauge()
        {
            var ui = view.HeaderUI.WarningUI;
            var warningModel = model.WarningModel;
            // The gauge value itself is ignored; the UI is filled from NormalizedWarningGauge on
            // each change.
            warningModel.WarningGauge.Subscribe(value =>
            {
                ui.SetGaugeAmount(warningModel.NormalizedWarningGauge);
            }).AddTo(LifecycleDisposable);
            // Pairwise emits from the second level onward, comparing each level with the one
            // before. A rise from 1 to 2 plays AlertLevelUp and PlayLvUp, a drop from 2 to 1 plays
            // PlayLvDown, and an equal pair only refreshes the image and vignette.
            warningModel.WarningLv.Pairwise().Subscribe(value =>
            {
                ui.SetImage(value.Current);
                //ゲージを設定した後に呼び出さないと、色だけ変わって画像が切り替わらない
                ui.SetWarningVignette(value.Current);

                if (value.Current > value.Previous)
                {
                    SoundManager.Instance.PlaySE("AlertLevelUp");
                    ui.PlayLvUp();
                }
                else if (value.Current < value.Previous)
                {
                    ui.PlayLvDown();
                }
            })
            .AddTo(LifecycleDisposable);
        }

        /// <summary>
        /// Drives the failure flow: the HUD hides, a cut-in plays, the retry popup offers a crystal
        /// continue, and Yes revives the party or No reports the failure and returns home.
        /// </summary>
        private void SetQuestFailed()
        {
            var retryPopup = view.RetryPopup;
            // Keeps the popup's crystal count current while the player's total changes, for
            // example after a purchase.
            LocalUser.Instance.CrystalTotal.Subscribe(value =>
            {
                retryPopup.Set(
                    QuestRetryPopupType.Failed,
                    ResourceType.Crystal,
                    value,
                    QuestManager.ContinueCrystalAmount);
            }).AddTo(LifecycleDisposable);
            // Skip(1) drops the first emission, and the filter lets only true through, so each
            // later switch to failed starts this sequence once.
            model.IsFailed.Skip(1).Where(faild => faild is true).Subscribe(value =>
            {
                SoundManager.Instance.StopBGMAll();
                //パワーアップ等の選択画面が出るので、HUDを非表示にする
                view.HeaderUI.gameObject.SetActive(false);
                view.FooterUI.SetActive(false);
                view.ItemUI.SetActive(false);
                // Battle-only gauges are hidden only while a battle is running, matching the
                // restore after a continue.
                if (model.InBattle.Value)
                {
                    view.BattleUI.SetActiveEnemyHpGauge(false);
                    view.BattleUI.TimeLineUI.gameObject.SetActive(false);
                }
                // Blocks touches while the failure effect plays and the continue-cost request
                // runs.
                TouchGuard.Instance.Show();
                var cutIn = OverlayEffectManager.Instance.QuestFailedEffect;
                var effect = cutIn.Play();
                var contineApi = QuestManager.GetContinueCrystalAPI(model.QuestId, model.Token);
                // Zip waits for one value from both the effect and the request, and Take(1)
                // handles only the first pair. Time is then paused and the popup opens with the
                // latest crystal total.
                Observable.Zip(effect, contineApi)
                    .Take(1)
                    .Subscribe(_ =>
                    {
                        TouchGuard.Instance.Hide();
                        TimeManager.Instance.Pause();
                        retryPopup.Set(
                            QuestRetryPopupType.Failed,
                            ResourceType.Crystal,
                            LocalUser.Instance.CrystalTotal.Value,
                            QuestManager.ContinueCrystalAmount);
                        PopupManager.Open(retryPopup);
                    })
                    .AddTo(LifecycleDisposable);
            }).AddTo(LifecycleDisposable);

            // With too few crystals, for example 4 against a cost of 5, the purchase screen opens
            // and the popup stays. Otherwise the continue request is sent.
            retryPopup.YesButtonOnClickAsObservable.Subscribe(_ =>
            {
                if (LocalUser.Instance.CrystalTotal.Value < QuestManager.ContinueCrystalAmount)
                {
                    ItemPurchase.ItemPurchaseManager.Open();
                    return;
                }

                //クリスタル購入時のみContinueAPIを実行する
                QuestManager.QuestContinueAPI(model.QuestId, model.Token)
                    .Take(1)
                    .Subscribe(_unit =>
                    {
                        //　 絶対変更しないで。
                        bgmPlayback = SoundManager.Instance.PlayBGM(SoundManager.Instance.GetCurrentBGMCueName());

                        // Restores the HUD pieces hidden at failure, including battle gauges when
                        // a battle is running.
                        view.HeaderUI.gameObject.SetActive(true);
                        view.FooterUI.SetActive(true);
                        view.ItemUI.SetActive(true);
                        if (model.InBattle.Value)
                        {
                            view.BattleUI.SetActiveEnemyHpGauge(true);
                            view.BattleUI.TimeLineUI.gameObject.SetActive(true);
                        }

                        // Revives each buddy: shows it, refills HP and SP to their maxima rounded
                        // down (a max of 1234.7 gives 1234), resets the battle gauge and clears
                        // the down flag.
                        foreach (var buddy in ActorManager.Instance.MyActors)
                        {
                            buddy.IsHide = false;
                            buddy.SetHp(Mathf.FloorToInt(buddy.MaxHp.Value));
                            buddy.SetSp(Mathf.FloorToInt(buddy.MaxSp.Value));
                            buddy.ResetBattleGauge();

                            // ダウン状態の解除
                            buddy.IsDown.Value = false;
                            if (model.InBattle.Value)
                            {
                                buddy.SetActive(true);
                                // +++ どのステートになってもCutin後はナナメ待機 +++
                                buddy.SetSpineAnimatorState(SpineAnimatorState.BattleIdle, true);
                            }
                            else
                            {
                                buddy.SetActive(true);
                                buddy.SetSpineAnimatorState(SpineAnimatorState.Idle, true);
                            }
                        }
                        // Time restarts because it was paused when the popup opened. Setting
                        // IsFailed back to false lets a later failure pass the filter again.
                        ScoreEvent.Instance.SetContinue();
                        TimeManager.Instance.Restart();
                        model.IsFailed.Value = false;
                        PopupManager.CloseLatest();
                    })
                    .AddTo(LifecycleDisposable);
            }).AddTo(LifecycleDisposable);
            retryPopup.NoButtonOnClickAsObservable.Subscribe(_ =>
            {
                // Wave失敗時だけ失敗したWaveを記録する。
                // Full GetAll QuestStartApi 時に失敗したWaveが記録されていない場合に現在の
                // Waveを記録する必要がある。
                // Projectile が長いオーバーキル,リフレクトで Waveの切り替わりと重なると 既に切り替わって
                // Killed=true=>default になる為。またBPが 0になる前に動作する
                if (!ScoreEvent.Instance.GetWaveResultList.Any(v => v.Item1 == model.Wave.Current.wave_id))
                {
                    ScoreEvent.Instance.SetWaveResultList(new Tuple<ObscuredInt, ObscuredInt>(model.Wave.Current.wave_id, 0));
                }

                // Sends the wave results and item-use list, then closes the popup and returns home
                // once the request answers.
                QuestManager.QuestFailAPI(model.QuestId, model.Deck.id, model.Token, ScoreEvent.Instance.GetWaveResultList.ToArray(), ScoreEvent.Instance.GetUseItemList.ToArray())
                    .Take(1)
                    .Subscribe(_unit =>
                    {
                        PopupManager.CloseLatest();
                        QuestManager.Instance.ChangeToHome();
                    })
                    .AddTo(LifecycleDisposable);
            }).AddTo(LifecycleDisposable);
        }

        /// <summary>
        /// Fills the item menu with one button per quest item and binds each press to using that
        /// item.
        /// </summary>
        private void CreateItemMenu()
        {
            var itemMenuUI = view.ItemUI.QuestMenu;

            // With a null or empty item list, the open button is disabled and no item buttons are
            // made.
            if (model.ItemModelList.IsNullOrNotAny())
            {
                itemMenuUI.SetOpenButtonInteractable(false);
                return;
            }

            itemMenuUI.SetOpenButtonInteractable(true);
            itemMenuUI.OpenButtonOnClickAsObservable.Subscribe(_ =>
            {
                itemMenuUI.Open();
            }).AddTo(LifecycleDisposable);

            itemMenuUI.CloseButtonOnClickAsObservable.Subscribe(_ =>
            {
                itemMenuUI.Close();
            }).AddTo(LifecycleDisposable);

            foreach (var item in model.ItemModelList)
            {
                var itemButton = QuestItemButton.Create(itemMenuUI.MenuBackgroundTransform);
                itemMenuUI.ItemButtonList.Add(itemButton);

                // Presses pass only in the five listed states; in any other state they are
                // ignored.
                itemButton.OnClickAsObservable.Where(_ =>
                {
                    if (model.CurrentState == QuestState.ToNextWave)
                    {
                        return true;
                    }
                    if (model.CurrentState == QuestState.BattleFlow)
                    {
                        return true;
                    }
                    if (model.CurrentState == QuestState.BattleAction)
                    {
                        return true;
                    }
                    if (model.CurrentState == QuestState.SneakingStart)
                    {
                        return true;
                    }
                    if (model.CurrentState == QuestState.BranchStart)
                    {
                        return true;
                    }
                    return false;
                }).Subscribe(_ =>
                {
                    // IsRegistered blocks a second press while this item's use is still pending.
                    if (item.IsRegistered)
                    {
                        return;
                    }
                    item.IsRegistered = true;
                    // アイテムが設定したスキル
                    if (item.ItemQuest.value_1 == 0)
                    {
                        Debug.LogError(string.Format("m_item_quest:{0}にskillIDが設定されてません", item.Id));
                        return;
                    }

                    // The first living buddy's main actor casts the item's skill.
                    var myBuddy = (MyBuddy)ActorManager.Instance.MyActors.Alives.First();
                    var actor = myBuddy.MainActor;
                    var skill = item.ItemQuest.value_1;
                    var questSkill = new QuestSkillModel(skill, SkillCategory.ItemSkill);

                    // In battle the skill is queued, and the item is used up when it runs; outside
                    // battle it fires at once.
                    if (model.InBattle.Value)
                    {
                        // Clears the pending flag if the buddy swaps characters before the queued
                        // skill runs.
                        myBuddy.OnChange.Take(1).
                            Subscribe(value =>
                            {
                                // 継続スキルの場合は上位変数であるitemの参照が残らないので、
                                item.IsRegistered = false;
                            })
                            .AddTo(LifecycleDisposable);

                        var pin = CreateSkillTimeLinePin(myBuddy);
                        var queueItem = new SkillQueueItem(questSkill, actor, QueueSequence.PlayerSkill, null,
                        () =>
                        {
                            // The count drops by one. Going from 1 to 0 makes
                            // GetItemButtonInteractable return false, so the button is disabled.
                            item.Amount--;
                            itemButton.SetInteractable(GetItemButtonInteractable(item));
                            item.IsRegistered = false;

                            TimeLineManager.Instance.DestroyPin(pin);

                            ScoreEvent.Instance.SetUseBattleItem(item.Id);
                            QuestUseItemManager.Instance.Write(ScoreEvent.Instance.GetUseItemList);
                        });

                        // 予約
                        SkillQueue.Instance.Enqueue(queueItem);
                    }
                    else
                    {
                        // 探索パートではSkillQueueに積まずに即時発動
                        StatusEffectCreator.CreateSkill(questSkill, actor, true);

                        item.Amount--;
                        itemButton.SetInteractable(GetItemButtonInteractable(item));
                        item.IsRegistered = false;

                        ScoreEvent.Instance.SetUseBattleItem(item.Id);
                        QuestUseItemManager.Instance.Write(ScoreEvent.Instance.GetUseItemList);
                    }
                }).AddTo(LifecycleDisposable);

                // Rechecks the button when battle starts or ends, because battle items are usable
                // only in battle.
                model.InBattle.Subscribe(value =>
                {
                    itemButton.SetInteractable(GetItemButtonInteractable(item));
                })
                    .AddTo(LifecycleDisposable);
            }
        }

        /// <summary>
        /// Pairs ItemButtonList[i] with ItemModelList[i], so both lists must be in the same order
        /// and at least as long.
        /// </summary>
        private void SetItemMenu()
        {
            var itemMenuUI = view.ItemUI.QuestMenu;
            for (int i = 0; i < model.ItemModelList.Count; i++)
            {
                var button = itemMenuUI.ItemButtonList[i];
                var item = model.ItemModelList[i];
                button.SetItemCount(null);
                button.SetTexture(item.Id);

                button.SetInteractable(GetItemButtonInteractable(item));
            }
        }

        /// <summary>
        /// A used-up item is disabled. A battle item is enabled only during battle. Any other item
        /// with stock is enabled, so an item with 2 left is enabled outside battle unless it is a
        /// battle item.
        /// </summary>
        private bool GetItemButtonInteractable(QuestItemModel item)
        {
            if (item.Amount <= 0)
            {
                return false;
            }

            if (item.ItemType == QuestItemType.Battle)
            {
                return model.InBattle.Value;
            }

            return true;
        }

        /// <summary>
        /// Builds up to three buddies from deck slots 0 to 2. A slot with no main unit is skipped,
        /// and CreateStatusUI then shows an empty panel for it.
        /// </summary>
        private void CreateMyActors()
        {
            for (int i = 0; i < 3; i++)
            {
                var buddyMember = model.Deck.members[i];

                // Tutorial quests build units from the deck IDs at the tutorial level instead of
                // using the player's own units.
                var userUnit = model.IsTutorial ?
                    new UserUnitModel(buddyMember.MainUnitID, model.TutorialData.UnitLv) :
                    buddyMember.MainUserUnit;

                var userSubUnit = model.IsTutorial ?
                    new UserUnitModel(buddyMember.SubUnitID, model.TutorialData.UnitLv) :
                    buddyMember.SubUserUnit;

                if (userUnit == null)
                {
                    continue;
                }

                // The board position uses the slot index as x and the slot's entry in
                // Constants.MATRIX for y and z.
                var boardPosition = new Vector3Int(i, Constants.MATRIX[i].x, Constants.MATRIX[i].y);
                var buddy = MyBuddy.Create(QuestNodeManager.Instance.MyActorsParent, i, boardPosition, userUnit, userSubUnit, model.FriendModel);

                buddy.SetActive(true);

                // Runs on HP changes only while the buddy is dead. It records the dead unit IDs,
                // regenerates the main actor's skills, zeroes the change recast and, if a sub
                // actor exists, records and regenerates it too.
                buddy.CurrentHp.Where(value => buddy.IsDead).Subscribe(value =>
                {

                    var actor = buddy.MainActor;

                    ScoreEvent.Instance.SetDeadUnitIdList(actor.UnitModel.UnitID);

                    actor.JallalioBurst.Regenerate();
                    actor.ActiveSkill.Regenerate();

                    // 注意。メインが倒れた時のみSubの再生成
                    buddy.ChangeRecastTimer.Value = 0f;
                    if (buddy.ExistSubActor)
                    {
                        var subActor = buddy.SubActor;
                        ScoreEvent.Instance.SetDeadUnitIdList(subActor.UnitModel.UnitID);
                        subActor.ActiveSkill.Regenerate();
                        subActor.JallalioBurst.Regenerate();
                        subActor.FollowSkill.Recast();
                    }
                }).AddTo(buddy.gameObject);

                // Adds each damage value to the score record.
                buddy.OnDamage.Subscribe(value =>
                {
                    ScoreEvent.Instance.AddDamage(value);
                }).AddTo(buddy.gameObject);

                // When the Lock ailment turns on, the buddy leaves skill standby, its skills stop
                // waiting and its queued skills are removed for both actors.
                buddy.StatusAilment[StatusAilmentType.Lock].Where(value => value).Subscribe(value =>
                {
                    // 封印されたらスキル待機状態解除
                    buddy.IsSkillStandby.Value = false;
                    buddy.MainActor.ActiveSkill.IsWait.Value = false;
                    buddy.MainActor.JallalioBurst.IsWait.Value = false;
                    SkillQueue.Instance.RemoveAllSkill(buddy.MainActor);
                    if (buddy.ExistSubActor)
                    {
                        SkillQueue.Instance.RemoveAllSkill(buddy.SubActor);
                    }
                }).AddTo(buddy.gameObject);

                ActorManager.Instance.MyActors.Join(buddy);
            }
        }

        /// <summary>
        /// Creates one status panel per slot and binds it to that slot's buddy, or puts an empty
        /// panel where no buddy exists.
        /// </summary>
        private void CreateStatusUI()
        {
            for (int i = 0; i < 3; i++)
            {
                if (!ActorManager.Instance.MyActors.Buddys.ContainsKey(i))
                {
                    var emptyUI = ResourceLoader.Load<GameObject>("Prefabs/Quest/EmptyStatusUI");
                    emptyUI = UnityEngine.Object.Instantiate(emptyUI, QuestNodeManager.Instance.UnitStatusUIParent);

                    continue;
                }
                var statusUI = UnitStatusUI.Create(QuestNodeManager.Instance.UnitStatusUIParent);
                // Stored under slot i, and SetStatusUI reads it back by buddy.Index.
                view.FooterUI.StatusUI.Add(i, statusUI);

                var buddy = (ActorManager.Instance.MyActors.Buddys[i] as MyBuddy);
                // The change button appears only when the buddy has a sub actor to swap to.
                statusUI.ChangeButton.gameObject.SetActive(buddy.ExistSubActor);
                statusUI.Unit.SetCharacterNone(!buddy.ExistSubActor);

                SetStatusUI(buddy);

                // SP costs are read once from the current main actor and used for the rulers and
                // for the full-SP effects below.
                var useSpActiveSkill = buddy.MainActor.ActiveSkill.UseSp;
                var useSpJallalioBurst = buddy.MainActor.JallalioBurst.UseSp;
                statusUI.Sp.SetRulerActiveSkill(useSpActiveSkill, Mathf.FloorToInt(buddy.MaxSp.Value));
                statusUI.ActiveSkillButton.SetAnimParam("SAActive");
                statusUI.Sp.SetRulerJallalioBurst(useSpJallalioBurst, Mathf.FloorToInt(buddy.MaxSp.Value));
                statusUI.JallalioBurstButton.SetAnimParam("SBActive");

                // 状態異常アイコンの表示状態を監視
                buddy.StatusEffects.ObserveCountChanged().Subscribe(_ =>
                {
                    var ui = statusUI.StatusEffectIcon;
                    var ailments = buddy.CurrentAilmentsAsInt();
                    ui.StatusAilmentIconSwitcher.SetCollection(ailments);

                    var buffs = buddy.CurrentBuffsAsInt();
                    ui.BuffIconSwitcher.SetCollection(buffs);

                    var debuffs = buddy.CurrentDebuffsAsInt();
                    ui.DebuffIconSwitcher.SetCollection(debuffs);

                    var otherEffects = buddy.CurrentOtherEffectsAsInt();
                    ui.IntervalEffectIconSwitcher.SetCollection(otherEffects);
                }).AddTo(statusUI.gameObject);

                // HPによってUI更新
                buddy.DisplayHp.Subscribe(value =>
                {
                    statusUI.Hp.Set(value, Mathf.FloorToInt(buddy.MaxHp.Value));
                    statusUI.Unit.Down(value <= 0);
                }).AddTo(statusUI.gameObject);

                // SPによってルーラー更新
                // SPによって前衛デッキから後衛デッキへと切替
                // メインデッキがダウンした場合切り替え
                buddy.DisplaySp.Pairwise().Subscribe(value =>
                {
                    statusUI.Sp.Set(Mathf.FloorToInt(buddy.CurrentSp.Value), Mathf.FloorToInt(buddy.MaxSp.Value));

                    if (value.Previous < useSpActiveSkill && value.Current >= useSpActiveSkill)
                    {
                        statusUI.Sp.PlayActiveSkillFull();
                    }

                    if (value.Previous < useSpJallalioBurst && value.Current >= useSpJallalioBurst)
                    {
                        statusUI.Sp.PlayJallalioBurstFull();
                    }
                }).AddTo(statusUI.gameObject);

                // メインデッキのUI状態のボタン更新確認
                buddy.UpdateAsObservable().Subscribe(_ =>
                {
                    buddy.UpdateFace();
                }).AddTo(buddy.gameObject);

                buddy.FaceType.Subscribe(value =>
                {
                    if (buddy.ExistSubActor)
                    {
                        statusUI.Unit.SetFaceImage(buddy.MainActor.CharacterId, buddy.SubActor.CharacterId, value, QuestManager.Instance.gameObject);
                    }
                    else
                    {
                        statusUI.Unit.SetFaceImage(buddy.MainActor.CharacterId, value, QuestManager.Instance.gameObject);
                    }
                }).AddTo(statusUI.gameObject);

                // Both the change button and the portrait button follow CanChange.
                buddy.CanChange.Subscribe(value =>
                {
                    statusUI.ChangeButton.ChangeButltonInteractable = value;
                    statusUI.Unit.UnitButltonInteractable = value;
                }).AddTo(statusUI.gameObject);

                // クエスト開始時の静的切り替え制御
                model.InBattle.Subscribe(value =>
                {
                    buddy.CanChange.Value = CanChange(buddy);
                }).AddTo(statusUI.gameObject);

                // HP監視
                buddy.CurrentHp.Subscribe(value =>
                 {
                     buddy.CanChange.Value = CanChange(buddy);
                 }).AddTo(statusUI.gameObject);

                // 切り替え可能時間監視
                buddy.ChangeRecastTimer.Subscribe((value) =>
                {
                    buddy.CanChange.Value = CanChange(buddy);
                }).AddTo(statusUI.gameObject);

                // ユニットの立ち絵押下監視
                statusUI.Unit.OnClickUnitButtonObservable.Subscribe(_ =>
                {
                    buddy.IsChange.Value = true;
                }).AddTo(statusUI.gameObject);

                // キャラ切り替えボタン押下監視
                statusUI.ChangeButton.OnClickChangeButtonObservable.Subscribe(_ =>
                {
                    buddy.IsChange.Value = true;
                }).AddTo(statusUI.gameObject);

                // キャラ不可切り替え制御
                buddy.IsChange.Subscribe(value =>
                {
                    statusUI.Unit.SetWait(value);
                })
                    .AddTo(buddy.gameObject);

                // キャラ切り替え再生
                buddy.OnChange.Subscribe(value =>
                {
                    statusUI.Unit.PlayChangeUnit(() =>
                    {
                        SetStatusUI(buddy);
                    });
                }).AddTo(buddy.gameObject);

                // キャラ切り替えリキャスト監視
                buddy.ChangeRecastTimer.Subscribe((value) =>
                {
                    statusUI.ChangeButton.SetActiveRecast(value > 0f);
                    statusUI.ChangeButton.SetRecastImage(value, 3f);
                }).AddTo(buddy.gameObject);
            }
        }

        /// <summary>
        /// A swap needs all four: a sub actor, a running battle, a living buddy and no change
        /// recast left. A living buddy in battle with 0.5 recast left cannot swap.
        /// </summary>
        private bool CanChange(MyBuddy buddy)
        {
            if (!buddy.ExistSubActor)
            {
                return false;
            }

            if (!model.InBattle.Value)
            {
                return false;
            }

            if (buddy.IsDead)
            {
                return false;
            }

            if (buddy.ChangeRecastTimer.Value > 0f)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the style and face images and binds both skill buttons to the current main actor.
        /// It runs at setup and after each swap.
        /// </summary>
        private void SetStatusUI(MyBuddy buddy)
        {
            var ui = view.FooterUI.StatusUI[buddy.Index];
            if (buddy.ExistSubActor)
            {
                ui.Style.SetStyleImage(buddy.MainActor.Style, buddy.SubActor.Style);
                ui.Unit.SetFaceImage(buddy.MainActor.CharacterId, buddy.SubActor.CharacterId, buddy.FaceType.Value, QuestManager.Instance.gameObject);
            }
            else
            {
                ui.Style.SetStyleImage(buddy.MainActor.Style);
                ui.Unit.SetFaceImage(buddy.MainActor.CharacterId, buddy.FaceType.Value, QuestManager.Instance.gameObject);
            }

            var activeSkill = buddy.MainActor.ActiveSkill;
            SetSkillButton(ui.ActiveSkillButton, activeSkill, buddy, ui.SkillPopup, null);

            var jallalioBurst = buddy.MainActor.JallalioBurst;
            SetSkillButton(ui.JallalioBurstButton, jallalioBurst, buddy, ui.SkillPopup, null);
        }

        /// <summary>
        /// Binds one skill to one button. Every subscription is added to buddy.OnChangeDisposable
        /// instead of LifecycleDisposable, so their lifetime follows that collection.
        /// </summary>
        private void SetSkillButton(UnitStatusUISkillButton button, QuestSkillModel skill, MyBuddy buddy, UnitStatusUISkillPopup skillInfoPopup, System.Action onExecute)
        {
            button.SetSkillIcon(skill.Skill.icon_id);
            button.SetSp(skill.UseSp);

            // Option : 使用可能状態の監視
            var onDisposable = skill.Interactable.Pairwise().Subscribe(value =>
            {
                if (!value.Previous && value.Current)
                {
                    button.Enable();
                }
                else if (value.Previous && !value.Current)
                {
                    button.Disable();
                }
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            // Option : 処理待ちの監視
            onDisposable = skill.IsWait.Subscribe(value =>
            {
                button.SetWait(value);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            // Option : 使用可能状態の計算
            onDisposable = buddy.CurrentHp.Subscribe(value =>
            {
                skill.Interactable.Value = GetSkillButtonInteractable(skill, buddy);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            onDisposable = buddy.CurrentSp.Subscribe(value =>
            {
                skill.Interactable.Value = GetSkillButtonInteractable(skill, buddy);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            onDisposable = buddy.StatusAilment[StatusAilmentType.Lock].Subscribe(value =>
            {
                skill.Interactable.Value = GetSkillButtonInteractable(skill, buddy);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            onDisposable = model.InBattle.Subscribe(value =>
            {
                skill.Interactable.Value = GetSkillButtonInteractable(skill, buddy);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            // リキャスト監視
            onDisposable = skill.RecastTimer.Subscribe(value =>
            {
                button.SetActiveRecast(value > 0f);
                button.SetRecastGauge(value, skill.Skill.recast_time);
                skill.Interactable.Value = GetSkillButtonInteractable(skill, buddy);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            onDisposable = button.OnClickAsObservable.Subscribe(_ =>
            {
                // A press counts only when the skill is usable and the buddy has no skill in
                // standby. Otherwise the disabled sound plays and nothing is queued.
                if (skill.Interactable.Value && !buddy.IsSkillStandby.Value)
                {
                    SoundManager.Instance.PlaySE(SE.Click);
                }
                else
                {
                    SoundManager.Instance.PlaySE(SE.Disabled);
                    return;
                }

                // The skill waits until onExecute runs, and the handler added here clears the
                // wait.
                skill.IsWait.Value = true;
                onExecute += () => { skill.IsWait.Value = false; };

                var pin = CreateSkillTimeLinePin(buddy);

                // Standby stays set until the queue item's last callback clears it, which blocks
                // further presses for this buddy.
                buddy.IsSkillStandby.Value = true;
                var item = new SkillQueueItem(skill, buddy.MainActor, QueueSequence.PlayerSkill, onExecute,
                () =>
                {
                    buddy.IsSkillStandby.Value = false;
                });

                SkillQueue.Instance.Enqueue(item);

                // Removes the timeline pin once standby clears, tied to the pin's own GameObject.
                buddy.IsSkillStandby.Where(value => !value).Subscribe(value =>
                {
                    TimeLineManager.Instance.DestroyPin(pin);
                })
                .AddTo(pin.gameObject);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            // A long press shows the skill info popup, and releasing it hides the popup.
            onDisposable = button.OnLongPressEnter.Subscribe(_ =>
            {
                SoundManager.Instance.PlaySE(SE.PopupOpen);
                skillInfoPopup.SetInfo(skill.Skill);
                skillInfoPopup.gameObject.SetActive(true);
                skillInfoPopup.SetSkillIcon(skill.Skill.icon_id);
            });
            buddy.OnChangeDisposable.Add(onDisposable);

            onDisposable = button.OnLongPressExit.Subscribe(_ =>
            {
                SoundManager.Instance.PlaySE(SE.Cancel);
                skillInfoPopup.gameObject.SetActive(false);
            });
            buddy.OnChangeDisposable.Add(onDisposable);
        }

        /// <summary>
        /// Creates a player-skill pin at position 1 on the lower side. It is ordered by queue
        /// length times 10 plus the buddy index, so with two queued player skills buddy 1 gets 21.
        /// </summary>
        private TimeLinePin CreateSkillTimeLinePin(MyBuddy buddy)
        {
            var sequence = QueueSequence.PlayerSkill;
            var pin = TimeLineManager.Instance.CreateTimeLineUnit(buddy.MainActor, TimeLinePin.Side.DownSide, sequence);
            TimeLineManager.Instance.SetPinPosition(pin, 1f);
            pin.SetPriority(sequence, SkillQueue.Instance.Count(sequence) * 10, buddy.Index);

            // The pin is removed if the buddy swaps or dies before the skill runs.
            buddy.OnChange.Subscribe(value =>
            {
                TimeLineManager.Instance.DestroyPin(pin);
            }).AddTo(pin.gameObject);

            buddy.DisplayHp.Where(value => buddy.IsDead).Subscribe(value =>
            {
                TimeLineManager.Instance.DestroyPin(pin);
            }).AddTo(pin.gameObject);

            return pin;
        }

        /// <summary>
        /// A skill is usable only if the buddy is alive, has SP at least the cost, has no recast
        /// left, a battle is running and no Lock ailment applies. SP 40 against a cost of 50
        /// returns false.
        /// </summary>
        private bool GetSkillButtonInteractable(QuestSkillModel skill, Buddy buddy)
        {
            if (buddy.IsDead)
            {
                return false;
            }

            if (buddy.CurrentSp.Value < skill.UseSp)
            {
                return false;
            }

            if (skill.RecastTimer.Value > 0f)
            {
                return false;
            }

            if (!model.InBattle.Value)
            {
                return false;
            }

            if (buddy.StatusAilment[StatusAilmentType.Lock].Value)
            {
                return false;
            }

            return true;
        }

        private void SetScoreEventUseBoostItem()
        {
            // Records the boost item only when one was chosen for this quest.
            if (model.BoostItem != null)
            {
                ScoreEvent.Instance.SetUseBoostItem(model.BoostItem.Id);
                QuestUseItemManager.Instance.Write(ScoreEvent.Instance.GetUseItemList);
            }
        }

        /// <summary>
        /// Records one pair per deck member in deck order, as unit IDs and as character IDs. A
        /// member without a user unit gives character ID 0 on that side.
        /// </summary>
        private void SetScoreEventCharacterPair()
        {
            var unitPair = from member in model.Deck.members
                           select new Tuple<ObscuredInt, ObscuredInt>(member.MainUnitID, member.SubUnitID);
            var characterPair = from member in model.Deck.members
                                select new Tuple<ObscuredInt, ObscuredInt>(member.MainUserUnit != null ? member.MainUserUnit.Character.character_id : 0, member.SubUserUnit != null ? member.SubUserUnit.Character.character_id : 0);

            ScoreEvent.Instance.SetUnitPair(unitPair.ToArray());
            ScoreEvent.Instance.SetCharacterPair(characterPair.ToArray());
        }
        #endregion
    }
}
