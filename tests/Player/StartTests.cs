using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests.Player
{
	// The start as a user runs it: the Player shows the Title with the version and the user's id, a tap on the title runs the
	// boot chain against the server (regist, catalogs, master files, load/split), the download popup is answered, and the Home
	// top page is shown with the user's header and the menu.
	[Collection("Master rows")]
	public class StartTests : IDisposable
	{
		public void Dispose()
		{
			SceneInitializer.Instance?.Reset();
			RegistManager.Reset();
			OtherAssetManager.Reset();
			AssetBundleManagerEx.Reset();
			MasterData.Reset();
			LocalUser.Reset();
			API.ClearRequestQueue();
			SceneManager.SceneTable = null;
			SceneManager.BuildScenes = new string[0];
			typeof(SceneManager).GetField("sceneLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
				UnityEngine.Object.DestroyImmediate(t.gameObject);
			typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Debug.unityLogger.logEnabled = true;
		}

		[Fact]
		public void ATapOnTheTitleBootsAgainstTheServerAndShowsTheHomeTop()
		{
			var data = Tests.Boot.ServerData.Copy();
			using var server = new Server(data);
			var output = new StringWriter();
			var commands = "wait 2\nshow\nclick SceneContext/titleView/btnTitleImage\nwait 1\n" +
				"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopup(Clone)/btnPositive\nwait 3\nshow\nquit\n";

			global::Player.Program.Run(server.URLRoot, null, Application.persistentDataPath, "Title", false, new StringReader(commands), output);

			var screens = output.ToString();
			Assert.Contains("txtUserId \"UserID : 100000001\"", screens);
			Assert.Contains("txtAppVersion \"Ver : " + Application.version + "\"", screens);
			var paths = server.Requests.Select(r => r.Path).ToList();
			Assert.Equal(new[] { "regist/check", "regist/smartphone" }, paths.Take(2));
			Assert.True(paths.IndexOf("load/split") < paths.IndexOf("mypage/index"), string.Join(" ", paths));
			var home = screens.Substring(screens.LastIndexOf("topView"));
			Assert.Contains("txtGold \"1,000\"", home);
			Assert.Contains("txtCrystal \"100\"", home);
			Assert.Contains("btnQuest [button]", home);
			Assert.DoesNotContain("ErrorPopup", screens);
		}
	}
}
