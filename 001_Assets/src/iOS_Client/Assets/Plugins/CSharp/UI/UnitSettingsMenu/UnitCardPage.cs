/*
 * Overlay page that shows a unit card. Open creates the card view if needed, binds its click to
 * Close and shows it. Close destroys the view and clears the field, so the next Open builds a new
 * one.
 */
using System;
using Jallalio.UI;
using UniRx;

namespace Jallalio.Home.UnitSettings
{
    public class UnitCardPage : OverlayPageBase
    {
        private UnitCardView cardView;
        private IDisposable disposable;

        public void Open(int unit_id, Rarity rarity)
        {
            OnOpen();
            if (cardView == null)
            {
                cardView = UnitCardView.Create();
            }
            // Disposing the previous subscription stops a second Open from adding another Close
            // handler to the same view.
            disposable.DisposeSafe();
            disposable = cardView.OnClick.Subscribe(_ => Close());
            cardView.SetView(unit_id, rarity);
            cardView.Show();
        }

        public void Close()
        {
            OnClose();
            disposable.DisposeSafe();
            UnityEngine.Object.Destroy(cardView.gameObject);
            cardView = null;
        }
    }
}
