/*
 * Page that shows the user's weapons in a scroll grid, with filter and sort controls, owned and
 * maximum counts, and an optional sell button. SetView takes a WeaponListModel, updates the sort
 * header, and calls SetIcons. SetIcons loads the model's display list into the grid and forwards
 * each returned icon's click and long-press into this view's subjects. When the grid reports a
 * cell change, OnScrollItemChanged rebinds that icon, marks the equipped default weapon and calls
 * an optional callback. SetView must run before scrolling or UpdateItemStatus, since both read the
 * stored model.
 */
using System;
using System.Linq;
using System.Text;
using Jallalio.Model;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home
{
    public class WeaponListView : ViewBase
    {
        [SerializeField]
        private FilterSortContentUI filterSortContent;
        [SerializeField]
        private ScrollGrid scrollGrid;
        [SerializeField]
        private GameObject noData;
        [SerializeField]
        private Text txtPossessionCount;
        [SerializeField]
        private Text txtMaxCount;
        [SerializeField]
        private ButtonEx btnToSell;

        /// <summary>
        /// Optional hook run after each cell rebinding; null means none.
        /// </summary>
        private Action<UserWeaponModel, WeaponIcon> scrollChangedAction;

        /// <summary>
        /// Every icon instance SetIcons has wired. It is never cleared, only added to without
        /// duplicates.
        /// </summary>
        public ReactiveCollection<WeaponIcon> Icons { get; private set; } = new ReactiveCollection<WeaponIcon>();
        public ReactiveCollection<WeaponIcon> SelectedWeaponIcons { get; private set; } = new ReactiveCollection<WeaponIcon>();

        /// <summary>
        /// Returned by OnSell when no sell button is assigned; nothing in this class calls OnNext
        /// on it.
        /// </summary>
        private Subject<Unit> DammyObservable = new Subject<Unit>();
        private Subject<WeaponIcon> onClickIcon = new Subject<WeaponIcon>();
        private Subject<WeaponIcon> onLongPressIcon = new Subject<WeaponIcon>();

        private CompositeDisposable disposables;

        private WeaponListModel weaponListModel;

        public static WeaponListView Create()
        {
            var prefab = "Prefabs/UI/Common/WeaponListView";
            return UICreator.CreatePage<WeaponListView>(prefab);
        }

        public Subject<WeaponIcon> OnClickIcon
        {
            get
            {
                return onClickIcon;
            }
        }

        public Subject<WeaponIcon> OnLongPressIcon
        {
            get
            {
                return onLongPressIcon;
            }
        }

        public IObservable<Unit> OnClickFilter
        {
            get
            {
                return filterSortContent.OnClickFilter;
            }
        }

        public IObservable<Unit> OnClickSort
        {
            get
            {
                return filterSortContent.OnClickSort;
            }
        }

        public IObservable<Unit> OnClickSortOrder
        {
            get
            {
                return filterSortContent.OnClickSortOrder;
            }
        }

        public IObservable<Unit> OnSell
        {
            get
            {
                // The sell button is optional on the prefab, so subscribers get an observable
                // either way.
                return btnToSell != null ? btnToSell.OnClickAsObservable() : DammyObservable;
            }
        }

        void Awake()
        {
            // Ties the selection collection's disposal to this GameObject's lifetime.
            SelectedWeaponIcons.AddTo(gameObject);
        }

        public virtual void SetView(WeaponListModel model)
        {
            weaponListModel = model;

            noData.SetActive(false);
            // The switch turns on for any order other than ascending.
            filterSortContent.SortOrderSwitch(model.ListWithFilterSort.CurrentSortOrder != SortOrder.Ascending);
            filterSortContent.SetSortText(model.GetSortType.GetString());

            // False means there were no weapons to show. The no-data object is hidden above and
            // shown again only in that case.
            var result = SetIcons(model, model.ListWithFilterSort.GetCurrentSortType, model.Mode);
            if (!result)
            {
                noData.SetActive(true);
            }
            else if (model.Mode == WeaponListMode.EquipChange)
            {
                // In equip-change mode each collected icon is marked selected when its weapon id
                // equals the selected unit's equipped weapon id.
                Icons.ForEach(e => e.SwitchSelect(e.UserWeaponID == model.SelectUserUnit.EquipWeapon.user_weapon_id));
            }

            // Count labels and the sell button are optional. The sell button is disabled when the
            // possession count is zero.
            if(txtPossessionCount != null && txtMaxCount != null)
            {
                txtPossessionCount.text = model.PossessionCount.ToString();
                txtMaxCount.text = model.MaxCount.ToString();
            }

            if(btnToSell != null)
            {
                btnToSell.interactable = model.PossessionCount > 0;
            }
        }

        public void UpdateItemStatus()
        {
            // Rebinds each cell the grid returns, reapplying weapon data and, for default weapons,
            // the equipped mark. This is the same per-cell logic as OnScrollItemChanged, without
            // the callback.
            var viewItemList = scrollGrid.GetViewItemList(false);
            for (int i = 0; i < viewItemList.Count; i++)
            {
                var data = (Jallalio.Model.UserWeaponModel)viewItemList[i].ItemData;
                var weaponIcon = viewItemList[i].UITransform.GetComponent<WeaponIcon>();
                weaponIcon.SetData(data);

                if (data.IsDefault)
                {
                    var isSelect = weaponListModel.SelectUserUnit.EquipWeapon.user_weapon_id == data.user_weapon_id;
                    weaponIcon.SetEquip(isSelect);
                }
            }
        }

        public void SetScrollItemChangedAction(Action<UserWeaponModel, WeaponIcon> action)
        {
            scrollChangedAction = action;
        }

        protected virtual bool SetIcons(WeaponListModel model, WeaponSortType type, WeaponListMode mode)
        {
            // Releases subscriptions from a previous call, so icons reused across calls do not
            // forward events twice.
            disposables?.Dispose();
            disposables = new CompositeDisposable();

            var ownedModels = model.DisplayModels();

            // A null or empty list clears the grid and reports false to SetView.
            if (ownedModels.IsNullOrNotAny())
            {
                Debug.LogWarning("dataがNullかCountが0");
                scrollGrid.SetScrollItem(null, null);
                return false;
            }

            // The grid gets a new list built from the display models, with OnScrollItemChanged as
            // its per-cell binder.
            scrollGrid.SetScrollItem(ownedModels.ToList(), OnScrollItemChanged);

            var items = scrollGrid.GetViewItemList(true);

            for (int i = 0; i < items.Count; i++)
            {
                var weaponIcon = items[i].UITransform.GetComponent<WeaponIcon>();

                // Each icon's click and long-press go into this view's own subjects, so callers
                // subscribe once however many cells exist.
                weaponIcon.OnClick
                .Subscribe(m =>
                {
                    onClickIcon.OnNext(m);
                })
                .AddTo(disposables);

                weaponIcon.OnLongPressEnter
                .Subscribe(m =>
                {
                    onLongPressIcon.OnNext(m);
                })
                .AddTo(disposables);

                // Icons is not cleared between calls; the Contains check keeps reused cell objects
                // from being added twice.
                if (!Icons.Contains(weaponIcon))
                {
                    Icons.Add(weaponIcon);
                }
            }
            return true;
        }

        private void OnScrollItemChanged(ScrollGrid.ItemInfo item)
        {
            var data = (Jallalio.Model.UserWeaponModel)item.ItemData;
            var weaponIcon = item.UITransform.GetComponent<WeaponIcon>();
            weaponIcon.SetData(data);

            // Only default weapons get the equip mark, set by comparing their id with the selected
            // unit's equipped weapon id.
            if (data.IsDefault)
            {
                var isSelect = weaponListModel.SelectUserUnit.EquipWeapon.user_weapon_id == data.user_weapon_id;
                weaponIcon.SetEquip(isSelect);
            }

            // Runs after the built-in binding, so the callback sees an icon that is already
            // filled.
            scrollChangedAction?.Invoke(data, weaponIcon);
        }

        /// <summary>
        /// Releases the subjects, both collections and the current icon subscriptions.
        /// </summary>
        void OnDestroy()
        {
            DammyObservable?.Dispose();
            Icons?.Dispose();
            SelectedWeaponIcons?.Dispose();
            disposables?.Dispose();
        }
    }
}
