/*
 * Builds a scrollable list of ItemSelectPopupContent rows, one per item model, and merges every
 * row's button clicks into a single OnClick stream that emits the clicked row. SetData tears down
 * the old rows and rebuilds them, giving each row the same starting button type. The
 * three-argument overload then switches the row whose item id matches to Unselect. The reactive
 * rows collection lets OnClick follow rows created after it was subscribed.
 */
using Jallalio.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
    public class ItemSelectPopup : PopupBase
    {
        [SerializeField]
        private ScrollRect scroll;
        [SerializeField]
        private Transform contentParent;
        [SerializeField]
        private Text txtNoItem;
        /// <summary>
        /// Holds the live rows in creation order; its count changes drive the rebuilding of
        /// OnClick.
        /// </summary>
        private ReactiveCollection<ItemSelectPopupContent> contents = new ReactiveCollection<ItemSelectPopupContent>();

        public static ItemSelectPopup Create()
        {
            var path = "Prefabs/UI/Common/Popup/ItemSelectPopup";
            return UICreator.CreatePopup<ItemSelectPopup>(path);
        }

        public IObservable<ItemSelectPopupContent> OnClick
        {
            get
            {
                // Built once and cached, so every caller shares the same pipeline.
                if (_onClick == null)
                {
                    // Emits the current count at once and again on each add or clear; each time,
                    // the merged clicks of all current rows replace the previous merge through
                    // Switch, and Publish with RefCount shares one upstream subscription among all
                    // subscribers.
                    _onClick = contents.ObserveCountChanged(true).Select(_ =>
                    {
                        return contents.Select(c => c.OnClick).Merge();
                    })
                        .Switch()
                        .Publish()
                        .RefCount();
                }

                return _onClick;
            }
        }
        private IObservable<ItemSelectPopupContent> _onClick;

        public IObservable<Unit> OnClickClose
        {
            get
            {
                return OnRaiseCloseEvent;
            }
        }

        public void SetData(IEnumerable<ItemModel> itemList, ItemSelectPopupContent.ButtonType initialButtonType)
        {
            // Unity's Destroy takes effect at the end of the frame, so the old children are still
            // under contentParent while the new rows are added.
            foreach (Transform t in contentParent)
            {
                Destroy(t.gameObject);
            }

            contents.Clear();

            foreach (var item in itemList)
            {
                var content = ItemSelectPopupContent.Create(contentParent);
                content.SetData(item);
                content.SetButton(initialButtonType);

                contents.Add(content);
            }

            // Puts the list back at the top (normalized y of 1) so a reused popup does not keep
            // the old scroll offset.
            scroll.SetNormalizedPositionDelay(new Vector2(0, 1), 1);

            // The empty-list message is shown only when itemList yields no items.
            txtNoItem.gameObject.SetActive(!itemList.Any());
        }

        public void SetData(IEnumerable<ItemModel> itemList, ItemSelectPopupContent.ButtonType initialButtonType, int selectedItemId)
        {
            SetData(itemList, initialButtonType);

            // Only the first row with a matching id is changed; if none matches, every row keeps
            // the initial button type.
            var selectedItemContent = contents.Find(c => c.ItemModel.id == selectedItemId);
            if (selectedItemContent != null)
            {
                selectedItemContent.SetButton(ItemSelectPopupContent.ButtonType.Unselect);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Releases the reactive collection and its count-change notifications along with the
            // popup.
            contents.DisposeSafe();
        }
    }
}
