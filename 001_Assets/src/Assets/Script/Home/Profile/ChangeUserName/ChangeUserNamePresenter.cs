/*
 * Runs the user-name flow for both the profile screen and the tutorial. The name-entry popup hands
 * its input to validation, which shows an error popup or a confirm popup. Only the confirm popup's
 * decision button subscribes to the request stream. The server's user then updates LocalUser and a
 * result popup opens, whose OK runs onComplete and closes the stacked popups. The tutorial variant
 * adds a mini loading indicator and offers no cancel button on the entry popup. All popups are
 * created on first access and reused across both flows.
 */
using System;
using UnityEngine;
using UniRx;
using Jallalio.UI;
using Jallalio.Networking;

namespace Jallalio.Home.Profile
{
	public class ChangeUserNamePresenter : IDisposable
	{
		/// <summary>
		/// Each popup below is built once and then kept, so every later open refills it through
		/// SetData before PopupManager shows it again.
		/// </summary>
		ChangeNamePopup _changeNamePopupForProfile;
		ChangeNamePopup ChangeNamePopupForProfile
		{
			get
			{
				if (_changeNamePopupForProfile == null)
				{
					_changeNamePopupForProfile = ChangeNamePopup.CreateForProfile();
				}

				return _changeNamePopupForProfile;
			}
		}

		ChangeNamePopup _changeNamePopupForTutorial;
		ChangeNamePopup ChangeNamePopupForTutorial
		{
			get
			{
				if (_changeNamePopupForTutorial == null)
				{
					_changeNamePopupForTutorial = ChangeNamePopup.CreateForTutorial();
				}

				return _changeNamePopupForTutorial;
			}
		}

		CommonPopup _confirmPopup;
		private CommonPopup ConfirmPopup
		{
			get
			{
				if (_confirmPopup == null)
				{
					_confirmPopup = CommonPopup.Create();
				}

				return _confirmPopup;
			}
		}

		CommonPopup _submitPopuup;
		private CommonPopup SubmitPopuup
		{
			get
			{
				if (_submitPopuup == null)
				{
					_submitPopuup = CommonPopup.Create();
				}

				return _submitPopuup;
			}
		}

		CommonPopup _errorMessagePopup;
		private CommonPopup ErrorMessagePopup
		{
			get
			{
				if (_errorMessagePopup == null)
				{
					_errorMessagePopup = CommonPopup.Create();
				}

				return _errorMessagePopup;
			}
		}

		Action onComplete;
		IDisposable apiDisposable;

		/// <summary>
		/// onComplete lives in one field shared with the tutorial flow, so whichever Open ran last
		/// decides what the final OK button calls.
		/// </summary>
		public void OpenForProfile(Action onComplete = null)
		{
			this.onComplete = onComplete;

			ChangeNamePopupForProfile.SetDataForProfile(
				WordManager.GetWord("profile_change_name_title1"),
				WordManager.GetWord("profile_change_name_pop1_msg1"),
				true,
				WordManager.GetWord("btn_confirm"),
				WordManager.GetWord("btn_cancel"),
				(inputName) => {
					// An empty result means the name passed; any other value is the message shown
					// instead, and the flow stops there.
					var errorMessage = ValidateCheckInputText(inputName);

					if (errorMessage != string.Empty)
					{
						OpenErrorMessagePopup(errorMessage);
						return;
					}

					// Observable.Create keeps the request cold: nothing is sent until the confirm
					// popup's decision button subscribes to this stream.
					var apiStream = Observable.Create<Unit>(
					observer =>
					{
						return API.UserChangeName(inputName).Subscribe(res => {
							// The returned user replaces the local one before the stream signals,
							// so the result popup only opens once local data is current.
							LocalUser.Instance.Update(res.Response.TUser);

							observer.OnNext(Unit.Default);
							observer.OnCompleted();
						});
					});

					OpenConfirmPopup(inputName, WordManager.GetWord("profile_change_name_confirm_1"), apiStream);
				},
				() => {
					PopupManager.CloseLatest();
				});

			PopupManager.Open(ChangeNamePopupForProfile);
		}

