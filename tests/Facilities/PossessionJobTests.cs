/*
 * Each test starts a fresh PlayerSession, may rewrite the user's load data or set a canned answer
 * for one API path, and then plays click, wait and show lines from home, mostly through the option
 * menu's possession list. Screens are read by slicing the returned dumps from a view's name.
 * LastIndexOf started one before the last match picks the second-to-last dump. Requests the
 * session's server recorded are parsed as protobuf to check ids, amounts and flags. Gold and
 * stamina are read from LocalUser.
 */
using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Facilities
{
	// The inventory jobs played from the Player with the default data: the possession list's quest items (11.1), an item's
	// detail (11.6) and one sold (11.2): the sell popup's count and gold, item/sell, the result and the header's gold; a weapon
	// of the equipment tab (the one no unit holds) sold, or locked so that it can't be sold and unlocked (11.5); a stamina item
	// of the other tab used (11.3): its popup's stamina before and after, item/stamina_recover, the count and header after, and
	// the next refused at full stamina; two weapons sold together from the weapon list's sell page, to which a weapon present
	// leads while the storage is full (11.4); a recipe's detail from the recipe tab and a quest drop's resource detail from the
	// quest's info (11.6).
	[Collection("Master rows")]
	public class PossessionJobTests : IDisposable
	{
		/// <summary>
		/// Shared script from home through the option menu to the possession list, without a show
		/// of its own.
		/// </summary>
		const string PossessionList = PlayerSession.ToHome + "wait 1\n" +
			"click AccordionMenuPresenter/view/btnOption/btn\nwait 1\n" +
			"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/OptionTopView(Clone)/btnPossessionList\nwait 1\n";

		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void AQuestItemOfThePossessionListIsSoldAndALockedWeaponIsNot()
		{
			// The first cell of the quest item list, and the overlay area where the item popups
			// open.
			const string list = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/missionListView/scrollGrid/m_Content/Item_0_0/button";
			const string overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
			// Opens the first item, goes to sell, presses plus once, decides and closes the
			// result. It then opens the first weapon, locks it, tries to sell it and unlocks it.
			// The callback sets the canned weapon/lock answer to weapon 2.
			var screens = session.Play(PossessionList + "show\nclick " + list + "\nwait 1\nshow\nclick " + overlay + "ItemDetailPopup(Clone)/btnSell\nwait 1\n" +
				"click " + overlay + "ItemSellPopup(Clone)/btnPlus\nwait 0.3\nshow\n" +
				"click " + overlay + "ItemSellPopup(Clone)/btnDecide\nwait 1\nshow\nclick " + overlay + "ItemSellResultPopup(Clone)/btnConfirm\nwait 1\nshow\n" +
				WeaponDetail + "click " + Detail + "btnLock\nwait 1\nshow\nclick " + Detail + "btnSell\nwait 0.5\nshow\n# unlocked\n" +
				"click " + Detail + "btnLock\nwait 1\nshow", _ => Tests.Boot.ServerData.Api(session.Data, "weapon/lock", "{\"tUserWeaponList\":[{\"userWeaponId\":2,\"userId\":1,\"weaponId\":2}]}"));

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			Assert.Contains("txtTitle \"Items\"", screens);
			var detail = screens.Substring(screens.IndexOf("ItemDetailPopup(Clone)\n"));
			Assert.Contains("txtName \"Smoke Bomb\"", detail);
			Assert.Contains("txtAmount \"x4\"", detail);
			var sell = screens.Substring(screens.IndexOf("ItemSellPopup(Clone)\n"));
			Assert.Contains("txtSellItemValue \"1\"", sell);
			// Selling one item raises the gold from 1,000 to 1,030.
			Assert.Contains("txtAfterGold \"1,030\"", sell);
			var sold = Spy.Item.RequestSell.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "item/sell").Body).SellItemList.Single();
			// One item/sell request with a single row: item 3, amount 1.
			Assert.Equal((3, 1), (sold.ItemId, sold.Amount));
			var result = screens.Substring(screens.IndexOf("ItemSellResultPopup(Clone)\n"));
			// The count falls from 4 to 3, on the result popup and on the list behind it.
			Assert.Contains("txtAfterValue \"3\"", result);
			var afterSale = result.Substring(result.IndexOf("PossessionListView(Clone)\n"));
			Assert.Contains("txtAmount \"x3\"", afterSale);
			Assert.Equal(1030, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold

			// Before the lock, the weapon's button offers Lock.
			Assert.Contains("txtLockButton \"Lock\"", afterSale.Substring(afterSale.IndexOf("WeaponDetailPopup(Clone)\n")));
			var locks = session.Server.Requests.Where(r => r.Path == "weapon/lock").Select(r => Spy.Weapon.RequestLock.Parser.ParseFrom(r.Body)).ToArray();
			// Two lock requests for weapon 2, flag 1 then flag 2, in the order lock and unlock
			// were pressed.
			Assert.Equal(new[] { (2, 1), (2, 2) }, locks.Select(l => (l.WeaponList.Single().UserWeaponId, l.Flag)));
			// Searching back from one before the last match finds the dump taken after the sell
			// press, while the weapon was still locked: its sell button is disabled and no sell
			// popup opened.
			var locked = screens.Substring(screens.LastIndexOf("WeaponDetailPopup(Clone)\n", screens.LastIndexOf("WeaponDetailPopup(Clone)\n") - 1));
			Assert.Contains("txtLockButton \"Unlock\"", locked);
			Assert.Contains("btnSell [button disabled]", locked);
			Assert.DoesNotContain("WeaponSellPopup", screens);
			// The last dump, after the unlock, offers Lock again and an enabled sell button.
			var unlocked = screens.Substring(screens.LastIndexOf("WeaponDetailPopup(Clone)\n"));
			Assert.Contains("txtLockButton \"Lock\"", unlocked);
			Assert.Contains("btnSell [button]", unlocked);
		}

		[Fact]
		public void AStaminaItemOfTheOtherTabIsUsed()
		{
			const string overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
			var split = System.IO.Path.Combine(session.Data, "api/load/split.json");
			// Replaces a zero recoverEndTime with one 1800 seconds after the current time, before
			// play.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"recoverEndTime\": 0", "\"recoverEndTime\": " + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 1800)));
			// The other tab's first item is opened and used, the result is closed, and the same
			// item is opened and used again.
			var screens = session.Play(PossessionList + "click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/tabOther/btn\nwait 1\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/otherListView/scrollGrid/m_Content/Item_0_0/button\nwait 1\nshow\n" +
				"click " + overlay + "ItemDetailPopup(Clone)/btnUse\nwait 1\nshow\nclick " + overlay + "ItemUsePopup(Clone)/btnYes\nwait 1\nshow\n" +
				"click " + overlay + "ItemUseResultPopup(Clone)/btnConfirm\nwait 0.5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/otherListView/scrollGrid/m_Content/Item_0_0/button\nwait 0.5\n" +
				"click " + overlay + "ItemDetailPopup(Clone)/btnUse\nwait 0.5\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.DoesNotContain("ErrorPopup", screens);
			Assert.Contains("txtName \"Stamina Drink\"", screens.Substring(screens.IndexOf("ItemDetailPopup(Clone)\n")));
			var use = screens.Substring(screens.IndexOf("ItemUsePopup(Clone)\n"));
			// One use raises stamina from 10 to 20, the after value in green markup.
			Assert.Contains("txtBeforeStamina \"10\"", use);
			Assert.Contains("txtAfterStamina \"<color=#009664>20</color>\"", use);
			// Item 20 is the item sent in the request.
			Assert.Equal(20, Spy.Item.RequestStaminaRecover.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "item/stamina_recover").Body).ItemId);
			var result = screens.Substring(screens.IndexOf("ItemUseResultPopup(Clone)\n"));
			Assert.Contains("txtAfterValue \"1\"", result);
			// The second-to-last list dump, taken after the result popup closed, shows one item
			// left.
			var after = screens.Substring(screens.LastIndexOf("PossessionListView(Clone)\n", screens.LastIndexOf("PossessionListView(Clone)\n") - 1));
			Assert.Contains("txtAmount \"x1\"", after);
			Assert.Equal(20, Jallalio.LocalUser.Instance.CurrentStamina.Value);
			// The second use is refused with the full-stamina message and, as the next line
			// checks, sends no second request.
			Assert.Contains("txtMessage \"Stamina is already full.\"", screens.Substring(screens.LastIndexOf("PossessionListView(Clone)\n")));
			Assert.Single(session.Server.Requests, r => r.Path == "item/stamina_recover");
		}

		[Fact]
		public void TwoWeaponsAreSoldTogetherFromTheWeaponList()
		{
			const string sell = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/WeaponSellView(Clone)/";
			var split = System.IO.Path.Combine(session.Data, "api/load/split.json");
			// Appends user weapon 3 of weapon 2 after the existing weapon row, so the list holds
			// two weapons.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"obtainedTime\": 1765324900\n    }",
				"\"obtainedTime\": 1765324900\n    },\n    { \"userWeaponId\": 3, \"userId\": 1, \"weaponId\": 2, \"obtainedTime\": 1765325000 }"));
			// Canned weapon/sell answer that sets gold to 1,600.
			Tests.Boot.ServerData.Api(session.Data, "weapon/sell", "{\"tUser\":{\"userId\":1,\"gold\":1600,\"tutorialStatus\":5}," +
				"\"tUserWeaponList\":[{\"userWeaponId\":2,\"userId\":1,\"weaponId\":2},{\"userWeaponId\":3,\"userId\":1,\"weaponId\":2}]}");
			// Both grid cells are ticked before the decide button is pressed.
			var screens = session.Play(PossessionList + "click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/tabEquipment/btn\nwait 1\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/weaponListView/btnToSell\nwait 1\n" +
				"click " + sell + "weaponListView/scrollGrid/m_Content/Item_0_0/button\nwait 0.3\nclick " + sell + "weaponListView/scrollGrid/m_Content/Item_1_0/button\nwait 0.3\nshow\n" +
				"click " + sell + "btnDecide\nwait 1\nshow\nclick CanvasManager/uIAreaFitter/_rctOverlayUIArea/WeaponSellPopup(Clone)/btnYes\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var chosen = screens.Substring(screens.IndexOf("WeaponSellView(Clone)\n"));
			// Two weapons at 300 each total 600, and 1,000 gold plus 600 gives the popup's 1,600.
			Assert.Contains("txtTotalSellCoin \"600\"", chosen);
			var confirm = screens.Substring(screens.IndexOf("WeaponSellPopup(Clone)\n"));
			Assert.Contains("txtMessage1 \"Sell <color=#FF3C64>2</color> weapons?\"", confirm);
			Assert.Contains("txtAfterGold \"1,600\"", confirm);
			var sold = Spy.Weapon.RequestSell.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "weapon/sell").Body);
			// The ids are ordered before comparing, so their order in the request doesn't matter.
			Assert.Equal(new[] { 2, 3 }, sold.WeaponList.Select(w => w.UserWeaponId).OrderBy(i => i));
			var last = screens.Substring(screens.LastIndexOf("WeaponSellView(Clone)\n"));
			// Nothing is left in the list after the sale.
			Assert.Contains("txtPossessionCount \"0\"", last);
			Assert.Contains("txtMessage \"Sold.\"", last);
			Assert.Equal(1600, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold
		}

		[Fact]
		public void AWeaponPresentIsRefusedWhileTheStorageIsFullAndLeadsToTheSellPage()
		{
			var split = System.IO.Path.Combine(session.Data, "api/load/split.json");
			// Enumerable.Range(3, 99) adds user weapons 3 through 101, which with the one weapon
			// already there makes 100, the maximum the sell page shows.
			System.IO.File.WriteAllText(split, System.IO.File.ReadAllText(split).Replace("\"obtainedTime\": 1765324900\n    }", "\"obtainedTime\": 1765324900\n    }" +
				string.Concat(Enumerable.Range(3, 99).Select(i => ",{\"userWeaponId\":" + i + ",\"userId\":1,\"weaponId\":2}"))));
			// Canned present list holding a single present.
			Tests.Boot.ServerData.Api(session.Data, "present/get_list", "{\"tUserPresentBoxList\":[{\"presentBoxId\":1,\"userId\":1,\"messageId\":1,\"resourceType\":2,\"resourceId\":2,\"amount\":1,\"limitedAt\":\"2037-12-31 23:59:59\"}]}");
			// Pressing receive in the present box brings up the popup; after its negative button,
			// the last dump is expected to show the weapon sell page.
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick CommonHeaderPresenter/groupForTopPage/present/btn\nwait 1.5\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PresentBoxView(Clone)/contentParent/PresentBoxContent(Clone)/btnReceive\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopup(Clone)/btnNegative\nwait 1.5\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtMessage \"You hold too many weapons.\"", screens);
			// The present is never received while the storage is full.
			Assert.DoesNotContain(session.Server.Requests, r => r.Path == "present/receive");
			var sell = screens.Substring(screens.LastIndexOf("WeaponSellView(Clone)\n"));
			Assert.Contains("txtPossessionCount \"100\"", sell);
			Assert.Contains("txtMaxCount \"100\"", sell);
		}

		[Fact]
		public void ARecipeOfThePossessionListAndAQuestsDropShowTheirDetails()
		{
			const string area = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
			// Opens and closes the recipe tab's first recipe, then goes through the quest menu,
			// the main story, the first chapter and the first battle quest to that quest's first
			// drop.
			var screens = session.Play(PossessionList + "click " + area + "PossessionListView(Clone)/tabRecipe/btn\nwait 1\n" +
				"click " + area + "PossessionListView(Clone)/recipeListView/contentParent/RecipeIcon(Clone)/btn\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/RecipeDetailPopup(Clone)/btnConfirm\nwait 0.5\n" +
				"click AccordionMenuPresenter/view/btnQuest\nwait 3\nclick " + area + "QuestSelectTopUI(Clone)/MainQuestButton/button\nwait 2\n" +
				"click " + area + "MainQuestChapterSelectPageUI(Clone)/buttonParent/MainQuestChapterButton(Clone)/button\nwait 1.5\n" +
				"click " + area + "MainQuestQuestSelectPageUI(Clone)/questList/buttonParent/BattleQuestButton(Clone)/button\nwait 1.5\n" +
				"click " + area + "QuestInfoView(Clone)/questBookArea/layoutParent/QuestBookElementDrop(Clone)/btn\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var recipe = screens.Substring(screens.IndexOf("RecipeDetailPopup(Clone)\n"));
			Assert.Contains("txtName \"Exp Crystal\"", recipe);
			Assert.Contains("txtDescription \"Brew an exp crystal from a smoke bomb.\"", recipe);
			var drop = screens.Substring(screens.IndexOf("ResourceDetailPopup(Clone)\n"));
			Assert.Contains("txtName \"Iron Ore\"", drop);
			Assert.Contains("txtDescription \"A material for the atelier.\"", drop);
		}

		/// <summary>
		/// Const strings can be used before their declaration; Weapon opens the first weapon's
		/// detail from the possession list.
		/// </summary>
		const string Weapon = PossessionList + WeaponDetail;
		/// <summary>
		/// Equipment tab, first weapon, then a show of its detail popup.
		/// </summary>
		const string WeaponDetail = "click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/tabEquipment/btn\nwait 1\n" +
			"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/weaponListView/scrollGrid/m_Content/Item_0_0/button\nwait 1\nshow\n";
		/// <summary>
		/// Path prefix of the weapon detail popup's buttons.
		/// </summary>
		const string Detail = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/WeaponDetailPopup(Clone)/";

		[Fact]
		public void AWeaponNoUnitHoldsIsSoldFromItsDetail()
		{
			var screens = session.Play(Weapon + "click " + Detail + "btnSell\nwait 1\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/WeaponSellPopup(Clone)/btnYes\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			var detail = screens.Substring(screens.IndexOf("WeaponDetailPopup(Clone)\n"));
			Assert.Contains("txtEquipName \"Iron Sword\"", detail);
			// The weapon sells for 300, so 1,000 gold becomes the confirm popup's 1,300.
			Assert.Contains("txtSellAmount \"300\"", detail);
			var confirm = screens.Substring(screens.IndexOf("WeaponSellPopup(Clone)\n"));
			Assert.Contains("txtAfterGold \"1,300\"", confirm);
			var sold = Spy.Weapon.RequestSell.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "weapon/sell").Body);
			// Weapon 2 alone is sent.
			Assert.Equal(2, sold.WeaponList.Single().UserWeaponId);
			var last = screens.Substring(screens.LastIndexOf("PossessionListView(Clone)\n"));
			// The equipment list is empty after the sale.
			Assert.Contains("txtPossessionCount \"0\"", last);
			Assert.Equal(1300, Jallalio.LocalUser.Instance.Gold.Value); // the page's header shows no gold
		}
	}
}
