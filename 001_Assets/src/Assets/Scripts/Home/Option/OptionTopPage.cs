/*
 * Option menu page. On Open it shows the common header with back, title and currency elements and
 * creates the view on first use. The first call also wires each button's click stream to a
 * handler; each call refreshes the friend badge and shows the view. Most handlers switch pages
 * through HomePresenter. Others open the crystal shop, the support page, popups or the achievement
 * list, or reset to the first scene. All subscriptions go into one CompositeDisposable that
 * Dispose releases.
 */
using System.Collections.Generic;
using Jallalio.Gamecenter;
using Jallalio.Home.Option.UI;
using Jallalio.ItemPurchase;
using Jallalio.Tutorial.UI;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using PopupManager = Jallalio.UI.PopupManager;

namespace Jallalio.Home.Option
{
	public class OptionTopPage : PageBase
	{
		public override PageType PageType
		{
			get
			{
				return PageType.Option;
			}
		}

		private OptionTopView view = null;
		private TermsOfServicePopup termsOfServicePopup = null;
		private CreditPopup creditPopup = null;

		public override void Open(Dictionary<string, object> data)
		{
			// Header elements are combined as bit flags.
			CommonHeaderPresenter.Instance.Show(
				CommonHeaderPresenter.ElementFlag.Back
				| CommonHeaderPresenter.ElementFlag.Title
				| CommonHeaderPresenter.ElementFlag.Stamina
				| CommonHeaderPresenter.ElementFlag.Gold
				| CommonHeaderPresenter.ElementFlag.Crystal
			);
			CommonHeaderPresenter.Instance.SetTitle(WordManager.GetWord("page_title_option"));

			UpdateView();

			view.Show();
		}

		public override void Close(PageType destination)
		{
			view.Hide();
		}

		private void UpdateView()
		{
			// The view and its subscriptions are created only on the first Open; later Opens reuse
			// them, so handlers are not wired twice.
			if (view == null)
			{
				view = OptionTopView.Create();
				InitializeView();
			}

			// Reads the current value of the invited-friend flag once per Open; the badge does not
			// follow later changes.
			view.SetFriendExclamation(LocalUser.Instance.ExistsFriendInvited.Value);
		}

		/// <summary>
		/// Holds every subscription made by this page, including each one added by ToOsGame.
		/// </summary>
		private CompositeDisposable disposable = new CompositeDisposable();

		private void InitializeView()
		{
			view.OnCrystalShop.Subscribe(_ =>
			{
				ToCrystalShop();
			})
			.AddTo(disposable);
			
			view.OnFriend.Subscribe(_ =>
			{
				ToFriend();
			})
			.AddTo(disposable);
			
			view.OnPossessionList.Subscribe(_ =>
			{
				ToPossessionList();
			})
			.AddTo(disposable);
			
			view.OnProfile.Subscribe(_ =>
			{
				ToProfile();
			})
			.AddTo(disposable);

			view.OnSettings.Subscribe(_ =>
			{
				ToSettings();
			})
			.AddTo(disposable);

			view.OnContactUs.Subscribe(_ =>
			{
				ToContactUs();
			})
			.AddTo(disposable);

			view.OnHelp.Subscribe(_ =>
			{
				ToHelp();
			})
			.AddTo(disposable);

			view.OnTransfer.Subscribe(_ =>
			{
				ToTransfer();
			})
			.AddTo(disposable);

			view.OnRelation.Subscribe(_ =>
			{
				ToRelation();
			})
			.AddTo(disposable);

			view.OnOsGame.Subscribe(_ =>
			{
				ToOsGame();
			})
			.AddTo(disposable);

			view.OnCredit.Subscribe(_ =>
			{
				ToCredit();
			})
			.AddTo(disposable);

			view.OnTitle.Subscribe(_ =>
			{
				ToTitle();
			})
			.AddTo(disposable);

			view.OnTermsOfService.Subscribe(_ =>
			{
				ToTermsOfService();
			})
			.AddTo(disposable);

			// Both popups are created once and reused on every open; the terms popup is placed
			// under the popup parent, and its close button closes the latest popup.
			if (this.termsOfServicePopup == null)
			{
				this.termsOfServicePopup = TermsOfServicePopup.Create(CanvasManager.Instance.PopupParent);
			}
			this.termsOfServicePopup.OnClickClose.Subscribe(_ =>
			{
				PopupManager.CloseLatest();
			})
			.AddTo(disposable);

			if (this.creditPopup == null)
			{
				this.creditPopup = CreditPopup.Create();
			}
		}

		private void ToCrystalShop()
		{
			ItemPurchaseManager.Open();
		}

		private void ToFriend()
		{
			// Every page switch here passes no data and the same three flags: true, false, false.
			HomePresenter.Instance.ChangePage(PageType.FriendList, null, true, false, false);
		}

		private void ToPossessionList()
		{
			HomePresenter.Instance.ChangePage(PageType.PossessionList, null, true, false, false);
		}

		private void ToProfile()
		{
			HomePresenter.Instance.ChangePage(PageType.MyProfile, null, true, false, false);
		}

		private void ToSettings()
		{
			HomePresenter.Instance.ChangePage(PageType.Setting, null, true, false, false);
		}

		private void ToContactUs()
		{
			ContactUs.OpenSupportPage();
		}

		private void ToHelp()
		{
			HomePresenter.Instance.ChangePage(PageType.Help, null, true, false, false);
		}

		private void ToTransfer()
		{
			HomePresenter.Instance.ChangePage(PageType.AccountTransferSetting, null, true, false, false);
		}

		private void ToRelation()
		{
			HomePresenter.Instance.ChangePage(PageType.AccountRelationSetting, null, true, false, false);
		}

		private void ToOsGame()
		{
			// The mini loading indicator stays up while achievements are restored. Finally hides
			// it whether the restore completes or fails. Take(1) ends the stream after the first
			// result, so the achievement screen opens at most once per tap and only on success.
			Loading.Instance.Show(LoadingType.Mini);

			GamecenterHelper.Instance.RestoreAchievements()
				.Take(1)
				.Finally(() =>
				{
					Loading.Instance.Hide();
				})
				.Subscribe(_ =>
				{
					GamecenterHelper.Instance.ShowAchivements();	
				})
				.AddTo(disposable);
		}

		private void ToCredit()
		{
			// The credit popup created in InitializeView is reused on each open.
			PopupManager.Open(this.creditPopup);
		}

		private void ToTitle()
		{
			LevelManager.Instance.ResetToFirstScene();
		}

		private void ToTermsOfService()
		{
			PopupManager.Open(this.termsOfServicePopup);
		}

		public void Dispose()
		{
			// Close only hides the view; the subscriptions are released only here.
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
