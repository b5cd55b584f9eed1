/*
 * Runs the page where the player picks items to carry into a quest, or a single boost item, and
 * then stores the choice. Open builds or reuses the model and view, hooks up every view event in
 * Presentation, then preselects what QuestItemManager already holds. While the page is open, each
 * click changes the model's simulated selection and the view's selected icons together, and the
 * model's ID list is then rebuilt from the view's icons. Decide writes the selection back to
 * QuestItemManager and goes back through BackManager.
 */
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Jallalio.Quest;

namespace Jallalio.Home.Deck
{
    /// <summary>
    /// クエスト挑戦時のアイテム使用設定ページ
    /// </summary>
    public class QuestItemSettingPage : PageBase
    {
        public const string DATA_KEY_SETTING_MODE = "setting_mode";
        public const string DATA_KEY_QUEST_ID = "quest_id";

        /// <summary> モデル </summary>
        private QuestItemSettingModel model;

        /// <summary> 表示View </summary>
        private Jallalio.Home.Deck.UI.QuestItemSettingView view;

        /// <summary> フィルターポップアップ </summary>
        private FilterPopup filterPopup;

        private CompositeDisposable disposable;

        public override PageType PageType
        {
            get { return PageType.QuestItemSetting; }
        }

        public override BGMType BGMType
        {
            get { return BGMType.Briefing; }
        }

        /// <summary>
        /// Open requires both data keys to be present with the exact types cast below; a missing
        /// key or a wrong type throws.
        /// </summary>
        public override void Open(Dictionary<string, object> data)
        {
            var mode = (QuestItemSettingMode)data[DATA_KEY_SETTING_MODE];
            var questId = (int)data[DATA_KEY_QUEST_ID];
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            if (mode == QuestItemSettingMode.QuestItem)
            {
                TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.QuestBattleItemSettingPage, true);
                CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_quest_item_select"));    // クエスト：アイテム選択
            }
            else
            {
                TutorialHowToPlayPresenter.Instance.OpenIfUnread(TutorialType.QuestBoostItemSettingPage, true);
                CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_boost_item_select"));    // クエスト：ブーストアイテム選択
            }
            // The quest's quest_item_num sets how many quest-item slots may be filled, and the
            // view also uses it to block the slots beyond that count.
            var maxCount = Master.Quest.Get(questId).quest_item_num;

            // モデル生成OR更新
            if (model == null)
                model = new QuestItemSettingModel(mode, maxCount);
            else
                model.Update(mode, maxCount);

            // View生成チェック
            if (view == null)
                view = Jallalio.Home.Deck.UI.QuestItemSettingView.Create();

            // SelectReset removes any selected icons left from an earlier opening, because the
            // model and view are kept between openings.
            view.SetView(model);
            view.SelectReset();

            // Presentation
            Presentation();
            // Passing item ID 0 clears the detail panel and hides the focus marker.
            view.SetItemContent(0, string.Empty, string.Empty);


            // デフォルト選択
            if (mode == QuestItemSettingMode.QuestItem)
            {
                var idList = QuestItemManager.GetRawItemIdList;
                if (!idList.IsNullOrNotAny())
                    foreach (var id in idList)
                        Add(id);
            }
            else
            {
                var id = QuestItemManager.GetRawBoostItemId;
                // A stored boost item is preselected only when it has a value other than 0.
                if (id != null && (id != 0 || id == null))
                    Add(id.Value);
            }
            // The reset buttons stay disabled until at least one item is selected.
            view.SetResetButtonInteractable(model.SimulateUseItem.SelectCount > 0);
            view.Show();
        }

        public override void RegisterToBackStack()
        {
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
        }

        /// <summary>
        /// Presentation
        /// </summary>
        public void Presentation()
        {
            // Dropping the earlier subscriptions first keeps a reopened page from running each
            // handler twice.
            Dispose();
            disposable = new CompositeDisposable();

            //持ち数モデルの変更を受けてViewを更新
            model.SimulateUseItem.ItemUseModelList.Values.ForEach(itemModel => Observable.CombineLatest(
               itemModel.Possession,
               itemModel.Use,
               (posses, use) => new
               {
                   posses, use
               })
               .Subscribe(data =>
               {
                       //更新が必要なviewを取得
                       var icon = view.PossessionIconList.Find(x => x.ItemID == itemModel.ID);
                   if (icon == null) return;
                       //持ち数を反映
                       var count = itemModel.AvailableCount;
                   icon.UpdateAmount(count);
                   icon.Interactable(count > 0);
               })
               .AddTo(disposable));

            // 決定.クリック
            view.OnDecide
                .Subscribe(_ => Decide())
                .AddTo(disposable);

            // キャンセル.クリック
            view.OnCancel
                .Subscribe(_ => Close())
                .AddTo(disposable);

            // リセット.クリック
            view.OnReset
                .Subscribe(_ => Reset())
                .AddTo(disposable);

            //アイコン.クリック selectboxに反映
            view.OnSelect
                .Subscribe(icon => Select(icon.ItemID))
                .AddTo(disposable);

            //selectboxのアイコン.クリック クリックされたアイコンを削除
            view.OnRemove
                .Subscribe(icon => Remove(icon))
                .AddTo(disposable);

            // フィルター AND ソート
            view.OnClickFilter.Subscribe(_ => OpenFilterPopup()).AddTo(disposable);
        }

