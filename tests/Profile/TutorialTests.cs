using System;
using System.IO;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Profile
{
	// The first-run tutorial as a new user runs it, from the Title tap, as far as the tutorial battle and the tutorial gacha (which the
	// battle and gacha pages run).
	[Collection("Master rows")]
	public class TutorialTests : IDisposable
	{
		const string Popups = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		const string NamePopup = Popups + "ChangeNamePopupForTutorial(Clone)/";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		// 13.1: a user at UserEntry who disagrees to the terms stays at the Title; tapping it again, they read the terms and
		// agree, an empty name can't be sent and one with an NG word is refused, the name is registered, the first scenario plays (ADV1),
		// and its skip (declined once) moves the tutorial on to the tutorial gacha on the Home scene.
		[Fact]
		public void ANewUserAgreesNamesThemselvesSeesTheFirstScenarioAndSkipsToTheGacha()
		{
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			// Replace does nothing when the exact text "tutorialStatus": 5 is absent, for example
			// with other spacing or another value. The test would then start from the data's own
			// status instead of the one wanted.
			File.WriteAllText(split, File.ReadAllText(split).Replace("\"tutorialStatus\": 5", "\"tutorialStatus\": 1"));
			// Order matters. The empty name is shown with its send disabled before anything is
			// typed. The NG name's refusal popup is closed before the real name is typed. The skip
			// is first declined with btnNegative, then accepted.
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnTitleImage\nwait 1.5\nshow\n" +
				"click " + Popups + "TermsOfServiceChoicePopup(Clone)/btnDisagree\nwait 0.3\nshow\nclick SceneContext/titleView/btnTitleImage\nwait 1.5\nshow\n" +
				"click " + Popups + "TermsOfServiceChoicePopup(Clone)/btnRead\nwait 0.3\nshow\nclick " + Popups + "TermsOfServicePopup(Clone)/btnClose\nwait 0.3\n" +
				"click " + Popups + "TermsOfServiceChoicePopup(Clone)/btnAgree\nwait 0.3\nshow\ntype " + NamePopup + "inputField 運営\nclick " + NamePopup + "btnPositive\nwait 0.3\nshow\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.3\ntype " + NamePopup + "inputField Alice\nclick " + NamePopup + "btnPositive\nwait 0.3\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.5\nclick " + Popups + "CommonPopup(Clone)/btnPositive\nwait 1.5\nshow\n" +
				"click " + Popups + "TutorialSkipButton(Clone)/btn\nwait 0.3\nclick " + Popups + "CommonPopup(Clone)/btnNegative\nwait 0.3\n" +
				"click " + Popups + "TutorialSkipButton(Clone)/btn\nwait 0.3\nclick " + Popups + "CommonPopup(Clone)/btnPositive\nwait 3\nshow");
			// Checked first, because the later asserts mean nothing if a step of the script found
			// nothing to act on.
			Assert.DoesNotContain("nothing to", screens);

			// shown at the first tap, closed by the disagreement, shown again at the second tap
			Assert.Equal(2, screens.Split("TermsOfServiceChoicePopup(Clone)\n").Length - 1);
			Assert.Contains("TermsOfServicePopup(Clone)", screens);
			Assert.Contains("btnPositive [button disabled]", screens);
			Assert.Contains("txtMessage \"The text contains a word that cannot be used.\"", screens);
			// Single means register_name goes out exactly once, so the NG name must be refused
			// without a register_name request.
			Assert.Equal("Alice", Spy.Tutorial.RequestRegisterName.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "tutorial/register_name").Body).UserName);
			Assert.Contains("messageText \"ようこそ、ジャラリオの街へ。\"", screens);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// IndexOf gives -1 for a missing path, so a missing adv_start fails here. The presence
			// of register_name is already proven above.
			Assert.True(paths.IndexOf("tutorial/register_name") < paths.IndexOf("tutorial/adv_start"));
			Assert.Equal(30, Spy.Tutorial.RequestUpdateProgress.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "tutorial/update_progress").Body).Status);
			Assert.Contains("tutorial/gacha_info", paths);
			// Only the last dump of the default area counts, so the gacha must be where the
			// tutorial ends. Substring throws if that area never appears.
			Assert.Contains("TutorialGacha(Clone)", screens.Substring(screens.LastIndexOf("_rctDefaultUIArea")));
		}

		// 13.1: a user resuming at ADV1 plays the first scenario through (its choice taken) to its end, which is cleared on the
		// server, and the tutorial moves on to its battle in the Quest scene.
		[Fact]
		public void TheFirstScenarioPlayedThroughLeadsToTheTutorialBattle()
		{
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			File.WriteAllText(split, File.ReadAllText(split).Replace("\"tutorialStatus\": 5", "\"tutorialStatus\": 2"));
			const string Adv = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/AdvView(Clone)/";
			var tap = "click " + Adv + "tapArea\nwait 0.3\n";
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnTitleImage\nwait 1.5\n" + tap + tap + tap + tap + "show\n" +
				"click " + Adv + "selectMsg/Choice/button\nwait 0.3\n" + tap + tap + "show\n" + tap + "wait 1");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("label \"もちろん\"", screens);
			Assert.Contains("messageText \"アリアは去っていった。\"", screens);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			Assert.True(paths.IndexOf("tutorial/adv_start") < paths.IndexOf("tutorial/adv_clear"));
			// The scenario's end moves the status locally, as the next asserts check, without any
			// update_progress request.
			Assert.DoesNotContain("tutorial/update_progress", paths);
			Assert.Equal(Jallalio.Tutorial.TutorialStatus.Quest1, Jallalio.LocalUser.Instance.UserTutorial.TutorialStatus.Value);
			Assert.Equal(Jallalio.LevelManager.SceneType.Quest, Jallalio.LevelManager.Instance.CurrentScene);
		}

		// 13.1 and 3.12: a user resuming at Quest1 fights the tutorial battle with the team of the tutorial data (ScriptableObjects/
		// TutorialQuestData): its how-to-play popup opens at the wave's start; once closed, the battle is won, its clear moves the
		// tutorial on (update_progress, no quest/clear) to the tutorial gacha on the Home scene.
		[Fact]
		public void TheTutorialBattleWonLeadsToTheTutorialGacha()
		{
			var split = Path.Combine(session.Data, "api", "load", "split.json");
			File.WriteAllText(split, File.ReadAllText(split).Replace("\"tutorialStatus\": 5", "\"tutorialStatus\": 3"));
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnTitleImage\nwait 8\nshow\n" +
				"click " + Popups + "EventHowToPlayPopup(Clone)/btnTitleClose\nwait 15\nshow");
			Assert.DoesNotContain("nothing to", screens);

			// This is the part before the Home menu first appears, which holds the battle's dumps.
			// If the menu never appears, it is the whole text.
			var battle = screens.Split("AccordionMenuPresenter")[0];
			Assert.Contains("EventHowToPlayPopup(Clone)", battle);
			// [3] names the third status panel, so the tutorial team fields at least three units.
			Assert.Contains("StatusUI(Clone)[3]", battle);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			Assert.DoesNotContain("quest/clear", paths);
			Assert.Equal(30, Spy.Tutorial.RequestUpdateProgress.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "tutorial/update_progress").Body).Status);
			Assert.Contains("TutorialGacha(Clone)", screens.Substring(screens.LastIndexOf("_rctDefaultUIArea")));
		}
	}
}
