using System.IO;
using System.Text;
using Jallalio.Master;
using Jallalio.Quest.Model;
using Xunit;

namespace Tests.Battle
{
	// The warning level the quest's gauge drives (job 3.7): a full gauge raises the level and carries the rest over, an
	// empty one lowers it, the top and bottom levels hold the gauge at its end, and a stopped gauge keeps its value.
	[Collection("Master rows")]
	public class WarningTests
	{
		[Fact]
		public void TheGaugeCarriesOverIntoTheNextLevelUpOrDownAndHoldsAtTheEnds()
		{
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream, Encoding.UTF8);
			w.Write(3);
			foreach (var rank in new[] { 1, 2, 3 })
				foreach (var v in new[] { 7, rank, 0, rank, 10, 20, 30 }) w.Write(v);
			w.Flush();
			stream.Position = 0;
			QuestWarning.LoadAllBinary(new BinaryReader(stream, Encoding.UTF8));
			var warning = new WarningModel();
			warning.Init(7, 1);

			// One level is 10000. From level 1 at 0, 15000 fills level 1 and carries 5000 on,
			// giving level 2 at 50.
			warning.UpdateGauge(15000);
			Assert.Equal((2, 50f), ((int)warning.WarningLv.Value, (float)warning.WarningGauge.Value));
			Assert.Equal(2, warning.Current.enemy_lv_penalty);
			warning.UpdateGauge(10000);
			warning.UpdateGauge(10000);
			// Level 3 at 50 plus 10000 overflows the top level, so the gauge is held at 100.
			Assert.Equal((3, 100f), ((int)warning.WarningLv.Value, (float)warning.WarningGauge.Value));
			// 25000 = 10000 to empty level 3, 10000 through level 2, and 5000 off level 1, giving
			// level 1 at 50.
			warning.UpdateGauge(-25000);
			Assert.Equal((1, 50f), ((int)warning.WarningLv.Value, (float)warning.WarningGauge.Value));
			warning.UpdateGauge(-10000);
			Assert.Equal((1, 0f), ((int)warning.WarningLv.Value, (float)warning.WarningGauge.Value));
			warning.IsStop = true;
			// A stopped gauge ignores even a gain large enough to span every level.
			warning.UpdateGauge(50000);
			Assert.Equal((1, 0f), ((int)warning.WarningLv.Value, (float)warning.WarningGauge.Value));
		}
	}
}
