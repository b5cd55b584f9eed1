// The asset bundles: the catalog (MasterServerURLRoot + "assetbundles/catalog.txt", one bundle a line: its name, its size in bytes,
// the MD5 of its file, and 1 when the game needs it before it starts, tab-separated), the files downloaded to
// persistentDataPath/assetbundles/<name>, and loads by logical path "Folder/id" (the bundle is the path in lower case, the asset its last part;
// a load at once opens a downloaded bundle that is not loaded yet); 4 downloads run at once, High priority first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using Jallalio.Networking;
using UniRx;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Jallalio
{
    public static class AssetBundleManagerEx
    {
        /// <summary>
        /// Holds one catalog line: the file size in bytes, the expected MD5 as lower-case hex, and
        /// whether the fourth cell was "1".
        /// </summary>
        class Entry
        {
            public long bytes;
            public string hash;
            public bool must;
        }

        private const float TIME_OUT_TIME_SEC = 30f;
        private const int MAX_DOWNLOAD_COUNT = 4;

        /// <summary>
        /// Grants at most 4 permissions at a time. Queued requests are granted only when
        /// ProcessRequests runs, which the subscription below does every frame for the life of the
        /// app.
        /// </summary>
        private static readonly ThreadSafeCounter<Unit> downloadCounter = new ThreadSafeCounter<Unit>(MAX_DOWNLOAD_COUNT, () => Unit.Default);
        private static readonly IDisposable downloadProcessing = Observable.EveryUpdate().Subscribe(_ => downloadCounter.ProcessRequests());

        /// <summary>
        /// Keyed by bundle name, which is the lower-cased logical path; only Initialize fills it.
        /// </summary>
        private static readonly Dictionary<string, Entry> catalog = new Dictionary<string, Entry>();
        private static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>();
        /// <summary>
        /// Holds loads still under way, so callers asking for the same bundle share one download
        /// and one LoadFromFile; each entry is removed when its load ends.
        /// </summary>
        private static readonly Dictionary<string, IObservable<AssetBundle>> loading = new Dictionary<string, IObservable<AssetBundle>>();

        public static string URLRoot { get { return Environment.MasterServerURLRoot + "assetbundles/"; } }

        public static string LocalPathRoot { get { return Application.persistentDataPath + "/assetbundles/"; } }

        public static string[] AllAssetBundles { get { return catalog.Keys.ToArray(); } }

        /// <summary>
        /// The catalog is cleared only once the file has arrived, so a failed fetch keeps the
        /// previous catalog. Lines are trimmed, which drops a trailing \r, and blank ones are
        /// skipped. A line with fewer than 4 cells, or a size that is not a number, throws out of
        /// the stream; a duplicate name keeps its last line.
        /// </summary>
        public static IObservable<Unit> Initialize()
        {
            return HTTPRequestUtil.Send(new HttpRequestMessage(HttpMethod.Get, URLRoot + "catalog.txt"), TIME_OUT_TIME_SEC, null)
                .Select(data =>
                {
                    catalog.Clear();
                    foreach (var line in Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                    {
                        var cells = line.Split('\t');
                        catalog[cells[0]] = new Entry { bytes = long.Parse(cells[1]), hash = cells[2], must = cells[3] == "1" };
                    }
                    return Unit.Default;
                });
        }

        /// <summary>
        /// Forgets the catalog but keeps the files on disk. ClearCache does the reverse, so after
        /// it every catalog entry needs a download again.
        /// </summary>
        public static void Reset()
        {
            UnloadAll();
            catalog.Clear();
        }

        public static void ClearCache()
        {
            UnloadAll();
            if (Directory.Exists(LocalPathRoot))
                Directory.Delete(LocalPathRoot, true);
        }

        private static void UnloadAll()
        {
            // Unload(true) also destroys every asset already taken from these bundles.
            foreach (var bundle in loaded.Values)
                bundle.Unload(true);
            loaded.Clear();
        }

        public static string GetAssetBundleName(string path)
        {
            // For example "Unit/1001" gives the bundle "unit/1001", stored at LocalPathRoot +
            // "unit/1001", while the asset inside is looked up as "1001".
            return path.ToLowerInvariant();
        }

        public static bool IsExist(string path)
        {
            return catalog.ContainsKey(GetAssetBundleName(path));
        }

        public static bool IsAssetLoaded(string path)
        {
            return loaded.ContainsKey(GetAssetBundleName(path));
        }

        public static bool IsAssetCached(string path)
        {
            return IsExist(path) && !IsNeedDownload(GetAssetBundleName(path));
        }

        /// <summary>
        /// Returns false for a name missing from the catalog. Otherwise the whole file is read and
        /// hashed on every call, so a present file that differs by one byte counts as needing a
        /// download.
        /// </summary>
        public static bool IsNeedDownload(string assetBundleName)
        {
            var file = LocalPathRoot + assetBundleName;
            return catalog.TryGetValue(assetBundleName, out var entry)
                && (!File.Exists(file) || Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file))) != entry.hash);
        }

        public static long GetByte(string assetBundleName)
        {
            // Throws KeyNotFoundException for a name not in the catalog.
            return catalog[assetBundleName].bytes;
        }

        public static string[] GetMustDownloadAssetBundleNameList()
        {
            return catalog.Where(kv => kv.Value.must && IsNeedDownload(kv.Key)).Select(kv => kv.Key).ToArray();
        }

        public static string[] GetAllDownloadAssetBundleNameList()
        {
            return catalog.Keys.Where(IsNeedDownload).ToArray();
        }

        public static void RemoveAssetBundleFile(string assetBundleName)
        {
            // The bundle is unloaded first, so the file is not deleted under an open bundle.
            if (loaded.TryGetValue(assetBundleName, out var bundle))
            {
                bundle.Unload(true);
                loaded.Remove(assetBundleName);
            }
            if (File.Exists(LocalPathRoot + assetBundleName))
                File.Delete(LocalPathRoot + assetBundleName);
        }

        // 進捗はダウンロード済みの数 (途中のファイルは割合)。失敗はサウンドのダウンロードと同じくエラーポップアップからタイトルへ (通信の失敗は再試行も選べる)
        public static IObservable<float> DownloadAssetBundles(string[] assetBundleNames)
        {
            // Bundles download one after another in this stream, even though the counter allows 4.
            // Bundle i adds its fraction to i: with 3 bundles, the second one half done reads 1.5,
            // and the end of the last reads 3.
            return Observable.Return(0f).Concat(assetBundleNames.Select((name, i) =>
            {
                IObservable<float> stream = null;
                // stream is assigned before any error handler can run, so a retry re-subscribes to
                // this whole chain, handlers included.
                stream = Download(name, LoadPriority.Normal)
                    .Catch<float, NotFoundException>(e =>
                    {
                        Debug.LogException(e);
                        // アセットバンドルが見つかりませんでした、タイトルに戻ります
                        return ErrorHandler.WaitInputStreamToTitle<float>(ErrorCode.AssetBundleNotFound);
                    })
                    .Catch<float, TimeoutException>(e =>
                    {
                        Debug.LogException(e);
                        // サーバーに接続できなかったのでタイトルに戻る or 再試行
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionTimeout, stream);
                    })
                    .Catch<float, CanNotReachableException>(e =>
                    {
                        Debug.LogException(e);
                        // インターネットに繋がっていません
                        return ErrorHandler.WaitSelectionStreamToTitleOrRetry<float>(ErrorCode.ConnectionNotReachable, stream);
                    });
                return stream.Select(p => i + p);
            }).ToArray());
        }

        private static IObservable<float> Download(string assetBundleName, LoadPriority priority)
        {
            // Finally returns the slot on completion, error or disposal alike, so a failed
            // download never keeps one of the 4 slots.
            return downloadCounter.RequestPermission(new AssetBundleRequest(priority)).SelectMany(permission =>
                HTTPRequestUtil.Download(URLRoot + assetBundleName, LocalPathRoot + assetBundleName, TIME_OUT_TIME_SEC)
                    .Finally(() => downloadCounter.ReturnPermission(permission)));
        }

        private static IObservable<AssetBundle> LoadAssetBundle(string assetBundleName, LoadPriority priority)
        {
            // Defer makes the cache checks run at each subscription, not when the observable is
            // built.
            return Observable.Defer(() =>
            {
                if (loaded.TryGetValue(assetBundleName, out var cached))
                    return Observable.Return(cached);
                if (loading.TryGetValue(assetBundleName, out var pending))
                    return pending;
                // AsSingleUnitObservable waits out the progress stream and yields one value at its
                // end.
                var download = IsNeedDownload(assetBundleName) ? Download(assetBundleName, priority).AsSingleUnitObservable() : Observable.ReturnUnit();
                var load = download.Select(_ =>
                {
                    // The hash is checked again after the download. A file that still does not
                    // match, or one LoadFromFile cannot open, is deleted and
                    // RetryableAssetBundleLoadFailedException is thrown, so the next attempt
                    // downloads it anew.
                    var bundle = IsNeedDownload(assetBundleName) ? null : AssetBundle.LoadFromFile(LocalPathRoot + assetBundleName);
                    if (bundle == null)
                    {
                        RemoveAssetBundleFile(assetBundleName);
                        throw new RetryableAssetBundleLoadFailedException(assetBundleName);
                    }
                    loaded[assetBundleName] = bundle;
                    return bundle;
                }).Finally(() => loading.Remove(assetBundleName)).PublishLast().RefCount();
                loading[assetBundleName] = load;
                return load;
            });
        }

        public static T LoadAsset<T, U>(string path, GameObject reference) where T : Object
        {
            var name = GetAssetBundleName(path);
            // Opens the file straight from disk, with no catalog check, no hash check and no
            // download.
            if (!loaded.TryGetValue(name, out var bundle))
            {
                loaded[name] = bundle = AssetBundle.LoadFromFile(LocalPathRoot + name);
            }
            return bundle.LoadAsset<T>(Path.GetFileName(path));
        }

        public static IObservable<T> LoadAssetAsync<T>(string path, GameObject reference, LoadPriority priority) where T : Object
        {
            // A path outside the catalog fails at once, without touching the network.
            if (!IsExist(path))
                return Observable.Throw<T>(new AssetBundleNotFoundException(path));
            return LoadAssetBundle(GetAssetBundleName(path), priority).Select(bundle => bundle.LoadAsset<T>(Path.GetFileName(path)));
        }

        public static IObservable<float> LoadAssetBundles(string[] paths, GameObject reference)
        {
            var missing = paths.FirstOrDefault(path => !IsExist(path));
            if (missing != null)
                return Observable.Throw<float>(new AssetBundleNotFoundException(missing));
            // All paths are checked before any load starts. Loads then run in order; with 4 paths,
            // progress goes 0, 0.25, 0.5, 0.75, 1.
            return Observable.Return(0f).Concat(paths.Select((path, i) => LoadAssetBundle(GetAssetBundleName(path), LoadPriority.Normal).Select(_ => (i + 1f) / paths.Length)).ToArray());
        }
    }
}
