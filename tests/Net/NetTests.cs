/*
 * Runs three parts of the game's networking on the frame loop: WebImageManager fetching images
 * from a local Server, SceneManagerBase sending its initialized notice, and UID reaching the
 * server through the common request headers. DataFolder gives each test a fresh temporary folder
 * and points persistentDataPath inside it, so cached images and PlayerPrefs from one test stay out
 * of the others. Frames pumps PlayerLoop until a condition holds, which is how the asynchronous
 * subscriptions deliver their results.
 */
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
	// The game's network side as far as it builds: web images downloaded from the server stand-in, the game's identity (UID) carried
	// to it, and SceneManagerBase's notice sent to every active scene object through Misc.
	[Collection("Unity")]
	public class NetTests
	{
		/// <summary>
		/// A minimal scene manager that sends the initialized notice every time data is loaded, so
		/// calling it twice shows the notice still reaches subscribers only once.
		/// </summary>
		class Scene : SceneManagerBase
		{
			public override void OnDataLoaded(IReadOnlyDictionary<string, object> data) { NotifyOnSceneInitialized(); }
		}

		class Handler : MonoBehaviour, ISceneInitializedHandler
		{
			public int Count;
			public void OnSceneInitialized() { Count++; }
		}

		static string DataFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "jallalio-net-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path.Combine(folder, "images"));
			Application.persistentDataPath = Path.Combine(folder, "device");
			return folder;
		}

		/// <summary>
		/// Runs up to 500 frames of deltaTime each and stops early once until returns true. The
		/// short sleep gives work outside the frame loop time to progress. If the condition never
		/// holds, the loop simply ends and the asserts that follow fail.
		/// </summary>
		static void Frames(Func<bool> until, float deltaTime = 0.01f)
		{
			for (var i = 0; i < 500 && !until(); i++)
			{
				PlayerLoop.RunFrame(deltaTime);
				System.Threading.Thread.Sleep(2);
			}
		}

		// A PNG's signature and IHDR chunk: enough for its size.
		static byte[] Png(int width, int height)
		{
			var bytes = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(bytes, 0);
			// Width and height are written big-endian into the low two bytes of their IHDR fields,
			// so 640 becomes 0x02, 0x80; the remaining bytes stay zero.
			bytes[18] = (byte)(width >> 8); bytes[19] = (byte)width;
			bytes[22] = (byte)(height >> 8); bytes[23] = (byte)height;
			return bytes;
		}

		[Fact]
		public void WebImagesComeFromTheImageServerOnceAndMissingOrLateOnesFail()
		{
			var data = DataFolder();
			File.WriteAllBytes(Path.Combine(data, "images", "banner_7.png"), Png(640, 200));
			using (var server = new Server(data))
			{
				server.UseForGame();
				var holder = new GameObject("Banner");
				Texture texture = null;
				WebImageManager.LoadImage("banner_7", holder).Subscribe(t => texture = t);
				Frames(() => texture != null);
				Assert.Equal((640, 200), (texture.width, texture.height));
				Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "images", "banner_7.png")));

				Texture again = null;
				WebImageManager.LoadImage("banner_7", holder).Subscribe(t => again = t);
				Frames(() => again != null);
				// The second load must reuse the first result: it gets the same texture instance,
				// and the server still shows only one request.
				Assert.Same(texture, again);
				Assert.Equal(new[] { "images/banner_7.png" }, server.Requests.Select(r => r.Path));

				Exception missing = null;
				WebImageManager.LoadImage("banner_8", holder).Subscribe(_ => { }, e => missing = e);
				Frames(() => missing != null);
				Assert.IsType<NotFoundException>(missing);

				// While the server holds its answer, 29 seconds of frame time pass with no failure
				// yet. Half-second frames then push past the limit until a TimeoutException
				// arrives. The third request counted is the one for banner_9.
				server.Holding = true;
				Exception late = null;
				WebImageManager.LoadImage("banner_9", holder).Subscribe(_ => { }, e => late = e);
				Frames(() => server.Requests.Count == 3);
				PlayerLoop.RunFrame(29f);
				PlayerLoop.RunFrame(0.01f);
				Assert.Null(late);
				Frames(() => late != null, 0.5f);
				Assert.IsType<TimeoutException>(late);
				UnityEngine.Object.DestroyImmediate(holder);
			}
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

			// Loading twice still gives each active handler, including the child Menu, exactly one
			// call, and gives the inactive Hidden none.
			scene.OnDataLoaded(new Dictionary<string, object>());
			scene.OnDataLoaded(new Dictionary<string, object>());

			Assert.Equal(new[] { 1, 1, 0 }, new[] { header.Count, menu.Count, hidden.Count });
			Assert.Equal(1, initialized);
			// Menu is destroyed together with its parent, Header.
			foreach (var o in new Component[] { scene, header, hidden })
				UnityEngine.Object.DestroyImmediate(o.gameObject);
		}

		[Fact]
		public void UidIsKeptInPlayerPrefsAndReachesTheServerAsItsHashAndToken()
		{
			DataFolder();
			var uid = UID.GetUID();
			Assert.Equal(uid, UID.GetUID());
			Assert.Equal(uid, PlayerPrefs.GetString("USER_UID"));
			// The hash is the lower-case hex MD5 of the UID's UTF-8 bytes.
			Assert.Equal(System.Convert.ToHexString(System.Security.Cryptography.MD5.HashData(System.Text.Encoding.UTF8.GetBytes(uid))).ToLowerInvariant(), UID.GetUIDHash());

			using (var server = new Server())
			{
				var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Post, server.URLRoot + "regist/check");
				foreach (var header in HTTPRequestUtil.CreateCommonHeaders("t0", 0))
					request.Headers.TryAddWithoutValidation(header.Key, header.Value);
				var done = false;
				HTTPRequestUtil.Send(request, 30f, null).Subscribe(_ => done = true);
				Frames(() => done);
				Assert.True(done);
				Assert.Equal(("regist/check", "t0", uid), (server.Requests[0].Path, server.Requests[0].Token, server.Requests[0].Uid));
			}
		}
	}
}
