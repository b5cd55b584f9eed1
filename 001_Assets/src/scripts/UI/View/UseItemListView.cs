/*
 * Shows a scrollable list of item cells, with a remove button and an empty-state marker. The cells
 * are pooled by item id and reused across SetView calls. SetView hides every cell, then re-shows
 * or creates one per displayed item in data order, and re-enables the content size fitter a frame
 * later. Clicks from all pooled cells are merged into OnClick, which is rebuilt whenever the
 * pool's count changes.
 */
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
    /// <summary>
    /// アイテム使用/削除ボタンのリストUI
    /// </summary>
    public class UseItemListView : ViewBase
    {
        [SerializeField] private ScrollRect scrollview = null;
        [SerializeField] private ContentSizeFitter fitter = null;
        [SerializeField] protected RectTransform contentParent = null;
        [SerializeField] private ButtonEx btnRemove = null;
        [SerializeField] private GameObject noData = null;

        /// <summary> アイテムが押された</summary>
        public IObservable<int> OnClick { get; private set; } = new Subject<int>();

        /// <summary>
        /// Pool of cells reused by item id. SetIcons hides cells rather than removing them.
        /// </summary>
        public ReactiveCollection<UseItemContentUI> contents = new ReactiveCollection<UseItemContentUI>();


        #region method

        public static UseItemListView Create()
        {
            const string PREFAB_PATH = "Prefabs/UI/Common/UseItemListView";
            var list = Jallalio.UI.UICreator.CreatePage<UseItemListView>(PREFAB_PATH);
            return list;
        }

        #endregion

        #region callback
        void Awake()
        {
            // The count is emitted as soon as the stream is subscribed. Each change builds a new
            // merge of all cells' clicks, and Switch drops the previous merge. Publish and
            // RefCount share one upstream subscription among all subscribers.
            OnClick = contents.ObserveCountChanged(true).Select(_ =>
                     contents.Select(icon => icon.OnClick.Select(id => id)).Merge())
                    .Switch()
                    .Publish()
                    .RefCount();
        }

        /// <summary>
        /// 削除ボタンが押された時
        /// </summary>
        public IObservable<UniRx.Unit> OnClickRemove { get { return btnRemove.OnClickAsObservable(); } }

        #endregion
        public virtual void SetView(UseItemListModel model)
        {
            btnRemove.gameObject.SetActive(model.IsDisplayRemove);

            //コンテンツの縦幅調整を一時的に無効にする
            fitter.enabled = false;
            noData.SetActive(false);
            bool displayed = SetIcons(model.DisplayModels());
            // The empty marker appears only when nothing was shown and the remove button is
            // hidden.
            if (!displayed && !model.IsDisplayRemove)
            {
                noData.SetActive(true);
            }
            //一時停止したサイズを再度計算して表示する
            Observable.TimerFrame(1).Subscribe(_ => fitter.enabled = true).AddTo(gameObject);
            return;
        }

        protected virtual bool SetIcons(IEnumerable<ItemModel> data)
        {
            //すでに出現しているアイテム非表示
            contents.ForEach(icon => icon.gameObject.SetActive(false));

            if (data.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");
                return false;
            }
            //アイテム表示
            data.ForEach(model =>
            {
                var item = Item.Get(model.id);
                var content = GetOrCreate(model.id);
                content.SetView(model.id, model.amount, item.item_name, item.item_description, string.Empty);
                content.gameObject.SetActive(true);
                // Moving each shown cell to the end puts the visible cells in the order of the
                // data.
                content.transform.SetAsLastSibling();
            });
            return true;
        }

        private UseItemContentUI GetOrCreate(int id)
        {
            //出現済の中でアイテムＩＤが一致しているiconがあれば返却
            if (!contents.IsNullOrNotAny())
            {
                // This is a linear search by ItemID. A duplicate id in the data reuses one cell,
                // so the later entry overwrites the earlier one.
                var exist = contents.Where(icon => icon.ItemID == id).FirstOrDefault();
                if (exist != null) return exist;
            }
            //ない場合は生成し返却
            var newIcon = UseItemContentUI.Create(contentParent);
            // Adding to contents changes its count, which makes Awake's stream rewire clicks to
            // include the new cell.
            contents.Add(newIcon);
            return newIcon;
        }

        void OnDestroy()
        {
            if (contents == null) { return; }
            contents.Dispose();
        }
    }
}
