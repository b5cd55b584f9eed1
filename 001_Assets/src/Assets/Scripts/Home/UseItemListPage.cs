/*
 * Page for picking an item to use, such as a boost for the atelier. Open reads the view mode,
 * defaulting to BoostItem, and the remove-icon flag, defaulting to false, from the page data, then
 * updates the model and the view. The view is created on the first UpdateView, which then calls
 * Initialize to hook its remove and item tap streams into disposable. In the boost modes both taps
 * store an id in the atelier confirmation model and go back, using 0 for remove.
 */
using System;
using System.Collections.Generic;
using UniRx;

namespace Jallalio.Home
{
    public class UseItemListPage : PageBase, IDisposable
    {
        public const string DATA_KEY_VIEW_MODE = "view_mode";
        public const string DATA_KEY_DISPLAY_REMOVE_ICON = "display_flag";

        private UseItemListModel model;
        private UseItemListView view;

        /// <summary>
        /// ViewのDisposable管理
        /// </summary>
        private CompositeDisposable disposable = new CompositeDisposable();

        //=== PageBase ===

        public override PageType PageType
        {
            get { return PageType.UseItemList; }
        }

        public override void Open(Dictionary<string, object> data)
        {
            var mode = UseItemListMode.BoostItem; // ブーストアイテムを見る
            if (data.ContainsKey(DATA_KEY_VIEW_MODE))
            {
                // Both data values are cast directly, so they must be boxed as UseItemListMode and
                // bool, otherwise the cast throws.
                mode = (UseItemListMode)data[DATA_KEY_VIEW_MODE];
            }
            var isDisplayRemoveIcon = false;

            if(data.ContainsKey(DATA_KEY_DISPLAY_REMOVE_ICON))
            {
                isDisplayRemoveIcon = (bool)data[DATA_KEY_DISPLAY_REMOVE_ICON];
            }
            base.Open(data);
            UpdateModel(mode, isDisplayRemoveIcon);
            UpdateView();
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            // Close relies on Open having already created the view.
            view.Hide();
        }

        //
        // Private Methods
        //
        
        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize()
        {
            // 除外アイコンタップ
            view.OnClickRemove.Subscribe(_ => {
                // Mode is read when the tap happens. Stamina and any other non-boost mode only log
                // an error, so nothing is chosen and the page stays open.
                switch (model.Mode)
                {
                    case UseItemListMode.BoostItem:
                    case UseItemListMode.BoostWeapon:
                        Atelier.AtelierConfirmModel.UpdateBoostItemID(0);
                        BackManager.Back();
                        break;

                    default:
                        UnityEngine.Debug.LogError("未実装");
                        break;
                }

            }).AddTo(disposable);


            //アイテムアイコンのタップイベント処理
            view.OnClick
                .Subscribe(id => {
                    switch (model.Mode)
                    {
                        case UseItemListMode.BoostItem:
                        case UseItemListMode.BoostWeapon:
                            Atelier.AtelierConfirmModel.UpdateBoostItemID(id);
                            BackManager.Back();
                            break;

                        default:
                            UnityEngine.Debug.LogError("未実装");
                            break;
                    }
                })
                .AddTo(disposable);
        }

        /// <summary>
        /// モデル更新
        /// </summary>
        void UpdateModel(UseItemListMode mode, bool isDisplayRemoveIcon)
        {
            // An existing model is updated in place, so the view keeps the same model instance
            // across Open calls.
            if (model == null)
            {
                model = new UseItemListModel(mode, isDisplayRemoveIcon);
            }
            else
            {
                model.Update(mode,isDisplayRemoveIcon);                
            }
        }

        /// <summary>
        /// ビュー更新
        /// </summary>
        void UpdateView()
        {
            // Viewが生成されていなければ生成
            if (view == null)
            {
                view = UseItemListView.Create();
                // Initialize runs only for a newly created view, so the subscriptions are added
                // once per view.
                Initialize();
            }

            // View設定、開示
            view.SetView(model);
            view.Show();
        }

        #region IDisposable member

        public void Dispose()
        {
            //登録したものをまとめて解放
            if (disposable != null)
            {
                disposable.Dispose();
                // Nulling the field makes repeated Dispose calls a no-op.
                disposable = null;
            }
        }
        #endregion
    }
}
