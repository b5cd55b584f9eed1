using System.IO;
using System.Linq;
using System.Text;
using Jallalio.Master;
using Jallalio.Quest;
using Jallalio.Quest.Result;
using Jallalio.Quest.Result.DTO;
using Xunit;

namespace Tests.Battle
{
	// The result's score: each row of the quest's score table whose condition the quest met adds its points, and the total's
	// rank steps at 2000 (C), 4000 (B), 6000 (A) and 10000 (S).
	[Collection("Master rows")]
	public class ScoreTests
	{
		/// <summary>
		/// Each threshold is checked one below and at its value, so an off-by-one on either side
		/// fails.
		/// </summary>
		static readonly (int total, ScoreRank rank)[] Steps =
		{
			(1999, ScoreRank.D), (2000, ScoreRank.C), (3999, ScoreRank.C), (4000, ScoreRank.B), (5999, ScoreRank.B),
			(6000, ScoreRank.A), (9999, ScoreRank.A), (10000, ScoreRank.S),
		};

		[Fact]
		public void OnlyTheMetConditionsCountAndTheTotalsRankStepsAtItsThresholds()
		{
			// score table i: no unit down (met) for the step's total, a continue used (not met) for 50000
			Load(w =>
			{
				// Two rows per score table, one for each category written below.
				w.Write(Steps.Length * 2);
				for (int i = 0; i < Steps.Length; i++)
					foreach (var row in new[] { new[] { i, 1, (int)ScoreCategory.NoDead, Steps[i].total }, new[] { i, 2, (int)ScoreCategory.UseContinue, 50000 } })
						foreach (var v in row.Concat(new[] { 0, 0, 0 })) w.Write(v);
			}, QuestScore.LoadAllBinary);
			Load(w =>
			{
				// The count comes first, then category and text pairs. Both categories need a
				// description for the score list to build.
				w.Write(2);
				w.Write((int)ScoreCategory.NoDead); w.Write("No unit down");
				w.Write((int)ScoreCategory.UseContinue); w.Write("A continue used");
			}, QuestScoreDescription.LoadAllBinary);
			// A fresh ScoreEvent has no unit down and no continue, so only the NoDead row is met.
			var scoreEvent = new ScoreEvent();

			var scores = Steps.Select((s, i) => ScoreCalculator.GetTotalScore(scoreEvent, i)).ToArray();

			Assert.Equal(Steps, scores.Select(s => (s.TotalScore, s.ScoreRank)).ToArray());
			Assert.Equal(new[] { true, false }, scores[0].scoreList.Select(s => s.isClear));
			// A downed unit unmeets NoDead, so table 7's 10000 drops to 0 and rank D.
			scoreEvent.SetDeadUnitIdList(1);
			Assert.Equal((0, ScoreRank.D), (ScoreCalculator.GetTotalScore(scoreEvent, 7).TotalScore, ScoreCalculator.GetTotalScore(scoreEvent, 7).ScoreRank));
		}

		static void Load(System.Action<BinaryWriter> write, System.Action<BinaryReader> load)
		{
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream, Encoding.UTF8);
			write(w);
			// The writer is flushed before rewinding so every buffered byte reaches the stream.
			// Position 0 makes the loader start at the row count.
			w.Flush();
			stream.Position = 0;
			load(new BinaryReader(stream, Encoding.UTF8));
		}
	}
}
