using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests.Player
{
	// The start as a user runs it: the Player shows the Title with the version and the user's id, a tap on the title runs the
	// boot chain against the server (regist, catalogs, master files, load/split), the download popup is answered, and the Home
	// top page is shown with the user's header and the menu.
	[Collection("Master rows")]
	public class StartTests : IDisposable
	{
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		[Fact]
		public void ATapOnTheTitleBootsAgainstTheServerAndShowsTheHomeTop()
		{
			// "show" before the tap captures the Title. ToHome's own "wait 2" is dropped because
			// this script has already waited.
			var screens = session.Play("wait 2\nshow\n" + PlayerSession.ToHome.Substring("wait 2\n".Length) + "show");

			Assert.Contains("txtUserId \"UserID : 100000001\"", screens);
			Assert.Contains("txtAppVersion \"Ver : " + Application.version + "\"", screens);
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// Registration must come first: the check, then the smartphone regist, before any
			// other request.
			Assert.Equal(new[] { "regist/check", "regist/smartphone" }, paths.Take(2));
			Assert.True(paths.IndexOf("load/split") < paths.IndexOf("mypage/index"));
			// The last topView dump is the Home top after boot; the earlier dumps are of the
			// Title.
			var home = screens.Substring(screens.LastIndexOf("topView"));
			Assert.Contains("txtGold \"1,000\"", home);
			Assert.Contains("txtCrystal \"100\"", home);
			Assert.Contains("btnQuest [button]", home);
			Assert.DoesNotContain("ErrorPopup", screens);
		}

		// The Unity player saves PlayerPrefs as it quits: the next run on the same data folder is the same device.
		[Fact]
		public void TheNextRunOnTheSameDataFolderIsTheSameDevice()
		{
			session.Play("wait 2");
			var device = Application.persistentDataPath;
			// The first session is ended before the second starts, so its Player has quit and
			// saved PlayerPrefs.
			session.Dispose();
			using var again = new PlayerSession();
			// The second session's folder is set back to the first one's after the session is
			// made, so the second run reads what the first saved.
			Application.persistentDataPath = device;
			again.Play("wait 2");

			// The same uid on each session's first request shows that the device identity came
			// from the saved data.
			Assert.Equal(session.Server.Requests[0].Uid, again.Server.Requests[0].Uid);
		}
	}
}
