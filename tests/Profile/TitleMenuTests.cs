using System;
using System.IO;
using System.Linq;
using Tests.Boot;
using Tests.Player;
using Xunit;

namespace Tests.Profile
{
	// The Title's menu as a user runs it: transfer and link an account, contact support, download everything through the
	// Download scene, and clear the cache.
	[Collection("Master rows")]
	public class TitleMenuTests : IDisposable
	{
		const string Popups = "CanvasManager/uIAreaFitter/_rctOverlayUIArea/";
		readonly PlayerSession session = new PlayerSession();

		public void Dispose() => session.Dispose();

		/// <summary>
		/// Opens the given account popup on the Title, types the id and password, and confirms. It
		/// then shows the answer's popup and closes it.
		/// </summary>
		static string Account(string button, string popup, string id, string password) =>
			"wait 3\nclick SceneContext/titleView/" + button + "\nwait 0.3\n" +
			"type " + Popups + popup + "/inputRelationId " + id + "\ntype " + Popups + popup + "/inputPassword " + password +
			"\nwait 0.1\nclick " + Popups + popup + "/btnOK\nwait 0.5\nshow\nclick " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.3\n";

		// 1.4: the transfer popup sends the id and password typed; the server's refusal shows the failure popup; a link that
		// succeeds shows its popup and its OK restarts from the first scene (the start steps run again).
		[Fact]
		public void TransferAndLinkSendTheIdAndPasswordAndShowTheServersAnswer()
		{
			// regist/transfer answers with the transfer failure, so the first popup is the failure
			// one.
			ServerData.Api(session.Data, "regist/transfer", "{}", "AccountTransferFailed wrong password");
			var screens = session.Play(Account("btnTransfer", "AccountTransferPopup(Clone)", "ABC123", "pass1") +
				Account("btnRelation", "AccountRelationPopup(Clone)", "XYZ789", "word2") + "wait 1");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("txtMessage \"引き継ぎに失敗しました\"", screens);
			Assert.Contains("txtMessage \"連係に成功しました\"", screens);
			var transfer = Spy.Regist.RequestTransfer.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "regist/transfer").Body);
			Assert.Equal(("ABC123", "pass1"), (transfer.AcountRelationId, transfer.Password));
			var relation = Spy.Regist.RequestRelation.Parser.ParseFrom(session.Server.Requests.Single(r => r.Path == "regist/relation").Body);
			Assert.Equal(("XYZ789", "word2"), (relation.AcountRelationId, relation.Password));
			var paths = session.Server.Requests.Select(r => r.Path).ToList();
			// A catalog fetched after the relation request shows that the start steps ran again.
			Assert.True(paths.LastIndexOf("assetbundles/catalog.txt") > paths.IndexOf("regist/relation"));
		}

		// 1.7: the contact button opens the support page with the user's id; the notice button shows the news page over the
		// Title, whose article opens by its title, and the header's back button closes it.
		[Fact]
		public void ContactOpensTheSupportPageWithTheUserIdAndNoticesShowTheNews()
		{
			// The overload with `log` turns the game's log on. The URL opened by the contact
			// button is only seen there.
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnContact\nwait 0.1\nclick SceneContext/titleView/btnNotice\nwait 1.5\n" +
				"click CanvasManager/uIAreaFitter/_rctDefaultUIArea/InfoPageUI(Clone)/elementParent/InfoElement(Clone)/title/btn\nwait 0.5\nshow\n" +
				"click " + Popups + "OverlayHeader(Clone)/btnBack\nwait 0.1\nshow", out var log);

			Assert.Contains("OpenURL: https://www.game.example/faq/?uid=100000001", log);
			Assert.DoesNotContain("nothing to", screens);
			var news = screens.Substring(screens.IndexOf("InfoPageUI(Clone)"));
			Assert.Contains("txtTitle \"News\"", news);
			Assert.Contains("text \"Jallalio へようこそ。\\n\"", news);
			// After the header's back button, the last Title dump no longer holds the news page.
			Assert.DoesNotContain("InfoPageUI", screens.Substring(screens.LastIndexOf("SceneContext\n")));
		}

		// 9.5 on the server's clock: a notice that ended last year is no longer listed, the current one is.
		[Fact]
		public void ANoticeThatEndedLastYearIsNotListed()
		{
			// Builds one notice on tab 1, with its order equal to its id. Only its end time
			// differs between the two notices.
			static string Notice(int id, string contents, string end) => $"{{ \"informationId\": {id}, \"tabId\": 1, \"order\": {id}, \"title\": \"{contents}\", " +
				$"\"contents\": \"{contents}\", \"viewAndroid\": 1, \"startAt\": \"2025-01-01 00:00:00\", \"endAt\": \"{end}\" }}";
			ServerData.Api(session.Data, "information/index", "{ \"mInformationList\": [ " + Notice(1, "Ended", "2025-12-31 23:59:59") + ", " +
				Notice(2, "Current", "2037-12-31 23:59:59") + " ], \"mInformationTabList\": [ { \"tabId\": 1, \"name\": \"News\", \"order\": 1 } ] }");
			var news = session.Play("wait 3\nclick SceneContext/titleView/btnNotice\nwait 1.5\nshow");

			Assert.Contains("text \"Current\"", news);
			Assert.DoesNotContain("Ended", news);
		}

		// 1.5/1.6: "download everything" lists the bundles and cue sheets not yet on the device, the Download scene fetches
		// them with its progress and returns to the Title. The cache clear deletes the bundles, sounds and web images.
		[Fact]
		public void AllDownloadGoesThroughTheDownloadSceneBackToTheTitle()
		{
			var device = UnityEngine.Application.persistentDataPath;
			var images = Path.Combine(device, "images");
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnAllDownload\nwait 0.3\nshow\n" +
				"click " + Popups + "AllDownloadPopup(Clone)/btnPositive\nwait 0.2\nshow\nwait 15\nshow\n");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("txtMessage \"Download all data (0.0 MB)?\"", screens);
			// The count must be at least 1, so something was listed to fetch.
			Assert.Matches("txtMaxCount \"[1-9][0-9]*\"", screens);
			// A titleView after the last progress dump shows the Download scene returned to the
			// Title.
			Assert.Contains("titleView", screens.Substring(screens.LastIndexOf("txtPercent")));
			Assert.DoesNotContain("ErrorPopup", screens);
			Assert.True(File.Exists(Path.Combine(device, "assetbundles", "textureunitcard", "1")));
			Assert.True(File.Exists(Path.Combine(device, "others", "Sounds", "Shop", "Shop.acb")));
			Assert.Contains(session.Server.Requests, r => r.Path == "others/Sounds/Quest/Quest_Gimmick.acb");
		}

		// 1.6: a file the catalog lists but the server lacks stops the download with the error popup that leads to the Title.
		[Fact]
		public void AMissingFileStopsTheDownloadWithTheErrorPopup()
		{
			// The file is deleted from the server's data only; the catalog still lists it.
			File.Delete(Path.Combine(session.Data, "others", "Sounds", "Shop", "Shop.acb"));
			var screens = session.Play("wait 3\nclick SceneContext/titleView/btnAllDownload\nwait 0.3\n" +
				"click " + Popups + "AllDownloadPopup(Clone)/btnPositive\nwait 15\nshow\n");
			Assert.DoesNotContain("nothing to", screens);

			// The download still requests the missing file. The error comes from the server's
			// answer.
			Assert.Contains(session.Server.Requests, r => r.Path == "others/Sounds/Shop/Shop.acb");
			var error = screens.Substring(screens.LastIndexOf("ErrorPopup(Clone)"));
			Assert.Contains("txtMessage \"An error occurred. (code 2001)\"", error);
			Assert.Contains("txtPositive \"Back to title\"", error);
		}

		// 1.6: a bundle the game must download before it starts, listed in the catalog but missing on the server, stops the
		// Download scene with the error popup, whose button returns to the Title.
		[Fact]
		public void AMissingMustDownloadBundleShowsTheErrorPopupThatReturnsToTheTitle()
		{
			// A catalog entry for a bundle with no file in the server's data.
			File.AppendAllText(Path.Combine(session.Data, "assetbundles", "catalog.txt"), "texturebg/999\t10\t0123456789abcdef0123456789abcdef\t1\n");
			// ToHome's steps written out, but with a longer wait and a "show" after the popup is
			// answered, so the error popup is captured.
			var screens = session.Play("wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 3\n" +
				"click " + Popups + "CommonPopup(Clone)/btnPositive\nwait 5\nshow\n" +
				"click CanvasManager/uIAreaFitter/_rctErrorPopupUIArea/ErrorPopup(Clone)/btnPositive\nwait 2\nshow");
			Assert.DoesNotContain("nothing to", screens);

			Assert.Contains("txtMessage \"An error occurred. (code 2000)\"", screens.Substring(screens.IndexOf("ErrorPopup(Clone)")));
			// After the error popup's button, the last screen starts with the Title.
			Assert.StartsWith("\nSceneContext\n  titleView", screens.Substring(screens.LastIndexOf("\nSceneContext\n")));
		}

		[Fact]
		public void TheCacheClearDeletesTheBundlesSoundsAndWebImages()
		{
			var device = UnityEngine.Application.persistentDataPath;
			var images = Path.Combine(device, "images");
			// One file goes into each store the clear must empty: web images, bundles and sounds.
			foreach (var file in new[] { Path.Combine(images, "a.png"), Path.Combine(device, "assetbundles", "texturebg", "1"), Path.Combine(device, "others", "Sounds", "Shop", "Shop.acb") })
			{
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, "x");
			}
			session.Play("wait 3\nclick SceneContext/titleView/btnClearCache\nwait 0.3\nclick " + Popups + "CommonPopup(Clone)/btnPositive\nwait 0.5");

			// The images and Sounds folders must be gone entirely. For bundles, only the file is
			// checked.
			Assert.False(Directory.Exists(images));
			Assert.False(File.Exists(Path.Combine(device, "assetbundles", "texturebg", "1")));
			Assert.False(Directory.Exists(Path.Combine(device, "others", "Sounds")));
		}
	}
}
