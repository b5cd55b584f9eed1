/*
 * Displays the item-setting screen in one of two layouts: a grid of item slots for quest items, or
 * one slot for a boost item. Possession icons are pooled by item ID and reused across redraws.
 * Each selected item gets its own new icon placed in a slot. Button clicks and icon clicks are
 * exposed as observables; the two icon-click streams are rebuilt whenever their collections change
 * size, so icons added later also report clicks.
 */
using Jallalio.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.Deck.UI
{
    public class QuestItemSettingView : ViewBase
    {
        [SerializeField]
        private ScrollRect scrollView;
        [SerializeField]
        private ContentSizeFitter fitter;

        [SerializeField]
        private Transform iconParent;
        [SerializeField]
        private Jallalio.UI.ItemContentUI itemContent;
        [SerializeField]
        private Transform boostItemParent;
        [SerializeField]
        private Transform[] selectItemParents;

        /// <summary>
        /// One blocker per slot; SetView turns on those at or beyond the model's MaxCount.
        /// </summary>
        [SerializeField]
        private GameObject[] goItemBlockers;
        [SerializeField]
        private ButtonEx btnDecide;
        [SerializeField]
        private ButtonEx btnCancel;
        [SerializeField]
        private ButtonEx btnResetQuest;
        [SerializeField]
        private ButtonEx btnResetBoost;

        [SerializeField]
        private Text txtDecide;
        [SerializeField]
        private Text txtCancel;
        [SerializeField]
        private Text txtResetQuest;
        [SerializeField]
        private Text txtResetBoost;

        [SerializeField]
        private FilterSortContentUI filterSortContent;
        /// <summary> BOOSTレイアウト </summary>
        [SerializeField]
        private GameObject goBoostParent;
        /// <summary> ITEMレイアウト </summary>
        [SerializeField]
        private GameObject goItemsParent;
        /// <summary> データなし表示 </summary>
        [SerializeField]
        private GameObject goNodata;
        /// <summary> SelectedIconのフォーカス </summary>
        [SerializeField]
        private GameObject goFocus;


        /// <summary>
        /// Pool of possession icons keyed by ItemID. Icons are only added here, and are hidden or
        /// shown on each SetView rather than destroyed.
        /// </summary>
        private ReactiveCollection<ItemIcon> possessionIcons = new ReactiveCollection<ItemIcon>();

        public List<ItemIcon> PossessionIconList
        {
            // Returns a snapshot list, so callers can search it while the collection changes.
            get { return possessionIcons.ToList(); }
        }

        private ReactiveCollection<ItemIcon> selectedIcons = new ReactiveCollection<ItemIcon>();

        public List<ItemIcon> SelectIconList
        {
            get { return selectedIcons.ToList(); }
        }

        public IObservable<ItemIcon> OnSelect { get; private set; } = new Subject<ItemIcon>();

        public IObservable<ItemIcon> OnRemove { get; private set; } = new Subject<ItemIcon>();

        public IObservable<Unit> OnClickFilter
        {
            get
            {
                return filterSortContent.OnClickFilter;
            }
        }

        public IObservable<Unit> OnDecide
        {
            get
            {
                return btnDecide.OnClickAsObservable();
            }
        }

        public IObservable<Unit> OnCancel
        {
            get
            {
                return btnCancel.OnClickAsObservable();
            }
        }

        public IObservable<Unit> OnReset
        {
            get
            {
                // Both reset buttons feed one stream; SetView shows only the one that fits the
                // current mode.
                return Observable.Merge(btnResetQuest.OnClickAsObservable(), btnResetBoost.OnClickAsObservable());
            }
        }


        /// <summary>
        /// Viewの生成
        /// </summary>
        public static QuestItemSettingView Create()
        {
            string name = "Prefabs/UI/Common/QuestItemSettingView";
            return Jallalio.UI.UICreator.CreatePage<QuestItemSettingView>(name);
        }

        private void Awake()
        {
            txtDecide.text = Constants.BUTTON_DECIDE;
            txtCancel.text = Constants.BUTTON_CANCEL;
            txtResetQuest.text = Constants.BUTTON_ALL_REMOVE;
            txtResetBoost.text = Constants.BUTTON_ALL_REMOVE;

            // ObserveCountChanged(true) emits the current count at once and again on every change.
            // Each emission merges the OnClick of all icons present at that moment, and Switch
            // drops the previous merge. For example, adding a third icon rebuilds the merge over
            // three click streams. Publish().RefCount shares one upstream subscription among all
            // subscribers.
            OnSelect =
                possessionIcons.ObserveCountChanged(true)
                    .Select((_) => Observable.Merge(possessionIcons.Select(icon => icon.OnClick)))
                    .Switch().Publish().RefCount();

            OnRemove =
                selectedIcons.ObserveCountChanged(true)
                    .Select((_) => Observable.Merge(selectedIcons.Select(icon => icon.OnClick)))
                    .Switch().Publish().RefCount();
        }

        /// <summary>
        /// View更新
        /// </summary>
        public void SetView(QuestItemSettingModel model)
        {
            // The size fitter is switched off while icons are shown, hidden and reordered, and it
            // is switched back on one frame later below.
            fitter.enabled = false;
            if (model.SettingMode == QuestItemSettingMode.QuestItem)
            {
                goItemsParent.SetActive(true);
                goBoostParent.SetActive(false);
                btnResetQuest.gameObject.SetActive(true);
                btnResetBoost.gameObject.SetActive(false);
                filterSortContent.gameObject.SetActive(true);
                goItemBlockers
                    .ForEachWithIncr((i, block) =>
                    {
                        // For example, with MaxCount 2 and four blockers, blockers 0 and 1 are
                        // hidden and blockers 2 and 3 are shown.
                        block.SetActive(i >= model.MaxCount);
                    });
            }
            else
            {
                goItemsParent.SetActive(false);
                goBoostParent.SetActive(true);
                btnResetQuest.gameObject.SetActive(false);
                btnResetBoost.gameObject.SetActive(true);
                filterSortContent.gameObject.SetActive(false);
            }
            // Every pooled icon is hidden first, so only items in the current list become visible
            // again.
            possessionIcons.ForEach(icon => icon.gameObject.SetActive(false));

            var modelList = model.SettingMode == QuestItemSettingMode.QuestItem ? model.DisplayModels : model.DisplayBoostModels;
            if (modelList.IsNullOrNotAny())
            {
                goNodata.SetActive(true);
                return;
            }
            goNodata.SetActive(false);

            modelList.ForEach(item =>
            {
                var icon = GetOrCreate(item.ID);
                icon.SetDataWithAmount(item.ID, item.Possession.Value - item.Use.Value);
                icon.gameObject.SetActive(true);
                // Moving each icon to the end in list order makes the on-screen order follow the
                // model's filtered and sorted list.
                icon.transform.SetAsLastSibling();
                icon.Interactable(item.AvailableCount > 0);
            });

            Observable.TimerFrame(1, FrameCountType.Update)
                .Take(1)
                .Subscribe(_ =>
                {
                    fitter.enabled = true;
                })
                .AddTo(gameObject);
        }

        /// <summary>
        /// 所持アイテムアイコンIDからIconを取得 なければ生成
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private ItemIcon GetOrCreate(int id)
        {
            if (!possessionIcons.IsNullOrNotAny())
            {
                ItemIcon foundIcon = possessionIcons.Where(icon => icon.ItemID == id).FirstOrDefault();
                if (foundIcon != null)
                    return foundIcon;
            }

            var newIcon = ItemIcon.Create(iconParent);
            possessionIcons.Add(newIcon);
            return newIcon;
        }

        /// <summary>
        /// In quest-item mode the slot index is the number of icons already selected, so the third
        /// item goes into slot 2. Boost items always go into the single boost parent.
        /// </summary>
        public void AddSelect(int id, QuestItemSettingMode mode)
        {
            var parent = boostItemParent;
            if (mode == QuestItemSettingMode.QuestItem)
            {
                var count = selectedIcons.Count;
                parent = selectItemParents[count];
            }
            var selectedIcon = ItemIcon.Create(parent);
            selectedIcon.GetComponent<RectTransform>().FixParent();
            selectedIcon.SetData(id);
            // Clicking a selected icon removes it, so it plays the cancel sound.
            selectedIcon.SetButtonSE(SE.Cancel);
            selectedIcons.Add(selectedIcon);
        }

        /// <summary>
        /// After the icon is destroyed, the remaining icons are packed into slots 0..n-1 and
        /// centred in their slots; removing slot 1 of 3 moves the former slot 2 into slot 1.
        /// </summary>
        public void RemoveSelect(ItemIcon removeIcon)
        {
            selectedIcons.Remove(removeIcon);
            GameObject.Destroy(removeIcon.gameObject);

            selectedIcons.ForEachWithIncr((i, icon) =>
            {
                var parent = selectItemParents[i];
                icon.transform.SetParent(parent);
                icon.transform.localPosition = new Vector3(0, 0, 0);
            });
        }

        public void SetItemContent(int itemId, string name, string description)
        {
            itemContent.SetView(itemId, name, description);
            SetFocus(itemId);
        }

        /// <summary>
        /// フォーカスを移動
        /// </summary>
        private void SetFocus(int itemId)
        {
            goFocus.SetActive(itemId != 0);
            if (itemId == 0) return;
            var focusIcon = possessionIcons.Where(icon => icon.ItemID == itemId).FirstOrDefault();
            goFocus.transform.SetParent(focusIcon.transform);
            goFocus.transform.SetAsLastSibling();
            goFocus.transform.localPosition = Vector3.zero;
        }

        /// <summary>
        /// The icons' GameObjects are destroyed before the collection is cleared; the clear changes
        /// the count, so OnRemove switches to an empty merge.
        /// </summary>
        public void SelectReset()
        {
            if (!selectedIcons.IsNullOrNotAny())
            {
                selectedIcons.ForEach(icon =>
                {
                    GameObject.Destroy(icon.gameObject);
                });
                selectedIcons.Clear();
            }
        }

        public void SetResetButtonInteractable(bool b)
        {
            btnResetBoost.interactable = b;
            btnResetQuest.interactable = b;
        }

        /// <summary>
        /// Disposing the reactive collections completes their streams, ending the OnSelect and
        /// OnRemove pipelines built on them.
        /// </summary>
        private void OnDestroy()
        {
            possessionIcons?.Dispose();
            selectedIcons?.Dispose();
        }
    }
}
