/*
 * A scrolling grid of unit cells. SetView copies the model's displayed units and records the sort
 * type and sort order for the header, then SetIcons binds the list to the ScrollGrid.
 * OnScrollItemChanged fills a cell whenever the grid gives it a unit. SetIcons subscribes each
 * cell's icon and remove clicks into onClick and onRemove, so the page listens to one stream
 * whichever cell fires.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using UniRx;
using Jallalio.UI;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
    public class UnitListView : ViewBase
    {
        [SerializeField]
        private FilterSortContentUI filterSortContent;
        [SerializeField]
        private ScrollGrid scrollGrid;
        [SerializeField]
        private GameObject goNoData;

        /// <summary>
        /// Collects each distinct cell seen; the Contains check keeps a reused cell from being
        /// added twice across repeated SetIcons calls.
        /// </summary>
        public ReactiveCollection<UnitListContent> Contents { get; private set; } = new ReactiveCollection<UnitListContent>();
        private Subject<int> onClick = new Subject<int>();
        private Subject<Unit> onRemove = new Subject<Unit>();

        protected CompositeDisposable disposables;
        protected List<UserUnitModel> userUnitModelList = new List<UserUnitModel>();
        protected UnitSortType sortType;

        public static UnitListView Create()
        {
            var path = "Prefabs/UI/UnitSettings/UnitListView";
            var view = UICreator.CreatePage<UnitListView>(path);
            return view;
        }

        public IObservable<Unit> OnClickFilter => filterSortContent.OnClickFilter;
        public IObservable<Unit> OnClickSort => filterSortContent.OnClickSort;
        public IObservable<Unit> OnClickSortOrder => filterSortContent.OnClickSortOrder;
        public Subject<int> OnClickIcon => onClick;
        public Subject<Unit> OnRemove => onRemove;

        public virtual void SetView(UnitListModel model)
        {
            Preset(model);

            sortType = model.GetSortType;
            filterSortContent.SortOrderSwitch(model.ListWithFilterSort.CurrentSortOrder == SortOrder.Ascending);
            filterSortContent.SetSortText(model.GetSortType.GetString());

            SetIcons();
        }

        protected virtual void Preset(UnitListModel model)
        {
            userUnitModelList.Clear();
            userUnitModelList = model.DisplayModels.ToList();
        }

        protected virtual void SetIcons()
        {
            // Old cell subscriptions are dropped before resubscribing; without this each SetView
            // would add another handler per cell, and one click would fire several times.
            disposables?.Dispose();
            disposables = new CompositeDisposable();

            // An empty list shows the no-data object and clears the grid.
            if (userUnitModelList.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");
                goNoData.SetActive(true);
                scrollGrid.SetScrollItem(null, null);

                return;
            }

            goNoData.SetActive(false);
            scrollGrid.SetScrollItem(userUnitModelList, OnScrollItemChanged);

            // Only the cells returned here are subscribed; CreateIcon makes sure their icons exist
            // before the click streams are read.
            var itemList = scrollGrid.GetViewItemList(true);
            for (var i = 0; i < itemList.Count; i++)
            {
                var icon = itemList[i].UITransform.GetComponent<UnitListContent>();
                icon.CreateIcon();
                icon.OnClickIcon.Subscribe(m =>
                {
                    onClick.OnNext(m);
                }).AddTo(disposables);
                icon.OnClickRemove.Subscribe(m =>
                {
                    onRemove.OnNext(m);
                }).AddTo(disposables);
                if (!Contents.Contains(icon))
                {
                    Contents.Add(icon);
                }
            }
        }

        protected virtual void OnScrollItemChanged(ScrollGrid.ItemInfo item)
        {
            UserUnitModel userUnitModel = (UserUnitModel)item.ItemData;
            UnitListContent unitListContent = item.UITransform.GetComponent<UnitListContent>();

            // An empty slot or a unit id of 0 leaves the cell untouched.
            if (userUnitModel == null || userUnitModel.UnitID == 0)
            {
                return;
            }
            // Always passes PageType.UnitList, so cells in this view use the unit-list icon mode.
            unitListContent.SetUnit(userUnitModel, sortType, PageType.UnitList);
        }

        protected virtual void OnDestroy()
        {
            Contents?.Dispose();
            onClick?.Dispose();
        }
    }
}
