/*
 * Shows the weapon sell screen as an overlay. One presenter is reused across Open calls, and its
 * back action is routed to Close. Close hides the view and runs the callback given to the last
 * Open.
 */
using System;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.WeaponList.Sell
{
	public class WeaponSellOverlayPage : IDisposable
	{
		private WeaponSellPresenter sellPresenter;
		private CompositeDisposable disposable;
		private Action              onClose;
		

		public void Open(Action onClose = null)
		{
			this.onClose = onClose;
			
			if (sellPresenter == null)
			{
				sellPresenter = new WeaponSellPresenter();
			}

			// Passes true here, whereas WeaponSellPage passes false.
			sellPresenter.Open(true);
			// Set on every Open, so the back action always closes this overlay.
			sellPresenter.onBack = Close;
			sellPresenter.View.Show();
		}

		public void Close()
		{
			sellPresenter.View.Hide();
			this.disposable?.Dispose();
			this.onClose?.Invoke();
		}

		public void Dispose()
		{
			this.sellPresenter?.Dispose();
		}
	}
}
