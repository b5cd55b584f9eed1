/*
 * Drives the possession list's item popups: detail, sell, sell result, use, use result, and a
 * shared warning popup. It also holds a model for the selected list category and helpers that map
 * categories to labels and colors. The presenter creates all popups up front and wires their
 * buttons once, so each flow is a chain of swaps: close the top popup, then fill and open the
 * next. Selling and using call the server and apply the returned user and item data to the local
 * user. They read the item amount and the gold or stamina before and after that update, ask the
 * owner through OnUpdateView to redraw, and then show a result popup with both figures. Use is
 * checked against the item's date term and the stamina cap both before the confirm popup and again
 * before the request.
 */
using System;
using DG.Tweening;
using TMPro;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Item = Spy.Item;
using Spy.Item;
using Jallalio.UI;

namespace Jallalio.Home.PossessionList
{
    public class ItemPopupPresenter
    {
        /// <summary>
        /// Holds the popup button subscriptions and request subscriptions made by this presenter.
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// Set by the owner to redraw its list; it is called after each sell or use response and
        /// when the expired-date warning is confirmed.
        /// </summary>
        public Action OnUpdateView { get; set; }

        private Jallalio.UI.ItemDetailPopup detailPopup;
        private Jallalio.UI.ItemSellPopup sellPopup;
        private Jallalio.UI.ItemSellResultPopup sellResultPopup;
        private Jallalio.UI.ItemUsePopup usePopup;
        private Jallalio.UI.ItemUseResultPopup useResultPopup;
        /// <summary>
        /// Created on the first warning and shared by the stamina warning and the date warning, so
        /// only the latest SetData callback applies.
        /// </summary>
        private CommonPopup warningPopup;

        /// <summary>
        /// Every popup is created before Initialize wires it, so each handler refers to a live
        /// popup.
        /// </summary>
        public ItemPopupPresenter()
        {
            detailPopup = Jallalio.UI.ItemDetailPopup.Create();
            sellPopup = Jallalio.UI.ItemSellPopup.Create();
            sellResultPopup = Jallalio.UI.ItemSellResultPopup.Create();
            usePopup = Jallalio.UI.ItemUsePopup.Create();
            useResultPopup = Jallalio.UI.ItemUseResultPopup.Create();

            Initialize();
        }

        private void Initialize()
        {
            // Use and Sell pass the popup's item to the next step; close and confirm just dismiss
            // the top popup.
            detailPopup.OnClickClose.Subscribe(_ => { PopupManager.CloseLatest(); }).AddTo(disposable);
            detailPopup.OnClickConfirm.Subscribe(_ => { PopupManager.CloseLatest(); }).AddTo(disposable);
            detailPopup.OnClickUse.Subscribe(item => { ToUse(item); }).AddTo(disposable);
            detailPopup.OnClickSell.Subscribe(item => { ToSell(item); }).AddTo(disposable);

            sellPopup.OnClickMax.Subscribe(_ => { sellPopup.SetSliderValueMax(); }).AddTo(disposable);
            // Plus and minus move the sell count by one step in either direction.
            sellPopup.OnClickPlus.Subscribe(_ => { sellPopup.SetSliderValue(1); }).AddTo(disposable);
            sellPopup.OnClickMinus.Subscribe(_ => { sellPopup.SetSliderValue(-1); }).AddTo(disposable);
            // Decide reads the popup's item and sell info at click time.
            sellPopup.OnClickDecide.Subscribe(_ => { SellDecide(sellPopup.Item, sellPopup.GetInfo); }).AddTo(disposable);
            sellPopup.OnClickCancel.Subscribe(_ => { SellCancel(sellPopup.Item); }).AddTo(disposable);
            // Each change of the sell amount refreshes the popup's displayed figures.
            sellPopup.SellAmount
                .Subscribe(amount => { sellPopup.UpdateDisplay(amount); })
                .AddTo(disposable);

            sellResultPopup.OnClickConfirm.Subscribe(_ => { PopupManager.CloseLatest(); }).AddTo(disposable);

            usePopup.OnClickYes.Subscribe(_ => { UseDecide(usePopup.Item); }).AddTo(disposable);
            usePopup.OnClickNo.Subscribe(_ => { UseCancel(usePopup.Item); }).AddTo(disposable);

            useResultPopup.OnClick.Subscribe(_ => { PopupManager.CloseLatest(); }).AddTo(disposable);
        }

