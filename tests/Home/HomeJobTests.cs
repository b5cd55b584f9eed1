/*
 * Plays Home from the Title through a PlayerSession and checks the dumped screens and the API
 * paths its server recorded. Tests that need other answers edit the session's copy of the JSON
 * data, or write answers through ServerData, before Play. The callback passed to Play runs at each
 * '#' line of the script, as the two voice states recorded by the first test show.
 */
using System;
using System.IO;
using System.Linq;
using Jallalio;
using Jallalio.Home;
using Tests.Player;
using Xunit;

namespace Tests.Home
{
	// The Home jobs played from the Title as a user plays them, on the server stand-in's default data (or a test's copy of it):
	// the top page and its unit's talk (9.1, 9.2) with the router, menu, header and back button (1.9, 1.10), deep links
	// from a banner and a mission (1.11) to the notices (9.5), campaigns (9.4), the login bonus (9.3), the present box (9.6),
	// achievements (9.7) and stamina recovery (9.8).
	[Collection("Master rows")]
	public class HomeJobTests : IDisposable
	{
		/// <summary>
		/// These are path prefixes for the menu, the header's top page group, the default page area
		/// and the overlay popup area.
		/// </summary>
		const string Menu = "AccordionMenuPresenter/view/", Header = "CommonHeaderPresenter/groupForTopPage/";
		const string Page = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/", Popup = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		// The API calls the server got (not the files it served).
		string[] Paths() => session.Server.Requests.Select(r => r.Path)
			.Where(p => !new[] { "assetbundles/", "others/", "sqlites/", "images/" }.Any(p.StartsWith)).ToArray();

		/// <summary>
		/// Returns the text from the last occurrence of from onward. It throws when from is absent.
		/// </summary>
		static string Last(string screens, string from) => screens.Substring(screens.LastIndexOf(from));

		[Fact]
		public void TheTopsUnitSpeaksWhenTappedAndTheMenuOpensAPageUnderTheHeadersTitleThatBackLeavesForTheTop()
		{
			var voices = new System.Collections.Generic.List<CriAtomSource.Status>();
			// The script waits, shows the top, taps the unit, then opens Achievements from the
			// menu and goes back. The two '#' lines record the voice player's status at each
			// point.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nshow\nclick SceneContext/topView/unitArea/btnUnitOne\nwait 0.5\n# talking\nwait 1\n# talked\n" +
				"click " + Menu + "btnAchievement/btn\nwait 1.5\nshow\nclick CommonHeaderPresenter/back/btn\nwait 1.5\n",
				_ => voices.Add(SoundManager.Instance.AdvUnitVoicePlayer.CRIAtomSource.status));

			Assert.Contains("btnUnitOne [button]", screens);
			// The first entry, at "# talking", is Playing, and the second, at "# talked", is
			// PlayEnd.
			Assert.Equal(new[] { CriAtomSource.Status.Playing, CriAtomSource.Status.PlayEnd }, voices);
			Assert.Contains("txtTitle \"Achievements\"", Last(screens, "CommonHeaderPresenter"));
			Assert.Contains("AchievementUI(Clone)", screens);
			// Counted from the first mypage/index, the achievements page fetches its list, and
			// going back to the top fetches mypage/index again.
			Assert.Equal(new[] { "mypage/index", "achievement/get_list", "mypage/index" }, Paths().SkipWhile(p => p != "mypage/index"));
			Assert.Equal(PageType.Top, HomePresenter.Instance.CurrentPage.PageType);
			Assert.True(AccordionMenuPresenter.Instance.IsOpen.Value);
		}

		[Fact]
		public void ABannerOpensTheNoticeItNamesAndTheCampaignButtonListsTheCampaignsOnNow()
		{
			// The script opens the campaign popup, closes it, and then taps the first header
			// banner.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick " + Menu + "btnCampaign\nwait 0.5\nshow\n" +
				"click " + Popup + "CampaignPopup(Clone)/btnTitleClose\nwait 0.5\n" +
				"click " + Header + "banners/loopList/scroll/scrollRect/m_Content/itemBase(Clone)/btn\nwait 2\nshow\n");

