/*
 * Plays the gacha from the Home menu through a PlayerSession, which runs a script of click, wait
 * and show commands and returns the text dumps that its show commands produce. Each test checks
 * those dumps and the requests that the session's server recorded. Every script starts with
 * ToGacha and builds its object paths from the List, Normal and Overlay prefixes.
 * PlayToTheEffectsEnd hooks PlayerLoop.Update around a single Play call so that a draw's effect
 * can reach its end state. xUnit creates a new instance for each test, so each test gets its own
 * session, and Dispose ends that session afterwards.
 */
using System;
using System.Linq;
using System.Reflection;
using Jallalio.Home;
using Jallalio.Home.Gacha;
using Tests.Player;
using UnityEngine;
using Xunit;

namespace Tests.Gacha
{
	// The gacha as a user plays it from the Home menu on the server stand-in's default data: the banners (5.1), their rates (5.4),
	// the featured unit and the step-up details (5.5), a draw (5.2) with its effect and results (5.3), a draw refused for want
	// of crystals, and the tutorial gacha after its story (13.2).
	[Collection("Master rows")]
	public class GachaPlayerTests : IDisposable
	{
		/// <summary>
		/// This is the root of the gacha list page in the default UI area. Normal extends it down
		/// to the normal gacha inside the first list item.
		/// </summary>
		const string List = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/GachaListUI(Clone)";
		/// <summary>
		/// A name with no bracket index picks the first sibling of that name. The scripts below
		/// write a bracket index such as [2] to reach a later sibling.
		/// </summary>
		const string Normal = List + "/scroll/scroll/scrollRect/m_Content/itemBase(Clone)/NormalGacha(Clone)";
		/// <summary>
		/// The trailing slash lets popup names be appended directly, as in Overlay +
		/// "CommonPopup(Clone)".
		/// </summary>
		const string Overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		/// <summary>
		/// The 1.5 second wait gives the gacha page time to open before the next command looks for
		/// its objects.
		/// </summary>
		const string ToGacha = PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnGacha/btn\nwait 1.5\n";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Returns the text from the last occurrence of from to the end, so assertions read the
		/// most recent dump of that object. If from never appears, LastIndexOf returns -1 and
		/// Substring throws.
		/// </summary>
		static string Last(string screens, string from) => screens.Substring(screens.LastIndexOf(from));

