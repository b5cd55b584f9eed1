using System.IO;
using System.Linq;
using System.Text;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Master;
using Tests.Player;
using UniRx;
using Xunit;
using ItemUsedOnGet = Spy.Eventmap.ResponseGet.Types.TUserEventMapItemUsed;
using ItemUsedOnUse = Spy.Eventmap.ResponseUseItem.Types.TUserEventMapItemUsed;

namespace Tests.QuestSelect
{
	// The event map's places (job 4.5): each place read from its master row, joined to the place that releases it, and locked
	// while it needs an item that eventmap/get or eventmap/use_item has not reported used, as EventQuestMapPage decides it.
	[Collection("Master rows")]
	public class EventMapTests
	{
		/// <summary>
		/// Writes rows in the layout LoadAllBinary reads: the row count, then each row's fields in
		/// a fixed order, all under event 5. Positions are derived from the place: place 2 sits at
		/// (200, -20).
		/// </summary>
		static void PlaceRows(params (int place, int releasePlace, int releaseItem)[] places)
		{
			var stream = new MemoryStream();
			var w = new BinaryWriter(stream, Encoding.UTF8);
			w.Write(places.Length);
			foreach (var p in places)
			{
				w.Write(5); w.Write(p.place); w.Write("place " + p.place); w.Write(""); w.Write(p.place * 100); w.Write(-p.place * 10);
				w.Write(0); w.Write(p.releasePlace); w.Write(p.releaseItem); w.Write(0); w.Write(""); w.Write("");
			}
			w.Flush();
			// Rewound so the reader starts at the row count.
			stream.Position = 0;
			EventMapPlace.LoadAllBinary(new BinaryReader(stream, Encoding.UTF8));
		}

		[Fact]
		public void PlacesJoinTheirReleasingPlaceAndStayLockedUntilTheirItemIsUsed()
		{
			// Place 1 has no releasing place. Place 2 needs no item. Places 3 and 4 both hang off
			// place 2, each behind an item.
			PlaceRows((1, 0, 0), (2, 1, 0), (3, 2, 9001), (4, 2, 9002));
			var dtos = EventMapPlace.Gets(5).Select(m => new EventQuestMapPlaceDTO(m)).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4 }, dtos.Select(d => d.UniqueId));
			Assert.Equal((200f, -20f), (dtos[1].Position.x, dtos[1].Position.y));
			Assert.Empty(dtos[0].ConnectTargetUniqueIds);
			Assert.Equal(new[] { 2 }, dtos[2].ConnectTargetUniqueIds);
			// A release item of 0 in the row reads as no item.
			Assert.Null(dtos[1].ReleaseItemId);
			Assert.Equal(9001, dtos[2].ReleaseItemId);

			var shared = new EventQuestSharedModel();
			var used = shared.Get(5).UserItemUsedList;
			var updates = 0;
			used.OnUpdate.Subscribe(_ => updates++);
			// The event 6 entry for place 3 must not unlock event 5's place 3.
			used.Update(new[] { new ItemUsedOnGet { EventId = 5, PlaceId = 4, Amount = 1 }, new ItemUsedOnGet { EventId = 6, PlaceId = 3, Amount = 1 } });
			bool Locked(EventQuestMapPlaceDTO dto) => dto.ReleaseItemId != null && !shared.Get(5).UserItemUsedList.IsUsed(5, dto.PlaceId);
			Assert.Equal(new[] { false, false, true, false }, dtos.Select(Locked));

			used.Update(new ItemUsedOnUse { EventId = 5, PlaceId = 3, Amount = 1 });
			Assert.False(Locked(dtos[2]));
			// Amount 0 marks the place unused again, which locks it.
			used.Update(new ItemUsedOnUse { EventId = 5, PlaceId = 3, Amount = 0 });
			Assert.True(Locked(dtos[2]));
			// Each Update call fires one update, whether it gets a list or a single entry: three
			// calls give three updates.
			Assert.Equal(3, updates);
			shared.Dispose();
		}

		// The map page keeps its view from one event to the next: after the Harvest Fair's two places (the Orchard joined to the
		// Village), a second map event (the default holds one: the Winter Festival made one, with its logo) of one place shows it,
		// and that place opens its quests; the Orchard's hidden square makes no join to the Village that this map lacks.
		[Fact]
		public void AMapEventWithFewerPlacesThanTheOneShownBeforeOpensItsPlace()
		{
			using var session = new PlayerSession();
			const string Area = "CanvasManager/uIAreaFitter/_rctDefaultUIArea/";
			const string Term = "|start_at=2025-01-01 00:00:00|end_at=2030-12-31 23:59:59";
			Tests.Boot.ServerData.Table(session.Data, "Event", "event_id=10|event_type=2|banner_img=event_10|title=Harvest Fair|order=2" + Term,
				"event_id=9|event_type=2|banner_img=event_09|title=Winter Festival|order=3" + Term);
			Tests.Boot.ServerData.Table(session.Data, "EventMap", "event_id=10|map_id=1|unit_id=1|map_effect_id=1", "event_id=9|map_id=1|unit_id=1|map_effect_id=1");
			Tests.Boot.ServerData.Table(session.Data, "EventMapPlace", "event_id=10|place_id=1|name=Village|release_place_id=0",
				"event_id=10|place_id=2|name=Orchard|release_place_id=1|release_item_id=7", "event_id=9|place_id=3|name=Snowfield|release_place_id=0");
			// The logo bundle for event 9 and its catalog line, so that event's button can load
			// the logo.
			File.WriteAllText(Path.Combine(session.Data, "assetbundles/textureeventlogo/9"), "9");
			File.AppendAllText(Path.Combine(session.Data, "assetbundles/catalog.txt"), "textureeventlogo/9\t1\t45c48cce2e2d7fbdea1afc51c7c6ad26\t0\n");

			// The second map button ([2]) is the Winter Festival, listed after the Harvest Fair by
			// its order.
			var screens = session.Play(PlayerSession.ToHome +
				"click AccordionMenuPresenter/view/btnQuest\nwait 2\n" +
				"click " + Area + "QuestSelectTopUI(Clone)/EventQuestButton/button\nwait 2\n" +
				"click " + Area + "EventQuestEventSelectPageUI(Clone)/listParent/EventSelectMapButton(Clone)/btn\nwait 2\nshow\n" +
				"click CommonHeaderPresenter/back/btn\nwait 2\n" +
				"click " + Area + "EventQuestEventSelectPageUI(Clone)/listParent/EventSelectMapButton(Clone)[2]/btn\nwait 2\nshow\n" +
				"click " + Area + "EventQuestMapPageUI(Clone)/map/parent/Square3/button\nwait 2\nshow");

			Assert.DoesNotContain("nothing to click", screens);
			// Square2 is the Orchard from the Harvest Fair's map, dumped before leaving it.
			Assert.Contains("Square2", screens);
			Assert.Contains("EventQuestQuestSelectPageUI(Clone)", screens.Substring(screens.LastIndexOf("_rctDefaultUIArea")));
		}
	}
}
