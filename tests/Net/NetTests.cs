using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using Jallalio;
using Jallalio.Networking;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Net
{
	// The game's network side as far as it builds: its identity (UID) carried to the server stand-in, and SceneManagerBase's notice
	// sent to every active scene object through Misc.
	[Collection("Unity")]
	public class NetTests
	{
		class Scene : SceneManagerBase
		{
			public override void OnDataLoaded(IReadOnlyDictionary<string, object> data) { NotifyOnSceneInitialized(); }
		}

		class Handler : MonoBehaviour, ISceneInitializedHandler
		{
			public int Count;
			public void OnSceneInitialized() { Count++; }
		}

		[Fact]
		public void SceneInitializedNoticeReachesEachActiveHandlerOnce()
		{
			var scene = new GameObject("Scene").AddComponent<Scene>();
			var header = new GameObject("Header").AddComponent<Handler>();
			var menu = new GameObject("Menu").AddComponent<Handler>();
			var hidden = new GameObject("Hidden").AddComponent<Handler>();
			menu.transform.SetParent(header.transform);
			hidden.gameObject.SetActive(false);
			var initialized = 0;
			scene.OnSceneInitialized.Subscribe(_ => initialized++);

			scene.OnDataLoaded(new Dictionary<string, object>());
			scene.OnDataLoaded(new Dictionary<string, object>());

			Assert.Equal(new[] { 1, 1, 0 }, new[] { header.Count, menu.Count, hidden.Count });
			Assert.Equal(1, initialized);
			foreach (var o in new Component[] { scene, header, hidden })
				UnityEngine.Object.DestroyImmediate(o.gameObject);
		}

		[Fact]
		public void UidIsKeptInPlayerPrefsAndReachesTheServerAsItsHashAndToken()
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "jallalio-net-" + Guid.NewGuid().ToString("N"));
			var uid = UID.GetUID();
			Assert.Equal(uid, UID.GetUID());
			Assert.Equal(uid, PlayerPrefs.GetString("USER_UID"));
			Assert.Equal(System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(uid))).ToLowerInvariant(), UID.GetUIDHash());

			using (var server = new Server())
			{
				var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, server.URLRoot + "regist/check");
				foreach (var header in HTTPRequestUtil.CreateCommonHeaders("t0", 0))
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				var done = false;
				HTTPRequestUtil.Send(request, 30f, null).Subscribe(_ => done = true);
				for (var i = 0; i < 500 && !done; i++)
				{
					PlayerLoop.RunFrame(0.01f);
					System.Threading.Thread.Sleep(2);
				}
				Assert.True(done);
				Assert.Equal(("regist/check", "t0", uid), (server.Requests[0].Path, server.Requests[0].Token, server.Requests[0].Uid));
			}
		}
	}
}
