/*
 * Shows the owned items of an ItemListModel in a ScrollGrid and switches to a no-data object when
 * there is nothing to list. The filter, sort and sort-order button streams are passed straight
 * through from filterSortContent. Icon clicks are forwarded as item ids on OnClickIcon for the
 * presenter. Each SetView rebuilds the icon click subscriptions in disposables, dropping the
 * earlier ones before adding new ones.
 */
using System;
using System.Collections.Generic;
using Jallalio.Model;
using System.Linq;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
    public class ItemListView : ViewBase
    {
        [SerializeField]
        private FilterSortContentUI filterSortContent;

        [SerializeField]
        private ScrollGrid scrollGrid;

        /// <summary>
        /// 所持アイテムを１つも持っていない場合に表示
        /// </summary>
        [SerializeField]
        private GameObject noData;

        /// <summary>
        /// アイテムアイコンDisposable管理
        /// </summary>
        CompositeDisposable disposables;

        UniRx.Subject<int> onClickIcon = new UniRx.Subject<int>();

        #region Create
        //==================
        // CreateMethod
        //==================
        /// <summary>
        /// Create
        /// </summary>
        public static ItemListView Create()
        {
            var path = "Prefabs/UI/Common/ItemListView";
            var view = UICreator.CreatePage<ItemListView>(path);
            return view;
        }
        #endregion Create

        public IObservable<UniRx.Unit> OnClickFilter => filterSortContent.OnClickFilter;
        public IObservable<UniRx.Unit> OnClickSort => filterSortContent.OnClickSort;
        public IObservable<UniRx.Unit> OnClickSortOrder => filterSortContent.OnClickSortOrder;

        //
        // アイテムアイコンクリック時
        //
        public UniRx.Subject<int> OnClickIcon => onClickIcon;

        /// <summary>
        /// モデルの情報を元にビューを更新
        /// </summary>
        public void SetView(ItemListModel model)
        {
            filterSortContent.SortOrderSwitch(model.ListWithFilterSort.CurrentSortOrder == SortOrder.Ascending);
            filterSortContent.SetSortText(model.GetSortType.GetString());
            // noData is hidden first and shown again only when SetIcons reports no items, so it
            // does not stay visible from an earlier call that had no data.
            noData.SetActive(false);
            var status = SetIcons(model.DisplayModels());
            if (!status)
            {
                noData.SetActive(true);
            }
        }

        /// <summary>
        /// アイテムアイコン設定
        /// </summary>
        /// <returns><c>true</c>, if icons was set, <c>false</c> otherwise.</returns>
        /// <param name="data">Data.</param>
        protected virtual bool SetIcons(IEnumerable<ItemModel> data)
        {
            // Disposing before the empty check means an empty list also drops the old icon
            // subscriptions.
            disposables?.Dispose();
            disposables = new CompositeDisposable();
            // 0件は処理を抜ける
            if (data.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");
                scrollGrid.SetScrollItem(null, null);
                return false;
            }

            // ScrollGrid calls OnScrollItemChanged to fill each cell. Only the cells returned by
            // GetViewItemList at this point get click subscriptions, and each click sends the
            // ItemID the icon reports rather than a list index.
            scrollGrid.SetScrollItem(data.ToList(), OnScrollItemChanged);
            // ScrollGridから有効なアイコンを取得する
            var viewItemList = scrollGrid.GetViewItemList();
            for (var i = 0; i < viewItemList.Count; i++)
            {
                var teamIcon = viewItemList[i].UITransform.GetComponent<ItemIcon>();
                teamIcon.OnClick
                .Subscribe(m => {
                    // Presenterにアイコンのイベントを投げる
                    OnClickIcon.OnNext(m.ItemID);
                })
                .AddTo(disposables);
            }
            return true;
        }

        /// <summary>
        /// UIの生成
        /// </summary>
        /// <param name="item">データやオブジェクトを含んだオブジェクトの情報</param>
        private void OnScrollItemChanged(ScrollGrid.ItemInfo item)
        {
            // アイコンにデータセット
            var data = (ItemModel)item.ItemData;
            // ItemData must be an ItemModel, otherwise the cast throws; the icon is given the item
            // id together with its amount.
            var teamIcon = item.UITransform.GetComponent<ItemIcon>();
            teamIcon.SetDataWithAmount(data.id, data.amount);
        }

        private void OnDestroy()
        {
            // 破棄
            onClickIcon?.Dispose();

            disposables?.Dispose();
        }
    }
}
