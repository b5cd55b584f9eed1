/*
 * Connects ItemListModel to ItemListView. UpdateModel must run before UpdateView, which builds the
 * view on first use and then calls Initialize to hook the filter, sort, sort-order and icon-click
 * streams into one CompositeDisposable. In boost modes an icon click picks the item and goes back;
 * in Quest, Material and Other modes it opens a detail popup. The filter, sort and detail popups
 * are each created once and reused. The filter popup's OK and the detail presenter's update
 * callback both reapply the filter before redrawing.
 */
using System;
using UniRx;
using UnityEngine;
using Jallalio.UI;
using Jallalio.Home.PossessionList;
using Jallalio.Model;

namespace Jallalio.Home
{
    public class ItemListPresenter : IDisposable
    {
        public ItemListModel Model { get; private set; }
        public ItemListView View { get; private set; }
        private FilterPopup filterPopup;
        private SortPopup sortPopup;
        
        private FilterSortPresenter filterSortPresenter;

        CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// アイテム詳細ポップアップのプレゼンター
        /// </summary>
        private ItemPopupPresenter itemPopupPresenter;

        //
        // Public Methods
        //
        
        public void Initialize()
        {
            // Requires View to be set. UpdateView calls this right after creating the view, but a
            // view passed in through SetView is not wired until Initialize is called separately.
            // Each call adds another set of subscriptions.
            filterSortPresenter = new FilterSortPresenter();
            filterSortPresenter.SetAction(OpenFilterPopup, OpenSortPopup, SwitchSortOrder);
            filterSortPresenter.Initialize(View.OnClickFilter, View.OnClickSort, View.OnClickSortOrder);
            
            // アイコンクリック時
            View.OnClickIcon
                .Subscribe(id =>
                {
                    // Mode is read at click time, so a later Open that changes the mode also
                    // changes what this subscription does. Boost modes store the chosen id for the
                    // atelier confirmation and go back; All has no handler and only logs an error.
                    switch (Model.Mode)
                    {
                        case ItemListMode.BoostItem:
                        case ItemListMode.BoostWeapon:
                            Atelier.AtelierConfirmModel.UpdateBoostItemID(id);
                            BackManager.Back();
                            break;

                        case ItemListMode.Quest:
                        case ItemListMode.Material:
                        case ItemListMode.Other:
                            OpenDetailPopup(id);
                            break;

                        case ItemListMode.All:
                        default:
                            Debug.LogError("未実装");
                            break;
                    }
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// モデル更新
        /// </summary>
        public void UpdateModel(ItemListMode mode)
        {
            // Reusing the existing model keeps its filter and sort state across Open calls; only
            // the mode changes.
            if (Model == null)
            {
                Model = new ItemListModel(mode);
            }
            else
            {
                Model.Update(mode);
            }
        }

        /// <summary>
        /// ビュー更新
        /// </summary>
        public void UpdateView()
        {
            if (View == null)
            {
                View = ItemListView.Create();
                Initialize();
            }

            View.SetView(Model);
            View.Show();
        }

        public void SetView(ItemListView view)
        {
            View = view;
        }

        public void UpdateFilterAndView()
        {
            Model.UpdateFilter();
            UpdateView();
        }
        
        /// <summary>
        /// 詳細表示
        /// </summary>
        /// <param name="id">対象アイテム/武器id</param>
        private void OpenDetailPopup(int id)
        {
            // The presenter and its refresh callback are set up only once. If the item id is not
            // found, no popup opens.
            if (itemPopupPresenter == null)
            {
                itemPopupPresenter = new ItemPopupPresenter();
                itemPopupPresenter.OnUpdateView = UpdateFilterAndView;
            }
            var model = LocalUser.Instance.FindItemIgnoreTerm(id);
            if (model == null) return;

            itemPopupPresenter.OpenDetailPopup(model);
        }
        
        /// <summary>
        /// フィルターポップアップを開く
        /// </summary>
        protected virtual void OpenFilterPopup()
        {
            if (filterPopup == null)
            {
                filterPopup = FilterPopup.Create();
                filterPopup.SetData(
                    WordManager.GetWord("title_filter"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    // 決定ボタン
                    () => {
                        PopupManager.CloseLatest();
                        UpdateFilterAndView();
                    },
                    // キャンセルボタン
                    () => { 
                        PopupManager.CloseLatest();
                    }
                );
            }

            // The filter list is rebuilt on every open so it matches the current mode. In All or
            // the boost modes nothing is added, and the popup opens with no filter entries.
            filterPopup.Clear();
            switch (Model.Mode)
            {
                case ItemListMode.Quest:
                    filterPopup.Add(Model.ListWithFilterSort.QuestModeFilter); 
                    break;
                case ItemListMode.Material:
                    filterPopup.Add(Model.ListWithFilterSort.MaterialModeFilter); 
                    break;
                case ItemListMode.Other:
                    filterPopup.Add(Model.ListWithFilterSort.OtherModeFilter); 
                    break;
                case ItemListMode.All:
                case ItemListMode.BoostItem:
                case ItemListMode.BoostWeapon:
                    // フィルターページは開かないので、ここに来ることはないが、一応表記しておく
                    break;
            }

            PopupManager.Open(filterPopup);
        }

        /// <summary>
        /// ソートポップアップを開く
        /// </summary>
        protected virtual void OpenSortPopup()
        {
            if (sortPopup == null)
            {
                sortPopup = SortPopup.Create();
                sortPopup.SetData(
                    WordManager.GetWord("title_sort"),
                    string.Empty,
                    Constants.BUTTON_OK,
                    Constants.BUTTON_CANCEL,
                    // 決定ボタン
                    () =>
                    {
                        PopupManager.CloseLatest();
                        UpdateView();
                    },
                    // キャンセルボタン
                    () =>
                    {
                        PopupManager.CloseLatest();
                    }
                );

                // Unlike the filter list, the sort options are added only when the popup is first
                // created, so later opens show the Sort object taken from the model at that time.
                sortPopup.Add(Model.ListWithFilterSort.Sort);
            }

            PopupManager.Open(sortPopup);
        }

        private void SwitchSortOrder()
        {
            Model.SwitchSortOrder();
            UpdateView();
        }

        #region IDisposable member

        public void Dispose()
        {
            //登録したものをまとめて解放
            if (disposable != null)
            {
                // Setting the field to null makes a second Dispose call a no-op.
                disposable.Dispose();
                disposable = null;
            }
        }
        #endregion
    }
}
