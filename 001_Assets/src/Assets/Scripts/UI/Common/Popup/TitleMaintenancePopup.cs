/*
 * Maintenance popup for the title screen, placed under CanvasManager's error popup parent instead
 * of a caller-given parent. SetData wires three buttons. Confirm, or the base close event, resets
 * to the first scene; contact opens the support page; info resets the scene initializer, closes
 * all popups and opens the info page, which resets to the first scene when it finishes. All
 * subscriptions share one CompositeDisposable that is released on re-setup and on destroy.
 */
using System;
using Jallalio.Home.Info;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using Title;

	public class TitleMaintenancePopup : PopupBase
	{
		[SerializeField]
		private ButtonEx btnConfirm;
		[SerializeField]
		private ButtonEx btnInfo;
		[SerializeField]
		private ButtonEx btnContact;

		private InfoPage infoPage;
		private Home.OverlayHeader infoPageBackButton;
		private UniRx.CompositeDisposable infoPageDisposables;

		private UniRx.CompositeDisposable disposables;

		public static TitleMaintenancePopup Create()
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/TitleMaintenancePopup");
			var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.transform.SetParent(CanvasManager.Instance.ErrorPopupParent, false);
			return go.GetComponent<TitleMaintenancePopup>();
		}

		public void SetData()
		{
			// Disposing the earlier subscriptions first keeps a second SetData call from stacking
			// duplicate click handlers.
			DisposableExtensions.DisposeSafe(disposables);
			disposables = new UniRx.CompositeDisposable();
			btnConfirm.gameObject.SetActive(true);
			btnInfo.gameObject.SetActive(true);
			btnContact.gameObject.SetActive(true);
			Observable.Merge(btnConfirm.OnClickAsObservable(), OnRaiseCloseEvent)
				.Subscribe(_=>{
					LevelManager.Instance.ResetToFirstScene();
				})
				.AddTo(disposables);

			btnContact.OnClickAsObservable()
				.Subscribe(_=>{
					ContactUs.OpenSupportPage();
				})
				.AddTo(disposables);

			btnInfo.OnClickAsObservable()
				.Subscribe(_=>{
					OpenInfoPage();
				})
				.AddTo(disposables);
		}


		private void OpenInfoPage(){
			// The scene initializer is reset and the popups are closed before the info page opens.
			// The callback handed to the info page returns to the first scene afterwards.
			SceneInitializer.Instance.Reset();
			PopupManager.CloseAll();
			TitlePresenter.Instance.OpenInfoPage(()=>{
				LevelManager.Instance.ResetToFirstScene();
			});
			
		}


		protected override void OnDestroy()
		{
			base.OnDestroy();
			DisposableExtensions.DisposeSafe(disposables);
		}
	}
}
