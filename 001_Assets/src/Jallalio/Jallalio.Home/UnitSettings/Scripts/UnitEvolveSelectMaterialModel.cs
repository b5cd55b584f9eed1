/*
 * Model for the evolve-material screen. On top of the base unit data it exposes the coin cost, the
 * gold held, the level caps before and after, and for each material the needed and owned amounts.
 */
using System;
using Jallalio.Master;
using Jallalio.Model;

namespace Jallalio.Home.UnitSettings
{
	public class UnitEvolveSelectMaterialModel : UnitPageModelBase
	{
		public Tuple<int, int, int>[] EvolveInfo { get; private set; }

		public int Coin => base.UserUnit.evolve.coin;

		public int PossessionCoin => LocalUser.Instance.Gold.Value;

		public bool EnoughCoin => Coin <= LocalUser.Instance.Gold.Value;

		public int UnitBeforeMaxLv => base.UserUnit.MaxLevel;

		public int UnitAfterMaxLv => base.UserUnit.evolve.maxLevel;

		public UnitEvolveSelectMaterialModel(int unitID)
			: base(unitID)
		{
		}

		protected override void UpdateID(int id)
		{
			base.UpdateID(id);
			// Rebuilt on every id update. Each tuple is (material id, needed, owned), with owned
			// set to 0 when the material is not in the local inventory; for example, a material
			// that needs 3 with 1 held gives (id, 3, 1).
			EvolveInfo = new Tuple<int, int, int>[base.UserUnit.evolve.materials.Length];
			EnumerableExtension.ForEachWithIncr<ItemModel>(base.UserUnit.evolve.materials, delegate(int i, ItemModel mat)
			{
				ItemModel value = null;
				LocalUser.Instance.ItemEvolveMaterial.TryGetValue(mat.id, out value);
				int item = (value != null) ? value.amount : 0;
				EvolveInfo[i] = new Tuple<int, int, int>(mat.id, mat.amount, item);
			});
		}
	}
}
