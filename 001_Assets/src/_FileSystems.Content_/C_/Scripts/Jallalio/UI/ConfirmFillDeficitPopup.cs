/*
 * Shows a single shared popup that offers to cover a gold shortfall with crystals. It lists the
 * shortfall, the crystal counts before and after, and two buttons. The public static SetData
 * localizes the texts from a FillDeficitModel and passes them to the private overload on the
 * lazily created Instance. That overload releases the previous subscriptions and wires new ones,
 * so each call replaces the earlier callbacks. Both the negative button and the base close event
 * run onCancel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Jallalio.UI {
	public class ConfirmFillDeficitPopup : PopupBase {

		/// <summary>
		/// Cached popup. Unity's overloaded == treats a destroyed object as null, so Instance
		/// builds a fresh popup once the old one has been destroyed.
		/// </summary>
		static ConfirmFillDeficitPopup instance;

		[SerializeField]
		Text txtMessage1;
		[SerializeField]
		Text txtMessage2;
		[SerializeField]
		Text txtPositive;
		[SerializeField]
		Button btnPositive;
		[SerializeField]
		Text txtNegative;
		[SerializeField]
		Button btnNegative;
		[SerializeField]
		Text txtBeforeCount;
		[SerializeField]
		Text txtAfterCount;
		[SerializeField]
		Text txtNotEnoughCount;

		CompositeDisposable disposable;

		public static ConfirmFillDeficitPopup Instance {
			get {
				if (instance == null) {
					instance = Create();
				}
				return instance;
			}
		}

		public static ConfirmFillDeficitPopup Create() {
			string name = "Prefabs/UI/Common/Popup/ConfirmFillDeficitPopup";
			return UICreator.CreatePopup<ConfirmFillDeficitPopup>(name);
		}

		public static void SetData(FillDeficitModel fillDeficit, Action onExecute, Action onCancel) {
			string gold = WordManager.GetWord("gold");
			string crystal = WordManager.GetWord("crystal");
			// The title reuses msg_fill_deficit_0 with an empty second argument. txtNotEnoughCount
			// below fills the same key with the red count and the gold suffix.
			Instance.SetData(
				fillDeficit.NotEnoughGold,
				fillDeficit.BeforeCrystal,
				fillDeficit.AfterCrystal,
				WordManager.GetWordFormat("msg_fill_deficit_0", gold, string.Empty),
				WordManager.GetWordFormat("msg_fill_deficit_1", gold),
				WordManager.GetWordFormat("msg_fill_deficit_2", crystal),
				fillDeficit.GoldSuffix,
				WordManager.GetWordFormat("msg_fill_deficit_3", fillDeficit.NeedCrystal, fillDeficit.CrystalSuffix),
				Constants.BUTTON_CANCEL,
				onExecute,
				onCancel);
		}

		void SetData(
			int notEnoughGold,
			int beforeCrystal,
			int afterCrystal,
			string title,
			string message1,
			string message2,
			string goldSuffix,
			string positive,
			string negative,
			Action onPositive,
			Action onNegative) {
			// Disposing first keeps a repeated SetData from stacking a second click handler on the
			// same buttons.
			Dispose();
			disposable = new CompositeDisposable();

			txtNotEnoughCount.text = WordManager.GetWordFormat("msg_fill_deficit_0", notEnoughGold.ToRed(), goldSuffix);
			txtBeforeCount.text = string.Format("{0}", beforeCrystal);
			txtAfterCount.text = string.Format("{0}", afterCrystal);
			txtTitle.text = title;
			txtMessage1.text = message1;
			txtMessage2.text = message2;
			txtPositive.text = positive;
			btnPositive.OnClickAsObservable().Subscribe(_ => {
				onPositive();
			}).AddTo(disposable);
			txtNegative.text = negative;
			// Merging means both the cancel button and each close event raised by the base class
			// call onNegative.
			Observable.Merge(btnNegative.OnClickAsObservable(), OnRaiseCloseEvent).Subscribe(_ => {
				onNegative();
			}).AddTo(disposable);
		}

		public void Dispose() {
			if (disposable == null) {
				return;
			}
			disposable.Dispose();
		}

		protected override void OnDestroy() {
			Dispose();
			base.OnDestroy();
		}
	}
}
