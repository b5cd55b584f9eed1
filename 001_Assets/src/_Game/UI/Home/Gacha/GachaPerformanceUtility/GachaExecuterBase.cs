/*
 * Supports running a gacha by lazily creating three reusable common popups, reporting how much of
 * a currency or item the local user holds, and running the flow for topping up missing crystals.
 * OpenFillDeficitPopup reads the needed amount from a normal or step-up detail and opens a
 * confirmation. Confirming checks the user's total crystals and, when they are enough, calls
 * Execute with isExchange true. Execute is empty here, and Dispose destroys whichever popups were
 * created.
 */
using Jallalio.UI;
using Jallalio.Home.Gacha.Model;
using System;

namespace Jallalio.Home.Gacha
{
	public class GachaExecuterBase : IDisposable
	{
		private CommonPopup confirmPopup = null;
		private CommonPopup gachaDetailPopup = null;
		private CommonPopup canNotExecutePopup = null;

		protected CommonPopup ConfirmPopup {
			get {
				if (confirmPopup == null) {
					confirmPopup = CommonPopup.Create ();
				}
				return confirmPopup;
			}
		}

		protected CommonPopup GachaDetailPopup {
			get {
				if (gachaDetailPopup == null) {
					gachaDetailPopup = CommonPopup.Create ();
				}
				return gachaDetailPopup;
			}
		}

		protected CommonPopup CanNotExecutePopup {
			get {
				if (canNotExecutePopup == null) {
					canNotExecutePopup = CommonPopup.Create ();
				}
				return canNotExecutePopup;
			}
		}

		protected int HasResourceCount (ResourcePair resourcePair)
		{
			// Crystal ids 2, 1 and 3 read the user's free, paid and total crystals; any other
			// crystal id throws.
			switch (resourcePair.resource_type) {
			case ResourceType.Crystal:
				// 0:有償無償、1:有償、2:無償、3:合計
				if (resourcePair.resource_id == 2) {
					return LocalUser.Instance.CrystalFree.Value;
				} else if (resourcePair.resource_id == 1) {
					return LocalUser.Instance.CrystalPay.Value;
				} else if (resourcePair.resource_id == 3) {
					return LocalUser.Instance.CrystalTotal.Value;
				} else {
					throw new NotImplementedException ();
				}

			case ResourceType.Gold:
				return LocalUser.Instance.Gold.Value;

			case ResourceType.Item:
				// Items are counted by their resource_id.
				return LocalUser.Instance.PossessionItemAmount (resourcePair.resource_id);

			default:
				// Resource types other than crystal, gold and item throw.
				throw new NotImplementedException ("指定されたリソースタイプを消費してガチャを引くことは想定されていません " + resourcePair.resource_type.ToString ());
			}
		}

		protected bool IsEnoughResource (ResourcePair resourcePair)
		{
			// For example, an amount of 300 against 250 held gives false; a count exactly equal to
			// the amount is enough.
			return HasResourceCount (resourcePair) >= resourcePair.amount;
		}

		public virtual void Dispose ()
		{
			// Each field is reset to null, so a getter used after Dispose creates a new popup.
			if (confirmPopup != null) {
				UnityEngine.Object.Destroy (confirmPopup.gameObject);
				confirmPopup = null;
			}

			if (gachaDetailPopup != null) {
				UnityEngine.Object.Destroy (gachaDetailPopup.gameObject);
				gachaDetailPopup = null;
			}

			if (canNotExecutePopup != null) {
				UnityEngine.Object.Destroy (canNotExecutePopup.gameObject);
				canNotExecutePopup = null;
			}
		}

		/// <summary>
		/// 足りないクリスタルを補う確認ポップアップを開く
		/// </summary>
		protected void OpenFillDeficitPopup (IGachaModel gacha, IGachaDetailModel detail)
		{
			// Stays 0 when the detail is neither a normal nor a step-up model.
			var needCrystal = 0;
			if (detail is NormalGachaDetailModel) {
				needCrystal = (detail as NormalGachaDetailModel).NeedResource.amount;
			} else if (detail is StepupGachaDetailModel) {
				needCrystal = (detail as StepupGachaDetailModel).NeedResource.amount;
			}

			var fillDeficit = new FillDeficitModel (needCrystal);
			ConfirmFillDeficitPopup.SetData (fillDeficit, () => {
				JudgeExchangeCrystal (gacha, detail, fillDeficit);
			}, PopupManager.CloseLatest);

			PopupManager.Open (ConfirmFillDeficitPopup.Instance);
		}

		private void JudgeExchangeCrystal (IGachaModel gacha, IGachaDetailModel detail, FillDeficitModel fillDeficit)
		{
			// クリスタルが足りるか
			JudgeCondition.JudgeHaveResource (new ResourcePair (ResourceType.Crystal, 3, fillDeficit.NeedCrystal, 0), () => {
				// Runs when the user holds enough total crystals (resource id 3) for the needed
				// amount; Execute is called before the top popup is closed.
				Execute (gacha, detail, true);
				PopupManager.CloseLatest ();
			}, PopupManager.CloseLatest);
		}

		/// <summary>
		/// Empty in this class, so the exchange flow has no effect here.
		/// </summary>
		protected virtual void Execute (IGachaModel gacha, IGachaDetailModel detail, bool isExchange)
		{
		}
	}
}
