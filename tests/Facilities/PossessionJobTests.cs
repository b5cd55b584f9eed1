using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Facilities
{
	// The inventory jobs played from the Player with the default data: the possession list's quest items (11.1), an item's
	// detail (11.6) and one sold (11.2): the sell popup's count and gold, item/sell, the result and the header's gold.
	[Collection("Master rows")]
	public class PossessionJobTests : IDisposable
	{
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void AQuestItemOfThePossessionListIsSoldForItsPrice()
		{
			const string list = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/PossessionListView(Clone)/missionListView/scrollGrid/m_Content/Item_0_0/button";
			const string overlay = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
			var screens = session.Play(PlayerSession.ToHome + "wait 1\nclick AccordionMenuPresenter/view/btnOpen/btn\nwait 1\n" +
				"click AccordionMenuPresenter/view/btnOption/btn\nwait 2\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/OptionTopView(Clone)/btnPossessionList\nwait 2\nshow\n" +
				"click " + list + "\nwait 1\nshow\nclick " + overlay + "ItemDetailPopup(Clone)/btnSell\nwait 1\n" +
				"click " + overlay + "ItemSellPopup(Clone)/btnPlus\nwait 0.3\nshow\n" +
				"click " + overlay + "ItemSellPopup(Clone)/btnDecide\nwait 1\nshow\nclick " + overlay + "ItemSellResultPopup(Clone)/btnConfirm\nwait 1\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			Assert.Contains("txtTitle \"Items\"", screens);
			var detail = screens.Substring(screens.IndexOf("ItemDetailPopup(Clone)\n"));
			Assert.Contains("txtName \"Smoke Bomb\"", detail);
			Assert.Contains("txtAmount \"x4\"", detail);
			var sell = screens.Substring(screens.IndexOf("ItemSellPopup(Clone)\n"));
			Assert.Contains("txtSellItemValue \"1\"", sell);
			Assert.Contains("txtAfterGold \"1,030\"", sell);
			var sold = Spy.Item.RequestSell.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "item/sell").Body).SellItemList.Single();
			Assert.Equal((3, 1), (sold.ItemId, sold.Amount));
			var result = screens.Substring(screens.IndexOf("ItemSellResultPopup(Clone)\n"));
			Assert.Contains("txtAfterValue \"3\"", result);
			var last = screens.Substring(screens.LastIndexOf("PossessionListView(Clone)\n"));
			Assert.Contains("txtAmount \"x3\"", last);
			Assert.Contains("txtGold \"1,030\"", last);
			Assert.DoesNotContain("ItemSellResultPopup", last);
		}
	}
}
