/*
 * Plays the game from Home through PlayerSession scripts of click, type, wait and show commands.
 * It then checks the dumped screen text, the requests the server recorded (parsed from their
 * protobuf bodies) and LocalUser state. Store attaches a per-frame hook to PlayerLoop.Update that
 * completes a held purchase at the store; Dispose removes it, clears BillingHelper's pending list
 * and disposes the session so the next test starts clean. Server answers are registered with
 * ServerData.Api before Play, so each test shapes only the responses it needs.
 */
using System;
using System.Linq;
using SydaBex;
using Tests.Player;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	// The shop as a user plays it from Home on the server stand-in's default data: an item bought with gold (6.1), crystals bought
	// through the store, which answers unpaid (the purchase is cancelled) unless the test holds it and completes it (6.2), the legal texts (6.6), the birthday
	// asked before the first purchase (6.3), a completed purchase the game had not charged, restored at the next start (6.4), and
	// a pass whose expiry the shop then shows, with its description (6.5).
	[Collection("Master rows")]
	public class ShopPlayerTests : IDisposable
	{
		/// <summary>
		/// Hierarchy paths of the two UI areas. Script targets and screen searches are built from
		/// these prefixes.
		/// </summary>
		const string Default = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
		const string Overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		const string Crystals = Overlay + "ItemPurchaseView(Clone)/itemList/";
		/// <summary>
		/// Script prefix that goes to Home, presses the header's crystal plus button and waits for
		/// the crystal shop to open.
		/// </summary>
		const string ToCrystalShop = PlayerSession.ToHome + "click CommonHeaderPresenter/groupForTopPage/crystal/btnPlus\nwait 1.5\n";

		/// <summary>
		/// Not readonly: the restore test disposes this session and replaces it to simulate the
		/// next start.
		/// </summary>
		PlayerSession session = new PlayerSession();
		/// <summary>
		/// Set only by Store. Dispose unsubscribes it so a hook from one test cannot complete
		/// purchases in another.
		/// </summary>
		Action hook;

		public void Dispose()
		{
			PlayerLoop.Update -= hook;
			BillingHelper.Instance.Pending.Clear();
			session.Dispose();
		}

		/// <summary>
		/// Takes the screen dump from the last occurrence of a name, to read the final state of a
		/// view shown more than once. It throws if the name is absent, because LastIndexOf returns
		/// -1.
		/// </summary>
		static string Last(string screens, string from) => screens.Substring(screens.LastIndexOf(from));

		// Runs each frame of the play: the next purchase is held at the store and, pending for `completeAfter` frames, completed there by the test.
		void Store(int completeAfter)
		{
			// Without this hold, the store answers unpaid and the purchase is cancelled, as the
			// cancel test shows.
			BillingHelper.Instance.HoldNextPurchase();
			var pendingFor = 0;
			hook = () =>
			{
				// The frame count only rises while something is pending, thanks to the
				// short-circuit. Completion fires on exactly the completeAfter-th such frame;
				// afterwards the counter passes that value and the hook does nothing. For example,
				// Store(45) completes on the 45th pending frame.
				if (BillingHelper.Instance.Pending.Count == 0 || ++pendingFor != completeAfter) return;
				var (historyId, productId) = BillingHelper.Instance.Pending.First();
				BillingHelper.Instance.CompleteAndroid(historyId, "{\"orderId\":\"GPA.1\",\"productId\":\"" + productId + "\",\"purchaseState\":0}", "signature");
			};
			PlayerLoop.Update += hook;
		}

		[Fact]
		public void AnItemIsBoughtWithGoldAndASoldOutOneCannotBe()
		{
			// Opens the shop, taps the first item, buys it and dumps the screens after the list
			// and after the purchase.
			var screens = session.Play(PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnShop/btn\nwait 1.5\nshow\n" +
				$"click {Default}ShopPageView(Clone)/itemListScrollGrid/m_Content/Item_0_0/button\nwait 0.5\n" +
				$"click {Overlay}ShopBuyPopup(Clone)/btnBuy\nwait 1\nshow");

			var list = screens.Substring(screens.IndexOf("ShopPageView(Clone)"));
			Assert.Contains("txtItemName \"Potion Set\"", list);
			Assert.Contains("txtCantBuyMsg \"Sold out.\"", list);
			// Single fails unless exactly one shop/buy request was sent. The request must name
			// shop 1, item index 1 and count 1.
			var buy = Spy.Shop.RequestBuy.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "shop/buy").Body);
			Assert.Equal((1, 1, 1), (buy.ShopId, buy.ItemIndex, buy.Count));
			var done = Last(screens, "ShopBuyCompletePopup(Clone)");
			Assert.Contains("txtBuyMsg \"Bought Potion x1.\"", done);
			Assert.Contains("txtGold \"900\"", done);
			// Item 1's amount after the purchase is expected to be 4, and the complete popup shows
			// gold at 900.
			Assert.Equal(4, Jallalio.LocalUser.Instance.Item[1].amount);
		}

		[Fact]
		public void ACrystalPurchaseTheStoreLeavesUnpaidIsCancelledAndTheShopGoesOn()
		{
			const string Buy = "click " + Crystals + "scrollRect/m_Content/itemUIPrefab(Clone)/btnBuy\nwait 1\n";
			// Buys, accepts the cancellation popup, then buys again. With no Store hook, each
			// attempt is confirmed and then cancelled, so two confirms and two cancels and no
			// charge.
			var screens = session.Play(ToCrystalShop + Buy + "show\nclick CanvasManager/overlayCanvas/CommonPopup(Clone)/btnPositive\nwait 1\nshow\n" + Buy);

			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			Assert.Equal(2, paths.Count(p => p == "billing/confirm_android"));
			Assert.Equal(2, paths.Count(p => p == "billing/cancel_android"));
			Assert.DoesNotContain("billing/charge_android", paths);
			Assert.Contains("txtMessage \"The purchase was cancelled.\"", screens);
			// The crystal count is unchanged at 100 both on the shop view and in LocalUser.
			Assert.Contains("txtHasCrystal \"100\"", Last(screens, "ItemPurchaseView(Clone)"));
			Assert.Equal(100, Jallalio.LocalUser.Instance.CrystalTotal.Value);
		}

		[Fact]
		public void CrystalsBoughtStayUnpaidUntilTheStoreCompletesThenAreCharged()
		{
			// Registers the charge answer that raises the crystal total to 200.
			Tests.Boot.ServerData.Api(session.Data, "billing/charge_android",
				"{ \"id\": 1, \"tUserCrystal\": { \"amount\": 200, \"amountFree\": 100, \"amountPayment\": 100 } }");
			Store(45);
			// The "(completing)" text this script writes into the screens splits them into the
			// part before the store completes and the part after.
			var screens = session.Play(ToCrystalShop + $"click {Crystals}scrollRect/m_Content/itemUIPrefab(Clone)/btnBuy\nwait 1\nshow\nclick (completing)\nwait 2\nshow\n" +
				"click CanvasManager/overlayCanvas/ItemPurchaseBuyCompletePopup(Clone)/btnConfirm\nwait 1\n" +
				$"click {Overlay}ItemPurchaseView(Clone)/itemList/btnSpecifiedCommercialTransactions\nwait 0.5\nshow");

			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// The shop's billing/top request must come before the confirm. The confirm carries the
			// pricing code crystal_100, while the later charge names the store product id.
			Assert.True(paths.IndexOf("billing/top") < paths.IndexOf("billing/confirm_android"));
			Assert.Equal("crystal_100", Spy.Billing.RequestConfirmAndroid.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "billing/confirm_android").Body).PricingCode);
			var unpaid = screens.Substring(0, screens.IndexOf("(completing)"));
			Assert.Contains("txtHasCrystal \"100\"", Last(unpaid, "ItemPurchaseView(Clone)"));
			// Up to and including the confirm no charge was sent, so crystals still read 100 while
			// the purchase is unpaid.
			Assert.DoesNotContain("billing/charge_android", paths.Take(paths.IndexOf("billing/confirm_android") + 1));
			var done = Last(screens.Substring(screens.IndexOf("(completing)")), "ItemPurchaseBuyCompletePopup(Clone)");
			Assert.Contains("txtCrystalBefore \"100\"", done);
			Assert.Contains("txtCrystalAfter \"200\"", done);
			var charge = Spy.Billing.RequestChargeAndroid.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "billing/charge_android").Body);
			// Retry flag 0 marks the first charge attempt, unlike the restored charge.
			Assert.Equal((1, "jallalio.crystal.100", "signature", 0), (charge.Id, charge.ProductId, charge.Signature, charge.RetryFlag));
			Assert.Equal(200, Jallalio.LocalUser.Instance.CrystalTotal.Value);
			// After the charge, nothing is left pending at the store.
			Assert.Empty(BillingHelper.Instance.Pending);
			Assert.Contains("txtTitle \"Commercial transactions act\"", Last(screens, "ItemPurchaseDescriptionPopup(Clone)"));
		}

		[Fact]
		public void ABirthdayIsAskedBeforeTheFirstPurchaseAndRegistered()
		{
			// A registered birthday of 0 makes the crystal shop ask for a birthday first.
			Tests.Boot.ServerData.Api(session.Data, "billing/top", "{ \"registeredBirthday\": 0 }");
			const string Age = Overlay + "ItemPurchaseAgeView(Clone)/";
			// Types 209901 first, which leaves Register disabled, then 199505, registers it and
			// confirms the prompt.
			var screens = session.Play(ToCrystalShop + $"show\ntype {Age}verification/inputField 209901\nwait 0.3\nshow\n" +
				$"type {Age}verification/inputField 199505\nwait 0.3\nclick {Age}verification/btnRegister\nwait 0.5\nshow\n" +
				$"click {Age}confirm/btnOk\nwait 1\nshow");

			// Searching only after the 209901 input checks the disabled button in the screens that
			// follow it, not some earlier state.
			Assert.Contains("btnRegister [button disabled]", screens.Substring(screens.IndexOf("inputField [input \"209901\"]")));
			Assert.Contains("txtMsg \"Born 1995/5. Is that right?\"", screens);
			Assert.Contains("registerComplete", Last(screens, "ItemPurchaseAgeView(Clone)"));
			// The registered birthday is sent as the typed number, 199505.
			Assert.Equal(199505, Spy.Billing.RequestRegistBirthday.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "billing/regist_birthday").Body).Birthday);
		}

		[Fact]
		public void APurchaseTheStoreCompletedButTheServerDidNotChargeIsRestoredAtTheNextStart()
		{
			// The server has no answer for the charge: the store's completed purchase stays unfinished.
			Store(45);
			// No charge answer is registered here, so after the store completes the purchase the
			// shop shows an error popup. CheckTransaction then reports an unfinished transaction.
			var first = session.Play(ToCrystalShop + $"click {Crystals}scrollRect/m_Content/itemUIPrefab(Clone)/btnBuy\nwait 2.5\nshow");
			Assert.Contains("ErrorPopup(Clone)", Last(first, "CanvasManager"));
			Assert.True(BillingHelper.Instance.CheckTransaction());

			// The next start of the game, with the store as it was left: the Title restores the purchase and charges it again.
			session.Dispose();
			// The first session is disposed and replaced. The test's Dispose later disposes this
			// new one.
			session = new PlayerSession();
			Tests.Boot.ServerData.Api(session.Data, "billing/charge_android",
				"{ \"id\": 1, \"tUserCrystal\": { \"amount\": 200, \"amountFree\": 100, \"amountPayment\": 100 } }");
			// Taps the title, waits for the start, accepts the popup that follows and waits until
			// Home is reached.
			var screens = session.Play("wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 5.5\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopup(Clone)/btnPositive\nwait 3\nshow");

			var charge = Spy.Billing.RequestChargeAndroid.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "billing/charge_android").Body);
			// The restored charge carries retry flag 1, and afterwards no unfinished transaction
			// remains.
			Assert.Equal((1, "jallalio.crystal.100", 1), (charge.Id, charge.ProductId, charge.RetryFlag));
			Assert.False(BillingHelper.Instance.CheckTransaction());
			// The restore ends on Home with no error popup in any screen.
			Assert.Contains("btnQuest [button]", Last(screens, "AccordionMenuPresenter"));
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		[Fact]
		public void APassBoughtShowsItsExpiryOnTheShopsPassItem()
		{
			// Confirm answers id 2, and the charge returns a subscription list with one pass.
			Tests.Boot.ServerData.Api(session.Data, "billing/confirm_android", "{ \"id\": 2 }");
			Tests.Boot.ServerData.Api(session.Data, "billing/charge_android",
				"{ \"id\": 2, \"tUserSubscriptionList\": [ { \"subscriptionId\": 1, \"expirationAt\": \"2031-01-09 12:00:00\" } ] }");
			Store(15);
			// [2] picks a later item in the crystal list. The shorter Store(15) completes within
			// this script's waits.
			var screens = session.Play(ToCrystalShop + $"click {Crystals}scrollRect/m_Content/itemUIPrefab(Clone)[2]/btnBuy\nwait 1.5\n" +
				"click CanvasManager/overlayCanvas/ItemPurchaseBuyCompletePopup(Clone)/btnConfirm\nwait 1\nshow\n" +
				$"click {Crystals}scrollRect/m_Content/itemUIPrefab(Clone)[2]/subscriptionUI\nwait 0.5\nshow");

			Assert.Equal("pass_30", Spy.Billing.RequestConfirmAndroid.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "billing/confirm_android").Body).PricingCode);
			Assert.Equal(1, Jallalio.LocalUser.Instance.UserSubscription.subscriptionId);
			// The shop item shows the expiry from the charge answer, reformatted.
			Assert.Contains("2031/1/9 12:00", Last(screens, "itemUIPrefab(Clone)[2]"));
			Assert.Contains("txtTitle \"30-day Pass\"", Last(screens, "ItemPurchaseDescriptionPopup(Clone)"));
		}

		// A prefab field that the code only instantiates holds an asset, off the page: only its copies show, and the crystal shop
		// closes without the asset's OnDestroy (never awoken) being called.
		[Fact]
		public void APrefabFieldIsAnAssetOffThePageAndOnlyItsCopiesShow()
		{
			// This Play overload also returns the log, which is checked for OnDestroy calls.
			var screens = session.Play(ToCrystalShop + "show\nclick " + Crystals + "btnTitleClose\nwait 1\nclick AccordionMenuPresenter/view/btnShop/btn\nwait 1.5\nshow", out var log);

			// The trailing newline makes each check match a whole node name: "itemUIPrefab\n"
			// cannot match inside "itemUIPrefab(Clone)\n".
			Assert.Contains("itemUIPrefab(Clone)\n", screens);
			Assert.Contains("shopPrefab(Clone)\n", screens);
			Assert.DoesNotContain("itemUIPrefab\n", screens);
			Assert.DoesNotContain("shopPrefab\n", screens);
			Assert.DoesNotContain("ItemPurchaseItemUI.OnDestroy", log);
		}
	}
}
