/*
 * Checks downloads and loads of asset bundles against a catalog that each test writes. DataFolder
 * copies the server's default data into a fresh temporary folder and points the device cache
 * there. WriteBundles writes the bundle files and replaces catalog.txt with their entries, and the
 * Server serves that folder. Frames pumps PlayerLoop, and Wait subscribes to a stream and pumps
 * until it completes or fails, handing back the last value and any error.
 * AssetBundleManagerEx.Reset runs before Initialize so no catalog or cache carries over from an
 * earlier test.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using GameServer;
using Jallalio;
using UniRx;
using UnityEngine;
using Xunit;

namespace Tests.Assets
{
	// Asset bundles from the server stand-in's catalog, downloaded through the game's download counter (ThreadSafeCounter: 4 at once,
	// High priority first): the must-download ones with their progress, loads by logical path from the cache, missing and broken bundles.
	[Collection("Unity")]
	public class AssetBundleTests
	{
		static string DataFolder()
		{
			var folder = Path.Combine(Path.GetTempPath(), "jallalio-assets-" + Guid.NewGuid().ToString("N"));
			foreach (var file in Directory.GetFiles(Server.DefaultDataFolder, "*", SearchOption.AllDirectories))
			{
				// The relative path keeps the subfolders, so the copy matches the default layout.
				var to = Path.Combine(folder, Path.GetRelativePath(Server.DefaultDataFolder, file));
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(file, to);
			}
			// The cache sits inside the same temporary folder, so every test begins with nothing
			// downloaded.
			Application.persistentDataPath = Path.Combine(folder, "device");
			return folder;
		}

		// One bundle a line: name, size, MD5 (of the file written, unless a wrong one is given), must.
		static void WriteBundles(string data, params (string name, string assets, bool must, string hash)[] bundles)
		{
			var catalog = new StringBuilder();
			foreach (var b in bundles)
			{
				var file = Path.Combine(data, "assetbundles", b.name);
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				File.WriteAllText(file, b.assets);
				// Example: the content "1\n" is 2 bytes, so its line reads "texturebg/1", 2, the
				// MD5 of those bytes and 1; a given hash goes in unchanged, so it need not match
				// the file.
				var md5 = b.hash ?? Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file)));
				catalog.Append($"{b.name}\t{new FileInfo(file).Length}\t{md5}\t{(b.must ? 1 : 0)}\n");
			}
			File.WriteAllText(Path.Combine(data, "assetbundles", "catalog.txt"), catalog.ToString());
		}

		static void Frames(Func<bool> until)
		{
			// Unlike the play tests, this loop does not assert; the caller checks whatever it
			// waited for.
			for (var i = 0; i < 500 && !until(); i++)
			{
				PlayerLoop.RunFrame(0.01f);
				System.Threading.Thread.Sleep(2);
			}
		}

		static T Wait<T>(IObservable<T> stream, out Exception error)
		{
			T value = default(T);
			Exception e = null;
			var done = false;
			// Error and completion both end the wait; on a timeout the value stays default and the
			// error null.
			stream.Subscribe(v => value = v, x => { e = x; done = true; }, () => done = true);
			Frames(() => done);
			error = e;
			return value;
		}

		[Fact]
		public void MustDownloadBundlesDownloadWithProgressThenLoadByLogicalPathFromTheCache()
		{
			var data = DataFolder();
			WriteBundles(data, ("texturebg/1", "1\n", true, null), ("textureitem/100", "100\n", true, null),
				("textureitem/200", "200\n", false, "0123456789abcdef0123456789abcdef"));
			using (var server = new Server(data))
			{
				server.UseForGame();
				AssetBundleManagerEx.Reset();
				Wait(AssetBundleManagerEx.Initialize(), out var error);
				Assert.Null(error);
				var names = AssetBundleManagerEx.GetMustDownloadAssetBundleNameList();
				// Only the two bundles flagged must are listed; the third has a must flag of 0.
				Assert.Equal(new[] { "texturebg/1", "textureitem/100" }, names);

				var progress = new System.Collections.Generic.List<float>();
				Wait(AssetBundleManagerEx.DownloadAssetBundles(names).Do(progress.Add), out error);
				Assert.Null(error);
				Assert.Equal(0f, progress.First());
				// Progress runs from 0 to 2, one step per bundle downloaded, and never goes down.
				Assert.Equal(2f, progress.Last());
				Assert.True(progress.Zip(progress.Skip(1), (a, b) => a <= b).All(x => x));
				Assert.Empty(AssetBundleManagerEx.GetMustDownloadAssetBundleNameList());
				// Only the bundle that is not a must download is left to fetch.
				Assert.Equal(new[] { "textureitem/200" }, AssetBundleManagerEx.GetAllDownloadAssetBundleNameList());

				var holder = new GameObject("Holder");
				var before = server.Requests.Count;
				// The mixed-case logical path resolves to the lower-case bundle name in the
				// catalog.
				Assert.True(AssetBundleManagerEx.IsAssetCached("TextureBG/1"));
				var texture = Wait(AssetBundleManagerEx.LoadAssetAsync<Texture>("TextureBG/1", holder, LoadPriority.Normal), out error);
				Assert.Equal("1", texture.name);
				// An unchanged request count shows the texture came from the local cache.
				Assert.Equal(before, server.Requests.Count);
				Assert.True(AssetBundleManagerEx.IsAssetLoaded("TextureBG/1"));

				Wait(AssetBundleManagerEx.LoadAssetAsync<Texture>("TextureBG/999", holder, LoadPriority.Normal), out error);
				// A path with no catalog entry fails with AssetBundleNotFoundException instead of
				// a download.
				Assert.IsType<AssetBundleNotFoundException>(error);

				// a downloaded file that does not match the catalog is removed and reported as retryable
				Wait(AssetBundleManagerEx.LoadAssetAsync<Texture>("TextureItem/200", holder, LoadPriority.Normal), out error);
				Assert.IsType<RetryableAssetBundleLoadFailedException>(error);
				Assert.False(File.Exists(AssetBundleManagerEx.LocalPathRoot + "textureitem/200"));

				AssetBundleManagerEx.ClearCache();
				Assert.False(AssetBundleManagerEx.IsAssetLoaded("TextureBG/1"));
				// Clearing the cache unloads the texture and puts both must-download bundles back
				// on the list.
				Assert.Equal(names, AssetBundleManagerEx.GetMustDownloadAssetBundleNameList());
			}
		}

		[Fact]
		public void AtMostFourDownloadsRunAtOnceAndAHighPriorityOneGoesFirst()
		{
			var data = DataFolder();
			// Six bundles, none of them flagged must.
			WriteBundles(data, Enumerable.Range(1, 6).Select(i => ($"textureitem/{i}", $"{i}\n", false, (string)null)).ToArray());
			using (var server = new Server(data))
			{
				server.UseForGame();
				AssetBundleManagerEx.Reset();
				Wait(AssetBundleManagerEx.Initialize(), out var error);
				var holder = new GameObject("Holder");
				var loaded = 0;
				for (var i = 1; i <= 6; i++)
					AssetBundleManagerEx.LoadAssetAsync<Texture>($"TextureItem/{i}", holder, i == 6 ? LoadPriority.High : LoadPriority.Normal)
						.Subscribe(_ => loaded++);
				Frames(() => loaded == 6);
				Assert.Equal(6, loaded);
				var order = server.Requests.Select(r => r.Path).Where(p => p.StartsWith("assetbundles/textureitem/")).ToArray();
				Assert.Contains("assetbundles/textureitem/6", order.Take(4));
				// Together these mean the first four requests are 1, 2, 3 and 6: with four
				// downloads running at once, bundles 4 and 5 wait for a free slot, in either
				// order.
				Assert.Equal(new[] { "assetbundles/textureitem/4", "assetbundles/textureitem/5" }, order.Skip(4).OrderBy(p => p));
			}
		}
	}
}
