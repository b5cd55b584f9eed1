/*
 * Confirmation popup for selling weapons. Create loads the prefab and sets its title. SetView
 * fills in the message, the before and after amounts, and the gold texts, then shows one icon per
 * weapon id. Icons are kept in a pool that grows on demand and is reused across calls; icons left
 * over from a larger earlier call are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jallalio.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jallalio.Home.WeaponList.Sell
{
	public class WeaponSellPopup : PopupBase
	{
		[SerializeField] private Text txtMessage1;
		[SerializeField] private Text txtMessage2;
		[SerializeField] private Text txtBeforeAmount;
		[SerializeField] private Text txtAfterAmount;
		[SerializeField] private Text txtBeforeGold;
		[SerializeField] private Text txtAfterGold;

		[SerializeField] private ButtonEx btnYes;
		[SerializeField] private ButtonEx btnNo;

		[SerializeField] private Transform iconParent;

		private List<WeaponIcon> weaponIcons = new List<WeaponIcon>();

		public static WeaponSellPopup Create()
		{
			var path = "Prefabs/UI/Common/WeaponSell/WeaponSellPopup";
			var popup = UICreator.CreatePopup<WeaponSellPopup>(path);
			popup.SetTitle(WordManager.GetWord("popup_title_weapon_sell"));

			return popup;
		}

		public IObservable<Unit> OnClickYes { get { return btnYes.OnClickAsObservable(); } }
		public IObservable<Unit> OnClickNo { get { return btnNo.OnClickAsObservable(); } }
		/// <summary>
		/// Closing goes through the base popup's close event rather than through a dedicated
		/// button.
		/// </summary>
		public IObservable<Unit> OnClickClose { get { return this.OnRaiseCloseEvent; } }

		public void SetView(IEnumerable<int> weaponIds, int beforeAmount, int afterAmount, int beforeGold, int afterGold)
		{
			// weaponIds is enumerated twice, here and in the loop below, so it must be a sequence
			// that can be enumerated more than once.
			var num = weaponIds.Count().ToString().ToWaterMelon();
			txtMessage1.text = string.Format(WordManager.GetWord("msg_weapon_sell_1"), num);
			txtMessage2.text        = WordManager.GetWord("msg_weapon_sell_2");
			txtBeforeAmount.text    = beforeAmount.FormatGold();
			txtAfterAmount.text     = afterAmount.FormatGold();
			this.txtBeforeGold.text = beforeGold.FormatGold();
			this.txtAfterGold.text  = afterGold.FormatGold();

			// Hiding every pooled icon first means only the ones reused below become visible. For
			// example, if the previous call showed 5 icons and this one shows 3, icons 3 and 4
			// stay hidden.
			this.weaponIcons.ForEach(icon => { icon.gameObject.SetActive(false); });

			weaponIds.ForEachWithIncr((i, id) =>
			{
				var icon = this.GetOrCreate(i);
				icon.SetDataPlane(id);
				icon.gameObject.SetActive(true);
			});
		}

		/// <summary>
		/// Indices arrive in order from 0, so a missing index always equals Count. For example,
		/// with 2 pooled icons, index 2 creates a new icon, and Add places it at index 2.
		/// </summary>
		private WeaponIcon GetOrCreate(int index)
		{
			if (this.weaponIcons.Count > index)
			{
				return this.weaponIcons.ElementAt(index);
			}

			var weaponIcon = WeaponIcon.Create(this.iconParent);
			this.weaponIcons.Add(weaponIcon);

			return weaponIcon;
		}
	}
}