        /// <summary>
        /// 実行
        /// </summary>
        private void Select(int id)
        {
            if (model.SettingMode == QuestItemSettingMode.QuestItem)
            {
                if (model.SimulateUseItem.SelectCount < model.MaxCount)
                    Add(id);
            }
            else if (model.SettingMode == QuestItemSettingMode.BoostItem)
            {
                Reset();
                if (!model.SimulateUseItem.SelectIDList.Contains(id))
                    Add(id);
            }
        }

        /// <summary>
        /// The view adds its icon first, because AddSelect picks the slot from the current count of
        /// selected icons. The model's ID list is then rebuilt from the view, so both keep the same
        /// order.
        /// </summary>
        private void Add(int item_id)
        {
            view.AddSelect(item_id, model.SettingMode);
            model.SimulateUseItem.Add(item_id);
            var item = Master.Item.Get(item_id);
            view.SetItemContent(item.item_id, item.item_name, item.item_description);
            model.SimulateUseItem.UpdateSelectIDList(view.SelectIconList.Select(icon => icon.ItemID));
            view.SetResetButtonInteractable(model.SimulateUseItem.SelectCount > 0);
        }

        /// <summary>
        /// 選択アイテムフレームから削除
        /// </summary>
        private void Remove(ItemIcon icon)
        {
            model.SimulateUseItem.Remove(icon.ItemID);
            view.RemoveSelect(icon);
            view.SetItemContent(0, string.Empty, string.Empty);
            model.SimulateUseItem.UpdateSelectIDList(view.SelectIconList.Select(selectedIcon => selectedIcon.ItemID));
            view.SetResetButtonInteractable(model.SimulateUseItem.SelectCount > 0);
        }

        private void Reset()
        {
            view.SelectReset();
            view.SetItemContent(0, string.Empty, string.Empty);
            model.SimulateUseItem.Clear();
            model.SimulateUseItem.UpdateSelectIDList(view.SelectIconList.Select(icon => icon.ItemID));
            view.SetResetButtonInteractable(model.SimulateUseItem.SelectCount > 0);
        }

        /// <summary>
        /// Quest items replace the stored list entirely. A boost choice is cleared when nothing is
        /// selected, and otherwise only the first selected ID is stored.
        /// </summary>
        private void Decide()
        {
            if (model.SettingMode == QuestItemSettingMode.QuestItem)
            {
                QuestItemManager.ClearItemList();
                QuestItemManager.SetItemList(model.SimulateUseItem.SelectIDList);
            }
            else
            {
                //空の状態なら
                if (model.SimulateUseItem.SelectIDList.IsNullOrNotAny())
                    QuestItemManager.ClearBoostItem();
                else
                {
                    var id = model.SimulateUseItem.SelectIDList.FirstOrDefault();
                    QuestItemManager.SetBoostItem(id);
                }
            }
            Close();
        }

        /// <summary>
        /// フィルターポップアップを開く
        /// </summary>
        private void OpenFilterPopup()
        {
            if (filterPopup == null)
            {
                filterPopup = FilterPopup.Create();
                filterPopup.SetData(
                    WordManager.GetWord("title_filter"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL, () =>
                    {
                        PopupManager.CloseLatest();

                        model.UpdateFilter();
                        view.SetView(model);
                    },
                    () =>
                    {
                        PopupManager.CloseLatest();
                    }
                    );
                filterPopup.Add(model.ListWithFilterSort.TypeFilter);
            }
            PopupManager.Open(filterPopup);
        }

        /// <summary>
        /// 自動で戻る
        /// </summary>
        private void Close()
        {
            BackManager.Back();
        }

        /// <summary>
        /// Disposing the subscription container does nothing before Presentation has first run.
        /// </summary>
        public void Dispose()
        {
            if (disposable == null)
                return;

            disposable.Dispose();
        }
    }
}
