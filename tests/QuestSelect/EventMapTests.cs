using System.IO;
using System.Linq;
using System.Text;
using Jallalio.Home.QuestSelect.EventQuest.Model;
using Jallalio.Master;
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
			stream.Position = 0;
			EventMapPlace.LoadAllBinary(new BinaryReader(stream, Encoding.UTF8));
		}

		[Fact]
		public void PlacesJoinTheirReleasingPlaceAndStayLockedUntilTheirItemIsUsed()
		{
			PlaceRows((1, 0, 0), (2, 1, 0), (3, 2, 9001), (4, 2, 9002));
			var dtos = EventMapPlace.Gets(5).Select(m => new EventQuestMapPlaceDTO(m)).ToArray();
			Assert.Equal(new[] { 1, 2, 3, 4 }, dtos.Select(d => d.UniqueId));
			Assert.Equal((200f, -20f), (dtos[1].Position.x, dtos[1].Position.y));
			Assert.Empty(dtos[0].ConnectTargetUniqueIds);
			Assert.Equal(new[] { 2 }, dtos[2].ConnectTargetUniqueIds);
			Assert.Null(dtos[1].ReleaseItemId);
			Assert.Equal(9001, dtos[2].ReleaseItemId);

			var shared = new EventQuestSharedModel();
			var used = shared.Get(5).UserItemUsedList;
			var updates = 0;
			used.OnUpdate.Subscribe(_ => updates++);
			used.Update(new[] { new ItemUsedOnGet { EventId = 5, PlaceId = 4, Amount = 1 }, new ItemUsedOnGet { EventId = 6, PlaceId = 3, Amount = 1 } });
			bool Locked(EventQuestMapPlaceDTO dto) => dto.ReleaseItemId != null && !shared.Get(5).UserItemUsedList.IsUsed(5, dto.PlaceId);
			Assert.Equal(new[] { false, false, true, false }, dtos.Select(Locked));

			used.Update(new ItemUsedOnUse { EventId = 5, PlaceId = 3, Amount = 1 });
			Assert.False(Locked(dtos[2]));
			used.Update(new ItemUsedOnUse { EventId = 5, PlaceId = 3, Amount = 0 });
			Assert.True(Locked(dtos[2]));
			Assert.Equal(3, updates);
			shared.Dispose();
		}
	}
}
