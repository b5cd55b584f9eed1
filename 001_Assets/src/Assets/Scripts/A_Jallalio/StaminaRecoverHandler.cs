/*
 * Drives the stamina-recovery popup flow from a singleton component that is created on first use.
 * Show records the current popup stack depth and calls ShowCore. ShowCore rebuilds every popup
 * subscription, then fetches crystal costs from the server before it opens the main recovery
 * popup; if stamina is already full, it opens a max-stamina notice instead. The user then either
 * spends crystals, which first passes a day-rollover check and a holdings check, or picks a
 * stamina item and confirms it. Each path ends in a result popup whose close pops the stack back
 * to the depth saved in Show. All subscriptions live in one CompositeDisposable, which is replaced
 * on each ShowCore.
 */
using System;
using System.Linq;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.Networking;
using Jallalio.UI;
using Spy.Common;
using UniRx;
using UnityEngine;

namespace Jallalio {

    public class StaminaRecoverHandler : MonoBehaviour, IDisposable {

        static StaminaRecoverHandler _instance;
        /// <summary>
        /// AddComponent runs Awake at once, and Awake sets _instance, so the getter returns the new
        /// handler on the same call that creates it.
        /// </summary>
        public static StaminaRecoverHandler Instance {
            get {

                if (_instance == null) {
                    GameObject instance = new GameObject("StaminaRecoverHandler");
                    instance.AddComponent<StaminaRecoverHandler>();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Each popup below is created on first access and then reused across every Show, which is
        /// why ShowCore must drop old subscriptions before adding new ones.
        /// </summary>
        CommonPopup _staminaMaxPopup;

        /// <summary>
        /// 上限到達時
        /// </summary>
        CommonPopup staminaMaxPopup {
            get {

                if (_staminaMaxPopup == null) {
                    _staminaMaxPopup = CommonPopup.Create();
                }

                return _staminaMaxPopup;
            }
        }

        StaminaRecoverPopup _staminaRecoverPopup;

        /// <summary>
        /// 回復メインメニュー
        /// </summary>
        StaminaRecoverPopup staminaRecoverPopup {
            get {

                if (_staminaRecoverPopup == null) {
                    // The recovery, crystal-use and crystal-result popups are parented under
                    // CanvasManager's popup parent, while the item popups use their own
                    // parameterless Create.
                    _staminaRecoverPopup = StaminaRecoverPopup.Create(CanvasManager.Instance.PopupParent);
                }

                return _staminaRecoverPopup;
            }
        }

        StaminaRecoverCrystalUsePopup _staminaRecoverCrystalUsePopup;

        /// <summary>
        /// クリスタル使用
        /// </summary>
        StaminaRecoverCrystalUsePopup staminaRecoverCrystalUsePopup {
            get {

                if (_staminaRecoverCrystalUsePopup == null) {
                    _staminaRecoverCrystalUsePopup = StaminaRecoverCrystalUsePopup.Create(CanvasManager.Instance.PopupParent);
                }

                return _staminaRecoverCrystalUsePopup;
            }
        }

        StaminaRecoverResultPopup _staminaRecoverResultPopup;

        /// <summary>
        /// 結果
        /// </summary>
        StaminaRecoverResultPopup staminaRecoverResultPopup {
            get {

                if (_staminaRecoverResultPopup == null) {
                    _staminaRecoverResultPopup = StaminaRecoverResultPopup.Create(CanvasManager.Instance.PopupParent);
                }

                return _staminaRecoverResultPopup;
            }
        }

        ItemSelectPopup _itemSelectPopup;

        /// <summary>
        /// アイテム選択
        /// </summary>
        ItemSelectPopup itemSelectPopup {
            get {

                if (_itemSelectPopup == null) {
                    _itemSelectPopup = ItemSelectPopup.Create();
                }

                return _itemSelectPopup;
            }
        }

        ItemUsePopup _itemUsePopup;

        /// <summary>
        /// アイテム使用
        /// </summary>
        ItemUsePopup itemUsePopup {
            get {

                if (_itemUsePopup == null) {
                    _itemUsePopup = ItemUsePopup.Create();
                }

                return _itemUsePopup;
            }
        }

        ItemUseResultPopup _itemUseResultPopup;

        /// <summary>
        /// 結果
        /// </summary>
        ItemUseResultPopup itemUseResultPopup {
            get {

                if (_itemUseResultPopup == null) {
                    _itemUseResultPopup = ItemUseResultPopup.Create();
                }

                return _itemUseResultPopup;
            }
        }

        private CommonPopup _changeDatePopup;
        private CommonPopup changeDatePopup {
            get {
                if (_changeDatePopup == null) {
                    _changeDatePopup = CommonPopup.Create();
                }
                return _changeDatePopup;
            }
        }

        int? needStamina; // 表示初期のタブになるのに使用
        /// <summary>
        /// The regular crystal cost from GetStaminaRecover, passed to the crystal-use popup
        /// alongside the current cost.
        /// </summary>
        int needCrystalNormal;
        /// <summary>
        /// The current crystal cost from the same response; this is the amount checked against the
        /// user's holdings before recovering.
        /// </summary>
        int needCrystalCurrent;
        /// <summary>
        /// The popup stack depth when Show was called. Result popups close the difference, e.g.
        /// depth 2 at Show and depth 5 after main, crystal-use and result popups gives Close(3).
        /// </summary>
        private int prevPopupStackCount;

        /// <summary>
        /// Set again on every ShowCore, including the rerun after a date change, and compared by
        /// date before a crystal recovery.
        /// </summary>
        private DateTime openTime; // 開いた時刻

        public void Awake() {
            // The last component to wake becomes the singleton.
            _instance = this;
        }

        CompositeDisposable disposables;

        /// <summary>
        /// 回復開始
        /// </summary>
        /// <param name="needStamina">Need stamina.</param>
        public void Show(int? needStamina = null) {
            this.needStamina = needStamina;
            // Captured only here and not in ShowCore, so a rerun after a date change keeps the
            // baseline from the first open.
            this.prevPopupStackCount = PopupManager.StackCount.Value;
            this.ShowCore();
        }

        private void ShowCore() {

            // Drops the previous show's subscriptions so that the reused popups don't fire the
            // same handler twice.
            Dispose();

            disposables = new CompositeDisposable();

            // With full stamina the flow stops at the notice: no subscriptions are added and no
            // API call is made.
            if (LocalUser.Instance.CurrentStamina.Value >= LocalUser.Instance.MaxStamina.Value) {

                OpenStaminaMaxPopup();
                return;
            }

            // 回復メインメニュー
            staminaRecoverPopup.OnClickClose.Subscribe(_ => {

                PopupManager.CloseLatest();
            }).AddTo(disposables);

            // クリスタル使用
            staminaRecoverPopup.OnClickUseCrystal.Subscribe(_ => {

                OpenCrystalUsePopup();
            }).AddTo(disposables);

            // アイテム使用
            staminaRecoverPopup.OnClickUseItem.Subscribe(_ => {

                OpenItemSelectPopup();
            }).AddTo(disposables);

            // クリスタル使用
            staminaRecoverCrystalUsePopup.onClickOK.Subscribe(_ => {

                ExecuteStaminaRecoverByCrystal();
            }).AddTo(disposables);

            // キャンセル
            staminaRecoverCrystalUsePopup.OnClickCancel.Subscribe(_ => {

                PopupManager.CloseLatest();
            }).AddTo(disposables);

            // 結果
            staminaRecoverResultPopup.OnClickClose.Subscribe(_ => {

                // Open時のスタック数になるまでクローズ
                PopupManager.Close(PopupManager.StackCount.Value - this.prevPopupStackCount);

            }).AddTo(disposables);

            // アイテム選択
            itemSelectPopup.OnClick.Subscribe(i => {

                OpenItemUsePopup(i.ItemModel);

            }).AddTo(disposables);

            // 閉じる
            itemSelectPopup.OnClickClose.Subscribe(_ => {

                PopupManager.CloseLatest();
            }).AddTo(disposables);

            // キャンセル
            itemUsePopup.OnClickNo.Subscribe(_ => {

                PopupManager.CloseLatest();
            }).AddTo(disposables);

            // 使用
            itemUsePopup.OnClickYes.Subscribe(_ => {

                UseItem(itemUsePopup.Item);
            }).AddTo(disposables);

            // 使用結果
            itemUseResultPopup.OnClick.Subscribe(_ => {

                // Open時のスタック数になるまでクローズ
                PopupManager.Close(PopupManager.StackCount.Value - this.prevPopupStackCount);

            }).AddTo(disposables);

            // Taken before the cost request, so the date check compares against when the flow
            // started, not when the response arrived.
            openTime = TimeEx.NowDateTime();

            Loading.Instance.Show(LoadingType.Mini);
            // Finally hides the loader on success and on error. The subscription is added to
            // disposables, so a new ShowCore or destroy stops it.
            API.GetStaminaRecover().Finally(() => {
                Loading.Instance.Hide();
            }).Subscribe(res => {

                needCrystalCurrent = res.Response.NeedCrystalCurrent;
                needCrystalNormal = res.Response.NeedCrystal;

                // The main popup opens only after the costs are stored, so the crystal popup never
                // shows unset costs from this request.
                OpenStaminaRecoverPopup();
            }).AddTo(disposables);
        }

        void OpenStaminaMaxPopup() {
            staminaMaxPopup.SetData(WordManager.GetWord("btn_confirm"), WordManager.GetWord("item_warning_stamina_max"), Constants.BUTTON_CONFIRM, () => {
                // Closes just the notice; nothing else from the flow is open in the full-stamina
                // case of ShowCore.
                PopupManager.CloseLatest();
            });
            PopupManager.Open(staminaMaxPopup);
        }

        void OpenStaminaRecoverPopup() {
            staminaRecoverPopup.SetData(needStamina);
            PopupManager.Open(staminaRecoverPopup);
        }

        void OpenCrystalUsePopup() {
            staminaRecoverCrystalUsePopup.SetData(needCrystalNormal, needCrystalCurrent);
            PopupManager.Open(staminaRecoverCrystalUsePopup);
        }

        private void OpenChangeDatePopup() {
            this.changeDatePopup.SetData(
               WordManager.GetWord("btn_confirm"),
               WordManager.GetWord("achieve_msg_change_date"),
               WordManager.GetWord("btn_ok"),
               () => {
                   // The two closes pop the change-date popup and the crystal-use popup beneath
                   // it. ShowCore then resubscribes, resets openTime and fetches the new day's
                   // costs.
                   PopupManager.CloseLatest();
                   PopupManager.CloseLatest();
                   this.ShowCore();
               });
            PopupManager.Open(this.changeDatePopup);
        }

        void ExecuteStaminaRecoverByCrystal() {

            // Checked again at confirm time, since stamina may have changed while the popups were
            // open.
            if (LocalUser.Instance.CurrentStamina.Value >= LocalUser.Instance.MaxStamina.Value) {

                OpenStaminaMaxPopup();
                return;
            }

            // Only calendar dates are compared: opened at 23:59 and confirmed at 00:01 the next
            // day means the change-date popup opens and the costs are fetched again.
            if (openTime.Date < TimeEx.NowDateTime().Date) {
                OpenChangeDatePopup();
                return;
            }

            // Holdings are judged against needCrystalCurrent. No failure callback is passed, so a
            // shortage leads to nothing further from this method.
            var needPair = new ResourcePair(ResourceType.Crystal, 3, needCrystalCurrent, 0);
            JudgeCondition.JudgeHaveResource(needPair,
                () => {
                    // OKなら実行
                    ExecuteStaminaRecoverByCrystalCore();
                },
                null);
        }

        void ExecuteStaminaRecoverByCrystalCore() {

            int beforeCrystal = LocalUser.Instance.CrystalTotal.Value;
            // Read before the API call so the result popup can show the stamina before and after.
            int beforeStamina = LocalUser.Instance.CurrentStamina.Value;

            Loading.Instance.Show(LoadingType.Mini);
            API.StaminaRecover().Finally(() => {
                Loading.Instance.Hide();
            }).Subscribe(res => {

                // Local crystals and stamina are updated from the response before the after-value
                // is read back.
                LocalUser.Instance.Update(res.Response.TUserCrystal);
                LocalUser.Instance.Update(res.Response.TUserWorker);

                int afterCrystal = LocalUser.Instance.CrystalTotal.Value;

                int afterStamina = LocalUser.Instance.CurrentStamina.Value;

                staminaRecoverResultPopup.SetData(beforeStamina, afterStamina);
                PopupManager.Open(staminaRecoverResultPopup);
            }).AddTo(disposables);
        }

        void OpenItemSelectPopup() {
            // The query is deferred and is only evaluated when its consumer enumerates it. It
            // keeps key order, a single category, positive amounts and items within their active
            // period.
            var items = LocalUser.Instance.Item
                            .OrderBy(i => i.Key)
                            .Select(i => i.Value)
                            .Where(i => i.master.item_category == 9)
                            .Where(i => i.amount > 0) // 個数が0よりも大きいもの
                            .Where(i => TimeEx.IsWithInPeriod(i.master.start_at, i.master.end_at)); //有効期間内のもの

            itemSelectPopup.SetData(items, ItemSelectPopupContent.ButtonType.Use);
            PopupManager.Open(itemSelectPopup);
        }

        void OpenItemUsePopup(ItemModel item) {

            string message = string.Format(WordManager.GetWord("item_msg_use_confirm"), item.master.item_name);

            int amount = item.amount;
            // The preview assumes one item is used: an amount of 3 is shown as 3 → 2.
            int result = amount - 1;

            int staminaBefore = LocalUser.Instance.CurrentStamina.Value;
            ItemStamina itemStamina = ItemStamina.Get(item.id);
            int recoverAmount = Calculator.CalcRecoverStamina(itemStamina);
            // The preview stamina is a plain sum, e.g. 40 now plus 50 recovered from the item's
            // master row shows 90.
            int staminaAfter = staminaBefore + recoverAmount;

            itemUsePopup.SetData(item, message, amount, result, staminaBefore, staminaAfter);
            PopupManager.Open(itemUsePopup);
        }

        void UseItem(ItemModel item) {

            // Rechecked on confirm, as in the crystal path.
            if (LocalUser.Instance.CurrentStamina.Value >= LocalUser.Instance.MaxStamina.Value) {

                OpenStaminaMaxPopup();
                return;
            }

            Loading.Instance.Show(LoadingType.Mini);
            // Take(1) ends the stream after the first response. The loader is hidden inside the
            // success handler, after the result popup opens.
            API.StaminaRecover(item.id).Take(1).Subscribe(res => {

                int beforeAmount = item.amount;
                // Both before-values are read inside the callback but ahead of the Update calls,
                // so they still reflect the state before the item was used.
                int beforeStamina = LocalUser.Instance.CurrentStamina.Value;

                LocalUser.Instance.Update(res.Response.TUserWorker);
                LocalUser.Instance.Update(res.Response.TUserItemList);

                // Read from the same item object after the Update calls, giving the count the
                // result popup shows after use.
                int afterAmount = item.amount;
                int afterStamina = LocalUser.Instance.CurrentStamina.Value;

                OpenUseResultPopup(item, beforeAmount, afterAmount, beforeStamina, afterStamina);

                Loading.Instance.Hide();
            }).AddTo(disposables);
        }

        public void OpenUseResultPopup(ItemModel item, int before, int after, int beforeStamina, int afterStamina) {

            string message = string.Format(WordManager.GetWord("item_msg_use_result"), item.master.item_name);

            itemUseResultPopup.SetData(item, message, before, after, beforeStamina, afterStamina);
            PopupManager.Open(itemUseResultPopup);
        }

        public void Dispose() {
            // Only the subscriptions are released here; the popups stay cached for the next Show.
            disposables.DisposeSafe();
        }

        void OnDestroy() {

            Dispose();

            if (_staminaMaxPopup != null) {
                Destroy(_staminaMaxPopup.gameObject);
                _staminaMaxPopup = null;
            }

            if (_staminaRecoverPopup != null) {
                Destroy(_staminaRecoverPopup.gameObject);
                _staminaRecoverPopup = null;
            }

            if (_staminaRecoverResultPopup != null) {
                Destroy(_staminaRecoverResultPopup.gameObject);
                _staminaRecoverResultPopup = null;
            }

            if (_itemSelectPopup != null) {
                Destroy(_itemSelectPopup.gameObject);
                _itemSelectPopup = null;
            }

            if (_itemUsePopup != null) {
                Destroy(_itemUsePopup.gameObject);
                _itemUsePopup = null;
            }

            if (_itemUseResultPopup != null) {
                Destroy(_itemUseResultPopup.gameObject);
                _itemUseResultPopup = null;
            }

            // Clearing the singleton lets the next Instance access build a fresh handler.
            _instance = null;
        }
    }

}
