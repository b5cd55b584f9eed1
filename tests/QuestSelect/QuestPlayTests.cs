using System;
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

		// Jobs 4.1, 4.2, 4.7 and 4.8: Quest menu → Main → chapter 1 → its battle quest, whose info lists the mission reward, the
		// drop and the enemy; then the team page, a helper friend and a battle item, and departing sends them to quest/start.
		[Fact]
		public void AMainQuestIsInspectedAndDepartsWithTheTeamFriendAndItemChosen()
		{
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2.5\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\nshow\n" +
				"click " + Area + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/questBookArea/tabEnemy/btn\nwait 0.2\nshow\n" +
				"click " + Area + "QuestInfoView(Clone)/btnNext\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/friendMemberContentUI/btnFriend\nwait 1.5\n" +
				"click " + Area + "FriendSelectView(Clone)/scrollGrid/Viewport/Content/Item_0_1/userButton\nwait 1.5\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/questItems/btnItem\nwait 1.5\n" +
				"click " + Area + "QuestItemSettingView(Clone)/iconParent/ItemIcon(Clone)/button\nwait 0.2\n" +
				"click " + Area + "QuestItemSettingView(Clone)/btnDecide\nwait 1.5\nshow\n" +
				"click " + Area + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 1");

			Assert.Contains("txtChapterName \"Chapter 1\"", screens);
			Assert.Contains("txtTitle \"Main story - Chapter 1 - 1\"", screens);
			var info = Page(screens, "QuestInfoView(Clone)");
			Assert.Contains("txtDescription1 \"Clear with no unit down\"", info);
			var drops = screens.Substring(screens.IndexOf("QuestInfoView(Clone)"));
			Assert.Contains("txtAmount \"x5\"", drops);
			Assert.Contains("txtName \"Potion\"", drops);
			Assert.Contains("txtName \"Slime\"", info);
			var team = Page(screens, "DeckSelectForQuestView(Clone)");
			Assert.Contains("txtFriendName \"Helper B\"", team);
			Assert.Contains("txtAfterStamina \"15\"", team);

			var start = session.Server.Requests.Single(r => r.Path == "quest/start");
			var request = Spy.Quest.RequestStart.Parser.ParseFrom(start.Body);
			Assert.Equal((1, 1, 3), (request.QuestId, request.DeckNo, request.FriendUserId));
			Assert.Equal(new[] { 2 }, request.ItemIdList);
			Assert.Equal("Quest", SceneManager.GetActiveScene().name);
		}
	}
}
