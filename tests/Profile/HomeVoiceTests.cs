using System;
using System.IO;
using Tests.Player;
using UnityEngine;
using Xunit;

namespace Tests.Profile
{
	// The home characters' voices: the Home top downloads and registers the home unit's cue sheet, and a tap on the unit
	// plays its talk on the voice source.
	[Collection("Master rows")]
	public class HomeVoiceTests : IDisposable
	{
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		// 9.2/2.4
		[Fact]
		public void ATapOnTheHomeUnitPlaysItsVoice()
		{
			var screens = session.Play("wait 1\n" + PlayerSession.ToHome + "click SceneContext/topView/unitArea/btnUnitOne\nwait 0.3");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains(session.Server.Requests, r => r.Path == "others/Sounds/Home/Home_1.acb");
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "others", "Sounds", "Home", "Home_1.acb")));
			Assert.Equal(CriAtomSource.Status.Playing, Jallalio.SoundManager.Instance.SourceVoice.status);
		}
	}
}
