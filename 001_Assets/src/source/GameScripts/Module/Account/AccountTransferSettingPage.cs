/*
 * Runs the account transfer setting page, which shows the relation id and the current transfer
 * password and lets the user set a new one through a popup. Prepare builds the view, hidden, and
 * the model, each only once. Open shows the header and the view and subscribes to the model's
 * password and to the change button, while Close disposes those subscriptions and hides the view.
 * Popup input is validated, and only valid text is sent to the transfer password API. On a
 * response, the text is stored in the model, which refreshes the view.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UniRx;
using Jallalio.Home;
using Jallalio.Networking;
using Jallalio.UI;
using Jallalio.UserAccount.UI;
using Jallalio.UserAccount.Model;
using Spy;
using Spy.User;

namespace Jallalio.UserAccount
{
	public class AccountTransferSettingPage : PageBase 
	{
		/// <summary>
		/// Public so the transfer popup caps its password field at this length; the input popup
		/// below uses the same limit.
		/// </summary>
		public const int MAX_PASSWORD_LENGTH = 12;
		private const int MIN_PASSWORD_LENGTH = 5;

		private AccountTransferSettingView view;
		private AccountTransferSettingModel model;

		private InputFieldPopup passwordChangePopup;
		private CommonPopup invalidPasswordPopup;

		private IDisposable apiDisposable;
		private CompositeDisposable disposables;

		public override PageType PageType { get { return PageType.AccountTransferSetting; } }

		public override IObservable<Unit> Prepare(Dictionary<string, object> data)
		{
			// The view and model survive across visits; only the first Prepare creates them.
			if (view == null) {
				view = AccountTransferSettingView.Create ();
			}
			view.SetActive (false);

			if (model == null) {
				model = new AccountTransferSettingModel ();
			}

			return base.Prepare (data);
		}

		public override void Open(Dictionary<string, object> data)
		{
			CommonHeaderPresenter.Instance.Show (CommonHeaderPresenter.ElementFlag.Back| CommonHeaderPresenter.ElementFlag.Title| CommonHeaderPresenter.ElementFlag.Stamina |CommonHeaderPresenter.ElementFlag.Gold |CommonHeaderPresenter.ElementFlag.Crystal);
			CommonHeaderPresenter.Instance.SetTitle (WordManager.GetWord ("page_title_account_transfer"));

			// Disposes subscriptions left from an earlier Open, so a second Open without Close
			// does not double the handlers.
			if (disposables != null)
				disposables.Dispose ();
			disposables = new CompositeDisposable ();

			view.SetActive (true);
			view.SetRelationId (LocalUser.Instance.AccountRelationId);

			model.CurrentPassword
				.Subscribe ( pass => 
					{
						// When no password is known yet, the prompt text is shown in its place.
						if( String.IsNullOrEmpty(pass) ){
							view.SetCurrentPassword(WordManager.GetWord("account_transfer_setting_pw_input"));
						}else{
							view.SetCurrentPassword (pass);
						}
					})
				.AddTo (disposables);

			view.OnClickChangePassword
				.Subscribe( _ => 
					{
						OpenPasswordChangePopup();
					} )
				.AddTo(disposables);

		}

		public override void Close(PageType destination)
		{
			base.Close (destination);

			if (disposables != null)
				disposables.Dispose ();

			view.SetActive (false);

		}


		private void OpenPasswordChangePopup()
		{
			if ( passwordChangePopup == null) {
				passwordChangePopup = InputFieldPopup.Create ();
			}

			// 文字入力数制限
			passwordChangePopup.SetInputField (WordManager.GetWord ("account_password_placeholder"), MAX_PASSWORD_LENGTH);

			passwordChangePopup.SetData (
					WordManager.GetWord ("account_transfer_setting_popup_title"),
					WordManager.GetWord("account_transfer_setting_popup_msg"),
					WordManager.GetWord("btn_decision"),
					WordManager.GetWord("btn_cancel"),
					(string pass)=>
					{
						string err;
						// On valid input the API call starts and this popup closes immediately,
						// before any response; on invalid input an error popup opens and this
						// popup is not closed, so the user can retry.
						if( ValidateInputPassword(pass, out err) )
						{
							// APIコール
							CallChangePasswordAPI(pass);
							PopupManager.CloseLatest();
						}
						else
						{
							OpenInvaildPasswordPopup(err);
						}
					},
					()=>
					{
						PopupManager.CloseLatest();
					}
			);
		
			PopupManager.Open (passwordChangePopup);
		}

		private void OpenInvaildPasswordPopup(string err)
		{
			if (invalidPasswordPopup == null) {
				invalidPasswordPopup = CommonPopup.Create();
			}

			invalidPasswordPopup.SetData (
				WordManager.GetWord ("title_error"),
				err,
				WordManager.GetWord ("btn_confirm"),
				()=>
				{
					PopupManager.CloseLatest();
				}
			);

			PopupManager.Open (invalidPasswordPopup);
		}

		private bool ValidateInputPassword(string pass, out string err )
		{
			// First failure wins, in this order: fewer than 5 characters, more than 12, then any
			// character that is not an ASCII letter or digit. For example, "pass word" passes both
			// length checks but fails on the space.
			if (pass.Length < MIN_PASSWORD_LENGTH) {
				err = WordManager.GetWordFormat ("account_password_err1", MIN_PASSWORD_LENGTH);
				return false;
			}
			if (pass.Length > MAX_PASSWORD_LENGTH) {
				err = WordManager.GetWordFormat ("account_password_err2", MAX_PASSWORD_LENGTH);
				return false;
			}
			if (Regex.IsMatch(pass, "[^a-zA-Z0-9]")) {
				err = WordManager.GetWord ("account_password_err3");
				return false;
			}

			err = string.Empty;
			return true;
		}

		private void CallChangePasswordAPI(string password)
		{
			// Disposes the previous request's subscription so a stale response cannot overwrite
			// the model.
			apiDisposable.DisposeSafe ();
			Loading.Instance.Show (LoadingType.Mini);

			apiDisposable = API.UserSetTransferPassword (password)
				.Subscribe (res => 
					{
						// The model is updated only after the API emits; the subscription from
						// Open then refreshes the view with this text.
						model.CurrentPassword.Value = password;
						Loading.Instance.Hide ();		
					});

		}

	}
}
