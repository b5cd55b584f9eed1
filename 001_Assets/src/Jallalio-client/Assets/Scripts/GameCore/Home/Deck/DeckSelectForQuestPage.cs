/*
 * Runs the quest deck selection page. Open reads the quest ID and return target from the
 * navigation data and refreshes the quest items. It then sets the header and background, builds or
 * updates the DeckSelectForQuestModel, and creates the view and wires its events on first open
 * only. The start button checks the quest period, saves the deck, then checks for an empty team, a
 * spying unit, resources and weapon count before QuestStart calls the start API and plays a voice
 * from a random member. The chosen friend lives in a field across the friend, item, unit and
 * detail pages, and Close clears it with the simulated deck on any other exit.
 */
using UnityEngine;
using Jallalio.UI;
using Jallalio.Model;
using System.Linq;
using System.Collections.Generic;
using Jallalio.Quest;
using UniRx;

namespace Jallalio.Home.Deck
{
    public class DeckSelectForQuestPage : DeckSelectPageBase
    {
        /// <summary>
        /// These keys are used both in the data Open reads and in the data RegisterToBackStack
        /// stores.
        /// </summary>
        public const string DATA_KEY_QUEST_ID = "quest_id";
        public const string DATA_KEY_BACK_TO_HOME = "back_to_home";

        //フレンドのデータ(通信せずに済むように保持)
        FriendUserUI friendUserUI;
        /// <summary>
        /// Created on the first out-of-period start and reused on later ones.
        /// </summary>
        CommonPopup outOfTermPopup;

        public DeckSelectForQuestPage() { }

        public override PageType PageType
        {
            get
            {
                return PageType.QuestTeamSelect;
            }
        }
        public override BGMType BGMType
        {
            get
            {
                return BGMType.Briefing;
            }
        }

        public override void Open(System.Collections.Generic.Dictionary<string, object> data)
        {
            // Defaults to deck 1 when nothing is saved; UpdateTeam in the base model writes the
            // same key.
            int deckNo = PlayerPrefs.GetInt("Jallalio_CurrentTeamID", 1);
            var questID = 0;
            // When the key is missing or the cast throws, questID stays 0; a failed cast is only
            // logged.
            try
            {
                if (data.ContainsKey(DATA_KEY_QUEST_ID))
                {
                    questID = (int)data[DATA_KEY_QUEST_ID];
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError("warning : " + e.Message);
            }
            
            // The quest's item slot count goes to QuestItemManager before the model reads the item
            // list from it.
            UpdateQuestItem(Master.Quest.Get(questID).quest_item_num);
            UpdateBoostItem();
            // Defaults to returning to quest select for this quest; a BackToHomeModel in the data
            // replaces it.
            var backToHomeModel = new BackToHomeModel(BackToPage.QuestSelect, questID);
            if (data.ContainsKey(DATA_KEY_BACK_TO_HOME))
            {
                backToHomeModel = (BackToHomeModel)data[DATA_KEY_BACK_TO_HOME];
            }
            
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_team_select"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back |
                                                CommonHeaderPresenter.ElementFlag.Title |
                                                CommonHeaderPresenter.ElementFlag.Stamina |
                                                CommonHeaderPresenter.ElementFlag.Gold |
                                                CommonHeaderPresenter.ElementFlag.Crystal);

            CommonBackgroundPresenter.Instance.SwitchBlack();
         
            TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.DeckSelectForQuestPage, true);

            // The model must exist before Initialize below, which captures it in its
            // subscriptions.
            UpdateModel(deckNo, questID,backToHomeModel);

            // Initialize runs once per page instance; its subscriptions stay in disposable across
            // later opens.
            if (view == null)
            {
                view = UI.DeckSelectForQuestView.Create();
                Initialize();
            }
            // Each open saves the deck whenever the accordion menu opens; Close disposes this so
            // reopening does not stack subscriptions.
            this.accordionOpenDisposable = AccordionMenuPresenter.Instance.IsOpen
                .Where(isOpen => isOpen)
                .Subscribe(_ =>
                {
                    SaveDeckAPI().Subscribe();
                });
            // This re-applies the kept friend, or clears the friend slot when Close has set it to
            // null.
            SetFriend(this.friendUserUI);
            UpdateView();
        }

        public override void Close(PageType destination)
        {
            //DeckSelect系のページないでの遷移以外でクリア
            if (destination != PageType.TeamOrganaizationSelectUnit 
                && destination != PageType.QuestItemSetting
                && destination != Home.PageType.FriendSelect 
                && destination != Home.PageType.DeckDetail)
            {
                // Clearing the simulated deck makes the next base Update rebuild it from the saved
                // deck, dropping unsaved swaps.
                DeckSelectModelBase.SimulateDeck = null;
                friendUserUI = null;
            }
            accordionOpenDisposable?.Dispose();
            accordionOpenDisposable = null;
            view.Hide();
            CommonBackgroundPresenter.Instance.SwitchWhite();
        }

