/*
 * Level-up popup that shows the before and after level and stamina passed to SetData, printed as
 * plain numbers. Its single button's clicks are exposed through OnClick.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using UniRx;

	public class UserLvupPopup : PopupBase
	{
		[SerializeField]
		private Text txtBeforeLv;
		[SerializeField]
		private Text txtAfterLv;
		[SerializeField]
		private Text txtBeforeStamina;
		[SerializeField]
		private Text txtAfterStamina;

		[SerializeField]
		private Button btn;

		public static UserLvupPopup Create()
		{
			var path = "Prefabs/UI/Common/Popup/UserLvupPopup";
			return UICreator.CreatePopup<UserLvupPopup>(path);
		}

		/// <summary>
		/// Only the button is observed here; the base class close event is not merged in.
		/// </summary>
		public IObservable<UniRx.Unit> OnClick{
			get{ return btn.OnClickAsObservable(); }
		}

		public void SetData(int beforeLv, int afterLv, int beforeStamina, int afterStamina)
		{
			txtBeforeLv.text = string.Format("{0}", beforeLv);
			txtAfterLv.text = string.Format("{0}", afterLv);
			txtBeforeStamina.text = string.Format("{0}", beforeStamina);
			txtAfterStamina.text = string.Format("{0}", afterStamina);
		}
	}
}
