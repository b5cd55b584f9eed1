/*
 * Loads achievement masters from binary rows and gives the local user five achievement records and
 * one condition count. It then checks which achievements AchievementPageModel's list keeps for
 * each category, and what progress each one shows. Dispose resets LocalUser so the records set
 * here do not carry into later tests in the collection.
 */
using System;
using System.Linq;
using Jallalio;
using Jallalio.Home.Achievement;
using Jallalio.Home.Achievement.Model;
using Spy.Common;
using Xunit;
using static Tests.Master.MasterTableTests;

namespace Tests.Home
{
	// The achievement page's list (9.7): per group only the first one not yet received, none out of its period, a category's
	// cleared ones first, "All" gathering the categories; each with its description and progress from the user's counts.
	[Collection("Master rows")]
	public class AchievementListTests : IDisposable
	{
		public void Dispose() => LocalUser.Reset();

		/// <summary>
		/// Writes the row's columns in this order: id, category, group, order within the group,
		/// display order, three fixed ints, and then the period's start and end.
		/// </summary>
		static void Row(System.IO.BinaryWriter w, int id, int category, int group, int groupOrder, int order, string start = "", string end = "")
		{
			w.Write(id); w.Write(category); w.Write(group); w.Write(groupOrder); w.Write(order); w.Write(1); w.Write(1); w.Write(0); w.Write(start); w.Write(end);
		}

		[Fact]
		public void EachGroupShowsItsFirstUnreceivedAchievementInPeriodClearedOnesFirst()
		{
			// Worked trace of the rows. Group 1 holds achievement 1, already received, and
			// achievement 2, which is shown. Group 2 shows achievement 3, and group 3, a Sub
			// group, shows achievement 4. Group 4's achievement 5 falls outside its period and is
			// dropped.
			Jallalio.Master.Achievement.LoadAllBinary(Rows(w =>
			{
				w.Write(5);
				Row(w, 1, (int)CategoryType.Main, 1, 1, 1);
				Row(w, 2, (int)CategoryType.Main, 1, 2, 1);
				Row(w, 3, (int)CategoryType.Main, 2, 1, 2);
				Row(w, 4, (int)CategoryType.Sub, 3, 1, 1);
				Row(w, 5, (int)CategoryType.Main, 4, 1, 3, "2000-01-01 00:00:00", "2000-01-02 00:00:00");
			}));
			// There is one condition row. The <%val_1%> placeholder in its description is filled
			// from the detail's value 3, which gives "Clear 3 quests".
			Jallalio.Master.AchievementCondition.LoadAllBinary(Rows(w => { w.Write(1); w.Write(1); w.Write("Clear <%val_1%> quests"); w.Write(0); }));
			Jallalio.Master.AchievementConditionDetail.LoadAllBinary(Rows(w => { w.Write(1); w.Write(1); w.Write(1); w.Write(3); w.Write(0); w.Write(0); w.Write(0); w.Write(0); }));
			// A count of 0 loads an empty reward table.
			Jallalio.Master.AchievementReward.LoadAllBinary(Rows(w => w.Write(0)));
			// Sets the clear and receive flags for each record, with a base count of 3.
			TUserAchievement User(int id, int clear, int receive) =>
				new TUserAchievement { AchievementId = id, ClearFlag = clear, ReceiveFlag = receive, UpdatedAt = "2026-12-10 00:00:00", BaseCount = 3 };
			// The list is replaced by reflection with a fresh, empty one, so records from earlier
			// tests do not mix in.
			typeof(LocalUser).GetProperty("UserAchievementList").SetValue(LocalUser.Instance, new UserAchievementList());
			LocalUser.Instance.Update(new[] { User(1, 1, 1), User(2, 1, 0), User(3, 0, 0), User(4, 0, 0), User(5, 1, 0) });
			// The user's count for condition 1, detail 1 is 2.
			LocalUser.Instance.Update(new[] { new Spy.Achievement.ResponseGetList.Types.UserConditionCount { ConditionId = 1, ConditionDetailId = 1, Count = 2 } });

			var model = new AchievementPageModel();
			model.List.Update(LocalUser.Instance.UserAchievementList.All.Select(u => new Achievement(u.AchievementId, u)).ToArray());

			// Cleared achievement 2 comes before open achievement 3. "All" then appends Sub's
			// achievement 4.
			Assert.Equal(new[] { 2, 3 }, model.List.GetValidAchievements(CategoryType.Main).Select(a => a.AchievementId));
			Assert.Equal(new[] { 4 }, model.List.GetValidAchievements(CategoryType.Sub).Select(a => a.AchievementId));
			Assert.Equal(new[] { 2, 3, 4 }, model.List.GetValidAchievements(CategoryType.All).Select(a => a.AchievementId));
			var open = model.List.GetValidAchievements(CategoryType.Main)[1];
			// The open achievement shows the user's count of 2 out of 3 and is not cleared.
			Assert.Equal(("Clear 3 quests", 2, 3, false), (open.Description, open.CurrentCount, open.BaseCount, open.IsClear));
			// The cleared achievement reports a count of 3, not the user's 2.
			Assert.Equal(3, model.List.GetValidAchievements(CategoryType.Main)[0].CurrentCount);
		}
	}
}
