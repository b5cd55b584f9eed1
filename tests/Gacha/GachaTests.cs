/*
 * Builds the gacha models directly from hand-written master rows and protocol messages, with no
 * screens involved. LoadMasters fills the Unit and ResourceReplace tables, and a test must call it
 * before building a GachaResultDTO, whose unit entries and replacement items come from those
 * tables. GachaEffectModel then walks a result's units, and GachaRateModel picks its kind from
 * whichever field of the rate message is filled.
 */
using System.IO;
using System.Linq;
using System.Text;
using Jallalio;
using Jallalio.Home.Gacha;
using Jallalio.Home.Gacha.Model;
using Spy.Common;
using Spy.Gacha;
using Xunit;

namespace Tests.Gacha
{
	// The gacha's own models as the draw (5.2), its effect and results (5.3) and the rates popup (5.4) build them from the server's answers.
	[Collection("Unity")]
	public class GachaTests
	{
		/// <summary>
		/// Writes one unit row column by column, in the order the loader reads. The id is written
		/// twice, so the second column, read back as character_id, equals the unit's id.
		/// </summary>
		static void UnitRow(BinaryWriter w, int unitId, string name)
		{
			w.Write(unitId); w.Write(unitId); w.Write(""); w.Write(name);
			// The fifteen int columns must match the loader's layout exactly, or every following
			// row is misread.
			for (var i = 0; i < 15; i++) w.Write(1);
			w.Write(""); w.Write(0); w.Write(0); w.Write(0);
		}

		/// <summary>
		/// Each drawn unit is passed as a Unit resource with an amount of 1.
		/// </summary>
		static Resource UnitResource(int unitId) => new Resource { ResourceType = (int)ResourceType.Unit, ResourceId = unitId, Amount = 1 };

		static void LoadMasters()
		{
			// Each Rows table begins with its row count, here 3 units: Alma, Bern and Cora.
			Jallalio.Master.Unit.LoadAllBinary(Tests.Master.MasterTableTests.Rows(w => { w.Write(3); UnitRow(w, 1, "Alma"); UnitRow(w, 2, "Bern"); UnitRow(w, 3, "Cora"); }));
			Jallalio.Master.ResourceReplace.LoadAllBinary(Tests.Master.MasterTableTests.Rows(w =>
			{
				w.Write(2);
				// There are two replacement rows, one for unit 1 and one for unit 2, and unit 3
				// has none. The test reads each row back as item 900, with an amount of 10 for
				// unit 1 and 20 for unit 2.
				w.Write((int)ResourceType.Unit); w.Write(1); w.Write(900); w.Write(10);
				w.Write((int)ResourceType.Unit); w.Write(2); w.Write(900); w.Write(20);
			}));
		}

		[Fact]
		public void DrawnUnitsAlreadyOwnedOrDrawnTwiceAreReplacedByTheirItemsAndTheBonusIsKept()
		{
			LoadMasters();
			// The drawn units are 1, 2 and 2, plus one bonus item, with unit 1 already owned. Unit
			// 1 is owned, so it is replaced by item 900 x10. The first 2 is new and is kept. The
			// second 2 repeats it, so it is replaced by item 900 x20.
			var result = new GachaResultDTO(
				new[] { UnitResource(1), UnitResource(2), UnitResource(2) },
				new[] { new Resource { ResourceType = (int)ResourceType.Item, ResourceId = 5, Amount = 3 } },
				new[] { 1 }, 2, 1, new[] { 1, 2, 3 });

			Assert.Equal(new[] { true, false, true }, result.Units.Select(u => u.IsReplaced));
			Assert.Equal(2, result.Units[1].MasterUnit.character_id);
			Assert.Null(result.Units[1].ReplacedResources);
			var replaced = result.Units[2].ReplacedResources.Single();
			Assert.Equal((ResourceType.Item, 900, 20), (replaced.resource_type, replaced.resource_id, replaced.amount));
			Assert.Equal(10, result.Units[0].ReplacedResources.Single().amount);
			Assert.Equal(new[] { 1, 2, 3 }, result.Units.Select(u => u.EffectType));
			Assert.Equal((ResourceType.Item, 5, 3), (result.Omakes[0].resource_type, result.Omakes[0].resource_id, result.Omakes[0].amount));
			// The lever and effect types are passed through unchanged from the constructor's 2 and
			// 1.
			Assert.Equal((2, 1), (result.LeverType, result.EffectType));
		}

		[Fact]
		public void TheEffectShowsEachDrawnUnitAndASkipKeepsOnlyTheNewOnesNotShownYet()
		{
			LoadMasters();
			// The drawn units are 1, 2, 3 and 2, and only unit 1 is owned.
			var result = new GachaResultDTO(new[] { UnitResource(1), UnitResource(2), UnitResource(3), UnitResource(2) },
				new Resource[0], new[] { 1 }, 1, 1, new[] { 1, 2, 3, 4 });
			var effect = new GachaEffectModel(result.Units, new[] { 1 });

			// The first unit is unit 1, which is owned, so it is not new. After one step, the
			// current unit is unit 2, the first new one.
			Assert.False(effect.IsCurrentUnitNew());
			effect.IncreaseCurrentUnitIndex();
			Assert.True(effect.IsCurrentUnitNew());
			Assert.True(effect.ExistRemainingUnits());

			// Skipping from unit 2 drops it as already shown and keeps unit 3. The last unit 2 is
			// dropped because it repeats a unit already drawn.
			Assert.Equal(3, effect.SkipState());
			Assert.Equal(new[] { 3 }, effect.Units.Select(u => u.UnitId));
			Assert.True(effect.IsSkip);
			Assert.False(effect.ExistRemainingUnits());
		}

		[Fact]
		public void RatesAreANormalGachasOrAStepUpsByWhatTheServerSent()
		{
			// A message with NormalGacha set yields a Normal model.
			var normal = new GachaRateModel(1, new ResponseRateList { NormalGacha = new ResponseRateList.Types.NormalGacha() });
			Assert.Equal(GachaType.Normal, normal.GachaType);
			Assert.NotNull(normal.Normal);

			// A message that carries only step-up entries yields a StepUp model, and its groups
			// are keyed by step.
			var stepup = new ResponseRateList();
			stepup.StepupGachaList.Add(new ResponseRateList.Types.StepupGacha { Step = 1 });
			stepup.StepupGachaList.Add(new ResponseRateList.Types.StepupGacha { Step = 2 });
			var model = new GachaRateModel(2, stepup);
			Assert.Equal(GachaType.StepUp, model.GachaType);
			Assert.Equal(new[] { 1, 2 }, model.Stepup.StepupGroups.Keys.OrderBy(k => k));

			// A message with neither field filled has no rate kind and throws.
			Assert.Throws<System.NotImplementedException>(() => new GachaRateModel(3, new ResponseRateList()));
		}
	}
}
