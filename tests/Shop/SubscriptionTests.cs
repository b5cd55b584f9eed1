using System;
using System.Collections.Generic;
using Jallalio;
using Jallalio.Model;
using Spy.Common;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Shop
{
	// A subscription pass bought in the crystal shop (6.5): the user's pass counts its remaining time down on the game's clock
	// and ends at its expiry; one already expired has no effect.
	[Collection("Unity")]
	public class SubscriptionTests
	{
		static string At(DateTime serverNow, int seconds) => serverNow.AddSeconds(seconds).ToString("yyyy-MM-dd HH:mm:ss");

		[Fact]
		public void APassCountsDownToItsExpiryAndThenHasNoEffect()
		{
			// The server clock is set to the real time, so the expiry strings below are measured
			// from now.
			TimeEx.SetServerTime((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			var now = TimeEx.NowDateTime();

			var pass = new UserSubscription();
			var seen = new List<int>();
			pass.RemainSecond.Subscribe(seen.Add);
			pass.Update(new TUserSubscription { SubscriptionId = 1, ExpirationAt = At(now, 3) });
			PlayerLoop.RunFrame(0.01f);
			Assert.True(pass.IsEffect.Value);
			Assert.Equal(3, pass.RemainSecond.Value);

			for (var i = 0; i < 50; i++)
				PlayerLoop.RunFrame(0.2f);
			// seen[0] is the value from before the pass was set and is skipped. Over 10 s of
			// frames, each remaining second arrives once, down to 0.
			Assert.Equal("3,2,1,0", string.Join(",", seen.GetRange(1, seen.Count - 1)));
			Assert.Equal(0, pass.RemainSecond.Value);
			Assert.False(pass.IsEffect.Value);

			var expired = new UserSubscription();
			expired.Update(new TUserSubscription { SubscriptionId = 1, ExpirationAt = At(now, -60) });
			Assert.False(expired.IsEffect.Value);
			Assert.Equal(0, expired.RemainSecond.Value);
			pass.Dispose();
			expired.Dispose();
		}
	}
}
