using System;
using System.Linq;
using Tests.Player;
using Xunit;

namespace Tests.Profile
{
	// A feature's how-to-play popup, shown on the first visit to its page.
	[Collection("Master rows")]
	public class HowToPlayTests : IDisposable
	{
		const string Popup = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/EventHowToPlayPopup(Clone)";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		// 13.3: the team page's popup opens on the first visit; closing it saves it as read on the server and in the user's list.
		[Fact]
		public void TheHowToPlayPopupOpensOnceAndIsSavedAsRead()
		{
			// the team page's how-to-play (9903) not read yet
			var split = System.IO.Path.Combine(session.Data, "api", "load", "split.json");
			// The user's data is edited in the session's copy before Play, since the server only
			// starts on the first Play.
			var user = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(split));
			var read = user["tUserTutorialHowToPlayList"].AsArray();
			// First throws if 9903 is not in the list, which makes the test fail before it plays.
			read.Remove(read.First(r => (int)r["tutorialType"] == 9903));
			System.IO.File.WriteAllText(split, user.ToJsonString());
			var screens = session.Play("wait 1\n" + PlayerSession.ToHome + "click AccordionMenuPresenter/view/btnTeamOrganaization\nwait 1.2\nshow\n" +
				"click " + Popup + "/btnTitleClose\nwait 0.3\nshow");
			Assert.DoesNotContain("nothing to", screens);

			// The last "CanvasManager" dump is the one after the close. The popup must be in the
			// dumps before it and absent from that one.
			var last = screens.LastIndexOf("CanvasManager\n");
			Assert.Contains("EventHowToPlayPopup(Clone)", screens.Substring(0, last));
			Assert.Contains("txtTitle \"How to play\"", screens);
			Assert.DoesNotContain("EventHowToPlayPopup", screens.Substring(last));
			var save = session.Server.Requests.Single(r => r.Path == "tutorialhowtoplay/save");
			// The save request carries the tutorial type number of the page whose popup was
			// closed.
			Assert.Equal(9903, Spy.Tutorialhowtoplay.RequestSave.Parser.ParseFrom(save.Body).TutorialType);
			Assert.True(Jallalio.LocalUser.Instance.UserTutorialHowToPlay.IsRead(Jallalio.TutorialType.DeckOrganaizePage));
		}
	}
}