        /// <summary>
        /// Each of these steps closes the top popup before opening the next, so the new popup takes
        /// the place of the current one.
        /// </summary>
        private void ToUse(Jallalio.Model.ItemModel item)
        {
            PopupManager.CloseLatest();
            OpenUsePopup(item);
        }

        private void ToSell(Jallalio.Model.ItemModel item)
        {
            PopupManager.CloseLatest();
            OpenSellPopup(item);
        }

        private void ToSellResult(Jallalio.Model.ItemModel item, int before, int after, int beforeGold, int afterGold)
        {
            PopupManager.CloseLatest();
            OpenSellResultPopup(item, before, after, beforeGold, afterGold);
        }

        private void ToUseResult(Jallalio.Model.ItemModel item, int before, int after, int beforeStamina, int afterStamina)
        {
            PopupManager.CloseLatest();
            OpenUseResultPopup(item, before, after, beforeStamina, afterStamina);
        }

        /// <summary>
        /// The result step is passed in as a callback and runs only after the response has been
        /// applied.
        /// </summary>
        private void SellDecide(Jallalio.Model.ItemModel itemModel, Tuple<int, int> info)
        {
            var action = new Action<Jallalio.Model.ItemModel, int, int, int, int>((item, before, after, beforeGold, afterGold) =>
            {
                ToSellResult(item, before, after, beforeGold, afterGold);
            });

            CallSellAPI(itemModel, info, action);
        }

        /// <summary>
        /// Cancel goes back to the detail popup for the same item.
        /// </summary>
        private void SellCancel(Jallalio.Model.ItemModel item)
        {
            PopupManager.CloseLatest();
            OpenDetailPopup(item);
        }

        /// <summary>
        /// Repeats the checks from OpenUsePopup, because the date can pass while the confirm popup
        /// is open; a failed check opens a warning and sends no request.
        /// </summary>
        private void UseDecide(Jallalio.Model.ItemModel itemModel)
        {
            if (!itemModel.startDate.IsInTerm(itemModel.endDate))
            {
                OpenOverLimitDatePopup(WordManager.GetWord("item_warning_date_limitover"));
                return;
            }

            // Use is refused when stamina is at or above the cap, e.g. 50 of 50 opens the stamina
            // warning.
            if (Jallalio.LocalUser.Instance.CurrentStamina.Value >= Jallalio.LocalUser.Instance.MaxStamina.Value)
            {
                OpenStaminaMaxPopup(itemModel, WordManager.GetWord("item_warning_stamina_max"));
                return;
            }

            var action = new Action<Jallalio.Model.ItemModel, int, int, int, int>((item, before, after, beforeStamina, afterStamina) =>
            {
                ToUseResult(item, before, after, beforeStamina, afterStamina);
            });
            CallUseAPI(itemModel, action);
        }

        private void UseCancel(Jallalio.Model.ItemModel item)
        {
            PopupManager.CloseLatest();
            OpenDetailPopup(item);
        }

