/*
 * Wraps one gacha feature entry from the server response, passing through its gacha id, order and
 * unit id, and looks up master data for that unit on first use.
 */
using Jallalio.Model;
using Jallalio.Master;
using UnityEngine;

namespace Jallalio.Home.Gacha.Model
{
	public class GachaFeatureModel
	{
		public GachaFeatureModel(Spy.Gacha.ResponseList.Types.MGachaFeature feature)
		{
			this.feature = feature;
		}

		/// <summary>
		/// Caches filled by the getters below; a getter stops querying only once it has stored a
		/// non-null value.
		/// </summary>
		private Unit _masterUnit;
		private UnitSkill _masterUnitSkill;
		private Parameter _maxLevelParameter;

		private Spy.Gacha.ResponseList.Types.MGachaFeature feature;

		public int GachaId { get { return feature.GachaId; } }
		public int Order { get { return feature.Order; } }
		public int UnitId { get { return feature.UnitId; } }

		public Master.Unit MasterUnit {
			get {
				if (_masterUnit == null) {
					_masterUnit = Unit.Get (UnitId);
				}
				return _masterUnit;
			}
		}
		public Master.UnitSkill MasterUnitSkill {
			get {
				if (_masterUnitSkill == null) {
					_masterUnitSkill = UnitSkill.Get (UnitId);
				}
				return _masterUnitSkill;
			}
		}
		public Parameter MaxLevelParamater {
			get {
				if (_maxLevelParameter == null) {
					// Uses the evolve entry for the unit's evolve group at its max_rarity, and
					// builds the stats at that entry's max_level.
					var evolve = UnitEvolve.Get (MasterUnit.evolve_group_id, MasterUnit.max_rarity);
					_maxLevelParameter = new Parameter (MasterUnit, evolve.max_level);
				}
				return _maxLevelParameter;
			}
		}
	}
}
