/*
 * Asks the player to confirm releasing a board square, showing a message, the square's image and
 * the material it costs. SetData wires the buttons and replaces any earlier subscriptions.
 * UpdateView can be called on its own to refresh the message, square type and material row. Both
 * the negative button and the base close event lead to onNegative.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jallalio.Model;
using Jallalio.Master;
using Jallalio.Home;
using Jallalio.Home.Board.UI;

namespace Jallalio.UI {
	public class ConfirmReleaseBoardPopup : PopupBase {

		[SerializeField]
		Text txtMessage;
		[SerializeField]
		Text txtPositive;
		[SerializeField]
		Button btnPositive;
		[SerializeField]
		Text txtNegative;
		[SerializeField]
		Button btnNegative;

		[SerializeField]
		BoardSquareImage image;

		[SerializeField]
		BoardMaterialContentUI materialContent;

		CompositeDisposable disposable;

		public static ConfirmReleaseBoardPopup Create() {
			string name = "Prefabs/UI/Common/ConfirmReleaseBoardPopup";
			return UICreator.CreatePopup<ConfirmReleaseBoardPopup>(name);
		}

		public void SetData(
			string message, 
			string positive, 
			string negative, 
			Action onPositive, 
			Action onNegative) {
			Dispose();
			disposable = new CompositeDisposable();

			txtMessage.text = message;
			txtPositive.text = positive;
			btnPositive.OnClickAsObservable().Subscribe(_ => {
				onPositive();
			}).AddTo(disposable);
			txtNegative.text = negative;
			Observable.Merge(btnNegative.OnClickAsObservable(), OnRaiseCloseEvent).Subscribe(_ => {
				onNegative();
			}).AddTo(disposable);
		}

		public void UpdateView (string message, int square_type, int userAmount, BoardSquareMaterial mat) {
			txtMessage.text = message;
			image.type.Value = square_type;
			// userAmount only matters for the gold case; for items, SetMaterial looks up the owned
			// count itself.
			SetMaterial (mat.box_id, mat.resource_type, mat.resource_id, mat.amount, userAmount);
		}

		void SetMaterial (int box_id, int resource_type, int resource_id, int amount, int userAmount) {
			// resource_type 4 goes to SetGold with the caller's userAmount. Type 1 shows an item
			// whose owned amount comes from LocalUser, or 0 when the user has none. Any other type
			// leaves materialContent as it was.
			if (resource_type == 4) {
				materialContent.SetGold (box_id, amount, userAmount);

			} else if (resource_type == 1) {
				int userAmont = 0;
				var item = LocalUser.Instance.FindItem (resource_id);
				userAmont = item == null ? 0 : item.amount;
				materialContent.SetView (box_id, resource_id, amount, userAmont);

			}
		}

		public void Dispose() {
			if (disposable == null) {
				return;
			}
			disposable.Dispose();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			Dispose();
		}
	}
}
