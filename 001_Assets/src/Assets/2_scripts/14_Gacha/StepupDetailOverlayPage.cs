/*
 * Shows a gacha's step-detail image as an overlay. Open disposes earlier subscriptions and starts
 * OpenCore on the shared coroutine host. OpenCore creates the view if needed and keeps it hidden
 * behind a mini loading indicator until the image has loaded. It then shows the view and wires the
 * close button. Close destroys the view and clears the reference, so the next Open builds a fresh
 * one.
 */
using System;
using System.Collections;
using Jallalio.Home.Gacha.UI;
using UniRx;
using UnityEngine;

namespace Jallalio.Home.Gacha
{
	public class StepupDetailOverlayPage : OverlayPageBase, IDisposable
	{
		private StepupDetailOverlayPageView view;
		private Coroutine coroutine;
		private CompositeDisposable disposables;

		public void Open(int gachaId)
		{
			// Disposing here keeps a repeated Open from leaving an earlier close subscription
			// alive.
			this.disposables.DisposeSafe();
			this.disposables = new CompositeDisposable();
			this.coroutine = SharedMonoBehaviour.Instance.StartCoroutine(this.OpenCore(gachaId));
		}

		private IEnumerator OpenCore(int gachaId)
		{
			Loading.Instance.Show(LoadingType.Mini);
			if (this.view == null)
			{
				this.view = StepupDetailOverlayPageView.Create();
			}
			this.view.SetActive(false);
			// Waits until LoadImage emits, which happens only once the texture is set.
			yield return this.view.LoadImage(gachaId).ToYieldInstruction();
			this.OnOpen();
			this.view.SetActive(true);
			Loading.Instance.Hide();
			this.view.OnClickClose.Skip(1).Subscribe(delegate (Unit _)
			{
				this.Close();
			}).AddTo(this.disposables);
			yield break;
		}

		private void Close()
		{
			this.OnClose();
			UnityEngine.Object.Destroy(this.view.gameObject);
			this.view = null;
			this.Dispose();
		}

		public void Dispose()
		{
			this.disposables.DisposeSafe();
			if (this.coroutine != null)
			{
				SharedMonoBehaviour.Instance.StopCoroutine(this.coroutine);
			}
		}
	}
}
