using System;
using System.IO;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Adv
{
	// The places that play a scenario, clicked from the Player with the default data: entries of the scenario archive (Facility;
	// an event one unlocked with an item first), a story-only quest of the main quest list and the tutorial's story step, each
	// played on the text screen and ended with the request its page makes; and the archive's save of the tips a quest showed.
	[Collection("Master rows")]
	public class JobTests : IDisposable
	{
		/// <summary>
		/// Pages open under the default area; the scenario view opens over them in the front area.
		/// </summary>
		const string Page = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		const string Adv = "CanvasManager/uIAreaFitter/_rctFrontUIArea/AdvView(Clone)/";
		/// <summary>
		/// Ends with a newline and a wait, so the next command can be appended straight after it.
		/// </summary>
		const string Story = Page + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/StoryQuestButton(Clone)/button\nwait 1\n";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Each element is the text after one CanvasManager root line, one per show; whatever the
		/// Player prints before the first show is dropped, so screens[0] is the first show.
		/// </summary>
		static string[] Screens(string output) => output.Split("\nCanvasManager\n").Skip(1).ToArray();

		[Fact]
		public void AnArchiveEntryPlaysItsScenarioThroughTapsAChoiceAndTheBacklogThenIsMarkedRead()
		{
			var screens = Screens(session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnFacility\nwait 1\n" +
				"click " + Page + "FacilityTopView(Clone)/btnScenarioArchive\nwait 2\n" +
				"click " + Page + "ScenarioArchive(Clone)/tabMain/btn\nwait 0.1\n" +
				"click " + Page + "ScenarioArchive(Clone)/mainView/parent/MainContent(Clone)/button\nwait 1.5\n" +
				"click " + Story + "show\n" +
				$"click {Adv}tapArea\nclick {Adv}tapArea\nwait 0.2\nclick {Adv}tapArea\nwait 0.2\nshow\n" +
				$"click {Adv}selectMsg/Choice[2]/button\nwait 0.2\nclick {Adv}logButton\nshow\n" +
				$"click {Adv}logWindow/closeButton\nclick {Adv}tapArea\nclick {Adv}tapArea\nclick {Adv}tapArea\nwait 0.5\nshow"));

			Assert.Equal(4, screens.Length);
			Assert.Contains("messageText \"ようこそ、ジャラリオの街へ。\"", screens[0]);
			Assert.Contains("nameText \"アリア\"", screens[0]);
			Assert.Contains("messageText \"一緒に来てくれる？\"", screens[1]);
			Assert.Contains("\"また今度\"", screens[1]);
			// Cut at logWindow so the checks below see the backlog only, not the message window
			// showing the same lines.
			var log = screens[2].Substring(screens[2].IndexOf("logWindow"));
			Assert.Contains("messageText \"そっか、残念。\"", log);
			Assert.True(log.IndexOf("ようこそ、ジャラリオの街へ。") < log.IndexOf("一緒に来てくれる？"), log);
			// Two pieces means the line occurs exactly once in the backlog.
			Assert.Equal(2, log.Split("一緒に来てくれる？").Length); // each line once
			// Choice[2] took the other branch, so the first branch's reply never appears.
			Assert.DoesNotContain("ありがとう！", screens[2]);
			Assert.DoesNotContain("AdvView", screens[3]);
			Assert.Contains("txtQuestName \"Prologue\"", screens[3]);

			// Playing from the archive marks it read with archive/read for quest 2 and sends no
			// quest/ request at all.
			var read = session.Server.Requests.Single(r => r.Path == "archive/read");
			Assert.Equal(2, Spy.Archive.RequestRead.Parser.ParseFrom(read.Body).QuestId);
			Assert.DoesNotContain(session.Server.Requests, r => r.Path.StartsWith("quest/"));
		}

		// The backlog of a scenario longer than its window opens at its last lines; dragged down by three lines, it shows its
		// first lines, top to bottom.
		[Fact]
		public void TheBacklogDraggedDownShowsTheScenariosFirstLines()
		{
			var lines = string.Concat(Enumerable.Range(1, 8).Select(i => $"<msg speaker=\"アリア\" text=\"line {i}\" stop=\"true\" />"));
			// Replaces the scenario the story quest plays, written in the served form with
			// XmlToByte.
			File.WriteAllBytes(Path.Combine(session.Data, "assetbundles/adv/story/s_0001"),
				Jallalio.Adv.AdvCommandIO.XmlToByte($"<adv file=\"spyceadvfile\"><info><VoiceCueSheet value=\"\" /></info><command>{lines}</command></adv>"));
			const string Log = Adv + "logWindow/scrollGrid/m_Content/";
			var screens = Screens(session.Play(PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Page + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 1.5\n" +
				"click " + Page + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + Story + string.Concat(Enumerable.Repeat($"click {Adv}tapArea\nwait 0.2\n", 6)) + $"click {Adv}logButton\nshow\n" +
				$"drag {Log}Item_0_3 {Log}Item_0_1\nshow"));

			// The pattern ends at the closing quote after one digit, so a tenth line would not be
			// counted.
			var shown = screens.Select(s => System.Text.RegularExpressions.Regex.Matches(s.Substring(s.IndexOf("logWindow")), "messageText \"(line \\d)\"").Select(m => m.Groups[1].Value)).ToArray();
			Assert.Equal(new[] { "line 3", "line 4", "line 5", "line 6", "line 7" }, shown[0]);
			Assert.Equal(new[] { "line 1", "line 2", "line 3", "line 4", "line 5" }, shown[1]);
		}

		[Fact]
		public void AStoryQuestStartsItsScenarioAndClearsItWithTheStartTokenWhenSkippedAndLeavesTheList()
		{
			var screens = Screens(session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Page + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 1.5\n" +
				"click " + Page + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + Story + "show\n" +
				$"click {Adv}skipButton\nwait 0.5\nshow"));

			Assert.Contains("messageText \"ようこそ、ジャラリオの街へ。\"", screens[0]);
			Assert.DoesNotContain("AdvView", screens[1]);
			Assert.Contains("MainQuestQuestSelectPageUI(Clone)", screens[1]);
			// A cleared story-only quest leaves the quest list.
			Assert.DoesNotContain("Prologue", screens[1]);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// IndexOf gives -1 for a missing request, so this fails unless both were sent, start
			// first.
			Assert.True(paths.IndexOf("quest/start_adv") >= 0 && paths.IndexOf("quest/start_adv") < paths.IndexOf("quest/clear_adv"), string.Join(" ", paths));
			var clear = Spy.Quest.RequestClearAdv.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "quest/clear_adv").Body);
			Assert.Equal(2, clear.QuestId);
			// The clear must carry the token from the start request's reply.
			Assert.Equal("adv-token", clear.Token);
		}
		// As Unity does, the Player logs an exception of a click's handler and goes on.
		[Fact]
		public void ATapOnAScenarioThatFailedToLoadIsLoggedAndTheScenarioIsStillSkipped()
		{
			// Without its file the scenario cannot load; the tap's handler throws, and the skip
			// button must still end it.
			File.Delete(Path.Combine(session.Data, "assetbundles/adv/story/s_0001"));
			var screens = Screens(session.Play(PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Page + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 1.5\n" +
				"click " + Page + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + Story + $"click {Adv}tapArea\nclick {Adv}skipButton\nwait 0.5\nshow", out var log));

			Assert.Contains("Exception: System.NullReferenceException", log);
			Assert.DoesNotContain("AdvView", screens[0]);
			Assert.Contains("MainQuestQuestSelectPageUI(Clone)", screens[0]);
		}

		[Fact]
		public void TheTutorialsStoryStepPlaysTheScenarioItIsGivenWithoutTheMenuAndReportsItsEnd()
		{
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			// Setting tutorialStatus back from 5 to 2 makes the title lead into the tutorial's
			// scenario instead of home.
			File.WriteAllText(split, File.ReadAllText(split).Replace("\"tutorialStatus\": 5", "\"tutorialStatus\": 2"));
			// adv_start's reply names the scenario to play; adv_clear's reply sets tutorialStatus
			// back to 5.
			Tests.Boot.ServerData.Api(session.Data, "tutorial/adv_start", "{ \"scriptFile\": \"Story/s_0001\" }");
			Tests.Boot.ServerData.Api(session.Data, "tutorial/adv_clear", "{ \"tUser\": { \"userId\": 1, \"tutorialStatus\": 5 } }");
			// The tutorial opens its scenario in the default area, unlike Adv in the front area.
			const string Tutorial = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/AdvView(Clone)/";
			const string Skip = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/TutorialSkipButton(Clone)/btn";
			// Starts at the title, not ToHome, so the boot goes through the tutorial step.
			var output = session.Play("wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 1\nshow\n" +
				$"click {Tutorial}tapArea\nclick {Tutorial}tapArea\nwait 0.2\nclick {Tutorial}tapArea\nwait 0.2\n" +
				$"click {Tutorial}selectMsg/Choice/button\nwait 0.2\nshow\nclick {Tutorial}tapArea\nclick {Tutorial}tapArea\nclick {Tutorial}tapArea\nwait 0.5\n" +
				$"click {Tutorial}tapArea\nclick {Skip}");
			var screens = Screens(output);

			Assert.Contains("messageText \"ようこそ、ジャラリオの街へ。\"", screens[0]);
			Assert.Contains("TutorialSkipButton(Clone)", screens[0]);
			// The tutorial shows the scenario without its menu buttons.
			Assert.DoesNotContain("autoButton", screens[0]);
			Assert.Contains("messageText \"ありがとう！\"", screens[1]);
			// The scenario and its skip button have both left the screen.
			Assert.Contains($"nothing to click at {Tutorial}tapArea", output);
			// "nothing to click" is what the Player prints when a click path finds no object.
			Assert.Contains($"nothing to click at {Skip}", output);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			Assert.True(paths.IndexOf("tutorial/adv_start") >= 0 && paths.IndexOf("tutorial/adv_start") < paths.IndexOf("tutorial/adv_clear"), string.Join(" ", paths));
		}
		[Fact]
		public void AnEventArchiveEntryIsUnlockedWithAnItemThenPlaysAndIsMarkedRead()
		{
			// The festival entry is the second story button; both its lock and its play button sit
			// under it.
			const string Night = Page + "EventQuestQuestSelectPageUI(Clone)/questList/buttonParent/StoryQuestButton(Clone)[2]/";
			var screens = Screens(session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnFacility\nwait 1\n" +
				"click " + Page + "FacilityTopView(Clone)/btnScenarioArchive\nwait 2\n" +
				"click " + Page + "ScenarioArchive(Clone)/eventView/parent/EventContent(Clone)/button\nwait 1.5\n" +
				"click " + Night + "goScenarioLockout/btnScenarioLockout\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ArchiveReleasePopup(Clone)/btnDecide\nwait 1\n" +
				"click " + Night + "button\nwait 1\nshow\n" +
				$"click {Adv}skipButton\nwait 0.5\nshow"));

			// Unlocking spends one of the three items held, as the popup shows before it is
			// confirmed.
			Assert.Contains("txtMessage \"Use Potion to unlock Festival Night?\"", screens[0]);
			Assert.Contains("txtBeforeItemValue \"3\"", screens[0]);
			Assert.Contains("txtAfterItemValue \"2\"", screens[0]);
			Assert.Contains("messageText \"ようこそ、ジャラリオの街へ。\"", screens[1]);
			Assert.DoesNotContain("AdvView", screens[2]);
			Assert.Contains("txtQuestName \"Festival Night\"", screens[2]);
			// Quest 4 is both released and marked read.
			Assert.Equal(4, Spy.Archive.RequestRelease.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "archive/release").Body).QuestId);
			Assert.Equal(4, Spy.Archive.RequestRead.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "archive/read").Body).QuestId);
			// The spent item is also taken from the local user's item 1.
			Assert.Equal(2, Jallalio.LocalUser.Instance.FindItem(1).amount);
		}

		// The archive opened after a quest (departed, then retired) saves the tips that the quest's loading screen showed.
		[Fact]
		public void TheArchiveOpenedAfterAQuestSavesTheTipsItsLoadingShowed()
		{
			const string Pause = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/QuestPauseView(Clone)/";
			// Kept as raw output, so the checks below search every screen and every message the
			// Player printed.
			var screens = session.Play(PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnQuest\nwait 3\n" +
				"click " + Page + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\n" +
				"click " + Page + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + Page + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\n" +
				"click " + Page + "QuestInfoView(Clone)/btnNext\nwait 1.5\nclick " + Page + "DeckSelectForQuestView(Clone)/btnQuestStart\nwait 9\n" +
				"click SceneContext/view/headerUI/btnPause\nwait 0.5\nclick " + Pause + "tabRetire/btn\nwait 0.3\nclick " + Pause + "retireView/btn\nwait 4\n" +
				"click AccordionMenuPresenter/view/btnOpen/btn\nwait 1\nclick AccordionMenuPresenter/view/btnFacility\nwait 2\n" +
				"click " + Page + "FacilityTopView(Clone)/btnScenarioArchive\nwait 2\nshow");

			// Any click that missed its target would print this.
			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			// The quest's loading showed tip 1; opening the archive saves exactly that one.
			Assert.Equal(new[] { 1 }, Spy.Tips.RequestSave.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "tips/save").Body).TipsIdList);
		}
	}
}
