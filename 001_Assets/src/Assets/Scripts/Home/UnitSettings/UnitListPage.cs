/*
 * The unit list page. Open sets the header, then creates or refreshes the model and the view. The
 * view is made once, and that first creation runs Initialize, which subscribes the filter, sort
 * and sort-order buttons. Through the overridable InitializeOrigin it also subscribes icon taps,
 * which open unit details. The filter and sort popups are built on first use and reused;
 * confirming either one saves the settings under PageName and redraws. PageName comes from
 * PageType, so a subclass that overrides PageType keeps separate saved settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.UnitSettings
{
    public class UnitListPage : PageBase, IDisposable
    {
        protected UnitListModel model;
        protected UnitListView view;
        protected CompositeDisposable disposable = new CompositeDisposable();

        FilterPopup filterPopup;
        SortPopup sortPopup;

        public override PageType PageType => PageType.UnitList;

        /// <summary>
        /// The enum name, e.g. "UnitList", used as the key for loading and saving filter and sort
        /// settings.
        /// </summary>
        protected string PageName => PageType.ToString();

        public override void Open(Dictionary<string, object> data)
        {
            CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_unit_select"));
            CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);

            UpdateModel(data);
            UpdateView();
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            view.Hide();
        }

        /// <summary>
        /// Runs only when UpdateView first creates the view, so these subscriptions are made once
        /// per view and held in disposable.
        /// </summary>
        protected void Initialize()
        {
            // Filter
            view.OnClickFilter.Subscribe(_ =>
            {
                OpenFilterPopup();
            }).AddTo(disposable);

            // Sort
            view.OnClickSort.Subscribe(_ =>
            {
                OpenSortPopup();
            }).AddTo(disposable);

            // 降昇ボタン押下時のイベント
            view.OnClickSortOrder.Subscribe(_ =>
            {
                // Toggle, save, then redraw, so the saved settings match the list on screen.
                model.SwitchSortOrder();
                model.SaveFilterSort(PageName);
                UpdateView();
            }).AddTo(disposable);

            InitializeOrigin();
        }

        protected virtual void InitializeOrigin()
        {
            view.OnClickIcon.Subscribe(id =>
            {
                Dictionary<string, object> data = new Dictionary<string, object>();
                data.Add("user_id", id);
                data.Add("first_view", DetailType.Status);
                // The detail page receives the ids in the current filtered, sorted display order,
                // and "user_id" carries the tapped id.
                data.Add("unit_id_list", model.DisplayModels.Select(m => m.UnitID).ToArray());
                HomePresenter.Instance.ChangePage(PageType.UnitDetail, data, true, false, false);

            }).AddTo(disposable);
        }

        protected virtual void UpdateModel(Dictionary<string, object> data)
        {
            // The model is built once; later opens only reapply its filter through Update.
            if (model == null)
            {
                model = new UnitListModel(PageName);
            }
            else
            {
                model.Update();
            }
        }

        protected virtual void UpdateView()
        {
            if (view == null)
            {
                view = UnitListView.Create();
                Initialize();
            }
            view.SetView(model);
            // Show is delayed by one Update frame after SetView, and the timer is held in
            // disposable.
            Observable.TimerFrame(1, FrameCountType.Update).Take(1).Subscribe(_ =>
            {
                view.Show();
            }).AddTo(disposable);
        }

        private void OpenFilterPopup()
        {
            if (filterPopup == null)
            {
                filterPopup = FilterPopup.Create();
                filterPopup.SetData(WordManager.GetWord("title_filter"), string.Empty, Constants.BUTTON_OK, Constants.BUTTON_CANCEL, () =>
                {
                    PopupManager.CloseLatest();
                    // The filter OK reapplies the filter, saves and redraws; Cancel only closes
                    // the popup.
                    model.Update();
                    model.SaveFilterSort(PageName);
                    UpdateView();
                }, () =>
                {
                    PopupManager.CloseLatest();
                });
                filterPopup.Add(model.ListWithFilterSort.StyleFilter);
                filterPopup.Add(model.ListWithFilterSort.RarityFilter);
                filterPopup.Add(model.ListWithFilterSort.DivisionFilter);
            }

            PopupManager.Open(filterPopup);
        }

        private void OpenSortPopup()
        {
            if (sortPopup == null)
            {
                sortPopup = SortPopup.Create();
                sortPopup.SetData(WordManager.GetWord("title_sort"), string.Empty, Constants.BUTTON_OK, Constants.BUTTON_CANCEL, () =>
                {
                    // The sort OK saves and redraws without calling model.Update.
                    PopupManager.CloseLatest();
                    model.SaveFilterSort(PageName);
                    UpdateView();
                }, () =>
                {
                    PopupManager.CloseLatest();
                });
                sortPopup.Add(model.ListWithFilterSort.Sort);
            }

            PopupManager.Open(sortPopup);
        }

        public void Dispose()
        {
            if (disposable != null)
            {
                disposable.Dispose();
                disposable = null;
            }
        }
    }
}
