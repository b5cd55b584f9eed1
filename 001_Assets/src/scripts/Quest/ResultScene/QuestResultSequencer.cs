/*
 * Runs the two-page quest result screen as a chain of timed stages. Init fills both pages from a
 * QuestResultModel and builds SimulateLvTween gauges for each deck unit, each friendly bond and
 * the player. InitObserve then wires each stage to a BoolReactiveProperty, which the previous
 * stage sets when its wait ends. Page one counts up unit EXP, friendly EXP, player EXP and friend
 * points. Page two starts when page one's Next is pressed and shows rank, missions, drops and
 * gold. A skip flag for each page cuts short that page's remaining waits and tweens, and every
 * subscription goes into one CompositeDisposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Jallalio.Home.Gacha.UI;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Quest.Model;
using Jallalio.Quest.Result.DTO;
using Jallalio.Quest.Result.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Quest.Result
{
    /// <summary>
    /// Use the two-argument constructor when retry or leaving the screen may be used, since
    /// OpenRetryPopup, JudgeWeaponCount and FriendInvite read model.
    /// </summary>
    public class QuestResultSequencer : IDisposable
    {
        private QuestModel                          model;
        private Action                              onBackHome;
        private QuestResultView                     resultView;
        private QuestResultViewFirst                firstView;
        private QuestResultViewSecond               secondView;
        private QuestResultTimeDefine               timeDefine;
        private UserLvupPopup                       userLvupPopup;
        private ScorePopup                          scorePopup;
        private QuestRetryPopup                     retryPopup;
        private ItemDetailPopup                     itemDetailPopup;
        private WeaponDetailPopup                   weaponDetailPopup;
        private RecipeDetailPopup                   recipeDetailPopup;
        private GachaFeatureUnitDetailPopup         featureUnitDetailPopup;
        private CommonPopup                         outOfTermPopup;
        
        /// <summary>
        /// Player EXP simulation. It is created in Init and later driven by UserPerform and by a
        /// page-one skip, so Init must run before either of them.
        /// </summary>
        private SimulateLvTween simulatePlayer;
        
        /// <summary>
        /// Playback handles of the last gauge-up and coin-up sounds. The Stop methods pass whatever
        /// handle is stored, which can be one kept from an earlier play.
        /// </summary>
        private CriAtomExPlayback seGaugeUp;
        private CriAtomExPlayback seCoinUp;
        
        private CompositeDisposable  disposable              = new CompositeDisposable();
        /// <summary>
        /// Count-up tweens made by SetTween, kept so that a skip can kill them. Killing one fires
        /// its OnKill, which writes the final value.
        /// </summary>
        private List<Tweener>        tweeners                = new List<Tweener>();

        /// <summary>
        /// Unit gauges in deck order, with main before sub for a pair. UnitPerform starts them all
        /// together and waits for the longest.
        /// </summary>
        private List<SimulateLvTween> simulateUnitLvList     = new List<SimulateLvTween>();
        private List<SimulateLvTween> simulateFriendlyList   = new List<SimulateLvTween>();
        
        /// <summary>
        /// Per-page skip flags. Each later stage merges its own flag with one of these, so setting
        /// a skip flag lets every stage of that page that is still waiting run at once.
        /// </summary>
        private BoolReactiveProperty isFirstSkip                     = new BoolReactiveProperty();
        private BoolReactiveProperty isSecondSkip                    = new BoolReactiveProperty();

        /// <summary>
        /// Stage flags for page one. Each is set true when the stage before it finishes, and its
        /// subscription in InitObserve acts only on the first true value.
        /// </summary>
        private BoolReactiveProperty showFirstView                   = new BoolReactiveProperty();
        private BoolReactiveProperty unitPerform                     = new BoolReactiveProperty();
        private BoolReactiveProperty friendlyPerform                 = new BoolReactiveProperty();
        private BoolReactiveProperty userPerform                     = new BoolReactiveProperty();
        private BoolReactiveProperty friendPointPerform              = new BoolReactiveProperty();
        private BoolReactiveProperty isFirstNextButtonInteractable   = new BoolReactiveProperty();
        
        /// <summary>
        /// Stage flags for page two, set the same way after page one's Next starts hideFirstView.
        /// </summary>
        private BoolReactiveProperty hideFirstView                   = new BoolReactiveProperty();
        private BoolReactiveProperty showSecondView                  = new BoolReactiveProperty();
        private BoolReactiveProperty rankPerform                     = new BoolReactiveProperty();
        private BoolReactiveProperty questMissionPerform             = new BoolReactiveProperty();
        private BoolReactiveProperty dropListPerform                 = new BoolReactiveProperty();
        private BoolReactiveProperty goldPerform                     = new BoolReactiveProperty();
        private BoolReactiveProperty isSecondNextButtonIntaractable  = new BoolReactiveProperty();

        /// <summary>
        /// These are defaults only. Init replaces both with the values from the view's
        /// QuestResultTimeDefine.
        /// </summary>
        private float MaxDuration = 3f;
        private float GaugeBaseDuration = 0.002f;

        public QuestResultSequencer()
        {
        }

        /// <summary>
        /// model is read by retry and friend-invite handling. onBackHome runs when page two's Next
        /// has finished any invite.
        /// </summary>
        public QuestResultSequencer(QuestModel model, Action onBackHome)
        {
            this.model = model;
            this.onBackHome = onBackHome;
        }

        private void SwitchFlag(BoolReactiveProperty property, bool b)
        {
            property.Value = b;
        }

        /// <summary>
        /// Must run once before anything else. It caches the view parts, reads the timing values,
        /// fills both pages and creates the gauge simulations. It then starts the page-one open and
        /// wires the stages.
        /// </summary>
        public void Init(QuestResultModel resultModel, QuestResultView resultView)
        {
            this.resultView = resultView;
            firstView       = resultView.FirstView;
            secondView      = resultView.SecondView;
            timeDefine      = resultView.TimeDefine;

            MaxDuration = timeDefine.MaxDuration;
            GaugeBaseDuration = timeDefine.BaseDurationCountupWithGauge;
            
            resultView.QuestInfo.Set(resultModel.questName);

            // Assumes deck.members and resultSimulateModel.memberData each hold at least three
            // entries, indexed the same way as the view's three unit slots.
            for (int i = 0; i < 3; i++)
            {
                MemberDTO       member          = resultModel.deck.members[i];
                SimulateMemberData memberData   = resultModel.resultSimulateModel.memberData[i];
                var size = member.GetDeckMemberCount;
                var parent = firstView.UnitParents[i];
                var unitUI = firstView.UnitUIs[i];
                var pairUI = firstView.UnitPairs[i];

                // None hides the slot and adds no simulation. Single adds one simulation. Pair
                // adds two (main, then sub), plus one friendly gauge when friendly data exists.
                switch (size)
                {
                    case DeckMemberCount.None:
                        parent.SetActive(false);
                        break;
                    case DeckMemberCount.Single:
                        parent.SetActive(true);
                        unitUI.gameObject.SetActive(true);
                        pairUI.gameObject.SetActive(false);
                        unitUI.SetUnit(member.mainUnit, memberData.mainUnit.currentExp, memberData.mainUnit.sections);
                        simulateUnitLvList.Add(CreateSimulate(memberData.mainUnit, unitUI.Gauge, unitUI.TxtLv, unitUI.LvupAction, unitUI.LvupEffect));
                        break;
                    case DeckMemberCount.Pair:
                        parent.SetActive(true);
                        unitUI.gameObject.SetActive(false);
                        pairUI.gameObject.SetActive(true);
                        pairUI.SetMainUnit(member.mainUnit, memberData.mainUnit.currentExp, memberData.mainUnit.sections);
                        pairUI.SetSubUnit(member.subUnit, memberData.subUnit.currentExp, memberData.subUnit.sections);
                        simulateUnitLvList.Add(CreateSimulate(memberData.mainUnit, pairUI.GaugeMainUnit, pairUI.TxtMainUnitLv, pairUI.MainLvupAction, pairUI.MainLvupEffect));
                        simulateUnitLvList.Add(CreateSimulate(memberData.subUnit, pairUI.GaugeSubUnit, pairUI.TxtSubUnitLv, pairUI.SubLvupAction, pairUI.SubLvupEffect));
                        // Friendly ids are copied onto memberData because the popup stage later
                        // reads friendlyId and afterFriendlyLv from memberData, not from the deck.
                        // member.friendlyId must have a value whenever friendly data exists.
                        if (memberData.friendly != null)
                        {
                            var friendlyId = member.friendlyId.Value;
                            memberData.friendlyId = friendlyId;
                            memberData.mainUnitCharacterId = member.mainUnit.characterId;
                            memberData.subUnitCharacterId = member.subUnit.characterId;
                            pairUI.InitFriendlyGauge(memberData.friendly.currentExp, memberData.friendly.sections);
                            // The callback marks this member for a bond-release popup and records
                            // the new level. It runs only when the friendly CreateSimulate
                            // overload finds an unlock entry for the level reached.
                            simulateFriendlyList.Add(CreateSimulate(memberData.friendly, pairUI.GaugeFriendly, pairUI.TxtFriendlyLv, pairUI.TxtFriendlyRemain, friendlyId, memberData.friendly.currentFriendlyLv, (lv) =>
                            {
                                memberData.isPopupFriendlyRelease = true;
                                memberData.afterFriendlyLv = lv;
                            }));
                        }
                        break;
                }
            }

            firstView.FriendPoint.Set(resultModel.currentFriendPoint, resultModel.addFriendPoint);

            int[] player_sections   = resultModel.resultSimulateModel.userExpData.sections;
            int player_add          = resultModel.resultSimulateModel.userExpData.addExp;
            int player_current      = resultModel.resultSimulateModel.userExpData.currentExp;
            firstView.Player.SetUnit(resultModel.icon_unit_id);
            firstView.Player.SetAdd(player_add);
            firstView.Player.Gauge.SetData(player_current, player_sections);
            var player = firstView.Player;
            simulatePlayer = CreateSimulate(resultModel.resultSimulateModel.userExpData, player.Gauge, player.TxtLv, player.TxtRemain);

            // Example: a clearTime of 125.5 gives minutes 2, seconds 5 and hundredths 50, shown as
            // 02:05:50.
            var sec     = resultModel.clearTime;
            var minutes = Mathf.FloorToInt(sec / 60);
            var second  = (int)sec % 60;
            var ms      = (int)(sec % 1 * 100);
            secondView.Time.SetTime($"{minutes.ToString("D2")}:{second.ToString("D2")}:{ms.ToString("D2")}");
            secondView.Gold.Set(resultModel.currentGold, resultModel.addGold);
            secondView.Rank.Set(resultModel.totalScore.ScoreRank);
            // Rank is filled now but stays hidden until RankPerform shows it.
            secondView.Rank.Hide();
            secondView.QuestMission.SetData(resultModel.questMissionList);
            secondView.DropList.SetData(resultModel.clearResources, resultModel.existUnitIdList, resultModel.existRecipeIdList);

            // The page-one open starts before InitObserve subscribes. showFirstView is set later
            // by a timer, and a reactive property replays its current value to new subscribers, so
            // the stage chain still sees it.
            OpenFirstView(() => SwitchFlag(showFirstView, true));
            // Next stays disabled until the friend-point stage ends or skip is pressed.
            firstView.SetNextBtnInteractable(false);
            firstView.SkipButton.gameObject.SetActive(true);
            secondView.SkipButton.gameObject.SetActive(false);

            InitObserve(resultModel);
        }

        private void InitObserve(QuestResultModel resultModel)
        {
            // Skip(1) ignores the first value OnSkip emits, so only later emissions count as a
            // press. The skip button hides once it has been used.
            firstView.OnSkip.Skip(1)
                .Do(_ => isFirstSkip.Value = true)
                .Subscribe(_ => firstView.SkipButton.gameObject.SetActive(false))
                .AddTo(disposable);
            secondView.OnSkip.Skip(1)
                .Do(_ => isSecondSkip.Value = true)
                .Subscribe(_ => secondView.SkipButton.gameObject.SetActive(false))
                .AddTo(disposable);

            // On a page-one skip, this stops the gauge sound, runs animations at 10x speed and
            // jumps every gauge to its end. It also kills the count-up tweens that exist at that
            // moment, and their OnKill writes the final values.
            isFirstSkip
                .Where(isSkip => isSkip)
                .Subscribe(_ =>
                {
                    StopSeGaugeUp();
                    resultView.SetAnimatorSpeed(10f);
                    simulateUnitLvList.ForEach(sim => sim.ForceFinish());
                    simulateFriendlyList.ForEach(sim => sim.ForceFinish());
                    simulatePlayer.ForceFinish();
                    tweeners.ForEach(tweener =>
                    {
                        if (tweener != null)
                            tweener.Kill();
                    });
                }).AddTo(disposable);
                
            // Same as the page-one skip for page two, and it also shows every drop icon at once.
            isSecondSkip
                .Where(isSkip => isSkip)
                .Subscribe(_ =>
                {
                    StopSeCoinUp();
                    resultView.SetAnimatorSpeed(10f);
                    tweeners.ForEach(tweener =>
                    {
                        if (tweener != null)
                            tweener.Kill();
                    });
                    secondView.DropList.ShowForce();
                }).AddTo(disposable);

            // Each stage below merges its own flag with the page's skip flag and takes one true
            // value. It therefore runs once, either when the previous stage finishes or on skip,
            // whichever comes first. After a skip each stage starts with the skip already set, so
            // its wait ends immediately.
            Observable.Merge(showFirstView, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    ShowFirstView(() =>
                    {
                        SwitchFlag(unitPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(unitPerform, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    UnitPerform(() =>
                    {
                        SwitchFlag(friendlyPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(friendlyPerform, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    FriendlyPerform(() =>
                    {
                        SwitchFlag(userPerform, true);
                    });
                }).AddTo(disposable);

            // Stopping the gauge sound here also covers the case where the player gauge never
            // played it.
            Observable.Merge(userPerform, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    UserPerform(() =>
                    {
                        StopSeGaugeUp();
                        SwitchFlag(friendPointPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(friendPointPerform, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    // Friend points count up from the current total by addFriendPoint, then the
                    // Next button stage follows.
                    FriendPoint(resultModel.currentFriendPoint, resultModel.addFriendPoint, () =>
                    {
                        SwitchFlag(isFirstNextButtonInteractable, true);
                    });
                }).AddTo(disposable);

            // Last page-one stage. It opens bond-release popups for members 2, 1 and 0 in that
            // order, then the user level-up popup if the level rose, and finally enables Next.
            Observable.Merge(isFirstNextButtonInteractable, isFirstSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    int userLv = resultModel.currentUserLv;
                    int afterLv = resultModel.afterUserLv;
                    int userStamina = resultModel.currentStamina;
                    int afterStamina = resultModel.afterStamina;
                    int stminaMax = resultModel.currentStaminaMax;
                    int afterStaminaMax = resultModel.afterStaminaMax;

                    for (int i = 2; i >= 0; i--)
                    {
                        var member = resultModel.resultSimulateModel.memberData[i];
                        if (member.isPopupFriendlyRelease)
                        {
                            OpenFriendlyReleasePopup(member.afterFriendlyLv, member.friendlyId);
                        }
                    }
                    
                    if (userLv < afterLv)
                    {
                        OpenUserLvPopup(userLv, afterLv, userStamina, afterStamina, stminaMax, afterStaminaMax);
                    }

                    firstView.SetNextBtnInteractable(true);
                    firstView.SkipButton.gameObject.SetActive(false);
                }).AddTo(disposable);

            // Hide and show for page two are not merged with the skip flag, so they wait for page
            // one's Next. Their timers still end at once if isSecondSkip is set.
            hideFirstView
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    HideFirstView(() =>
                    {
                        SwitchFlag(showSecondView, true);
                    });
                }).AddTo(disposable);

            showSecondView
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    // This sets both rankPerform and questMissionPerform, so the mission stage
                    // starts alongside the rank step. The later set inside RankPerform repeats a
                    // true value after that stage has already taken its one value.
                    ShowSecondView(() =>
                    {
                        SwitchFlag(rankPerform, true);
                        SwitchFlag(questMissionPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(rankPerform, isSecondSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    RankPerform(() =>
                    {
                        SwitchFlag(questMissionPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(questMissionPerform, isSecondSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    QuestMissionPerform(resultModel, () =>
                    {
                        SwitchFlag(dropListPerform, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(dropListPerform, isSecondSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    DropListPeform(resultModel, () =>
                    {
                        SwitchFlag(goldPerform, true);
                    });
                }).AddTo(disposable);

            // The coin sound starts in Do, before GoldPerform, and stops when the count-up and its
            // wait end. On skip, PlaySeCoinUp plays nothing.
            Observable.Merge(goldPerform, isSecondSkip)
                .Where(flag => flag)
                .Take(1)
                .Do(_ =>
                {
                    PlaySeCoinUp();
                })
                .Subscribe(flag =>
                {
                    GoldPerform(resultModel.currentGold, resultModel.addGold, () =>
                    {
                        StopSeCoinUp();
                        SwitchFlag(isSecondNextButtonIntaractable, true);
                    });
                }).AddTo(disposable);

            Observable.Merge(isSecondNextButtonIntaractable, isSecondSkip)
                .Where(flag => flag)
                .Take(1)
                .Subscribe(flag =>
                {
                    // Each unlock flag opens its own simple popup, in this fixed order, before the
                    // page-two buttons are enabled.
                    if (resultModel.isUnlockSpy)
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("lock_msg_unlock_expedition"), Jallalio.Constants.BUTTON_CONFIRM);   
                    }
                    if (resultModel.isUnlockSpyFrame)
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("lock_msg_unlock_expedition_count"), Jallalio.Constants.BUTTON_CONFIRM);     
                    }
                    if (resultModel.isUnlockLvup)
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("lock_msg_unlock_unit_lvup"), Jallalio.Constants.BUTTON_CONFIRM);   
                    }
                    if (resultModel.isUnlockBoard)
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("lock_msg_unlock_unit_board"), Jallalio.Constants.BUTTON_CONFIRM);   
                    }
                    if (resultModel.isUnlockEvent)
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("lock_msg_unlock_event"), Jallalio.Constants.BUTTON_CONFIRM);     
                    }
                    secondView.SetNextBtnIntaractable(true);
                    secondView.SetRestartBtnIntaractable(true);
                    secondView.SetScoreBtnIntaractable(true);
                    secondView.SkipButton.gameObject.SetActive(false);
                }).AddTo(disposable);

            // Page one's Next resets the animator to normal speed in case a skip raised it. It
            // then starts hiding page one and shows page two's skip button.
            firstView.OnNext
                .Subscribe(_ =>
                {
                    resultView.SetAnimatorSpeed(1f);
                    hideFirstView.Value = true;
                    secondView.SkipButton.gameObject.SetActive(true);
                }).AddTo(disposable);

            // Leaving goes through FriendInvite, which may show an invite first, then runs
            // onBackHome and closes the view.
            secondView.OnNext
                .Subscribe(_ =>
                {
                    FriendInvite(onBackHome);
                }).AddTo(disposable);

            secondView.OnRestart
                .Subscribe(_ =>
                {
                    OpenRetryPopup();
                }).AddTo(disposable);

            secondView.OnScore
                .Subscribe(_ =>
                {
                    OpenScoreDetailPopup(resultModel);
                }).AddTo(disposable);
        }

        private void OpenFirstView(Action next)
        {
            // Waits for the view's open duration before calling next, or calls it at once if page
            // one was skipped.
            resultView.Open();
            var dur = resultView.OpenDuration;
            SetTimerOrSkip(next, isFirstSkip, dur);
        }

        private void ShowFirstView(Action next)
        {
            resultView.ShowFirstView();
            // The wait is the show animation length plus the configured pause. The other view
            // steps follow the same pattern.
            var dur = resultView.ShowFirstViewDuration + timeDefine.IntervalAfterShowFirst;
            SetTimerOrSkip(next, isFirstSkip, dur);
        }

        private void UnitPerform(Action next)
        {
            // StartTween returns each gauge's run time, and the stage waits for the longest. For
            // example, 1.2 s and 0.8 s give a maxDur of 1.2, so the sound stops at 1.2 s and next
            // fires at 1.2 s plus IntervalAfterUnitExp. At 0, no sound plays.
            var maxDur = simulateUnitLvList.Select(sim => sim.StartTween(GaugeBaseDuration, MaxDuration)).Max();
            if (maxDur > 0)
            {
                PlaySeGaugeUp();
                SetTimerOrSkip(StopSeGaugeUp, isFirstSkip, maxDur);
            }
            SetTimerOrSkip(next, isFirstSkip, maxDur + timeDefine.IntervalAfterUnitExp);
        }

        private void FriendlyPerform(Action next)
        {
            // With no friendly gauges, the stage passes straight to next with no pause.
            if (!simulateFriendlyList.IsNullOrNotAny())
            {
                var maxDur = simulateFriendlyList.Select(sim => sim.StartTween(GaugeBaseDuration, MaxDuration)).Max();
                if (maxDur > 0)
                {
                    PlaySeGaugeUp();
                    SetTimerOrSkip(StopSeGaugeUp, isFirstSkip, maxDur);                    
                }
                SetTimerOrSkip(next, isFirstSkip, maxDur + timeDefine.IntervalAfterFriendly);
            }
            else
            {
                next?.Invoke();
            }
        }

        private void UserPerform(Action next)
        {
            // Same timing rule as the unit stage, applied to the single player gauge with
            // IntervalAfterUserExp as the pause.
            var maxDur = simulatePlayer.StartTween(GaugeBaseDuration, MaxDuration);
            if (maxDur > 0)
            {
                PlaySeGaugeUp();
                SetTimerOrSkip(StopSeGaugeUp, isFirstSkip, maxDur);                    
            }
            SetTimerOrSkip(next, isFirstSkip, maxDur + timeDefine.IntervalAfterUserExp);
        }

        private void FriendPoint(int current, int add, Action next)
        {
            float durationBase = timeDefine.BaseDurationCountup;
            // When skipped, a zero base gives a zero-length tween, so the total jumps straight to
            // its end value.
            if (isFirstSkip.Value)
                durationBase = 0;
            // The returned tween length plus IntervalAfterFriendPoint decides when next runs.
            var dur = SetTween(current, current + add, durationBase, val =>
            {
                firstView.FriendPoint.SetTotal(val);
            });
            dur += timeDefine.IntervalAfterFriendPoint;
            SetTimerOrSkip(next, isFirstSkip, dur);
        }

        private void HideFirstView(Action next)
        {
            resultView.HideFirstView();
            // Page two's steps wait on isSecondSkip, so skipping page two also shortens this hide
            // step.
            float dur = resultView.HideFirstViewDuration + timeDefine.IntervalAfterHideFirst;
            SetTimerOrSkip(next, isSecondSkip, dur);
        }

        private void ShowSecondView(Action next)
        {
            resultView.ShowSecondView();
            float dur = resultView.ShowSecondViewDuration + timeDefine.IntervalAfterShowSecond;
            SetTimerOrSkip(next, isSecondSkip, dur);
        }

        private void RankPerform(Action next)
        {
            secondView.Rank.Show();
            // The wait comes from resultView.RankPerformDuration plus the configured pause after
            // the rank is shown.
            float dur = resultView.RankPerformDuration + timeDefine.IntervalAfterRank;
            SetTimerOrSkip(next, isSecondSkip, dur);
        }
        
        private void QuestMissionPerform(QuestResultModel resultModel, Action next)
        {
            float valueInterval = timeDefine.IntervalQuestMissionStar;
            // SetDataWithEffect returns how long the star effects take, spaced by
            // IntervalQuestMissionStar, and the pause is added on top of that.
            var durationBase = secondView.QuestMission.SetDataWithEffect(resultModel.questMissionList, valueInterval);
            durationBase += timeDefine.IntervalAfterQuestMission;
            SetTimerOrSkip(next, isSecondSkip, durationBase);
        }

        private void DropListPeform(QuestResultModel resultModel, Action next)
        {
            // onFinished waits IntervalAfterDropList after the icons finish showing, then calls
            // next.
            Action onFinished = () =>
            {
                Observable.Timer(TimeSpan.FromSeconds(timeDefine.IntervalAfterDropList))
                    .Take(1)
                    .Subscribe(_ => next?.Invoke())
                    .AddTo(disposable);
            };
            // On skip, the icons appear at once and onFinished is not passed on. Gold still runs,
            // because its stage also listens to isSecondSkip.
            if (isSecondSkip.Value)
            {
                secondView.DropList.ShowForce();
            }
            else
            {
                secondView.DropList.ShowInterval(timeDefine.IntervalDropListIconShow, onFinished);
            }
            // Icon taps are wired here. The stage fires only once, so they are wired once on
            // either path.
            secondView.DropList.OnDropIcon.Subscribe(ClickDrop).AddTo(disposable);
        }
        
        private void GoldPerform(int current, int add, Action next)
        {
            float durationBase = timeDefine.BaseDurationCountup;
            if (isSecondSkip.Value)
                durationBase = 0;
            // Example with a base of 0.01: a current of 1000 and an add of 150 give a 1.5 s linear
            // count-up, capped at MaxDuration.
            var dur = SetTween(current, current + add, durationBase, val =>
            {
                secondView.Gold.SetCurrent(val);
            });
            SetTimerOrSkip(next, isSecondSkip, dur);
        }
        
        private void ClickDrop(DropResourceIcon icon)
        {
            // Replaced icons open nothing. Of the other icons, only item, weapon and recipe drops
            // open a detail popup.
            if(icon.IsReplaced) return;
            ResourceType type = icon.IsReplaced ? ResourceType.Gold : (ResourceType)icon.dto.resourceType;
            int id = icon.dto.resourceId;
            switch (type)
            {
                case ResourceType.Item:
                    OpenItemDetailPopup(id);
                    break;
                case ResourceType.Weapon:
                    // Weapons are looked up as a user weapon by the drop's unique id, not by
                    // resourceId.
                    OpenWeaponDetailPopup(icon.dto.DropUniqueId);
                    break;
                case ResourceType.Unit:
                    break;
                case ResourceType.Gold:
                    break;
                case ResourceType.Stamina:
                    break;
                case ResourceType.Crystal:
                    break;
                case ResourceType.Recipe:
                    OpenRecipeDetailPopup(id);
                    break;
                case ResourceType.UserExp:
                    break;
                case ResourceType.FriendPoint:
                    break;
                case ResourceType.EventPoint:
                    break;
                case ResourceType.HomeBackground:
                    break;
                default:
                    break;
            }
        }
        
        private void OpenItemDetailPopup(int itemId)
        {
            // The popup and its close handlers are created once and reused on later taps.
            if (itemDetailPopup == null)
            {
                itemDetailPopup = ItemDetailPopup.Create();
                itemDetailPopup.OnClickClose
                    .Merge(itemDetailPopup.OnClickConfirm)
                    .Subscribe(_ => PopupManager.CloseLatest()).AddTo(disposable);
            }
            ItemModel model = LocalUser.Instance.FindItemIgnoreTerm(itemId);
            // No popup opens when the item cannot be found.
            if(model == null) return;
            itemDetailPopup.SetDataInMissionDrop(model);
            PopupManager.Open(itemDetailPopup);
        }
        
        private void OpenWeaponDetailPopup(int userWeaponId)
        {
            // The weapon and recipe popups reuse their shared Instance rather than creating new
            // ones.
            if(weaponDetailPopup==null) weaponDetailPopup = WeaponDetailPopup.Instance;
            UserWeaponModel model = LocalUser.Instance.FindWeapon(userWeaponId);
            weaponDetailPopup.SetDataInMissionDrop(model);
            PopupManager.Open(weaponDetailPopup);
        }

        private void OpenRecipeDetailPopup(int recipeId)
        {
            if(recipeDetailPopup==null) recipeDetailPopup = RecipeDetailPopup.Instance;
            RecipeModel model = LocalUser.Instance.FindRecipeIgnoreTerm(recipeId);
            if(model==null) return;
            recipeDetailPopup.SetData(model);
            PopupManager.Open(recipeDetailPopup);
        }

        private void OpenUnitDetailPage(int unitId)
        {
            // Builds the detail from master data: the unit row, its character for the voice entry,
            // and the evolve row at max rarity, whose max level feeds the Parameter.
            if(featureUnitDetailPopup==null) featureUnitDetailPopup = GachaFeatureUnitDetailPopup.Create(CanvasManager.Instance.PopupParent);
            var unit = Master.Unit.Get(unitId);
            var character = Character.Get(unit.character_id);
            string name = unit.Name;
            string nickname = unit.nickname;
            int rarity = unit.rarity;
            int style = unit.style;
            string voice = character.cv;
            var evolve = UnitEvolve.Get(unit.evolve_group_id, unit.max_rarity);
            var param = new Parameter(unit, evolve.max_level);
            featureUnitDetailPopup.SetData(unitId, name, nickname, (Rarity)rarity, (Style)style, voice, param);
            PopupManager.Open(featureUnitDetailPopup);
        }

        private void OpenUserLvPopup(int beforeLv, int afterLv, int beforeStamina, int afterStamina, int beforeStaminaMax, int afterStaminaMax)
        {
            if (userLvupPopup == null)
            {
                userLvupPopup = UserLvupPopup.Create();
            }
            // The popup is reused, so each open adds a one-shot close handler that ends after its
            // first click.
            userLvupPopup.OnClick
                .Take(1)
                .Subscribe(_ => PopupManager.CloseLatest())
                .AddTo(disposable);
            userLvupPopup.SetData(beforeLv, afterLv, beforeStamina, afterStamina);
            PopupManager.Open(userLvupPopup);
            // The rank-up sound plays as the level-up popup opens.
            SoundManager.Instance.PlaySE("RankUp");
        }
        
        private void OpenFriendlyReleasePopup(int lv, int friendlyId)
        {
            // A new popup is made on each call and disposed when closed. If no master row exists
            // for this level, nothing is opened.
            var popup = FriendlyReleasePopup.Create();
            var masterData = CharacterFriendlyAdv.GetByLevelKey(friendlyId, lv);
            if (masterData == null)
            {
                return;
            }

            popup.SetData(
                WordManager.GetWord("result_friendly_adv_popup_title"),
                string.Format(WordManager.GetWord("result_friendly_adv_popup_msg"), masterData.title),
                WordManager.GetWord("btn_ok"),
                () =>
                {
                    PopupManager.CloseLatest();
                    popup.Dispose();
                }
            );
            PopupManager.Open(popup);
        }

        private void OpenScoreDetailPopup(QuestResultModel resultModel)
        {
            if (scorePopup == null)
            {
                scorePopup = ScorePopup.Create();
                scorePopup.OnClick
                    .Subscribe(_ => PopupManager.CloseLatest())
                    .AddTo(disposable);
                // Data is set only when the popup is first created, so later opens show the same
                // score.
                scorePopup.SetData(resultModel.totalScore);
            }
            PopupManager.Open(scorePopup);
        }

        private void OpenRetryPopup()
        {
            // Stamina values are read on every open so the popup shows the current balance. The
            // button handlers are attached only once.
            var currentStamina = LocalUser.Instance.CurrentStamina.Value;
            var requiredStamina = Master.Quest.Get(model.QuestId).stamina;
            var maxStamina = LocalUser.Instance.MaxStamina.Value;
            if (retryPopup == null)
            {
                retryPopup = QuestRetryPopup.Create();
                retryPopup.YesButtonOnClickAsObservable
                    .Subscribe(_ =>
                        {
                            // Outside the quest's period, an out-of-term notice opens instead. Its
                            // button closes two popups: the notice and the retry popup beneath it.
                            if (!UserQuestProgressHelper.IsWithInPeriod(model.QuestId))
                            {
                                if (outOfTermPopup == null)
                                    outOfTermPopup = CommonPopup.Create();

                                outOfTermPopup.SetData(
                                    WordManager.GetWord("btn_confirm"),
                                    WordManager.GetWord("msg_out_of_term"),
                                    WordManager.GetWord("btn_confirm"), () =>
                                    {
                                        PopupManager.CloseLatest();
                                        PopupManager.CloseLatest();
                                    });
                                PopupManager.Open(outOfTermPopup);
                                return;
                            }
                            int useStamina = Master.Quest.Get(model.QuestId).stamina;
                            // Closes the retry popup before running the stamina check.
                            PopupManager.CloseLatest();
                            JudgeHaveStamina(useStamina);
                        })
                    .AddTo(disposable);
                retryPopup.NoButtonOnClickAsObservable
                    .Subscribe(_ => PopupManager.CloseLatest())
                    .AddTo(disposable);
            }
            retryPopup.Set(QuestRetryPopupType.Result, ResourceType.Stamina, currentStamina, requiredStamina, maxStamina);
            PopupManager.Open(retryPopup);
        }

        private void FriendInvite(Action onFinished)
        {
            // Adding to the delegate makes the view close after the caller's onFinished
            // (onBackHome) has run.
            onFinished += () =>
            {
                resultView.Close();
            };

            // An invite is offered only when a friend model is present and the clear response
            // shows the player is not already a friend and no invite exists in either direction.
            // Both popup outcomes end the same way.
            if (model != null && model.FriendModel != null && !model.ResultModel.ClearResponse.IsFriend && !model.ResultModel.ClearResponse.IsInvite && !model.ResultModel.ClearResponse.IsInvited)
            {
                FriendUtility.OpenFriendInvitePopup(model.FriendModel.FriendModel,
                    friend =>
                    {
                        onFinished?.Invoke();
                    },
                    friend =>
                    {
                        onFinished?.Invoke();
                    }
                );
            }
            else
            {
                onFinished?.Invoke();
            }
        }
        
        private void JudgeHaveStamina(int use)
        {
            // Checks that the player holds use stamina. If so, the weapon check follows; no
            // failure callback is given.
            var couponUse = new ResourcePair(ResourceType.Stamina, 0, use, 0);
            JudgeCondition.JudgeHaveResource(couponUse, () => JudgeWeaponCount(), null);
        }

        private void JudgeWeaponCount()
        {
            // Reward ids come from the current item list, then QuestItemManager adjusts them to
            // the quest's item count.
            var reward = model.ItemModelList.Select(item => item.Id).ToList();
            
            reward = QuestItemManager.GetItemIdList(model.Quest.quest_item_num, reward);
            JudgeCondition.JudgeWeaponCountInMission(() => 
            {
                var questId = model.QuestId;
                var deckId = model.Deck.id;
                var friend = model.FriendModel?.FriendModel;
                var rewardItemIdList = reward.ToArray();
                // If the check passes, the quest starts again with the same quest, deck and
                // friend. The view closes only once the start response arrives.
                QuestManager.QuestStartAPI(questId, deckId, friend, model.BackToHome, rewardItemIdList)
                    .Take(1)
                    .Subscribe(dto =>
                    {
                        resultView.Close();
                        QuestManager.QuestStart(dto);    
                    })
                    .AddTo(disposable);
            }, () => { }, () => { }, JudgeCondition.WeaponJudgeType.MoreThan);
        }

        private void SetTimerOrSkip(Action next, BoolReactiveProperty skip, float sec)
        {
            // Calls next once, after sec seconds or as soon as skip is true, whichever comes
            // first. A reactive property sends its current value on subscribe, so if skip is
            // already true, next runs at once. The timer's value is mapped to true so that both
            // sources pass the same filter.
            Observable.Merge(Observable.Timer(TimeSpan.FromSeconds(sec)).Select(f => true), skip)
                .Where(f => f)
                .Take(1)
                .Subscribe(isNext =>
                {
                    next?.Invoke();
                }).AddTo(disposable);
        }

        /// <summary>
        /// Binds a unit simulation to its gauge and level text. Skip(1) drops the starting level,
        /// so lvupActionOnce runs on the first level change only and lvupActionEveryTime runs on
        /// every later change.
        /// </summary>
        private SimulateLvTween CreateSimulate(SimulateData data, Home.UnitSettings.GaugeUI gauge, Text txtLv, Action lvupActionOnce = null, Action lvupActionEveryTime = null)
        {
            SimulateLvTween simLv = new SimulateLvTween(data);
            simLv.SimulateTotalExp
                .Subscribe(value =>
                {
                    gauge.SetCurrentValue(value);
                })
                .AddTo(disposable);
            simLv.SimulateLevel
                .Subscribe(lv =>
                {
                    txtLv.text = $"{lv}";
                })
                .AddTo(disposable);
            
            simLv.SimulateLevel.Skip(1)
                .Take(1)
                .Subscribe(lv =>
                {
                    lvupActionOnce?.Invoke();
                })
                .AddTo(disposable);
            
            simLv.SimulateLevel.Skip(1)
                .Subscribe(lv =>
                {
                    lvupActionEveryTime?.Invoke();
                })
                .AddTo(disposable);

            return simLv;
        }

        /// <summary>
        /// Friendly version, which also shows remaining EXP. It checks for newly unlocked bond
        /// entries instead of taking level-up actions.
        /// </summary>
        private SimulateLvTween CreateSimulate(SimulateData data, Home.UnitSettings.GaugeUI gauge, Text txtLv, Text txtRemain, int friendlyId, int beforeFriendlyLv, Action<int> lvupAction = null)
        {
            SimulateLvTween simLv = new SimulateLvTween(data);
            simLv.SimulateTotalExp
                .Subscribe(value =>
                {
                    gauge.SetCurrentValue(value);
                })
                .AddTo(disposable);
            simLv.SimulateLevel
                .Subscribe(lv =>
                {
                    txtLv.text = $"{lv}";
                })
                .AddTo(disposable);
            simLv.SimulateRemainExp
                .Subscribe(remain =>
                {
                    txtRemain.text = $"{remain}";
                })
                .AddTo(disposable);
            
            // Runs only for the first level change after the starting level.
            simLv.SimulateLevel.Skip(1)
                .Take(1)
                .Subscribe(lv =>
                {
                    Dictionary<int, int> adventDict = null;
                    // Walks each level gained, from beforeFriendlyLv + 1 up to lv. adventDict ends
                    // up holding the lookup for lv itself, and stays null when lv is not above
                    // beforeFriendlyLv. Example: a before level of 2 and an lv of 4 check level 3,
                    // then level 4.
                    for (int i = beforeFriendlyLv + 1 ; i <= lv ; i++)
                    {
                        adventDict = CharacterFriendlyAdv.GetUnlockLevelKeyAdvDict(i, friendlyId);
                    }
                    if (adventDict != null)
                    {
                        lvupAction?.Invoke(lv);
                    }
                })
                .AddTo(disposable);

            return simLv;
        }
        
        /// <summary>
        /// Player version: binds the gauge, level and remaining-EXP text, with no level-up actions.
        /// </summary>
        private SimulateLvTween CreateSimulate(SimulateData data, Home.UnitSettings.GaugeUI gauge, Text txtLv, Text txtRemain)
        {
            SimulateLvTween simLv = new SimulateLvTween(data);
            simLv.SimulateTotalExp
                .Subscribe(value =>
                {
                    gauge.SetCurrentValue(value);
                })
                .AddTo(disposable);
            simLv.SimulateLevel
                .Subscribe(lv =>
                {
                    txtLv.text = $"{lv}";
                })
                .AddTo(disposable);
            simLv.SimulateRemainExp
                .Subscribe(remain =>
                {
                    txtRemain.text = $"{remain}";
                })
                .AddTo(disposable);

            return simLv;
        }

        private float SetTween(int from, int to, float durationBase, Action<int> action)
        {
            // The length scales with the distance, capped at MaxDuration. Example with MaxDuration
            // 3 and a base of 0.002: 500 steps give 1.0 s, and 2000 steps give 4.0 s, capped to 3.
            // A base of 0 gives 0.
            float duration = Mathf.Min(MaxDuration, durationBase * Mathf.Abs(to - from));

            // The getter always returns from, which gives the start point. The setter forwards
            // each interpolated int to action.
            var getter = new DG.Tweening.Core.DOGetter<int>(() => from);
            var setter = new DG.Tweening.Core.DOSetter<int>(current =>
            {
                action?.Invoke(current);
            });
            // OnKill writes to, so killing the tween on skip still shows the final value. Every
            // tween is stored in tweeners for the skip handlers.
            var tween = DOTween.To(getter, setter, to, duration)
                    .SetEase(Ease.Linear)
                    .OnKill(() =>
                    {
                        action?.Invoke(to);
                    });
            tweeners.Add(tween);
            return duration;
        }

        private void PlaySeGaugeUp()
        {
            // No sound starts once page one has been skipped; the coin sound follows the same rule
            // for page two.
            if (!isFirstSkip.Value)
            {
                seGaugeUp = SoundManager.Instance.PlaySE("GaugeUp");
            }
        }
        
        private void StopSeGaugeUp()
        {
            SoundManager.Instance.StopSE(seGaugeUp);
        }

        private void PlaySeCoinUp()
        {
            if (!isSecondSkip.Value)
            {
                seCoinUp = SoundManager.Instance.PlaySE("CoinUp");
            }
        }

        private void StopSeCoinUp()
        {
            SoundManager.Instance.StopSE(seCoinUp);
        }

        public void Dispose()
        {
            // Completes every stage flag and then disposes all subscriptions, which ends any
            // pending timers and stage waits.
            isFirstSkip?.Dispose();
            isSecondSkip?.Dispose();
            
            showFirstView?.Dispose();
            unitPerform?.Dispose();
            friendlyPerform?.Dispose();
            userPerform?.Dispose();
            friendPointPerform?.Dispose();
            isFirstNextButtonInteractable?.Dispose();
        
            hideFirstView?.Dispose();
            showSecondView?.Dispose();
            rankPerform?.Dispose();
            questMissionPerform?.Dispose();
            dropListPerform?.Dispose();
            goldPerform?.Dispose();
            isSecondNextButtonIntaractable?.Dispose();
            
            disposable?.Dispose();
        }
    }
}
