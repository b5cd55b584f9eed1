/*
 * Asks the user to confirm spending crystals on stamina recovery. The caller passes the normal and
 * current crystal costs through SetData, and OnOpen reads them to choose between a sale message
 * and a normal message and to preview the crystal and stamina totals. The outcome reaches the
 * caller through observables: onClickOK for the OK button, and OnClickCancel for either the cancel
 * button or the base class close event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using UniRx;

	/// <summary>
	/// スタミナ回復時、クリスタル使用確認ポップアップ
	/// </summary>
	public class StaminaRecoverCrystalUsePopup : PopupBase
	{
		[SerializeField]
		private Text txtMsgNormal;

		[SerializeField]
		private GameObject goSaleMsg;

		[SerializeField]
		private Text txtBeforeSaleCrystalCount;

		[SerializeField]
		private Text txtAfterSaleCrystalCount;

		[SerializeField]
		private Text txtBeforeCrystal;

		[SerializeField]
		private Text txtAfterCrystal;

		[SerializeField]
		private Text txtBeforeStamina;

		[SerializeField]
		private Text txtAfterStamina;

		[SerializeField]
		private ButtonEx btnCancel;

		[SerializeField]
		private ButtonEx btnOK;

		/// <summary>
		/// Both costs stay zero until SetData runs. The sale layout appears only when the normal
		/// cost is strictly greater than the current cost.
		/// </summary>
		private int needCrystalNormal;
		private int needCrystalCurrent;

		public static StaminaRecoverCrystalUsePopup Create(Transform parent)
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/StaminaRecoverCrystalUsePopup");
			var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.transform.SetParent(parent, false);
			return go.GetComponent<StaminaRecoverCrystalUsePopup>();
		}

		public IObservable<Unit> onClickOK {
			get{
				return btnOK.OnClickAsObservable();
			}
		}

		public IObservable<Unit> OnClickCancel
		{
			get {return Observable.Merge(btnCancel.OnClickAsObservable(), OnRaiseCloseEvent);}
		}

		protected override void OnOpen()
		{
			base.OnOpen();
			// For example, normal 10 and current 5 gives the sale layout with "10" and "5". Equal
			// costs of 10 give the normal message instead.
			var needCrystalSale = needCrystalNormal > needCrystalCurrent;

			// ----------------------------
			// メッセージ部分
			txtMsgNormal.gameObject.SetActive(!needCrystalSale);
			goSaleMsg.SetActive(needCrystalSale);

			// セール用
			if(needCrystalSale){
				txtBeforeSaleCrystalCount.text = needCrystalNormal.ToString();
				txtAfterSaleCrystalCount.text = needCrystalCurrent.ToString();
			}
			else{
				txtMsgNormal.text = string.Format(WordManager.GetWord("stamina_recover_msg1"), needCrystalCurrent);
			}

			// ----------------------------
			// 必要クリスタル表示
			var currentCrystal = LocalUser.Instance.CrystalTotal.Value;
			txtBeforeCrystal.text = currentCrystal.FormatGold();
			// The preview subtracts the current (possibly discounted) cost from the total, for
			// example 100 - 5 = 95. Nothing here clamps the result at zero.
			txtAfterCrystal.text = (currentCrystal - needCrystalCurrent).FormatGold();

			// ----------------------------
			// 回復スタミナ表示
			var current = LocalUser.Instance.CurrentStamina.Value;
			// The preview adds a full MaxStamina to current stamina with no cap, for example 30 +
			// 100 = 130. The after value is wrapped in a rich-text color tag.
			var after = current + LocalUser.Instance.MaxStamina.Value;
			txtBeforeStamina.text = current.FormatGold();
			txtAfterStamina.text = string.Format("<color=#009664>{0}</color>", after.FormatGold());

		}

		/// <summary>
		/// Only stores the two costs and updates no text. OnOpen reads them when it runs.
		/// </summary>
		public void SetData(int needCrystalNormal, int needCrystalCurrent)
		{
			this.needCrystalNormal = needCrystalNormal;
			this.needCrystalCurrent = needCrystalCurrent;
		}
	}
}
