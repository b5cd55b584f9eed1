/*
 * A popup that asks for a relation id and a password for the transfer flow. Create instantiates
 * the prefab under a parent. Init must be called before use: it caps the password length, routes
 * cancel and the popup's close event to closing the latest popup, and enables OK only while both
 * fields hold text. OnClickOK emits both texts per click, and the fields are cleared once closing
 * completes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.UserAccount.UI
{
	public class AccountTransferPopup : PopupBase 
	{
		[SerializeField] private InputField inputRelationId;
		[SerializeField] private InputField inputPassword;

		[SerializeField, Header("ボタン")]
		private ButtonEx btnOK;
		[SerializeField]
		private ButtonEx btnCancel;

		private CompositeDisposable disposables;

		public static AccountTransferPopup Create(Transform parent)
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/UserAccount/AccountTransferPopup");
			var go = Instantiate (prefab) as GameObject;
			go.transform.SetParent (parent, false);
			return go.GetComponent<AccountTransferPopup> ();
		}

		public IObservable<Tuple<string,string>> OnClickOK
		{
			get{ 
				return btnOK.OnClickAsObservable().Select( _ =>
					{
						return new Tuple<string,string>(inputRelationId.text, inputPassword.text);
					}); 
			}
		}
		private IObservable<Unit> OnClickCancel{get{ return btnCancel.OnClickAsObservable().Merge( OnRaiseCloseEvent ); }}
	
		public void Init()
		{
			// Disposing the previous subscriptions lets Init be called on every opening without
			// stacking handlers.
			if (disposables != null)
				disposables.Dispose();

			disposables = new CompositeDisposable ();

			inputPassword.characterLimit = AccountTransferSettingPage.MAX_PASSWORD_LENGTH;

			// キャンセル
			OnClickCancel
				.Subscribe ( _ =>
					{
						PopupManager.CloseLatest();
					} )
				.AddTo(disposables);

			// OKボタン制御
			Observable
					.EveryUpdate()
					.Select( _ =>
						{
							// Checked every frame, so text set from code also updates the button
							// state, not just typing.
							return inputRelationId.text != string.Empty && inputPassword.text != string.Empty;
						} )
					.Subscribe(e => 
						{
							btnOK.interactable = e;
						})
					.AddTo(disposables);

		}

		protected override void OnCloseComplete()
		{
			base.OnCloseComplete ();

			inputRelationId.text = string.Empty;
			inputPassword.text = string.Empty;
		}

	}
}
