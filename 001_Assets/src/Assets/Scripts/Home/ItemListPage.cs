/*
 * Page that shows the item list. Open reads the view mode from the page data, defaulting to All,
 * then has the presenter update its model before the view, since the view is drawn from that
 * model. Close hides the view, and Dispose releases the presenter's subscriptions.
 */
using System;
using System.Collections.Generic;
using Jallalio.UI;

namespace Jallalio.Home
{
    public class ItemListPage : PageBase, IDisposable
    {
        public const string DATA_KEY_VIEW_MODE = "view_mode";

        /// <summary>
        /// プレゼンター
        /// </summary>
        private ItemListPresenter presenter = new ItemListPresenter();

        //=== PageBase ===

        public override PageType PageType
        {
            get { return PageType.ItemList; }
        }

        public override void Open(Dictionary<string, object> data)
        {
            var mode = ItemListMode.All; // 全部を見る
            if (data.ContainsKey(DATA_KEY_VIEW_MODE))
            {
                // The stored value must be a boxed ItemListMode or its underlying integer type,
                // otherwise the cast throws.
                mode = (ItemListMode)data[DATA_KEY_VIEW_MODE];
            }
            base.Open(data);
            presenter.UpdateModel(mode);
            presenter.UpdateView();
        }

        public override void Close(PageType destination)
        {
            base.Close(destination);
            presenter.View.Hide();
        }

        public void Dispose()
        {
            // Nullチェック
            if (presenter == null) return;

            // プレゼンター破棄
            presenter.Dispose();
        }
    }
}