        private void CallSellAPI(
             Jallalio.Model.ItemModel item,
             Tuple<int, int> info,
             Action<Jallalio.Model.ItemModel, int, int, int, int> OnComplete
        )
        {
            // The mini loading indicator stays up until the response handler hides it.
            Loading.Instance.Show(LoadingType.Mini);

            // The sell info is sent as a one-element array, and Take(1) ends the subscription
            // after the first response.
            API.ItemSell(new Tuple<int, int>[1] { info })
                .Take(1)
                .Subscribe(res =>
                {
                    // The before figures are captured ahead of applying the response and the after
                    // figures right after it; both amounts are read from the same item model
                    // object.
                    int before = item.amount;
                    int beforeGold = Jallalio.LocalUser.Instance.Gold.Value;
                    Jallalio.LocalUser.Instance.Update(res.Response.TUser);
                    Jallalio.LocalUser.Instance.Update(res.Response.TUserItemList);
                    int after = item.amount;
                    int afterGold = Jallalio.LocalUser.Instance.Gold.Value;

                    // The owner redraws before the result popup opens, and the loader is hidden
                    // last.
                    OnUpdateView();
                    OnComplete(item, before, after, beforeGold, afterGold);
                    Loading.Instance.Hide();
                })
                .AddTo(disposable);
        }

