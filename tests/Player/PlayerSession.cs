using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests.Player
{
	// The Player run as a user runs it, against a server stand-in on a copy of the default data (which a test may change
	// with Tests.Boot.ServerData before it plays), and the game's statics put back afterwards (every scene object, active or not, is destroyed but the one
	// that runs the API queue, which the API class makes once).
	public class PlayerSession : IDisposable
	{
		public const string ToHome = "wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 1\n" +
			"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopup(Clone)/btnPositive\nwait 3\n";

		public readonly string Data = Tests.Boot.ServerData.Copy();
		Server server;

		public Server Server => server ??= new Server(Data);

		// Runs the commands (one a line, as the Player reads them) and gives what the Player printed.
		public string Play(string commands)
		{
			var output = new StringWriter();
			global::Player.Program.Run(Server.URLRoot, null, Application.persistentDataPath, "Title", false, new StringReader(commands + "\nquit\n"), output);
			return output.ToString();
		}

		public void Dispose()
		{
			server?.Dispose();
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
			var sceneObjects = typeof(UnityEngine.Object).Assembly.GetType("UnityEngine.Engine").GetMethod("SceneObjects", BindingFlags.Static | BindingFlags.NonPublic);
			foreach (var go in ((System.Collections.Generic.IEnumerable<GameObject>)sceneObjects.Invoke(null, null)).Where(g => g.transform.parent == null && g.GetComponent<API>() == null))
				UnityEngine.Object.DestroyImmediate(go);
			typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Debug.unityLogger.logEnabled = true;
		}
	}
}
