/*
 * Fills the evolve material slots from tuples of material ID, needed amount and held amount, and
 * shows the held and needed gold. Each slot is reset with Init first. A single material then goes
 * to the slot at index 2, and several materials fill the slots from index 0 in order.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

using UnityEngine.EventSystems;

namespace Jallalio.Home.UnitSettings
{
	public class EvolveMaterialsContentUI : MonoBehaviour
	{
		[SerializeField] EvolveMaterialContentUI[] materials;
		[SerializeField] Text txtPossessionGold;
		[SerializeField] Text txtNeedGold;

		public void SetView(IEnumerable<System.Tuple<int, int, int>> evolveInfo, int gold)
		{
			if(!materials.IsNullOrNotAny())
			{
				materials.ForEach(m => m.Init());

				// Example: one tuple is shown in materials[2] alone, while two tuples go into
				// materials[0] and materials[1].
				if(evolveInfo.Count() == 1)
				{
					SetMaterialSingle(evolveInfo.ElementAt<System.Tuple<int, int, int>>(0));
				}
				else
				{
					SetMaterialMulti(evolveInfo);
				}
			}

			if(txtPossessionGold != null)
			{
				// Held gold comes from LocalUser, not from a parameter.
				txtPossessionGold.text = LocalUser.Instance.Gold.Value.FormatGold();
			}
			if(txtNeedGold != null)
			{
				txtNeedGold.text = gold.FormatGold();
			}
		}

		void SetMaterialSingle(System.Tuple<int, int, int> evolve)
		{
			materials[2].SetView(evolve.Item1, evolve.Item2, evolve.Item3);
		}

		void SetMaterialMulti(IEnumerable<System.Tuple<int, int, int>> evolveInfo)
		{
			//	0,1のところに設定
			evolveInfo.ForEachWithIncr((int i, System.Tuple<int, int, int> unit) =>
			{
				// The i-th tuple goes to the i-th slot, so there can't be more tuples than slots.
				materials.ElementAt<EvolveMaterialContentUI>(i).SetView(unit.Item1, unit.Item2, unit.Item3);
			});
		}
	}
}