        private void CallUseAPI(
             Jallalio.Model.ItemModel item,
             Action<Jallalio.Model.ItemModel, int, int, int, int> OnComplete
        )
        {
            Loading.Instance.Show(LoadingType.Mini);

            // Recovery is requested by item id; the response updates both worker data and the item
            // list.
            API.StaminaRecover(item.id)
                .Take(1)
                .Subscribe(res =>
                {
                    // Same before/after capture as selling, with current stamina in place of gold.
                    int before = item.amount;
                    int beforeStamina = Jallalio.LocalUser.Instance.CurrentStamina.Value;
                    Jallalio.LocalUser.Instance.Update(res.Response.TUserWorker);
                    Jallalio.LocalUser.Instance.Update(res.Response.TUserItemList);
                    int after = item.amount;
                    int afterStamina = Jallalio.LocalUser.Instance.CurrentStamina.Value;

                    OnUpdateView();
                    OnComplete(item, before, after, beforeStamina, afterStamina);
                    Loading.Instance.Hide();
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// Entry point from the list: fills the detail popup with the item and opens it.
        /// </summary>
        public void OpenDetailPopup(Jallalio.Model.ItemModel item)
        {
            detailPopup.SetData(item);
            PopupManager.Open(detailPopup);
        }

        public void OpenSellPopup(Jallalio.Model.ItemModel item)
        {
            sellPopup.SetData(item);
            PopupManager.Open(sellPopup);
        }

        public void OpenSellResultPopup(Jallalio.Model.ItemModel item, int before, int after, int beforeGold, int afterGold)
        {
            sellResultPopup.SetData(item, before, after, beforeGold, afterGold);
            PopupManager.Open(sellResultPopup);
        }

        /// <summary>
        /// An item outside its start/end term gets the expired warning, and full stamina gets the
        /// stamina warning; in either case the confirm popup isn't opened.
        /// </summary>
        public void OpenUsePopup(Jallalio.Model.ItemModel item)
        {
            if (!item.startDate.IsInTerm(item.endDate))
            {
                OpenOverLimitDatePopup(WordManager.GetWord("item_warning_date_limitover"));
                return;
            }

            if (Jallalio.LocalUser.Instance.CurrentStamina.Value >= Jallalio.LocalUser.Instance.MaxStamina.Value)
            {
                OpenStaminaMaxPopup(item, WordManager.GetWord("item_warning_stamina_max"));
                return;
            }

            // Preview figures assume one item is used, e.g. 5 owned, 40 stamina and a master
            // recovery of 20 show 5 to 4 and 40 to 60.
            string message = string.Format(WordManager.GetWord("item_msg_use_confirm"), item.master.item_name);
            int amount = item.amount;
            int amountAfter = amount - 1;
            int currentStamina = Jallalio.LocalUser.Instance.CurrentStamina.Value;
            Jallalio.Master.ItemStamina master = Jallalio.Master.ItemStamina.Get(item.id);
            int recoverStamina = Jallalio.Calculator.CalcRecoverStamina(master);
            int staminaAfter = currentStamina + recoverStamina;

            usePopup.SetData(item, message, amount, amountAfter, currentStamina, staminaAfter);
            PopupManager.Open(usePopup);
        }

        public void OpenUseResultPopup(Jallalio.Model.ItemModel item, int before, int after, int beforeStamina, int afterStamina)
        {
            string msg = string.Format(WordManager.GetWord("item_msg_use_result"), item.master.item_name);
            useResultPopup.SetData(item, msg, before, after, beforeStamina, afterStamina);
            PopupManager.Open(useResultPopup);
        }

        /// <summary>
        /// Confirm closes the warning and reopens the item's detail popup.
        /// </summary>
        private void OpenStaminaMaxPopup(Jallalio.Model.ItemModel item, string message)
        {
            if (warningPopup == null)
                warningPopup = CommonPopup.Create();

            warningPopup.SetData(ConstantWords.Confirm, message, Constants.BUTTON_CONFIRM, () =>
            {
                PopupManager.CloseLatest();
                OpenDetailPopup(item);
            });

            PopupManager.Open(warningPopup);
        }

        /// <summary>
        /// Confirm closes the warning and asks the owner to redraw instead of going back to the
        /// item, whose term has ended.
        /// </summary>
        private void OpenOverLimitDatePopup(string message)
        {
            if (warningPopup == null)
                warningPopup = CommonPopup.Create();

            warningPopup.SetData(ConstantWords.Confirm, message, Constants.BUTTON_CONFIRM, () =>
            {
                PopupManager.CloseLatest();
                OnUpdateView?.Invoke();
            });

            PopupManager.Open(warningPopup);
        }
    }

    public class PossessionListModel : IDisposable
    {
        /// <summary>
        /// Holds the selected list category, starting at Mission.
        /// </summary>
        public ReactiveProperty<CategoryType> CurrentCategory { get; private set; } = new ReactiveProperty<CategoryType>(CategoryType.Mission);

        public PossessionListModel()
        {
            Update();
        }

        public void Update()
        {
        }

        /// <summary>
        /// Re-emits the current category even though it hasn't changed, so subscribers redraw for
        /// it; assigning the same value would not notify them.
        /// </summary>
        public void CategoryReset()
        {
            if (CurrentCategory != null)
            {
                CategoryType category = CurrentCategory.Value;
                CurrentCategory.SetValueAndForceNotify(category);
            }
        }

        public void Dispose()
        {
            CurrentCategory?.Dispose();
        }
    }

    public static class CategoryTypeExtension
    {
        /// <summary>
        /// Maps each of the five categories to its label word; any other value throws.
        /// </summary>
        public static string GetGategoryName(this CategoryType categoryType)
        {
            switch (categoryType)
            {
                case CategoryType.Mission:      return WordManager.GetWord("possession_list_category_1");
                case CategoryType.Equipment:    return WordManager.GetWord("possession_list_category_2");
                case CategoryType.Material:     return WordManager.GetWord("possession_list_category_3");
                case CategoryType.Recipe:       return WordManager.GetWord("possession_list_category_4");
                case CategoryType.Other:        return WordManager.GetWord("possession_list_category_5");
            }
            throw new NotImplementedException();
        }
        /// <summary>
        /// Components are RGB in the 0 to 1 range, and this Color constructor sets alpha to 1; an
        /// unknown category throws, as in the label lookup.
        /// </summary>
        public static Color GetColor(this CategoryType categoryType)
        {
            switch (categoryType)
            {
                case CategoryType.Mission:      return new Color(1.0f       , 0.329f    , 0.500f);
                case CategoryType.Equipment:    return new Color(0.000f     , 0.678f    , 0.525f);
                case CategoryType.Material:     return new Color(1.0f       , 0.647f    , 0.278f);
                case CategoryType.Recipe:       return new Color(0.000f     , 0.839f    , 0.823f);
                case CategoryType.Other:        return new Color(0.596f     , 0.313f    , 0.823f);
            }
            throw new NotImplementedException();
        }
    }
}
