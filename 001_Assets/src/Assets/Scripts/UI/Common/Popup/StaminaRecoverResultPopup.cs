/*
 * Shows the stamina before and after a completed recovery, using numbers the caller passes to
 * SetData. OnClickClose fires for either the close button or the base class close event, so one
 * subscription covers both.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using UniRx;

	/// <summary>
	/// スタミナ回復できた場合に出すポップアップ
	/// </summary>
	public class StaminaRecoverResultPopup : PopupBase
	{
		[SerializeField]
		private Text txtBeforeStamina;

		[SerializeField]
		private Text txtAfterStamina;

		[SerializeField]
		private ButtonEx btnClose;

		public static StaminaRecoverResultPopup Create(Transform parent)
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/StaminaRecoverResultPopup");
			var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.transform.SetParent(parent, false);
			return go.GetComponent<StaminaRecoverResultPopup>();
		}

		public IObservable<Unit> OnClickClose
		{
			get {return Observable.Merge(btnClose.OnClickAsObservable(), OnRaiseCloseEvent);}
		}

		/// <summary>
		/// The values are shown exactly as passed. Nothing is read from LocalUser here.
		/// </summary>
		public void SetData(int beforeStamina, int afterStamina)
		{
			txtBeforeStamina.text = beforeStamina.ToString();
			txtAfterStamina.text = afterStamina.ToString();
		}
	}
}
