/*
 * Confirms a unit level-up. SetData writes the confirm title and a message naming the unit, then
 * wires the positive button and the merged negative-or-close events. SetDataCurrency fills one
 * icon slot per material id and passes the gold before, after and spent to ConfirmConsumeUI. The
 * popup destroys its own GameObject once closing finishes, and OnDestroy then releases the
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI; 
using UniRx;
using Jallalio.Master;
using Jallalio.Model;
using Jallalio.UI.Parts;

namespace Jallalio.UI {
	public class ConfirmLvupPopup : PopupBase {
		[SerializeField]
		RectTransform[] iconParents;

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
		ConfirmConsumeUI confirmConsumeUI;

		CompositeDisposable disposable = null;

		public static ConfirmLvupPopup Create() {
			string name = "Prefabs/UI/Common/ConfirmLvupPopup";
			return UICreator.CreatePopup<ConfirmLvupPopup>(name);
		}

		public void SetData(int unit_id, string positive, string negative, Action onPositive, Action onNegative) {
			Dispose();
            disposable = new CompositeDisposable();

			txtTitle.text = Constants.BUTTON_CONFIRM;
			// The unit's name with nickname is coloured with ToDarkPink and framed by line breaks
			// before it goes into the unit_msg_unit_lvup format.
			txtMessage.text = WordManager.GetWordFormat("unit_msg_unit_lvup", "\n" + Jallalio.Master.Unit.Get(unit_id).NameWithNickname.ToDarkPink() + "\n");
			txtPositive.text = positive;
			btnPositive.OnClickAsObservable().Subscribe(_ => {
				onPositive();
			}).AddTo(disposable);
			txtNegative.text = negative;
			Observable.Merge(btnNegative.OnClickAsObservable(), OnRaiseCloseEvent).Subscribe(_ => {
				onNegative();
			}).AddTo(disposable);
		}

		public void SetDataCurrency(IEnumerable<int> materialIds, int possessionGold, int useGold, int unitStyle) {
			// All slots are hidden first so slots left from an earlier call stay off. materialIds
			// must hold no more ids than iconParents has entries, since each id takes the next
			// slot by index.
			iconParents.ForEach(parent => parent.gameObject.SetActive(false));
			int count = 0;
			materialIds.ForEach(id => {
				var parent = iconParents[count];
				parent.gameObject.SetActive(true);
				var icon = ItemIcon.Create(parent);
				icon.SetDataWithStyle(id, unitStyle);
				var rect = icon.GetComponent<RectTransform>();
				rect.FixParent();
				count++;
			});

			// Example: possessionGold 1000 and useGold 300 show 1000 before, 700 after and 300
			// consumed. The after value goes negative when useGold exceeds possessionGold.
			SetCofirmConsume(possessionGold, possessionGold - useGold, useGold);
		}

		void SetCofirmConsume (int before, int after, int consume) {
			confirmConsumeUI.SetDataForGold (before, after, consume);
		}

		protected override void OnCloseComplete() {
			base.OnCloseComplete();
			// Destroying here makes each instance single-use, so a new one must come from Create.
			Destroy(gameObject);
		}

		public void Dispose() {
			if (disposable != null) {
				disposable.Dispose();
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			Dispose();
		}
	}
}
