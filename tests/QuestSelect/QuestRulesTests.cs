/*
 * Writes master tables as in-memory binary rows (a row count, then each row's fields in order) and
 * loads them. It sets the local user's quest progress, then checks which quests are shown,
 * released and completed, and how many stars each has. A second test builds a quest book and
 * checks its gimmick, enemy, drop and reward lists. Each Progress call resets LocalUser first, so
 * every block of asserts sees only the progress given to that call.
 */
using System.IO;
using System.Linq;
using System.Text;
using Jallalio;
using Jallalio.Home.QuestSelect;
using Jallalio.Master;
using Spy.Common;
using Xunit;

namespace Tests.QuestSelect
{
	// The rules the quest lists and the quest info rest on (jobs 4.2 to 4.7): which quests a list shows and lets the player start
	// (period, premise quests, release conditions, the user's progress) and what a quest's info lists as drops and rewards.
	[Collection("Master rows")]
	public class QuestRulesTests
	{
		/// <summary>
		/// The count goes first, then whatever the callback writes; the position is rewound to 0 so
		/// the loader reads from the start. The UTF-8 encoding on both sides makes string fields
		/// round-trip with their length prefix.
		/// </summary>
		static BinaryReader Rows(int count, System.Action<BinaryWriter> write)
		{
			var stream = new MemoryStream();
			var writer = new BinaryWriter(stream, Encoding.UTF8);
			writer.Write(count);
			write(writer);
			writer.Flush();
			stream.Position = 0;
			return new BinaryReader(stream, Encoding.UTF8);
		}

		/// <summary>
		/// Field order matters to the loader: id, category (always Main here), type, premise-quest
		/// string, 15 zero ints, then the period's start and end strings. An empty start and end
		/// gives no period limit in these tests.
		/// </summary>
		static void QuestRow(BinaryWriter w, int id, int type, string unlock, string start, string end)
		{
			w.Write(id); w.Write((int)QuestCategory.Main); w.Write(type); w.Write(unlock);
			for (var i = 0; i < 15; i++) w.Write(0);
			w.Write(start); w.Write(end);
		}

		/// <summary>
		/// Stars map onto the three mission fields in order: 1 star sets only mission 1, and 3
		/// stars sets all three.
		/// </summary>
		static void Progress(params (int questId, int clearCount, int stars)[] quests)
		{
			LocalUser.Reset();
			LocalUser.Instance.Update(quests.Select(q => new TUserQuest
			{
				QuestId = q.questId, ClearCount = q.clearCount,
				QuestMissionId1 = q.stars > 0 ? 1 : 0, QuestMissionId2 = q.stars > 1 ? 1 : 0, QuestMissionId3 = q.stars > 2 ? 1 : 0,
			}));
		}

		[Fact]
		public void ListsShowQuestsInPeriodWhosePremisesAreClearAndReleaseThemOnlyWhenTheirConditionsHold()
		{
			Quest.LoadAllBinary(Rows(5, w =>
			{
				QuestRow(w, 101, (int)QuestType.Battle, "", "", "");
				QuestRow(w, 102, (int)QuestType.Battle, "101", "", "");
				QuestRow(w, 103, (int)QuestType.Battle, "", "2020-01-01 00:00:00", "2020-02-01 00:00:00");
				QuestRow(w, 104, (int)QuestType.Battle, "", "", "");
				QuestRow(w, 105, (int)QuestType.SingleClear, "", "", "");
			}));
			QuestReleaseCondition.LoadAllBinary(Rows(1, w =>
			{
				// Quest 104 is released only once quest 101 has a clear count of 2.
				w.Write(104); w.Write((int)QuestReleaseConditionType.TargetQuestClearCount); w.Write(101); w.Write(2);
			}));

			// With no progress at all, 101 (no premise) is released. 102 is hidden because its
			// premise 101 isn't cleared, and 103 is hidden because its period is not current. 104
			// is shown but not released.
			Progress();
			Assert.True(UserQuestProgressHelper.CheckIsRelease(101));
			Assert.False(UserQuestProgressHelper.CheckIsView(102));
			Assert.False(UserQuestProgressHelper.CheckIsView(103));
			Assert.True(UserQuestProgressHelper.CheckIsView(104));
			Assert.False(UserQuestProgressHelper.CheckIsRelease(104));
			Assert.False(UserQuestProgressHelper.IsCompleteQuest(105));

			// One clear of 101 with all three missions makes 102 visible and 101 complete, but
			// 104's condition needs two clears. Quest 105, a SingleClear quest, counts as complete
			// after one clear with no missions.
			Progress((101, 1, 3), (105, 1, 0));
			Assert.True(UserQuestProgressHelper.CheckIsView(102));
			Assert.True(UserQuestProgressHelper.IsCompleteQuest(101));
			Assert.True(UserQuestProgressHelper.IsCompleteQuest(105));
			Assert.False(UserQuestProgressHelper.CheckIsRelease(104));

			// Two clears meet 104's condition, but with only one mission done 101 is no longer
			// complete. This shows that a Battle quest's completion here follows its missions and
			// not its clear count.
			Progress((101, 2, 1));
			Assert.True(UserQuestProgressHelper.CheckIsRelease(104));
			Assert.False(UserQuestProgressHelper.IsCompleteQuest(101));
			Assert.Equal(new[] { true, false, false }, UserQuestProgressHelper.GetQuestStar(101));
		}