		public void OpenForTutorial(Action onComplete)
		{
			this.onComplete = onComplete;

			ChangeNamePopupForTutorial.SetDataForTutorial(
				WordManager.GetWord("profile_change_name_title2"),
				WordManager.GetWord("profile_change_name_pop1_msg2"),
				true,
				WordManager.GetWord("btn_confirm"),
				(inputName) => {
					var errorMessage = ValidateCheckInputText(inputName);

					if (errorMessage != string.Empty)
					{
						OpenErrorMessagePopup(errorMessage);
						return;
					}

					var apiStream = Observable.Create<Unit>(
					observer =>
					{
						// Loading appears inside the subscribe function, so it shows only when the
						// request really starts, and it is hidden in the success callback.
						Loading.Instance.Show(LoadingType.Mini);

						return API.TutorialRegisterName(inputName).Subscribe(res => {
							Loading.Instance.Hide();

							LocalUser.Instance.Update(res.Response.TUser);

							observer.OnNext(Unit.Default);
							observer.OnCompleted();
						});
					});

					OpenConfirmPopup(inputName, WordManager.GetWord("profile_change_name_confirm_2"), apiStream);
				});

			PopupManager.Open(ChangeNamePopupForTutorial);
		}

		void OpenConfirmPopup(string inputName, string baseMessage, IObservable<Unit> apiStream)
		{
			// Disposing the held subscription before a new confirm popup means a request from an
			// earlier confirm no longer leads to OpenSubmitPopup.
			apiDisposable.DisposeSafe();

			// baseMessage is a format string with {0} for the name; for example "Use {0}?" with
			// input "abc" gives "Use abc?".
			var message = string.Format(baseMessage, inputName);

			ConfirmPopup.SetData(
				WordManager.GetWord("btn_confirm"),
				message,
				WordManager.GetWord("btn_decision"),
				WordManager.GetWord("profile_change_name_cancel"),
				() => {
						// Subscribing here sends the request; its signal opens the result popup on
						// top of the still-open confirm popup.
						apiDisposable = apiStream.Subscribe(_ => {
						OpenSubmitPopup();
					});
				},
				() => {
					PopupManager.CloseLatest();
				});

			PopupManager.Open(ConfirmPopup);
		}

		void OpenSubmitPopup()
		{
			var message = WordManager.GetWord("profile_change_name_result");

			SubmitPopuup.SetData(
				WordManager.GetWord("btn_confirm"),
				message,
				WordManager.GetWord("btn_decision"),
				() => {
					if (onComplete != null)
					{
						onComplete();
					}

					// The three closes remove, top down, the result popup, the confirm popup and
					// the name-entry popup; onComplete has already run by then.
					PopupManager.CloseLatest();
					PopupManager.CloseLatest();
					PopupManager.CloseLatest();
				});

			PopupManager.Open(SubmitPopuup);
		}

		/// <summary>
		/// ユーザー名に入力された文字列が不正でないかチェックを行う。
		/// </summary>
		/// <param name="inputStr">ユーザー名として入力された文字列</param>
		/// <param name="noCharacterCheck">未入力チェックを行うかどうか</param>
		/// <returns>空白の時は正規の名前です。それ以外はエラーメッセージです</returns>
		string ValidateCheckInputText(string inputStr, bool noCharacterCheck = true)
		{
			string message = string.Empty;
			// When both checks fail, the NG-word message wins because it is assigned last; passing
			// noCharacterCheck as false skips only the empty-input check.
			if (noCharacterCheck && InputWordValidator.NoCharacter(inputStr))
			{
				message = WordManager.GetWord("msg_no_input");
			}

			if (InputWordValidator.NGWordContains(inputStr))
			{
				message = WordManager.GetWord("msg_contains_ng_word");
			}

			return message;
		}

		void OpenErrorMessagePopup(string error)
		{
			ErrorMessagePopup.SetData(
				WordManager.GetWord("btn_confirm"),
				error,
				WordManager.GetWord("btn_confirm"),
				() => {
						PopupManager.CloseLatest();
				});

			PopupManager.Open(ErrorMessagePopup);
		}

		public void Dispose()
		{

		}
	}
}
