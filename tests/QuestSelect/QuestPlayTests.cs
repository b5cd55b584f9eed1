using System;
using System.IO;
using System.Linq;
using Tests.Player;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.QuestSelect
{
	// The quest jobs as a user plays them from the Home menu, with the server stand-in's default data.
	[Collection("Master rows")]
	public class QuestPlayTests : IDisposable
	{
		const string Area = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		static string Page(string screens, string view) => screens.Substring(screens.LastIndexOf(view));

		// Jobs 4.1, 4.2, 4.7 and 4.8: Quest menu → Event is refused while quest 10100018 is not cleared; Main → chapter 1 → its
		// battle quest (the next one waits for it), whose info lists the mission reward, the drop and the enemy; then the team
		// page, a helper friend and a battle item, and departing sends them to quest/start.
		[Fact]
		public void AMainQuestIsInspectedAndDepartsWithTheTeamFriendAndItemChosen()
		{
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 3\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ConfirmLockPopup(Clone)/btnTitleClose\nwait 0.5\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\nshow\n" +
				"click " + Area + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/questBookArea/tabEnemy/btn\nwait 0.2\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/btnNext\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/friendMemberContentUI/btnFriend\nwait 1.5\n" +
				"click " + Area + "FriendSelectView(Clone)/scrollGrid/m_Content/Item_0_1/userButton\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/questItems/btnItem\nwait 1.5\n" +
				"click " + Area + "QuestItemSettingView(Clone)/iconParent/ItemIcon(Clone)/button\nwait 0.2\n" +
				"click " + Area + "QuestItemSettingView(Clone)/btnDecide\nwait 1.5\nshow\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 1");

			Assert.Contains("txtMessage2 \"Clear Main story - Chapter 1 - 2 to unlock.\"", screens);
			Assert.Contains("txtChapterName \"Chapter 1\"", screens);
			Assert.Contains("txtTitle \"Main story - Chapter 1 - 1\"", screens);
			var info = Page(screens, "QuestInfoView(Clone)");
			Assert.Contains("txtDescription1 \"Clear with no unit down\"", info);
			var drops = screens.Substring(screens.IndexOf("QuestInfoView(Clone)"));
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Page(screens, "MainQuestQuestSelectPageUI(Clone)"), "BattleQuestButton"));
			Assert.Contains("txtAmount \"x5\"", drops);
			Assert.Contains("txtName \"Potion\"", drops);
			Assert.Contains("txtName \"Slime\"", info);
			var team = Page(screens, "DeckSelectForQuestView(Clone)");
			Assert.Contains("txtFriendName \"Helper B\"", team);
			Assert.Contains("txtAfterStamina \"15\"", team);

			var start = session.Server.Requests.Single(r => r.Path == "quest/start");
			var request = Spy.Quest.RequestStart.Parser.ParseFrom(start.Body);
			Assert.Equal((1, 1, 3), (request.QuestId, request.DeckNo, request.FriendUserId));
			Assert.Equal(new[] { 3 }, request.ItemIdList);
			Assert.Equal("Quest", SceneManager.GetActiveScene().name);
		}

		// Job 4.5, day-of-week quests: once quest 10100018 is cleared the Event page opens; its day-of-week tab lists the daily
		// event held on every weekday and in period, not the one held on no day, and the event's page lists its quest.
		[Fact]
		public void ClearingTheUnlockQuestOpensTheEventsWhoseDayOfWeekQuestsAreListed()
		{
			Tests.Boot.ServerData.Table(session.Data, "Event", "event_id=1|event_type=1|title=Daily Training|order=1",
				"event_id=2|event_type=1|title=Never|order=2");
			Tests.Boot.ServerData.Table(session.Data, "EventDaily", "event_id=1|day_of_week=0,1,2,3,4,5,6|description=Every day",
				"event_id=2|day_of_week=|description=No day");
			Tests.Boot.ServerData.Table(session.Data, "EventDailyMission", "event_id=1|quest_id=2|title=Training Grounds|quest_num=1|difficulty=2|order=1");
			Tests.Boot.ServerData.Table(session.Data, "Quest", "quest_id=1|quest_category=1|quest_type=1|stamina=5",
				"quest_id=2|quest_category=4|quest_type=1|stamina=8", "quest_id=10100018|quest_category=1|quest_type=1|stamina=5");
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			var user = File.ReadAllText(split).TrimEnd();
			File.WriteAllText(split, user.Substring(0, user.Length - 1) + ", \"tUserQuestList\": [ { \"questId\": 10100018, \"clearCount\": 1 } ] }");
			// the event page's standing unit asks for unit 0's skeleton
			var bundles = Path.Combine(session.Data, "assetbundles");
			Directory.CreateDirectory(Path.Combine(bundles, "advunit", "0"));
			File.WriteAllText(Path.Combine(bundles, "advunit", "0", "0_skeletondata"), "0_SkeletonData");
			File.AppendAllText(Path.Combine(bundles, "catalog.txt"), "advunit/0/0_skeletondata\t14\t" +
				Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes("0_SkeletonData"))).ToLowerInvariant() + "\t0\n");

			const string Events = Area + "EventQuestEventSelectPageUI(Clone)/";
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 3\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 2\n" +
				"click " + Events + "tabDayOfWeek/btn\nwait 0.5\nshow\n" +
				"click " + Events + "listParent/EventSelectDayOfWeekButton(Clone)/btn\nwait 2\nshow");

			var list = Page(screens, "EventQuestEventSelectPageUI(Clone)");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(list, "EventSelectDayOfWeekButton"));
			Assert.Contains("txtDescription \"Every day\"", list);
			var quests = Page(screens, "DayOfWeekQuestSelectPageUI(Clone)");
			Assert.Contains("txtDifficulty \"2\"", quests);
			Assert.Contains("txtAmount \"8\"", quests);
		}
	}
}
