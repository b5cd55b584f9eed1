/*
 * Shows the weapon sell screen as a full page. Open creates the presenter once and opens it with
 * false. If the common header exists, Open sets its title and shows the back and title elements,
 * then shows the view. Close runs the base page close first and then hides the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.Home.WeaponList.Sell
{
    public class WeaponSellPage : PageBase
    {
        private WeaponSellPresenter sellPresenter;
        
        private CompositeDisposable disposable;

        public override PageType PageType { get { return PageType.WeaponSell;} }

        public override void Open(Dictionary<string, object> data)
        {
            if (this.sellPresenter == null)
            {
                this.sellPresenter = new WeaponSellPresenter();
            }

            this.sellPresenter.Open(false);

            // The header singleton may not exist; in that case the page still opens, just without
            // a header.
            if (CommonHeaderPresenter.Instance != null)
            {
                CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_sell_weapon"));
                // The flags are combined bitwise, so only the back button and the title are shown.
                CommonHeaderPresenter.Instance.Show(CommonHeaderPresenter.ElementFlag.Back | CommonHeaderPresenter.ElementFlag.Title);
            }
            
            this.sellPresenter.View.Show();
        }

        /// <summary>
        /// Close uses sellPresenter without a null check, so it relies on Open having run first.
        /// </summary>
        public override void Close(PageType destination)
        {
            base.Close(destination);
            this.sellPresenter.View.Hide();
        }

        public void Dispose()
        {
            this.sellPresenter?.Dispose();
        }
    }
}