        public override void RegisterToBackStack()
        {
            // Stores what Open reads back, so returning restores the same quest and return target.
            var questModel = model as DeckSelectForQuestModel;
            var data = new System.Collections.Generic.Dictionary<string, object>
            {
                { DATA_KEY_DECK_NO, model.CurrentDeckNo },
                { DATA_KEY_QUEST_ID, questModel.QuestID },
                { DATA_KEY_BACK_TO_HOME, questModel.BackToHome }
            };

            BackManager.Register(this.PageType, data);
        }

        protected override void Initialize()
        {
            base.Initialize();
            var questModel = model as DeckSelectForQuestModel;
            var sub = view as UI.DeckSelectForQuestView;

            /*-----------------*
             *  Observeの設定  *
             *-----------------*/
            LocalUser.Instance.CurrentStamina.Subscribe(current =>
            {
                // Because the model is updated in place, the captured questModel gives the current
                // quest's cost on each stamina change.
                sub.SetStamina(current, questModel.NeedResource.amount);
            })
            .AddTo(disposable);

            sub.OnFriend.Subscribe(_ =>
            {
                ToSelectFriend();
            })
            .AddTo(disposable);

            sub.OnQuestStart.Subscribe(_ =>
            {
                // The period is checked before the deck is saved; confirming the popup closes all
                // popups and goes to the home top page.
                if (!UserQuestProgressHelper.IsWithInPeriod(questModel.QuestID))
                {
                    if (outOfTermPopup == null)
                    {
                        outOfTermPopup = CommonPopup.Create();
                    }

                    outOfTermPopup.SetData(WordManager.GetWord("btn_confirm"), WordManager.GetWord("msg_out_of_term"), WordManager.GetWord("btn_confirm"), () =>
                    {
                        //Home
                        PopupManager.CloseAll();
                        HomePresenter.Instance.ChangePage(Home.PageType.Top);
                    });
                    PopupManager.Open(outOfTermPopup);
                    return;
                }
                // The team, spy and resource checks run one frame after SaveDeckAPI emits.
                SaveDeckAPI().DelayFrame(1).Subscribe(__ =>
                {
                    //未設定チェック
                    var notSettingMembers = model.TeamMemberDetails
                        .SelectMany(member => new[] { member.MainUnitID, member.SubUnitID })
                        .Where(id => id != 0);

                    if (notSettingMembers.IsNullOrNotAny())
                    {
                        UICreator.OpenSimplePopup(WordManager.GetWord("msg_failed_quest_start_no_member"));
                        return;
                    }

                    //スパイのいる編成チェック
                    if (JudgeCondition.JudgeSpying(notSettingMembers))
                    {
                        // Reached when JudgeSpying returns true for the placed unit IDs; the start
                        // is refused.
                        OpenSpyingPopup();
                        return;
                    }

                    // QuestStart runs only from the resource check's success callback and then the
                    // weapon count check; both failure callbacks are null.
                    JudgeCondition.JudgeHaveResource(questModel.NeedResource,
                       () =>
                       {
                           JudgeCondition.JudgeWeaponCountInHome(QuestStart, null, JudgeCondition.WeaponJudgeType.MoreThan);
                       }, null);
                }).AddTo(disposable);
            }).AddTo(disposable);

            sub.OnItems.Subscribe(_ => 
            {
                OpenItemSetting(QuestItemSettingMode.BattleItem, () =>
                {
                    sub.UpdateItems(model);
                });
            })
            .AddTo(disposable);

            sub.OnBoost.Subscribe(_ =>
            {
                OpenItemSetting(QuestItemSettingMode.BoostItem, () =>
                {
                    sub.UpdateItems(model);
                });
            })
            .AddTo(disposable);
        }

        protected void ToSelectFriend()
        {
            // The friend is kept in the field because Close keeps it when going to FriendSelect,
            // so the next Open can re-apply it.
            System.Action<FriendUserUI> selectAction = (user) =>
            {
                friendUserUI = user;
                SetFriend(user);
            };

            var data = new System.Collections.Generic.Dictionary<string, object>
            {
                {FriendSelectPage.DATA_KEY_ON_SELECTED, selectAction}
            };
            HomePresenter.Instance.ChangePage(Home.PageType.FriendSelect, data);
        }

        private void SetFriend(FriendUserUI user)
        {
            var sub = view as UI.DeckSelectForQuestView;
            var questModel = model as DeckSelectForQuestModel;
            // A null user clears the friend in both the model and the friend slot.
            questModel.UpdateFriend(user == null ? null : user.UserData);

            sub.FriendUI.SetData(user == null ? null : user.UserData);
        }