		[Fact]
		public void QuestInfoListsEachDropOnceAndTheEnemiesOfBattleAndGimmickWavesWithBadgeRewardsFirst()
		{
			Quest.LoadAllBinary(Rows(1, w => QuestRow(w, 201, (int)QuestType.Battle, "", "", "")));
			QuestWave.LoadAllBinary(Rows(3, w =>
			{
				// Waves 1 and 3 are type 2 and point at group 10, and wave 2 is type 1 and points
				// at gimmick 7.
				foreach (var (wave, type, v1, v2) in new[] { (1, 2, 10, 0), (2, 1, 7, 1), (3, 2, 10, 0) })
				{
					w.Write(201); w.Write(wave); w.Write(0); w.Write(type); w.Write(0); w.Write(0); w.Write(0); w.Write(0);
					w.Write(v1); w.Write(v2); w.Write(0); w.Write(""); w.Write("");
				}
			}));
			QuestGimmickDetail.LoadAllBinary(Rows(1, w =>
			{
				w.Write(7); w.Write(1);
				for (var i = 0; i < 7; i++) w.Write(0);
				w.Write(1); w.Write(11); w.Write(0); w.Write(0);
			}));
			QuestBattle.LoadAllBinary(Rows(3, w =>
			{
				foreach (var (group, enemy, position) in new[] { (10, 501, 1), (10, 502, 2), (11, 501, 1) })
				{
					w.Write(group); w.Write(enemy); w.Write(1); w.Write(1); w.Write(position); w.Write(100);
				}
			}));
			// Ranks 1 and 2 of quest 201 use drop tables 900 and 901. Item 31 appears in both
			// tables, but the book lists it once.
			Jallalio.Master.QuestRank.LoadAllBinary(Rows(2, w =>
			{
				w.Write(201); w.Write(1); w.Write(900); w.Write(1);
				w.Write(201); w.Write(2); w.Write(901); w.Write(1);
			}));
			Jallalio.Master.Drop.LoadAllBinary(Rows(3, w =>
			{
				w.Write(900); w.Write((int)ResourceType.Item); w.Write(31);
				w.Write(901); w.Write((int)ResourceType.Item); w.Write(31);
				w.Write(901); w.Write((int)ResourceType.Weapon); w.Write(41);
			}));
			// The rows list Gold before Crystal, yet the book is expected to put Crystal first.
			QuestMissionReward.LoadAllBinary(Rows(2, w =>
			{
				w.Write(201); w.Write((int)ResourceType.Gold); w.Write(0); w.Write(0); w.Write(1000);
				w.Write(201); w.Write((int)ResourceType.Crystal); w.Write(0); w.Write(0); w.Write(5);
			}));
			Progress((201, 1, 3));

			var book = new QuestBookModel(201);

			Assert.Equal(new[] { 7 }, book.Gimmicks.Select(g => g.gimmickId));
			// Group 10 is used by two waves and 501 also sits in group 11, yet each enemy id is
			// listed once, in order.
			Assert.Equal(new[] { 501, 502 }, book.Enemies.Select(e => e.enemyId));
			Assert.Equal(new[] { (ResourceType.Item, 31), (ResourceType.Weapon, 41) }, book.Drops.Select(d => (d.resourceType, d.id)));
			Assert.Equal(new[] { ResourceType.Crystal, ResourceType.Gold }, book.Rewards.Select(r => r.resourceType));
			// All three missions are cleared by the Progress call, so every reward reads as
			// received.
			Assert.All(book.Rewards, r => Assert.True(r.isReceived));
		}
	}
}
