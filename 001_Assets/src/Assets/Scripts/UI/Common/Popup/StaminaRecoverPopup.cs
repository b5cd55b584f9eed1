/*
 * Offers two ways to recover stamina, crystals or an item, and exposes each choice and the base
 * close event as observables for the caller. SetData fills the stamina readout from LocalUser's
 * current stamina. When a required amount is given, it also shows the not-enough text and the
 * needed amount.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.UI
{
	using UniRx;

	/// <summary>
	/// スタミナ回復ポップアップ
	/// </summary>
	public class StaminaRecoverPopup : PopupBase
	{
		[SerializeField]
		private Text txtNotEnoughStamina;

		[SerializeField]
		private Text txtCurrentStamina;

		[SerializeField]
		private GameObject objNeedStamina;

		[SerializeField]
		private Text txtNeedStamina;


		[SerializeField]
		private ButtonEx btnUseCrystal;

		[SerializeField]
		private ButtonEx btnUseItem;

		public static StaminaRecoverPopup Create(Transform parent)
		{
			var prefab = ResourceLoader.Load<UnityEngine.Object>("Prefabs/UI/Common/Popup/StaminaRecoverPopup");
			var go = UnityEngine.Object.Instantiate(prefab) as GameObject;
			go.transform.SetParent(parent, false);
			return go.GetComponent<StaminaRecoverPopup>();
		}

		/// <summary>
		/// 回復ボタンをクリックした。
		/// </summary>
		public IObservable<Unit> OnClickUseCrystal
		{
			get {return btnUseCrystal.OnClickAsObservable();}
		}

		/// <summary>
		/// 回復アイテムをクリックしたことを通知
		/// </summary>
		public IObservable<Unit> OnClickUseItem
		{
			get {return btnUseItem.OnClickAsObservable();}
		}

		/// <summary>
		/// 閉じるボタンを押したことを通知
		/// </summary>
		public IObservable<Unit> OnClickClose
		{
			// No close button of its own is wired here. Closing is reported only through the base
			// class close event.
			get {return OnRaiseCloseEvent;}
		}

		/// <summary>
		/// A null needStamina hides the not-enough text and the needed amount and shows current
		/// stamina in black. A value shows both, with current stamina in red, for example current 3
		/// against a need of 10.
		/// </summary>
		public void SetData(int? needStamina)
		{
			var current = LocalUser.Instance.CurrentStamina.Value;
			if(needStamina.HasValue){
				txtNotEnoughStamina.gameObject.SetActive(true);
				objNeedStamina.SetActive(true);
				txtNeedStamina.text = needStamina.Value.ToString();
				txtCurrentStamina.text = current.ToString();
				txtCurrentStamina.color = Color.red;
			}
			else{
				txtNotEnoughStamina.gameObject.SetActive(false);
				objNeedStamina.SetActive(false);
				txtCurrentStamina.text = current.ToString();
				txtCurrentStamina.color = Color.black;
			}
		}
	}
}