        /// <summary>
        /// Modelの更新もしくは作成
        /// </summary>
        private void UpdateModel(int deckNo, int questID,BackToHomeModel backToHomeModel)
        {
            // The model is created once and then updated in place, so objects captured in
            // Initialize stay current.
            if (this.model == null)
            {
                model = new DeckSelectForQuestModel(deckNo, questID, backToHomeModel);
            }
            else
            {
                (this.model as DeckSelectForQuestModel).Update(deckNo, questID, backToHomeModel);
            }
        }

        void QuestStart()
        {
            //パラメータ取得
            var questModel = model as DeckSelectForQuestModel;
            int questId = questModel.QuestID;
            int deckNo = questModel.CurrentDeckNo;
            var friendModel = questModel.FriendModel;

            //ボイス取得
            var memberList = LocalUser.Instance.UserDeckList[model.CurrentDeckNo].members
                                                .SelectMany(member => new[] { member.MainUnitID, member.SubUnitID })
                                                .Where(id => id != 0)
                                                .Distinct();
            // With no members, download is a ready unit stream and voiceCharacterId stays 0, so no
            // voice is played.
            var download = Observable.ReturnUnit();
            int voiceCharacterId = 0;
            if (!memberList.IsNullOrNotAny())
            {
                // The max is exclusive: for 4 distinct units the index is 0 to 3.
                int voiceIndex = UnityEngine.Random.Range(0, memberList.Count());
                var voiceSelectUnitId = memberList.ElementAt(voiceIndex);
                voiceCharacterId = Master.Unit.Get(voiceSelectUnitId).character_id;
                download = DownloadVoice(voiceCharacterId);
            }

            // The API call starts only when Zip subscribes below, because QuestStartAPI wraps it
            // in Observable.Create.
            var start = QuestStartAPI(questId, deckNo, friendModel, questModel.ItemIdList?.ToList(), questModel.BoostItemId);

            //ボイス再生のみのために1要素を取り出して購読
            Observable.Zip(new[] { download, start})
            .Take(1)
            .Subscribe(_ =>
            {
                // Zip emits once both the download and the start API have emitted, so the voice
                // plays after the quest start is handled.
                if (voiceCharacterId != 0)
                {
                    //クエストスタートボイス
                    SoundManager.Instance.PlayVoice(CueName.GetMissionStart(voiceCharacterId), true);
                }
            })
            .AddTo(disposable);
        }

        System.IObservable<Unit> DownloadVoice(int characterId)
        {
            return SoundManager.Instance
                .DownLoadAndRegisterCueSheet(CueSheetName.GetMissionStart(characterId))
                .AsSingleUnitObservable();
        }

        System.IObservable<Unit> QuestStartAPI(int questId, int deckNo, Jallalio.UI.FriendUserUIModel friendModel, List<int> itemIdList, int? boostItemId)
        {
            // A null or empty list becomes a new list, and the boost item is appended last; for
            // items [7, 9] and boost 3 the API gets [7, 9, 3].
            if (itemIdList.IsNullOrNotAny()) itemIdList = new List<int>();
            if (boostItemId.HasValue) itemIdList.Add(boostItemId.Value);

            return Observable.Create<Unit>(observer =>
            {
                // QuestManager.QuestStart(dto) runs before the unit is emitted; the returned
                // subscription is the disposable for this observer.
                return Quest.QuestManager.QuestStartAPI(questId, deckNo, friendModel, (model as DeckSelectForQuestModel).BackToHome, itemIdList.ToArray()).Subscribe(dto =>
                {
                    QuestManager.QuestStart(dto);
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();

                });
            });
        }

        void OpenItemSetting(QuestItemSettingMode settingMode, System.Action onCloseAction)
        {
            var questModel = model as DeckSelectForQuestModel;
            var data = new System.Collections.Generic.Dictionary<string, object>
            {
                {"setting_mode",settingMode},
                {DATA_KEY_QUEST_ID,questModel.QuestID }
            };

            // Only the setting mode and quest ID are passed to the item setting page.
            HomePresenter.Instance.ChangePage(Home.PageType.QuestItemSetting, data);
        }

        void OpenSpyingPopup()
        {
            UICreator.OpenSimplePopup(WordManager.GetWord("msg_failed_quest_start_spying"), Constants.BUTTON_CONFIRM);
        }

        public void UpdateQuestItem(int itemMaxCount)
        {
            QuestItemManager.UpdateItemList(itemMaxCount);
        }

        /// <summary>
        /// Clears the boost item when GetBoostItemId has no value.
        /// </summary>
        public void UpdateBoostItem()
        {
            if (!QuestItemManager.GetBoostItemId().HasValue)
            {
                QuestItemManager.ClearBoostItem();
            }
        }
    }
}
