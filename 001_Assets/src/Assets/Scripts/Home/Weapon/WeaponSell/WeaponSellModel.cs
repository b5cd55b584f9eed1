/*
 * Tracks the weapons chosen for sale as a reactive list, so observers see every addition and
 * removal. SelectSwitch toggles a weapon in or out of the list by its user weapon id.
 */
using System;
using System.Collections.Generic;
using Jallalio.Model;
using UniRx;

namespace Jallalio.Home.WeaponList.Sell
{
	public class WeaponSellModel : IDisposable
	{
		public const int MAX_SELECT_COUNT = 10;
		
		public ReactiveCollection<UserWeaponModel> ChoiceUserWeaponList { get; } = new ReactiveCollection<UserWeaponModel>();

		public WeaponSellModel()
		{
		}

		public void Clear()
		{
			this.ChoiceUserWeaponList.Clear();
		}

		public void SelectSwitch(int userWeaponId)
		{
			// Acts as a toggle: if the id is already chosen it is removed, otherwise the weapon is
			// fetched from LocalUser and appended.
			var model = this.ChoiceUserWeaponList.Find(m => m.user_weapon_id == userWeaponId);
			if (model != null)
			{
				this.ChoiceUserWeaponList.Remove(model);
			}
			else
			{
				model = LocalUser.Instance.FindWeapon(userWeaponId);
				this.ChoiceUserWeaponList.Add(model);
			}
		}

		public void Dispose()
		{
			this.ChoiceUserWeaponList?.Dispose();
		}
	}
}