			// Cutting at the last InfoPageUI keeps the checks on the popup's dump from before the
			// banner opened the notices.
			var campaign = Last(screens.Substring(0, screens.LastIndexOf("InfoPageUI")), "CampaignPopup(Clone)");
			Assert.Contains("txtTitle \"Gold campaign\"", campaign);
			Assert.Contains("txtDescription \"Quest gold up\"", campaign);
			Assert.Contains("text \"ようこそ\"", Last(screens, "InfoPageUI"));
			// Opening the notice from the banner marks it as read after the index is fetched.
			Assert.Equal(new[] { "information/index", "information/read" }, Paths().SkipWhile(p => p != "information/index"));
			// The last request is the read request, and it names notice 1.
			Assert.Equal(1, Spy.Information.RequestRead.Parser.ParseFrom(session.Server.Requests.Last().Body).InformationId);
		}

		[Fact]
		public void ABannerNamingAnExpiredNoticeOpensTheNoticesWithoutOpeningOrReadingIt()
		{
			// Swaps the notice's end time for an earlier one that the test expects to be past, so
			// the banner's notice counts as expired.
			var index = Path.Combine(session.Data, "api/information/index.json");
			File.WriteAllText(index, File.ReadAllText(index).Replace("2037-12-31 23:59:59", "2026-12-11 00:00:00"));
			// The out parameter captures the log, which must show no exception.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick " + Header + "banners/loopList/scroll/scrollRect/m_Content/itemBase(Clone)/btn\nwait 2\nshow\n", out var log);

			Assert.DoesNotContain("ようこそ", Last(screens, "InfoPageUI"));
			Assert.DoesNotContain("Exception", log);
			// Only the index is fetched, with no read request.
			Assert.Equal(new[] { "information/index" }, Paths().SkipWhile(p => p != "information/index"));
		}
	

		[Fact]
		public void AReceivedPresentLeavesTheBoxAndItsGoldReachesTheUser()
		{
			var box = Page + "PresentBoxView(Clone)/";
			// At "# received", the callback empties get_list's answer, so any fetch of the list
			// after receiving finds no presents.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick " + Header + "present/btn\nwait 1.5\nshow\n# received\n" +
				"click " + box + "contentParent/PresentBoxContent(Clone)/btnReceive\nwait 1\nshow\n",
				_ => Tests.Boot.ServerData.Api(session.Data, "present/get_list", "{}"));

			// The dump before the receive popup shows a Gold present in the box.
			Assert.Contains("txtResourceName \"Gold\"", screens.Substring(0, screens.IndexOf("ReceivePopup")));
			var after = Last(screens, "CanvasManager");
			Assert.Contains("txtName \"Gold\"", Last(after, "ReceivePopup(Clone)"));
			Assert.DoesNotContain("PresentBoxContent(Clone)", after);
			// Receiving the present raises the user's gold to 2000.
			Assert.Equal(2000, LocalUser.Instance.Gold.Value);
			Assert.Equal(1, Spy.Present.RequestReceive.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "present/receive").Body).PresentBoxId);
		}

		[Fact]
		public void AClearedAchievementsRewardIsReceivedAndItLeavesTheList()
		{
			// Item_0_0 is the first cell of the achievement grid.
			var item = Page + "AchievementUI(Clone)/scrollGrid/m_Content/Item_0_0/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick " + Menu + "btnAchievement/btn\nwait 1.5\nshow\n" +
				"click " + item + "btnReceive\nwait 1\nshow\nclick " + item + "btnConfirm\nwait 0.5\nshow\n");

			// The list is read from the dump before the confirm button appears.
			var list = Last(screens.Substring(0, screens.IndexOf("btnConfirm")), "AchievementUI(Clone)");
			Assert.Contains("txtDescription \"Clear 3 quests\"", list);
			Assert.Contains("txtProgress \"3/3\"", list);
			Assert.Contains("txtAmount \"x500\"", list);
			Assert.Contains("txtGold \"1,500\"", Last(screens, "CommonHeaderPresenter"));
			// Splitting at SceneContext limits the check to the achievement dump itself.
			Assert.DoesNotContain("Item_0_0", Last(screens, "AchievementUI(Clone)").Split("SceneContext")[0]);
			Assert.Equal(1, Spy.Achievement.RequestReceive.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "achievement/receive").Body).AchievementId);
			// The menu's achievement mark is off once the reward has been received.
			Assert.False(AccordionMenuPresenter.Instance.AchievementExclamation.Value);
		}

		[Fact]
		public void StaminaIsRecoveredWithCrystalsFromTheHeader()
		{
			// Sets recoverEndTime 1800 seconds past now, so the stamina is still recovering when
			// Home loads.
			File.WriteAllText(Path.Combine(session.Data, "api/load/split.json"),
				File.ReadAllText(Path.Combine(session.Data, "api/load/split.json")).Replace("\"recoverEndTime\": 0", "\"recoverEndTime\": " + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1800)));
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nshow\nclick " + Header + "stamina/btnPlus\nwait 1\n" +
				"click " + Popup + "StaminaRecoverPopup(Clone)/btnUseCrystal\nwait 0.5\nshow\n" +
				"click " + Popup + "StaminaRecoverCrystalUsePopup(Clone)/btnOK\nwait 1\nshow\n");

			// Before the recovery, the header shows 10 of a maximum of 20.
			Assert.Contains("txtStamina \"10/20\"", screens);
			var confirm = Last(screens.Substring(0, screens.LastIndexOf("StaminaRecoverResultPopup")), "StaminaRecoverCrystalUsePopup(Clone)");
			Assert.Contains("txtMsgNormal \"Use 5 crystals to recover stamina?\"", confirm);
			// Worked number: after spending 5 crystals, the user has 95 left.
			Assert.Contains("txtAfterCrystal \"95\"", confirm);
			var result = Last(screens, "StaminaRecoverResultPopup(Clone)");
			Assert.Contains("txtAfterStamina \"30\"", result);
			// The recovered stamina of 30 is shown over the maximum of 20.
			Assert.Contains("txtStamina \"30/20\"", result);
			Assert.Contains("txtCrystal \"95\"", result);
			// Counted from the first stamina call, opening the popup fetches its information and
			// the OK button sends the recovery request.
			Assert.Equal(new[] { "user/get_stamina_recover", "user/stamina_recover" }, Paths().SkipWhile(p => p != "user/get_stamina_recover"));
		}
	

		// 1.13: a ban whose period holds the server's today is warned of on the Home top.
		[Fact]
		public void ABanWhosePeriodHoldsTodayIsWarnedOfOnTheTop()
		{
			var file = Path.Combine(session.Data, "api", "mypage", "index.json");
			// The ban period is written nine hours ahead of UTC, starting a day before this time
			// and ending thirty days after it.
			var now = DateTime.UtcNow.AddHours(9);
			// The ban is inserted before the "presentCount" key, so it lands in the same object.
			// The doubled braces write a literal closing brace in the interpolated string.
			File.WriteAllText(file, File.ReadAllText(file).Replace("\"presentCount\"", "\"tUserBan\": { \"id\": 1, \"noticeMessage\": \"You are warned.\", " +
				$"\"startAt\": \"{now.AddDays(-1):yyyy-MM-dd HH:mm:ss}\", \"endAt\": \"{now.AddDays(30):yyyy-MM-dd HH:mm:ss}\" }}, \"presentCount\""));
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nshow");

			Assert.Contains("txtMessage \"You are warned.\"", Last(screens, "CommonPopup(Clone)"));
		}

		// the user's login bonus of the day: its second day
		void LoginBonus(int id)
		{
			// The Replace needs the exact text "presentCount": 1, with its trailing comma. The id
			// chooses the bonus: the tests use 1 for the walking bonus and 2 for the event bonus.
			var index = Path.Combine(session.Data, "api/mypage/index.json");
			File.WriteAllText(index, File.ReadAllText(index).Replace("\"presentCount\": 1,",
				"\"presentCount\": 1, \"tUserLoginBonusList\": [ { \"loginBonusId\": " + id + ", \"sheetId\": 1, \"day\": 1 } ],"));
		}

		[Fact]
		public void TheLoginBonusWalksToTheDaysRewardAndTheCharacterSpeaksBeforeTheTop()
		{
			LoginBonus(1);
			var adv = Page + "LoginBonusUI(Clone)/advRoot/AdvView(Clone)/";
			// The script shows the bonus twice, then taps twice through the character's lines and
			// waits for the top.
			var screens = session.Play(PlayerSession.ToHome + "wait 3\nshow\nwait 2\nshow\n" + string.Concat(Enumerable.Repeat("click " + adv + "tapArea\nwait 0.7\n", 2)) + "wait 1\nshow\n");

			// The search is bounded at the first SceneContext after the bonus UI, so the dayText
			// comes from the bonus's own dump.
			Assert.Contains("dayText \"2Day\"", screens.Substring(0, screens.IndexOf("SceneContext", screens.IndexOf("LoginBonusUI(Clone)"))));
			Assert.Contains("txtMsg \"You got Gold x100", screens);
			Assert.Contains("nameText \"アリア\"", screens);
			// Find returns null because the bonus UI is gone and the top's unit button is showing.
			Assert.Null(UnityEngine.UI.TextScreen.Find(Page + "LoginBonusUI(Clone)"));
			Assert.NotNull(UnityEngine.UI.TextScreen.Find("SceneContext/topView/unitArea/btnUnitOne"));
		}
	

		[Fact]
		public void TheEventLoginBonusShowsEachOfItsDaysAndEndsAfterTheRewardByTaps()
		{
			LoginBonus(2);
			const string Bonus = "CanvasManager/defaultCanvas/event_1(Clone)/";
			// The two taps on the screen button first show the reward and then end the bonus.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nshow\nclick " + Bonus + "screenButton\nwait 0.5\nshow\nclick " + Bonus + "screenButton\nwait 1\n");

			// The newline and indentation require the fourth reward's dayText to sit directly
			// under it.
			Assert.Contains("rewardUIPrefab(Clone)[4]\n          dayText \"4Day\"", screens);
			Assert.Contains("txtMsg \"You got Gold x200 gold.\"", Last(screens, "event_1(Clone)"));
			Assert.Null(UnityEngine.UI.TextScreen.Find(Bonus));
			Assert.NotNull(UnityEngine.UI.TextScreen.Find("SceneContext/topView/unitArea/btnUnitOne"));
		}

		[Fact]
		public void AnUnclearedAchievementsGoButtonLeadsToThePageItsConditionNames()
		{
			// Condition 1 is given the Info transition, so its go button leads to the notices.
			Tests.Boot.ServerData.Table(session.Data, "AchievementCondition", "condition_id=1|description=Read the news|transition_id=" + (int)TransitionType.Info);
			// The one achievement has no clear flag and a base count of 3, so it shows as 0/3.
			Tests.Boot.ServerData.Api(session.Data, "achievement/get_list", "{ \"tUserAchievementList\": [ { \"achievementId\": 1, " +
				"\"updatedAt\": \"2026-12-10 00:00:00\", \"baseCount\": 3, \"transitionValue\": 1 } ] }");
			var item = Page + "AchievementUI(Clone)/scrollGrid/m_Content/Item_0_0/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick " + Menu + "btnAchievement/btn\nwait 1.5\nclick " + item + "btnDetail\nwait 0.5\nshow\n" +
				"click " + Popup + "AchievementTransitionPopup(Clone)/btnPositive\nwait 2\nshow\n");

			Assert.Contains("txtProgress \"0/3\"", screens);
			Assert.Contains("txtMessage \"" + WordManager.GetWord("achieve_msg_to_info") + "\"", Last(screens, "AchievementTransitionPopup(Clone)"));
			Assert.Contains("text \"ようこそ\"", Last(screens, "InfoPageUI"));
			// After the list, the transition opens the notices and reads one of them.
			Assert.Equal(new[] { "achievement/get_list", "information/index", "information/read" }, Paths().SkipWhile(p => p != "achievement/get_list"));
		}
	}
}
