/*
 * Shows the relation id and the current password on the transfer setting page and exposes clicks
 * on the change password button. SetActive switches the serialized root object, not the GameObject
 * this component sits on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.UI;

namespace Jallalio.UserAccount.UI
{
	public class AccountTransferSettingView : MonoBehaviour 
	{
		[SerializeField] private GameObject root;

		[SerializeField]
		private Text txtRelationId;
		[SerializeField]
		private Text txtCurrentPassword;

		[SerializeField, Header("ボタン")]
		private ButtonEx btnChangePassword;

		public static AccountTransferSettingView Create()
		{
			string path = "Prefabs/UI/UserAccount/AccountTransferSettingUI";
			return UICreator.CreatePage<AccountTransferSettingView>(path);
		}


		/// <summary>
		/// Each subscriber must dispose its own subscription; the page does this on Close.
		/// </summary>
		public IObservable<Unit> OnClickChangePassword { get{ return btnChangePassword.OnClickAsObservable(); } }

		public void SetActive(bool active)
		{
			root.SetActive (active);
		}

		public void SetRelationId(string relationId)
		{
			txtRelationId.text = relationId;
		}

		public void SetCurrentPassword(string pass)
		{
			txtCurrentPassword.text = pass;
		}

	}
}