		// The effect's animator controller is art of the absent prefab: once the effect has shown a second, the test enters the
		// controller's last state ("End") as the controller would.
		string PlayToTheEffectsEnd(string commands)
		{
			// This counts only the updates on which a GachaEffectView exists.
			var frames = 0;
			Action end = () =>
			{
				// Because of the short circuit, frames grows only while the view exists. The
				// handler acts just once, on the 30th such update, because every later count fails
				// the != 30 test and returns.
				if (UnityEngine.Object.FindObjectOfType<GachaEffectView>() == null || ++frames != 30) return;
				// A new Animator played into "End" supplies an AnimatorStateInfo for the state
				// name that the page's EnterState expects.
				var animator = new GameObject("controller").AddComponent<Animator>();
				animator.Play("End");
				// gachaEffectPage is a private instance field that is read by reflection. If the
				// field is renamed, GetField returns null and this line throws.
				var page = typeof(HomePresenter).GetField("gachaEffectPage", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(HomePresenter.Instance);
				((GachaEffectPage)page).EnterState(animator.GetCurrentAnimatorStateInfo(0));
			};
			// The handler is added before Play and removed in finally, so it never outlives this
			// Play call, even when Play throws.
			PlayerLoop.Update += end;
			try { return session.Play(commands); }
			finally { PlayerLoop.Update -= end; }
		}

		[Fact]
		public void TheListShowsTheBannersWithTheirRatesFeaturedUnitAndStepUpDetails()
		{
			// The script shows the list, then opens and closes the rate popup, then opens and
			// closes the featured unit popup. It then scrolls right to the second item and opens
			// its step-up detail.
			var screens = session.Play(ToGacha + "show\n" +
				$"click {Normal}/gachaDetail/btnDetail\nwait 0.5\nshow\nclick {Overlay}GachaRatePopup(Clone)/btnTitleClose\nwait 0.5\n" +
				$"click {Normal}/unitDetail1/btnDetail\nwait 0.5\nshow\nclick {Overlay}GachaFeatureUnitDetailPopup(Clone)/btnTitleClose\nwait 0.5\n" +
				$"click {List}/btnRightArrow\nwait 0.5\nclick {List}/scroll/scroll/scrollRect/m_Content/itemBase(Clone)[2]/StepupGacha(Clone)/gachaDetail/btnStepDetail\nwait 0.5\nshow");

			// This reads from the first dump of the list onward, so the step-up item's text in
			// later dumps is also covered.
			var list = screens.Substring(screens.IndexOf("GachaListUI(Clone)"));
			Assert.Contains("txtUnitName \"Alma\"", list);
			Assert.Contains("txtMsg \"10 times\"", list);
			Assert.Contains("txtAmount \"500\"", list);
			Assert.Contains("txtStep \"Step1\"", list);
			Assert.Contains("txtAmount \"100\"", list);
			// Because Last is used, the rate checks read the popup's own dump and not the list
			// behind it.
			var rates = Last(screens, "GachaRatePopup(Clone)");
			Assert.Contains("txtGachaTitle \"Normal Gacha\"", rates);
			Assert.Contains("txtName \"Alma Alma\"", rates);
			Assert.Contains("txtRate \"100.000%\"", rates);
			var feature = Last(screens, "GachaFeatureUnitDetailPopup(Clone)");
			Assert.Contains("txtSkillName \"Rising Blade\"", feature);
			// The step-up detail is an overlay page, so the test looks for it in the last dump of
			// the overlay canvas.
			Assert.Contains("StepupDetailOverlayPageUI(Clone)", Last(screens, "overlayCanvas"));
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// Single throws unless exactly one rate_list request was made, and that request must
			// carry gacha id 1, the normal gacha whose rates were opened.
			Assert.Equal(1, Spy.Gacha.RequestRateList.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "gacha/rate_list").Body).GachaId);
			Assert.Contains("gacha/list", paths);
			// Any error popup anywhere in the run fails the test.
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		[Fact]
		public void ADrawSpendsTheCrystalsTheServerSaysAndItsEffectEndsOnTheResults()
		{
			// The first execute button opens a confirmation CommonPopup, and its positive button
			// confirms the draw. The 4 second wait covers the effect, which PlayToTheEffectsEnd
			// ends, and the opening of the results.
			var screens = PlayToTheEffectsEnd(ToGacha + $"click {Normal}/gachaDetail/executeButtons/btn\nwait 0.5\nshow\n" +
				$"click {Overlay}CommonPopup(Clone)/btnPositive\nwait 4\nshow");

			// The confirmation names the 50 crystal cost and the 100 crystals owned. The assertion
			// checks only this prefix of the message.
			Assert.Contains("txtMessage \"Use 50 Crystal to draw Normal Gacha 1 times? (you have 100", screens);
			var draw = Spy.Gacha.RequestDraw.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "gacha/draw").Body);
			// The draw request names gacha 1 and detail 1, and its exchange flag is false.
			Assert.Equal((1, 1, false), (draw.GachaId, draw.DetailId, draw.IsExchangeCrystal));
			// Worked number: the user had 100 crystals and the draw cost 50, so 50 are left.
			Assert.Equal(50, Jallalio.LocalUser.Instance.CrystalTotal.Value);
			var result = Last(screens, "GachaResultPageUI(Clone)");
			// A one-time draw puts exactly one GachaResultIcon on the results page.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(result, "GachaResultIcon"));
			// The newline and indentation in the expected text require txtAmount "50" to follow
			// directly under the "Free" notes in the dump.
			Assert.Contains("txtNotes \"Free\"\n              txtAmount \"50\"", result);
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		[Fact]
		public void ADrawCostingMoreCrystalsThanTheUserHasIsRefusedWithAnOfferToBuySome()
		{
			// executeButtons[2] is the second execute button, the draw whose cost exceeds the
			// user's crystals.
			var screens = session.Play(ToGacha + $"click {Normal}/gachaDetail/executeButtons[2]/btn\nwait 0.5\nshow");

			// The refusal appears as an overlay popup and not as the draw confirmation.
			Assert.Contains("txtMessage \"Not enough crystals. Buy some?\"", Last(screens, "_rctOverlayUIArea"));
			// The refusal happens on the client, so no gacha/draw request ever reaches the server.
			Assert.DoesNotContain(session.Server.Requests, r => r.Path == "gacha/draw");
		}

