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
		/// <summary>
		/// The boot steps as a user takes them: tap the title, then answer the popup that follows.
		/// It must start with "wait 2\n", because StartTests cuts exactly that prefix off to put a
		/// "show" before the tap.
		/// </summary>
		public const string ToHome = "wait 2\nclick SceneContext/titleView/btnTitleImage\nwait 1\n" +
			"click CanvasManager/uIAreaFitter/_rctOverlayUIArea/CommonPopup(Clone)/btnPositive\nwait 3\n";

		public readonly string Data = Tests.Boot.ServerData.Copy();
		public bool Log;
		Server server;

		/// <summary>
		/// The server is made on first use, so a test that writes into Data before its first Play
		/// has those files in place when the server starts.
		/// </summary>
		public Server Server => server ??= new Server(Data);

		// The word table another test may have read from its own folder is read again from the game's.
		public PlayerSession() => typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

		// Runs the commands (one a line, as the Player reads them) and gives what the Player printed; as the Player reads a
		// comment line ("# text"), `at` runs with its text (a test changing the server's data between two clicks).
		public string Play(string commands, Action<string> at = null)
		{
			var output = new StringWriter();
			// "quit" is added so that every run ends after the caller's last command, even when
			// the script does not end itself.
			global::Player.Program.Run(Server.URLRoot, null, Application.persistentDataPath, "Title", Log, new Lines(commands + "\nquit\n", at), output);
			return output.ToString();
		}

		// Plays as Play does, with the game's log on, and gives what it logged (the Player's standard error) in `log`.
		public string Play(string commands, out string log)
		{
			var errors = new StringWriter();
			// Standard error is put back in the finally, even when Play throws, so later sessions
			// do not write into this writer.
			var stderr = Console.Error;
			Console.SetError(errors);
			// Log is left on after this call; Dispose does not turn it off.
			Log = true;
			try { return Play(commands); }
			finally { Console.SetError(stderr); log = errors.ToString(); }
		}

		class Lines : StringReader
		{
			readonly Action<string> at;
			public Lines(string text, Action<string> at) : base(text) { this.at = at; }
			public override string ReadLine()
			{
				var line = base.ReadLine();
				// Comment lines are still returned to the Player. So `at` runs exactly when the
				// Player reaches the line, between the command before it and the one after. At the
				// end of the text, line is null and `at` is not called.
				if (line != null && line.StartsWith("#")) at?.Invoke(line.Substring(1).Trim());
				return line;
			}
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
			Jallalio.Home.Campaign.CampaignManager.Reset();
			API.ClearRequestQueue();
			// These two lines drop the scene table and every handler on the sceneLoaded event, so
			// handlers left by this session's objects never run in the next one.
			SceneManager.SceneTable = null;
			SceneManager.BuildScenes = new string[0];
			typeof(SceneManager).GetField("sceneLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			// API's object is made once, by its static constructor: it stays for the next session.
			var sceneObjects = typeof(UnityEngine.Object).Assembly.GetType("UnityEngine.Engine").GetMethod("SceneObjects", BindingFlags.Static | BindingFlags.NonPublic);
			// Only root objects are destroyed; their children go with them.
			foreach (var go in ((System.Collections.Generic.IEnumerable<GameObject>)sceneObjects.Invoke(null, null)).Where(g => g.transform.parent == null && g.GetComponent<API>() == null))
				UnityEngine.Object.DestroyImmediate(go);
			typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			// The game may turn logging off or change the time scale. Both are put back to their
			// defaults for the next session.
			Debug.unityLogger.logEnabled = true;
			Time.timeScale = 1f;
			// a scene change still running when the session ended would hold LevelManager's semaphore
			typeof(LevelManager).GetNestedType("Semaphore", BindingFlags.NonPublic).GetMethod("Reset").Invoke(null, null);
		}
	}
}
