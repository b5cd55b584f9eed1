using System.Collections.Generic;
using System.Linq;
using Jallalio;
using Jallalio.Home.Expedition;
using Jallalio.Model;
using Spy.Common;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Facilities
{
	// An expedition slot (10.3/10.4): one under way counts its remaining time down on the game's clock and then waits to be collected;
	// one already over, or force-cleared, waits at once; a slot without an expedition is locked or free as it was told.
	[Collection("Unity")]
	public class ExpeditionSlotTests
	{
		[Fact]
		public void ASlotCountsDownToWaitReceiveAndOtherSlotsTakeTheirStateAtOnce()
		{
			// Pinning server time to the device clock makes NowUnixTime follow real time.
			TimeEx.SetServerTime((int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			var now = TimeEx.NowUnixTime();

			var slot = new UserSpyPlayingModel(new TUserSpyPlaying { Idx = 1, UserSpyId = 7 });
			slot.SetHold(3, 3, now, now + 3, false);
			var seen = new List<int>();
			slot.RemainSecond.Subscribe(seen.Add);
			Assert.Equal(ExpeditionSpyState.Hold, slot.SpyState);
			Assert.Equal(PlayingState.During, slot.State.Value);
			for (var i = 0; i < 50; i++)
				PlayerLoop.RunFrame(0.2f);
			// RemainSecond can publish values before the first 3, so only the run from 3 is
			// compared. The 50 frames of 0.2 s cover 10 s.
			Assert.Equal("3,2,1,0", string.Join(",", seen.GetRange(seen.IndexOf(3), seen.Count - seen.IndexOf(3))));
			Assert.Equal(PlayingState.WaitReceive, slot.State.Value);

			var over = new UserSpyPlayingModel(new TUserSpyPlaying { Idx = 2 });
			// An end time 5 s in the past gives WaitReceive at once.
			over.SetHold(3, 3, now - 10, now - 5, false);
			Assert.Equal(PlayingState.WaitReceive, over.State.Value);
			var forced = new UserSpyPlayingModel(new TUserSpyPlaying { Idx = 3 });
			// Force-cleared, the slot waits at once with 0 s left, although 3600 s remain.
			forced.SetHold(3, 3600, now, now + 3600, true);
			Assert.Equal(PlayingState.WaitReceive, forced.State.Value);
			Assert.Equal(0, forced.RemainSecond.Value);

			over.SetNotHold(false);
			Assert.Equal(ExpeditionSpyState.HoldFlameNotUnlock, over.SpyState);
			Assert.Equal(PlayingState.Nothing, over.State.Value);
			forced.SetNotHold(true);
			Assert.Equal(ExpeditionSpyState.HoldFlameUnlocked, forced.SpyState);
			slot.Dispose();
			over.Dispose();
			forced.Dispose();
		}

		// Finishing at once costs 30 crystals for each begun half hour left.
		[Fact]
		public void FinishingAtOnceCostsThirtyCrystalsAHalfHourBegun()
		{
			// 1800 s is one half hour begun, 30 crystals. 1801 s begins a second, 60 crystals.
			Assert.Equal(new[] { 0, 30, 30, 60, 60, 90 }, new[] { 0, 1, 1800, 1801, 3600, 3601 }.Select(ExpeditionUtility.UseCrystal));
		}
	}
}
