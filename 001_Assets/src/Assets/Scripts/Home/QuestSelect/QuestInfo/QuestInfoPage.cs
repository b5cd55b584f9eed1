/*
 * Runs the quest info page, which shows a quest's mission goals and its enemy, gimmick and
 * resource book before moving on to team selection. Prepare builds a fresh QuestInfoModel from the
 * quest id in the page data. Open creates or reuses the view and wires its tab, resource icon and
 * next-button streams into one CompositeDisposable. Close hides the view and disposes both model
 * and subscriptions. Prepare must run before Open and RegisterToBackStack, since both read the
 * model it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.Home.QuestSelect.UI;
using Jallalio.Quest;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.QuestSelect
{
    public class QuestInfoPage : PageBase, IDisposable
    {
        public const string DATA_KEY_QUEST_ID = "quest_id";
        public const string DATA_KEY_BACK_TO_HOME = "back_to_home";

        private QuestInfoModel model;
        private QuestInfoView view;
        private ResourceDetailPopup resourceDetailPopup;
        private CompositeDisposable disposables;

        public override PageType PageType => Jallalio.Home.PageType.QuestInfo;
        public override BGMType BGMType => BGMType.Briefing;

        public override IObservable<Unit> Prepare(Dictionary<string, object> data)
        {
            // Disposes the previous visit's model first, so its tab property does not linger when
            // the page is entered again.
            model.DisposeSafe();
            model = new QuestInfoModel();
            // The quest id entry is required: a missing key throws KeyNotFoundException, and a
            // value that is not a boxed int fails the unboxing cast.
            model.questId = (int)data[DATA_KEY_QUEST_ID];
            // Every visit starts on the Resource tab.
            model.currentTab.Value = BookType.Resource;
            model.questMissionModel = new QuestMissionModel(model.questId);

            // Defaults the back target to quest select for this quest; a BackToHomeModel passed in
            // by the caller replaces it.
            var backToHomeModel = new BackToHomeModel(BackToPage.QuestSelect, model.questId);
            if (data.ContainsKey(DATA_KEY_BACK_TO_HOME))
            {
                backToHomeModel = (BackToHomeModel)data[DATA_KEY_BACK_TO_HOME];
            }
            model.backToHomeModel = backToHomeModel;
            // A quest the user has no record for counts as having no missions cleared.
            if (LocalUser.Instance.UserQuestList.ContainsKey(model.questId))
            {
                UserQuestModel uqm = LocalUser.Instance.UserQuestList[model.questId];
                model.isClearMission1 = uqm.IsClearMission1;
                model.isClearMission2 = uqm.IsClearMission2;
                model.isClearMission3 = uqm.IsClearMission3;
            }
            else
            {
                model.isClearMission1 = false;
                model.isClearMission2 = false;
                model.isClearMission3 = false;
            }
            
            model.questBookModel = new QuestBookModel(model.questId);

            return base.Prepare(data);
        }

        public override void Open(System.Collections.Generic.Dictionary<string, object> data)
        {
            // Drops the subscriptions from an earlier Open before wiring new ones, so no handler
            // runs twice per event.
            disposables.DisposeSafe();
            disposables = new UniRx.CompositeDisposable();

            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            var questName = UserQuestProgressHelper.GetQuestName(Master.Quest.Get(model.questId));
            CommonHeaderPresenter.Instance.SetTitle(questName);
            AccordionMenuPresenter.Instance.SetActive(true);
            CommonBackgroundPresenter.Instance.SwitchBlack();
            
            QuestItemManager.ClearBoostItem();

            // The view is created on the first open only; later visits show or hide the same
            // instance.
            if (view == null)
            {
                view = QuestInfoView.Create();
            }

            view.SetActive(true);

            // ミッションボード
            view.questMissionDetail.SetData(model.questMissionModel.Description1, model.questMissionModel.Description2, model.questMissionModel.Description3, model.isClearMission1, model.isClearMission2, model.isClearMission3);

            // タブ切り替え
            model.currentTab
                .Subscribe(tab =>
                {
                    // ReactiveProperty sends its current value on subscribe, so this runs at once
                    // with Resource and fills the book area, then again on every tab change.
                    view.questBookArea.SwitchTab(tab);

                    if (tab == BookType.Enemy)
                    {
                        view.questBookArea.SetEnemy(model.questBookModel.Enemies);
                    }
                    else if (tab == BookType.Gimmick)
                    {
                        view.questBookArea.SetGimmick(model.questBookModel.Gimmicks);
                    }
                    else if (tab == BookType.Resource)
                    {
                        view.questBookArea.SetResource(model.questBookModel.Rewards, model.questBookModel.Drops);
                    }
                    else
                    {
                        throw new System.NotImplementedException();
                    }
                })
                .AddTo(disposables);

            // タブボタン押下
            view.questBookArea.OnClickTab
                .Subscribe(tab =>
                {
                    // Setting the tab that is already selected does not re-emit, because
                    // ReactiveProperty skips equal values.
                    model.currentTab.Value = tab;
                })
                .AddTo(disposables);

            // ドロップアイコンを押した時の処理
            view.questBookArea.OnClickResourceIcon
                .Subscribe(res => { OnClickDropItem(res); })
                .AddTo(disposables);

            // 出撃メンバー選択ページへ
            view.OnClickNext
                .Subscribe(_ =>
                {
                    // Forwards the quest id and back target under the same keys this page reads in
                    // Prepare.
                    var pageData = new System.Collections.Generic.Dictionary<string, object>();
                    pageData.Add(DATA_KEY_QUEST_ID, model.questId);
                    pageData.Add(DATA_KEY_BACK_TO_HOME, model.backToHomeModel);
                    HomePresenter.Instance.ChangePage(PageType.QuestTeamSelect, pageData);
                })
                .AddTo(disposables);
        }

        /// <summary>
        /// Opens the detail popup for a tapped resource icon. The popup is created once and reused,
        /// and SetData replaces its contents each time.
        /// </summary>
        private void OnClickDropItem(Tuple<ResourceType, int> res)
        {
            // 押下できない素材はスルー
            if (!QuestBookElementDrop.CLICKABLE_TYPES.Any(c => c == res.Item1))
                return;

            if (resourceDetailPopup == null)
            {
                resourceDetailPopup = ResourceDetailPopup.Create();
            }
            resourceDetailPopup.SetData(res.Item1, res.Item2);
            PopupManager.Open(resourceDetailPopup);
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            // Hides the view rather than destroying it, so the next Open can reuse it.
            if (view != null)
            {
                view.SetActive(false);
            }

            CommonBackgroundPresenter.Instance.SwitchWhite();

            // After Close the model and subscriptions are gone, so Prepare has to run again before
            // the next Open.
            Dispose();
        }

        public override void RegisterToBackStack()
        {
            // Saves the same two keys Prepare reads, so returning via back rebuilds the page for
            // the same quest and back target.
            BackManager.Register(PageType, new Dictionary<string, object> { { DATA_KEY_QUEST_ID, model.questId }, { DATA_KEY_BACK_TO_HOME, model.backToHomeModel } });
        }

        public void Dispose()
        {
            model.DisposeSafe();
            disposables.DisposeSafe();
        }
    }
}
