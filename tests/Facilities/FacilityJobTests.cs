/*
 * Each test builds a fresh PlayerSession, may first rewrite its data files or set a canned server
 * answer for one API path, and then plays a script of click, wait and show lines from the home
 * screen. The returned text holds a dump of the scene for every show. Assertions slice that text
 * from a view's name with IndexOf or LastIndexOf to read one screen onward. The bodies the
 * session's server recorded are parsed as protobuf requests to check what was sent. The session is
 * disposed after each test through IDisposable.
 */
using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Facilities
{
	// The facility jobs played from the Player with the default data: the menu's facility hub (10.1) and an expedition sent from
	// its top page (10.3): the offer of the free slot, two units chosen, the start popup and spy/start; an item made in the
	// atelier from owned materials (10.2): the recipe, the gold before and after, recipe/create and the result, and a sword
	// forged in the weapon atelier; an expedition under way in the first slot (10.4) finished for its crystals
	// (spy/force_clear) and collected (spy/clear, the result), or, with fewer crystals than it costs, refused (the popup
	// offering crystals) and stopped (spy/stop, that one alone, though the stop of a second was cancelled before); the
	// expedition door locked while its quest is not cleared; a pass holder's term on the expedition page.
	[Collection("Master rows")]
	public class FacilityJobTests : IDisposable
	{
		/// <summary>
		/// Scene path prefix of the default UI area, to which each page's view path is appended.
		/// </summary>
		const string Area = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void TheFacilityHubLeadsToAnExpeditionSentWithTwoUnits()
		{
			// Path prefix of the unit list's grid; its first two cells are chosen as the
			// expedition's two units.
			const string units = Area + "ExpeditionUnitListView(Clone)/scrollGrid/m_Content/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\n" +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\nshow\n" +
				"click " + Area + "FacilityTopView(Clone)/btnExpedition\nwait 2\nshow\n" +
				"click " + Area + "ExpeditionTopView(Clone)/contentParent/SpyContent(Clone)/goOpen/btnSelect\nwait 2\nshow\n" +
				"click " + Area + "ExpeditionSelectView(Clone)/contentParent/OfferContent(Clone)/btnStart\nwait 2\n" +
				"click " + units + "Item_0_0/unitIconParent/UnitIcon(Clone)/button\nwait 0.3\n" +
				"click " + units + "Item_1_0/unitIconParent/UnitIcon(Clone)/button\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/ExpeditionStartPopup(Clone)/btnStart\nwait 2\nshow");

			// Checks shared by the scripts here: no click reported "nothing to click" and no
			// ErrorPopup appeared in any dump.
			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			Assert.Contains("btnScenarioArchive [button]", screens);
			// Substring from IndexOf also fails the test if the view was never shown, since
			// IndexOf then returns -1 and Substring throws on it.
			var top = screens.Substring(screens.IndexOf("ExpeditionTopView(Clone)\n"));
			Assert.Contains("txtLock \"Needs a subscription.\"", top);
			// The available count reads 3 of 3, its first number in red markup.
			Assert.Contains("txtAvailableCount \"<color=#FF3C64>3</color>/3\"", top);
			var offer = screens.Substring(screens.IndexOf("ExpeditionSelectView(Clone)\n"));
			Assert.Contains("txtMissionName \"Forest Patrol\"", offer);
			Assert.Contains("txtTime \"01:00:00\"", offer);
			var popup = screens.Substring(screens.IndexOf("ExpeditionStartPopup(Clone)\n"));
			Assert.Contains("txtExp \"+100\"", popup);
			// Single fails unless exactly one spy/start request was sent; its body is parsed as
			// the protobuf RequestStart.
			var start = Spy.Spy.RequestStart.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "spy/start").Body);
			// The slot's user spy 1, with the two clicked units 1 and 2 as main and sub unit.
			Assert.Equal((1, 1, 2), (start.UserSpyId, start.UnitId, start.SubUnitId));
			// After the start, the last dump of the default area still holds the expedition top
			// page.
			Assert.Contains("ExpeditionTopView(Clone)", screens.Substring(screens.LastIndexOf("_rctDefaultUIArea")));
		}

		[Fact]
		public void TheAtelierMakesAnItemFromARecipeForItsGold()
		{
			var screens = session.Play(PlayerSession.ToHome + "wait 1\n" +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\nclick " + Area + "FacilityTopView(Clone)/btnItem\nwait 2\nshow\n" +
				"click " + Area + "AtelierTopView(Clone)/recipeSelectView/contentParent/RecipeItemContent(Clone)/btn\nwait 2\nshow\n" +
				"click " + Area + "AtelierConfirmView(Clone)/btnExecute\nwait 3\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			var recipes = screens.Substring(screens.IndexOf("AtelierTopView(Clone)\n"));
			Assert.Contains("txtItemName \"Exp Crystal\"", recipes);
			Assert.Contains("txtCoin \"100\"", recipes);
			var confirm = screens.Substring(screens.IndexOf("AtelierConfirmView(Clone)\n"));
			// The recipe's 100 gold taken from 1,000 leaves 900, shown on the confirm page before
			// execute is pressed.
			Assert.Contains("txtBeforeGold \"1,000\"", confirm);
			Assert.Contains("txtAfterGold \"900\"", confirm);
			var made = Spy.Recipe.RequestCreate.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "recipe/create").Body);
			// Recipe 1, with no boost item and no crystal exchange.
			Assert.Equal((1, 0, false), (made.RecipeId, made.BoostItemId, made.IsExchangeCrystal));
			var result = screens.Substring(screens.IndexOf("AtelierResultOverlayView(Clone)\n"));
			Assert.Contains("txtAmount \"1\"", result);
			Assert.Equal(900, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold
		}

		[Fact]
		public void TheAtelierForgesASwordFromARecipe()
		{
			// Canned answer for recipe/create: gold set to 800, item 7 at 2 and a user weapon 3 of
			// weapon 2, which the result and LocalUser then reflect.
			Tests.Boot.ServerData.Api(session.Data, "recipe/create", "{\"updateResourceResult\":{\"tUserItemList\":[{\"userId\":1,\"itemId\":7,\"amount\":2}]," +
				"\"tUserWeaponList\":[{\"userWeaponId\":3,\"userId\":1,\"weaponId\":2}],\"tUser\":{\"userId\":1,\"gold\":800,\"tutorialStatus\":5}}}");
			var screens = session.Play(PlayerSession.ToHome + "wait 1\n" +
				"click AccordionMenuPresenter/view/btnFacility\nwait 2\nclick " + Area + "FacilityTopView(Clone)/btnWeapon\nwait 2\n" +
				"click " + Area + "AtelierTopView(Clone)/entranceView/btnSword\nwait 2\nshow\n" +
				"click " + Area + "AtelierTopView(Clone)/recipeSelectView/contentParent/RecipeWeaponContent(Clone)/btn\nwait 2\nshow\n" +
				"click " + Area + "AtelierConfirmView(Clone)/btnExecute\nwait 3\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			var recipes = screens.Substring(screens.IndexOf("RecipeWeaponContent(Clone)\n"));
			Assert.Contains("txtItemName \"Iron Sword\"", recipes);
			Assert.Contains("txtCoin \"200\"", recipes);
			var confirm = screens.Substring(screens.IndexOf("AtelierConfirmView(Clone)\n"));
			// The confirm page sets the material owned, 4, against the 2 the recipe needs.
			Assert.Contains("possession \"4\"", confirm);
			Assert.Contains("need \"2\"", confirm);
			// 1,000 gold less the recipe's 200 gives 800, the same gold the canned answer sets.
			Assert.Contains("txtAfterGold \"800\"", confirm);
			Assert.Equal(2, Spy.Recipe.RequestCreate.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "recipe/create").Body).RecipeId);
			var result = screens.Substring(screens.IndexOf("AtelierResultOverlayView(Clone)\n"));
			Assert.Contains("txtItemName \"Iron Sword\"", result);
			Assert.Equal(800, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold
		}

		/// <summary>
		/// The spy/get_list answer for an expedition under way: user spy 1 in slot 1, slot 2 empty,
		/// slot 3 locked, and two of three daily runs used; START is replaced with a Unix time
		/// before play.
		/// </summary>
		const string UnderWay = "{\"tUserSpyList\":[{\"userSpyId\":1,\"spyId\":1,\"unitId\":1,\"subUnitId\":2,\"state\":1,\"startTime\":START}]," +
			"\"tUserSpyPlayingList\":[{\"idx\":1,\"userSpyId\":1},{\"idx\":2},{\"idx\":3,\"isLock\":1}],\"todayWork\":{\"currentCount\":2,\"maxCount\":3}}";
		/// <summary>
		/// Shared script from home through the facility hub to the expedition top page, ending with
		/// a show.
		/// </summary>
		const string ToExpedition = PlayerSession.ToHome + "wait 1\n" +
			"click AccordionMenuPresenter/view/btnFacility\nwait 2\n# under way\nclick " + Area + "FacilityTopView(Clone)/btnExpedition\nwait 2\nshow\n";
		/// <summary>
		/// Path of the first slot's content; the second slot's path adds [2] after
		/// SpyContent(Clone).
		/// </summary>
		const string Slot = Area + "ExpeditionTopView(Clone)/contentParent/SpyContent(Clone)/";
		const string Overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";

		// the expedition started ten minutes before the game's clock: 50 minutes left cost two steps of 30 crystals
		void StartedTenMinutesAgo(string _) =>
			Tests.Boot.ServerData.Api(session.Data, "spy/get_list", UnderWay.Replace("START", (Jallalio.TimeEx.NowUnixTime() - 600).ToString()));

		[Fact]
		public void AnExpeditionUnderWayIsFinishedForCrystalsAndCollected()
		{
			// Force-clear, confirm, close the result popup, then collect from the now complete
			// slot.
			var screens = session.Play(ToExpedition + "click " + Slot + "goHold/goDuring/btnForceClear\nwait 1\nshow\n" +
				"click " + Overlay + "ConfirmConsumeCurrencyPopup(Clone)/btnPositive\nwait 1\nshow\n" +
				"click " + Overlay + "ResultConsumeCurrencyPopup(Clone)/btnPositive\nwait 1\nshow\n" +
				"click " + Slot + "goHold/goComplete/btnClear\nwait 3\nshow", StartedTenMinutesAgo);

			Assert.DoesNotContain("nothing to click", screens);
			var slot = screens.Substring(screens.IndexOf("SpyContent(Clone)\n"));
			// The mission name is looked for only in the first slot's part, cut off where the
			// second SpyContent begins.
			Assert.Contains("txtMissionName \"Forest Patrol\"", slot.Substring(0, slot.IndexOf("SpyContent(Clone)[2]")));
			Assert.Contains("unitParent2", slot);
			var confirm = screens.Substring(screens.IndexOf("ConfirmConsumeCurrencyPopup(Clone)\n"));
			Assert.Contains("txtMessage1 \"Use 60 crystals to finish now?\"", confirm);
			// The default 100 crystals less the 60 charged leave 40.
			Assert.Contains("txtAfterCount \"40\"", confirm);
			Assert.Equal(1, Spy.Spy.RequestForceClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "spy/force_clear").Body).UserSpyId);
			var finished = screens.Substring(screens.IndexOf("ResultConsumeCurrencyPopup(Clone)\n"));
			Assert.Contains("txtAfterCount \"40\"", finished);
			// The result popup shows the timer run down to zero.
			Assert.Contains("txtTimer \"00:00:00\"", finished);
			Assert.Equal(40, Jallalio.LocalUser.Instance.CrystalTotal.Value);
			var cleared = Spy.Spy.RequestClear.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "spy/clear").Body);
			Assert.Equal(1, cleared.UserSpyId);
			Assert.Contains("ExpeditionResultOverlayView(Clone)\n", screens);
		}

		[Fact]
		public void AnExpeditionUnderWayIsNotFinishedWithoutTheCrystalsButStopped()
		{
			// Cuts the free crystals from 100 to 50 in both the load and the mypage data, fewer
			// than the 60 the finish costs.
			foreach (var user in new[] { "api/load/split.json", "api/mypage/index.json" })
			{
				var file = System.IO.Path.Combine(session.Data, user);
				System.IO.File.WriteAllText(file, System.IO.File.ReadAllText(file).Replace("\"amount\": 100,\n    \"amountFree\": 100", "\"amount\": 50,\n    \"amountFree\": 50"));
			}
			// a second expedition under way in the second slot, whose stop is cancelled first
			var second = UnderWay.Replace("START}],", "START},{\"userSpyId\":2,\"spyId\":1,\"unitId\":2,\"subUnitId\":1,\"state\":1,\"startTime\":START}],")
				.Replace("{\"idx\":2}", "{\"idx\":2,\"userSpyId\":2}");
			// The force-clear meets the not-enough-crystals popup, which is closed with its
			// negative button. The second slot's stop is opened and cancelled, then the first
			// slot's stop is confirmed and its notice closed. The callback serves the
			// two-expedition list, both started ten minutes before the game's clock.
			var screens = session.Play(ToExpedition + "click " + Slot + "goHold/goDuring/btnForceClear\nwait 1\nshow\nclick " + Overlay + "CommonPopup(Clone)/btnNegative\nwait 0.5\n" +
				"click " + Slot.Replace("SpyContent(Clone)/", "SpyContent(Clone)[2]/") + "goHold/goDuring/btnStop\nwait 1\n" +
				"click " + Overlay + "ExpeditionConfirmStopPopup(Clone)/btnNegative\nwait 1\n" +
				"click " + Slot + "goHold/goDuring/btnStop\nwait 1\nshow\n" +
				"click " + Overlay + "ExpeditionConfirmStopPopup(Clone)/btnPositive\nwait 1\nshow\n" +
				"click " + Overlay + "CommonPopup(Clone)/btnPositive\nwait 1\nshow", _ =>
				Tests.Boot.ServerData.Api(session.Data, "spy/get_list", second.Replace("START", (Jallalio.TimeEx.NowUnixTime() - 600).ToString())));

			Assert.DoesNotContain("nothing to click", screens);
			// The canned daily count of 2 of 3 shows on the top page.
			Assert.Contains("txtAvailableCount \"<color=#FF3C64>2</color>/3\"", screens);
			Assert.Contains("txtMessage \"Not enough crystals. Buy some?\"", screens);
			// With too few crystals, neither the confirm popup nor a force_clear request appears.
			Assert.DoesNotContain("ConfirmConsumeCurrencyPopup", screens);
			Assert.DoesNotContain(session.Server.Requests, r => r.Path == "spy/force_clear");
			Assert.Contains("txtMsg1 \"Stop this expedition?\"", screens.Substring(screens.IndexOf("ExpeditionConfirmStopPopup(Clone)\n")));
			// the first expedition's stop alone, not the second's, whose stop was cancelled
			Assert.Equal(1, Spy.Spy.RequestStop.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "spy/stop").Body).UserSpyId);
			// The search starts after the first stop popup, so the earlier not-enough-crystals
			// CommonPopup is passed over.
			var stopped = screens.Substring(screens.IndexOf("CommonPopup(Clone)\n", screens.IndexOf("ExpeditionConfirmStopPopup")));
			Assert.Contains("txtMessage \"The expedition was stopped.\"", stopped);
			var last = screens.Substring(screens.LastIndexOf("ExpeditionTopView(Clone)\n"));
			// The last top page shows 3 of 3 after the stop, and no CommonPopup is left above the
			// menu's part of that dump.
			Assert.Contains("txtAvailableCount \"<color=#FF3C64>3</color>/3\"", last);
			Assert.DoesNotContain("CommonPopup", last.Substring(0, last.IndexOf("AccordionMenuPresenter")));
		}

		// 10.1 locked: a user who has not cleared quest 10100012 is refused the expedition door, the quest to clear named.
		[Fact]
		public void TheExpeditionDoorIsLockedUntilItsQuestIsCleared()
		{
			var split = System.IO.Path.Combine(session.Data, "api/load/split.json");
			// Removes the row of quest 10100012 from the user's quest list; First throws if no
			// such row exists, so the test relies on the default data having it.
			var user = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(split));
			var quests = user["tUserQuestList"].AsArray();
			quests.Remove(quests.First(q => (int)q["questId"] == 10100012));
			System.IO.File.WriteAllText(split, user.ToJsonString());

			// The same route, clicking the locked variant of the expedition button.
			Assert.Contains("txtMessage2 \"Clear Main story - Chapter 1 - 4 to unlock.\"", session.Play(ToExpedition.Replace("btnExpedition", "btnLockExpedition")));
		}

		// 6.5 on the expedition page: a pass holder sees the pass's term, the days and the time left.
		[Fact]
		public void APassHolderSeesTheDaysAndTimeLeftOfThePass()
		{
			var split = System.IO.Path.Combine(session.Data, "api/load/split.json");
			// Adds a subscription row to the load data, placed before the spy slot list.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"tUserSpyPlayingList\"",
				"\"tUserSubscriptionList\": [ { \"subscriptionId\": 1, \"expirationAt\": \"2030-01-01 00:00:00\" } ], \"tUserSpyPlayingList\""));

			// The term left depends on the clock when the test runs, so the pattern accepts any
			// number of days and any time.
			Assert.Matches("txtValue \"Subscription period: \\d+ days \\d\\d:\\d\\d:\\d\\d\"", session.Play(ToExpedition));
		}
	}
}
