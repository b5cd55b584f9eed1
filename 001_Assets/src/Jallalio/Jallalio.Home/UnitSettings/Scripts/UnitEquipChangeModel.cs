// The weapon change page's model: the unit, the weapon it holds, and the weapon chosen in the list (0: its default weapon).
using UniRx;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEquipChangeModel : UnitPageModelBase
	{
		public ReactiveProperty<int> ChoiceUserWeaponId { get; } = new ReactiveProperty<int>();

		public UserUnitModel SelectUserUnit => UserUnit;

		public UserWeaponModel SelectUserWeapon => UserUnit.EquipWeapon;

		public UnitEquipChangeModel(int unitID) : base(unitID)
		{
		}

		protected override void UpdateID(int id)
		{
			base.UpdateID(id);
			ChoiceUserWeaponId.Value = UserUnit.EquipWeapon.user_weapon_id;
		}

		protected override void DisposeAll()
		{
			base.DisposeAll();
			ChoiceUserWeaponId.Dispose();
		}
	}
}
