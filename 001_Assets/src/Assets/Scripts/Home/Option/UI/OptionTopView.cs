/*
 * Option menu view. It holds thirteen buttons and exposes each as a click observable for
 * OptionTopPage to subscribe to. Start sets localized labels on nine text fields.
 * SetFriendExclamation shows or hides a friend badge. The crystal shop, friend, possession list
 * and profile buttons get no label from this code.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.Home.Option.UI
{
	public class OptionTopView : ViewBase
	{
		[SerializeField]
		private ButtonEx btnCrystalShop = null;

		[SerializeField]
		private ButtonEx btnFriend = null;

		[SerializeField]
		private ButtonEx btnPossessionList = null;

		[SerializeField]
		private ButtonEx btnProfile = null;

		[SerializeField]
		private ButtonEx btnSettings = null;

		[SerializeField]
		private ButtonEx btnContactUs = null;

		[SerializeField]
		private ButtonEx btnHelp = null;

		[SerializeField]
		private ButtonEx btnTransfer = null;

		[SerializeField]
		private ButtonEx btnRelation = null;

		[SerializeField]
		private ButtonEx btnOsGame = null;

		[SerializeField]
		private ButtonEx btnCredit = null;

		[SerializeField]
		private ButtonEx btnTitle = null;

		[SerializeField]
		private ButtonEx btnTermsOfService = null;

		[SerializeField]
		private Text txtSettings = null;

		[SerializeField]
		private Text txtContactUs = null;

		[SerializeField]
		private Text txtHelp = null;

		[SerializeField]
		private Text txtTransfer = null;

		[SerializeField]
		private Text txtRelation = null;

		[SerializeField]
		private Text txtOsGame = null;

		[SerializeField]
		private Text txtCredit = null;

		[SerializeField]
		private Text txtTitle = null;

		[SerializeField]
		private Text txtTermsOfService = null;

		[SerializeField]
		private GameObject friendExclamation;

		public static OptionTopView Create()
		{
			string path = "Prefabs/UI/Option/OptionTopView";
			// Instantiated as a page from its prefab path; OptionTopPage creates it once and keeps
			// it.
			return UICreator.CreatePage<OptionTopView>(path);
		}

		private void Start()
		{
			// Labels are filled once, when the object first starts, not at Create.
			txtSettings.text = WordManager.GetWord("option_title_settings");
			txtContactUs.text = WordManager.GetWord("option_title_contact_us");
			txtHelp.text = WordManager.GetWord("option_title_help");
			txtTransfer.text = WordManager.GetWord("option_title_transfer");
			// The relation button's label uses the option_title_data key.
			txtRelation.text = WordManager.GetWord("option_title_data");
			txtTermsOfService.text = WordManager.GetWord("terms_of_service");

			// Chooses the label for the achievements button by platform. Android and any platform
			// other than iPhone, such as the editor, get the Android word.
			if (Application.platform == RuntimePlatform.Android)
			{
				txtOsGame.text = WordManager.GetWord("option_title_os_game_android");
			}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				txtOsGame.text = WordManager.GetWord("option_title_os_game_ios");
			}
			else
			{
				txtOsGame.text = WordManager.GetWord("option_title_os_game_android");
			}

			txtCredit.text = WordManager.GetWord("option_title_credit");
			txtTitle.text = WordManager.GetWord("btn_to_title");
		}

		/// <summary>
		/// Each read calls OnClickAsObservable on the button again; the page reads each property
		/// once when wiring its handlers.
		/// </summary>
		public IObservable<Unit> OnCrystalShop
		{
			get
			{
				return btnCrystalShop.OnClickAsObservable();
			}
		}
	
		public IObservable<Unit> OnFriend
		{
			get
			{
				return btnFriend.OnClickAsObservable();
			}
		}
	
		public IObservable<Unit> OnPossessionList
		{
			get
			{
				return btnPossessionList.OnClickAsObservable();
			}
		}
	
		public IObservable<Unit> OnProfile
		{
			get
			{
				return btnProfile.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnSettings
		{
			get
			{
				return btnSettings.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnContactUs
		{
			get
			{
				return btnContactUs.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnHelp
		{
			get
			{
				return btnHelp.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnTransfer
		{
			get
			{
				return btnTransfer.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnRelation
		{
			get
			{
				return btnRelation.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnOsGame
		{
			get
			{
				return btnOsGame.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnCredit
		{
			get
			{
				return btnCredit.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnTitle
		{
			get
			{
				return btnTitle.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnTermsOfService
		{
			get
			{
				return btnTermsOfService.OnClickAsObservable();
			}
		}

		/// <summary>
		/// OptionTopPage passes the invited-friend flag here on every Open.
		/// </summary>
		public void SetFriendExclamation(bool flag)
		{
			friendExclamation.gameObject.SetActive(flag);
		}
	}
}
