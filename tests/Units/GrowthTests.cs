/*
 * Checks the level and gold rules against a real exp table, then runs them over unit 1 of the
 * default data with three exp items. Calculator's pure functions are tested first with fixed
 * arguments. Then a Server is started and MasterData and LocalUser are loaded from it.
 * SimulateLvup and SimulateUseExpItem then read those loaded rows. The Dispose step clears that
 * shared static state after each test.
 */
using System;
using System.Linq;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using UniRx;
using Xunit;

namespace Tests.Units
{
	// The growth rules the level-up page rests on (7.3): the exp table of growth type 1 (exp 150 from 100 to 100000), the level
	// of a total and the gold a material costs by level; over the default data's unit 1 (Lv 1 of 20, growth type 1) and its exp
	// items: Calculator's exp of an item by the unit's style, SimulateLvup's simulated level, gold and exp cap as materials are
	// chosen, and SimulateUseExpItem's count of the items owned and used.
	[Collection("Master rows")]
	public class GrowthTests : IDisposable
	{
		public void Dispose()
		{
			// MasterData, LocalUser and the API queue are static. Without this reset, the next
			// test in the collection would start with this test's rows, user and queued requests.
			MasterData.Reset();
			LocalUser.Reset();
			API.ClearRequestQueue();
		}

		[Fact]
		public void TheExpTableGivesEachTotalItsLevelAndTheGoldCurveRoundsUpToHundreds()
		{
			var sections = Calculator.CalcTotalExpSections(100, 100000, 150);
			Assert.Equal(100, sections.Length);
			// Each entry is the total exp at which a level starts. The steps here are 100, 338 and
			// 619.
			Assert.Equal(new[] { 0, 100, 438, 1057 }, sections.Take(4));
			Assert.Equal(100000, sections.Last() - sections[98]);
			Assert.Equal((1, 100), (Calculator.LevelExpInfo(0, sections).Item1, Calculator.LevelExpInfo(0, sections).Item2));
			// A total of 300 lies between 100 and 438, so the level is 2 and 438 - 300 = 138 exp
			// is still needed.
			Assert.Equal((2, 138), (Calculator.LevelExpInfo(300, sections).Item1, Calculator.LevelExpInfo(300, sections).Item2));
			// A total exactly on a boundary already counts as the higher level: 100 gives level 2
			// with the full 338 step left.
			Assert.Equal((2, 338), (Calculator.LevelExpInfo(100, sections).Item1, Calculator.LevelExpInfo(100, sections).Item2));
			var top = sections.Take(20).ToArray();
			// At the last entry of a 20-level table, the remaining exp is 0 and the ratio is 1.
			Assert.Equal((20, 0, 1f), Calculator.LevelExpInfo(72645, top).ToValueTuple());
			Assert.Equal(72645, top.Last());
			Assert.Equal(138, Calculator.GetExpToNextLevel(2, 300, sections));
			// Levels 1 and 2 both give 100 gold, and level 100 gives 10000. Every result is a
			// whole hundred.
			Assert.Equal(new[] { 100, 100, 1000, 2000, 10000 }, new[] { 1, 2, 10, 20, 100 }.Select(lv => Calculator.CalcGold(lv, 100, 10000, 100)));
		}

		[Fact]
		public void MaterialsRaiseTheSimulatedLevelAndGoldUpToTheMaxLevelsExp()
		{
			var data = Tests.Boot.ServerData.Copy();
			// Each row covers one case of the style rule. Item 2's style 99 matches no unit, item
			// 3 has style 2, and item 4 matches unit 1's style 1 with rate 150.
			Tests.Boot.ServerData.Table(data, "ItemUnitExp", "item_id=2|add_exp=150|effective_style=99|effect_rate=100",
				"item_id=3|add_exp=1000|effective_style=2|effect_rate=150", "item_id=4|add_exp=1000|effective_style=1|effect_rate=150");
			using (var server = new Server(data))
			{
				server.UseForGame();
				var loaded = false;
				MasterData.Instance.Load(1).SelectMany(_ => LocalUser.Instance.Load()).Subscribe(_ => loaded = true);
				// Frames until the load chain, master data first and then the user, has set the
				// flag.
				Tests.Boot.MasterAndUserTests.Frames(() => loaded);

				var unit = LocalUser.Instance.FindUnit(1);
				Assert.Equal((1, 1, 20), (unit.Style, unit.Level, unit.MaxLevel));
				// Only item 4 matches the unit's style, so its 1000 is scaled by 150/100 to 1500.
				// The others keep their add_exp.
				Assert.Equal(new[] { 150, 1000, 1500 }, new[] { 2, 3, 4 }.Select(id => Calculator.CalcExp(id, unit.Style)));

				// With ExpRate 1, the simulated exp equals the items' exp, so one item 2 adds
				// exactly 150.
				var lvup = new SimulateLvup(unit) { ExpRate = 1f };
				var gold = lvup.NeedGold.Value;
				Assert.Equal((0, 1, false), (gold, lvup.SimulateLevel.Value, lvup.IsExpMax.Value));
				lvup.AddMaterial(2);
				Assert.Equal((150, 2), (lvup.SimulateTotalExp.Value, lvup.SimulateLevel.Value));
				var perItem = lvup.NeedGold.Value;
				Assert.True(perItem > 0 && perItem % 100 == 0);
				lvup.AddMaterial(2);
				// Gold is charged per item chosen, so two items cost twice the single-item amount.
				Assert.Equal((300, 2 * perItem, 2), (lvup.SimulateTotalExp.Value, lvup.NeedGold.Value, lvup.SelectMaterialCount.Value));
				// The unit owns 5 of item 2 and has chosen 2, which leaves 3.
				Assert.Equal(3, lvup.AvailableCount(2));
				lvup.RemoveMaterial(2);
				Assert.Equal((150, 1), (lvup.SimulateTotalExp.Value, lvup.SelectMaterialCount.Value));

				Assert.True(lvup.MaxLevelExp > 0);
				// Exp past the cap is clamped: twice MaxLevelExp leaves the total at MaxLevelExp
				// and the level at 20.
				lvup.UpdateAddExp(lvup.MaxLevelExp * 2);
				Assert.Equal((true, lvup.MaxLevelExp, 20), (lvup.IsExpMax.Value, lvup.SimulateTotalExp.Value, lvup.SimulateLevel.Value));

				var items = new SimulateUseExpItem(unit);
				Assert.Equal(new[] { 2 }, items.ItemUseModelList.Keys.Where(id => items.ItemUseModelList[id].Possession.Value > 0));
				items.Add(2);
				items.Add(2);
				Assert.Equal((5, 2, 3), (items.ItemUseModelList[2].Possession.Value, items.ItemUseModelList[2].Use.Value, items.ItemUseModelList[2].AvailableCount));
				Assert.Equal(1500, items.ItemUseModelList[4].AddExpWithStyle(unit.Style));
				items.Clear();
				// Clear returns the used count to zero, so all 5 owned items are available again.
				Assert.Equal(5, items.ItemUseModelList[2].AvailableCount);
				lvup.Dispose();
			}
		}
	}
}