		// 13.1, 13.2: a user at the tutorial's gacha step sees its story (adv/tutorial/t_005 of the default data), draws the
		// tutorial gacha once for free; once its effect ends (entered by the test, see above) the results' "tutorial end" button
		// leads to the Home top with the tutorial over.
		[Fact]
		public void TheTutorialGachaComesAfterItsStoryDrawsOnceForFreeAndEndsTheTutorial()
		{
			// Both answers in the session's own copy of the data get the same tutorialStatus
			// change, so the session starts at the tutorial step that the test plays.
			foreach (var api in new[] { "load/split", "mypage/index" })
			{
				var file = System.IO.Path.Combine(session.Data, "api", api + ".json");
				// Replace matches only this exact text, with one space after the colon. A file
				// formatted any other way is left unchanged without an error.
				System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("\"tutorialStatus\": 5", "\"tutorialStatus\": 4"));
			}
			// This writes the tutorial gacha's answer: one gacha whose single detail draws once,
			// with an execution limit of 1. The list shows that limit as "1 left".
			Tests.Boot.ServerData.Api(session.Data, "tutorial/gacha_info", "{ \"mGacha\": { \"gachaId\": 1, \"gachaType\": 1, \"name\": \"Tutorial Gacha\", \"backgroundId\": 1 }, " +
				"\"mGachaNormalDetail\": { \"gachaId\": 1, \"detailId\": 1, \"drawCount\": 1, \"resourceType\": 6, \"resourceId\": 3, \"executionLimit\": 1 } }");
			// This is the root of the story view whose tapArea and choice button the script
			// clicks.
			const string Adv = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/AdvView(Clone)/";
			// The script taps 8 times, clicks the one choice and taps 2 more times. If the story's
			// length changes, the later click on TutorialGacha will not find its button.
			var taps = string.Concat(Enumerable.Repeat($"click {Adv}tapArea\nwait 0.3\n", 8)) + $"click {Adv}selectMsg/Choice/button\nwait 0.3\n" +
				string.Concat(Enumerable.Repeat($"click {Adv}tapArea\nwait 0.3\n", 2));
			// The script waits for the title, taps it, reads through the story, then executes the
			// tutorial gacha and confirms. It waits for the effect and results, then presses the
			// results page's button.
			var screens = PlayToTheEffectsEnd("wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 3\n" + taps +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/TutorialGacha(Clone)/gachaDetail/executeButtons/btn\nwait 0.5\nshow\n" +
				$"click {Overlay}CommonPopup(Clone)/btnPositive\nwait 4\nshow\nclick CanvasManager/uIAreaFitter/_rctDefaultUIArea/GachaResultPageUI(Clone)/btnToGacha\nwait 2\nshow");

			// The tutorial gacha's execution limit of 1 is shown as "1 left".
			Assert.Contains("txtExecuteLimit \"1 left\"", screens);
			Assert.Contains("txtMessage \"Draw the gacha?\"", screens);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// The tutorial's gacha information is fetched before its draw request is sent.
			Assert.True(paths.IndexOf("tutorial/gacha_info") < paths.IndexOf("tutorial/draw_gacha"));
			// The results page's button shows its tutorial label.
			Assert.Contains("txtToGacha \"チュートリアル終了\"", Last(screens, "GachaResultPageUI(Clone)"));
			// The local user's tutorial status has reached End after the results button is
			// pressed.
			Assert.Equal(Jallalio.Tutorial.TutorialStatus.End, Jallalio.LocalUser.Instance.UserTutorial.TutorialStatus.Value);
			// The last scene dump shows the Home top's unit button, so the button led to the top.
			Assert.Contains("btnUnitOne", Last(screens, "SceneContext"));
		}
	}
}
