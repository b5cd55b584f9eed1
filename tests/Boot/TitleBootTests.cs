/*
 * Boots the Title scene with its SceneInitializer against a Server, checks the order of every
 * request the start makes, then checks the text the title view shows. Title is the SceneTable
 * builder and keeps its roots so Dispose can destroy them. Dispose also resets each manager the
 * start touches, clears the request queue and the scene setup, and nulls SceneManager's
 * sceneLoaded handlers and WordManager's data by reflection, so nothing loaded here carries into
 * later facts.
 */
using System;
using System.Linq;
using System.Reflection;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using Jallalio.Title;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Tests.Boot
{
	// The Title scene with its SceneInitializer, on the server stand-in: every start step (regist/check, the asset and sound
	// catalogs, the three master files, load/split) runs in order, and the title screen then shows the version and the user's id.
	[Collection("Master rows")]
	public class TitleBootTests : IDisposable
	{
		GameObject[] roots;

		public void Dispose()
		{
			SceneInitializer.Instance.Reset();
			RegistManager.Reset();
			OtherAssetManager.Reset();
			AssetBundleManagerEx.Reset();
			MasterData.Reset();
			LocalUser.Reset();
			API.ClearRequestQueue();
			SceneManager.SceneTable = null;
			SceneManager.BuildScenes = new string[0];
			typeof(SceneManager).GetField("sceneLoaded", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			foreach (var root in roots) UnityEngine.Object.DestroyImmediate(root);
			typeof(WordManager).GetField("data", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		}

		GameObject[] Title(string name)
		{
			var canvas = new GameObject("CanvasManager");
			canvas.SetActive(false);
			canvas.AddComponent<CanvasManager>();
			canvas.SetActive(true);
			var context = new GameObject("SceneContext");
			context.AddComponent<SceneContext>();
			context.AddComponent<TitleInstaller>();
			var initializer = new GameObject("SceneInitializer");
			initializer.AddComponent<SceneInitializer>();
			var manager = new GameObject("TitleManager");
			manager.AddComponent<TitleManager>();
			return roots = new[] { canvas, context, initializer, manager };
		}

		[Fact]
		public void EveryStartStepRunsAgainstTheServerAndTheTitleShowsTheLoadedUser()
		{
			var data = ServerData.Copy();
			ServerData.Api(data, "regist/check", "{\"isRegister\":true,\"sqliteVer\":1}");
			ServerData.Api(data, "load/split", "{\"maxSection\":1,\"tUser\":{\"userId\":7,\"viewUserId\":123456789,\"name\":\"Ann\",\"tutorialStatus\":5}," +
				"\"tUserWorkerList\":[{\"workerType\":1}]}");
			using (var server = new Server(data))
			{
				server.UseForGame();
				SceneManager.BuildScenes = new[] { "Title", "Download", "Home", "Quest" };
				SceneManager.SceneTable = Title;
				SceneManager.LoadScene("Title");
				// Instance is null until a frame has built the scene, so it is checked before
				// Step.
				MasterAndUserTests.Frames(() => SceneInitializer.Instance != null && SceneInitializer.Instance.Step.Value == SceneInitializer.StepType.Complete);

				var paths = server.Requests.Select(r => r.Path).ToArray();
				// The first three requests come in a fixed order.
				Assert.Equal(new[] { "regist/check", "assetbundles/catalog.txt", "others/catalog.txt" }, paths.Take(3));
				// The three master files may arrive in any order, so they are sorted.
				Assert.Equal(new[] { 0, 1, 2 }.Select(i => "sqlites/1/YOUR_MASTER_FILE_KEY_" + i), paths.Skip(3).Take(3).OrderBy(p => p));
				// After those six, load/split is the only request left.
				Assert.Equal(new[] { "load/split" }, paths.Skip(6));
				Assert.Equal(123456789, LocalUser.Instance.ViewUserID);

				// The user id text appears some frames after Complete, so the test waits for it
				// again.
				MasterAndUserTests.Frames(() => TextScreen.Find("SceneContext/titleView/txtUserId") != null);
				var view = TextScreen.Find("SceneContext/titleView");
				Assert.Equal("UserID : 123456789", view.transform.Find("txtUserId").GetComponent<Text>().text);
				Assert.Equal("Ver : " + Application.version, view.transform.Find("txtAppVersion").GetComponent<Text>().text);
			}
		}
	}
}
